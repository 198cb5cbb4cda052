using UnityEngine;

namespace Library
{
    /// <summary>
    /// A tag asset; tags are compared by identity
    /// </summary>
    public class Tag : ScriptableObject
    {
    }
}
