/*
 * Pulls every live particle of the attached ParticleSystem toward toPos each frame.
 * AnimatePosition sets the goal, and until it is called the goal is the origin.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class ParticlesPositioner : MonoBehaviour 
{
    private Vector3 fromPos;
    private Vector3 toPos;
    private ParticleSystem system;
    /// <summary>
    /// Static buffer shared by all instances; GetParticles fills at most its 1000 slots.
    /// </summary>
    private static ParticleSystem.Particle[] particles = new ParticleSystem.Particle[1000];
    private int count = 1000;

    public void AnimatePosition(ParticleSystem system, Vector3 fromPos, Vector3 toPos)
    {
        this.fromPos = fromPos;
        this.toPos = toPos;
    }

    void Update()
    {
        if(system == null)
        {
            system = GetComponent<ParticleSystem>();
        }

        int l = system.GetParticles(particles);

        for (int i = 0; i < l; i++) 
        {
            ParticleSystem.Particle particle = particles[i];     

            // Moves each particle a fraction deltaTime × 4 of the remaining distance; at 60 fps
            // that is about 6.7% per frame.
            particle.position = Vector3.Lerp(particle.position, toPos, Time.deltaTime * 4); 
            particles[i] = particle;
        }

        system.SetParticles(particles, l);
    }
}
