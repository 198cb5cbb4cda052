/*
 * Each frame, draws a two-point LineRenderer line between the x and y positions of two objects,
 * kept at the connector's own z. If either object is missing, the line is not updated.
 */
using UnityEngine;

namespace BrariNix.Gameplay
{
    public class ConnectorScript : MonoBehaviour
    {
        public GameObject gameObject1;
        public GameObject gameObject2;
        private LineRenderer line;

        void Start()
        {
            line = GetComponent<LineRenderer>();
            line.startWidth = 0.075f;
            line.endWidth = 0.075f;
            line.positionCount = 2;
        }

        
        void Update()
        {
            if(gameObject1 != null && gameObject2 != null)
            {
                line.SetPosition(0, new Vector3(gameObject1.transform.position.x, gameObject1.transform.position.y, transform.position.z));
                line.SetPosition(1, new Vector3(gameObject2.transform.position.x, gameObject2.transform.position.y, transform.position.z));
            }
            
        }
    }

}
