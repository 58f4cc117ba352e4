using UnityEngine;
using Jalrinor.Cs;

public class CrosshairLookAt : MonoBehaviour {
	
	/// <summary>
	/// 目标
	/// </summary>
	public Vector3 target;

	/// <summary>
	/// 子点
	/// </summary>
	public Transform childTrans;
	/// <summary>
	/// 横向箭头
	/// </summary>
	public Transform horizontalTrans;
	/// <summary>
	/// 水平箭头
	/// </summary>
	public Transform verticalTrans;

	void Awake () {


	}
	
	/// <summary>
	/// Late the update.
	/// </summary>
	void LateUpdate () {

	}
}
