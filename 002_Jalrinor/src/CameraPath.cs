/*
 * Turns an ordered list of LookNode transforms into a smooth path. InitSpline snapshots each
 * node's position, Euler angles and look constraints. It gives each node a time from 0 to 1 in
 * proportion to the straight-line distance travelled, then builds one AnimationCurve per channel.
 * Evaluate eases a unit position with MathUtils.EaseBetween and samples the curves into a
 * position, a rotation without roll, and optionally look constraints. InitSpline must run before
 * Evaluate, and node moves made afterwards take effect only when it runs again. The gizmos, by
 * contrast, read the live transforms.
 */
using System.Collections.Generic;
using UnityEngine;

// A series of cameras that are interpolated to create a smooth camera flight sequence.
//不需外部文件就能初始化CameraPath为一个三分曲线
[ExecuteInEditMode]
public class CameraPath : MonoBehaviour {
	/// <summary>
	/// The order of this list sets the direction of the path. Nodes returns this same list, so
	/// changes made through it alter the path's source.
	/// </summary>
	[SerializeField] private List<LookNode> mNodes = new List<LookNode>();

	private Node[] mSplineNode;
	/// <summary>
	/// Indexed by CurveType and filled by InitSpline.
	/// </summary>
	private AnimationCurve[] mCurves;

	public List<LookNode> Nodes
	{
		get {return mNodes;}
	}

	/// <summary>
	/// Count is the number of channels and sets the size of mCurves.
	/// </summary>
	private enum CurveType
	{
		X,
		Y,
		Z,
		EulerX,
		EulerY,
		LookLeft,
		LookRight,
		LookUp,
		LookDown,
		Count
	};

	/// <summary>
	/// Sum of the straight distances between consecutive nodes, set by InitSpline.
	/// </summary>
	public float PathLength
	{
		get;
		private set;
	}

	private class Node
	{
		public LookNode lookNode = null;
		public float time = 0;
		public Vector3 position = Vector3.zero;
		public Vector3 eulers = Vector3.zero;
		public LookNode.LookConstraints lookConstraints;
	}
	
	public void InitSpline()
	{
		mSplineNode = new Node[mNodes.Count];

        for (int i = 0; i < mSplineNode.Length; ++i)
        {
            Node node = new Node();

            node.lookNode = mNodes[i];
            node.position = mNodes[i].transform.position;
            node.eulers = mNodes[i].transform.eulerAngles;
            node.lookConstraints = mNodes[i].lookConstraints;
            
			mSplineNode[i] = node;
		}
		
		
		// Example: nodes at (0,0,0), (3,0,0) and (3,4,0) have segments of 3 and 4. Their raw times
		// are 0, 3 and 7, which normalize to 0, 3/7 and 1, and PathLength becomes 7.
		float timeSum = 0;
		
		for (int i = 1; i < mSplineNode.Length; ++i)
		{
			float segLength = (mSplineNode[i].position - mSplineNode[i-1].position).magnitude;
			
			timeSum += segLength;
			
			mSplineNode[i].time = timeSum;
		}
		
		
		for (int i = 1; i < mSplineNode.Length; ++i)
		{
			mSplineNode[i].time /= timeSum;
		}

        PathLength = timeSum;		
		mCurves = null;
        mCurves = new AnimationCurve[(int)CurveType.Count];
        float[] keys = new float[mSplineNode.Length];

        for (int i = 0; i < mSplineNode.Length; ++i)
        {
            keys[i] = mSplineNode[i].position.x;
        }

        SetCurveKeys(keys, CurveType.X);

        for (int i = 0; i < mSplineNode.Length; ++i)
        {
            keys[i] = mSplineNode[i].position.y;
        }

        SetCurveKeys(keys, CurveType.Y);

        for (int i = 0; i < mSplineNode.Length; ++i)
        {
            keys[i] = mSplineNode[i].position.z;
        }

        SetCurveKeys(keys, CurveType.Z);

        // Angles are unwrapped: each key moves from the previous one by the shortest signed
        // difference. So 350° followed by 10° becomes keys 350 and 370, and the curve turns 20°
        // instead of sweeping back 340°.
        for (int i = 0; i < mSplineNode.Length; ++i)
        {
            keys[i] = i == 0 ? mSplineNode[i].eulers.x : keys[i - 1] + Mathf.DeltaAngle(keys[i - 1], mSplineNode[i].eulers.x);
        }

        SetCurveKeys(keys, CurveType.EulerX);

        for (int i = 0; i < mSplineNode.Length; ++i)
        {
            keys[i] = i == 0 ? mSplineNode[i].eulers.y : keys[i - 1] + Mathf.DeltaAngle(keys[i - 1], mSplineNode[i].eulers.y);
        }

        SetCurveKeys(keys, CurveType.EulerY);

        // Constraint angles are copied as they are, with no unwrapping.
        for (int i = 0; i < mSplineNode.Length; ++i)
        {
            keys[i] = mSplineNode[i].lookConstraints.LeftAngle;
        }

        SetCurveKeys(keys, CurveType.LookLeft);

        for (int i = 0; i < mSplineNode.Length; ++i)
        {
            keys[i] = mSplineNode[i].lookConstraints.RightAngle;
        }

        SetCurveKeys(keys, CurveType.LookRight);

        for (int i = 0; i < mSplineNode.Length; ++i)
        {
            keys[i] = mSplineNode[i].lookConstraints.UpAngle;
        }

        SetCurveKeys(keys, CurveType.LookUp);

        for (int i = 0; i < mSplineNode.Length; ++i)
        {
            keys[i] = mSplineNode[i].lookConstraints.DownAngle;
        }

        SetCurveKeys(keys, CurveType.LookDown);
    }

    /// <summary>
    /// Key i uses node i's time, so the array must match mSplineNode in length. Each key then gets
    /// smoothed tangents with weight 0.
    /// </summary>
    private void SetCurveKeys(float[] array, CurveType whichCurve)
    {
        AnimationCurve curve = new AnimationCurve();

        for (int i = 0; i < array.Length; i++)
        {
            curve.AddKey(mSplineNode[i].time, array[i]);
        }

        for (int i = 0; i < array.Length; i++)
        {
            curve.SmoothTangents(i, 0.0f);
        }

        mCurves[(int)whichCurve] = curve;
    }

    /// <summary>
    /// The ease receives 1 - 2/PathLength; for PathLength 7 that is about 0.714. The Euler z is
    /// forced to 0, so any roll on a node is dropped.
    /// </summary>
    public void Evaluate(float unitPositon, ref Vector3 position, ref Quaternion rotation)
    {
        float usedLength = 1f / PathLength;
        float easedInOut = MathUtils.EaseBetween(unitPositon, 1f - usedLength * 2f);

        position.x = mCurves[(int)CurveType.X].Evaluate(easedInOut);
        position.y = mCurves[(int)CurveType.Y].Evaluate(easedInOut);
        position.z = mCurves[(int)CurveType.Z].Evaluate(easedInOut);

        Vector3 euler = Vector3.zero;
        euler.x = mCurves[(int)CurveType.EulerX].Evaluate(easedInOut);
        euler.y = mCurves[(int)CurveType.EulerY].Evaluate(easedInOut);
        euler.z = 0;
        rotation = Quaternion.Euler(euler);
    }

    /// <summary>
    /// Same sampling, plus the four constraint angles. These are written through the property
    /// setters, which clamp each angle to 0..maxAngle. lookConstraints must refer to an existing
    /// instance.
    /// </summary>
    public void Evaluate(float unitPositon, ref Vector3 position, ref Quaternion rotation, ref LookNode.LookConstraints lookConstraints)
    {
        float usedLength = 1f / PathLength;
        float easedInOut = MathUtils.EaseBetween(unitPositon, 1f - usedLength * 2f);

        position.x = mCurves[(int)CurveType.X].Evaluate(easedInOut);
        position.y = mCurves[(int)CurveType.Y].Evaluate(easedInOut);
        position.z = mCurves[(int)CurveType.Z].Evaluate(easedInOut);

        Vector3 euler = Vector3.zero;
        euler.x = mCurves[(int)CurveType.EulerX].Evaluate(easedInOut);
        euler.y = mCurves[(int)CurveType.EulerY].Evaluate(easedInOut);
        euler.z = 0;
        rotation = Quaternion.Euler(euler);

        lookConstraints.LeftAngle = mCurves[(int)CurveType.LookLeft].Evaluate(easedInOut);
        lookConstraints.RightAngle = mCurves[(int)CurveType.LookRight].Evaluate(easedInOut);
        lookConstraints.UpAngle = mCurves[(int)CurveType.LookUp].Evaluate(easedInOut);
        lookConstraints.DownAngle = mCurves[(int)CurveType.LookDown].Evaluate(easedInOut);
    }


    /// <summary>
    /// Draws a line between each pair of consecutive nodes, skipping any pair with a null entry.
    /// </summary>
    private void DrawGizmo(Color c, float alpha)
    {
        c.a = alpha;
        Gizmos.matrix = Matrix4x4.identity;
        Gizmos.color = c;

        for (int i = 0; i < mNodes.Count - 1; i++)
        {
            if (mNodes[i] != null && mNodes[i + 1] != null)
                Gizmos.DrawLine(mNodes[i].transform.position, mNodes[i + 1].transform.position);
        }
    }
	
	/// <summary>
	/// Drawn half-transparent at all times, and fully opaque when the path is selected.
	/// </summary>
	private void OnDrawGizmos()
	{
		DrawGizmo(Color.magenta, 0.5f);
	}
	
	void OnDrawGizmosSelected()
	{
		DrawGizmo(Color.magenta, 1f);
	}
}
