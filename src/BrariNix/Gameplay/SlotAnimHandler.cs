/*
 * Deactivates the parent GameObject when disableParent is called; the object must have a parent.
 */
using UnityEngine;

namespace BrariNix.Gameplay
{
    public class SlotAnimHandler : MonoBehaviour
    {
        public void disableParent()
        {
            transform.parent.gameObject.SetActive(false);
        }
    }

}
