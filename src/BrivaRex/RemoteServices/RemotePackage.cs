/*
 * A package that is downloaded from the server into its own folder under
 * PackageManager.internalPath. Update fetches the package index from serverPath, replaces the
 * local folder, saves the index and downloads each listed file one at a time. It sets status to
 * UPDATED only when every file arrives. IsInside stops package and file names from resolving
 * outside their folders.
 */
using System.Collections;
using System.IO;
using SimpleJSON;
using UnityEngine;

namespace BrivaRex.RemoteServices
{
    public class RemotePackage : Package
    {
        public string serverPath;

        public RemotePackage(string serverURL, JSONNode node) : base(node)
        {
            serverPath = serverURL + "/" + name;
            internalPath = PackageManager.internalPath + "/" + name;
        }

        public IEnumerator Update()
        {

            if (!IsInside(PackageManager.internalPath, internalPath))
            {
                Debug.Log("Skipping package with invalid name : " + name);
                yield break;
            }

            // The package URL itself serves the package's index.
            WWW www = new WWW(serverPath);

            Debug.Log("Fetching from... " + www.url);

            yield return www;

            if (www.error != null)
            {
                Debug.Log(www.error);
                yield break;
            }

            DirectoryInfo dir = new DirectoryInfo(internalPath);

            // The old folder is removed only after the index download has succeeded.
            if (dir.Exists)
            {
                dir.Delete(true);
            }

            dir.Create();

            File.WriteAllBytes(internalPath + "/index.php", www.bytes);

            JSONNode metaData = JSON.Parse(www.text);
            JSONArray filesNode = metaData["files"].AsArray;

            for (int i = 0; i < filesNode.Count; i++)
            {
                PackageFile file = new PackageFile(this, filesNode[i]);
                yield return UpdateFile(file);

                // The first failed download ends the update and leaves status unchanged; a skipped
                // file has no www and does not stop the loop.
                if (file.www != null && file.www.error != null)
                {
                    yield break;
                }
            }

            status = UPDATED;
        }

        private IEnumerator UpdateFile(PackageFile file)
        {
            string serverPath = this.serverPath + "/" + file.name;
            string localPath = internalPath + "/" + file.name;

            if (!IsInside(internalPath, localPath))
            {
                Debug.Log("Skipping file with invalid name : " + file.name);
                yield break;
            }

            file.www = new WWW(serverPath);
            Debug.Log("Downloading... " + file.www.url);
            yield return file.www;

            if (file.www.error != null)
            {
                Debug.Log(file.www.error);
                yield break;
            }

            File.WriteAllBytes(localPath, file.www.bytes);
        }

        /// <summary>
        /// Example: base "/data/RS" gives root "/data/RS/". "/data/RS/../x" resolves to "/data/x",
        /// and "/data/RSX/a" does not start with root, so both fail. The base itself also fails,
        /// because the path must be longer than root. The comparison is ordinal, so it is
        /// case-sensitive.
        /// </summary>
        private static bool IsInside(string baseDir, string path)
        {
            string root = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(path);
            return full.Length > root.Length && full.StartsWith(root, System.StringComparison.Ordinal);
        }
    }
}
