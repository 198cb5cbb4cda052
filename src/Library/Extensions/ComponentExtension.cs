/*
 * Tag lookups over a component and all its descendants, inactive ones included, plus a dotted
 * hierarchy name. Matching goes through TagHolder components and their hasTag check. The results
 * come from the holder's own GameObject.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Library.Extensions
{
    public static class ComponentExtension
    {
        /// <summary>
        /// Returns the component of the first object that has the given tag, includes the initial object and all its descendents.
        /// </summary>
        public static T GetComponentWithTag<T>(this Component component, Tag tag)
        {
            var tagHolders = component.GetComponentsInChildren<TagHolder>(true);

            foreach (var tagHolder in tagHolders)
            {
                if (tagHolder.hasTag(tag))
                {
                    // Returns from the first matching holder in GetComponentsInChildren order,
                    // which starts at the component's own object. If that object has no T, the
                    // result is T's default, even if a later holder has one.
                    return tagHolder.GetComponent<T>();
                }
            }
        
            return default(T);
        }
        
        public static T[] GetComponentsWithTag<T>(this Component component, Tag tag)
        {
            var tagHolders = component.GetComponentsInChildren<TagHolder>(true);
            var foundComponents = new List<T>();

            foreach (var tagHolder in tagHolders)
            {
                if (tagHolder.hasTag(tag))
                {
                    // Every T on each matching holder is added, so one object can contribute
                    // several entries.
                    foundComponents.AddRange(tagHolder.GetComponents<T>());
                }
            }

            T[] components = new T[foundComponents.Count];
            foundComponents.CopyTo(components);
            return components;
        }

        /// <summary>
        /// Get the name of the component, which is made of the names of parent gameObjects and name of associated gameObject
        /// </summary>
        public static string GetAnalyticsName(this Component component)
        {
            string name = component.name;
            // Walks up to the root, adding each parent's name in front. For example, Button under
            // Panel under Canvas gives Canvas.Panel.Button.
            for (Transform current = component.transform; current.parent != null; current = current.parent)
            {
                name = current.parent.name + "." + name;
            }

            return name;
        }
    }
}
