/*
 * After each frame's updates, moves every live particle of this object's ParticleSystem onto the
 * transform's current position.
 */
using UnityEngine;

public class ParticleLateUpdater : MonoBehaviour
{
    void LateUpdate()
    {
        ParticleSystem.Particle[] p = new ParticleSystem.Particle[particleSystem.particleCount + 1];
        int count = particleSystem.GetParticles(p);
        for (int i = 0; i < count; i++)
        {
            p[i].position = this.transform.position;
        }
        particleSystem.SetParticles(p, count);
    }
}
