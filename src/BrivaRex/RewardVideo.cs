/*
 * Plays a video from a URL over the main camera in landscape, shows a spinner until the first
 * frame, and after the last frame shows a full-screen banner with a close button. PlayVideo builds
 * the player, camera settings and UI under the scene object named "Canvas". EndReached sets the
 * reward flag and opens the banner. Closing the banner, pressing Escape or tapping Ok in the error
 * dialog restores orientation and camera clear flags, then raises videoFinished with the reward
 * flag. closeButtonCopy and loadingCopy keep the templates so each run can instantiate fresh
 * copies after the earlier ones were destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace BrivaRex{
    public class RewardVideo : MonoBehaviour {

        //public variables
        public GameObject closeButton;
        /// <summary>
        /// Holds the spinner template at first; after PlayVideo it points to the live copy, which
        /// is destroyed on the first frame, on error, on Escape or on close.
        /// </summary>
        public GameObject loading;
    
        //private members
        bool isPaused;
        Camera cam;
        VideoPlayer videoPlayer;
        /// <summary>
        /// Set by EndReached and cleared only by ResetAllMembers; it stops a regained focus from
        /// restarting a finished video.
        /// </summary>
        bool isEnded;
        /// <summary>
        /// Becomes true only in EndReached and is passed to videoFinished as the reward result.
        /// </summary>
        bool isRewarded;
        ScreenOrientation prevOrientation;
        CameraClearFlags prevFlags;
        bool bannerShown;
        bool isFollowed;
        GameObject popUpBanner;
        GameObject canvas;
        GameObject loadingCopy;
        GameObject closeButtonCopy;

        public delegate void VideoStartedEventHandler();
        public event VideoStartedEventHandler videoStarted;
        public delegate void VideoFinishedEventHandler(bool reward);
        public event VideoFinishedEventHandler videoFinished;

        /// <summary>
        /// Keeps the inspector-assigned button as a template, because closeButton is later
        /// reassigned to instantiated copies.
        /// </summary>
        void Awake(){
            
            if(closeButton){
                closeButtonCopy = closeButton;
            }
        }
    
        // Update is called once per frame
        void Update () {
            // Escape first closes the banner if it is showing, which also raises videoFinished;
            // otherwise it stops playback, hides the UI and reports the current reward state.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if(bannerShown){
                    bannerShown = false;
                    ExitPopupBanner();
                    return;
                }
                if(videoPlayer){
                    videoPlayer.Stop();
                    Screen.orientation = prevOrientation;
                }
                if(closeButton){
                    closeButton.SetActive(false);
                }
                if(loading){
                    Destroy(loading);
                }
                // Requiring a player means Escape before any PlayVideo or after the banner closed
                // only hides UI and raises nothing.
                if(videoFinished != null && videoPlayer){
                    videoFinished(isRewarded);
                    cam.clearFlags = prevFlags;
                }
            }
            if(loading){
                // Turns the spinner 20 degrees clockwise every frame, so its speed follows the
                // frame rate.
                loading.transform.Rotate(Vector3.forward * -20.0f);
            }
        }
    
        public void PlayVideo(string url){
            isRewarded = false;
            prevOrientation = Screen.orientation;
            Screen.orientation = ScreenOrientation.LandscapeRight;
    
            canvas = GameObject.Find("Canvas");
    
            // If closeButton was destroyed, SetActive throws and the catch builds a new copy under
            // the canvas. If it exists but nothing named CloseButton is found, a copy is made as
            // well. Every copy gets the click listener and the name that the Find check looks for.
            try{
                closeButton.SetActive(true);
                if(GameObject.Find("CloseButton") == null){
                    closeButton = Instantiate(closeButtonCopy, canvas.transform);
                    closeButton.GetComponent<Button>().onClick.AddListener(CloseButtonPressed);
                    closeButton.name = "CloseButton";
                }
            }
            catch{
                closeButton = Instantiate(closeButtonCopy, canvas.transform);
                closeButton.GetComponent<Button>().onClick.AddListener(CloseButtonPressed);
                closeButton.name = "CloseButton";
            }
            // Stays hidden during playback; ShowPopupBanner turns it on.
            closeButton.SetActive(false);
    
            if(cam == null){
                cam = Camera.main;
            }
            // Saved so that the exit paths can put the clear flags back before raising
            // videoFinished.
            prevFlags = cam.clearFlags;
            cam.clearFlags = CameraClearFlags.SolidColor;
            cam.backgroundColor = Color.black;
    
            // The first run stores the template. Later runs reuse it, because loading then refers
            // to a destroyed copy, which Unity treats as false.
            if(loading){
                loadingCopy = loading;
            }
            loading = Instantiate(loadingCopy, canvas.transform);
    
            // Each call replaces the earlier VideoPlayer on the camera with a new one;
            // CameraNearPlane draws the video in front of everything the camera renders.
            Destroy(videoPlayer);
            videoPlayer = cam.gameObject.AddComponent<VideoPlayer>();
            videoPlayer.playOnAwake = false;
            videoPlayer.renderMode = VideoRenderMode.CameraNearPlane;
            videoPlayer.url = url;
            videoPlayer.frame = 100;
            videoPlayer.aspectRatio = VideoAspectRatio.FitInside;
            videoPlayer.loopPointReached += EndReached;
            videoPlayer.frameReady += FirstFrameReady;
            // Frame-ready events fire for every frame, so FirstFrameReady switches them off after
            // the first one.
            videoPlayer.sendFrameReadyEvents = true;
            videoPlayer.errorReceived += ErrorWhileLoading;
            videoPlayer.Play();
            if(videoStarted != null){
                videoStarted();
            }
        }
    
        /// <summary>
        /// Losing focus pauses only a video that is playing and records that. Regaining focus
        /// resumes only that paused, unfinished video.
        /// </summary>
        void OnApplicationFocus (bool hasFocus) {
            if(hasFocus == false)
            {
                if(videoPlayer && videoPlayer.isPlaying){
                    isPaused = !hasFocus;
                    videoPlayer.Pause();
                }
            }
            else
            {
                if(isPaused && hasFocus && !isEnded && videoPlayer){
                    videoPlayer.Play();
                    isPaused = !hasFocus;
                }
            }
        }
    
        /// <summary>
        /// Resuming is left to OnApplicationFocus, which checks the isPaused flag set here.
        /// </summary>
        void OnApplicationPause (bool pauseStatus) {
            if(pauseStatus){
                if(videoPlayer && videoPlayer.isPlaying){
                    videoPlayer.Pause();
                    isPaused = pauseStatus;
                }
            }
        }
    
        /// <summary>
        /// This is the only path that grants the reward; the banner then takes over and reports the
        /// result when it closes.
        /// </summary>
        void EndReached(VideoPlayer vp){
            isEnded = true;
    
            videoPlayer.Stop();
            isRewarded = true;
            ShowPopupBanner();
        }
    
        void FirstFrameReady(VideoPlayer vP, long frameIdx){
            Destroy(loading);
            videoPlayer.sendFrameReadyEvents = false;
        }
    
        /// <summary>
        /// In the native error dialog, tapping Ok restores orientation and camera, then reports
        /// isRewarded, which PlayVideo reset to false.
        /// </summary>
        void ErrorWhileLoading(VideoPlayer vP, string error){
            Destroy(loading);
    
            string[] strings = {"Error", "Please try again later.", "Ok"};
            PluginManager.Instance.ui.showDialog(strings, delegate(string button) {
                if (button.Equals("Ok")){
                    Screen.orientation = prevOrientation;
                    videoPlayer.Stop();
                    if(closeButton){
                        closeButton.SetActive(false);
                    }
                    if(videoFinished != null){
                        cam.clearFlags = prevFlags;
                        videoFinished(isRewarded);
                    }
                }
            });
        }
    
        /// <summary>
        /// The button is activated only by ShowPopupBanner, so the usual path is the banner exit.
        /// </summary>
        public void CloseButtonPressed(){
            if(bannerShown){
                ExitPopupBanner();
                return;
            }
            videoPlayer.Stop();
            closeButton.SetActive(false);
            Destroy(loading);
        }
    
    
        /// <summary>
        /// Builds a full-screen image button under the canvas, sized to the screen in pixels.
        /// </summary>
        public void ShowPopupBanner(){
            bannerShown = true;
            popUpBanner = new GameObject("Banner");
            popUpBanner.transform.parent = canvas.transform;
    
            Image i = popUpBanner.AddComponent<Image>();
            i.sprite = Resources.Load<Sprite>("Textures/kidlopopup");
            popUpBanner.AddComponent<Button>().onClick.AddListener(BannerClick);
            RectTransform rt = popUpBanner.GetComponent<RectTransform>();
            rt.anchoredPosition = new Vector2(0, 0);
            rt.sizeDelta = new Vector2(Screen.width, Screen.height);
    
            if(!closeButton.activeInHierarchy){
                closeButton.SetActive(true);
            }
            // Moving the close button last and the banner to index-1 puts the banner directly
            // beneath it. For example, with 5 children the button goes to 4 and the banner to 3,
            // so the button stays clickable on top.
            closeButton.transform.SetAsLastSibling();
            int index = closeButton.transform.GetSiblingIndex();
            popUpBanner.transform.SetSiblingIndex(index-1);
        }
    
        /// <summary>
        /// Opens a fixed store page, then closes the banner, which reports the result.
        /// </summary>
        void BannerClick(){
            string url = "https://play.google.com/store/apps/details?id=com.example.rhymes";
            Application.OpenURL(url);
            ExitPopupBanner();
        }
    
        /// <summary>
        /// Opens a fixed profile page and records that in isFollowed.
        /// </summary>
        public void FollowOnInsta(){
            string url = "https://www.instagram.com/example_account/";
            Application.OpenURL(url);            
            isFollowed = true;
        }
    
        /// <summary>
        /// Shared exit path: removes the banner and the finished player, hides the button and
        /// restores orientation. The clear flags are restored only when videoFinished has a
        /// subscriber, just before it is raised.
        /// </summary>
        void ExitPopupBanner(){
            bannerShown = false;
            Destroy(popUpBanner);
            Destroy(videoPlayer);
            if(closeButton){
                closeButton.SetActive(false);
            }
            Screen.orientation = prevOrientation;
            if(videoFinished != null){
                cam.clearFlags = prevFlags;
                videoFinished(isRewarded);
            }
        }
    
        /// <summary>
        /// Clears flags, references and event subscribers so the next caller starts with no
        /// leftover state; the closeButton, loading and template fields are kept.
        /// </summary>
        public void ResetAllMembers(){
            isPaused = false;
            cam = null;
            videoPlayer = null;
            isEnded = false;
            isRewarded = false;
            prevOrientation = ScreenOrientation.LandscapeRight;
            bannerShown = false;
            isFollowed = false;
            popUpBanner = null;
            canvas = null;
            videoStarted = null;
            videoFinished = null;
        }
    }
}
