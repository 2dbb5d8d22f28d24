// Stand-in for the engine's audio (AudioSource, AudioClip, AudioListener): holds what scripts set and logs each play as "sound: <clip>"; no sound is made.
namespace UnityEngine
{
    public enum AudioRolloffMode
    {
        Logarithmic,
        Linear,
        Custom
    }

    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    public class AudioListener : Behaviour
    {
        public static bool pause { get; set; }
    }

    public class AudioSource : Behaviour
    {
        private bool paused;

        public AudioClip clip { get; set; }
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public float spatialBlend { get; set; }
        public bool playOnAwake { get; set; } = true;
        public AudioRolloffMode rolloffMode { get; set; }
        public float maxDistance { get; set; } = 500f;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            // isPlaying stays true until Stop or Pause, even for a clip that does not loop,
            // whereas the engine clears it when the clip ends.
            isPlaying = clip != null;
            log(clip);
        }

        public void PlayOneShot(AudioClip clip)
        {
            log(clip);
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void Pause()
        {
            paused = isPlaying;
            isPlaying = false;
        }

        public void UnPause()
        {
            isPlaying |= paused;
            paused = false;
        }

        private void log(AudioClip played)
        {
            if (played != null && !mute)
            {
                System.Console.WriteLine("sound: " + played.name);
            }
        }
    }
}
