/*
 * Plays a named sound effect at a position. With isGetPosition set, the value stored under
 * TaskKey.POSITION, such as one a MovingTask wrote, replaces the position passed in.
 */
using UnityEngine;
using Jalrinor.Tasks;
using Jalrinor.Cs;

public class SoundEffectTask : AbsNormalTask
{
    private string name;
    private Vector3 position;
    private bool isGetPosition;

    public SoundEffectTask(string name, Vector3 position, bool isGetPosition = false)
    {
        this.name = name;
        this.position = position;
        this.isGetPosition = isGetPosition;
    }

    public override void OnProccess()
    {
        if (isGetPosition)
        {
            position = Get<Vector3>(TaskKey.POSITION);
        }
        SingletonScript<ShooterSoundManager>.Instance.PlayEffect(name, position);
    }
}
