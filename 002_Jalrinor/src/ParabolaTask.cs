/*
 * Flies a GameObject along a ballistic arc from a start point to an end point, one step per frame,
 * as a coroutine task. Horizontal motion is a straight lerp at the speed in velocity.z. Height
 * follows y = y0 + vy·t − ½·g·t², with vy solved so the arc lands at the end point's height. The
 * object falls back to the one stored under TaskKey.OBJECT and is turned to face the end point
 * every frame. Time advances by the game manager's delta.
 */
using UnityEngine;
using Jalrinor.Res;
using Jalrinor.Tasks;
using Jalrinor.Cs;


public class ParabolaTask : AbsCoroutineTask
{
    public static Vector3 sDefaultVelocity = new Vector3(0, 19.6f, 10);
    public static float sDefaultGravity = 9.8f;

    public Vector3 srcPosition;
    public Vector3 dstPosition;

    public GameObject target;
    public Vector3 velocity = sDefaultVelocity;
    public float gravity = 9.8f;

    public ParabolaTask(Vector3 srcPosition, Vector3 dstPosition) : this(srcPosition, dstPosition, null, sDefaultVelocity)
    {
    }

    public ParabolaTask(Vector3 srcPosition, Vector3 dstPosition, GameObject target) : this(srcPosition, dstPosition, target, sDefaultVelocity)
    {
    }

    public ParabolaTask(Vector3 srcPosition, Vector3 dstPosition, GameObject target, Vector3 velocity) : this(srcPosition, dstPosition, target, velocity, sDefaultGravity)
    {
    }

    public ParabolaTask(Vector3 srcPosition, Vector3 dstPosition, GameObject target, Vector3 velocity, float gravity)
    {
        this.srcPosition = srcPosition;
        this.dstPosition = dstPosition;
        this.target = target;
        this.velocity = velocity;
        this.gravity = gravity;
    }

    public override System.Collections.IEnumerator OnProccess()
    {
        if (target == null)
        {
            target = Get<GameObject>(TaskKey.OBJECT);
        }

        // Only the horizontal (x, z) distance and velocity.z set the flight time, so a purely
        // vertical move gives 0 and the loop never runs.
        float totalTime = Vector2.Distance(new Vector2(srcPosition.x, srcPosition.z), new Vector2(dstPosition.x, dstPosition.z)) / velocity.z;
        if (totalTime > 0)
        {
            // Solves y(T) = dstPosition.y for vy, which replaces the velocity.y passed in.
            // Example: 20 units at speed 10 gives T = 2. With equal heights and g = 9.8, vy =
            // 0.5·9.8·4/2 = 9.8, which peaks 4.9 units up at t = 1.
            velocity.y = (dstPosition.y - srcPosition.y + 0.5f * gravity * Mathf.Pow(totalTime, 2)) / totalTime;
        }

        float currentTime = 0;
        float t = 0;
        Vector3 tempPosition = new Vector3();
        Transform targetTransform = target.transform;
        while (totalTime > currentTime)
        {
            t = currentTime / totalTime;
            tempPosition.x = Mathf.Lerp(srcPosition.x, dstPosition.x, t);
            tempPosition.z = Mathf.Lerp(srcPosition.z, dstPosition.z, t);
            tempPosition.y = (srcPosition.y + velocity.y * currentTime - 0.5f * gravity * Mathf.Pow(currentTime, 2));
            targetTransform.position = tempPosition;
            targetTransform.LookAt(dstPosition);
            currentTime += SingletonScript<GameManager>.Instance.DeltaTime;
            yield return null;
        }
    }
}
