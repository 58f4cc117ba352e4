/*
 * Lists the missions that supply the price type needed to upgrade the weapon part currently
 * selected in WeaponGoList, and starts a mission when its row is clicked. Reset replaces Items
 * from ShooterData before calling base.Reset, so views are built from the fresh list. An
 * unavailable mission is ignored on click.
 */
using UnityEngine;
using Jalrinor.UI;
using Jalrinor.Excel;
using Jalrinor.Scenes;
using Jalrinor.Cs;

public class PartFragAdapter : AbsListAdapter<MissionInfo>
{
	public UISprite icon;
	public UILabel title;
	
	
	public override void Reset () {
		WeaponGoList goList = GameObjectPool.Instance.FindComponent<WeaponGoList>("_UI");
		string priceType = goList.weaponInfo.GetUpPriceType(goList.currentPart);
		this.Items = ShooterData.Instance.GetPartFragMission(priceType);
		base.Reset ();
	}
	
	public override void ResetView (int index, GameObject view)
	{
		MissionInfo item = GetItem(index);
		if(item != null){
			view.SetActiveRecursively(true);
			UILabel mgLabel = GetViewComponent<UILabel>(view, "missiondialog_text3");
			// The chapter label is filled with the group number but left disabled.
			mgLabel.text = "Chapter" + item.mission_group;
			mgLabel.enabled = false;
			
			UILabel miLabel = GetViewComponent<UILabel>(view, "missiondialog_text4");
			miLabel.text = item.name;
			
			NGUIClick click = GetViewComponent<NGUIClick>(view, "missiondialog_btn01");
			// Views are recycled, so the old listener is cleared before the current mission is
			// bound.
			click.ClearListener();
			click.obj = item;
			click.onClick += OnClick;
		} else {
			view.SetActiveRecursively(false);
		}
	}
	
	/// <summary>
	/// Same start sequence as the mission list click, except that ShooterUIManager.Last is called
	/// before Next("STATE_READY"), in that order.
	/// </summary>
	private void OnClick(GameObject go, object obj){
		if(obj != null){
			MissionInfo mi = (MissionInfo) obj;
			bool available = mi.IsAvailable();
			if(available) {
				GameContext.Instance.tmp_current_mission = mi.ID;
				PlayingSceneParam param = new PlayingSceneParam();
				param.missionInfo = mi;
				SceneManager.Instance.SetSceneParam("ShooterPlaying", param);
				SingletonScript<ShooterUIManager>.Instance.Last();
				SingletonScript<ShooterUIManager>.Instance.Next("STATE_READY", mi);
			}
		}
	}
}
