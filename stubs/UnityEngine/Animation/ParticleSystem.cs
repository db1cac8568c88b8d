// Stand-in for Unity's ParticleSystem: keeps its settings and play state, and the particles given
// to it by Emit or SetParticles (they stay where they are put and die when their lifetime is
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
            public Vector3 velocity { get; set; }
            public float startLifetime { get; set; }
            public float remainingLifetime { get; set; }
            public float startSize { get; set; }
            public Color32 startColor { get; set; }
            public float rotation { get; set; }
        }

        List<Particle> m_Particles = new List<Particle>();
        bool m_Touched;     // Played, stopped or paused since made: playOnAwake no longer decides
        bool m_Playing;
        bool m_Paused;
        float m_PlayedAt;
        float m_PausedTime;     // time into the play when paused

        public bool playOnAwake { get; set; } = true;
        public bool loop { get; set; } = true;
        public float duration { get; set; } = 5f;
        public float playbackSpeed { get; set; } = 1f;
        public float startLifetime { get; set; } = 5f;
        public float startSpeed { get; set; } = 5f;
        public float startSize { get; set; } = 1f;
        public float startDelay { get; set; }
        public Color startColor { get; set; } = Color.white;
        public float emissionRate { get; set; } = 10f;
        public bool enableEmission { get; set; } = true;
        public int maxParticles { get; set; } = 1000;

        // Seconds into the play.
        public float time
        {
            get { return m_Paused ? m_PausedTime * playbackSpeed : isPlaying ? (Time.time - m_PlayedAt) * playbackSpeed : 0f; }
        }

        public bool isPlaying
        {
            get
            {
                if (!m_Touched) return playOnAwake && loop && gameObject != null && gameObject.activeInHierarchy;
                if (!m_Playing || m_Paused) return false;
                if (loop) return true;
                float length = startDelay + duration + startLifetime;
                return (Time.time - m_PlayedAt) * playbackSpeed < length || AliveCount() > 0;
            }
        }
        public bool isPaused { get { return m_Paused; } }
        public bool isStopped { get { return !isPlaying && !m_Paused; } }
        public bool isEmitting { get { return isPlaying && enableEmission; } }
        public int particleCount { get { return AliveCount(); } }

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
                s.m_Touched = true; s.m_Playing = true; s.m_Paused = false;
            }
        }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren)
        {
            foreach (ParticleSystem s in Systems(withChildren))
            {
                if (!s.isPlaying) continue;
                s.m_PausedTime = Time.time - s.m_PlayedAt;
                s.m_Touched = true; s.m_Playing = true; s.m_Paused = true;
            }
        }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren)
        {
            foreach (ParticleSystem s in Systems(withChildren)) { s.m_Touched = true; s.m_Playing = false; s.m_Paused = false; }
        }
        public void Clear() { Clear(true); }
        public void Clear(bool withChildren)
        {
            foreach (ParticleSystem s in Systems(withChildren)) s.m_Particles.Clear();
        }
        public bool IsAlive() { return IsAlive(true); }
        public bool IsAlive(bool withChildren)
        {
            foreach (ParticleSystem s in Systems(withChildren)) if (s.isPlaying || s.AliveCount() > 0) return true;
            return false;
        }

        public void Emit(int count)
        {
            Vector3 at = transform.position;
            for (int i = 0; i < count && AliveCount() < maxParticles; i++)
                m_Particles.Add(new Particle
                {
                    birth = Time.time, position = at, velocity = transform.forward * startSpeed,
                    startLifetime = startLifetime, remainingLifetime = startLifetime,
                    startSize = startSize, startColor = startColor
                });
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
