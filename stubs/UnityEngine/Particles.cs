// Stand-in for UnityEngine's ParticleSystem and legacy ParticleEmitter (Unity is not available here): keeps settings, emits no particles.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position { get; set; }
        }

        public bool isPlaying { get; private set; }
        public bool enableEmission { get; set; } = true;
        public float playbackSpeed { get; set; } = 1f;
        public float startLifetime { get; set; } = 5f;
        /// <summary>
        /// particleCount and GetParticles give 0 here, where Unity counts live particles; Simulate
        /// and SetParticles do nothing.
        /// </summary>
        public int particleCount => 0;

        public void Play() => isPlaying = true;
        public void Simulate(float t, bool withChildren) { }
        public int GetParticles(Particle[] particles) => 0;
        public void SetParticles(Particle[] particles, int size) { }
    }

    public class ParticleEmitter : Component
    {
        public bool emit { get; set; } = true;
        public Vector3 localVelocity { get; set; }
    }
}
