/*
 * Names one file of a package and fetches it through WWW from the package's prefix and folder. The
 * text, bytes and texture properties read that request, so Load or a download must have assigned
 * www first.
 */
using System.Collections;
using SimpleJSON;
using UnityEngine;

public class PackageFile
{
    private Package package;

    public string name;

    public WWW www;

    public PackageFile(Package package, JSONNode jSONNode)
    {
        this.package = package;
        name = jSONNode["name"];
    }

    public bool IsLoaded
    {
        get
        {
            // True only once a request exists and has finished.
            return (www != null) && (www.isDone);
        }
    }

    public string text
    {
        get
        {
            return www.text;
        }
    }

    public byte[] bytes
    {
        get
        {
            return www.bytes;
        }
    }

    public Texture2D texture
    {
        get
        {
            return www.texture;
        }
    }

    public IEnumerator Load()
    {
        www = new WWW(package.prefix + package.internalPath + "/" + name);

        Debug.Log("Loading from " + www.url);

        yield return www;
    }

}
