// Stand-in for the Unity engine's ParticleSystem (UnityEngine): play state and start values, no particles.
namespace UnityEngine
{
    /// <summary>
    /// Each module writes through to fields of its system, and the play flag is the only simulation
    /// state kept.
    /// </summary>
    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
        public float startSize = 1f;
        internal float startSpeedValue = 5f;
        internal float startLifetimeValue = 5f;
        internal float durationValue = 5f;
        internal bool emissionEnabled = true;
        internal float emissionRate = 10f;
        private bool playing;

        public bool isPlaying
        {
            get { return playing; }
        }

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public EmissionModule emission
        {
            get { return new EmissionModule(this); }
        }

        public void Play()
        {
            foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>())
            {
                system.playing = true;
            }
        }

        public void Stop()
        {
            foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>())
            {
                system.playing = false;
            }
        }

        /// <summary>
        /// Clear and the Emit below do nothing in this stub, unlike Unity, which removes or spawns
        /// particles.
        /// </summary>
        public void Clear()
        {
        }

        public void Emit(int count)
        {
        }

        /// <summary>
        /// The time is ignored here, and Simulate only marks the system and its children stopped,
        /// while Unity advances the particles by t before pausing.
        /// </summary>
        public void Simulate(float t)
        {
            foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>())
            {
                system.playing = false;
            }
        }

        public struct MinMaxCurve
        {
            public float constant;

            public MinMaxCurve(float constant)
            {
                this.constant = constant;
            }

            public static implicit operator MinMaxCurve(float constant)
            {
                return new MinMaxCurve(constant);
            }
        }

        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public float duration
            {
                get { return system.durationValue; }
            }

            public MinMaxCurve startSize
            {
                get { return system.startSize; }
                set { system.startSize = value.constant; }
            }

            public MinMaxCurve startSpeed
            {
                get { return system.startSpeedValue; }
                set { system.startSpeedValue = value.constant; }
            }

            public MinMaxCurve startLifetime
            {
                get { return system.startLifetimeValue; }
                set { system.startLifetimeValue = value.constant; }
            }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system)
            {
                this.system = system;
            }

            public bool enabled
            {
                get { return system.emissionEnabled; }
                set { system.emissionEnabled = value; }
            }

            public MinMaxCurve rateOverTime
            {
                get { return system.emissionRate; }
                set { system.emissionRate = value.constant; }
            }
        }
    }
}
