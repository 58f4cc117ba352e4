using System.Collections.Generic;
using UnityEngine;

public class SmcHandler : MonoBehaviour {

	/// <summary>
	/// Filled by hand. ShooterHitHelper tries these in list order.
	/// </summary>
	public List<SkinnedMeshCollider> skinnedMeshColliders;
	public List<StaticMeshCollider> staticMeshColliders;
}
