/*
 * Does all population and extraction of slots from the left mouse button. A press takes the object
 * out of the innermost slot under the pointer, else picks up the nearest free draggable there; the
 * held object follows the pointer, and at release it goes into the first slot under the pointer
 * that can take it, or stays where it was dropped. A press and release on a ToggleState with no
 * drag between is a tap.
 */
using UnityEngine;
using BrariNix.Gameplay;
using BrariNix.Gameplay.Draggables;

namespace Library
{
    public class MouseEventsDispatcher : MonoBehaviour
    {
        private static bool isActive = true;

        private Draggable draggable;
        private Vector2 grabOffset;
        private ToggleState pressedToggle;
        private Vector2 pressPoint;

        public static void setActive(bool active)
        {
            isActive = active;
        }

        void Update()
        {
            if (!isActive)
            {
                return;
            }

            Vector2 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            if (Input.GetMouseButtonDown(0))
            {
                Press(point);
            }
            else if (Input.GetMouseButton(0) && draggable)
            {
                draggable.MoveTo(point + grabOffset, false);
            }

            if (Input.GetMouseButtonUp(0))
            {
                Release(point);
            }
        }

        private void Press(Vector2 point)
        {
            pressPoint = point;
            draggable = TakeOut(point) ?? PickUp(point);

            if (draggable)
            {
                grabOffset = (Vector2)draggable.transform.position - point;
                return;
            }

            foreach (Collider2D collider in Physics2D.OverlapPointAll(point, 1 << Constants.LAYER_11_SLOTS))
            {
                pressedToggle = collider.GetComponent<ToggleState>();
                if (pressedToggle)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// The innermost slot under the point gives up its object, so an item a character holds comes before the character
        /// </summary>
        private Draggable TakeOut(Vector2 point)
        {
            Slot innermost = null;
            int innermostDepth = -1;

            foreach (Slot slot in FindObjectsOfType<Slot>())
            {
                int depth = Depth(slot.transform);
                if (slot.gameObject.layer == Constants.LAYER_11_SLOTS && depth > innermostDepth && slot.OverlapPoint(point))
                {
                    innermost = slot;
                    innermostDepth = depth;
                }
            }

            return innermost ? innermost.TakeOut() : null;
        }

        private Draggable PickUp(Vector2 point)
        {
            Draggable nearest = null;

            foreach (Draggable d in FindObjectsOfType<Draggable>())
            {
                if (d.CurrentSlot == null && d.OverlapPoint(point)
                    && (nearest == null || d.transform.position.z < nearest.transform.position.z))
                {
                    nearest = d;
                }
            }

            return nearest;
        }

        private void Release(Vector2 point)
        {
            if (draggable)
            {
                draggable.MoveTo(point + grabOffset, false);

                foreach (Collider2D collider in Physics2D.OverlapPointAll(point, 1 << Constants.LAYER_11_SLOTS))
                {
                    Slot slot = collider.GetComponent<Slot>();
                    Slot target = slot && !slot.transform.IsChildOf(draggable.transform) ? slot.CanTake(draggable) : null;
                    if (target)
                    {
                        slot.TakeIn(draggable, target);
                        break;
                    }
                }
            }
            else if (pressedToggle && point == pressPoint)
            {
                pressedToggle.OnTap();
            }

            draggable = null;
            pressedToggle = null;
        }

        private static int Depth(Transform t)
        {
            int depth = 0;
            for (; t.parent != null; t = t.parent)
            {
                depth++;
            }
            return depth;
        }
    }
}
