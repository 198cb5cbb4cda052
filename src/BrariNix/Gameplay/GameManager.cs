/*
 * Keeps one GameManager alive across scene loads: the Instance getter finds or creates one, and
 * Awake destroys any later duplicate and marks the survivor to outlive scene changes.
 */
using UnityEngine;


namespace BrariNix.Gameplay
{
    public class GameManager : MonoBehaviour
    {
        private static GameManager instance;
        public Library.SceneTransitions backButton;
        public static GameManager Instance
        {
            get
            {
                // assigns the instance if it's null
                if (instance == null)
                {
                    instance = FindObjectOfType<GameManager>();
                }

                // create gameobject with GameManager component if it's still null
                if (instance == null)
                {
                    GameObject go = new GameObject("GameManager");
                    // AddComponent runs Awake at once, which assigns instance, so the return below
                    // sees the new component.
                    go.AddComponent<GameManager>();
                }

                // return instance by default
                return instance;
            }
        }

        private void Awake()
        {
            // Singleton behaviour
            if (instance != null && instance != this)
            {
                Destroy(this.gameObject);
                return;
            }
            instance = this;
            // Moved to the scene root because DontDestroyOnLoad only applies to root objects.
            transform.SetParent(null);
            DontDestroyOnLoad(this.gameObject);
        }

        private void Start()
        {
            Application.targetFrameRate = 60;
        }
    }
}
