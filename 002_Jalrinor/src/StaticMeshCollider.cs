/*
 * Casts rays against a mesh's triangles with the same test as SkinnedMeshCollider, but with no
 * skinning step. Start caches the sharedMesh's vertices, UVs and per-submesh triangle lists from
 * the MeshFilter. RayCast then uses those vertex positions exactly as the mesh stores them and
 * appends one HitInfo per triangle hit.
 */
using UnityEngine;
using System.Collections.Generic;

public class StaticMeshCollider : MonoBehaviour
{

	private int subMeshCount;
	private int [][] subMeshs;

	private Mesh mesh;
	private MeshFilter mf;
	
	public struct HitInfo
	{
		public Transform transform;
		public Vector3 point;
		public Vector3 normal;
		public Vector2 uv;
		public float distance;
	}
	
	//	Mesh的信息
	private Vector3[] vertices;
	/// <summary>
	/// The UVs are cached once in Start and interpolated at each hit point.
	/// </summary>
	private Vector2[] uv;

	private List<HitInfo> hitInfos = new List<HitInfo> ();

	public bool ignoreBackFaces = true;
	
	void Start ()
	{
		mf = GetComponent<MeshFilter> ();
		InitMeshInfo ();
	}

	// Read Mesh information from MeshFilter's sharedMesh.
	void InitMeshInfo ()
	{
		Mesh mesh = mf.sharedMesh;

		//	获取Mesh的顶点信息
		vertices = mesh.vertices;
		
		uv = mesh.uv;
		subMeshCount = mesh.subMeshCount;
		subMeshs = new int[subMeshCount][];
		for(int sbIndex = 0;sbIndex<subMeshCount;sbIndex++)
		{
			subMeshs[sbIndex] = mesh.GetTriangles (sbIndex);
		}
		
	}


	public bool RayCast (Ray ray, ref List<HitInfo> hitInfos)
	{
		// Before Start has run, mf is null and no test is made.
		if (mf == null) {
			return false;
		}
		
		int sb;
		int triLen;
		
		Vector3 rayOrgin = ray.origin;
		Vector3 rayDir = ray.direction;
		
		for (sb = 0; sb < subMeshCount; sb++) {
			triLen = subMeshs [sb].Length;
			// The triangle arrays hold three indices per triangle, so the loop steps by 3.
			for (int i = 0; i < triLen; i+=3) {
				
				int tr0 = subMeshs [sb] [i];
				int tr1 = subMeshs [sb] [i + 1];
				int tr2 = subMeshs [sb] [i + 2];
				
				Vector3 positionA = vertices [tr0];
				Vector3 positionB = vertices [tr1];
				Vector3 positionC = vertices [tr2];
				
				Vector3 vectorBA = positionB - positionA;
				Vector3 vectorCA = positionC - positionA;

				Vector3 cross = Vector3.Cross (vectorBA, vectorCA);
				if (cross.x != 0 || cross.y != 0 || cross.z != 0) {
					// Faces are skipped when the ray meets them from the back, unless
					// ignoreBackFaces is false.
					if (ignoreBackFaces == false || Vector3.Dot (rayDir, cross) < 0) {
						Vector3 p = Vector3.Cross (rayDir, vectorCA);
						
						float det = Vector3.Dot (vectorBA, p);
						Vector3 vectorA;
						
						if (det > 0) {
							vectorA = rayOrgin - positionA;
						} else {
							vectorA = positionA - rayOrgin;
							det = -det;
						}
						
						if (det < 0.00001F)
							continue;
						
						float u = Vector3.Dot (vectorA, p);
						if (u < 0 || u > det)
							continue;
						
						Vector3 q = Vector3.Cross (vectorA, vectorBA);
						
						float v = Vector3.Dot (rayDir, q);
						// A hit needs u ≥ 0, v ≥ 0 and u + v ≤ det, all still scaled by det at
						// this point.
						if (v < 0 || v + u > det)
							continue;
						
						float t = Vector3.Dot (vectorCA, q);
						if (t < 0)
							continue;
						
						//获取光线与三角面的交点
						float multiply = 1 / det;
						t *= multiply;
						u *= multiply;
						v *= multiply;
						
						// Dividing by det above turns t into the distance along ray.direction, so
						// this is the hit point.
						Vector3 point = rayOrgin + t * rayDir;

						HitInfo hitInfo = new HitInfo ();
						hitInfo.transform = transform;
						hitInfo.distance = Vector3.Distance (point, rayOrgin);
						hitInfo.normal = cross;
						hitInfo.point = point;
						hitInfo.uv.x = (uv [tr0].x + (uv [tr1].x - uv [tr0].x) * u + (uv [tr2].x - uv [tr0].x) * v); 
						hitInfo.uv.y = (uv [tr0].y + (uv [tr1].y - uv [tr0].y) * u + (uv [tr2].y - uv [tr0].y) * v); 
						// Hits are appended unsorted to the caller's list, and entries already in
						// that list are kept.
						hitInfos.Add (hitInfo);
					}
				}
				
			}
		}
		
		if (hitInfos.Count == 0) {
			return false;
		} else {
			return true;
		}
		
	}
}
