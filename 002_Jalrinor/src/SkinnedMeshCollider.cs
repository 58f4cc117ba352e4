/*
 * Casts rays against the current animated pose of a skinned mesh. Start caches the vertices, bind
 * poses, bone weights, bones, per-submesh triangle lists and UVs. Each RayCast first re-skins
 * every vertex into world space with UpdateSkin and then tests every triangle. For each hit it
 * appends a HitInfo with the point, the distance, the face cross product and an interpolated UV.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkinnedMeshCollider : MonoBehaviour
{

	/// <summary>
	/// World-space skinned positions, one per mesh vertex, rebuilt by every UpdateSkin call.
	/// </summary>
	private Vector3 [] newVert;
	private Vector2 [] newVertUV;
	
	private int subMeshCount;
	/// <summary>
	/// One triangle index array per submesh, three indices per triangle.
	/// </summary>
	private int [][] subMeshs;
	
	private Mesh mesh;
	private MeshCollider collide;
	
	/// <summary>
	/// One ray-triangle hit. The normal holds the raw, unnormalized cross product of the triangle
	/// edges.
	/// </summary>
	public struct HitInfo
	{
		public Transform transform;
		public Vector3 point;
		public Vector3 normal;
		public Vector2 uv;
		public float distance;
	}

	private SkinnedMeshRenderer skinnedMeshRenderer;

	//	Mesh的信息
	private Vector3[] vertices;
	private Matrix4x4[] bindposes;
	private BoneWeight[] boneWeights;
	private Transform[] bones;
	
	private List<HitInfo> hitInfos = new List<HitInfo> ();
	
	public bool ignoreBackFaces = true;
	
	/// <summary>
	/// Until Start has run, skinnedMeshRenderer is null, so RayCast returns false.
	/// </summary>
	void Start ()
	{
		skinnedMeshRenderer = GetComponent (typeof(SkinnedMeshRenderer)) as SkinnedMeshRenderer;
		collide = GetComponent (typeof(MeshCollider)) as MeshCollider;
		InitMeshInfo ();
	}

	// Read Mesh information from skinnedMeshRenderer's sharedMesh.
	void InitMeshInfo ()
	{
		Mesh mesh = skinnedMeshRenderer.sharedMesh;
		
		//	获取Mesh的顶点信息
		vertices = mesh.vertices;
		
		
		//	获取Mesh绑定Bone的姿势信息
		bindposes = mesh.bindposes;
		
		//	获取顶点上绑定Bone的权重信息
		boneWeights = mesh.boneWeights;
		
		//	绑定的Bone信息
		bones = skinnedMeshRenderer.bones;
		subMeshCount = mesh.subMeshCount;
		subMeshs = new int[subMeshCount][];
		for(int sbIndex = 0;sbIndex<subMeshCount;sbIndex++)
		{
			subMeshs[sbIndex] = mesh.GetTriangles (sbIndex);
		}
		newVertUV = mesh.uv;
		newVert = new Vector3[vertices.Length];
		
	}

	// Update mesh information after SkeletonBones animation updated.
	void UpdateSkin ()
	{
		
		//	计算当前坐标
		
		
		//如果当前只绑定了两个或者一个骨骼，计算方法可能略有不同，这里只采用绑定了4个骨骼的计算方法
		Vector3 newVertV;
		// Each vertex becomes the weighted sum of bone localToWorld times bindpose times the rest
		// position, and weights at or below 0.00001 are skipped. With weights 0.75 and 0.25, the
		// result is 75% of the bone-0 result plus 25% of the bone-1 result.
		for (int i = 0; i < vertices.Length; i++) {
			newVert [i] = new Vector3 (0, 0, 0);
			BoneWeight bWeight = boneWeights [i];
			
			if (Mathf.Abs (bWeight.weight0) > 0.00001f) {
				newVertV = bindposes [bWeight.boneIndex0].MultiplyPoint3x4 (vertices [i]);
				newVert [i] += bones [bWeight.boneIndex0].transform.localToWorldMatrix.MultiplyPoint3x4 (newVertV) * bWeight.weight0;
			}
			if (Mathf.Abs (bWeight.weight1) > 0.00001f) {
				newVertV = bindposes [bWeight.boneIndex1].MultiplyPoint3x4 (vertices [i]);
				newVert [i] += bones [bWeight.boneIndex1].transform.localToWorldMatrix.MultiplyPoint3x4 (newVertV) * bWeight.weight1;
			}
			if (Mathf.Abs (bWeight.weight2) > 0.00001f) {
				newVertV = bindposes [bWeight.boneIndex2].MultiplyPoint3x4 (vertices [i]);
				newVert [i] += bones [bWeight.boneIndex2].transform.localToWorldMatrix.MultiplyPoint3x4 (newVertV) * bWeight.weight2;
			}
			if (Mathf.Abs (bWeight.weight3) > 0.00001f) {
				newVertV = bindposes [bWeight.boneIndex3].MultiplyPoint3x4 (vertices [i]);
				newVert [i] += bones [bWeight.boneIndex3].transform.localToWorldMatrix.MultiplyPoint3x4 (newVertV) * bWeight.weight3;
			}
		}
		

		
	}
	public bool RayCast (Ray ray, ref List<HitInfo> hitInfos)
	{
		if (skinnedMeshRenderer == null) {
			return false;
		}
		
		// Re-skinning runs over every vertex on every call, so hits follow the pose of the current
		// frame.
		UpdateSkin();// 刷新皮肤动作信息
		
		int sb;
		int triLen;
		
		Vector3 rayOrgin = ray.origin;
		Vector3 rayDir = ray.direction;
		
		// Each triangle is tested with the Möller–Trumbore ray-triangle scheme.
		for (sb = 0; sb < subMeshCount; sb++) {
			triLen = subMeshs [sb].Length;
			for (int i = 0; i < triLen; i+=3) {
				
				int tr0 = subMeshs [sb] [i];
				int tr1 = subMeshs [sb] [i + 1];
				int tr2 = subMeshs [sb] [i + 2];
				
				Vector3 positionA = newVert [tr0];
				Vector3 positionB = newVert [tr1];
				Vector3 positionC = newVert [tr2];

				Vector3 vectorBA = positionB - positionA;
				Vector3 vectorCA = positionC - positionA;
				
				Vector3 cross = Vector3.Cross (vectorBA, vectorCA);
				// A zero cross product means a degenerate triangle with no area, which is skipped.
				if (cross.x != 0 || cross.y != 0 || cross.z != 0) {
					// With ignoreBackFaces set, only faces whose cross product points against the
					// ray direction are tested.
					if (ignoreBackFaces == false || Vector3.Dot (rayDir, cross) < 0) {
						Vector3 p = Vector3.Cross (rayDir, vectorCA);
						
						float det = Vector3.Dot (vectorBA, p);
						Vector3 vectorA;
						
						// Flipping the sign keeps det positive, so the range checks below use one
						// set of inequalities for either winding.
						if (det > 0) {
							vectorA = rayOrgin - positionA;
						} else {
							vectorA = positionA - rayOrgin;
							det = -det;
						}
						
						// A det near zero means the ray runs almost parallel to the triangle's
						// plane.
						if (det < 0.00001F)
							continue;
						
						float u = Vector3.Dot (vectorA, p);
						// u and v are barycentric weights scaled by det. The point lies inside the
						// triangle only when u ≥ 0, v ≥ 0 and u + v ≤ det.
						if (u < 0 || u > det)
							continue;
						
						Vector3 q = Vector3.Cross (vectorA, vectorBA);
						
						float v = Vector3.Dot (rayDir, q);
						if (v < 0 || v + u > det)
							continue;
						
						float t = Vector3.Dot (vectorCA, q);
						// A negative t means the triangle is behind the ray origin.
						if (t < 0)
							continue;
						
						// After this division u and v lie in [0,1], and t is the distance along
						// the ray direction.
						float multiply = 1 / det;
						t *= multiply;
						u *= multiply;
						v *= multiply;
						
						Vector3 point = (rayOrgin + t * rayDir);
						
						HitInfo hitInfo = new HitInfo ();
						
						hitInfo.transform = transform;
						hitInfo.distance = Vector3.Distance (point, rayOrgin);
						hitInfo.normal = cross;
						hitInfo.point = point;
						// The UV is interpolated as uv0 + (uv1-uv0)u + (uv2-uv0)v. With u=0.25 and
						// v=0.5 and corner UVs (0,0), (1,0), (0,1), this gives (0.25, 0.5).
						hitInfo.uv.x = (this.newVertUV [tr0].x + (this.newVertUV [tr1].x - this.newVertUV [tr0].x) * u + (this.newVertUV [tr2].x - this.newVertUV [tr0].x) * v); 
						hitInfo.uv.y = (this.newVertUV [tr0].y + (this.newVertUV [tr1].y - this.newVertUV [tr0].y) * u + (this.newVertUV [tr2].y - this.newVertUV [tr0].y) * v); 
						// Hits go into the caller's list in triangle order, not sorted by
						// distance.
						hitInfos.Add (hitInfo);
					}

				}

			}
		}
		
		// The list is not cleared first, so entries already in it when passed in also make the
		// result true.
		if (hitInfos.Count == 0) {
			return false;
		} else {
			return true;
		}
		

	}
}
