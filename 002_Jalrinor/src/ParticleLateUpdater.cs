using UnityEngine;

public class ParticleLateUpdater : MonoBehaviour
{
    void LateUpdate()
    {
        ParticleSystem.Particle[] p = new ParticleSystem.Particle[particleSystem.particleCount + 1];
        int num = particleSystem.GetParticles(p);
        for (int i = 0; i < num; i++)
        {
            p[i].position = this.transform.position;
        }
        particleSystem.SetParticles(p, num);
    }
}
