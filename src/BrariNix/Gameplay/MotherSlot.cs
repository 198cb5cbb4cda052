/*
 * Groups SiblingSlot children into one slot that holds at most one draggable at a time: CanTake
 * picks the first child that accepts it, TakeIn remembers which child took it, and hit tests,
 * lookups and removal go through that remembered child. Awake gathers the children before Start
 * links them back to this slot.
 */
using UnityEngine;
using BrariNix.Gameplay.Draggables;

namespace BrariNix.Gameplay
{
    [RequireComponent(typeof(Collider2D))]
    public class MotherSlot : Slot
    {
        SiblingSlot[] childSlots;
        Slot occupiedSlot;

        protected virtual void Awake()
        {
            // Inactive children are skipped, since includeInactive defaults to false.
            childSlots = GetComponentsInChildren<SiblingSlot>();
        }

        protected virtual void Start()
        {
            gameObject.layer = Constants.LAYER_11_SLOTS;
            foreach (SiblingSlot s in childSlots)
            {
                s.init(this);
            }
        }

        public override bool OverlapPoint(Vector2 point)
        {
            // With no occupied child, no point counts as overlapping.
            return occupiedSlot && occupiedSlot.OverlapPoint(point);
        }

        public override Slot CanTake(Draggable draggable)
        {
            if (occupiedSlot && occupiedSlot.GetDraggable())
            {
                return null;
            }
            foreach (Slot s in childSlots)
            {
                if (s.CanTake(draggable))
                {
                    return s;
                }
            }
            return null;
        }

        public override void TakeIn(Draggable draggable, Slot slot = null)
        {
            if (!slot)
            {
                // With no slot given, the first accepting child is used; this is null when the
                // mother is full or no child accepts.
                slot = CanTake(draggable);
            }
            if (!slot)
            {
                Debug.LogError("No slot found");
                return;
            }
            slot.TakeIn(draggable);
            occupiedSlot = slot;
        }

        public override Draggable TakeOut()
        {
            if (occupiedSlot && occupiedSlot.GetDraggable())
            {
                Draggable d = occupiedSlot.TakeOut();
                // Cleared so the mother slot reads as empty again.
                occupiedSlot = null;
                return d;
            }

            return null;
        }

        public override Draggable GetDraggable()
        {
            if (occupiedSlot)
            {
                return occupiedSlot.GetDraggable();
            }
            return null;
        }
    }
}
