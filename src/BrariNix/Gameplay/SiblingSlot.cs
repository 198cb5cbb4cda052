/*
 * BasicSlot that moves to its own layer at Start and keeps the MotherSlot handed in by init, which
 * the mother calls from its Start.
 */
using UnityEngine;
using BrariNix.Gameplay.Draggables;

namespace BrariNix.Gameplay
{
    public class SiblingSlot : BasicSlot
    {
        MotherSlot motherSlot;

        protected override void Start()
        {
            base.Start();
            gameObject.layer = Constants.LAYER_12;
        }

        public void init(MotherSlot motherSlot)
        {
            this.motherSlot = motherSlot;
        }
    }

}
