/*
 * Builds a credits list at startup and scrolls it. Start creates fixed Section entries, and
 * addContent turns each into a prefab instance stacked downward under this object's RectTransform.
 * Each frame the whole list drifts upward unless a touch or the left mouse button is down, and
 * OnDrag moves it by the pointer's vertical movement instead.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
	namespace BrariNix.UI{
	public class Credits : MonoBehaviour, IDragHandler
	{
        public GameObject CreditsSectionPrefab;
        private bool isDragging;
        /// <summary>
        /// Static, so all Credits instances share one field; the last one to run Awake sets it, and
        /// addContent parents every section under it.
        /// </summary>
        internal static RectTransform rectTransform;
        // Use this for initialization
        void Awake () 
		{
         // Set in Awake so the field is ready before Start calls addContent.
         rectTransform = GetComponent<RectTransform>();
		}
		void Start () 
		{
             Section header = new Section("BrariNix", "Version 1.0.0", false);
             Section header1 = new Section("Copyright 2018", "Sample Studio Pvt Ltd", false);
             Section header2 = new Section("Info And Support", "www.samplestudio.example\r\n                support@samplestudio.example", false);
             Section header3 = new Section("Privacy Policy", "www.samplestudio.example/privacypolicy.php", false);
             Section header4 = new Section("Discliamer", "This software is provided without warranty of any kind.\r\n                Developer will not be liable to any damages or loss relating\r\n                to your use of this software.\r\n                Please visit www.samplestudio.example for more information", false);
             Section programmers = new Section("Project Lead", "Alex Doe\r\n                Sam Roe\r\n                Jordan Poe\r\n                Casey Moe", true);
             Section programmers1 = new Section("Game Design", "Sam Roe\r\n                Casey Moe", true);
             Section programmers2 = new Section("Main Programming", "Alex Doe\r\n                Riley Loe", true);
             Section artists = new Section("Game Art", "Jordan Poe", true);
             Section artists1 = new Section("Art Composition", "Riley Loe\r\n                Jordan Poe", true);
             Section artists2 = new Section("Quality Assurance", "Casey Moe\r\n                Jordan Poe", true);
             Section engines = new Section("Game Engine", "Unity", false);
             // The order of arguments is the top-to-bottom order on screen, because each section
             // is placed below the one before it.
             addContent(header, header1, header2, header3, header4, programmers, programmers1,
                 programmers2, artists, artists1, artists2, engines);
         }
		
		// Update is called once per frame
		void Update () 
		{
            
            // Auto-scroll pauses while any touch or the left mouse button is held, so it does not
            // fight a drag.
            if(Input.touchCount == 0 && !Input.GetMouseButton(0))
            {
                // Moves by speed units along local Y each frame, with no frame-time scaling; a
                // negative speed would scroll down.
                transform.Translate(0f, speed, 0f);
            }
		}

        public float speed = 1f;

        public void OnDrag(PointerEventData eventData)
        {
            // Applies only the pointer's vertical delta, so the list never moves sideways.
            transform.Translate(0f, eventData.delta.y, 0f);
        }

        private void addContent(params Section[] sections)
        {
            Vector3 positionOffset = Vector3.zero;
            Vector3 contentOffset = new Vector3(0, -50);


            for (int i = 0; i < sections.Length; i++)
            {
                Section section = sections[i];
                RectTransform t = section.buildGameObject(CreditsSectionPrefab).GetComponent<RectTransform>();
                t.SetParent(rectTransform);
                t.SetAsLastSibling();
                t.localPosition = positionOffset;

                // Each child after the first adds 50 units of drop, and a fixed 200 follows. For
                // example, a section with 3 children puts the next one 100 + 200 = 300 units
                // lower.
                positionOffset += (t.childCount - 1) * contentOffset;
                positionOffset.y -= 200f;
            }
        }
    }
}
