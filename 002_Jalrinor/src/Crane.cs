/*
 * Sets the "Take 001" clip to loop and starts it on wake.
 */
using Random = UnityEngine.Random;
using UnityEngine;
using System;

public class Crane : MonoBehaviour {

	public void Awake()
	{
		animation["Take 001"].wrapMode = WrapMode.Loop;
		animation.CrossFade("Take 001");
	}
}
