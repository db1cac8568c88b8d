// Stand-in for Unity's ParticleSystem: keeps its settings and the particles given
// to it by SetParticles (they stay where they are put and die when their lifetime is
// over); nothing is drawn and no particle is emitted on its own.
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public struct Particle
        {
            internal float birth;
            public Vector3 position { get; set; }
            public float remainingLifetime { get; set; }
        }

        List<Particle> m_Particles = new List<Particle>();

        public float playbackSpeed { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;

        public void Play() { }
        public void Stop() { }
        public void Clear()
        {
            foreach (ParticleSystem s in GetComponentsInChildren<ParticleSystem>(true)) s.m_Particles.Clear();
        }

        int AliveCount()
        {
            float now = Time.time;
            m_Particles.RemoveAll(p => (now - p.birth) * playbackSpeed >= 0f);
            return m_Particles.Count;
        }

        // Copies the live particles into the array and returns how many there are.
        public int GetParticles(Particle[] particles)
        {
            int n = System.Math.Min(AliveCount(), particles.Length);
            float now = Time.time;
            for (int i = 0; i < n; i++)
            {
                Particle p = m_Particles[i];
                p.remainingLifetime = (p.birth - now) * playbackSpeed;
                particles[i] = p;
            }
            return n;
        }

        // Replaces the particles with the first size entries of the array.
        public void SetParticles(Particle[] particles, int size)
        {
            m_Particles.Clear();
            float now = Time.time;
            float rate = playbackSpeed == 0f ? 1f : playbackSpeed;
            for (int i = 0; i < size && i < particles.Length; i++)
            {
                Particle p = particles[i];
                if (p.remainingLifetime <= 0f) continue;
                p.birth = now + p.remainingLifetime / rate;
                m_Particles.Add(p);
            }
        }
    }
}
