/*
 * On start, sets every ParticleSystem on this object and its children to 60 times playback speed,
 * enables emission and plays it, then records the real-time clock. The root system is also
 * returned by GetComponentsInChildren, so the second block applies the same settings to it again.
 */
using UnityEngine;

public class ParticleTimer : MonoBehaviour
{
	float startTime;
	float lastTime;
	ParticleSystem[] particleSystems= null;
	ParticleSystem ps = null;
	ParticleEmitter[] particleEmitters = null;
	float playbackSpeed = 60f;
	
	void Start()
	{
		particleSystems = GetComponentsInChildren<ParticleSystem>();
		ps = GetComponent<ParticleSystem>();
		if (particleSystems != null)
		{
			foreach(ParticleSystem particleSystem in particleSystems)
			{
				particleSystem.playbackSpeed = playbackSpeed;
				particleSystem.enableEmission = true;
				particleSystem.Play();
			}
		}
		if (ps != null)
		{
            ps.playbackSpeed = playbackSpeed;
            ps.enableEmission = true;
            ps.Play();
		}		
		startTime = Time.realtimeSinceStartup;
		lastTime = Time.realtimeSinceStartup;
	}
}
