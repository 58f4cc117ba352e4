using UnityEngine;

/// <summary>
/// Turns a bone (parentTrans) so that its child (childTrans, the hand that holds the weapon) points at the target.
/// </summary>
public class DummyLookAt : MonoBehaviour
{
    public Transform parentTrans;
    public Transform childTrans;
    public Vector3 target;

    void LateUpdate()
    {
        parentTrans.rotation = Quaternion.FromToRotation(childTrans.forward, target - childTrans.position) * parentTrans.rotation;
    }
}
