/*
 * Acts as a singleton front end to pooled visual effects. Each EffectType is matched by name to
 * the GameObjectRecycle in goRecycles whose origGo has the same name, and SpawnEffect retains an
 * instance from that pool. The Effect overloads place an instance, activate it, start its emitters
 * and release it after a delay. BulletTrajectory links a trail so it is released when it stops, or
 * after 10 seconds at the latest. currentEffectCount is shared by all of these paths as a cap: new
 * spawns are skipped once it exceeds maxEffectCount, and each release path decrements it.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using Jalrinor.Cs;
using Random = UnityEngine.Random;

public class EffectsManager : SingletonScript<EffectsManager> {

	/// <summary>
	/// Member names must match the pooled template objects' names exactly, because FindEffect
	/// compares ToString() against origGo.name.
	/// </summary>
	public enum EffectType {
	   WFXMR_BImpactDirt,
      WFXMR_MFSprRIFLE1,
      WFXM_BImpactSoftBodyHole,
      WFXM_BImpactMetalHoleLit,
      WFXM_ExplosiveSmokeGroundSmall,
      Trajectory,
      BulletTrajectory_Black,
      BulletTrajectory_Blue,
      BulletTrajectory_Green,
      BulletTrajectory_Orange,
      BulletTrajectory_Purple,
      BulletTrajectory_Red,
      BulletTrajectory_White,
      BulletTrajectory_Yellow,
      FX_Addblood_01,
      FX_Explosion_01,
      FX_Bloodshot_01,
      Fire,
      Wall_ExplosionSmall,
      Bullet,
		TestBulletTime,
	}
	
	public Transform selfTransform;
	/// <summary>
	/// The check is "greater than", so one more than this can be live: with 30, a spawn at count 30
	/// still goes ahead and the count becomes 31.
	/// </summary>
	public int maxEffectCount = 30;
	public int currentEffectCount;
	/// <summary>
	/// Pools assigned in the scene, searched in order by FindEffect.
	/// </summary>
	public List<GameObjectRecycle> goRecycles;

	public override void Awake() {
	   base.Awake();
		selfTransform = transform;
		// Hides each direct child and its descendants at startup, so any templates placed under
		// the manager stay invisible.
		for (int index = 0; index < selfTransform.GetChildCount(); ++index) {
		    selfTransform.GetChild(index).gameObject.SetActiveRecursively(false);
		}
		StartCoroutine(WarmUpC());
	}

	/// <summary>
	/// Warms a fixed list of effect types with three frames between each one, spreading the cost
	/// over frames; types not listed, such as FX_Explosion_01 or Bullet, are not warmed here.
	/// </summary>
	public IEnumerator WarmUpC() {
        
        WarmUp(EffectType.BulletTrajectory_Black);
        yield return null;
        yield return null;
        yield return null;
        WarmUp(EffectType.BulletTrajectory_Blue);
        yield return null;
        yield return null;
        yield return null;
        WarmUp(EffectType.BulletTrajectory_Green);
        yield return null;
        yield return null;
        yield return null;
        WarmUp(EffectType.BulletTrajectory_Orange);
        yield return null;
        yield return null;
        yield return null;
        WarmUp(EffectType.BulletTrajectory_Purple);
        yield return null;
        yield return null;
        yield return null;
        WarmUp(EffectType.BulletTrajectory_Red);
        yield return null;
        yield return null;
        yield return null;
        WarmUp(EffectType.BulletTrajectory_White);
        yield return null;
        yield return null;
        yield return null;
        WarmUp(EffectType.BulletTrajectory_Yellow);        
        yield return null;
        yield return null;
        yield return null;
        WarmUp(EffectType.Fire);
        yield return null;
        yield return null;
        yield return null;
        WarmUp(EffectType.FX_Bloodshot_01);
        yield return null;
        yield return null;
        yield return null;
        WarmUp(EffectType.WFXM_BImpactMetalHoleLit);
        yield return null;
        yield return null;
        yield return null;
        WarmUp(EffectType.WFXM_BImpactSoftBodyHole);
        yield return null;
        yield return null;
        yield return null;
        WarmUp(EffectType.WFXMR_BImpactDirt);
        yield return null;
        yield return null;
        yield return null;
        
    }
    
    public void WarmUp(EffectType effectType) {
        // Does nothing when no pool matches the type.
        GameObjectRecycle goRecycle = FindEffect(effectType);
        if (goRecycle != null) {
            goRecycle.WarmUp();
        }
    }
    
    //特效速度
    public float EffectSpeed(EffectType effectType) {
        // Returns the largest local z velocity among the template's legacy emitters, with 100 as a
        // floor. For example, emitters at 40 and 150 give 150, and emitters all below 100 give
        // 100. The template is switched on only to read the emitters and is switched off again
        // afterward.
        float result = 100f;
        GameObjectRecycle goRecycle = FindEffect(effectType);
        if (goRecycle != null && goRecycle.origGo != null) {
            goRecycle.origGo.SetActiveRecursively(true);
            
            ParticleEmitter[] particles = goRecycle.origGo.GetComponentsInChildren<ParticleEmitter>();
            for (int i = 0; i < particles.Length; i++) {
                result = Mathf.Max(result, particles[i].localVelocity.z);
            } 

            goRecycle.origGo.SetActiveRecursively(false);
        }
        return result;
    }
    
    //特效弹道
    public void BulletTrajectory(AbsItem source, Vector3 target, Transform parentTrans, EffectType effectType) {
        // Any exception is swallowed, so a failure means the shot simply gets no trail.
        try {
         if (currentEffectCount > maxEffectCount) {
             return;
         }
         GameObjectRecycle.GoRecycleItem recycleItem = SpawnEffect(effectType);
			if (recycleItem != null && recycleItem.go != null) {
				
				currentEffectCount++;
				
				BulletTrajectory bt = recycleItem.go.GetComponent<BulletTrajectory>();	
				if (bt != null) {
				        // Parenting first lets a zero localPosition put the trail at parentTrans's
				        // origin. It is then aimed at target, with its up hint taken from the main
				        // camera's backward direction, moved to its head point, and reparented
				        // under the manager so it no longer follows parentTrans.
				        recycleItem.go.transform.parent = parentTrans;
				        recycleItem.go.transform.localPosition = Vector3.zero;
				        recycleItem.go.transform.LookAt(target, Camera.mainCamera.transform.rotation * Vector3.back);
				        recycleItem.go.transform.position = bt.headTran.position;
				        recycleItem.go.transform.parent = selfTransform;
				        recycleItem.go.SetActiveRecursively(true);

				        bt.source = source;	
				        // Pulls the stop point back along the trail's facing by half its length.
				        // With length 5, Update stops the trail when its root comes within 0.1 of
				        // a point 2.5 units short of the aimed target.
				        bt.target = target + recycleItem.go.transform.rotation * new Vector3(0, 0, -bt.length / 2);
				        // 50 units per second along local forward; Update scales it by
				        // Time.deltaTime.
				        bt.velocity = new Vector3(0, 0, 50);
				        bt.isStarted = true;
					 // Set by the destroy callback so the 10-second fallback below skips a second
					 // release and a second decrement.
					 bool released = false;

				        bt.onBulletTrajectoryDestroy += delegate(GameObject go) {
					        if (recycleItem != null) {
					           recycleItem.Release();
                       }
						 currentEffectCount--;
						 released = true;
				    };

				    // Fallback for a trail that never reaches target and hits nothing, so its
				    // pooled object and count slot are not held forever.
				    Handler.Instance.HandleDelay(delegate(Handler.Message message) {
				        if (recycleItem != null && !released)
				        {
				            bt.isStarted = false;
						     recycleItem.Release();
						      currentEffectCount--;
				        }
				    }, 10f);
				}

			}
		} catch (Exception) {
		}
    }
    
    //特效
    public void Effect(Vector3 position, EffectType effectType, float time) {
        // Uses the manager's own rotation and parents the effect under the manager.
        Effect(position, selfTransform.rotation, selfTransform, effectType, time);
    }

    public void Effect(Vector3 position, Quaternion rotation, EffectType effectType, float time) {
        Effect(position, rotation, selfTransform, effectType, time);
    }
    
    public void Effect(Vector3 position, Quaternion rotation, Transform parentTrans, EffectType effectType, float time) {
        
        // Swallows exceptions as BulletTrajectory does. Otherwise it parents the instance, places
        // it, activates it, turns its emitters on, and after time seconds releases it, turns the
        // same emitters off and decrements the counter.
        try {
        if (currentEffectCount > maxEffectCount) {
            return;
        }
        GameObjectRecycle.GoRecycleItem recycleItem = SpawnEffect(effectType);
        
        if (recycleItem != null && recycleItem.go != null) {	
            GameObject go = recycleItem.go;	
            currentEffectCount++;
            go.transform.parent = parentTrans;
            go.transform.position = position;
            go.transform.rotation = rotation;
            go.SetActiveRecursively(true);
            
            ParticleEmitter[] emitters = go.GetComponentsInChildren<ParticleEmitter>();
            for (int i = 0; i < emitters.Length; i++) {
                emitters[i].emit = true;
            }
            
            // emitters is captured here so the delayed callback turns off exactly the emitters
            // that were turned on.
            Handler.Instance.HandleDelay(delegate(Handler.Message message) {
                if (recycleItem != null) {
                    recycleItem.Release();
                    
                    for (int i = 0; i < emitters.Length; i++) {
                        emitters[i].emit = false;
                    }
                }
                currentEffectCount--;
            }, time);
      }
            
      } catch (Exception) {
      }
      
    }
    
    public void Effect(Vector3 position, Vector3 normal, EffectType effectType, float time) {
        Effect(position, normal, selfTransform, effectType, time);
    }

    public void Effect(Vector3 position, Vector3 normal, Transform parentTrans, EffectType effectType, float time) {
        // Same flow as the rotation overload, except the effect's forward axis is pointed along
        // normal, as for an impact on a surface.
        try {
        if (currentEffectCount > maxEffectCount) {
            return;
        }
        GameObjectRecycle.GoRecycleItem recycleItem = SpawnEffect(effectType);
        
        if (recycleItem != null && recycleItem.go != null) {	
            GameObject go = recycleItem.go;	
            currentEffectCount++;
            go.transform.parent = parentTrans;
            go.transform.position = position;
            // For example, a normal of (0,1,0) turns forward (0,0,1) so the effect points straight
            // up.
            go.transform.rotation = Quaternion.FromToRotation(Vector3.forward, normal);
            go.SetActiveRecursively(true);
            
            ParticleEmitter[] emitters = go.GetComponentsInChildren<ParticleEmitter>();
            for (int i = 0; i < emitters.Length; i++) {
                emitters[i].emit = true;
            }
            
            Handler.Instance.HandleDelay(delegate(Handler.Message message) {
                if (recycleItem != null) {
                    recycleItem.Release();
                    
                    for (int i = 0; i < emitters.Length; i++) {
                        emitters[i].emit = false;
                    }
                }
                currentEffectCount--;
            }, time);
      }
            
      } catch (Exception) {
      }
      
    }
    
    public GameObjectRecycle.GoRecycleItem SpawnEffect(EffectType effectType) {
        // Returns null when no pool matches; otherwise it returns whatever the pool's Retain
        // gives, which callers still check for null.
        GameObjectRecycle goRecycle = FindEffect(effectType);
        if (goRecycle != null) {
            return goRecycle.Retain();
        }
        return null;
    }
    
    public GameObjectRecycle FindEffect(EffectType effectType) {
        // Searches in order and returns the first match, skipping null pools and pools without a
        // template.
        string effectTypeName = effectType.ToString();
        if (goRecycles != null) {
            for (int i = 0; i < goRecycles.Count; i++) {
                GameObjectRecycle goRecycle = goRecycles[i];
                if (goRecycle != null && goRecycle.origGo != null) {
                    if (effectTypeName.Equals(goRecycle.origGo.name)) {
                        return goRecycle;
                    }
                }
            }
        }
        return null;
    }
}
