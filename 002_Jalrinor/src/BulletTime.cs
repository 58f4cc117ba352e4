/*
 * Plays a slow-motion bullet shot seen through a dedicated follow camera. The weapon-based ShootC
 * reads start poses from the player camera, or from the weapon's fire point, and passes them to
 * the pose-based ShootC. That coroutine moves bullet and camera through four timed phases: a 2 s
 * approach in which the camera closes on the bullet and the field of view eases to cameraFov, a 2
 * s flight with the camera trailing, a 0.07 s hold, and a 0.2 s dash to the end point. Timing uses
 * Time.realtimeSinceStartup, so Time.timeScale does not affect it. onStart fires before any
 * movement, onHit after the dash, and onEnd is handed to Handler.Instance.HandleDelay together
 * with hitTime.
 */
using UnityEngine;
using System.Collections;
using System;

//子弹时间管理器
public class BulletTime: MonoBehaviour {
	public Transform bulletTrans;
	public Transform cameraWrapper;
	public Transform particleTrans;
	public Camera followCamera;
	/// <summary>
	/// Field of view the follow camera reaches at the end of the approach phase. The starting value
	/// is whatever followCamera has when ShootC begins.
	/// </summary>
	public float cameraFov;

	/// <summary>
	/// Enabled at the start of a shot, but only when showParticle is true.
	/// </summary>
	public ParticleTimer[] particleTimers;
	/// <summary>
	/// Switched on for the animated part of the shot and off again just before onHit.
	/// </summary>
	public MotionBlur motionBlur;

	/// <summary>
	/// Weapon-based entry point. The coroutine runs on this component, so it stops if this object
	/// is destroyed or its GameObject is deactivated.
	/// </summary>
	public void Shoot(AbsWeapon weapon, Vector3 bulletEndPosition,
	                  System.Action<BulletTime> onStart, System.Action<BulletTime> onHit, System.Action<BulletTime> onEnd, float hitTime) {
		StartCoroutine(ShootC(weapon, bulletEndPosition, onStart, onHit, onEnd, hitTime));
	}

	public IEnumerator ShootC(AbsWeapon weapon, Vector3 bulletEndPosition,
	                          System.Action<BulletTime> onStart, System.Action<BulletTime> onHit, System.Action<BulletTime> onEnd, float hitTime) {
		// Two end-of-frame waits pass before the player camera is read.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		if (CameraAction.Instance.currentAction is SniperAction) {//狙击枪射击时，子弹轨迹以摄像机为准
			// Both the bullet and the follow camera start from the player camera's pose.
			// showParticle is false here, so no particle timers are enabled.
			Transform cameraTrans = GameObjectPool.Instance.FindComponent<Transform> ("PlayerCamera");
			// The player camera's current fov is copied first, so the approach phase eases from
			// the player's present zoom to cameraFov.
			followCamera.fov = cameraTrans.GetComponent<Camera>().fov;
			yield return new WaitForEndOfFrame();
			Vector3 cameraPosition = cameraTrans.position;
			Quaternion cameraRotation = cameraTrans.rotation;
			StartCoroutine(ShootC(cameraPosition, cameraRotation, cameraPosition, cameraRotation, bulletEndPosition, onStart, onHit, onEnd, hitTime, false));
		} else {
			Transform cameraTrans = GameObjectPool.Instance.FindComponent<Transform> ("PlayerCamera");
			followCamera.fov = cameraTrans.GetComponent<Camera>().fov;
			// The camera pose is sampled one more end-of-frame after the fov copy.
			yield return new WaitForEndOfFrame();
			Vector3 cameraPosition = cameraTrans.position;
			Quaternion cameraRotation = cameraTrans.rotation;
			// The bullet starts at the weapon's fire point while the follow camera starts at the
			// player camera. showParticle keeps its default of true.
			StartCoroutine(ShootC(weapon.firePosition.transform.position, weapon.firePosition.transform.rotation, cameraPosition, cameraRotation, bulletEndPosition, onStart, onHit, onEnd, hitTime));
		}
	}

	/// <summary>
	/// Pose-based entry point for callers that already have the start poses.
	/// </summary>
	public void Shoot(Vector3 bulletStartPosition, Quaternion bulletStartRotation, Vector3 cameraStartPosition, Quaternion cameraStartRotation, Vector3 bulletEndPosition,
	                  Action<BulletTime> onStart, Action<BulletTime> onHit, Action<BulletTime> onEnd, float hitTime, bool showParticle = true) {
		StartCoroutine(ShootC(bulletStartPosition, bulletStartRotation, cameraStartPosition, cameraStartRotation, bulletEndPosition, onStart, onHit, onEnd, hitTime, showParticle));
	}

	public IEnumerator ShootC(Vector3 bulletStartPosition, Quaternion bulletStartRotation, Vector3 cameraStartPosition, Quaternion cameraStartRotation, Vector3 bulletEndPosition, 
	                          Action<BulletTime> onStart, Action<BulletTime> onHit, Action<BulletTime> onEnd, float hitTime, bool showParticle = true) {
		if (onStart != null)
			onStart(this);

		if (showParticle) {
			for (int i = 0; i < particleTimers.Length; i++) {
				particleTimers[i].enabled = true;
			}
		}

		yield return null;
		
		bulletTrans.position = bulletStartPosition;
		bulletTrans.rotation = bulletStartRotation;
		
		// tmpCameraTrans holds the close-up pose targeted by the approach phase, and later the
		// final look direction. tmpCameraTrans1 is parented to the bullet and turns the camera's
		// world pose into an offset in the bullet's local frame. Two new GameObjects are created
		// for each shot.
		Transform tmpCameraTrans = new GameObject ("tmpCamera").transform;
		Transform tmpCameraTrans1 = new GameObject ("tmpCamera1").transform;
		Transform cameraTrans = followCamera.transform;
		cameraTrans.position = cameraStartPosition;
		cameraTrans.rotation = cameraStartRotation;
		tmpCameraTrans1.position = cameraStartPosition;
		tmpCameraTrans1.rotation = cameraStartRotation;
		tmpCameraTrans1.parent = bulletTrans;

		float initFov = followCamera.fov;

		float initTime = Time.realtimeSinceStartup;
		float currentTime = initTime;

		float distance = Vector3.Distance (bulletStartPosition, bulletEndPosition);
		float scale = 1f;
		float lookAtTime = 2f * scale;
		float followTime = 2f * scale;
		float waitTime = 0.07f * scale;
		float shootTime = 0.2f * scale;

		// Path lengths scale with distance. For a 100-unit shot, bulletLookZ falls between 1 and 2
		// and bulletFollowZ between 30 and 50. With 1.5 and 40, the bullet creeps 1.5 units during
		// the approach, reaches 41.5 units along its start forward during the follow phase, then
		// dashes to the end point.
		float bulletLookZ = UnityEngine.Random.Range(0.01f * distance, 0.02f * distance);
		float bulletFollowZ = UnityEngine.Random.Range (0.3f * distance, 0.5f * distance);
		// This equals the point where the approach phase leaves the bullet, so the follow phase
		// continues without a jump.
		Vector3 followStartPosition = bulletStartPosition + bulletStartRotation * new Vector3 (0, 0, bulletLookZ);
		// bulletTrans still holds the start pose set above, so this works out to start + forward *
		// (bulletLookZ + bulletFollowZ).
		Vector3 followPosition = bulletTrans.position + bulletTrans.rotation * new Vector3 (0, 0, bulletLookZ) + bulletTrans.rotation * new Vector3 (0, 0, bulletFollowZ);
		
		followCamera.enabled = true;

		// A negative local x means the camera began on the bullet's left. The sideways offset
		// keeps that sign, so the close-up stays on the same side; it is also slightly above the
		// bullet and 0.05 to 0.15 behind it.
		float offsetX = tmpCameraTrans1.localPosition.x < 0 ? UnityEngine.Random.Range (-0.02f, -0.05f) : UnityEngine.Random.Range (0.02f, 0.05f);
		float offsetY = UnityEngine.Random.Range(0.02f, 0.05f);
		float offsetZ = UnityEngine.Random.Range (-0.05f, -0.15f);
		tmpCameraTrans.position = bulletTrans.position + bulletTrans.rotation * new Vector3 (offsetX, offsetY, offsetZ);
		tmpCameraTrans.rotation = cameraTrans.rotation;
		// Aims the close-up at the point where the approach phase ends.
		tmpCameraTrans.LookAt (bulletTrans.position + bulletTrans.rotation * new Vector3 (0, 0, bulletLookZ));

		// Puts the bullet, the particles and the camera back on their start poses before the first
		// animated frame.
		bulletTrans.position = bulletStartPosition;
		bulletTrans.rotation = bulletStartRotation;
		particleTrans.position = bulletStartPosition;
		particleTrans.rotation = bulletStartRotation;

		cameraTrans.position = cameraStartPosition;
		cameraTrans.rotation = cameraStartRotation;

		yield return null;

		// Trails are enabled only after the bullet has sat at its start pose for a frame, so each
		// trail begins there.
		var trs = bulletTrans.GetComponentsInChildren<TrailRenderer>();
		for (int i = 0; i < trs.Length; i++) {
			trs[i].enabled = true;
		}

		// Each frame adds usedTime times this rate to the roll, so the spin speeds up within a
		// phase. For example, 1 s into the approach each frame adds 6°, 1 s into the follow it
		// adds 12°, and 0.1 s into the dash it adds 18°.
		float rotateSpeed = 6;
		float lookAtRotateSpeed = 12;
		float shootRotateSpeed = 180;

		motionBlur.enabled = true;

		// Approach phase. t = usedTime / lookAtTime runs from 0 to 1 over 2 s. The time is tested
		// before the body runs, so t never exceeds 1; this holds for every phase loop.
		while (currentTime <= initTime + lookAtTime) {
			float usedTime = currentTime - initTime;
			followCamera.fov = Mathf.Lerp(initFov, cameraFov, usedTime / lookAtTime);

			bulletTrans.position = bulletStartPosition + bulletStartRotation * new Vector3(0, 0, usedTime / lookAtTime * bulletLookZ);
			Vector3 localEulerAngles = bulletTrans.localEulerAngles;
			localEulerAngles.z += usedTime * rotateSpeed;
			bulletTrans.localEulerAngles = localEulerAngles;

			// The camera lerps from its start pose to the close-up pose while the bullet advances
			// bulletLookZ.
			cameraTrans.position = Vector3.Lerp (cameraStartPosition, tmpCameraTrans.position, usedTime / lookAtTime);
			cameraTrans.rotation = Quaternion.Lerp (cameraStartRotation, tmpCameraTrans.rotation, usedTime / lookAtTime);

			currentTime = Time.realtimeSinceStartup;
			yield return null;
		}

		// Re-measuring the camera against the bullet's rolled frame gives its local offset. The
		// follow end point adds a random offset to followPosition, rotated by the start rotation:
		// x is 1 to 3 times the local x, and y and z are up to a third of theirs.
		Vector3 tmpStartPosition = cameraTrans.position;
		tmpCameraTrans1.position = cameraTrans.position;
		tmpCameraTrans1.rotation = cameraTrans.rotation;
		tmpCameraTrans1.parent = bulletTrans;
		Vector3 tmpEndPosition = followPosition + (bulletStartRotation) * new Vector3 (UnityEngine.Random.Range (tmpCameraTrans1.localPosition.x, tmpCameraTrans1.localPosition.x * 3), UnityEngine.Random.Range (0, tmpCameraTrans1.localPosition.y / 3), UnityEngine.Random.Range(0, tmpCameraTrans1.localPosition.z / 3));

		while (currentTime <= initTime + lookAtTime + followTime) {
			float usedTime = currentTime - lookAtTime - initTime;
			// The bullet moves in a straight line to followPosition. The camera slides to
			// tmpEndPosition, and LookAt keeps the bullet centred.
			bulletTrans.position = Vector3.Lerp (followStartPosition, followPosition, usedTime / followTime);
			Vector3 localEulerAngles = bulletTrans.localEulerAngles;
			localEulerAngles.z += usedTime * lookAtRotateSpeed;
			bulletTrans.localEulerAngles = localEulerAngles;
			
			cameraTrans.position = Vector3.Lerp (tmpStartPosition, tmpEndPosition, usedTime / followTime);
			cameraTrans.LookAt(bulletTrans.position);
			
			currentTime = Time.realtimeSinceStartup;
			yield return null;
		}

		// Hold phase: nothing moves for waitTime.
		while (currentTime <= initTime + lookAtTime + followTime + waitTime) {
			currentTime = Time.realtimeSinceStartup;
			yield return null;
		}

		// Sets the target rotation for the dash: from the camera's current spot, facing
		// bulletEndPosition. During the dash the camera only turns and does not move.
		tmpCameraTrans.position = cameraTrans.position;
		tmpCameraTrans.rotation = cameraTrans.rotation;
		tmpCameraTrans.LookAt (bulletEndPosition);
		Quaternion tmpStartRotation = cameraTrans.rotation;

		while (currentTime <= initTime + lookAtTime + followTime + waitTime + shootTime) {
			float usedTime = currentTime - lookAtTime - followTime - initTime - waitTime;
			// The bullet covers the rest of the path in shootTime (0.2 s).
			bulletTrans.position = Vector3.Lerp (followPosition, bulletEndPosition, usedTime / shootTime);
			Vector3 localEulerAngles = bulletTrans.localEulerAngles;
			localEulerAngles.z += usedTime * shootRotateSpeed;
			bulletTrans.localEulerAngles = localEulerAngles;

			cameraTrans.rotation = Quaternion.Lerp (tmpStartRotation, tmpCameraTrans.rotation, usedTime / shootTime);

			currentTime = Time.realtimeSinceStartup;
			yield return null;
		}

		motionBlur.enabled = false;

		if (onHit != null)
			onHit(this);

		// One frame passes between onHit and handing onEnd over.
		yield return null;
			
		Handler.Instance.HandleDelay (message => {
			if (onEnd != null)
				onEnd(this);
		}, hitTime);
			
		yield break;
	}
}
