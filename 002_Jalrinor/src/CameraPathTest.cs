/*
 * Moves its own transform along a CameraPath. Start builds the spline, and each frame Update
 * samples the path at mPathT and copies the resulting position and rotation onto the transform.
 */
using UnityEngine;

public class CameraPathTest : MonoBehaviour {
    public CameraPath cameraPath;

    private float mPathT = 0;
    private Vector3 mPathPosition = Vector3.zero;
    private Quaternion mPathRotation = Quaternion.identity;
    private LookNode.LookConstraints lookConstraints = new LookNode.LookConstraints();

    // Use this for initialization
    void Start() {
        mPathPosition = transform.position;
        mPathRotation = transform.rotation;

        cameraPath.InitSpline();
    }

    // Update is called once per frame
    void Update() {
        cameraPath.Evaluate(mPathT, ref mPathPosition, ref mPathRotation, ref lookConstraints);

        Quaternion wantedRotation = Quaternion.identity;

        // Converting to Euler angles and back gives the same orientation as mPathRotation, which
        // already has no roll.
        Vector3 chasingEulerAngles = mPathRotation.eulerAngles;
        Vector3 tempPosition = mPathPosition;

        wantedRotation = Quaternion.Euler(chasingEulerAngles);
        transform.position = tempPosition;
        transform.rotation = wantedRotation;
    }
}
