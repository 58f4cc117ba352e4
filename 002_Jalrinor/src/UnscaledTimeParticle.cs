/*
 * Stops game time on wake, then advances this object's ParticleSystem by real elapsed time while
 * the time scale stays at or below 0.01. It keeps going until about one start lifetime plus 0.02
 * seconds has been simulated.
 */
using UnityEngine;

public class UnscaledTimeParticle : MonoBehaviour
{
    private float playTime;
	private float lastTime;
	
	void Awake()
	{
        lastTime = Time.realtimeSinceStartup;
        Time.timeScale = 0;
        
        PlayOnce();
	}
	
	void Update()
	{
		if (Time.timeScale <= 0.01 && playTime > 0)
		{
			float fLag = Time.realtimeSinceStartup - lastTime;
            playTime -= fLag;			
			particleSystem.Simulate(fLag, false);
		}
		
		lastTime = Time.realtimeSinceStartup;
	}
    
    public void Play() {
    
    }

    public void PlayOnce() {
        if (Time.timeScale != 0f) {
            particleSystem.Play();
        }
        else {
            playTime = particleSystem.startLifetime + 0.02f;
        }
    }
    
}
