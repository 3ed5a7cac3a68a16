// Stand-in for Unity's ParticleSystem: emits nothing, but is alive for its duration (or while looping) on the game clock.
namespace UnityEngine
{
    /// <summary>
    /// Serialized as <c>{"$type": "ParticleSystem", "duration": 1, "looping": false}</c>. It plays
    /// when its object becomes active or on Play; Stop ends it.
    /// </summary>
    public class ParticleSystem : Behaviour
    {
        public float duration = 5f;
        public bool looping = true;
        public Color startColor = Color.white;

        bool playing;
        float startedAt;

        /// <summary>A handle that reads and writes the system's main settings, even when copied.</summary>
        public struct MainModule
        {
            readonly ParticleSystem system;

            internal MainModule(ParticleSystem system) { this.system = system; }

            public float duration { get => system.duration; set => system.duration = value; }
            public bool loop { get => system.looping; set => system.looping = value; }
            public Color startColor { get => system.startColor; set => system.startColor = value; }
        }

        public MainModule main => new MainModule(this);

        public bool isPlaying => IsAlive();

        public void Play(bool withChildren = true)
        {
            foreach (var p in Systems(withChildren)) { p.playing = true; p.startedAt = Time.time; }
        }

        public void Stop(bool withChildren = true)
        {
            foreach (var p in Systems(withChildren)) p.playing = false;
        }

        public bool IsAlive(bool withChildren = true)
        {
            foreach (var p in Systems(withChildren))
                if (p.playing && (p.looping || Time.time - p.startedAt < p.duration)) return true;
            return false;
        }

        ParticleSystem[] Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };

        void OnEnable() => Play(false);

        void OnDisable() => playing = false;
    }
}
