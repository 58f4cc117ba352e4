/*
 * Handles weapon part upgrades and a timed special sale through background timer items. An upgrade
 * charges the part's price against the matching currency item, then builds a WEAPON_UPDATE timer
 * item tagged "ID-part-level". While delivery_immediately is true, that item is delivered at once
 * and cleared; otherwise it is queued and OnTimer delivers it when it fires. The item field marks
 * a pending upgrade, and IsUpdatable is false while it is set. A special sale lasts 24 hours, and
 * AddSpecialSale ends the first existing sale before starting a new one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Jalrinor.Events;
using Jalrinor.Excel;
using Jalrinor.Tasks;
using Random = UnityEngine.Random;
using Jalrinor.Cs;
using Jalrinor.Times;
using Google.ProtocolBuffers;
using Jalrinor.Shooter;

public class WeaponAssembler : AbsBgTimerTask<WeaponAssembler> {
	public const string WEAPON_UPDATE = "WEAPON_UPDATE";
	public const string WEAPON_SPECIAL = "WEAPON_SPECIAL";
	
	public const string PART_ATT = "PART_ATT";
	public const string PART_CRI = "PART_CRI";
	public const string PART_RLD = "PART_RLD";
	public const string PART_ACC = "PART_ACC";
	
	public BgTimer.BgTimerItem item;
	
	/// <summary>
	/// When true, upgrades skip the timer and apply at once; the queued path is taken only when it
	/// is false.
	/// </summary>
	static bool delivery_immediately = true;

	public override void Awake() {
		base.Awake();
		// Receives every BgTimerItem event; OnTimer filters them by session.
		EventManager.Instance.Register<BgTimer.BgTimerItem>(OnTimer);
	}
		
	public override void Start() {
		base.Start();
		// Picks up a pending upgrade already stored in the background timer, so IsUpdatable
		// reflects it.
		item = BgTimer.Instance.GetItem(WEAPON_UPDATE);
	}
	
	private void OnTimer(BgTimer.BgTimerItem item) {
		// Session matching uses Contains, so sale sessions, which are WEAPON_SPECIAL followed by a
		// weapon ID, also match the second branch.
		if (item.session.Contains(WEAPON_UPDATE)) {
			DeliveryWeapon(item);
			this.item = null;
			GameObjectPool.Instance.FindComponent<WeaponGoList>("_UI").UpdateInfo();
		} else if (item.session.Contains(WEAPON_SPECIAL)) {
			RemoveSpecialSale(item);
		}
	}
	
	public bool IsUpdatable() {
		 return item == null;
   }
	
	public bool IsUpdating(WeaponInfo weaponInfo) {
		// True only when a pending upgrade exists and its tag starts with the weapon's ID; a null
		// weapon or an empty tag gives false. Because this is a prefix match, an ID that begins
		// another ID's tag also matches.
		return weaponInfo != null ? item != null && !string.IsNullOrEmpty(item.tag) ? item.tag.StartsWith(weaponInfo.ID) : false : false;
	}
	
	public bool IsUpdating(string part) {
		// Checks whether the pending tag contains part, for example "PART_ATT" within
		// "W1-PART_ATT-3".
		return item != null && item.tag.Contains(part);
	}
	
	//任务
	public void UpdateWeapon(WeaponInfo weaponInfo, string part) {
		// The target level is the part's current level plus one, capped at that part's list
		// length: with dmgLevel 4 and five entries it becomes 5, and it stays 5 after that. An
		// unknown part leaves level at 0.
		int level = 0;
		switch (part) {
		case PART_ATT:
			level = Mathf.Min(weaponInfo.dmgList.Length, weaponInfo.dmgLevel + 1);
			break;
		case PART_CRI:
			level = Mathf.Min(weaponInfo.criList.Length, weaponInfo.criLevel + 1);
			break;
		case PART_RLD:
			level = Mathf.Min(weaponInfo.rldList.Length, weaponInfo.rldLevel + 1);
			break;
		case PART_ACC:
			level = Mathf.Min(weaponInfo.accList.Length, weaponInfo.accLevel + 1);
			break;
		default:
			break;
		}
		int seconds = weaponInfo.GetUpTime(level);
		UpdateWeapon(weaponInfo, part, level, seconds);
	}

	public void UpdateWeaponOption(WeaponInfo weaponInfo, string part) {
		// Picks the level the same way as UpdateWeapon; only the price lookup in the four-argument
		// overload differs.
		int level = 0;
		switch (part) {
		case PART_ATT:
			level = Mathf.Min(weaponInfo.dmgList.Length, weaponInfo.dmgLevel + 1);
			break;
		case PART_CRI:
			level = Mathf.Min(weaponInfo.criList.Length, weaponInfo.criLevel + 1);
			break;
		case PART_RLD:
			level = Mathf.Min(weaponInfo.rldList.Length, weaponInfo.rldLevel + 1);
			break;
		case PART_ACC:
			level = Mathf.Min(weaponInfo.accList.Length, weaponInfo.accLevel + 1);
			break;
		default:
			break;
		}
		int seconds = weaponInfo.GetUpTime(level);
		UpdateWeaponOption(weaponInfo, part, level, seconds);
	
	}
	
	public void UpdateWeapon(WeaponInfo weaponInfo, string part, int level, int seconds) {

		// Stores the weapon ID in GameContext before the funds check, so it is set even when the
		// purchase fails.
		GameContext.Instance.tmp_open_type = weaponInfo.ID;
		GameContext.Instance.tmp_buy_type = weaponInfo.ID;
		int price = weaponInfo.GetUpPrice(part);
		string priceType = weaponInfo.GetUpPriceType(part);
		ItemInfo itemInfo = ShooterData.Instance.GetItemInfo(priceType);
		// Charges only when the currency item exists and covers the price; otherwise a NotEnough
		// event is posted and no timer item is created.
		if (itemInfo != null && itemInfo.count >= price) {
			ShooterData.Instance.UpdateItemInfo("Upgrade", itemInfo, -price, true, true);
			item = new BgTimer.BgTimerItem();
			item.session = WEAPON_UPDATE;
			item.time = DateTime.UtcNow.AddSeconds(seconds);
			// DeliveryWeapon and DeliveryNow split this tag on '-', so the ID and part must
			// contain no '-' for the three fields to line up.
			item.tag = weaponInfo.ID + "-" + part + "-" + level;
			item.isExtraUpdate = false;

			if (delivery_immediately) {
		      DeliveryWeapon(item);
				// Clearing item after an immediate delivery keeps IsUpdatable true.
				item = null;
				FlurryLogger.Instance.Weapon_Upgrade(weaponInfo.ID, part, GameContext.Instance.st_mission_max, itemInfo.ID);
			}
			else {
			   BgTimer.Instance.Add(item);
			}
			
			GameContext.Instance.st_weapon_upgrade++;
		}
		else {
		   if (itemInfo != null) {
		      itemInfo.price = itemInfo.ID;
		   }
		   EventManager.Instance.Post(new ShooterData.ItemInfoEvent(itemInfo, ShooterData.ItemInfoEvent.Type.NotEnough));
		}
 
	}
	
	public void UpdateWeaponOption(WeaponInfo weaponInfo, string part, int level, int seconds) {		
			GameContext.Instance.tmp_open_type = weaponInfo.ID;
			GameContext.Instance.tmp_buy_type = weaponInfo.ID;	
			int price = weaponInfo.GetUpOptionPrice(part);
			string priceType = weaponInfo.GetUpOptionPriceType(part);
			ItemInfo itemInfo = ShooterData.Instance.GetItemInfo(priceType);
			// Same charge, tag and delivery flow as UpdateWeapon, priced through the option price
			// methods instead.
			if (itemInfo != null && itemInfo.count >= price) {
			ShooterData.Instance.UpdateItemInfo("Upgrade", itemInfo, -price, true, true);
			item = new BgTimer.BgTimerItem();
			item.session = WEAPON_UPDATE;
			item.time = DateTime.UtcNow.AddSeconds(seconds);
			item.tag = weaponInfo.ID + "-" + part + "-" + level;
			item.isExtraUpdate = false;

			if (delivery_immediately) {
		      DeliveryWeapon(item);
				item = null;
				FlurryLogger.Instance.Weapon_Upgrade(weaponInfo.ID, part, GameContext.Instance.st_mission_max, itemInfo.ID);
			}
			else {
			   BgTimer.Instance.Add(item);
			}
			
			GameContext.Instance.st_weapon_upgrade++;
		}
		else {
		   EventManager.Instance.Post(new ShooterData.ItemInfoEvent(itemInfo, ShooterData.ItemInfoEvent.Type.NotEnough));
	   }
	}

    public void DeliveryWeapon(BgTimer.BgTimerItem item) {
		string tag = item.tag;
		// A null or empty tag is ignored. Otherwise the tag needs at least three '-' fields with
		// an integer third field, or the indexing or int.Parse throws.
		if (!string.IsNullOrEmpty(tag)) {
			string[] sts = tag.Split('-');
			DeliveryWeapon(sts[0], sts[1], int.Parse(sts[2]));
		}
	}
	
	public void DeliveryWeapon(string id, string part, int level) {

		WeaponInfo weaponInfo = ShooterData.Instance.GetWeaponInfo(id);
		// Sets the part's level outright rather than adding to it; an unknown part changes nothing
		// but still plays the effects and saves.
		switch (part) {
		case PART_ATT:
			weaponInfo.dmgLevel = level;
			break;
		case PART_CRI:
			weaponInfo.criLevel = level;
			break;
		case PART_RLD:
			weaponInfo.rldLevel = level;
			break;
		case PART_ACC:
			weaponInfo.accLevel = level;
			break;
		}
			
		// Shows one halo now, plays the level-up sound at 0.2 seconds and shows a second halo at
		// 0.4 seconds.
		TaskManager.Instance.Submit(new UIParticleTask("weapon_render", "UIHalo101Loader", 1));
	   Handler.Instance.HandleDelay((message) => {
	      ShooterSoundManager.Instance.PlayEffect("fx_levelup", true);
	   }, 0.2f);
		Handler.Instance.HandleDelay((message) => {
		   TaskManager.Instance.Submit(new UIParticleTask("weapon_render", "UIHalo103Loader", 1));
		}, 0.4f);
		  
		// Saves the weapon through ThreadHandler.Run and refreshes the weapon list UI in its
		// completion callback.
		ThreadHandler.Instance.Run<int>(() => {ShooterData.Instance.Update(weaponInfo); return 0;}, (_) => {
		   GameObjectPool.Instance.FindComponent<WeaponGoList>("_UI").UpdateInfo();});
		   
	}
	
	public void DeliveryNow() {
		// Pays the quick price to finish the pending timed upgrade now, then removes its timer
		// item and clears item; item is reloaded from the timer first.
		item = BgTimer.Instance.GetItem(WEAPON_UPDATE);
		if (item != null) {
			string tag = item.tag;
			if (!string.IsNullOrEmpty(tag)) {
				string[] sts = tag.Split('-');
				string id = sts[0];
				string part = sts[1];
				int level = int.Parse(sts[2]);
				WeaponInfo weaponInfo = ShooterData.Instance.GetWeaponInfo(id);
				int price = weaponInfo.GetQuickPrice(part);
				string priceType = weaponInfo.GetQuickPriceType(part);
				ItemInfo itemInfo = ShooterData.Instance.GetItemInfo(priceType);
				if (itemInfo != null && itemInfo.count >= price) {
					 ShooterData.Instance.UpdateItemInfo("Upgrade", itemInfo, -price, true, true);
					 DeliveryWeapon(item);
					 BgTimer.Instance.Remove(item);
					 item = null;
					 GameContext.Instance.st_quick_delivery++;
				}
				else {
					 EventManager.Instance.Post(new ShooterData.ItemInfoEvent(itemInfo, ShooterData.ItemInfoEvent.Type.NotEnough));
				}
			}				
		}
	}
	
	public BgTimer.BgTimerItem AddSpecialSale(WeaponInfo weaponInfo) {
		if (weaponInfo != null) {
			// Ends the first sale found by clearing its weapon's flag and removing its timer item,
			// before starting the new sale.
			BgTimer.BgTimerItem removeItem = GetSpecialSale();
			if (removeItem != null) {
				WeaponInfo sparWeaponInfo = ShooterData.Instance.GetWeaponInfo(removeItem.tag);
				sparWeaponInfo.isSpecialSale = false;										
				ShooterData.Instance.Update(sparWeaponInfo);
				RemoveSpecialSale(removeItem);
			}
			weaponInfo.isSpecialSale = true;
			weaponInfo.isSpecialSaled = true;
	      weaponInfo.limit_level = 0;	
	      weaponInfo.limit_unlocked = true;
			ShooterData.Instance.Update(weaponInfo);
						
			// Reuses a timer item already keyed to this weapon's session, or makes a new one, and
			// sets it to expire 24 hours from now.
			BgTimer.BgTimerItem item = BgTimer.Instance.GetItem(WEAPON_SPECIAL + weaponInfo.ID);
			if (item == null) {
				item = new BgTimer.BgTimerItem();
			}
			item.session = WEAPON_SPECIAL + weaponInfo.ID;
			item.time = DateTime.UtcNow.AddHours(24);
			item.tag = weaponInfo.ID;
			item.isExtraUpdate = false;
			BgTimer.Instance.Add(item);

			return item;
		}
		return null;
	}
	
	public BgTimer.BgTimerItem GetSpecialSale() {
		// Returns the first timer item whose session contains WEAPON_SPECIAL, or null if there is
		// none.
		for (int i = 0; i < BgTimer.Instance.bgTimerItems.Count; i++) {
		    BgTimer.BgTimerItem item = BgTimer.Instance.bgTimerItems[i];		    
			  if (item.session.Contains(WEAPON_SPECIAL)) {
			  	return item;
			  }			
		}
		return null;
	}
	
	public void RemoveSpecialSale(BgTimer.BgTimerItem item) {
		// Called when the sale timer fires or when a new sale replaces this one; item.tag holds
		// the weapon ID.
		WeaponInfo weaponInfo = ShooterData.Instance.GetWeaponInfo(item.tag);
		weaponInfo.isSpecialSale = false;
		ShooterData.Instance.Update(weaponInfo);
		BgTimer.Instance.Remove(item);
	}
}
