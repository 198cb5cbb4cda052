/*
 * Snapshots a transform's parent, world z position and rotation so an object's placement can be
 * kept and read back later.
 */
using UnityEngine;
using BrariNix.Gameplay.Draggables;

namespace BrariNix.Gameplay
{
    public class DraggableState
    {
        public Transform parent;
        public float zOrder;
        public Quaternion rotation;
        
        public DraggableState(Transform transform){
            this.parent = transform.parent;
            // Only the world z is kept, not x or y.
            this.zOrder = transform.position.z;
            this.rotation = transform.rotation;
        }

        public DraggableState(Draggable draggable) : this(draggable.transform){}
        
    }


}
