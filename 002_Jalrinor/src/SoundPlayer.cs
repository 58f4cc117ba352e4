/*
 * Plays the effect named by soundName once through the ShooterSoundManager singleton when this
 * object starts.
 */
using Jalrinor.Sounds;
using Jalrinor.Events;
using Dev;
using Jalrinor.Shooter.Messages;
using Jalrinor.Unity;
using Jalrinor.Cs;
using UnityEngine;

/// <summary>
/// 声音播放控制类
/// </summary>
public class SoundPlayer : MonoBehaviour
{
    public string soundName;
    // Use this for initialization
    void Start()
    {
        SingletonScript<ShooterSoundManager>.Instance.PlayEffect(soundName, false);
    }
}
