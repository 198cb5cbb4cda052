/*
 * Depth-first search for a descendant by name. Each level first checks its direct children with
 * Find, then recurses into each child in order, and returns null when nothing matches.
 */
using UnityEngine;

namespace Library.Extensions
{
    public static class TransformExtension
    {
        
        public static Transform FindDeepChild(this Transform aParent, string aName)
        {
            var result = aParent.Find(aName);
            if (result != null)
                return result;
 
            foreach(Transform child in aParent)
            {
                result = child.FindDeepChild(aName);
                if (result != null)
                    return result;
            }
 
            return null;
        }
        
    }
}
