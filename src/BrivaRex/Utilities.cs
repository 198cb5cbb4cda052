/*
 * Coroutine helpers that run on PluginManager's instance. The main one is a loader that tries
 * persistent storage, then a server, then streaming assets, and hands the first successful WWW to
 * the callback. A server result is written to persistent storage, so the next call for the same
 * path is served from there. The callback gets null only when all three sources fail.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

namespace BrivaRex
{
    public static class Utilities
    {

        public static Coroutine StartCoroutine(IEnumerator coroutine)
        {
            return PluginManager.Instance.StartCoroutine(coroutine);
        }
        
        public static Coroutine GetDataFromCacheOrInternetOrAssets(string server, string path, Action<WWW> action)
        {
            return StartCoroutine(GetDataFromCacheOrInternetOrAssetsCoroutine(server, path, action));
        }
        
        static IEnumerator GetDataFromCacheOrInternetOrAssetsCoroutine(string server, string path, Action<WWW> action)
        {
            var filePath = Path.Combine(Application.persistentDataPath, path);
            var www = new WWW("file:///" + filePath);
            PluginManager.Log("Downloading from " + www.url);
            yield return www;
            if (www.error != null)
            {
                PluginManager.Log(www.error);
            }
            else
            {
                action(www);
                yield break;
            }
            
            PluginManager.Log("File not found at " + filePath);
            // The server is tried only over mobile data or a local network; with no reachability
            // the loader goes straight to streaming assets.
            if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork
                || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
            {
                // For example, path data/list.json is fetched from the server URL followed by
                // /data/list.json.
                filePath = server + "/" + path;
                
                www = new WWW(filePath);
                PluginManager.Log("Downloading from " + www.url);
                yield return www;
                if (www.error != null)
                {
                    PluginManager.Log(www.error);
                }
                else
                {
                    // The write happens before the callback runs; missing folders in path are created.
                    SaveDataInPersistantStorage(path, www.bytes);
                    action(www);
                    yield break;
                }
            }
            
            filePath = Path.Combine(Application.streamingAssetsPath, path);
            
            www = new WWW(filePath);
            PluginManager.Log("Downloading from " + www.url);
            yield return www;
            if (www.error != null)
            {
                PluginManager.Log(www.error);
                action(null);
            }
            else
            {
                action(www);
            }
            yield break;
        }
        
        public static IEnumerator GET(string url, Action<WWW> action)
        {
            var www = new WWW(url);
            PluginManager.Log("Sending GET request to " + url);
            
            yield return www;
    
            action(www);
        }
        
        public static void SendGetRequest(string url, Action<WWW> action)
        {
            PluginManager.Instance.StartCoroutine(GET(url, action));
        }
        
        /// <summary>
        /// Overwrites any file already at that path.
        /// </summary>
        public static void SaveDataInPersistantStorage(string pathInStorage, byte[] data)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Application.persistentDataPath + "/" + pathInStorage));
            File.WriteAllBytes(Application.persistentDataPath + "/" + pathInStorage, data);
            PluginManager.Log("Saved " + pathInStorage);
        }
        
        public static void SaveTextInPersistantStorage(string pathInStorage, string content)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Application.persistentDataPath + "/" + pathInStorage));
            File.WriteAllText(Application.persistentDataPath + "/" + pathInStorage, content);
            PluginManager.Log("Saved " + pathInStorage);
        }
        
    }
}
