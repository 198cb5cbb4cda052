/*
 * Reads a package from the streaming assets folder named after it, with no URL prefix.
 */
using SimpleJSON;
using UnityEngine;

public class StreamingPackage : Package {

	public StreamingPackage(JSONNode node) : base(node)
    {
        internalPath = Application.streamingAssetsPath + "/" + name;
        prefix = string.Empty;
    }
}
