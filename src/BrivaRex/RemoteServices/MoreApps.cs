/*
 * Shows a vertically draggable list of app buttons built from the "MoreApps" package, and falls
 * back to an index bundled in streaming assets when the package manager has no such package.
 * StartLoading starts a coroutine that waits for PackageManager to reach READY, loads the package
 * files, creates a MoreAppButton child for each entry and raises onReady. The pointer handlers
 * track one pointer at a time. A drag moves the object along y within limits that Update
 * recomputes from the main camera every frame. A release after little movement is passed to every
 * button as a click.
 */
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace BrivaRex.RemoteServices
{

    [RequireComponent(typeof(BoxCollider2D))]
    public class MoreApps : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler
    {

        public delegate void OnReady();

        /// <summary>
        /// Raised once building finishes, or straight from StartLoading if the list is already
        /// built.
        /// </summary>
        public OnReady onReady;

        bool isReady;

        public bool IsReady
        {
            get
            {
                return isReady;
            }
        }

        public double version;

        /// <summary>
        /// Total screen-space pointer movement, in pixels, since the current press; OnPointerUp
        /// treats a total under 50 as a click.
        /// </summary>
        public double dragged;

        MoreAppButton[] buttons;

        Vector3 offset;

        /// <summary>
        /// Id of the pointer being tracked, or -999 when none is, so a second finger is ignored
        /// until the first one lifts.
        /// </summary>
        int pointerID;

        /// <summary>
        /// World-space y bounds for dragging, refreshed each frame in Update.
        /// </summary>
        Vector2 scrollUpLimit;
        Vector2 scrollDownLimit;


        BoxCollider2D collider2D;
        RectTransform rectTransform;

        void Awake()
        {

            collider2D = GetComponent<BoxCollider2D>();
            rectTransform = GetComponent<RectTransform>();

        }


        void Start()
        {
            buttons = GetComponentsInChildren<MoreAppButton>();
            pointerID = -999;
        }

        void Update()
        {

            if (collider2D)
            {
                // The bottom bound is shifted by the collider's height; OnDrag clamps y between
                // these two values.
                scrollUpLimit = Camera.main.ViewportToWorldPoint(new Vector2(0.5f, 1));
                scrollDownLimit = Camera.main.ViewportToWorldPoint(new Vector2(0.5f, 0));

                scrollDownLimit.y += collider2D.bounds.size.y;
            }
        }

        public void StartLoading()
        {

            if (IsReady)
            {

                if (onReady != null)
                {
                    onReady();
                }
            }
            else
            {
                // The coroutine runs on the PluginManager instance rather than on this component.
                PluginManager.Instance.StartCoroutine(BuildMoreApps());
            }
        }

        IEnumerator BuildMoreApps()
        {

            // Polls once per frame until PackageManager has finished downloading, updating and
            // building.
            while (PackageManager.Status != PackageManager.READY)
            {
                yield return null;
            }
            Package package = PluginManager.Instance.packageManager.GetPackage("MoreApps");

            if (package == null)
            {
                Debug.Log("Failed to load package from PackageManager");

                // Fallback: read the bundled index from streaming assets and wrap it as a
                // StreamingPackage, whose files load from the same folder.
                var www = new WWW(Application.streamingAssetsPath + "/MoreApps/index.php");

                Debug.Log("Loading from... " + www.url);
                yield return www;

                if (www.error != null)
                {
                    Debug.Log("Failed to load internal package " + www.error);
                    yield break;
                }

                JSONNode root = JSON.Parse(www.text);

                package = new StreamingPackage(root);
            }

            // Loads every listed file before the buttons are created, because the buttons import
            // from the loaded package.
            yield return package.Load();

            BuildMoreApps(package);

            isReady = true;

            if (onReady != null)
            {
                onReady();
            }
           
        }

        void BuildMoreApps(Package package)
        {

            version = package.version;
            float contentWidth = (float)package.metaData["contentWidth"];
            float contentHeight = (float)package.metaData["contentHeight"];

            collider2D = GetComponent<BoxCollider2D>();
            // Metadata sizes are scaled by 100. For example, contentWidth 4 and contentHeight 6
            // give a 400 by 600 box offset down by 300, so the box hangs below the object's
            // origin.
            collider2D.offset = new Vector2(0, -contentHeight / 2) * 100;
            collider2D.size = new Vector2(contentWidth, contentHeight) * 100;

            JSONArray buttonArray = package.metaData["moreAppsButtons"].AsArray;

            foreach (JSONNode buttonNode in buttonArray)
            {
                var button = new GameObject(buttonNode["name"]).AddComponent<MoreAppButton>();
                button.transform.SetParent(this.transform);
                button.Import(package, buttonNode);
            }

            // Collected again because the array taken in Start predates these new children.
            buttons = GetComponentsInChildren<MoreAppButton>();

        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (pointerID != -999)
                return;

            pointerID = eventData.pointerId;
            dragged = 0;

            // Keeps the grab point's offset so the object does not jump to the pointer.
            offset = transform.position - Camera.main.ScreenToWorldPoint(eventData.position);
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (pointerID != eventData.pointerId)
                return;

            Vector3 curPos = Camera.main.ScreenToWorldPoint(eventData.position) + offset;

            float curZ = transform.position.z;

            // Movement is vertical only: x is pinned to 0 and z is kept.
            curPos.x = 0;
            curPos.y = Mathf.Clamp(curPos.y, scrollUpLimit.y, scrollDownLimit.y);
            curPos.z = curZ;

            transform.position = curPos;

            dragged += eventData.delta.magnitude;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (pointerID != eventData.pointerId)
                return;

            pointerID = -999;

            // Under 50 pixels of total movement counts as a tap, and the world position is passed
            // to every button's OnClicked.
            if (dragged < 50)
            {
                Vector2 worldClick = Camera.main.ScreenToWorldPoint(eventData.position);

                foreach (MoreAppButton button in buttons)
                {
                    button.OnClicked(worldClick);
                }
            }

            dragged = 0;
        }
    }
}
