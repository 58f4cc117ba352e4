using Jalrinor.Sounds;
using Jalrinor.Events;
using Jalrinor.Mathematics;
using BestHTTP;
using Dev;
using Jalrinor.Shooter.Messages;
using Jalrinor.Cs.Util;
using Jalrinor.Unity;
using Jalrinor.Cs;
using Jalrinor.Cs.Geometry;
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
