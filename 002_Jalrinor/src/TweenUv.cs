/*
 * Scrolls the mesh material's main texture offset linearly from `from` to `to`; a factor of 0.5
 * gives their midpoint.
 */
using UnityEngine;

public class TweenUv : UITweener
{
	public Vector2 from;
	public Vector2 to;
	private Material material;

	public Vector2 offset
	{
		get
		{
			if (material != null)
				return material.mainTextureOffset;
			return Vector2.zero;
		}
		set
		{
			if (material != null)
				material.mainTextureOffset = value;
		}
	}

	void Awake()
	{
		material = GetComponent<MeshRenderer>().material;
	}

	protected override void OnUpdate(float factor,bool isFinished)
	{
		offset = from*(1 - factor) + to*factor;
	}
}
