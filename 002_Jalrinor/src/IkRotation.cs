/// <summary>
/// Turns parentTrans by the rotation that would carry childTrans from its current orientation to
/// refrenceTrans.rotation * Euler(euler), with euler clamped per axis. Two helper transforms copy
/// the child and parent poses each frame. They are nested parent-under-child for the turn and then
/// returned under this object, so the real hierarchy is left as it was. CalcEuler uses the same
/// helpers to find the euler that makes the child look at a world point, measured in the frame
/// LateUpdate applies it in.
/// </summary>
public class IkRotation : UnityEngine.MonoBehaviour
{
    public UnityEngine.Transform selfTransform;

    public UnityEngine.Transform refrenceTrans;

    public UnityEngine.Transform childTrans;
    public UnityEngine.Transform parentTrans;
    public UnityEngine.Transform tempChildTrans;
    public UnityEngine.Transform tempParentTrans;
	
	public float t = 0.1f;

    public UnityEngine.Vector3 euler;
    public UnityEngine.Vector2 eulerXRange;
    public UnityEngine.Vector2 eulerYRange;
    public UnityEngine.Vector2 eulerZRange;

    public void Awake()
    {
        Init();
    }

    public void Init()
    {
        selfTransform = transform;
        if (tempChildTrans == null)
        {
            tempChildTrans = new UnityEngine.GameObject("tempChildGo").transform;
            tempChildTrans.parent = selfTransform;
        }
        if (tempParentTrans == null)
        {
            tempParentTrans = new UnityEngine.GameObject("tempParentGo").transform;
            tempParentTrans.parent = selfTransform;
        }
    }

    public void LateUpdate()
    {
        // Each range stores (min, max) in x and y. For example, range (-30,60) turns 75 into 60.
        euler.x = UnityEngine.Mathf.Min(UnityEngine.Mathf.Max(eulerXRange.x, euler.x), eulerXRange.y);
        euler.y = UnityEngine.Mathf.Min(UnityEngine.Mathf.Max(eulerYRange.x, euler.y), eulerYRange.y);
        euler.z = UnityEngine.Mathf.Min(UnityEngine.Mathf.Max(eulerZRange.x, euler.z), eulerZRange.y);

        tempChildTrans.position = childTrans.position;
        tempChildTrans.rotation = childTrans.rotation;
        tempParentTrans.position = parentTrans.position;
        tempParentTrans.rotation = parentTrans.rotation;

        // Nested under the child copy, the parent copy swings with the child's next rotation and
        // keeps its pose relative to the child.
        tempParentTrans.parent = tempChildTrans;

        tempChildTrans.rotation = refrenceTrans.rotation * UnityEngine.Quaternion.Euler(euler);

        // Only the rotation is copied back; parentTrans keeps its own position.
        parentTrans.rotation = tempParentTrans.rotation;

        // Both helpers go back under this object so the next frame and CalcEuler start from the
        // same layout.
        tempChildTrans.parent = selfTransform;
        tempParentTrans.parent = selfTransform;
    }

    public UnityEngine.Vector3 CalcEuler(UnityEngine.Vector3 target)
    {
        UnityEngine.Vector3 euler = UnityEngine.Vector3.zero;

        tempChildTrans.position = childTrans.position;
        tempChildTrans.rotation = childTrans.rotation;
        tempParentTrans.position = parentTrans.position;
        tempParentTrans.rotation = parentTrans.rotation;

        tempParentTrans.parent = tempChildTrans;

        tempChildTrans.LookAt(target);
        // Reparenting under refrenceTrans after LookAt makes localEulerAngles the look rotation
        // relative to the reference, the same frame LateUpdate composes euler in.
        tempChildTrans.parent = refrenceTrans;
        euler = tempChildTrans.localEulerAngles;

        tempChildTrans.parent = selfTransform;
        tempParentTrans.parent = selfTransform;

        // localEulerAngles come back in 0..360. Values above 180 are shifted negative to match the
        // clamp ranges; for example, 350 becomes -10.
        euler.x = euler.x > 180 ? euler.x - 360 : euler.x;
        euler.y = euler.y > 180 ? euler.y - 360 : euler.y;
        euler.z = euler.z > 180 ? euler.z - 360 : euler.z;

        return euler;
    }
}
