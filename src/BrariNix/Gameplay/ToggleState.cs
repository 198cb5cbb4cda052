using UnityEngine;

namespace BrariNix.Gameplay
{
    public class ToggleState : MonoBehaviour
    {
        protected int states;
        protected int currentState;

        protected virtual void Start()
        {
            //Objects that handle mouse events live on the slots layer
            gameObject.layer = Constants.LAYER_11_SLOTS;
        }

        protected virtual void toggleState(int state)
        {
            currentState = state;
        }

        /// <summary>
        /// Called by the MouseEventsDispatcher when the object is tapped
        /// </summary>
        public void OnTap()
        {
            toggleState((currentState + 1) % states);
        }
    }

}
