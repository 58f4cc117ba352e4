/*
 * A game-wide singleton component that counts play time: it adds one to the shared context's
 * played-time counter after every full minute the component stays alive.
 */
using Dev;
using Jalrinor.Cs;
using UnityEngine;
using Jalrinor.Res;
using Jalrinor.Events;
using System.Collections;
using Jalrinor.Excel;
using System.Collections.Generic;
using Jalrinor.Unity;
using Jalrinor.Sounds;

/// <summary>
/// 游戏全局控制类，每次进入游戏时都会创建一个新的实例，在没有游戏逻辑层的情况下，写在这
/// </summary>
public class Global : SingletonScript<Global>
{
	/// <summary>
	/// 游戏开始调用
	/// </summary>
	public override void Awake()
	{
		base.Awake();
        StartCoroutine(UpdatePlayTime());
	}

    IEnumerator UpdatePlayTime()
    {
        while (true)
        {
            yield return new WaitForSeconds(60f);
            Jalrinor.Cs.Singleton<GameContext>.Instance.st_time_played++;
        }
    }
}
