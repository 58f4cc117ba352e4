/*
 * Drives an aiming camera each LateUpdate. It turns a parent bone so the camera child points along
 * clamped aim angles, and it swings a second parent so a hand-side child's line crosses a look
 * target. It then moves a follow transform onto the camera target and copies that pose to
 * theTransform. Enter starts a blend of enterTime seconds toward a given point, during which
 * CalcEuler recomputes the angles and the follow pose closes 10% of its gap per frame. After the
 * blend, Rotate steers the angles. Recoil and shake are added every frame and decay with frame
 * time. Init must build the proxies first.
 */
using UnityEngine;
using System;
using Jalrinor;
using Jalrinor.Cs;
using Jalrinor.GameObjects;
using Jalrinor.Shooter.Messages;
using Jalrinor.Components;

public	class	AimAction:
AbsCameraAction{
	public	Transform	theTransform;
	public	Transform	ikTransform;
	public	Transform	ikRefrenceTrans;
	public	Transform	ikChildTrans;
	public	Transform	ikParentTrans;
	public	Transform	ikTempChildTrans;
	public	Transform	ikTempParentTrans;
	public	Transform	ikTempTargetTrans;
	public	SphereCollider	ikSphere;
	/// <summary>
	/// Aim angles in degrees relative to ikRefrenceTrans; each Range field holds the axis minimum
	/// in x and maximum in y.
	/// </summary>
	public	Vector3	euler;
	public	Vector2	eulerXRange;
	public	Vector2	eulerYRange;
	public	Vector2	eulerZRange;

	public	Vector3	dlaTarget;
	public	Transform	dlaTransform;
	public	Transform	dlaReferenceTrans;
	public	Transform	dlaChildTrans;
	public	Transform	dlaParentTrans;
	public	Transform	dlaTempChildTrans;
	public	Transform	dlaTempParentTrans;
	public	Transform	dlaTempTargetTrans;
	public	SphereCollider	dlaSphere;

	public	Transform	ftTransform;
	public	Transform	ftTargetTransform;
	public	Vector3	ftPositionOffset;
	public	Vector3	ftRotationOffset;

	public	float	followTime=1;
	public	bool	withRecoil=false;
	public	float	recoil=1;
	public	float	recoilTime;
	public	float	recoilTimeStep=0.1f;
	public	float	recoilTimeScale=1;
	public	AnimationCurve	recoilCurveX;
	public	AnimationCurve	recoilCurveY;
	int	forCount=1;

	public	override	void	Rotate(Vector3 offset,float t){
		// Moves a t*rotateT share of the way toward euler plus the scaled offset, then clamps each
		// axis; offset.x 10, rotateScale 0.1 and t*rotateT 1 raise euler.x by 1.
		euler=Vector3.Lerp(euler,euler+offset*rotateScale,t*rotateT);
		euler.x=Mathf.Min(Mathf.Max(eulerXRange.x,euler.x),eulerXRange.y);
		euler.y=Mathf.Min(Mathf.Max(eulerYRange.x,euler.y),eulerYRange.y);
		euler.z=Mathf.Min(Mathf.Max(eulerZRange.x,euler.z),eulerZRange.y);
	}

	public	override	void	Recoil(float value){
		// Steps recoilTime up by recoilTimeStep, or down when the step would reach 1: 0.3 becomes
		// 0.4, while 0.95 becomes 0.85.
		recoilTime=recoilTime+recoilTimeStep>=1?recoilTime-recoilTimeStep:recoilTime+recoilTimeStep;
	}

	public	override	void	SetAcc(int value){
		// Turns an accuracy value into recoil strength: 80 gives 10*20/50 = 4, 0 gives 20, and 100
		// or more gives 0.
		recoil=10*Mathf.Max(0,100-value)/50.0f;
	}

	public	override	void	Refresh(){
	}

	public	float	currentTime;
	bool	inited=false;
	public	bool	isLateUpdate;
	public	override	void	Enter(ICameraAction lastAction,params object[] messages){
		// A Vector3 message restarts the blend aimed at that point, because currentTime 0 makes
		// Calc recompute euler from it until enterTime passes.
		messages.OnType().Case<Vector3>(position=>{
			tempDlaTarget=position;
			euler=CalcEuler(tempDlaTarget);
			currentTime=0;
		});
		// Starting the follow transform at the current camera pose keeps the first blended frame
		// from jumping.
		ftTransform.position=theTransform.position;
		ftTransform.rotation=theTransform.rotation;
		
		entered=true;
		enabled=true;
	}

	public	void	Awake(){
		Init();
	}
	
	/// <summary>
	/// The inited guard makes Awake and later calls build the proxies once. Each missing transform
	/// gets a new GameObject; IK proxies sit under ikTransform and DLA proxies under dlaTransform,
	/// and both default to this transform.
	/// </summary>
	public	override	void	Init(){
		if(inited){
			return;
		}
		inited=true;

		if(ikTransform==null){
			ikTransform=transform;
		}
		if(ikTempChildTrans==null){
			ikTempChildTrans=new GameObject("ikTempChildGo").transform;
			ikTempChildTrans.parent=ikTransform;
		}
		if(ikTempParentTrans==null){
			ikTempParentTrans=new GameObject("ikTempParentGo").transform;
			ikTempParentTrans.parent=ikTransform;
			// The IK and DummyLookAt spheres sit on separate layers, so each raycast, filtered by
			// one layer name, meets only its own sphere.
			ikTempParentTrans.gameObject.layer=LayerMask.NameToLayer("IK");
			ikSphere=ikTempParentTrans.gameObject.Get<SphereCollider>();
			ikSphere.radius=10;
		}
		if(ikTempTargetTrans==null){
			ikTempTargetTrans=new GameObject("ikTempTargetGo").transform;
			ikTempTargetTrans.parent=ikTransform;
		}

		if(dlaTransform==null){
			dlaTransform=transform;
		}
		if(dlaTempChildTrans==null){
			dlaTempChildTrans=new GameObject("dlaTempChildGo").transform;
		}
		if(dlaTempParentTrans==null){
			dlaTempParentTrans=new GameObject("dlaTempParentGo").transform;
			dlaTempParentTrans.gameObject.layer=LayerMask.NameToLayer("DummyLookAt");
			dlaSphere=dlaTempParentTrans.gameObject.Get<SphereCollider>();
			dlaSphere.radius=10;
		}
		if(dlaTempTargetTrans==null){
			dlaTempTargetTrans=new GameObject("dlaTempTargetGo").transform;
			dlaTempTargetTrans.parent=dlaTransform;
		}
		// This reparenting happens whether the DLA proxies were created here or assigned, unlike
		// the IK child and parent proxies.
		dlaTempChildTrans.parent=dlaTransform;
		dlaTempParentTrans.parent=dlaTransform;

		if(ftTransform==null){
			ftTransform=new GameObject("ftTransformGo").transform;
		}
		// Starting past enterTime means that, without an Enter target, Calc begins in the follow
		// phase.
		currentTime=enterTime+1;
	}
	public	Vector3	tempEuler;
	public	Vector3	tempDlaTarget;
	public	void	LateUpdate(){
		// Frozen while time scale is zero unless isLateUpdate is set.
		if(Time.timeScale>0||isLateUpdate){
			Calc();
			theTransform.position=ftTransform.position;
			theTransform.rotation=ftTransform.rotation;
		}
	}

	public	void	Calc(){
		// Share of the remaining gap to take this frame. LerpFov starts from the current field of
		// view, so this reaches cameraFov at enterTime: with enterTime 0.5, currentTime 0.3 and a
		// 0.02 frame, t = 0.02/0.2 = 0.1.
		var	t=enterTime>0&&enterTime-currentTime>0?GameManager.Instance.DeltaTime/(enterTime-currentTime):1;
		currentTime+=GameManager.Instance.DeltaTime;
		LerpFov(targetCamera.fieldOfView,cameraFov,t);
		// After the blend, the look target is 10 units ahead of the follow transform; during the
		// blend, the angles come from the Enter target every frame.
		if(currentTime>enterTime){
			t=followTime>0?GameManager.Instance.DeltaTime/followTime:1;
			dlaTarget=ftTransform.position+ftTransform.rotation*new Vector3(0,0,10);
		}else{
			euler=CalcEuler(tempDlaTarget);
			dlaTarget=tempDlaTarget;
		}

		recoilTime=Mathf.Max(0,recoilTime);
		// Clamped angle, minus the X recoil curve times recoil, plus a random 0.5 to 1 share of
		// shake times the remaining shakeTime.
		tempEuler.x=Mathf.Min(Mathf.Max(eulerXRange.x,euler.x),eulerXRange.y)-(withRecoil&&recoilTime>0?recoilCurveX.Evaluate(recoilTime)*recoil:0)+(shakeTime>0?UnityEngine.Random.Range(0.5f,1)*shake*shakeTime:0);
		tempEuler.y=Mathf.Min(Mathf.Max(eulerYRange.x,euler.y),eulerYRange.y)+(withRecoil&&recoilTime>0?recoilCurveY.Evaluate(recoilTime)*recoil:0)+(shakeTime>0?UnityEngine.Random.Range(0.5f,1)*shake*shakeTime:0);
		tempEuler.z=Mathf.Min(Mathf.Max(eulerZRange.x,euler.z),eulerZRange.y);
		// Proportional decay: recoilTime 0.5 with a 0.02 frame and scale 1 drops to 0.49, so
		// recoil fades out smoothly.
		recoilTime-=GameManager.Instance.DeltaTime*recoilTime*recoilTimeScale;
		recoilTime=Mathf.Max(0,recoilTime);
		shakeTime-=GameManager.Instance.DeltaTime;

		// With the parent proxy under the child proxy, setting the child to ikRefrenceTrans
		// rotation times tempEuler swings the parent with it. The child then goes back under the
		// parent so the parent can return to its real position. Only the parent's new pose is
		// written to ikParentTrans, which turns the real child to the wanted rotation.
		ikTempChildTrans.position=ikChildTrans.position;
		ikTempChildTrans.rotation=ikChildTrans.rotation;
		ikTempParentTrans.position=ikParentTrans.position;
		ikTempParentTrans.rotation=ikParentTrans.rotation;
		ikTempParentTrans.parent=ikTempChildTrans;
		ikTempChildTrans.rotation=ikRefrenceTrans.rotation*Quaternion.Euler(tempEuler);
		ikTempParentTrans.parent=ikTransform;

		ikTempChildTrans.parent=ikTempParentTrans;
		ikTempParentTrans.position=ikParentTrans.position;
		ikTempParentTrans.parent=ikTransform;
		ikTempChildTrans.parent=ikTransform;
		ikParentTrans.position=ikTempParentTrans.position;
		ikParentTrans.rotation=ikTempParentTrans.rotation;

		dlaTempChildTrans.position=dlaChildTrans.position;
		dlaTempChildTrans.rotation=dlaChildTrans.rotation;
		dlaTempParentTrans.position=dlaParentTrans.position;
		dlaTempParentTrans.rotation=dlaParentTrans.rotation;
		var	distance=Vector3.Distance(dlaTempParentTrans.position,dlaTarget);
		// The sphere around the parent proxy takes the parent-to-target distance as its radius, so
		// its surface holds points at the target's range.
		dlaSphere.radius=distance;
		RaycastHit	hit;
		// Casts back along the child's forward from distance+10 ahead of it, finding where that
		// line meets the sphere.
		if(Physics.Raycast(dlaTempChildTrans.position+dlaTempChildTrans.rotation*new Vector3(0,0,distance+10),-dlaTempChildTrans.forward,out hit,1000,LayerHelper.Layer("DummyLookAt"))){
			// The child proxy moves to the parent's position, looks at the sphere point, adopts
			// the parent proxy, then looks at dlaTarget. The turn between those two directions is
			// carried onto the parent, so the child's line would cross the target.
			dlaTempChildTrans.parent=dlaTransform;
			dlaTempChildTrans.position=dlaTempParentTrans.position;
			dlaTempChildTrans.LookAt(hit.point);
			dlaTempParentTrans.parent=dlaTempChildTrans;
			dlaTempChildTrans.LookAt(dlaTarget);
		}else{
			// Without a hit, the point distance+10 along the child's forward stands in for the
			// sphere point.
			dlaTempChildTrans.parent=dlaTransform;
			dlaTempChildTrans.position=dlaTempParentTrans.position;
			dlaTempChildTrans.LookAt(dlaTempChildTrans.position+dlaTempChildTrans.rotation*new Vector3(0,0,distance+10));
			dlaTempParentTrans.parent=dlaTempChildTrans;
			dlaTempChildTrans.LookAt(dlaTarget);
		}
		dlaTempParentTrans.parent=dlaTransform;
		dlaTempChildTrans.parent=dlaTransform;
		// The DLA parent is written only after the blend. The follow pose then matches the target
		// (factor 1); during the blend it closes 10% of its gap from theTransform per frame, since
		// LateUpdate copies it back.
		if(currentTime>enterTime){
			dlaParentTrans.rotation=dlaTempParentTrans.rotation;
			ftTransform.rotation=Quaternion.Lerp(theTransform.rotation,ftTargetTransform.rotation*Quaternion.Euler(ftRotationOffset),1);
			ftTransform.position=Vector3.Lerp(theTransform.position,ftTargetTransform.rotation*ftPositionOffset+ftTargetTransform.position,1);
		}else{
			ftTransform.rotation=Quaternion.Lerp(theTransform.rotation,ftTargetTransform.rotation*Quaternion.Euler(ftRotationOffset),0.1f);
			ftTransform.position=Vector3.Lerp(theTransform.position,ftTargetTransform.rotation*ftPositionOffset+ftTargetTransform.position,0.1f);
		}
		if(shakeTime>0){
			// Random offset of length shakePosition times the remaining shakeTime.
			ftTransform.position+=shakePosition*shakeTime*UnityEngine.Random.onUnitSphere;
		}
	}

	/// <summary>
	/// Finds the IK child's rotation, relative to ikRefrenceTrans, that aims it at target. It uses
	/// the same sphere-and-raycast pivot as Calc, with dlaTempTargetTrans as the pivot. Without a
	/// hit it returns the child's current relative rotation.
	/// </summary>
	public	Vector3	CalcEuler(Vector3 target){
		ikTempTargetTrans.position=target;
		Vector3	euler=Vector3.zero;
		ikTempChildTrans.position=ikChildTrans.position;
		ikTempChildTrans.rotation=ikChildTrans.rotation;
		ikTempParentTrans.position=ikParentTrans.position;
		ikTempParentTrans.rotation=ikParentTrans.rotation;
		ikTempChildTrans.parent=ikTempParentTrans;
		var	distance=Vector3.Distance(ikTempParentTrans.position,target);
		ikSphere.radius=distance;
		RaycastHit	hit;
		if(Physics.Raycast(ikTempChildTrans.position+ikTempChildTrans.rotation*new Vector3(0,0,distance+10),-ikTempChildTrans.forward,out hit,1000,LayerHelper.Layer("IK"))){
			dlaTempTargetTrans.parent=ikTransform;
			dlaTempTargetTrans.rotation=ikTempParentTrans.rotation;
		 	dlaTempTargetTrans.position=ikTempParentTrans.position;
		 	dlaTempTargetTrans.LookAt(hit.point);
			ikTempParentTrans.parent=dlaTempTargetTrans;
			
		 	dlaTempTargetTrans.LookAt(target);
		}
		// Reading local angles under ikRefrenceTrans matches how Calc rebuilds the rotation as
		// ikRefrenceTrans rotation times Euler(tempEuler).
		ikTempChildTrans.parent=ikRefrenceTrans;
		euler=ikTempChildTrans.localEulerAngles;
		ikTempParentTrans.parent=ikTransform;
		ikTempChildTrans.parent=ikTransform;
		dlaTempTargetTrans.parent=ikTransform;
		// Unity reports angles from 0 to 360, and folding those above 180 gives signed values: 350
		// becomes -10, so the ranges can clamp both sides of zero.
		euler.x=euler.x>180?euler.x-360:euler.x;
		euler.y=euler.y>180?euler.y-360:euler.y;
		euler.z=euler.z>180?euler.z-360:euler.z;
		
		return	euler;
	}

	public	override	void	SetAnimInfo(AbsSoldierController.AnimInfo animInfo){
		base.SetAnimInfo(animInfo);
		// The animation's camera transform is both the follow target and the IK child being aimed;
		// the hand transform becomes the DLA child.
		ftTargetTransform=animInfo.cameraTrans;
		ikChildTrans=animInfo.cameraTrans;
		dlaChildTrans=animInfo.handTrans;
		Refresh();
	}
	
	public	override	void	SetReferenceTrans(Transform referenceTrans){
		ikRefrenceTrans=referenceTrans;
		dlaReferenceTrans=referenceTrans;
	}
}
