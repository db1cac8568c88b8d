// Stand-in for Unity's ParticleSystem: keeps its settings and play state, and the particles given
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
            public float startLifetime { get; }
            public float remainingLifetime { get; set; }
        }

        List<Particle> m_Particles = new List<Particle>();
        bool m_Playing;
        bool m_Paused;
        float m_PlayedAt;
        float m_PausedTime;     // time into the play when paused

        public float playbackSpeed { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;

        IEnumerable<ParticleSystem> Systems(bool withChildren)
        {
            if (!withChildren) return new[] { this };
            return GetComponentsInChildren<ParticleSystem>(true);
        }

        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            foreach (ParticleSystem s in Systems(withChildren))
            {
                s.m_PlayedAt = s.m_Paused && s.m_Playing ? Time.time - s.m_PausedTime : Time.time;
                s.m_Playing = true; s.m_Paused = false;
            }
        }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren)
        {
            foreach (ParticleSystem s in Systems(withChildren)) { s.m_Playing = false; s.m_Paused = false; }
        }
        public void Clear() { Clear(true); }
        public void Clear(bool withChildren)
        {
            foreach (ParticleSystem s in Systems(withChildren)) s.m_Particles.Clear();
        }

        int AliveCount()
        {
            float now = Time.time;
            m_Particles.RemoveAll(p => (now - p.birth) * playbackSpeed >= p.startLifetime);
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
                p.remainingLifetime = p.startLifetime - (now - p.birth) * playbackSpeed;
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
                p.birth = now - (p.startLifetime - p.remainingLifetime) / rate;
                m_Particles.Add(p);
            }
        }
    }
}
