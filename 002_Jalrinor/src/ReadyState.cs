/*
 * Main UI state "STATE_READY" for the pre-mission panel. Its Reset may redirect at once to an
 * offer dialog. Reset first resets the panel adapters. For non-PvP missions it then takes one
 * path: a one-time lose guide after odd failure counts, else a special sale for the
 * GetTriedWeaponInfo weapon when it is not owned, else a tip for a new unlock that beats an
 * equipped weapon. Each path sets IsAvailable and calls ChangeState, and the dialog callbacks go
 * back through ShooterUIManager.Last or BackState. LastState falls back to STATE_LEVEL after a
 * loading state.
 */
using System.Collections;
using UnityEngine;
using Jalrinor.Excel;
using Jalrinor.UI;

public class ReadyState : AbsShooterMainCoroutineUIState
{
    public override void Reset(AbsUIState fromState, params object[] messages)
    {
        // CollectionCountReady is touched only on high system levels and while the "ShooterMain"
        // scene is loaded.
        if (SysInfoManager.IsSysLevelHigh && "ShooterMain".Equals(Application.loadedLevelName))
        {
            GameObjectPool.Instance.FindComponent<CollectionCount>("CollectionCountReady").Reset();
        }
        GameObject _UI = GameObjectPool.Instance.Find("_UI");

        // Every WeaponAdapter attached to the "_UI" object is reset, not just the first.
        WeaponAdapter[] adapters = _UI.GetComponents<WeaponAdapter>();
        for (int i = 0; i < adapters.Length; i++)
        {
            adapters[i].Reset();
        }

        GameObjectPool.Instance.FindComponent<ReadyAdapter>("_UI").Reset();
        PlayingSceneParam pParam = ShooterSceneParam.GetSceneParam<PlayingSceneParam>("ShooterPlaying");
        MainSceneParam sMain = ShooterSceneParam.GetSceneParam<MainSceneParam>("ShooterMain");

        // Looked up from the current mission ID. It is null-checked in the lose-guide condition
        // below.
        MissionInfo lastMission = ShooterData.Instance.GetLastMissionInfo(pParam.missionInfo.ID);
        // PvP missions skip all offers; only the tutorial check at the end runs for them.
        if (pParam.missionInfo.type != MissionInfo.TYPE_PVP)
        {
            // Only read by the else-if branch; the lose-guide branch ignores it.
            WeaponInfo LockedWeapon = ShooterData.Instance.GetTriedWeaponInfo(pParam.missionInfo);
            // The lose guide needs all of the following. It must not have been shown yet, og_win
            // must be false, and the saved UI state must be "STATE_READY". lastMission must exist
            // and not be "MissionInfo_01". tmp_failed must be odd. For example, tmp_failed 1 gives
            // (1-1)%2 = 0 and passes, 2 gives 1 and fails, and 3 passes again.
            if (!Jalrinor.Cs.Singleton<GameContext>.Instance.tmp_failed_showed && !Jalrinor.Cs.Singleton<GameContext>.Instance.og_win && sMain.uiStateName == "STATE_READY" && lastMission != null && !lastMission.ID.Equals("MissionInfo_01") && Jalrinor.Cs.Singleton<GameContext>.Instance.tmp_failed > 0 && (Jalrinor.Cs.Singleton<GameContext>.Instance.tmp_failed - 1) % 2 == 0)
            {
                // Set before any dialog opens, so later Resets skip this branch until
                // tmp_failed_showed is cleared elsewhere.
                Jalrinor.Cs.Singleton<GameContext>.Instance.tmp_failed_showed = true;
                // With probability 0.5 the weapon hints are tried first. If none of them applies,
                // or the roll fails, control falls through to the skill offer below.
                if (Random.value < 0.5f)
                {
                    WeaponInfo topWeaponInfo = ShooterData.Instance.GetNotOwnedWeapon();
                    WeaponInfo weapon1 = ShooterData.Instance.Weapon1();
                    WeaponInfo weapon2 = ShooterData.Instance.Weapon2();

                    // The unowned weapon qualifies only if it matches the type of weapon1 or
                    // weapon2 and its power_init beats that weapon's current power.
                    if ((topWeaponInfo != null) &&
                        ((topWeaponInfo.type == weapon1.type && topWeaponInfo.power_init > weapon1.power) ||
                        (topWeaponInfo.type == weapon2.type && topWeaponInfo.power_init > weapon2.power)))
                    {
                        IsAvailable = true;
                        ChangeState("STATE_LOSE_GUIDE1", new TipsDialog.Message(topWeaponInfo.icon_id, "Try Advanced Weapons", "Failed? Never mind!\nAdvanced weapons sale in shop!", "OK", string.Empty, () =>
                        {
                            Jalrinor.Cs.SingletonScript<ShooterUIManager>.Instance.Last();
                            // Last runs first to close the dialog, then the weapon screen opens
                            // with this WeaponInfo as its message.
                            ChangeState("STATE_WEAPON", topWeaponInfo);
                        },
                        () =>
                        {
                            Jalrinor.Cs.SingletonScript<ShooterUIManager>.Instance.Last();
                        },false));
                        // This return, and the two below, also skip the tutorial arrow block at
                        // the end of Reset.
                        return;
                    }
                    // Reached when no better unowned weapon applies. weapon1 is offered for
                    // upgrade before weapon2.
                    if (weapon1.IsUpdatable())
                    {
                        IsAvailable = true;
                        ChangeState("STATE_LOSE_GUIDE1", new TipsDialog.Message(weapon1.icon_id, "Immediately Upgrade", "Failed? Never mind!\nTry upgrade your weapons!", "OK", string.Empty, () =>
                        {
                            Jalrinor.Cs.SingletonScript<ShooterUIManager>.Instance.Last();
                            ChangeState("STATE_WEAPON", weapon1);
                        },
                        () =>
                        {
                            Jalrinor.Cs.SingletonScript<ShooterUIManager>.Instance.Last();
                        },false));
                        return;
                    }
                    if (weapon2.IsUpdatable())
                    {
                        IsAvailable = true;
                        ChangeState("STATE_LOSE_GUIDE1", new TipsDialog.Message(weapon2.icon_id, "Immediately Upgrade", "Failed? Never mind!\nTry upgrade your weapons!", "OK", string.Empty, () =>
                        {
                            Jalrinor.Cs.SingletonScript<ShooterUIManager>.Instance.Last();
                            ChangeState("STATE_WEAPON", weapon2);
                        },
                        () =>
                        {
                            Jalrinor.Cs.SingletonScript<ShooterUIManager>.Instance.Last();
                        },false));
                        return;
                    }
                }

                // Skill offer: a random skill in a bundle of 1 to 3, priced through its item info
                // and cost item.
                SkillInfo skillInfo = ShooterData.Instance.RandomBuySkill();
                // The int overload excludes the upper bound, so count is 1, 2 or 3.
                int count = Random.Range(1, 4);
                ItemInfo skillItemInfo = ShooterData.Instance.GetItemInfo(skillInfo.ID);
                ItemInfo costItemInfo = ShooterData.Instance.GetCostItemInfo(skillInfo.ID);

                IsAvailable = true;

                // The count label is set before the state change, so the dialog opens already
                // showing e.g. "X2".
                GameObjectPool.Instance.FindComponent<UILabel>("loseguide_dialog_txt03").text = "X" + count;
                // The message uses only the first word of the skill name. The price text is count
                // times price_count, e.g. 2 * 50 shows "100".
                ChangeState("STATE_LOSE_GUIDE", new TipsDialog.Message(skillInfo.icon, "Emergency Support", string.Format("Failed? Never mind!\nTry to use {0} take revenge!", skillInfo.name.Split(' ')[0]), string.Empty + (count * skillItemInfo.price_count), costItemInfo.icon, () =>
                {
                    // Purchase goes through BuyItemInfo. Only its success callback adds count to
                    // st_support_purchased and closes the dialog, and null is passed for the other
                    // callback.
                    ShooterData.Instance.BuyItemInfo(skillItemInfo, count, info =>
                    {
                        Jalrinor.Cs.Singleton<GameContext>.Instance.st_support_purchased += count;
                        Jalrinor.Cs.SingletonScript<ShooterUIManager>.Instance.Last();
                    }, null);
                },
                () =>
                {
                    Jalrinor.Cs.SingletonScript<ShooterUIManager>.Instance.Last();
                },false));
            }
            else if (LockedWeapon != null && !LockedWeapon.isOwned)
            {
                IsAvailable = true;
                // The sale item is created and assigned to the adapter before the state change, so
                // STATE_SPECIALSALE opens with it in place.
                GameObjectPool.Instance.FindComponent<SpecialSaleAdapter>("SpecialSaleAdapter").item = Jalrinor.Cs.SingletonScript<WeaponAssembler>.Instance.AddSpecialSale(LockedWeapon);
                ChangeState("STATE_SPECIALSALE", LockedWeapon);
            }
            else
            {
                // Tip path: nothing happens when there is no new unlock, or when it beats neither
                // equipped weapon.
                WeaponInfo weaponInfo = ShooterData.Instance.GetNewUnlock();

                WeaponInfo weapon1 = ShooterData.Instance.Weapon1();
                WeaponInfo weapon2 = ShooterData.Instance.Weapon2();

                if (weaponInfo != null)
                {
                    // Same comparison as the lose-guide weapon check: same type as an equipped
                    // weapon and higher power_init.
                    if ((weaponInfo.type == weapon1.type && weaponInfo.power_init > weapon1.power) ||
                        (weaponInfo.type == weapon2.type && weaponInfo.power_init > weapon2.power))
                    {
                        IsAvailable = true;
                        // The flags are changed and written back with Update before the tip opens,
                        // whichever button is pressed.
                        weaponInfo.isNewUnlock = false;
                        weaponInfo.limit_unlocked = true;
                        ShooterData.Instance.Update(weaponInfo);
                        ChangeState("STATE_TIPS", new TipsDialog.Message(string.Empty, "UNLOCK NEW WEAPON", "New Arrival!", "CHECK", weaponInfo.icon_id, () =>
                        {
                            BackState();//一定要先退出ReadyState
                            ChangeState("STATE_WEAPON", weaponInfo);
                        },
                        () =>
                        {
                            // Closing the tip just leaves this state, without opening the weapon
                            // screen.
                            BackState();
                        },false));
                    }
                }
            }
        }
        // The arrow is shown once: tutorials_start is set before showing it, so later Resets skip
        // this block.
        if (Jalrinor.Cs.Singleton<GameContext>.Instance.tutorials_mission && !Jalrinor.Cs.Singleton<GameContext>.Instance.tutorials_start)
        {
            Jalrinor.Cs.Singleton<GameContext>.Instance.tutorials_start = true;
            Jalrinor.Cs.SingletonScript<UIGuider>.Instance.ShowArrowDuplicate("ready_01_start01", UIGuider.ArrowDirection.TopLeft);
        }
    }

    /// <summary>
    /// Suppress resets the ready adapter and, under the same system-level and scene check as Reset,
    /// the collection count, both before the base coroutine runs.
    /// </summary>
    public override IEnumerator Suppress(AbsUIState state, params object[] messages)
    {
        GameObjectPool.Instance.FindComponent<ReadyAdapter>("_UI").Reset();
        if (SysInfoManager.IsSysLevelHigh && "ShooterMain".Equals(Application.loadedLevelName))
        {
            GameObjectPool.Instance.FindComponent<CollectionCount>("CollectionCountReady").Reset();
        }

        IEnumerator coroutine = base.Suppress(state, messages);
        while (coroutine.MoveNext())
        {
            yield return coroutine.Current;
        }
    }

    public override string Key()
    {
        return "STATE_READY";
    }

    public override string GoName()
    {
        return "ready_01panel";
    }

    /// <summary>
    /// Falls back to STATE_LEVEL when there is no previous state or it is one of the two loading
    /// states.
    /// </summary>
    public override AbsUIState LastState
    {
        get
        {
            if (lastState == null || lastState.Key() == "STATE_LOADING" || lastState.Key() == "STATE_LOADING_MISSION")
            {
                // Key() returns "STATE_READY" for this class, so the STATE_LEVEL fallback is taken
                // whenever the outer check holds.
                if (Key() != "STATE_MAIN")
                {
                    return Jalrinor.Cs.SingletonScript<ShooterUIManager>.Instance.Get("STATE_LEVEL");
                }
            }
            return base.LastState;
        }
    }
}
