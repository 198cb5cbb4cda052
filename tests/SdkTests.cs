/*
 * Exercises the BrivaRex SDK layer: the PluginManager singleton and its managers, package syncing,
 * asset bundles, rewarded video, native dialogs, the Utilities load chain and PlayerInfo. Tests
 * that need a server call Serve with a fresh folder and path/content pairs, and then reach that
 * folder under the Server base URL. Tests without Serve check the local and StreamingAssets paths.
 * Asynchronous work is awaited with Until or Run. Results are read from return values, files under
 * Application.persistentDataPath and lines in the captured log.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Http;
using System.Text;
using BrivaRex;
using BrivaRex.RemoteServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

public class SdkTests : GameTest
{
    /// <summary>
    /// Base URL under which the folder passed to Serve is reached; the asset-bundle and Utilities
    /// tests build their request URLs from it.
    /// </summary>
    const string Server = "http://services.example";

    [Fact]
    public void PluginManagerIsCreatedOnceWithItsManagers()
    {
        PluginManager plugin = PluginManager.Instance;
        Assert.Same(plugin, PluginManager.Instance);
        Assert.NotNull(plugin.analytics);
        Assert.NotNull(plugin.ui);
        Assert.NotNull(plugin.packageManager);
        Assert.NotNull(plugin.playerInfo);
        Assert.NotNull(plugin.videoManager.GetRewardVideo());
        // A second PluginManager destroys itself, and the first one survives the following scene
        // load.
        Assert.False(new GameObject("Second").AddComponent<PluginManager>());
        SceneManager.LoadSceneAsync("Assets/Scenes/Next.unity");
        Assert.True(plugin);
    }

    [Fact]
    public void AnalyticsEventsReachFlurry()
    {
        PluginManager.Instance.analytics.LogEvent("Start");
        // Parameters are read as key/value pairs: "a" maps to "1", and the unpaired trailing "b"
        // does not appear in the logged map.
        PluginManager.Instance.analytics.LogEvent("Pair", "a", "1", "b");
        PluginManager.Instance.analytics.LogEvent("Level", true);
        Assert.Contains("Flurry: session started\n", log.ToString());
        Assert.Contains("Flurry: event Start\n", log.ToString());
        Assert.Contains("Flurry: event Pair {a=1}\n", log.ToString());
        Assert.Contains("Flurry: event Level timed=True\n", log.ToString());
    }

    [Fact]
    public void PackagesFollowTheServer()
    {
        string local = Path.Combine(Application.persistentDataPath, "RemoteServices");
        // Local state holds MoreApps and Old at version 1; the server lists MoreApps at version 2,
        // a new package and one whose name climbs out with "..".
        Write(local + "/index.php", "{\"packages\": [{\"name\": \"MoreApps\", \"version\": 1}, {\"name\": \"Old\", \"version\": 1}]}");
        Write(local + "/MoreApps/index.php", "{\"name\": \"MoreApps\", \"version\": 1, \"files\": []}");
        Write(local + "/Old/index.php", "{\"name\": \"Old\", \"version\": 1, \"files\": []}");
        string served = Serve(NewFolder(),
            "RemoteServices/index.php", "<?php file_put_contents(__DIR__ . '/post.txt', http_build_query($_POST)); ?>"
                + "{\"packages\": [{\"name\": \"MoreApps\", \"version\": 2}, {\"name\": \"New\", \"version\": 1}, {\"name\": \"../Evil\", \"version\": 1}]}",
            "RemoteServices/MoreApps/index.php", "{\"name\": \"MoreApps\", \"version\": 2, \"files\": [{\"name\": \"a.txt\"}, {\"name\": \"../../escape.txt\"}]}",
            "RemoteServices/MoreApps/a.txt", "new",
            "RemoteServices/New/index.php", "{\"name\": \"New\", \"version\": 1, \"files\": []}");

        PackageManager packages = PluginManager.Instance.packageManager;
        Until(() => PackageManager.Status == PackageManager.READY);

        // MoreApps is upgraded and its new file downloaded, New is built, and Old, which the
        // server no longer lists, loses both its entry and its folder.
        Assert.Equal(2, packages.GetPackage("MoreApps").version);
        Assert.Equal("new", File.ReadAllText(local + "/MoreApps/a.txt"));
        Assert.Equal(Package.BUILT, packages.GetPackage("New").Status);
        Assert.Null(packages.GetPackage("Old"));
        Assert.False(Directory.Exists(local + "/Old"));
        // Package and file names containing ".." are skipped with a log line, so nothing is
        // written outside RemoteServices.
        Assert.False(Directory.Exists(Application.persistentDataPath + "/Evil"));
        Assert.False(File.Exists(Application.persistentDataPath + "/escape.txt"));
        Assert.Contains("Skipping package with invalid name : ../Evil", log.ToString());
        Assert.Contains("Skipping file with invalid name : ../../escape.txt", log.ToString());
        // The index request posts the player's userID as a form field.
        Assert.Contains("userID=" + PluginManager.Instance.playerInfo.userID, File.ReadAllText(served + "/RemoteServices/post.txt"));
    }

    [Fact]
    public void PackagesStayLocalWhenTheServerIsUnreachable()
    {
        string local = Path.Combine(Application.persistentDataPath, "RemoteServices");
        Write(local + "/index.php", "{\"packages\": [{\"name\": \"MoreApps\", \"version\": 1}]}");
        Write(local + "/MoreApps/index.php", "{\"name\": \"MoreApps\", \"version\": 1, \"files\": []}");

        PackageManager packages = PluginManager.Instance.packageManager;
        // No server is served here, so the package is built from the local index alone.
        Until(() => PackageManager.Status == PackageManager.READY);
        Assert.Equal(Package.BUILT, packages.GetPackage("MoreApps").Status);
    }

    [Fact]
    public void PackagesKeepTheirLocalDataWhenAnUpdateFails()
    {
        string local = Path.Combine(Application.persistentDataPath, "RemoteServices");
        string index = "{\"packages\": [{\"name\": \"MoreApps\", \"version\": 1}, {\"name\": \"Other\", \"version\": 1}]}";
        Write(local + "/index.php", index);
        Write(local + "/MoreApps/index.php", "{\"name\": \"MoreApps\", \"version\": 1, \"files\": [{\"name\": \"a.txt\"}]}");
        Write(local + "/MoreApps/a.txt", "old");
        Write(local + "/Other/index.php", "{\"name\": \"Other\", \"version\": 1, \"files\": []}");
        // One package update fails because its index answers with status 500. The other fails
        // because it lists a file the server does not hold.
        Serve(NewFolder(),
            "RemoteServices/index.php", "{\"packages\": [{\"name\": \"MoreApps\", \"version\": 2}, {\"name\": \"Other\", \"version\": 2}]}",
            "RemoteServices/MoreApps/index.php", "<?php http_response_code(500); ?>Server error",
            "RemoteServices/Other/index.php", "{\"name\": \"Other\", \"version\": 2, \"files\": [{\"name\": \"missing.txt\"}]}");

        PackageManager packages = PluginManager.Instance.packageManager;
        Until(() => PackageManager.Status == PackageManager.READY);

        // Both failures keep version 1 data, and the top-level index on disk still matches the
        // local copy, with no server versions saved into it.
        Assert.Equal(1, packages.GetPackage("MoreApps").version);
        Assert.Equal("old", File.ReadAllText(local + "/MoreApps/a.txt"));
        Assert.False(File.Exists(local + "/Other/missing.txt"));
        Assert.Equal(index, File.ReadAllText(local + "/index.php"));
    }

    [Fact]
    public void MoreAppsPanelOpensTheTappedAppAndScrollsWithinLimits()
    {
        Serve(ServerStandIn());
        MoreApps panel = Find("MoreApps").GetComponent<MoreApps>();
        panel.StartLoading();
        Until(() => panel.IsReady);
        // Two children means one entry per listed app.
        Assert.Equal(2, panel.transform.childCount);

        Tap(0, 3.5f);
        Assert.Contains("Application.OpenURL https://play.google.com/store/apps/details?id=com.example.app1\n", log.ToString());
        // Eight numbers give a four-point path. Pulling far up leaves the panel at y 7, and the
        // drag opens no second URL, since a split into two parts means a single OpenURL.
        Drag(0, 3.5f, 0, 4.5f, 0, 9, 0, 9);
        Assert.Equal(7, panel.transform.position.y, 3);
        Assert.Equal(2, log.ToString().Split("OpenURL").Length);
    }

    [Fact]
    public void MoreAppsFallsBackToStreamingAssets()
    {
        MoreApps panel = Find("MoreApps").GetComponent<MoreApps>();
        panel.StartLoading();
        Until(() => panel.IsReady);
        // Without a server the panel loads version 1 from StreamingAssets.
        Assert.Equal(1, panel.version);
        Assert.Equal("App1", panel.transform.GetChild(0).name);
    }

    /// <summary>
    /// Writes a zip archive holding one entry with the text "hello", creating the folder first; the
    /// asset-bundle tests serve such files as bundles whose one asset is that entry.
    /// </summary>
    static void Bundle(string file, string entry)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        using (ZipArchive zip = ZipFile.Open(file, ZipArchiveMode.Create))
        using (StreamWriter writer = new StreamWriter(zip.CreateEntry(entry).Open())) writer.Write("hello");
    }

    [Fact]
    public void AssetBundlesDownloadLoadAndUnload()
    {
        string served = Serve(NewFolder());
        Bundle(served + "/bundles/level1", "Assets/Data/Info.txt");
        Bundle(served + "/bundles/scene1", "Assets/Scenes/Level2.unity");
        AssetManager assets = PluginManager.Instance.GetAssetManager(Server + "/bundles/");
        List<int> progress = new List<int>();
        assets.downloadProgress += p => progress.Add(p);

        Run(assets.DownloadOrLoadAssetBundle("level1"));
        Assert.NotEmpty(progress);
        // Asset names come back as lowercase full paths, while LoadAsset finds the text asset by
        // its short name "info".
        Assert.Equal(new[] { "assets/data/info.txt" }, assets.GetAssetNames());
        Assert.Equal("hello", ((TextAsset)assets.LoadAsset("info")).text);
        // After unloading, GetAssetNames returns null instead of an empty array.
        assets.UnloadAssets();
        Assert.Null(assets.GetAssetNames());

        Run(assets.DownloadOrLoadAssetBundle("scene1"));
        // Loading the scene bundle replaces the current scene, removing MainCamera, while the
        // PluginManager survives.
        assets.LoadSceneFromBundle();
        Assert.Equal("Level2", SceneManager.GetActiveScene().name);
        Assert.Null(Find("MainCamera"));
        Assert.True(PluginManager.Instance);
    }

    [Fact]
    public void AssetBundlesLoadFromCacheAndAMissingOneLoadsNothing()
    {
        string served = Serve(NewFolder());
        Bundle(served + "/bundles/level1", "assets/info.txt");
        Run(PluginManager.Instance.GetAssetManager(Server + "/bundles/").DownloadOrLoadAssetBundle("level1"));
        AssetManager missing = PluginManager.Instance.GetAssetManager(Server + "/bundles/");
        // A missing bundle leaves the names null, and the same AssetManager can load that name
        // later once the server has it.
        Run(missing.DownloadOrLoadAssetBundle("nothing"));
        Assert.Null(missing.GetAssetNames());
        Bundle(served + "/bundles/nothing", "assets/later.txt");
        Run(missing.DownloadOrLoadAssetBundle("nothing"));
        Assert.Equal(new[] { "assets/later.txt" }, missing.GetAssetNames());

        // Requests now go through a proxy on loopback port 1, so the next level1 load relies on
        // the copy fetched earlier in this test.
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:1");
        AssetManager cached = PluginManager.Instance.GetAssetManager(Server + "/bundles/");
        Run(cached.DownloadOrLoadAssetBundle("level1"));
        Assert.Equal(new[] { "assets/info.txt" }, cached.GetAssetNames());
    }

    /// <summary>
    /// Returns the manager's RewardVideo after subscribing a handler that records each reward flag
    /// passed to videoFinished.
    /// </summary>
    RewardVideo Video(List<bool> finished)
    {
        RewardVideo video = PluginManager.Instance.videoManager.GetRewardVideo();
        video.videoFinished += reward => finished.Add(reward);
        return video;
    }

    /// <summary>
    /// The test assembly's own file is used as a path that exists and can be read, in contrast to
    /// the nonexistent path in the error test.
    /// </summary>
    static readonly string readableVideo = typeof(SdkTests).Assembly.Location;

    [Fact]
    public void RewardedVideoEndsWithRewardAndBanner()
    {
        List<bool> finished = new List<bool>();
        Video(finished).PlayVideo(readableVideo);
        // While loading, a Loading clone is shown and the camera clears to a solid colour; one
        // frame later the clone is gone.
        Assert.True(Find("Loading(Clone)"));
        Assert.Equal(CameraClearFlags.SolidColor, Camera.main.clearFlags);
        Host.Frame();
        Assert.Null(Find("Loading(Clone)"));

        Frames(VideoPlayer.Frames);
        Assert.True(Find("CloseButton").activeSelf);
        Assert.Empty(finished);
        // The reward is reported only on Close, not when playback ends. Closing restores the
        // Skybox and landscape-left orientation.
        Find("CloseButton").GetComponent<Button>().onClick.Invoke();
        Assert.Equal(new[] { true }, finished);
        Assert.Equal(CameraClearFlags.Skybox, Camera.main.clearFlags);
        Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);
        // Escape after closing adds no second videoFinished event.
        Host.Key(KeyCode.Escape);
        Host.Frame();
        Assert.Equal(new[] { true }, finished);
    }

    [Fact]
    public void RewardedVideoLoadErrorShowsADialogAndOkFinishesWithoutReward()
    {
        List<bool> finished = new List<bool>();
        Video(finished).PlayVideo("/nonexistent/video.mp4");
        Host.Frame();
        Assert.Contains("Dialog: Error | Please try again later. | [Ok]", log.ToString());
        Assert.Empty(finished);
        // Host.Tap returns whether a button with that label was found, and tapping Ok reports no
        // reward.
        Assert.True(Host.Tap("Ok"));
        Assert.Equal(new[] { false }, finished);
    }

    [Fact]
    public void RewardedVideoEscapeFinishesWithoutReward()
    {
        List<bool> finished = new List<bool>();
        Video(finished).PlayVideo(readableVideo);
        Frames(5);
        Host.Key(KeyCode.Escape);
        Host.Frame();
        Assert.Equal(new[] { false }, finished);
        // Escape during playback stops the player, restores landscape-left orientation and reports
        // false.
        Assert.False(Camera.main.GetComponent<VideoPlayer>().isPlaying);
        Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);
    }

    [Fact]
    public void RewardedVideoPausesWhileFocusIsLostAndItsBannerOpensTheStore()
    {
        List<bool> finished = new List<bool>();
        Video(finished).PlayVideo(readableVideo);
        Frames(5);
        Host.Focus(false);
        // While focus is lost, playback stays paused through a full run of frames and no Banner
        // appears.
        Frames(VideoPlayer.Frames);
        Assert.False(Camera.main.GetComponent<VideoPlayer>().isPlaying);
        Assert.Null(Find("Banner"));
        Host.Focus(true);
        Frames(VideoPlayer.Frames);
        // After focus returns and playback ends, clicking the banner opens the store page, and the
        // reward is reported as true.
        Find("Banner").GetComponent<Button>().onClick.Invoke();
        Assert.Contains("Application.OpenURL https://play.google.com/store/apps/details?id=com.example.rhymes", log.ToString());
        Assert.Equal(new[] { true }, finished);
    }

    [Fact]
    public void RewardedVideoFollowAndReset()
    {
        List<bool> finished = new List<bool>();
        RewardVideo video = Video(finished);
        video.FollowOnInsta();
        Assert.Contains("Application.OpenURL https://www.instagram.com/example_account/", log.ToString());
        // ResetAllMembers drops the videoFinished subscriber, so the later Escape records nothing.
        video.ResetAllMembers();
        video.PlayVideo(readableVideo);
        Host.Key(KeyCode.Escape);
        Host.Frame();
        Assert.Empty(finished);
    }

    [Fact]
    public void NativeDialogHandsTheTappedLabelToItsHandler()
    {
        string tapped = null;
        PluginManager.Instance.ui.showDialog(new[] { "Title", "Message", "Yes", "No" }, button => tapped = button);
        Assert.Contains("Dialog: Title | Message | [Yes] [No]", log.ToString());
        // The message is not a button, so tapping it finds nothing; tapping No hands its label to
        // the handler.
        Assert.False(Host.Tap("Message"));
        Assert.True(Host.Tap("No"));
        Assert.Equal("No", tapped);

        // With fewer than three strings only an error is logged: a split into two parts means one
        // Dialog line in total.
        PluginManager.Instance.ui.showDialog(new[] { "Title", "Message" });
        Assert.Contains("Error: Alert requires at least 3 strings!", log.ToString());
        Assert.Equal(2, log.ToString().Split("Dialog:").Length);
    }

    [Fact]
    public void UtilitiesLoadFromCacheElseServerElseStreamingAssets()
    {
        Serve(NewFolder(), "data/list.json", "server");
        // A server answer is also written under persistentDataPath, and a cached copy is preferred
        // to the server afterwards.
        Assert.Equal("server", Get("data/list.json"));
        Assert.Equal("server", File.ReadAllText(Application.persistentDataPath + "/data/list.json"));
        Utilities.SaveTextInPersistantStorage("data/list.json", "cache");
        Assert.Equal("cache", Get("data/list.json"));
        // A path found on neither cache nor server comes from StreamingAssets, and a path found
        // nowhere yields null.
        Assert.StartsWith("{", Get("MoreApps/index.php"));
        Assert.Null(Get("nothing.json"));

        string sent = null;
        Utilities.SendGetRequest(Server + "/data/list.json", www => sent = www.text);
        Until(() => sent != null);
        Assert.Equal("server", sent);
        Utilities.SaveDataInPersistantStorage("bytes.bin", new byte[] { 1, 2 });
        Assert.Equal(new byte[] { 1, 2 }, File.ReadAllBytes(Application.persistentDataPath + "/bytes.bin"));
    }

    static string Get(string path)
    {
        // "pending" marks a callback that has not run yet, so a null result can be told apart from
        // no result.
        string text = "pending";
        Utilities.GetDataFromCacheOrInternetOrAssets(Server, path, www => text = www == null ? null : www.text);
        Until(() => text != "pending");
        return text;
    }

    [Fact]
    public void PlayerInfoKeepsLaunchHistoryAndFillsThePlayerDataForm()
    {
        // PlayerInfo is built through its non-public constructor; the second instance reads what
        // the first saved.
        PlayerInfo first = (PlayerInfo)Activator.CreateInstance(typeof(PlayerInfo), true);
        Application.version = "1.1.0";
        PlayerInfo second = (PlayerInfo)Activator.CreateInstance(typeof(PlayerInfo), true);
        Assert.Equal(first.userID, second.userID);
        // After the version change, the earlier version becomes the last launch version, and the
        // first instance's launch time becomes the last launch time.
        Assert.Equal("1.0.0", second.lastLaunchVersion);
        Assert.Equal("1.1.0", second.currentLaunchVersion);
        Assert.Equal(first.currentLaunchTime.ToString(), second.lastLaunchTime.ToString());
        Assert.Equal(first.firstLaunchTime, second.firstLaunchTime);

        // GetPlayerData returns a URL-encoded form carrying the user, app, screen and OS fields.
        string form = Encoding.UTF8.GetString(second.GetPlayerData().data);
        Assert.Contains("userID=" + second.userID + "&bundleIdentifier=com.example.brarinix&appVersion=1.1.0", form);
        Assert.Contains("screenWidthInPixels=1920&screenHeightInPixels=1080&os=android", form);
    }
}
