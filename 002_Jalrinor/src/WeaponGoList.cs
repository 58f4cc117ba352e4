/*
 * Shows a browsable carousel of 3D weapon models in the weapon screen, with an NGUI info panel for
 * the selected weapon covering stats, upgrade preview, buy, equip, unlock, special sale and
 * download state. Reset fetches the weapon list, LoadAsync builds one model rig per entry, and
 * GotoWithoutDownload or Goto activates the chosen rig, moves the camera to it and calls
 * UpdateInfo to fill the panel. The selected part in currentPart drives which stat previews its
 * next level and which action panel shows. Download, timer and purchase callbacks all feed back
 * into Reset or UpdateInfo, so the panel is redrawn after state changes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Jalrinor.Cs;
using Jalrinor.Excel;
using Jalrinor.GameObjects;
using Jalrinor.Events;
using UniRx;
using System;
using jalriNor.Net;

/// <summary>
/// Extends the generic object list with weapon-specific UI; items, gameObjects, currentIndex,
/// goCamera, gameObjectGap and positionOffset come from the base class and are used here as the
/// model list, rigs, selection and layout.
/// </summary>
public class WeaponGoList : AbsGameObjectList<WeaponInfo> {

	public UISprite typeIcon;
	public UILabel type;

	public UILabel name;

	public UILabel power;

	public UILabel powerMax;

	public UILabel deliveryTime;

	/// <summary>
	/// One stat row's widgets: prg1 is filled to the current value and prg2 to the next-level
	/// value, both as fractions of a global max; prg3 and the up/down markers are hidden by
	/// SetAttr.
	/// </summary>
	[System.Serializable]
	public class AttrView {
		public UILabel valueLabel;
		public UILabel valueMaxLabel;
		public UILabel upLabel;
		public UILabel downLabel;
		public UISprite upSprite;
		public UISprite downSprite;
		public UISprite prg1;
		public UISprite prg2;
		public UISprite prg3;
		public UISprite upgradable;
	}

	/// <summary>
	/// The four stat rows in the order attack, CRI, RLD and ACC, matching the part keys PART_ATT,
	/// PART_CRI, PART_RLD and PART_ACC.
	/// </summary>
	public AttrView attView;
	public AttrView criView;

	public AttrView rldView;

	public AttrView accView;

	/// <summary>
	/// Highlight objects, one per part; UpdateInfo activates only the one that matches currentPart.
	/// </summary>
	public GameObject attCurrent;
	public GameObject criCurrent;

	public GameObject rldCurrent;

	public GameObject accCurrent;

	/// <summary>
	/// Enabled only when no part is selected, so the model can be rotated by dragging just in that
	/// case.
	/// </summary>
	public NGUIDrag3D drag3d;

	public UILabel equip;
	public NGUIClick equipBtn;
	public UILabel equiped;
	public UISprite equipedBtn;

	public UISprite buyIcon;
	public UILabel buyLabel;
	public NGUIClick buyBtn;
	public UISprite lockBuyIcon;
	public UILabel lockBuyLabel;

	public UISprite levelUpIcon;
	public UILabel levelUpLabel;

	public UISprite levelUpOptionIcon;
	public UILabel levelUpOptionLabel;

	public NGUIClick unlockBtn;
	public NGUIClick unlockBtn2;

	public UILabel lockedLabel;

	public UISprite specialIcon;
	public UILabel specialTime;
	public UILabel specialBefore;
	public UILabel specialAfter;
	public NGUIClick specialBtn;

	/// <summary>
	/// Mutually exclusive action panels; each branch of the status chain in UpdateInfo turns
	/// exactly one of levelUpGo, deliveryGo, buyGo, ownedGo, specialSaleGo and maxGo on.
	/// </summary>
	public GameObject lockedGo;
	public GameObject unlockGo;
	public GameObject levelUpGo;
	public GameObject deliveryGo;
	public GameObject buyGo;
	public GameObject ownedGo;
	public GameObject specialSaleGo;
	public GameObject maxGo;

	public GameObject next;
	public GameObject last;

	public UILabel partLabel;
	public UISprite partIcon;

	public GameObject downloadProgressGo;
	public UILabel downloadProgressLabel;
	public UISprite downloadProgress;

	/// <summary>
	/// Key of the part being inspected, or empty for the whole-weapon view; Reset clears it, and
	/// Goto clears it whenever the index actually changes.
	/// </summary>
	public string currentPart;

	/// <summary>
	/// Realtime stamp of the last Reset triggered by a finished download, used to let at most one
	/// such rebuild happen every two seconds.
	/// </summary>
	private float lastResetTime;

	/// <summary>
	/// Downloader for the selected weapon; UpdateInfo sets it and UpdateProgress looks it up only
	/// when it is still null.
	/// </summary>
	private IDownloader downloader;

	/// <summary>
	/// Subscriptions are paired with the removals in OnDestroy, so the singletons keep no handler
	/// that points at a destroyed component.
	/// </summary>
	void Start() {
		DownloadManager.Instance.onFinish += OnDownloadFinish;
		DownloadManager.Instance.onProgress += OnDownloadProgress;

		EventManager.Instance.Register<BgTimer.BgTimerItem>(OnTimer);
	}

	void OnDestroy() {
		DownloadManager.Instance.onFinish -= OnDownloadFinish;
		DownloadManager.Instance.onProgress -= OnDownloadProgress;

		EventManager.Instance.Unregister<BgTimer.BgTimerItem>(OnTimer);
	}

	private DateTime now;

	/// <summary>
	/// Timer entry of the running special sale; set in the special-sale branch of UpdateInfo and
	/// counted down every frame in Update.
	/// </summary>
	private BgTimer.BgTimerItem specialItem;
	
	/// <summary>
	/// Any timer whose session is WEAPON_SPECIAL rebuilds the list around the shown weapon, so a
	/// sale that ends stops being displayed.
	/// </summary>
	void OnTimer(BgTimer.BgTimerItem item) {
		if (item.session == "WEAPON_SPECIAL") {
			Reset(weaponInfo);
		}
	}

	/// <summary>
	/// Matches by substring: a downloader whose Id contains the selected weapon's ID counts as this
	/// weapon's download.
	/// </summary>
	void OnDownloadFinish(IDownloader downloader) {
		if (weaponInfo != null && downloader != null && downloader.Id.Contains(weaponInfo.ID)) {
			// The work is posted to the main thread through the UniRx dispatcher, because it
			// touches Unity objects and UI.
			MainThreadDispatcher.Post(() => {
				switch (downloader.CurrentState) {
				case State.Finish:
					break;
				case State.Error:
				case State.FileWriteError:
					SingletonScript<UIToaster>.Instance.Toast("Network connect failed!");
					break;
				}
				// Reads the current item again inside the posted action, since the selection may
				// have moved before the action runs.
				var weaponInfo = GetItem(currentIndex);
				// Throttle: a finish event within two seconds of the last rebuild is ignored, so a
				// burst of finishes causes only one Reset.
				if (downloader != null && weaponInfo != null && downloader.Id.Contains(weaponInfo.ID) && (Time.realtimeSinceStartup - lastResetTime) > 2) {
					lastResetTime = Time.realtimeSinceStartup;
					Reset(weaponInfo);
				}
                // Logs the weapon download with the install-day value to the analytics logger
                // after every finish that matched the weapon, including failed ones.
                Singleton<FlurryLogger>.Instance.Download_Weapon(this.weaponInfo.ID, Singleton<GameContext>.Instance.st_install_day);
			});
		}
	}

	void OnDownloadProgress(IDownloader downloader) {
		if (weaponInfo != null && downloader.Id.Contains(weaponInfo.ID)) {
			MainThreadDispatcher.Post(() => UpdateProgress());
		}
	}

	/// <summary>
	/// Shows bytes as "current/total" and the bar as their ratio; for example 512 of 2048 bytes
	/// gives a fill of 0.25.
	/// </summary>
	public void UpdateProgress() {
		if (downloader == null) {
			downloader = DownloadManager.Instance.GetDownloader(weaponInfo.ID);
		}

		if (downloader != null) {
			downloadProgressLabel.text = downloader.CurrentSize.ToSize() + "/" + downloader.TotalSize.ToSize();
			downloadProgress.fillAmount = downloader.CurrentSize * 1f / downloader.TotalSize;
		}
	}

	/// <summary>
	/// Refreshes the countdowns every frame against UTC time.
	/// </summary>
	void Update() {
		now = DateTime.UtcNow;

		if (deliveryTime != null && SingletonScript<WeaponAssembler>.Instance.item != null) {
			// The remaining time is rebuilt from hours, minutes and seconds alone, so days and
			// fractions fall away: 1 day 2:03:04.5 prints as 02:03:04.
			TimeSpan time = SingletonScript<WeaponAssembler>.Instance.item.time - now;
			time = new TimeSpan(time.Hours, time.Minutes, time.Seconds);
			deliveryTime.text = time.ToString();
		}

		if (specialItem != null) {
			TimeSpan time = specialItem.time - now;
			time = new TimeSpan(time.Hours, time.Minutes, time.Seconds);
			specialTime.text = time.ToString();
		}
	}

	//刷新
	public void Reset(WeaponInfo weaponInfo) {
		currentPart = string.Empty;
		items = ShooterData.Instance.GetWeaponInfos(weaponInfo);
		LoadAsync(() => {
			GotoWithoutDownload(GetIndex(weaponInfo));
		});
	}

	//异步加载
	public void LoadAsync(Action callback) {
		if (items != null) {
			if (gameObjects != null) {
				for (int i = 0; i < gameObjects.Length; i++) {
					Destroy(gameObjects[i]);
				}
			}
			// The array is sized before any load finishes, so a slot whose weapon failed to load
			// stays null; Goto and GotoWithoutDownload skip null slots.
			gameObjects = new GameObject[items.Count];
			// Countdown of pending loads, shared by all the closures below; when the list is empty
			// no load starts and the callback is never called.
			int totalCount = items.Count;

			for (int i = 0; i < items.Count; i++) {
				// Copies the loop variable so each closure writes to its own slot.
				int index = i;
				WeaponInfo weaponInfo = GetItem(index);

				AbsWeapon.CreateWeapon(weaponInfo.ID, (AbsWeapon weapon) => {
					if (weapon != null && weapon.gameObject != null) {
						GameObject go = weapon.gameObject;

						go.name = "Weapon";

						// Re-rigs the model: the Dummy_Rotate child is detached and made the
						// parent of the weapon, so the stored slot object is that pivot and
						// rotations turn the model around it.
						Transform trans = go.transform.Find("Dummy_Rotate");
						trans.parent = null;
						go.transform.parent = trans;

						go.SetLayerRecursively(LayerMask.NameToLayer("Weapon"));

						trans.transform.parent = transform;
						gameObjects[index] = trans.gameObject;
						// New rigs start hidden; the Goto methods show only the selected one.
						gameObjects[index].SetActiveRecursively(false);

					}

					totalCount--;

					if (totalCount == 0) {
						callback();
					}

				});
			}
		}
	}

	//修改显示信息
	public void UpdateInfo() {
		// This do-while(false) runs its body exactly once.
		do {

			// Arrow state: the first entry hides "last" and the final entry hides "next"; with a
			// single entry the first case wins, so only "next" shows.
			if (currentIndex == 0) {
				next.SetActiveRecursively(true);
				last.SetActiveRecursively(false);
			} else if (currentIndex == gameObjects.Length - 1) {
				next.SetActiveRecursively(false);
				last.SetActiveRecursively(true);
			} else {
				next.SetActiveRecursively(true);
				last.SetActiveRecursively(true);
			}

			// Only the highlight for the selected part is shown; dragging the model is off while a
			// part is selected.
			switch (currentPart) {
			case "PART_ATT":
				attCurrent.SetActiveRecursively(true);
				criCurrent.SetActiveRecursively(false);
				rldCurrent.SetActiveRecursively(false);
				accCurrent.SetActiveRecursively(false);
				drag3d.enabled = false;
				break;
			case "PART_CRI":
				attCurrent.SetActiveRecursively(false);
				criCurrent.SetActiveRecursively(true);
				rldCurrent.SetActiveRecursively(false);
				accCurrent.SetActiveRecursively(false);
				drag3d.enabled = false;
				break;
			case "PART_RLD":
				attCurrent.SetActiveRecursively(false);
				criCurrent.SetActiveRecursively(false);
				rldCurrent.SetActiveRecursively(true);
				accCurrent.SetActiveRecursively(false);
				drag3d.enabled = false;
				break;
			case "PART_ACC":
				attCurrent.SetActiveRecursively(false);
				criCurrent.SetActiveRecursively(false);
				rldCurrent.SetActiveRecursively(false);
				accCurrent.SetActiveRecursively(true);
				drag3d.enabled = false;
				break;
			default:
				attCurrent.SetActiveRecursively(false);
				criCurrent.SetActiveRecursively(false);
				rldCurrent.SetActiveRecursively(false);
				accCurrent.SetActiveRecursively(false);
				drag3d.enabled = true;
				break;
			}

			WeaponInfo weaponInfo = GetCurrent();
			if (weaponInfo != null) {
				name.text = weaponInfo.name;
				// Both arguments are currentPart, so the power preview appears whenever a selected
				// part can be upgraded.
				if (IsUpdatable(currentPart, currentPart, weaponInfo)) {
					// Adds one upgrade's gain, power_init * power_up_percent, truncated to int
					// after adding 0.01 to absorb float error; for example 100 * 0.1 prints "+10".
					power.text = weaponInfo.power + "+" + (int) (weaponInfo.power_init * weaponInfo.power_up_percent + 0.01f);
					power.color = nextColor;
				} else {
					power.text = Mathf.Min(weaponInfo.power, weaponInfo.powerMax).ToString();
					power.color = powerNormalColor;
				}

				powerMax.text = "/" + weaponInfo.powerMax;

				switch (weaponInfo.type) {
				case WeaponInfo.TYPE_MACHINEGUN:
					type.text = "Assault";
					NGUIRes.SetIcon(typeIcon, "UI/All0.gunstyle_01");
					break;
				case WeaponInfo.TYPE_SNIPER:
					type.text = "Sniper";
					NGUIRes.SetIcon(typeIcon, "UI/All0.gunstyle_02");
					break;
				}

				// At most one of these four is true, because only the row that matches currentPart
				// can preview its next level.
				bool attUpdatable = IsUpdatable(currentPart, "PART_ATT", weaponInfo);
				bool criUpdatable = IsUpdatable(currentPart, "PART_CRI", weaponInfo);
				bool rldUpdatable = IsUpdatable(currentPart, "PART_RLD", weaponInfo);
				bool accUpdatable = IsUpdatable(currentPart, "PART_ACC", weaponInfo);
				// Damage preview: the attack part uses dmgNext, while CRI, RLD or ACC add the step
				// in dmgExtraList from their level to the next, with indices clamped to the list.
				// With a length of 3 and criLevel 1 the step is list[2]-list[1]; at criLevel 2
				// both indices clamp to 2 and the step is 0.
				float dmgNext = attUpdatable ? weaponInfo.dmgNext : weaponInfo.dmg + 
						(criUpdatable ? weaponInfo.dmgExtraList[Mathf.Min(weaponInfo.dmgExtraList.Length - 1, Mathf.Max(0, weaponInfo.criLevel + 1))] - weaponInfo.dmgExtraList[Mathf.Min(weaponInfo.dmgExtraList.Length - 1, Mathf.Max(0, weaponInfo.criLevel))] : 0) + 
						(rldUpdatable ? weaponInfo.dmgExtraList[Mathf.Min(weaponInfo.dmgExtraList.Length - 1, Mathf.Max(0, weaponInfo.rldLevel + 1))] - weaponInfo.dmgExtraList[Mathf.Min(weaponInfo.dmgExtraList.Length - 1, Mathf.Max(0, weaponInfo.rldLevel))] : 0) + 
						(accUpdatable ? weaponInfo.dmgExtraList[Mathf.Min(weaponInfo.dmgExtraList.Length - 1, Mathf.Max(0, weaponInfo.accLevel + 1))] - weaponInfo.dmgExtraList[Mathf.Min(weaponInfo.dmgExtraList.Length - 1, Mathf.Max(0, weaponInfo.accLevel))] : 0);
				// The damage row previews when any part can be upgraded, since every part adds
				// damage.
				SetAttr(attUpdatable || criUpdatable || rldUpdatable || accUpdatable, weaponInfo.dmg, dmgNext, weaponInfo.dmgMax, GameContext.Instance.weapon_att_max, attView);
				SetAttr(criUpdatable, (int) weaponInfo.cri, (int) weaponInfo.criNext, (int) weaponInfo.criMax, GameContext.Instance.weapon_cri_max, criView);
				// RLD is shown as 100 divided by the reload value, with 0 or less treated as 1:
				// rld 0.5 displays 200 and rld 0 displays 100.
				SetAttr(rldUpdatable, (int) (100 / (weaponInfo.rld > 0 ? weaponInfo.rld : 1)), (int) (100 / (weaponInfo.rldNext > 0 ? weaponInfo.rldNext : 1)), (int) (100 / (weaponInfo.rldMax > 0 ? weaponInfo.rldMax : 1)), GameContext.Instance.weapon_rld_max, rldView);
				SetAttr(accUpdatable, weaponInfo.acc, weaponInfo.accNext, weaponInfo.accMax, GameContext.Instance.weapon_acc_max, accView);

				// Action panel: the branches are checked in order and the first match wins. An
				// in-progress upgrade of this weapon and part comes first, then an available
				// level-up, owned, maxed part, owned whole view, special sale, and buy last.
				if (SingletonScript<WeaponAssembler>.Instance.IsUpdating(weaponInfo) && SingletonScript<WeaponAssembler>.Instance.IsUpdating(currentPart)) {
					levelUpGo.SetActiveRecursively(false);
					deliveryGo.SetActiveRecursively(true);
					buyGo.SetActiveRecursively(false);
					ownedGo.SetActiveRecursively(false);
					specialSaleGo.SetActiveRecursively(false);
					maxGo.SetActiveRecursively(false);
				} else if (!string.IsNullOrEmpty(currentPart) && weaponInfo.IsUpdatable(currentPart)) {
					levelUpGo.SetActiveRecursively(true);
					deliveryGo.SetActiveRecursively(false);
					buyGo.SetActiveRecursively(false);
					ownedGo.SetActiveRecursively(false);
					specialSaleGo.SetActiveRecursively(false);
					maxGo.SetActiveRecursively(false);
					// Level-up panel: the icon and held count of the upgrade currency against its
					// price, plus the cost in the optional second currency.
					NGUIRes.SetIcon(levelUpIcon, ShooterData.Instance.GetItemInfo(weaponInfo.GetUpPriceType(currentPart)).icon);
					levelUpLabel.text = ShooterData.Instance.GetItemInfo(weaponInfo.GetUpPriceType(currentPart)).count + "/" + weaponInfo.GetUpPrice(currentPart);
					NGUIRes.SetIcon(levelUpOptionIcon, ShooterData.Instance.GetItemInfo(weaponInfo.GetUpOptionPriceType(currentPart)).icon);
					levelUpOptionLabel.text = weaponInfo.GetUpOptionPrice(currentPart).ToString();
				} else if (weaponInfo.isOwned && weaponInfo.IsUpdatable(currentPart)) {
					levelUpGo.SetActiveRecursively(false);
					deliveryGo.SetActiveRecursively(false);
					buyGo.SetActiveRecursively(false);
					ownedGo.SetActiveRecursively(true);
					specialSaleGo.SetActiveRecursively(false);
					maxGo.SetActiveRecursively(false);
				} else if (weaponInfo.isOwned && !string.IsNullOrEmpty(currentPart) && !weaponInfo.IsUpdatable(currentPart)) {
					levelUpGo.SetActiveRecursively(false);
					deliveryGo.SetActiveRecursively(false);
					buyGo.SetActiveRecursively(false);
					ownedGo.SetActiveRecursively(false);
					specialSaleGo.SetActiveRecursively(false);
					maxGo.SetActiveRecursively(true);
				} else if (weaponInfo.isOwned && string.IsNullOrEmpty(currentPart) && !weaponInfo.IsUpdatable(currentPart)) {
					levelUpGo.SetActiveRecursively(false);
					deliveryGo.SetActiveRecursively(false);
					buyGo.SetActiveRecursively(false);
					ownedGo.SetActiveRecursively(true);
					specialSaleGo.SetActiveRecursively(false);
					maxGo.SetActiveRecursively(false);
				} else if (weaponInfo.isSpecialSale) {
					equip.enabled = false;
					equipBtn.gameObject.SetActiveRecursively(false);
					equiped.enabled = false;
					equipedBtn.gameObject.SetActiveRecursively(false);
					levelUpGo.SetActiveRecursively(false);
					deliveryGo.SetActiveRecursively(false);
					buyGo.SetActiveRecursively(false);
					ownedGo.SetActiveRecursively(false);
					specialSaleGo.SetActiveRecursively(true);
					maxGo.SetActiveRecursively(false);
					NGUIRes.SetIcon(specialIcon, ShooterData.Instance.GetItemInfo(weaponInfo.special_price_tye).icon);
					specialBefore.text = ShooterData.Instance.GetItemInfo(weaponInfo.ID).price_count.ToString();
					specialAfter.text = weaponInfo.special_price.ToString();
					// Listeners are cleared before adding, so repeated UpdateInfo calls leave
					// exactly one click handler.
					specialBtn.ClearListener();
					specialBtn.obj = weaponInfo;
					specialBtn.onClick += OnSpecialClick;
					specialItem = SingletonScript<BgTimer>.Instance.GetItem("WEAPON_SPECIAL" + weaponInfo.ID);
				} else {
					levelUpGo.SetActiveRecursively(false);
					deliveryGo.SetActiveRecursively(false);
					buyGo.SetActiveRecursively(true);
					ownedGo.SetActiveRecursively(false);
					specialSaleGo.SetActiveRecursively(false);
					maxGo.SetActiveRecursively(false);

					buyBtn.ClearListener();
					buyBtn.obj = weaponInfo;
					buyBtn.onClick += OnBuyClick;
				}

				// Price labels are filled every time, even when their panels are hidden.
				NGUIRes.SetIcon(buyIcon, ShooterData.Instance.GetCostItemInfo(weaponInfo.ID).icon);
				buyLabel.text = ShooterData.Instance.GetItemInfo(weaponInfo.ID).price_count.ToString();
				NGUIRes.SetIcon(lockBuyIcon, ShooterData.Instance.GetCostItemInfo(weaponInfo.ID).icon);
				lockBuyLabel.text = ShooterData.Instance.GetItemInfo(weaponInfo.ID).price_count.ToString();

				// Lock widgets start off and are turned back on only in the still-locked branch
				// below.
				lockedGo.SetActiveRecursively(false);
				unlockGo.SetActiveRecursively(false);
				lockedLabel.enabled = false;

				// Equip state: equipped shows the equipped badge, owned shows the equip button,
				// and an unowned weapon that is level-unlocked or limit_unlocked shows buy.
				// Otherwise it stays locked with the unlock buttons; the upgradable dots appear
				// only for owned weapons.
				if (weaponInfo.isEquiped) {
					equip.enabled = false;
					equipBtn.gameObject.SetActiveRecursively(false);
					equiped.enabled = true;
					equipedBtn.gameObject.SetActiveRecursively(true);
					attView.upgradable.enabled = weaponInfo.IsUpdatable("PART_ATT");
					criView.upgradable.enabled = weaponInfo.IsUpdatable("PART_CRI");
					rldView.upgradable.enabled = weaponInfo.IsUpdatable("PART_RLD");
					accView.upgradable.enabled = weaponInfo.IsUpdatable("PART_ACC");
				} else if (weaponInfo.isOwned) {
					equip.enabled = true;
					equipBtn.gameObject.SetActiveRecursively(true);
					equiped.enabled = false;
					equipedBtn.gameObject.SetActiveRecursively(false);
					equipBtn.ClearListener();
					equipBtn.obj = weaponInfo;
					equipBtn.onClick += OnEquipClick;
					attView.upgradable.enabled = weaponInfo.IsUpdatable("PART_ATT");
					criView.upgradable.enabled = weaponInfo.IsUpdatable("PART_CRI");
					rldView.upgradable.enabled = weaponInfo.IsUpdatable("PART_RLD");
					accView.upgradable.enabled = weaponInfo.IsUpdatable("PART_ACC");
				} else if (weaponInfo.limit_unlocked || weaponInfo.limit_level <= GameContext.Instance.player_level) {
					if (!weaponInfo.isSpecialSale) {
						equip.enabled = false;
						equipBtn.gameObject.SetActiveRecursively(false);
						equiped.enabled = false;
						equipedBtn.gameObject.SetActiveRecursively(false);
						buyGo.SetActiveRecursively(true);
						attView.upgradable.enabled = false;
						criView.upgradable.enabled = false;
						rldView.upgradable.enabled = false;
						accView.upgradable.enabled = false;
					}
				} else if (!weaponInfo.isSpecialSale) {
					lockedGo.SetActiveRecursively(true);
					unlockGo.SetActiveRecursively(true);
					lockedLabel.enabled = true;
					lockedLabel.text = "Lv." + weaponInfo.limit_level;
					unlockBtn.ClearListener();
					unlockBtn.obj = weaponInfo;
					unlockBtn.onClick += OnUnlockClick;
					unlockBtn2.ClearListener();
					unlockBtn2.obj = weaponInfo;
					unlockBtn2.onClick += OnUnlockClick;
					equip.enabled = false;
					equipBtn.gameObject.SetActiveRecursively(false);
					equiped.enabled = false;
					equipedBtn.gameObject.SetActiveRecursively(false);
					buyGo.SetActiveRecursively(false);
					attView.upgradable.enabled = false;
					criView.upgradable.enabled = false;
					rldView.upgradable.enabled = false;
					accView.upgradable.enabled = false;
				}

				// Part counter: shows how many of the item named by the weapon's price field are
				// held, against the required price_count.
				if (weaponInfo.IsShowPart()) {
					partLabel.enabled = true;
					partIcon.enabled = true;
					ItemInfo priceItemInfo = ShooterData.Instance.GetItemInfo(weaponInfo.ID);
					ItemInfo itemInfo = ShooterData.Instance.GetItemInfo(priceItemInfo.price);
					partLabel.text = itemInfo.count + "/" + priceItemInfo.price_count;
					NGUIRes.SetIcon(partIcon, itemInfo.icon);
				} else {
					partLabel.enabled = false;
					partIcon.enabled = false;
				}

				// The download bar is shown only while a downloader exists for this weapon.
				downloader = DownloadManager.Instance.GetDownloader(weaponInfo.ID);
				if (downloader != null) {
					downloadProgressGo.SetActiveRecursively(true);
				} else {
					downloadProgressGo.SetActiveRecursively(false);
				}
			}

		} while (false);
	}

	/// <summary>
	/// Equips into slot 1 when the weapon has the same type as the current slot-1 weapon, otherwise
	/// into slot 2, then redraws.
	/// </summary>
	public void OnEquipClick(GameObject go, object obj) {
		if (obj != null) {
			WeaponInfo item = (WeaponInfo) obj;
			WeaponInfo weapon1 = ShooterData.Instance.GetWeaponInfo(GameContext.Instance.player_weapon1);
			if (item.type == weapon1.type) {
				GameContext.Instance.player_weapon1 = item.ID;
			} else {
				GameContext.Instance.player_weapon2 = item.ID;
			}
			UpdateInfo();
		}
	}

	public void OnBuyClick(GameObject go, object obj) {
		if (obj != null) {
			WeaponInfo weaponInfo = (WeaponInfo) obj;
			// The purchase callback gives the same slot logic as equip, sets the upgrade tutorial
			// flag, plays a sound and logs the purchase.
			ShooterData.Instance.BuyItemInfo(weaponInfo.ID, 1, (ItemInfo itemInfo) => {
				// 武器购买
				GameContext.Instance.tutorials_upgrade = true;
				WeaponInfo weapon1 = ShooterData.Instance.GetWeaponInfo(GameContext.Instance.player_weapon1);
				if (weaponInfo.type == weapon1.type) {
					GameContext.Instance.player_weapon1 = weaponInfo.ID;
				} else {
					GameContext.Instance.player_weapon2 = weaponInfo.ID;
				}

				SingletonScript<ShooterSoundManager>.Instance.PlayEffect("fx_levelup");
                Singleton<FlurryLogger>.Instance.Weapon_Purchase(weaponInfo.ID,GameContext.Instance.st_install_day,GameContext.Instance.st_mission_max,itemInfo.ID);
			});
			// Redraws after 0.2 seconds whether the purchase finished or not, and again in the
			// callback if it did.
			SingletonScript<Handler>.Instance.HandleDelay ((Handler.Message _) => {
				UpdateInfo ();
			}, 0.2f);
		}
	}

	public void OnSpecialClick(GameObject go, object obj) {
		if (obj != null) {
			WeaponInfo weaponInfo = (WeaponInfo) obj;
			if (weaponInfo.isSpecialSale) {
				ShooterData.Instance.BuySpecial(weaponInfo, (WeaponInfo itemInfo) => {
					// 武器购买
					GameContext.Instance.tutorials_upgrade = true;
					WeaponInfo weapon1 = ShooterData.Instance.GetWeaponInfo(GameContext.Instance.player_weapon1);
					if (weaponInfo.type == weapon1.type) {
						GameContext.Instance.player_weapon1 = weaponInfo.ID;
					} else {
						GameContext.Instance.player_weapon2 = weaponInfo.ID;
					}

					// The remaining sale time is read before RemoveSpecialSale, so the logged
					// hours reflect the time at purchase.
					var specialSaleAdapter = GameObjectPool.Instance.FindComponent<SpecialSaleAdapter>("SpecialSaleAdapter");
					var time = specialSaleAdapter.item.time - DateTime.UtcNow;
					SingletonScript<WeaponAssembler>.Instance.RemoveSpecialSale(specialSaleAdapter.item);
					UpdateInfo();
                    Singleton<FlurryLogger>.Instance.LimitedOffer_Purchase(weapon1.special_price, time.Hours, weapon1.ID);
				});
			}
			SingletonScript<Handler>.Instance.HandleDelay ((Handler.Message _) => {
				UpdateInfo ();
			}, 0.2f);
		}
	}

	/// <summary>
	/// Opens the early-unlock dialog showing the required level and the currency cost. Confirming
	/// calls UnlockWeaponInfo, which on success equips by type and closes the dialog; cancel only
	/// closes it.
	/// </summary>
	public void OnUnlockClick(GameObject go, object obj) {
		if (obj != null) {
			WeaponInfo weaponInfo = (WeaponInfo) obj;
			ItemInfo itemInfo = ShooterData.Instance.GetItemInfo(weaponInfo.limit_price_type);
			SingletonScript<ShooterUIManager>.Instance.Next("STATE_UNLOCK", new TipsDialog.Message("",
				"EARLY UNLOCK",
				string.Format("Unlock at player [00ff00]LEVEL {0}[-], or get it immediately with {1}[00ff00]{2}[-].", weaponInfo.limit_level, ShooterData.Instance.GetEmotionStr(itemInfo.icon), weaponInfo.limit_price_count),
				weaponInfo.limit_price_count.ToString(),
				itemInfo.icon,
				() => {
					ShooterData.Instance.UnlockWeaponInfo(weaponInfo, (ItemInfo itemInfo2) => {
						// 解锁
						SingletonScript<ShooterSoundManager>.Instance.PlayEffect("fx_unlock");
						WeaponInfo weapon1 = ShooterData.Instance.GetWeaponInfo(GameContext.Instance.player_weapon1);
						if (weaponInfo.type == weapon1.type) {
							GameContext.Instance.player_weapon1 = weaponInfo.ID;
						} else {
							GameContext.Instance.player_weapon2 = weaponInfo.ID;
						}
						SingletonScript<ShooterUIManager>.Instance.Last();
					});
				// Runs right after the unlock request is made, not inside its success callback.
				UpdateInfo();
			},
			() => {
				SingletonScript<ShooterUIManager>.Instance.Last();
			}, false));
		}
	}

	/// <summary>
	/// Wraps one lap in either direction: with 5 items, index 5 maps to 0 and -1 maps to 4. Any
	/// index that is still out of range returns null.
	/// </summary>
	public WeaponInfo GetItem(int index) {
		if (items == null) {
			return null;
		}

		if (index >= items.Count) {
			index -= items.Count;
		} else if (index < 0) {
			index += items.Count;
		}

		index = Math.Max(0, Math.Min(items.Count, index));

		return items != null && items.Count > index && index >= 0 ? items[index] : null;
	}

	public WeaponInfo GetCurrent() {
		return GetItem(currentIndex);
	}

	/// <summary>
	/// Returns -1 when the list is null or the weapon is not in it.
	/// </summary>
	public int GetIndex(WeaponInfo weaponInfo) {
		return items != null ? items.IndexOf(weaponInfo) : -1;
	}

	/// <summary>
	/// Selected weapon, set by both Goto methods and read by the download handlers and
	/// UpdateProgress.
	/// </summary>
	public WeaponInfo weaponInfo;

	/// <summary>
	/// Synchronous version of the rig set-up in LoadAsync: Dummy_Rotate becomes the pivot under
	/// this list, and the pivot is returned.
	/// </summary>
	public override GameObject Load(WeaponInfo t) {
		// 未考虑资源回收和可视区域加载
		GameObject go = AbsWeapon.CreateWeapon(t.ID).gameObject;
		go.name = "Weapon";

		Transform trans = go.transform.Find("Dummy_Rotate");
		trans.parent = null;
		go.transform.parent = trans;

		go.SetLayerRecursively(LayerMask.NameToLayer("Weapon"));

		trans.transform.parent = transform;

		return trans.gameObject;
	}

	/// <summary>
	/// Wraps the index, clears the selected part on a real change, shows only the chosen rig and
	/// moves goCamera to its Camera_All anchor.
	/// </summary>
	public override void Goto(int index) {
		index = CalcIndex(index);

		if (currentIndex != index) {
			currentPart = string.Empty;
		}

		currentIndex = index;

		for (int i = 0; i < gameObjects.Length; i++) {
			GameObject go = gameObjects[i];
			if (go == null) {
				continue;
			}
			if (i == currentIndex) {
				go.SetActiveRecursively(true);

				Transform trans = go.transform.Find("Weapon/Camera_All");
				goCamera.transform.position = trans.position;
				goCamera.transform.rotation = trans.rotation;

				// 设置默认朝向
                GameObjectPool.Instance.FindComponent<NGUIDrag3D>("weapon_render").target = go.transform;

			} else {
				go.SetActiveRecursively(false);
			}
		}
		
		weaponInfo = GetItem(index);
		// While the weapon screen is active, its state message is replaced so the selected weapon
		// is remembered.
		if ("STATE_WEAPON".Equals(SingletonScript<ShooterUIManager>.Instance.currentStateName)) {
			((WeaponState) SingletonScript<ShooterUIManager>.Instance.currentState).msgs = new System.Object[] { weaponInfo };
		}

		// 下载
		if (SysInfoManager.IsSysLevelHigh && !string.IsNullOrEmpty(weaponInfo.download_url) && !DownloadManager.Exists(weaponInfo.download_url)) {
			Singleton<DownloadManager>.Instance.Download(weaponInfo.ID, (Environment.GetEnvironmentVariable("SHOOTER_DOWNLOADS") ?? "http://cdn.example/EliteKiller/V1/") + weaponInfo.download_url);
			Reset(weaponInfo);
		}

		UpdateInfo();

		// Each selection tells the tutorial manager to start its upgrade step.
		GameObjectPool.Instance.FindComponent<MainMenuTutorialManager>("MainMenuTutorialManager").StartUpgrade();
	}

	/// <summary>
	/// Same selection as Goto, but without the state message or download; Reset uses it so a
	/// rebuild does not start another download.
	/// </summary>
	public void GotoWithoutDownload(int index) {
		index = CalcIndex(index);

		if (currentIndex != index) {
			currentPart = string.Empty;
		}

		currentIndex = index;

		for (int i = 0; i < gameObjects.Length; i++) {
			GameObject go = gameObjects[i];
			if (go == null) {
				continue;
			}
			if (i == currentIndex) {
				go.SetActiveRecursively(true);

				Transform trans = go.transform.Find("Weapon/Camera_All");
				goCamera.transform.position = trans.position;
				goCamera.transform.rotation = trans.rotation;

				// 设置默认朝向
                GameObjectPool.Instance.FindComponent<NGUIDrag3D>("weapon_render").target = go.transform;

			} else {
				go.SetActiveRecursively(false);
			}
		}

		weaponInfo = GetItem(index);
		UpdateInfo();
		
		GameObjectPool.Instance.FindComponent<MainMenuTutorialManager>("MainMenuTutorialManager").StartUpgrade();
	}

	/// <summary> 滑动到某个位置 </summary>
	public override void ScrollTo(int index) {
		Goto(index);
	}

	/// <summary> 滑动到某个位置 </summary>
	public override IEnumerator ScrollToC(int index) {
		IEnumerator coroutine = base.ScrollToC(index);
		while (coroutine.MoveNext()) {
			yield return coroutine.Current;
		}
		UpdateInfo();
	}

	/// <summary>
	/// Starts the layout animation and redraws the panel at once, without waiting for it.
	/// </summary>
	public virtual void Refresh() {
		StartCoroutine(RefreshC());
		UpdateInfo();
	}

	/// <summary>
	/// Public tuning fields; time is the length of the RefreshC animation in seconds.
	/// </summary>
	public Vector3 positionSpeed = Vector3.one;
	public Vector3 eulerSpeed = Vector3.one;

	public float time = 1;

	/// <summary>
	/// Helper reparented under the camera to measure the selected rig's offset in camera space.
	/// </summary>
	private GameObject tempGo;

	/// <summary>
	/// Over `time` seconds, lerps the row's anchor from the selected rig's current camera-local
	/// offset to positionOffset. Each rig is placed (i - currentIndex) gaps from the anchor along
	/// the camera's rotation, so the selected rig sits at the anchor.
	/// </summary>
	public virtual IEnumerator RefreshC() {
		if (tempGo == null) {
			tempGo = new GameObject("tempGo");
			tempGo.transform.parent = transform;
		}

		tempGo.transform.position = gameObjects[currentIndex].transform.position;
		tempGo.transform.parent = goCamera.transform;

		Vector3 oldPositionOffset = tempGo.transform.localPosition;
		Vector3 oldEulerOffset = tempGo.transform.localEulerAngles;
		
		float currentTime = 0;
		Vector3 currentOffset = Vector3.zero;
		// The loop runs while currentTime <= time, so the last frame can land slightly past the
		// end.
		while (currentTime <= time) {
			currentOffset = goCamera.transform.position + goCamera.transform.rotation * Vector3.Lerp(oldPositionOffset, positionOffset, currentTime / time);
			for (int i = 0; i < gameObjects.Length; i++) {
				GameObject go = gameObjects[i];
				go.transform.position = currentOffset + goCamera.transform.rotation * ((i - currentIndex) * gameObjectGap);
				go.transform.eulerAngles = goCamera.transform.eulerAngles + Vector3.Lerp(oldEulerOffset, oldEulerOffset, currentTime / time);
			}
			currentTime += Time.deltaTime;
			yield return null;
		}
		
		yield return null;
	}

	/// <summary>
	/// Fills one stat row. When updatable, the label reads value plus the gain in green and prg2
	/// shows the next value over max: 40 to 45 with a max of 100 gives "40+5" and a fill of 0.45,
	/// with prg1 at 0.4. The last previewed row is kept in the public fields below.
	/// </summary>
	private void SetAttr(bool updatable, float value, float valueNext, float valueMax, int max, AttrView attrView) {
		if (updatable) {
			currentValue = value;
			nextValue = "+" + (valueNext - value);
			attrView.valueLabel.text = value + nextValue;
			attrView.valueLabel.color = nextColor;
			attrView.prg2.fillAmount = valueNext * 1f / max;
			attrView.prg2.enabled = true;
			nextValueLabel = attrView.valueLabel;
		} else {
			attrView.valueLabel.text = value.ToString();
			attrView.valueLabel.color = normalColor;
			attrView.prg2.enabled = false;
		}

		attrView.valueMaxLabel.text = "/" + valueMax;
		attrView.upLabel.enabled = false;
		attrView.downLabel.enabled = false;
		attrView.upSprite.enabled = false;
		attrView.downSprite.enabled = false;
		attrView.prg1.fillAmount = value * 1f / max;
		attrView.prg3.enabled = false;
	}

	public float currentValue;
	public string nextValue;

	public UILabel nextValueLabel;

	/// <summary>
	/// Warm tone for the power label, given as RGB 246, 220 and 151 over 255.
	/// </summary>
	private static Color powerNormalColor = new Color(246f / 255f, 220f / 255f, 151f / 255f);
	private static Color normalColor = Color.white;
	private static Color nextColor = Color.green;

	/// <summary>
	/// True only when a part is selected, it equals the queried part, and the weapon reports that
	/// part as upgradable.
	/// </summary>
	private bool IsUpdatable(string currentPart, string part, WeaponInfo weaponInfo) {
		if (!string.IsNullOrEmpty(currentPart) && currentPart == part) {
			return weaponInfo != null ? weaponInfo.IsUpdatable(part) : false;
		}
		return false;
	}
}
