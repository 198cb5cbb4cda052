/*
 * An empty MonoBehaviour, so adding it to an object adds no behaviour.
 */
using UnityEngine;

namespace Library
{
    public class SceneTransitions : MonoBehaviour
    {
    }
}
