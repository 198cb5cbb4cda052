using System.Collections;
using SimpleJSON;
using UnityEngine;

public abstract class Package
{
    /// <summary>
    /// Status starts at 0, which is none of these.
    /// </summary>
    public const int UPDATED = 1, BUILT = 2, LOADED = 3;
    protected int status;
    public string internalPath;

    public double version;

    public string name;

    public string prefix;

    public PackageFile[] files;

    public JSONNode metaData;

    public Package(JSONNode meta)
    {
        metaData = meta;
        version = meta["version"];
        name = meta["name"];
        prefix = "file://";
    }

    public int Status
    {
        get
        {
            return status;
        }
    }

    public IEnumerator Build()
    {
        WWW www = new WWW(prefix + internalPath + "/index.php");

        Debug.Log("Fetching from... " + www.url);
        yield return www;

        if (www.error != null)
        {
            Debug.Log("Failed to build package " + name + "\n" + www.error);
            yield break;
        }

        // Replaces the metadata and version given at construction with the stored index.
        metaData = JSON.Parse(www.text);
        version = metaData["version"];
        JSONArray filesNode = metaData["files"].AsArray;
        files = new PackageFile[filesNode.Count];

        for (int i = 0; i < files.Length; i++)
        {
            files[i] = new PackageFile(this, filesNode[i]);
        }

        status = BUILT;

    }

    public IEnumerator Load()
    {

        JSONArray filesNode = metaData["files"].AsArray;


        files = new PackageFile[filesNode.Count];

        for (int i = 0; i < files.Length; i++)
        {
            files[i] = new PackageFile(this, filesNode[i]);

            // Files load one after another, each waiting for the previous one.
            yield return files[i].Load();
        }


        status = LOADED;
    }

    /// <summary>
    /// Linear search by exact name that returns null when the name is absent; files must already
    /// have been set by Build or Load.
    /// </summary>
    internal PackageFile GetFile(string fileName)
    {
        foreach (PackageFile file in files)
        {
            if (file.name.Equals(fileName))
            {
                return file;
            }
        }

        return null;
    }
}
