// Stand-in for Unity's VideoPlayer: a readable url plays for a fixed number of frames; an unreadable one raises errorReceived.
namespace UnityEngine.Video
{
    public enum VideoRenderMode { CameraFarPlane, CameraNearPlane, RenderTexture, MaterialOverride, APIOnly }
    public enum VideoAspectRatio { NoScaling, FitVertically, FitHorizontally, FitInside, FitOutside, Stretch }

    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public delegate void FrameReadyEventHandler(VideoPlayer source, long frameIdx);
        public delegate void ErrorEventHandler(VideoPlayer source, string message);

        public event EventHandler loopPointReached;
        public event FrameReadyEventHandler frameReady;
        public event ErrorEventHandler errorReceived;

        /// <summary>How many frames any readable video plays.</summary>
        public const int Frames = 60;

        public bool playOnAwake = true;
        public bool sendFrameReadyEvents;
        public VideoRenderMode renderMode;
        public VideoAspectRatio aspectRatio;
        public string url;
        public long frame;
        WWW source;
        bool playing;
        int played;

        public bool isPlaying { get { return playing; } }

        public void Play()
        {
            if (source == null) source = new WWW(url);
            playing = true;
        }

        public void Pause() { playing = false; }

        public void Stop()
        {
            playing = false;
            source = null;
            played = 0;
        }

        void Update()
        {
            if (!playing || !source.isDone) return;
            if (source.error != null)
            {
                string error = source.error;
                Stop();
                Debug.LogError("VideoPlayer cannot read " + url + ": " + error);
                if (errorReceived != null) errorReceived(this, error);
                return;
            }
            // The frame count here advances by one per game frame; in Unity it follows the video's
            // own frame rate.
            frame++;
            if (sendFrameReadyEvents && frameReady != null) frameReady(this, frame);
            if (++played >= Frames)
            {
                playing = false;
                if (loopPointReached != null) loopPointReached(this);
            }
        }
    }
}
