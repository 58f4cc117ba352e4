using System.Collections;
using UnityEngine;

/// <summary>
/// Moves a transform to the pose of another in the given time (the weapon camera to a part's camera).
/// </summary>
public class GotoTask : AbsShooterCoroutineTask {
    private Transform target;
    private Transform dstTrans;
    private float time;

    public GotoTask(Transform target, Transform dstTrans, float time) {
        this.target = target;
        this.dstTrans = dstTrans;
        this.time = time;
    }

    public override IEnumerator OnProccess() {
        Vector3 srcPosition = target.position;
        Quaternion srcRotation = target.rotation;
        float currentTime = 0f;
        while (time > currentTime) {
            float t = currentTime / time;
            target.position = Vector3.Lerp(srcPosition, dstTrans.position, t);
            target.rotation = Quaternion.Lerp(srcRotation, dstTrans.rotation, t);
            currentTime += Time.deltaTime;
            yield return null;
        }
        target.position = dstTrans.position;
        target.rotation = dstTrans.rotation;
    }
}
