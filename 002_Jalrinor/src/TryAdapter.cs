/*
 * Fills a weapon panel with a weapon's icon, name and "Power current/max" text, and handles its
 * buy and close buttons. The parameterless Show looks the weapon up by the tag of item, so item
 * must be set first. Pressing buy waits 0.2 s, steps the UI back, blocks back navigation and
 * main-UI clicks, and then submits a start-mission task for the playing scene's mission. Close
 * only steps back.
 */
using UnityEngine;
using Jalrinor.Excel;
using Jalrinor.Tasks;
using Google.ProtocolBuffers;
using Jalrinor.Events;
using Jalrinor.Cs;

public class TryAdapter : MonoBehaviour
{
	public UISprite icon;

	public UILabel name;

	public UILabel power;

	public NGUIClick buy;

	public NGUIClick close;

	public BgTimer.BgTimerItem item;

	void Awake ()
	{
		buy.onClick += OnBuy;
		close.onClick += OnClose;
	}

	public void Show ()
	{
		Show (ShooterData.Instance.GetWeaponInfo (item.tag));
	}

	public void Show (WeaponInfo weaponInfo)
	{
		var itemInfo = ShooterData.Instance.GetItemInfo (weaponInfo.ID);
		var pItemInfo = ShooterData.Instance.GetItemInfo (weaponInfo.special_price_tye);

		NGUIRes.SetIcon (icon, weaponInfo.icon_id);
		NGUIRes.SetText (name, weaponInfo.name);
		// For example, power_init 3 and powerMax 10 give "Power 3/10".
		NGUIRes.SetText (power, "Power " + weaponInfo.power_init + "/" + weaponInfo.powerMax);
		// The clicked weapon travels to click handlers as the button's obj, but OnBuy does not
		// read it.
		buy.obj = weaponInfo;
	}

	void OnBuy (GameObject go, object obj)
	{
		SingletonScript<Handler>.Instance.HandleDelay (message =>
		{
			ShooterUIManager.Instance.Last ();
			var playingSceneParam = ShooterSceneParam.GetSceneParam<PlayingSceneParam> ("ShooterPlaying");
			ShooterUIManager.Instance.canBack = false;
			GameObjectPool.Instance.FindComponent<MainUIHandler> ("_UI").canClick = false;
			Singleton<TaskManager>.Instance.Submit (new UIStartMission (playingSceneParam.missionInfo));
		}, 0.2f);
	}

	void OnClose (GameObject go, object obj)
	{
		ShooterUIManager.Instance.Last ();
	}
}
