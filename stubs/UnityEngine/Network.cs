// Stand-in for Unity's WWW, WWWForm, asset bundles (a zip archive; entries ending .unity are scenes) and scene loading.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>Reads a file path or file:// URL at once; fetches http(s) with HttpClient, which honours http_proxy.</summary>
    public class WWW : CustomYieldInstruction
    {
        public readonly string url;
        readonly Task task;
        byte[] data;
        long received, total;

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            if (url.StartsWith("http://") || url.StartsWith("https://"))
            {
                task = Fetch(form);
                return;
            }
            try
            {
                data = File.ReadAllBytes(url.StartsWith("file:") ? "/" + url.Substring(5).TrimStart('/') : url);
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        async Task Fetch(WWWForm form)
        {
            try
            {
                using (HttpClient client = new HttpClient())
                using (HttpResponseMessage response = form == null
                    ? await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead)
                    : await client.PostAsync(url, new FormUrlEncodedContent(form.fields)))
                {
                    total = response.Content.Headers.ContentLength ?? 0;
                    MemoryStream buffer = new MemoryStream();
                    Stream stream = await response.Content.ReadAsStreamAsync();
                    byte[] chunk = new byte[8192];
                    for (int n; (n = await stream.ReadAsync(chunk, 0, chunk.Length)) > 0; received += n) buffer.Write(chunk, 0, n);
                    data = buffer.ToArray();
                    if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        public bool isDone { get { return task == null || task.IsCompleted; } }
        public override bool keepWaiting { get { return !isDone; } }
        public string error { get; private set; }
        public float progress { get { return isDone ? 1 : total > 0 ? (float)received / total : 0; } }
        public int bytesDownloaded { get { return isDone ? bytes.Length : (int)received; } }
        public byte[] bytes { get { return isDone && data != null ? data : new byte[0]; } }
        public string text { get { return Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF'); } }
        public Texture2D texture { get { return Texture2D.FromBytes(bytes); } }
    }

    /// <summary>Fields posted as application/x-www-form-urlencoded.</summary>
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public byte[] data { get { return new FormUrlEncodedContent(fields).ReadAsByteArrayAsync().Result; } }
    }

    public class AsyncOperation : CustomYieldInstruction
    {
        /// <summary>
        /// Every operation in this stub is done as soon as it is created, so a coroutine yielding
        /// on one resumes at once; in Unity, LoadSceneAsync and LoadAssetAsync finish over later
        /// frames.
        /// </summary>
        public bool isDone { get; internal set; } = true;
        public override bool keepWaiting { get { return !isDone; } }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public class AssetBundle : Object
    {
        readonly Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>();

        /// <summary>Null when the file is missing or no bundle.</summary>
        public static AssetBundle LoadFromFile(string path)
        {
            try
            {
                AssetBundle bundle = new AssetBundle { name = Path.GetFileName(path) };
                using (ZipArchive zip = ZipFile.OpenRead(path))
                {
                    foreach (ZipArchiveEntry entry in zip.Entries.Where(e => !e.FullName.EndsWith("/")))
                    {
                        MemoryStream bytes = new MemoryStream();
                        using (Stream s = entry.Open()) s.CopyTo(bytes);
                        bundle.entries[entry.FullName] = bytes.ToArray();
                    }
                }
                return bundle;
            }
            catch (Exception e)
            {
                Debug.LogError("Unable to open archive file: " + path + " (" + e.Message + ")");
                return null;
            }
        }

        public bool isStreamedSceneAssetBundle { get { return entries.Keys.Any(IsScene); } }
        public string[] GetAllScenePaths() { return entries.Keys.Where(IsScene).ToArray(); }
        public string[] GetAllAssetNames() { return entries.Keys.Where(k => !IsScene(k)).Select(k => k.ToLowerInvariant()).ToArray(); }
        static bool IsScene(string entry) { return entry.EndsWith(".unity"); }

        /// <summary>Finds the asset by its path or its file name without extension, ignoring case.</summary>
        public AssetBundleRequest LoadAssetAsync(string name)
        {
            string key = entries.Keys.FirstOrDefault(k => !IsScene(k) && (k.Equals(name, StringComparison.OrdinalIgnoreCase)
                || Path.GetFileNameWithoutExtension(k).Equals(name, StringComparison.OrdinalIgnoreCase)));
            // The asset found is always a TextAsset holding the entry's raw bytes, whatever the
            // file is; Unity returns an object of the asset's own type.
            return new AssetBundleRequest { asset = key == null ? null : new TextAsset { name = Path.GetFileNameWithoutExtension(key), bytes = entries[key] } };
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            entries.Clear();
            // The unloadAllLoadedObjects argument is ignored here; in Unity, passing true also
            // destroys the objects already loaded from the bundle.
            destroyed = true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string path { get; internal set; }
        public string name { get; internal set; }

        /// <summary>The objects of the loaded scene without a parent, in creation order.</summary>
        public GameObject[] GetRootGameObjects()
        {
            return Host.objects.Where(go => go.inScene && go.transform.parent == null).ToArray();
        }
    }

    public static class SceneManager
    {
        static Scene active;

        public static Scene GetActiveScene() { return active; }

        /// <summary>Unloads the scene's objects but those kept by DontDestroyOnLoad and records the loaded scene.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            Host.UnloadScene();
            active = new Scene { path = sceneName, name = Path.GetFileNameWithoutExtension(sceneName) };
            Debug.Log("Loaded scene " + sceneName);
            return new AsyncOperation();
        }
    }
}
