/*
 * Abstract slot contract: point hit test, picking the slot that accepts a draggable, placing into
 * an optional chosen slot, removal and reading the occupant.
 */
using UnityEngine;
using BrariNix.Gameplay.Draggables;

namespace BrariNix.Gameplay
{
    public abstract class Slot : MonoBehaviour
    {
        public abstract bool OverlapPoint(Vector2 point);
        public abstract Slot CanTake(Draggable draggable);
        public abstract void TakeIn(Draggable draggable, Slot slot = null);
        public abstract Draggable TakeOut();
        public abstract Draggable GetDraggable();
    }

}
