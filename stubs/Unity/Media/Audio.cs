// Stand-in for Unity audio: an AudioClip asset that only has a length, and an AudioSource that "plays" it on the frame clock.
namespace UnityEngine
{
    /// <summary>An asset: <c>{"$type": "AudioClip", "length": 1.5}</c>.</summary>
    public class AudioClip : Object
    {
        public float length;
    }

    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    /// <summary>
    /// Plays its clip silently on the host's unscaled clock, at pitch speed: isPlaying holds until the clip's end
    /// (forever when looping). A source that is switched off stops.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool mute;
        public bool loop;
        public float spatialBlend;
        public float minDistance = 1f;
        public float maxDistance = 500f;
        public AudioRolloffMode rolloffMode;

        bool playing, paused;
        float position, since;
        float pitchField = 1f;

        public float pitch { get => pitchField; set { Sync(); pitchField = value; } }

        /// <summary>The playback position in seconds.</summary>
        public float time
        {
            get { Sync(); return position; }
            set { Sync(); position = value; }
        }

        public bool isPlaying { get { Sync(); return playing && !paused; } }

        public void Play()
        {
            if (clip == null) return;
            playing = true;
            paused = false;
            position = 0;
            since = Time.realtimeSinceStartup;
        }

        public void Stop() { playing = paused = false; position = 0; }

        public void Pause() { Sync(); paused = playing; }

        public void UnPause() { if (paused) { paused = false; since = Time.realtimeSinceStartup; } }

        void OnDisable() => Stop();

        /// <summary>Moves the position on by the host time since the last look; an unlooped clip stops at its end.</summary>
        void Sync()
        {
            if (!playing || paused) return;
            var now = Time.realtimeSinceStartup;
            position += (now - since) * pitchField;
            since = now;
            var length = clip == null ? 0 : clip.length;
            if (position < length) return;
            if (loop && length > 0) position %= length;
            else Stop();
        }
    }
}
