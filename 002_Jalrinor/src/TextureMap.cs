/*
 * Maps a texture coordinate to a named region. It samples mapTexture at the UV and returns the
 * nameTag of the region whose ColorTag is closest in RGB, or "Nothing" when no regions are
 * defined.
 */
using UnityEngine;
using System;

using System.Collections.Generic;

public class TextureMap : MonoBehaviour {
	public Texture2D mapTexture;

	[SerializeField]
	private List<Reigon> regions = new List<Reigon> ();
	
	[Serializable]
		public class Reigon{
		public string nameTag = "Nothing";
		public Color ColorTag = Color.black;

	}

	/// <summary>
	/// Closeness is the squared RGB distance with alpha ignored, and on a tie the earlier region
	/// wins. For a sample of (1,0,0), a tag of (0.9,0,0) scores 0.01 and beats black at 1.
	/// </summary>
	private int FindRegionByColorTag(Color sample, List<Reigon> regionList){
		int matchIndex = -1;
		float minDisance = float.MaxValue;
		Vector3 tempVector = Vector3.zero;

		for (int i = 0; i <  regionList.Count; i++) {
				tempVector.x = regionList[i].ColorTag.r - sample.r;
				tempVector.y = regionList[i].ColorTag.g - sample.g;
				tempVector.z = regionList[i].ColorTag.b - sample.b;
				if (tempVector.sqrMagnitude < minDisance) {
						minDisance = tempVector.sqrMagnitude;
						matchIndex = i;
				}

		}

		return matchIndex;

	}

	/// <summary>
	/// Compares only alpha, by absolute difference, and returns -1 for an empty list.
	/// </summary>
	private int FindRegionByAlphaTag(float alpha, List<Reigon> regionList){
		int matchIndex = -1;
		float minDisance = float.MaxValue;
		float tempFloat = 0f;
		
		for (int i = 0; i <  regionList.Count; i++) {
			Debug.Log(regionList[i].ColorTag);
				tempFloat = regionList[i].ColorTag.a - alpha;

				if (Mathf.Abs(tempFloat) < minDisance) {
						minDisance = Mathf.Abs(tempFloat);
						matchIndex = i;
				}
		}
		
		return matchIndex;
		
	}

	
	public string FindRegionByTextureCoordinate(Vector2 uv)
	{

		// Bilinear sampling blends neighbouring texels, so a UV on a border between regions can
		// produce an in-between colour. The nearest-tag match then resolves that colour to one
		// region.
		Color color = mapTexture.GetPixelBilinear(uv.x, uv.y);
		int index = FindRegionByColorTag (color, regions);

		// The index is -1 only when the region list is empty.
		if (index != -1)
			return regions [index].nameTag;
		else
			return "Nothing";
	}
}
