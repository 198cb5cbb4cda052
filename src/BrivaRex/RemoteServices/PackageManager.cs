/*
 * Keeps a local copy of remote content packages, stored under the persistent data path, in sync
 * with a server and exposes them by name. Construction starts the UpdatePackages coroutine, which
 * moves the static Status through DOWNLADING, UPDATING and BUILDING to READY. That coroutine reads
 * the local index, then the server index, drops local packages the server no longer lists,
 * downloads newer or new ones, and finally builds every local package from its own index. Other
 * code polls Status and calls GetPackage after READY. Status reaches READY even when downloads
 * fail, and then holds whatever local packages were read.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using SimpleJSON;
using UnityEngine;

namespace BrivaRex.RemoteServices
{

    public class PackageManager
    {

        public readonly string serverURL;

        public const int IDLE = -1, DOWNLADING = 0, UPDATING = 1, BUILDING = 2, READY = 3;

        /// <summary>
        /// Root folder for all downloaded packages; RemotePackage derives each package's folder
        /// from it.
        /// </summary>
        public static string internalPath;

        /// <summary>
        /// Static so it can be polled without a reference; the constructor resets it to IDLE.
        /// </summary>
        private static int status;

        public static int Status
        {
            get
            {
                return status;
            }
        }

        private string version;

        //internal packages that are being used by the game
        private Dictionary<string, RemotePackage> internalPackages;

        //external packages obtained from the server during update
        private Dictionary<string, RemotePackage> externalPackages;

        private DirectoryInfo rootDir;

        //the server's index, saved once every package is updated
        private byte[] serverIndex;

        /// <summary>
        /// Creating the manager starts fetching immediately, so PluginManager.Instance must already
        /// exist.
        /// </summary>
        internal PackageManager()
        {
            serverURL = "http://services.example//RemoteServices";
            status = IDLE;
            internalPath = Application.persistentDataPath + "/RemoteServices";
            internalPackages = new Dictionary<string, RemotePackage>();
            rootDir = new DirectoryInfo(internalPath);

            FetchPackages();
        }

        /// <summary>
        /// Returns null for unknown names; the result is only settled after Status is READY, since
        /// packages are added and removed during the update.
        /// </summary>
        internal Package GetPackage(string packageName)
        {
            RemotePackage package;
            internalPackages.TryGetValue(packageName, out package);
            return package;
        }

        private void FetchPackages()
        {
            if (!rootDir.Exists)
            {
                Directory.CreateDirectory(internalPath);
            }

            PluginManager.Instance.StartCoroutine(UpdatePackages());
        }


        private IEnumerator UpdatePackages()
        {

            status = DOWNLADING;

            Debug.Log("Loading internal Packages");
            // The local index is loaded first, so the server result can be compared with it.
            yield return LoadPackages(false);
            Debug.Log("Loading external Packages");
            yield return LoadPackages(true);

            if (internalPackages != null)
            {
                // externalPackages stays null when the server request fails, and then only the
                // local packages are built.
                if (externalPackages != null)
                {

                    Debug.Log("Cleaning up");
                    // Must run before the update loop so that packages missing from the server are
                    // not built.
                    CleanUp();

                    status = UPDATING;
                    bool updated = true;
                    foreach (string key in externalPackages.Keys)
                    {
                        if (internalPackages.ContainsKey(key))
                        {

                            RemotePackage iPackage = internalPackages[key];
                            RemotePackage ePackage = externalPackages[key];

                            // Versions compare as doubles. For example, local 1.2 against server
                            // 1.3 triggers a download, while an equal or higher local version is
                            // kept.
                            if (iPackage.version < ePackage.version)
                            {
                                Debug.Log("Updating " + key + " from " + iPackage.version + " to " + ePackage.version);
                                yield return iPackage.Update();
                                updated &= iPackage.Status == Package.UPDATED;
                            }

                        }
                        else
                        {
                            Debug.Log("Adding new Package : " + key);
                            // New packages are added to the internal set first so that BuildUp
                            // includes them.
                            internalPackages.Add(key, externalPackages[key]);
                            yield return internalPackages[key].Update();
                            updated &= internalPackages[key].Status == Package.UPDATED;
                        }
                    }

                    // The server index replaces the local one only if every update succeeded;
                    // otherwise the local index keeps the old versions, and the same packages
                    // count as outdated on the next run.
                    if (updated)
                    {
                        File.WriteAllBytes(internalPath + "/index.php", serverIndex);
                    }
                }
                status = BUILDING;
                Debug.Log("Building Packages");
                yield return BuildUp();
            }

            status = READY;
        }


        private IEnumerator BuildUp()
        {
            foreach (Package package in internalPackages.Values)
            {
                yield return package.Build();
            }
        }

        private IEnumerator LoadPackages(bool isExternal)
        {
            // The local index is read through a file URL; the server index is requested with the
            // player data attached.
            string path = isExternal ? serverURL : "file:///" + internalPath + "/index.php";

            WWW www = isExternal ?
                new WWW(path + "/index.php", PluginManager.Instance.playerInfo.GetPlayerData()) : new WWW(path);


            Debug.Log("Fetching from... " + www.url);

            yield return www;

            if (www.error != null)
            {
                Debug.Log(www.error);
                yield break;
            }

            Debug.Log("Server Response : " + www.text);

            if (isExternal)
            {
                // Created only on success, so null tells UpdatePackages that the server request
                // failed.
                externalPackages = new Dictionary<string, RemotePackage>();
                serverIndex = www.bytes;
            }

            JSONNode node = JSON.Parse(www.text);

            AddPackages(isExternal ? externalPackages : internalPackages, node["packages"].AsArray);
        }


        private void CleanUp()
        {
            // The keys are copied because removing entries while enumerating a Dictionary's keys
            // throws.
            List<string> keys = new List<string>(internalPackages.Keys);

            foreach (string key in keys)
            {
                if (!externalPackages.ContainsKey(key))
                {
                    internalPackages.Remove(key);
                }
            }

            // Any package folder whose name matches no remaining package is deleted with its
            // contents.
            DirectoryInfo[] children = rootDir.GetDirectories();

            foreach (DirectoryInfo child in children)
            {
                if (!internalPackages.ContainsKey(child.Name))
                {
                    Debug.Log("Deleting " + child.FullName);
                    child.Delete(true);
                }
            }
        }

        private void AddPackages(Dictionary<string, RemotePackage> packages, JSONArray jSONArray)
        {
            foreach (JSONNode pNode in jSONArray)
            {
                var remotePackage = new RemotePackage(serverURL, pNode);
                // Dictionary.Add throws ArgumentException if an index lists the same name twice.
                packages.Add(remotePackage.name, remotePackage);
            }
        }
    }
}
