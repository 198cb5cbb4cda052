/*
 * Reports whether a Tag is in the tags array; with no array set, no tag is held.
 */
using System;
using UnityEngine;

namespace Library
{
    public class TagHolder : MonoBehaviour
    {
        public Tag[] tags;

        public bool hasTag(Tag tag)
        {
            return tags != null && Array.IndexOf(tags, tag) >= 0;
        }
    }
}
