// Stand-in for Unity's textures, sprites, renderers, audio, animators and Resources.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class Texture2D : Object
    {
        public readonly int width, height;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>Reads the size from a PNG's header; other data gives the 8x8 texture Unity shows for a bad image.</summary>
        internal static Texture2D FromBytes(byte[] png)
        {
            if (png.Length < 24 || png[1] != 'P' || png[2] != 'N' || png[3] != 'G') return new Texture2D(8, 8);
            return new Texture2D(png[16] << 24 | png[17] << 16 | png[18] << 8 | png[19], png[20] << 24 | png[21] << 16 | png[22] << 8 | png[23]);
        }
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { rect = rect, name = texture.name };
        }
    }

    public class TextAsset : Object
    {
        public byte[] bytes { get; internal set; }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public string sortingLayerName = "Default";

        /// <summary>The sprite's size in units, at 100 pixels a unit.</summary>
        public Vector2 size { get { return sprite ? new Vector2(sprite.rect.width / 100, sprite.rect.height / 100) : Vector2.zero; } }
    }

    public class LineRenderer : Component
    {
        public float startWidth, endWidth;
        Vector3[] positions = new Vector3[0];

        public int positionCount
        {
            get { return positions.Length; }
            set { System.Array.Resize(ref positions, value); }
        }

        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        public Vector3 GetPosition(int index) { return positions[index]; }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    /// <summary>Plays its clip for the clip's length of game time.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        AudioClip playing;
        float startTime;

        public bool isPlaying { get { return playing && Time.time - startTime < playing.length; } }

        public void Play()
        {
            playing = clip;
            startTime = Time.time;
            Debug.Log("AudioSource " + name + " plays " + (clip ? clip.name : "nothing"));
        }
    }

    /// <summary>Records its triggers; triggers read back through GetBool.</summary>
    public class Animator : Behaviour
    {
        public bool applyRootMotion;
        readonly HashSet<string> triggers = new HashSet<string>();

        public void SetTrigger(string trigger)
        {
            triggers.Add(trigger);
            Debug.Log("Animator " + name + " trigger " + trigger);
        }

        public bool GetBool(string trigger) { return triggers.Contains(trigger); }
    }

    public static class Resources
    {
        /// <summary>A prefab the host registered under the path, else a PNG under Resources/ beside the build as a Sprite or Texture2D.</summary>
        public static T Load<T>(string path) where T : Object
        {
            if (Host.prefabs.TryGetValue(path, out GameObject prefab)) return prefab as T;
            string file = Path.Combine(Application.dataPath, "Resources", path + ".png");
            if (!File.Exists(file)) return null;
            Texture2D texture = Texture2D.FromBytes(File.ReadAllBytes(file));
            texture.name = Path.GetFileName(path);
            if (typeof(T) == typeof(Texture2D)) return texture as T;
            return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f) as T;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray()) call();
        }

        internal UnityEvent Clone() { return new UnityEvent { listeners = new List<UnityAction>(listeners) }; }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Button : Behaviour
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }

    [RequireComponent(typeof(RectTransform))]
    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    [RequireComponent(typeof(RectTransform))]
    public class Text : Behaviour
    {
        public string text;
    }
}
