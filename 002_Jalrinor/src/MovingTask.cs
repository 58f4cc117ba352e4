/*
 * Moves a GameObject in a straight line from a start point to an end point at constant speed, one
 * step per frame, as a coroutine task. When no object is passed in, it uses the one stored under
 * TaskKey.OBJECT in the task's shared data. On every frame it stores the position it just applied
 * under TaskKey.POSITION, so later tasks can read it. Elapsed time can follow the game manager's
 * clock, Unity's frame time or wall-clock time.
 */
using UnityEngine;
using Jalrinor;
using Jalrinor.Cs;
using Jalrinor.Res;
using Jalrinor.Tasks;

public class MovingTask : AbsCoroutineTask
{
    public Vector3 srcPosition;
    public Vector3 dstPosition;
    public bool IsLookAt;
    public GameObject target;
    public float velocity = 10;
    public TimeType timeType = TimeType.Game;

    public MovingTask(Vector3 srcPosition, Vector3 dstPosition, float velocity = 10, bool IsLookAt = false, TimeType timeType = TimeType.Game)
    {
        this.srcPosition = srcPosition;
        this.dstPosition = dstPosition;
        this.velocity = velocity;
        this.IsLookAt = IsLookAt;
        this.timeType = timeType;
    }

    public MovingTask(Vector3 srcPosition, Vector3 dstPosition, GameObject target, float velocity = 10, bool IsLookAt = false, TimeType timeType = TimeType.Game)
    {
        this.srcPosition = srcPosition;
        this.dstPosition = dstPosition;
        this.target = target;
        this.velocity = velocity;
        this.IsLookAt = IsLookAt;
        this.timeType = timeType;
    }

    public override System.Collections.IEnumerator OnProccess()
    {
        if (target == null)
        {
            target = Get<GameObject>(TaskKey.OBJECT);
        }

        // Duration is distance over speed: 5 units at velocity 10 gives 0.5 s. When start and end
        // coincide the duration is 0 and the loop never runs, so the object is not moved and no
        // position is stored.
        float totalTime = Vector3.Distance(srcPosition, dstPosition) / velocity;
        float currentTime = 0;
        float realTime = Time.realtimeSinceStartup;
        float t = 0;
        Vector3 tempPosition = new Vector3();
        Transform targetTransform = target.transform;
        // The loop stops if the transform has been destroyed. It also exits as soon as elapsed
        // time reaches the duration, so the last position applied is the one interpolated on the
        // previous frame rather than dstPosition itself.
        while (totalTime > currentTime && targetTransform != null)
        {
            t = currentTime / totalTime;
            tempPosition.x = Mathf.Lerp(srcPosition.x, dstPosition.x, t);
            tempPosition.z = Mathf.Lerp(srcPosition.z, dstPosition.z, t);
            tempPosition.y = Mathf.Lerp(srcPosition.y, dstPosition.y, t);
            targetTransform.position = tempPosition;
            if (IsLookAt)
            {
                targetTransform.LookAt(dstPosition);
            }
            switch (timeType)
            {
                case TimeType.Game:
                    currentTime += SingletonScript<GameManager>.Instance.DeltaTime;
                    break;
                case TimeType.Normal:
                    currentTime += Time.deltaTime;
                    break;
                // Real mode measures from the timestamp taken before the loop instead of summing
                // frame deltas, so Time.timeScale does not affect it.
                case TimeType.Real:
                    currentTime = Time.realtimeSinceStartup - realTime;
                    break;
            }
            Set(TaskKey.POSITION, tempPosition);
            yield return null;
        }
    }
}
