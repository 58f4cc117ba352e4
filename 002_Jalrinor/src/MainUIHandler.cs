/*
 * Routes clicks from the main menu, PVP, weapon, shop and settings screens to UI state changes and
 * game actions, choosing the action by the clicked object's name. OnHandleAction throttles clicks.
 * It then calls ChangeState or BackState on the base handler, submits UI tasks, or starts server
 * requests through STATE_NET with a callback that moves on to STATE_PVP. From Awake until
 * OnDestroy, OnItemInfoEvent listens for not-enough-item events and sends the player to the
 * matching top-up state; the rename dialog posts such an event itself when item01 is short.
 * CheckReward is shared by the PVP login and refresh paths to show and collect weekly prizes.
 */
using System;
using System.Linq;
using Jalrinor.Cs;
using Jalrinor.Events;
using Jalrinor.Excel;
using Jalrinor.UI;
using com.veltevia.gameserver.shooter;
using UnityEngine;

public class MainUIHandler : ShooterUIHandler
{
    /// <summary>
    /// When false, OnHandleAction drops every click before the throttle is checked, so lastAction
    /// is left untouched.
    /// </summary>
    public bool canClick = true;

    /// <summary>
    /// Time.realtimeSinceStartup of the last accepted click; rejected clicks don't move it, so the
    /// 0.5 s window always counts from the last click that was handled.
    /// </summary>
    private float lastAction = 0f;

    public override void Awake()
    {
        base.Awake();

        // Paired with the Unregister in OnDestroy, so the subscription lasts only as long as this
        // object.
        EventManager.Instance.Register<ShooterData.ItemInfoEvent>(OnItemInfoEvent);
    }

    private void OnDestroy()
    {
        EventManager.Instance.Unregister<ShooterData.ItemInfoEvent>(OnItemInfoEvent);
    }

    private void OnItemInfoEvent(ShooterData.ItemInfoEvent itemInfoEvent)
    {
        try
        {
            // Only NotEnough events are acted on; any other type falls through with no effect.
            switch (itemInfoEvent.type)
            {
                case ShooterData.ItemInfoEvent.Type.NotEnough:
                    // price names the item that was lacking (the rename dialog below sets it to
                    // item01); item03 is matched only so that nothing happens for it in this
                    // switch.
                    switch (itemInfoEvent.itemInfo.price)
                    {
                        case "item01":
                            ChangeState("STATE_CASH");
                            break;
                        case "item02":
                            ChangeState("STATE_GOLD");
                            break;
                        case "item03":
                            break;
                    }
                    // These checks run after the switch, whatever it did. Contains is a substring
                    // test on the comma-joined list, so a price of Fragment1 matches; a null price
                    // makes Contains throw, and the catch below logs it.
                    if ("Fragment1,Fragment2".Contains(itemInfoEvent.itemInfo.price))
                    {
                        ChangeState("STATE_SLYDER");
                    }
                    else if ("Fragment3,Fragment4,Fragment5,Fragment6".Contains(itemInfoEvent.itemInfo.price))
                    {
                        SingletonScript<UIToaster>.Instance.Toast("More details in PVP Shop");
                    }
                    else if (!String.IsNullOrEmpty(itemInfoEvent.itemInfo.ID) && itemInfoEvent.itemInfo.ID.Contains("part_frag"))
                    {
                        ChangeState("STATE_PARTFRAG");
                    }
                    break;
            }
        }
        catch (Exception ex)
        {
            // Any failure while routing the event is logged here, so the exception does not leave
            // this method.
            Dev.Log.E(ex);
        }
    }

    /// <summary>
    /// Returns false on every path, because ret is never assigned, so all the work is done through
    /// side effects. Clicks are dropped when canClick is false or when less than 0.5 s of real time
    /// has passed since the last accepted click. For example, after a click accepted at 10.0, a
    /// click at 10.3 is dropped and a click at 10.6 is accepted.
    /// </summary>
    public override bool OnHandleAction(UIAction uiAction, string actionValue, UIEvent uiEvent)
    {
        if (!canClick)
        {
            return false;
        }
        if ((Time.realtimeSinceStartup - lastAction) < 0.5f)
        {
            return false;
        }
        // Stamped before the switch, so a click counts toward the throttle even if its branch
        // throws.
        lastAction = Time.realtimeSinceStartup;

        bool ret = false;

        try
        {
            // Dispatch is by the clicked widget's GameObject name, so renaming a widget in a scene
            // detaches it from its case here.
            switch (uiEvent.gameObject.name)
            {
                case "mainmenu_01_mission01":
                    ChangeState("STATE_LEVEL");
                    break;
                case "mainmenu_01_btn01":
                    ChangeState("STATE_SETTING");
                    break;
                case "mainmenu_01_btn04":
                    Platform.MoreGames();
                    GameContext.Instance.setting_moregames = false;
                    break;
                case "mainmenu_01_btn06":
                    // PVP button: with no stored player_name the player must pick a name first,
                    // which needs the network; otherwise AddOrUpdateUser is called with null
                    // instead of a name.
                    if (String.IsNullOrEmpty(GameContext.Instance.player_name))
                    {
                        if (Platform.IsNetworkOk())
                        {
                            // The label is looked up now, before the dialog opens, and captured by
                            // the confirm callback.
                            UILabel nameText = GameObjectPool.Instance.FindComponent<UILabel>("pvp_name_txt104");

                            // The first callback runs on confirm and the second on cancel; cancel
                            // only leaves the name-input state.
                            ChangeState("STATE_NAME_INPUT", new TipsDialog.Message("", "", "", "", () =>
                            {
                                // An empty label keeps the dialog open with a toast; a non-empty
                                // one is saved as player_name before the request is made.
                                if (nameText != null && String.IsNullOrEmpty(nameText.text))
                                {
                                    SingletonScript<UIToaster>.Instance.Toast("Name can not be null!");
                                }
                                else
                                {
                                    GameContext.Instance.player_name = nameText.text;

                                    // Leaves the name-input state before the network state is
                                    // entered.
                                    BackState();

                                    Action<ShooterResponse> loginSucceed = delegate(ShooterResponse response)
                                    {
                                        ChangeState("STATE_PVP");

                                        // First-entry analytics are sent only while st_pvp_play is
                                        // below 1.
                                        if (GameContext.Instance.st_pvp_play < 1)
                                            FlurryLogger.Instance.Pvp_First_Entry(GameContext.Instance.st_mission_max, GameContext.Instance.st_install_day);
                                    };
                                    // STATE_NET runs the AddOrUpdateUser request and passes its
                                    // response to loginSucceed; unlike the returning-player path,
                                    // this path does not call CheckReward.
                                    ChangeState("STATE_NET", ShooterClientPool.Instance.AddOrUpdateUser(nameText.text), loginSucceed);
                                    FlurryLogger.Instance.First_Entry_PVP(GameContext.Instance.st_mission_max, GameContext.Instance.st_install_day);
                                }
                            }, () =>
                            {
                                BackState();
                            },true));
                        }
                        else
                        {
                            SingletonScript<UIToaster>.Instance.Toast("Check your network");
                        }
                    }
                    else
                    {
                        Action<ShooterResponse> loginSucceed = delegate(ShooterResponse response)
                        {
                            ChangeState("STATE_PVP");
                            CheckReward(response);
                        };
                        // Returning player: once the request succeeds, STATE_PVP opens and
                        // CheckReward shows any weekly prize carried by the response.
                        ChangeState("STATE_NET", ShooterClientPool.Instance.AddOrUpdateUser(null), loginSucceed);
                    }
                    // Logged on every press, including when the network check fails and only a
                    // toast is shown.
                    FlurryLogger.Instance.PVP_Pressed();
                    break;
                case "pvp_name_inputframe01":
                    // Tapping the input frame hands the pvp_name_txt104 label to a NameInputTask.
                    Submit(new NameInputTask("pvp_name_txt104"));
                    break;
                case "pvp_pvprefreshButton":
                    Action<ShooterResponse> loginSucceed1 = delegate(ShooterResponse response)
                    {
                        ChangeState("STATE_PVP");
                        CheckReward(response);
                    };
                    // Refresh follows the same flow as login: RefreshUser runs under STATE_NET,
                    // then STATE_PVP opens and CheckReward runs on the response.
                    ChangeState("STATE_NET", ShooterClientPool.Instance.RefreshUser(), loginSucceed1);
                    FlurryLogger.Instance.Refresh_Pressed();
                    break;
                case "mainmenu_01_frame20":
                case "slyder_01_frame20":
                case "level_01_frame20":
                case "ready_01_frame20":
                case "special_01_frame20":
                case "weapon_01_frame20":
                case "pvp_01_frame20":
                    // Every screen's energy frame lands here. The energy screen opens only below
                    // the limit: a count of 3 with a limit of 5 opens it, while 5 of 5 shows a
                    // toast instead.
                    ItemInfo energyInfo = ShooterData.Instance.GetEnergyInfo();
                    if (energyInfo.count < energyInfo.count_limit)
                    {
                        ChangeState("STATE_ENERGY");
                    }
                    else
                    {
                        SingletonScript<UIToaster>.Instance.Toast("Full Of Energy");
                    }
                    break;
                case "mainmenu_01_frame21":
                case "slyder_01_frame21":
                case "level_01_frame21":
                case "ready_01_frame21":
                case "special_01_frame21":
                case "weapon_01_frame21":
                case "pvp_01_frame21":
                    ChangeState("STATE_GOLD");
                    break;
                case "mainmenu_01_frame22":
                case "slyder_01_frame22":
                case "level_01_frame22":
                case "ready_01_frame22":
                case "special_01_frame22":
                case "weapon_01_frame22":
                case "pvp_01_frame22":
                    ChangeState("STATE_CASH");
                    break;
                case "mainmenu_01_btn02":
                    ChangeState("STATE_SLYDER");
                    break;
                case "mainmenu_01_btn10":
                    ChangeState("STATE_DAILYCHALLENGE");
                    break;
                case "mainmenu_01_btn11":
                    ChangeState("STATE_ACHIEVEMENT");
                    break;
                case "mainmenu_01_btn12":
                    ChangeState("STATE_DAILYREWARD");
                    break;
                case "mainmenu_01_btn13":
                    ChangeState("STATE_CARD");
                    break;
                case "mainmenu_01_btn03":
                    ChangeState("STATE_SHOP");
                    GameContext.Instance.setting_shop = false;
                    break;
                case "pvp_rename":
                    // Renaming costs 500 of item01. The label pvp_name_txt105 is read when the
                    // player confirms, not when the dialog opens.
                    ChangeState("STATE_NAME_COST", new TipsDialog.Message("", "", "", "", () =>
                    {
                        UILabel nameText = GameObjectPool.Instance.FindComponent<UILabel>("pvp_name_txt105");
                        
                        // With fewer than 500, the else branch posts a NotEnough event whose price
                        // is item01, and OnItemInfoEvent turns that into STATE_CASH.
                        if (ShooterData.Instance.GetItemInfo("item01").count >= 500)
                        {
                            if (nameText != null && String.IsNullOrEmpty(nameText.text))
                            {
                                SingletonScript<UIToaster>.Instance.Toast("Name can not be null!");
                                return;
                            }
                            // Only the length is checked here: a 21-character name is rejected
                            // with a toast and the dialog stays open.
                            if (nameText != null && nameText.text.Length > 20)
                            {
                                SingletonScript<UIToaster>.Instance.Toast("Limited 20 characters(only A-Z,0-9)");
                                return;
                            }
                            else
                            {
                                GameContext.Instance.player_name = nameText.text;
                            }

                            // The 500 are taken from the local balance before the server call, so
                            // 650 becomes 150.
                            ShooterData.Instance.UpdateItemInfo("Use", "item01", -500, true, true);

                            // The dialog state is then left and the new name is sent; STATE_PVP
                            // opens on success, with no reward check.
                            BackState();

                            Action<ShooterResponse> loginSucceed = delegate(ShooterResponse response)
                            {
                                ChangeState("STATE_PVP");
                            };
                            ChangeState("STATE_NET", ShooterClientPool.Instance.AddOrUpdateUser(nameText.text), loginSucceed);
                            FlurryLogger.Instance.Change_name();
                        }
                        else
                        {
                            ItemInfo info = new ItemInfo();
                            info.price = "item01";
                            EventManager.Instance.Post(new ShooterData.ItemInfoEvent(info, ShooterData.ItemInfoEvent.Type.NotEnough));
                        }
                    }, () =>
                    {
                        BackState();
                    },true));
                    break;
                case "pvp_pvpshopButton":
                    ChangeState("STATE_PVP_SHOP");
                    break;
                case "pvp_pvprewardButton":
                    ChangeState("STATE_PVP_PRIZE");
                    break;
                // The close and back buttons of all sub-screens share this one path back to the
                // previous state.
                case "level_01_btn01":
                case "weapon_01_btn01":
                case "ready_01_btn01":
                case "special_01_btn01":
                case "setting_01_close01":
                case "dailychanllenge_01_close01":
                case "dailyreward_01_close01":
                case "achievenment_01_close01":
                case "shop_01_close01":
                case "slyder_01_btn01":
                case "card_01_close01":
                case "missiondialog_close01":
                case "pvp_01_btn01":
                case "pvpshop_01_close01":
                case "weeklyprize_01_close01":
                case "credit_dialog_close01":
                    BackState();
                    break;
                case "energy_01_close01":
                    BackState();
                    break;
                case "level_01_btn51":
                    // The two mission-group buttons submit the same task, one with true and one
                    // with false; the weapon buttons below do the same with UIWeaponGoNext.
                    Submit(new UIMissionGroupNext(true));
                    break;
                case "level_01_btn52":
                    Submit(new UIMissionGroupNext(false));
                    break;
                case "weapon_01_btn51":
                    Submit(new UIWeaponGoNext(true));
                    break;
                case "weapon_01_btn52":
                    Submit(new UIWeaponGoNext(false));
                    break;
                case "mainmenu_01_btn05":
                case "ready_01_btn05":
                case "ready_01_gunneed02":
                case "ready_01_gunneed03":
                    // The event must be an NGUIClick whose obj is a WeaponInfo; any other type
                    // makes a cast throw, which the catch logs.
                    ChangeState("STATE_WEAPON", (WeaponInfo)((NGUIClick)uiEvent).obj);
                    break;
                case "mainmenu_01_special_01":
                case "mainmenu_01_special_txt01":
                    ChangeState("STATE_SPECIALSALE", ShooterData.Instance.GetSpecialSaleWeapon());
                    break;
                case "ready_01_start01":
                    // Reads the ShooterPlaying scene parameters and passes them to a
                    // UIStartMissionCheck task.
                    PlayingSceneParam playingSceneParam = ShooterSceneParam.GetSceneParam<PlayingSceneParam>("ShooterPlaying");
                    Submit(new UIStartMissionCheck(playingSceneParam));
                    break;
                case "mainmenu_01_change01":
                case "ready_01_change01":
                    Submit(new UIWeaponSwap());
                    break;
                case "weapon_01_btn31current":
                case "weapon_01_btn31":
                    // Weapon part tabs. Only an owned weapon reacts; the panel holding the tapped
                    // button picks the camera anchor, the offsets and currentPart.
                    WeaponGoList weaponGoList = GameObjectPool.Instance.FindComponent<WeaponGoList>("_UI");
                    WeaponInfo currentInfo = weaponGoList.GetCurrent();
                    if (currentInfo.isOwned)
                    {
                        GameObject current = weaponGoList.gameObjects[weaponGoList.currentIndex];

                        // Default anchor; every case of the switch below replaces it.
                        Transform endTrans = current.transform.Find("Weapon/Camera_All");
                        // Offsets step along z by one unit per tab: panel51 gives 0, panel52 gives
                        // 1, panel53 gives 2 and panel54 gives 3; an unknown panel resets the
                        // offsets to zero and the part to empty.
                        switch (uiEvent.transform.parent.name)
                        {
                            case "weapon_01_panel51":
                                endTrans = current.transform.Find("Weapon/Camera_GongJi");
                                weaponGoList.positionOffset = Vector3.zero;
                                weaponGoList.eulerOffset = Vector3.zero;
                                // currentPart is the value that weapon_01_btn10 and
                                // weapon_01_btn10option pass to WeaponAssembler.
                                weaponGoList.currentPart = "PART_ATT";
                                break;
                            case "weapon_01_panel52":
                                endTrans = current.transform.Find("Weapon/Camera_BaoJi");
                                weaponGoList.positionOffset = new Vector3(0, 0, 1f);
                                weaponGoList.eulerOffset = new Vector3(0, 0, 1f);
                                weaponGoList.currentPart = "PART_CRI";
                                break;
                            case "weapon_01_panel53":
                                endTrans = current.transform.Find("Weapon/Camera_Danjia");
                                weaponGoList.positionOffset = new Vector3(0, 0, 1f) * 2f;
                                weaponGoList.eulerOffset = new Vector3(0, 0, 1f) * 2f;
                                weaponGoList.currentPart = "PART_RLD";
                                break;
                            case "weapon_01_panel54":
                                endTrans = current.transform.Find("Weapon/Camera_Jingzhun");
                                weaponGoList.positionOffset = new Vector3(0, 0, 1f) * 3f;
                                weaponGoList.eulerOffset = new Vector3(0, 0, 1f) * 3f;
                                weaponGoList.currentPart = "PART_ACC";
                                break;
                            default:
                                endTrans = current.transform.Find("Weapon/Camera_All");
                                weaponGoList.positionOffset = Vector3.zero;
                                weaponGoList.eulerOffset = Vector3.zero;
                                weaponGoList.currentPart = String.Empty;
                                break;
                        }
                        // A GotoTask with 0.5f moves the camera to the chosen anchor, and then the
                        // info panel is refreshed.
                        Submit(new GotoTask(weaponGoList.goCamera.transform, endTrans, 0.5f));

                        weaponGoList.UpdateInfo();
                    }
                    break;
                case "weapon_01_btn10":
                    WeaponGoList weaponGoList1 = GameObjectPool.Instance.FindComponent<WeaponGoList>("_UI");
                    WeaponInfo currentInfo1 = weaponGoList1.GetCurrent();
                    // Upgrades the part last selected on the weapon tabs; an empty currentPart is
                    // passed as it is.
                    WeaponAssembler.Instance.UpdateWeapon(currentInfo1, weaponGoList1.currentPart);
                    weaponGoList1.UpdateInfo();
                    break;
                case "weapon_01_btn10option":
                    WeaponGoList weaponGoList2 = GameObjectPool.Instance.FindComponent<WeaponGoList>("_UI");
                    WeaponInfo currentInfo2 = weaponGoList2.GetCurrent();
                    WeaponAssembler.Instance.UpdateWeaponOption(currentInfo2, weaponGoList2.currentPart);
                    weaponGoList2.UpdateInfo();
                    break;
                case "weapon_01_btn11":
                    // DeliveryNow runs first, then the list is reset around the same current
                    // weapon.
                    WeaponAssembler.Instance.DeliveryNow();
                    WeaponGoList weaponGoList3 = GameObjectPool.Instance.FindComponent<WeaponGoList>("_UI");
                    weaponGoList3.Reset(weaponGoList3.GetCurrent());
                    break;
                case "energy_01_btn11":
                case "energy_01_btn12":
                    // These two energy buttons are matched only so they do nothing here.
                    break;
                case "quitgame_01_btn01":
                    BackState();
                    break;
                case "quitgame_01_btn02":
                    Platform.MoreGames();
                    BackState();
                    break;
                case "quitgame_01_btn03":
                    // Quitting shows the black overlay and starts its alpha tween; assets are
                    // unloaded, memory is collected and the app quits only when the tween's
                    // callback runs.
                    GameObject black = GameObjectPool.Instance.Find("black");
                    black.GetComponent<UISprite>().enabled = true;
                    black.SetActiveRecursively(true);
                    UIHelper.Begin(black.GetComponent<TweenAlpha>(), 1, 0, 0.15f, UITweener.Style.Once, () =>
                    {
                        Resources.UnloadUnusedAssets();
                        System.GC.Collect();
                        Application.Quit();
                    });
                    break;
                case "special_01_btnassualt":
                    ShopState.ShowChest(ShopState.ShopTab.Assaults);
                    break;
                case "special_01_btnsniper":
                    ShopState.ShowChest(ShopState.ShopTab.Snipers);
                    break;
                case "special_01_btnchest":
                    ShopState.ShowChest(ShopState.ShopTab.Chests);
                    break;
                case "special_01_btnshop":
                    ShopState.ShowChest(ShopState.ShopTab.Packages);
                    break;
                case "chestreward1_dialog_btn01":
                    // If the pvppanel object is active, the chest dialog returns to the PVP shop;
                    // otherwise it returns to the normal shop.
                    if (GameObjectPool.Instance.Find("pvppanel").active)
                    {
                        ChangeState("STATE_PVP_SHOP");
                    }
                    else
                    {
                        ChangeState("STATE_SHOP");
                    }
                    break;
                case "chestreward5_dialog_btn01":
                    ChangeState("STATE_SHOP");
                    break;
                case "setting_01_btn01":
                    ChangeState("STATE_CREDIT");
                    break;
                case "setting_01_add01":
                    // The control setting moves in steps of 0.1 clamped to 0..1: 0.95 goes up to
                    // 1, and 0.05 goes down to 0. The settings adapter is then reset to show the
                    // new value.
                    GameContext.Instance.setting_controll = Mathf.Min(1, GameContext.Instance.setting_controll + 0.1f);
                    GameObjectPool.Instance.FindComponent<SettingAdapter>("Settings").Reset();
                    break;
                case "setting_01_add02":
                    GameContext.Instance.setting_controll = Mathf.Max(0, GameContext.Instance.setting_controll - 0.1f);
                    GameObjectPool.Instance.FindComponent<SettingAdapter>("Settings").Reset();
                    break;
                // These widgets can receive clicks but have no action.
                case "weapon_01_label01": break;
                case "level_01_label21": break;
                case "level_01_star01": break;
                case "pvp_metal": break;
            }
        }
        catch (Exception ex)
        {
            // An error in any branch is logged here, and the click still returns false.
            Dev.Log.E(ex);
        }

        return ret;
    }

    /// <summary>
    /// Shows the weekly PVP prize when a response carries one; a null response or missing rewards
    /// do nothing. Because the method is static, it drives the UI through ShooterUIManager.Next
    /// rather than ChangeState.
    /// </summary>
    public static void CheckReward(ShooterResponse response)
    {
        if (response != null && response.HasRewards && response.Rewards != null)
        {
            // Sets IsAvailable on the state that is current before STATE_PVP_REWARDED is pushed.
            SingletonScript<ShooterUIManager>.Instance.currentState.IsAvailable = true;

            // The adapter gets a new list built from RewardList and is reset to render it before
            // the dialog opens.
            GameObjectPool.Instance.FindComponent<PvpRewardedAdapter>("PvpRewardedAdapter").Items = response.Rewards.RewardList.ToList();
            GameObjectPool.Instance.FindComponent<PvpRewardedAdapter>("PvpRewardedAdapter").Reset();
            // The rank shown is RewardRank + 1, so 0 displays as #1; the rank text is wrapped in
            // NGUI colour markup.
            SingletonScript<ShooterUIManager>.Instance.Next("STATE_PVP_REWARDED", new TipsDialog.Message("", "Weekly Prize Winner\n[00ff00]Rank:  #" + (response.RewardRank + 1) + "[-]", "", "COLLECT", () =>
            {
                // COLLECT grants each reward locally except medal and score, which are skipped. It
                // then reports through Rewarded under STATE_NET and returns to STATE_PVP.
                foreach (var item in response.Rewards.RewardList)
                {
                    switch (item.ItemId)
                    {
                        case "medal":
                        case "score":
                            break;
                        default: ShooterData.Instance.UpdateItemInfo("Reward", item.ItemId, item.ItemCount); ;break;
                    }
                }

                Action<ShooterResponse> callback = delegate(ShooterResponse response1)
                {
                    SingletonScript<ShooterUIManager>.Instance.Next("STATE_PVP");
                };
                SingletonScript<ShooterUIManager>.Instance.Next("STATE_NET", ShooterClientPool.Instance.Rewarded(),
                    callback);
            }));
        }
    }

    public override void BackState()
    {
        base.BackState();
    }
}
