// Stand-in for Unity's UnityEngine.AudioSource (no sound here): what it is asked to play, one line each.
using System;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        float playingUntil = -1f;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool mute { get; set; }
        /// <summary>
        /// A timer on Time.time from Play for the clip's length, not Unity's real playback state.
        /// </summary>
        public bool isPlaying { get { return clip != null && Time.time < playingUntil; } }

        public void Play()
        {
            Console.WriteLine("AudioSource.Play " + ClipName(clip));
            if (clip != null)
                playingUntil = Time.time + clip.length;
        }

        public void PlayOneShot(AudioClip shot)
        {
            Console.WriteLine("AudioSource.Play " + ClipName(shot));
        }

        public void Stop()
        {
            Console.WriteLine("AudioSource.Stop " + ClipName(clip));
            playingUntil = -1f;
        }

        string ClipName(AudioClip c) { return c != null ? c.name : "(no clip on " + name + ")"; }
    }
}
