/*
 * Marks one point of a CameraPath and carries the look constraints for that point. CameraPath
 * reads its transform and lookConstraints when it builds its curves. In the editor it always draws
 * a translucent sphere with axis lines, and when selected it also draws a wireframe of the four
 * constraint angles.
 */
using UnityEngine;

// A node that is part of the flight path.
[ExecuteInEditMode]
public class LookNode : MonoBehaviour {
    public LookConstraints lookConstraints;

    /// <summary>
    /// The matrix only translates to the node, so the sphere has radius 1 there. The axis lines are
    /// the node's world right, up and forward, each of length 1. The matrix is reset at the end so
    /// later gizmos draw in world space.
    /// </summary>
    private void DrawGizmo(Color c)
    {
        c.a = 0.5f;
        Gizmos.matrix = Matrix4x4.TRS(transform.position, Quaternion.identity, Vector3.one);
        Gizmos.color = c;
        Gizmos.DrawSphere(Vector3.zero, 1f);

        Gizmos.color = Color.red;
        Gizmos.DrawLine(Vector3.zero, transform.right);
        Gizmos.color = Color.green;
        Gizmos.DrawLine(Vector3.zero, transform.up);
        Gizmos.color = Color.blue;
        Gizmos.DrawLine(Vector3.zero, transform.forward);

        Gizmos.matrix = Matrix4x4.identity;
        Gizmos.color = c;
    }

    /// <summary>
    /// Draws a blue centre ray of LineLength along forward and four rays of the same length, each
    /// joined to the centre ray's end. leftRot and rightRot pitch about the right axis by -UpAngle
    /// and DownAngle; upRot and downRot yaw about the up axis by -LeftAngle and RightAngle.
    /// </summary>
    private void DrawViewConstraintsGizmo()
    {
        float length = lookConstraints.LineLength;
        Transform thisTransform = transform;

        Vector3 lineStartPoint = thisTransform.position;
        Vector3 direction = length * thisTransform.forward;
        Vector3 lineEndPoint = lineStartPoint + direction;

        Quaternion leftRot = Quaternion.AngleAxis(-lookConstraints.UpAngle, thisTransform.right);
        Quaternion rightRot = Quaternion.AngleAxis(lookConstraints.DownAngle, thisTransform.right);
        Quaternion upRot = Quaternion.AngleAxis(-lookConstraints.LeftAngle, thisTransform.up);
        Quaternion downRot = Quaternion.AngleAxis(lookConstraints.RightAngle, thisTransform.up);

        // Each rotation is passed to MathUtils.TransformVector together with the forward ray.
        Vector3 leftPoint = lineStartPoint + MathUtils.TransformVector(leftRot, direction);
        Vector3 rightPoint = lineStartPoint + MathUtils.TransformVector(rightRot, direction);
        Vector3 upPoint = lineStartPoint + MathUtils.TransformVector(upRot, direction);
        Vector3 downPoint = lineStartPoint + MathUtils.TransformVector(downRot, direction);

        Gizmos.color = Color.green;
        Gizmos.DrawLine(lineEndPoint, leftPoint);
        Gizmos.DrawLine(lineStartPoint, leftPoint);

        Gizmos.color = Color.yellow;
        Gizmos.DrawLine(lineEndPoint, rightPoint);
        Gizmos.DrawLine(lineStartPoint, rightPoint);

        Gizmos.color = new Color(1f, 0.5f, 0.25f, 1f);
        Gizmos.DrawLine(lineEndPoint, upPoint);
        Gizmos.DrawLine(lineStartPoint, upPoint);

        Gizmos.color = Color.red;
        Gizmos.DrawLine(lineEndPoint, downPoint);
        Gizmos.DrawLine(lineStartPoint, downPoint);

        Gizmos.color = Color.blue;
        Gizmos.DrawLine(lineStartPoint, lineEndPoint);
    }

    private void OnDrawGizmos()
    {
        DrawGizmo(Color.green);
    }

    private void OnDrawGizmosSelected()
    {
        DrawGizmo(Color.yellow);
        DrawViewConstraintsGizmo();
    }

    /// <summary>
    /// Serializable, so it appears and is saved with the LookNode. The defaults are 70° left and
    /// right, 30° up and down, and a line length of 10.
    /// </summary>
    [System.Serializable]
    public class LookConstraints
    {
        /// <summary>
        /// A readonly field, so Unity does not serialize it and it stays at 179.
        /// </summary>
        public readonly float maxAngle = 179f;

        /// <summary>
        /// Inspector edits write these fields directly, so the setters' clamps apply only when
        /// values are set through the properties, as CameraPath.Evaluate does.
        /// </summary>
        [SerializeField]
        private float m_left = 70f;
        [SerializeField]
        private float m_right = 70f;
        [SerializeField]
        private float m_up = 30f;
        [SerializeField]
        private float m_down = 30f;
        [SerializeField]
        private float m_lineLength = 10f;

        public float LeftAngle
        {
            get { return m_left; }
            // Example: setting 200 stores 179, and setting -5 stores 0.
            set { m_left = Mathf.Clamp(value, 0f, maxAngle); }
        }

        public float RightAngle
        {
            get { return m_right; }
            set { m_right = Mathf.Clamp(value, 0f, maxAngle); }
        }

        public float UpAngle
        {
            get { return m_up; }
            set { m_up = Mathf.Clamp(value, 0f, maxAngle); }
        }

        public float DownAngle
        {
            get { return m_down; }
            set { m_down = Mathf.Clamp(value, 0f, maxAngle); }
        }

        public float LineLength
        {
            get { return m_lineLength; }
            // The lower bound keeps the gizmo rays from collapsing: setting 0 or a negative value
            // stores 0.01.
            set { m_lineLength = Mathf.Max(0.01f, value); }
        }
    }
}
