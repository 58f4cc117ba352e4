/*
 * Main menu panel state. Usurp and Suppress both reset each WeaponAdapter on _UI, zero the
 * player's rotation and, on high-level devices in the ShooterMain scene, reset the collection
 * counter. They then run the panel transition, queue a delayed daily-bonus check under the
 * tutorial flags, and reset the sale timer. Usurp also calls Platform.ShowAds while
 * GameContext.tmp_ad is unset, and sets it. LastState always returns STATE_QUIT, so backing out of
 * the main menu leads to the quit dialog.
 */
using System.Collections;
using Jalrinor.UI;
using UnityEngine;
using Jalrinor.Cs;




public class MainState : AbsShooterMainCoroutineUIState
{
	public override IEnumerator Usurp(AbsUIState state, params object[] messages)
	{
		
		GameObject go = GameObjectPool.Instance.Find("_UI");
		WeaponAdapter[] weaponAdapters = go.GetComponents<WeaponAdapter>();
		for(int i = 0; i<weaponAdapters.Length;i++)
		{
			weaponAdapters[i].Reset();
		}
		
		if(SysInfoManager.IsSysLevelHigh && "ShooterMain".Equals(Application.loadedLevelName))
		{
			GameObjectPool.Instance.FindComponent<CollectionCount>("CollectionCount").Reset();
		}
		
		GameObjectPool.Instance.Find("player").transform.localEulerAngles = Vector3.zero;
		
		// With no previous state, the panel is activated directly, with no slide or fade and no
		// Reset call.
		if(state != null)
		{
			IEnumerator coroutine = base.Usurp(state, messages);
			while(coroutine.MoveNext())
			{
				yield return coroutine.Current;
			}
		}else{
			GameObjectPool.Instance.Find(GoName()).SetActiveRecursively(true);
			yield return null;
		}
		
		// Example: with tutorials_all false the check passes whatever the other two flags are;
		// with tutorials_all true, both tutorials_upgrade and tutorials_mission must be true.
		if((Singleton<GameContext>.Instance.tutorials_upgrade && Singleton<GameContext>.Instance.tutorials_mission) ||  !Singleton<GameContext>.Instance.tutorials_all)
		{
			Handler h = SingletonScript<Handler>.Instance;
			h.HandleDelay(m=>{
				if(ShooterDailyBonus.Instance.IsAvailable())
				{
					ShooterDailyBonus bonus = ShooterDailyBonus.Instance;
				}
			},0.03f);
		}
		
		GameObjectPool.Instance.FindComponent<SpecialSaleTime>("SpecialSaleTime").Reset();
		
		// Setting tmp_ad before the call means ads are shown here at most once while the flag
		// stays set.
		if(!Singleton<GameContext>.Instance.tmp_ad)
		{
			Singleton<GameContext>.Instance.tmp_ad = true;
			Platform.ShowAds();
		}
	}
	public override IEnumerator Suppress(AbsUIState state, params object[] messages)
	{
		GameObject go = GameObjectPool.Instance.Find("_UI");
		WeaponAdapter[] weaponAdapters = go.GetComponents<WeaponAdapter>();
		for(int i = 0; i<weaponAdapters.Length;i++)
		{
			weaponAdapters[i].Reset();
		}
		
		GameObjectPool.Instance.Find("player").transform.localEulerAngles = Vector3.zero;
		
		if(SysInfoManager.IsSysLevelHigh && "ShooterMain".Equals(Application.loadedLevelName))
		{
			GameObjectPool.Instance.FindComponent<CollectionCount>("CollectionCount").Reset();
		}
		
		// Coming from STATE_NET skips the base animation: the panel is activated and Reset at
		// once.
		if(!"STATE_NET".Equals(state.Key()))
		{
			IEnumerator coroutine = base.Suppress(state, messages);
			while(coroutine.MoveNext())
			{
				yield return coroutine.Current;
			}
		}else{
			GameObjectPool.Instance.Find(GoName()).SetActiveRecursively(true);
			Reset(state,messages);
		}
		
		if((Singleton<GameContext>.Instance.tutorials_upgrade && Singleton<GameContext>.Instance.tutorials_mission) ||  !Singleton<GameContext>.Instance.tutorials_all)
		{
			Handler h = SingletonScript<Handler>.Instance;
			h.HandleDelay(m=>{
				if(ShooterDailyBonus.Instance.IsAvailable())
				{
					ShooterDailyBonus bonus = ShooterDailyBonus.Instance;
				}
			},0.05f);
		}
		
		GameObjectPool.Instance.FindComponent<SpecialSaleTime>("SpecialSaleTime").Reset();
	}
	/// <summary>
	/// Called by the base show paths after activation; it refreshes the sale timer, which Usurp and
	/// Suppress also reset directly.
	/// </summary>
	public override void Reset(AbsUIState fromState, params object[] messages)
	{
		GameObjectPool.Instance.FindComponent<SpecialSaleTime>("SpecialSaleTime").Reset();
	}
	public override string Key()
	{
		return "STATE_MAIN";
	}
	
	public override string GoName()
	{
		return "mainmenu_01panel";
	}
	
	public override AbsUIState LastState
	{
		get
		{
			return SingletonScript<ShooterUIManager>.Instance.Get("STATE_QUIT");
		}
	}
}
