/*
 * Overrides BasicSlot.TakeIn to destroy-style consume items: it applies the slot state, plays the
 * insertion sound, spawns the optional animation at the item's position under its parent, then
 * deactivates the item, never storing it, so the bin stays free.
 */
using UnityEngine;

namespace BrariNix.Gameplay {
    public class BinSlot : BasicSlot
    {
        public GameObject animation;
        public override void TakeIn(Draggables.Draggable draggable, Slot slot = null)
        {
            draggable.applyState(slotState);
            draggable.OnEnterSlot(this);

            //If insertion sound of slot is set, then play it
            if(insertionSound)
            {
                insertionSound.Play(SoundType.INSERTION);
            }
            if(animation)
            {
                
                Instantiate(animation, draggable.transform.position, Quaternion.identity, draggable.transform.parent);
                

            }
            draggable.SetActive(false);
        }
    }
}
