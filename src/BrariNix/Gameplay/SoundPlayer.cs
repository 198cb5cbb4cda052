/*
 * Plays clips registered under a SoundType name through the required AudioSource.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BrariNix.Gameplay
{
    [RequireComponent(typeof(AudioSource))]
    public class SoundPlayer : MonoBehaviour
    {
        protected AudioSource audioSource;
        protected Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

        public void InsertClip(SoundType clipName, AudioClip clip)
        {
            // Dictionary.Add throws if the same SoundType is inserted twice.
            clips.Add(clipName.ToString(), clip);
        }
        
        bool canPlay;
        public bool CanPlay {
            get { return canPlay;} 
            set { canPlay = value;}
        }

        private void Awake()
        {
            audioSource = GetComponent<AudioSource>();
            // Clips inserted before Awake are discarded here.
            clips.Clear();
        }

        public void Play(SoundType clipName)
        {
            // Throws KeyNotFoundException when the type was never inserted.
            audioSource.clip = clips[clipName.ToString()];
            // Play is only started when the source is idle.
            if (!audioSource.isPlaying)
            {
                audioSource.Play();
            }
        }
    }
}
