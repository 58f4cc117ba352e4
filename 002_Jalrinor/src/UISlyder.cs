/*
 * Prize wheel spun on click. Each item has displayWeight, its share of the wheel's angle, and
 * randomWeight, its chance of being picked. Random or Goto picks an item and turns it into the
 * angle of that item's slice centre. RotateC then spins clockwise through an accelerate, cruise
 * and decelerate profile over targetAngles minus that angle. isRotating blocks clicks while
 * spinning and is cleared on disable. Start adds eight equal items, so each slice is 45 degrees
 * and equally likely.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UISlyder : MonoBehaviour
{
	public Transform theTransform;
	
	public List<SlyderItem> slyderItems;
	
	public float targetVelocity = 400f;
	/// <summary>
	/// Acceleration in degrees per second squared; dec is the deceleration.
	/// </summary>
	public float acc = 200f;
	
	public float dec = 10f;
	
	/// <summary>
	/// Twelve full turns before landing.
	/// </summary>
	public float targetAngles = 360f * 12;
	
	bool isRotating;
	
	void OnDisable()
	{
		isRotating = false;
	}
	
	void Start () 
	{
		if (theTransform == null)
		{
			theTransform = transform;
		}
		
		slyderItems = new List<SlyderItem>();
		
		slyderItems.Add(new SlyderItem(2, 2));
		slyderItems.Add(new SlyderItem(2, 2));
		
		slyderItems.Add(new SlyderItem(2, 2));
		slyderItems.Add(new SlyderItem(2, 2));
		
		slyderItems.Add(new SlyderItem(2, 2));
		slyderItems.Add(new SlyderItem(2, 2));
		
		slyderItems.Add(new SlyderItem(2, 2));
		slyderItems.Add(new SlyderItem(2, 2));
		
		
		UIEventListener.Get(gameObject).onClick += OnClick;
	}
	
	void OnClick(GameObject go)
	{
		if (isRotating)
		{
			return;
		}
		Random();
	}
	
	public void Random()
	{
		int totalDisplayWeight = 0;
		int totalRandomWeight = 0;
		for (int i = 0; i < slyderItems.Count; i++)
		{
			SlyderItem slyderItem = slyderItems[i];
			totalDisplayWeight += slyderItem.displayWeight;
			totalRandomWeight += slyderItem.randomWeight;
		}
		// The chosen item is the first whose running randomWeight total exceeds randomNum; e.g.
		// eight weight-2 items give a total of 16, and randomNum 5 passes 2 and 4 and stops at 6,
		// the third item.
		int randomNum = UnityEngine.Random.Range(0, totalRandomWeight);
		int totalAngleWeight = 0;
		int totalRandomAngleWeight = 0;
		for (int i = 0; i < slyderItems.Count; i++)
		{
			SlyderItem slyderItem = slyderItems[i];
			
			totalAngleWeight += slyderItem.displayWeight;
			totalRandomAngleWeight += slyderItem.randomWeight;
			
			if (totalRandomAngleWeight > randomNum)//落在此处
			{
				// Half its display weight is taken off to aim at the slice centre, using integer
				// halving: third item 6 - 1 = 5, times 360 / 16 gives 112.5 degrees.
				totalAngleWeight -= slyderItem.displayWeight / 2;
				break;
			}
		}
		
		Rotate(theTransform, targetVelocity, acc, dec, targetAngles - (totalAngleWeight * 360f / totalDisplayWeight), true);
	}
	
	/// <summary>
	/// Same landing maths as Random, but the caller picks the index and busy clicks are not
	/// checked; an index past the end leaves the full total, which is 360 degrees.
	/// </summary>
	public void Goto(int index, Action onFinish = null)
	{
		int totalDisplayWeight = 0;
		for (int i = 0; i < slyderItems.Count; i++)
		{
			SlyderItem slyderItem = slyderItems[i];
			totalDisplayWeight += slyderItem.displayWeight;
		}
		
		float totalAngleWeight = 0;
		
		for (int i = 0; i < slyderItems.Count; i++)
		{
			SlyderItem slyderItem = slyderItems[i];
			
			totalAngleWeight += slyderItem.displayWeight;
			
			if (i == index)
			{
				totalAngleWeight -= slyderItem.displayWeight / 2;
				break;
			}
		}
		
		Rotate(theTransform, targetVelocity, acc, dec, targetAngles - (totalAngleWeight * 360f / totalDisplayWeight), true, onFinish);
	}
	
	/// <summary>
	/// Rotate the specified trans, targetVelocity, accTime, decTime and angles.
	/// </summary>
	/// <param name='trans'>
	/// Trans.
	/// </param>
	/// <param name='targetVelocity'>
	/// Target velocity.(角速度)
	/// </param>
	/// <param name='acc'>
	/// Accelerate time.
	/// </param>
	/// <param name='targetAngles'>
	/// Target angles.
	/// </param>
	public void Rotate(Transform trans, float targetVelocity, float acc, float dec, float targetAngles, bool isClockwise, Action onFinish = null)
	{
		StartCoroutine(RotateC(trans, targetVelocity, acc, dec, targetAngles, isClockwise, onFinish));
	}
	
	IEnumerator RotateC(Transform trans, float targetVelocity, 
						float acc, float dec, 
						float targetAngles, 
						bool isClockwise,
						Action onFinish = null)
	{
		isRotating = true;
		// Adding the current z makes the landing absolute: starting at 30 with 4207.5 requested,
		// it turns 4237.5 clockwise and ends at -4207.5, which is 112.5 mod 360 whatever the
		// start.
		targetAngles = targetAngles + trans.localEulerAngles.z;
		
		// Velocity is capped so the acceleration and deceleration distances alone fit: v =
		// sqrt(2θ·a·d/(a+d)). With θ = 4237.5, a = 200 and d = 10, v is about 284, below 400.
		targetVelocity = Mathf.Min(targetVelocity, Mathf.Sqrt(2f * targetAngles * acc * dec / (acc + dec)));
		
		float accTime = targetVelocity / acc;
		float decTime = targetVelocity / dec;
		
		float accAngles = 0.5f * acc * Mathf.Pow(accTime, 2);
		float decAngles = 0.5f * dec * Mathf.Pow(decTime, 2);
		
		// Zero when the cap applied; with the numbers above, acceleration takes about 1.4 s,
		// deceleration about 28 s, and there is no cruise.
		float constTime = (targetAngles - accAngles - decAngles) / targetVelocity;//匀速运行时间
		
		float currentVelocity = 0f;
		float currentTime = 0f;
		float totalTime = accTime + constTime + decTime;
		float totalAngles = 0;
		
		float accAndConstTime = accTime + constTime;//加速过程和匀速过程的总时间
		
		// Velocity is integrated per frame, so the final angle can differ from the target by up to
		// one frame's movement.
		while (currentTime <= totalTime)
		{
			{
	            var deltaTime = Time.deltaTime;
	            
	            if (currentTime <= accTime)
	            {
	                currentVelocity = CalcAcc(currentVelocity, 0, targetVelocity, acc, deltaTime);
	            }
	            else if (currentTime >= accAndConstTime)
	            {
	                // Between the two phases the velocity is left unchanged, which is the cruise.
	                currentVelocity = CalcAcc(currentVelocity, 0, targetVelocity, -dec, deltaTime);
	            }
	            
	            float angles = currentVelocity * deltaTime;
	            
	            totalAngles += Mathf.Abs(angles);
	
				Vector3 tempLocalEulerAngles = trans.localEulerAngles;
	            if (isClockwise)
	            {
	            	tempLocalEulerAngles.z -= angles;
	            }
	            else
	            {
	            	tempLocalEulerAngles.z += angles;
	            }
	            trans.localEulerAngles = tempLocalEulerAngles;
	            
	            currentTime += deltaTime;
	            
	            yield return null;
	        }
		}
		
		// The flag is cleared before onFinish runs, so the callback may start another spin.
		isRotating = false;
		if (onFinish != null)
		{
			onFinish();
		}
		yield return null;
	}
	
	/// <summary>
	/// Adds acceleration·dt and clamps speed to targetVelocity; e.g. 395 + 200·0.05 = 405 becomes
	/// 400.
	/// </summary>
	float CalcAcc(float currentVelocity, float initVelocity, float targetVelocity, float acceleration, float deltaTime)
    {
        float v = currentVelocity + acceleration * deltaTime;
        float val1 = v - initVelocity;
        float val2 = targetVelocity - initVelocity;
        if (Mathf.Abs(val1) > Mathf.Abs(val2))
        {
            v = targetVelocity;
        }
        else
        {
            v = initVelocity + val1;
        }

        return v;
    }
	
	
	public class SlyderItem
	{
		public int displayWeight;
		public int randomWeight;
		
		public SlyderItem(int displayWeight, int randomWeight)
		{
			this.displayWeight = displayWeight;
			this.randomWeight = randomWeight;
		}
	}
}
