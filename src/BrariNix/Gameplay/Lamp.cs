/*
 * Two-state toggle lamp: isLit picks the starting state, and each toggle, after the base runs,
 * shows either the off or the on object.
 */
using UnityEngine;

namespace BrariNix.Gameplay
{
    [RequireComponent(typeof(BoxCollider2D))]
    public class Lamp : ToggleState
    {
        public GameObject Lamp_off;
        public GameObject Lamp_on;

        public bool isLit = true;

        protected override void Start()
        {
            base.Start();

            states = 2;
            currentState = isLit ? 1 : 0;
        }
        protected override void toggleState(int state)
        {
            base.toggleState(state);

            Lamp_off.SetActive(state == 0);
            // Any nonzero state shows the lit object.
            Lamp_on.SetActive(state != 0);
        }
    }

}
