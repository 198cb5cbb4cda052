/*
 * A scene object that can be dragged, with a kind ID, optional axis locks and a record of the slot
 * that holds it. Slots call OnEnterSlot and OnExitSlot; leaving a slot clears that record and
 * restores the parent, z and rotation saved in a DraggableState. MoveTo and the MoveSmoothly
 * coroutine move it only along axes that are not locked. OverlapPoint tests a point against the
 * collider cached in Awake, so Awake must have run before any hit test.
 */
using System.Collections;
using UnityEngine;

namespace BrariNix.Gameplay.Draggables
{
    [RequireComponent(typeof(BoxCollider2D))]
    public class Draggable : MonoBehaviour
    {
        public ObjectID ID;

        /// <summary>
        /// The object brings its own slot-in sound, so the slot plays none
        /// </summary>
        public bool slotInSound;

        /// <summary>
        /// Axes along which the object may not move
        /// </summary>
        public bool lockXAxis;
        public bool lockYAxis;

        private Collider2D collider2D;
        private Slot currentSlot;

        public Slot CurrentSlot
        {
            get { return currentSlot; }
        }

        protected virtual void Awake()
        {
            collider2D = GetComponent<Collider2D>();
        }

        public void applyState(DraggableState state)
        {
            // SetParent keeps the world position, so x and y stay where the object is and only z
            // and rotation take the saved values.
            transform.SetParent(state.parent);
            Vector3 position = transform.position;
            position.z = state.zOrder;
            transform.position = position;
            transform.rotation = state.rotation;
        }

        public virtual void OnEnterSlot(Slot slot)
        {
            currentSlot = slot;
        }

        public virtual void OnExitSlot(Slot slot, DraggableState prevState)
        {
            currentSlot = null;
            applyState(prevState);
        }

        public virtual void OnChildSlotTakeIn(Slot slot, Draggable draggable)
        {
        }

        public virtual void OnChildSlotTakeOut(Slot slot, Draggable draggable)
        {
        }

        /// <summary>
        /// Moves the position along the axes that are not locked, keeping z
        /// </summary>
        public void MoveTo(Vector2 position, bool local)
        {
            Vector3 current = local ? transform.localPosition : transform.position;
            // For example, with lockXAxis set, current (3, -3, 0) and a requested (5, 2), the
            // result is (3, 2, 0).
            Vector3 target = new Vector3(lockXAxis ? current.x : position.x, lockYAxis ? current.y : position.y, current.z);
            if (local)
            {
                transform.localPosition = target;
            }
            else
            {
                transform.position = target;
            }
        }

        public IEnumerator MoveSmoothly(Vector2 targetPos, float duration)
        {
            // Start and target are both local positions; Lerp clamps past 1, so the last step
            // lands on the target, and a duration of 0 skips the loop and leaves the object
            // unmoved.
            Vector2 startPos = transform.localPosition;
            float progress = 0;
            while (progress < duration)
            {
                progress += Time.deltaTime;
                MoveTo(Vector2.Lerp(startPos, targetPos, progress / duration), true);
                yield return null;
            }
        }

        public bool OverlapPoint(Vector2 point)
        {
            return collider2D.OverlapPoint(point);
        }

        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }
    }
}
