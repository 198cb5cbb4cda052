/*
 * An empty PropertyAttribute used as a marker on serialized fields.
 */
using UnityEngine;

namespace Library.Attributes
{
    public class ReadOnlyAttribute : PropertyAttribute
    {
        
    }
}
