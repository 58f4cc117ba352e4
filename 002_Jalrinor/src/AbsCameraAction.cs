/*
 * Base for camera behaviours that a controller switches between with Enter and Exit. They share
 * tuning values for field of view, shake, recoil and rotation. Subclasses supply Recoil, Rotate,
 * Refresh and Init and read the shared fields each frame.
 */
using UnityEngine;
using Jalrinor;
using Jalrinor.Cs;
using Jalrinor.Shooter.Messages;
public	abstract	class	AbsCameraAction:
MonoBehaviour,ICameraAction,ICameraFov,ICameraRotate,ICameraShake{
	public	bool	entered=false;
	public	Camera	targetCamera;

	public	float	enterTime=0.5f;
	public	float	cameraFov=45;
	public	float	shake=1;
	public	float	shakePosition=0.2f;
	public	float	rotateScale=0.1f;
	public	float	rotateT=1;

	public	virtual	void	Enter(ICameraAction lastAction,params object[] messages){
		
	}
	
	public	virtual	void	Exit(ICameraAction nextAction,params object[] messages){
		entered=false;
		// A disabled component gets no Unity frame callbacks such as LateUpdate until a subclass
		// Enter enables it again.
		enabled=false;
	}
	
	public	abstract	void	Recoil(float value);
	public	abstract	void	Rotate(Vector3 offset,float t);
	
	public	float	cameraFovTime;
	public	float	shakeTime;
	public	virtual	void	Shake(float value){
		// Sets the remaining shake duration, which AimAction counts down by frame time and uses to
		// scale its shake.
		shakeTime=value;
	}
	public	virtual	void	SetAcc(int value){
	}
	
	public	virtual	void	LerpFov(float from,float to,float t){
		if(targetCamera!=null){
			targetCamera.fieldOfView=Mathf.Lerp(from,to,t);
		}
	}

	public	abstract	void	Refresh();
	public	abstract	void	Init();

	public	virtual	void	SetAnimInfo(AbsSoldierController.AnimInfo animInfo){
		
	}
	
	public	virtual	void	SetReferenceTrans(Transform referenceTrans){
		
	}
}
