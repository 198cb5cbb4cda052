using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using BrivaRex;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts on the Example's scene with fresh persistent data, records what the game prints, and can serve a folder as the maker's server.</summary>
public abstract class GameTest : IDisposable
{
    protected readonly StringWriter log = new StringWriter();
    Process server;

    protected GameTest()
    {
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:1");
        Host.Reset();
        Program.Settings();
        Application.persistentDataPath = NewFolder();
        Console.SetOut(log);
        Host.LoadScene(Program.BuildScene);
        Host.Frame();
    }

    public void Dispose()
    {
        if (server != null) server.Kill();
    }

    protected static string NewFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), "brarinix-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }

    /// <summary>Writes the (path, text) pairs into the folder, serves it with php -S on a free loopback port and points the proxy at it.</summary>
    protected string Serve(string folder, params string[] files)
    {
        for (int i = 0; i < files.Length; i += 2) Write(Path.Combine(folder, files[i]), files[i + 1]);
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        server = Process.Start("bash", $"-c \"exec php -S 127.0.0.1:{port} -t '{folder}' >/dev/null 2>&1\"");
        for (int i = 0; i < 100; i++)
        {
            try { new TcpClient("127.0.0.1", port).Dispose(); break; }
            catch (SocketException) { Thread.Sleep(50); }
        }
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + port);
        return folder;
    }

    protected static void Write(string file, string text)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, text);
    }

    /// <summary>The repository's stubs/server folder.</summary>
    protected static string ServerStandIn()
    {
        string dir = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(dir, "stubs", "server"))) dir = Path.GetDirectoryName(dir);
        return Path.Combine(dir, "stubs", "server");
    }

    protected static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Host.Frame();
    }

    /// <summary>Runs frames until the condition holds, giving the network time.</summary>
    protected static void Until(Func<bool> condition)
    {
        for (int i = 0; i < 1000 && !condition(); i++)
        {
            Host.Frame();
            Thread.Sleep(5);
        }
        Assert.True(condition());
    }

    /// <summary>Runs the routine as a coroutine of the SDK until it ends.</summary>
    protected static void Run(IEnumerator routine)
    {
        bool done = false;
        PluginManager.Instance.StartCoroutine(Then(routine, () => done = true));
        Until(() => done);
    }

    static IEnumerator Then(IEnumerator routine, Action action)
    {
        yield return routine;
        action();
    }

    protected static void Drag(float fromX, float fromY, params float[] path)
    {
        Host.Pointer(new Vector2(fromX, fromY), true);
        Host.Frame();
        for (int i = 0; i < path.Length; i += 2)
        {
            Host.Pointer(new Vector2(path[i], path[i + 1]), i + 2 < path.Length);
            Host.Frame();
        }
    }

    protected static void Tap(float x, float y)
    {
        Drag(x, y, x, y);
    }

    protected static GameObject Find(string name)
    {
        return GameObject.Find(name);
    }

    /// <summary>The end of the title screen's intro.</summary>
    protected static void Play()
    {
        Find("MainCamera").SendMessage("ApplyRootMotion");
        Host.Frame();
    }
}
