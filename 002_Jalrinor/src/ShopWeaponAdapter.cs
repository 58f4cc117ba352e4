/*
 * Table adapter for the weapon shop. Each row shows one of four panels: special sale, level-locked
 * unlock, buy, or owned upgrade and equip. Reset rebuilds every row and drops surplus views, and
 * it is called again by click handlers and by a BgTimer event with session WEAPON_SPECIAL.
 * Purchases, special buys and unlocks all equip the weapon into slot 1 if its type matches the
 * current slot-1 weapon, otherwise into slot 2. Update drives a countdown label for the
 * special-sale row.
 */
using System;
using UnityEngine;
using Jalrinor.UI;
using Jalrinor.Events;
using Jalrinor.Excel;
using Jalrinor.Cs;

public class ShopWeaponAdapter : AbsUITableListAdapter<WeaponInfo>
{
    private int repositionCount = 0;

    /// <summary>
    /// Set to UtcNow every frame in Update and used as the reference time for the countdown.
    /// </summary>
    private DateTime now;

    /// <summary>
    /// Set by ResetView for each special-sale row. When several rows are on special sale, the last
    /// one rendered owns the countdown shown by Update.
    /// </summary>
    private BgTimer.BgTimerItem specialItem;
    private UILabel specialTime;

    static System.Action ach;

    void Start()
    {
        // Registered in Start and removed in OnDestroy, so timer events only reach a live adapter.
        EventManager.Instance.Register<BgTimer.BgTimerItem>(OnTimer);
    }

    void OnDestroy()
    {
        EventManager.Instance.Unregister<BgTimer.BgTimerItem>(OnTimer);
    }

    private void OnTimer(BgTimer.BgTimerItem item)
    {
        // Only an exact session of "WEAPON_SPECIAL" triggers a rebuild; any other session is
        // ignored.
        if (item.session == "WEAPON_SPECIAL")
        {
            Reset(); 
        }
    }

    /// <summary>
    /// Each row is rebuilt inside its own try block, so one failing row is logged and the rest
    /// still render. Views past the item count are removed, and the table is repositioned last so
    /// the layout uses the final set of rows.
    /// </summary>
    public override void Reset()
    {
        uiTable.gameObject.SetActiveRecursively(true);
        for (int i = 0; i < GetItemCount(); i++)
        {
            try
            {
                ResetView(i, GetOrNewView(i));
            }
            catch (Exception e)
            {
                Dev.Log.E(e);
            }
        }
        for (int i = GetItemCount(); i < GetViewCount(); i++)
        {
            RemoveView(i);
        }
        uiTable.Reposition();
    }

    /// <summary>
    /// While a special row and its BgTimer item are known, this shows the remaining time each
    /// frame.
    /// </summary>
    void Update()
    {
        now = DateTime.UtcNow;
        if (specialTime != null && specialItem !=null)
        {
            var sxx= (specialItem.time - now);
            // Rebuilding the span from Hours, Minutes and Seconds drops whole days and fractions
            // of a second. For example, 1 day 02:03:04.5 remaining is shown as 02:03:04.
            sxx = new TimeSpan(sxx.Hours, sxx.Minutes, sxx.Seconds);  
            specialTime.text = sxx.ToString();
        }
    }
    /// <summary>
    /// The branches are checked in order: special sale wins over the level lock, the level lock
    /// wins over plain buy, and owned weapons always get the upgrade panel. Each branch activates
    /// its own child panel and deactivates the other three.
    /// </summary>
    public override void ResetView(int index, GameObject view)
    {
        WeaponInfo item = GetItem(index);
        NGUIRes.SetIcon(
            GetViewComponent<UISprite>(view, "weapon_item_gun_icon"),
            item.icon_id,
            true);
        NGUIRes.SetText(
            GetViewComponent<UILabel>(view, "weapon_item_gun_name"),
            item.name);
        // Uses NGUI color tags. With power 10 and powerMax 20, this shows "Power" on one line and
        // "10->20" below it, with the arrow and max in green.
        NGUIRes.SetText(
            GetViewComponent<UILabel>(view, "weapon_item_gun_power"),
            string.Format(
                "[F6DC97]Power\n[-]{0}[00ff00]->{1}[-]",
                item.power,
                item.powerMax));
        
        if (!item.isOwned && item.isSpecialSale)
        {
            view.transform.Find("special").gameObject.SetActiveRecursively(true);
            view.transform.Find("buy").gameObject.SetActiveRecursively(false);
            view.transform.Find("unlock").gameObject.SetActiveRecursively(false);
            view.transform.Find("upgrade").gameObject.SetActiveRecursively(false);

            NGUIClick sng =
                GetViewComponent<NGUIClick>(view, "special/weapon_item_buy_btn");
            sng.ClearListener();
            sng.obj = item;
            sng.onClick += OnSpecialClick;

            // The crossed-out price comes from the item's regular price. The new price uses
            // special_price_tye for the currency icon and special_price for the amount.
            ItemInfo info = ShooterData.Instance.GetItemInfo(item.ID);
            ItemInfo cost = ShooterData.Instance.GetItemInfo(info.price);
            NGUIRes.SetIcon(
                GetViewComponent<UISprite>(
                    view,
                    "special/weapon_item_buy_btn/weapon_item_price_icon"),
                cost.icon,
                true);
            NGUIRes.SetText(
                GetViewComponent<UILabel>(
                    view,
                    "special/weapon_item_buy_btn/weapon_item_price_label"),
                info.price_count.ToString());

            ItemInfo sinfo = ShooterData.Instance.GetItemInfo(item.special_price_tye);
            NGUIRes.SetIcon(GetViewComponent<UISprite>(
                view,
                "special/weapon_item_buy_btn/weapon_item_new_price_icon"),
                sinfo.icon,
                true);
            NGUIRes.SetText(GetViewComponent<UILabel>(
                view,
                "special/weapon_item_buy_btn/weapon_item_new_price_label"),
                item.special_price.ToString());

            // These fields feed Update; the timer item is looked up with the key "WEAPON_SPECIAL"
            // plus the weapon ID.
            specialTime = GetViewComponent<UILabel>(view, "special/mainmenu_01_shoptime01/mainmenu_01_time01");
            specialItem = SingletonScript<BgTimer>.Instance.GetItem("WEAPON_SPECIAL" + item.ID);
        }
        else if (!item.isOwned && !item.limit_unlocked && item.limit_level > Singleton<GameContext>.Instance.player_level)
        {
            view.transform.Find("special").gameObject.SetActiveRecursively(false);
            view.transform.Find("buy").gameObject.SetActiveRecursively(false);
            view.transform.Find("unlock").gameObject.SetActiveRecursively(true);
            view.transform.Find("upgrade").gameObject.SetActiveRecursively(false);

            NGUIClick ung =
                GetViewComponent<NGUIClick>(view, "unlock/weapon_item_buy_btn");
            ung.ClearListener();
            ung.obj = item;
            ung.onClick += OnUnlockClick;

            ItemInfo info = ShooterData.Instance.GetItemInfo(item.limit_price_type);
            NGUIRes.SetIcon(
                GetViewComponent<UISprite>(
                    view,"unlock/weapon_item_buy_btn/weapon_item_price_icon"),
                info.icon,
                true);
            NGUIRes.SetText(
                GetViewComponent<UILabel>(
                    view,"unlock/weapon_item_buy_btn/weapon_item_price_label"),
                item.limit_price_count.ToString());

            NGUIRes.SetText(GetViewComponent<UILabel>(view, "unlock/weapon_item_gun_unlock_label"), "Lv." + item.limit_level.ToString());
        }
        else if (!item.isOwned)
        {
            view.transform.Find("special").gameObject.SetActiveRecursively(false);
            view.transform.Find("buy").gameObject.SetActiveRecursively(true);
            view.transform.Find("unlock").gameObject.SetActiveRecursively(false);
            view.transform.Find("upgrade").gameObject.SetActiveRecursively(false);

            NGUIClick bng =
                GetViewComponent<NGUIClick>(view, "buy/weapon_item_buy_btn");
            bng.ClearListener();
            bng.obj = item;
            bng.onClick += OnBuyClick;

            ItemInfo info = ShooterData.Instance.GetItemInfo(item.ID);
            ItemInfo cost = ShooterData.Instance.GetItemInfo(info.price);
            NGUIRes.SetIcon(
                GetViewComponent<UISprite>(
                    view,
                    "buy/weapon_item_buy_btn/weapon_item_price_icon"),
                cost.icon,
                true);
            NGUIRes.SetText(
                GetViewComponent<UILabel>(
                    view,
                    "buy/weapon_item_buy_btn/weapon_item_price_label"),
                info.price_count.ToString());
        }
        else
        {
            view.transform.Find("special").gameObject.SetActiveRecursively(false);
            view.transform.Find("buy").gameObject.SetActiveRecursively(false);
            view.transform.Find("unlock").gameObject.SetActiveRecursively(false);
            view.transform.Find("upgrade").gameObject.SetActiveRecursively(true);

            // The equip button is swapped for the equipped button when this weapon is in either
            // slot.
            var w1 = ShooterData.Instance.GetWeaponInfo(Singleton<GameContext>.Instance.player_weapon1);
            var w2 = ShooterData.Instance.GetWeaponInfo(Singleton<GameContext>.Instance.player_weapon2);
            if (item.ID.Equals(w1.ID))
            {
                view.transform.Find("upgrade/weapon_item_equip_btn").gameObject
                    .SetActiveRecursively(false);
                view.transform.Find("upgrade/weapon_item_equiped_btn").gameObject
                    .SetActiveRecursively(true);
            }
            else if (item.ID.Equals(w2.ID))
            {
                view.transform.Find("upgrade/weapon_item_equip_btn").gameObject
                    .SetActiveRecursively(false);
                view.transform.Find("upgrade/weapon_item_equiped_btn").gameObject
                    .SetActiveRecursively(true);
            }
            else
            {
                view.transform.Find("upgrade/weapon_item_equip_btn").gameObject
                    .SetActiveRecursively(true);
                view.transform.Find("upgrade/weapon_item_equiped_btn").gameObject
                    .SetActiveRecursively(false);
            }
                
            NGUIClick ung =
                GetViewComponent<NGUIClick>(view, "upgrade/weapon_item_upgrade_btn");
            ung.ClearListener();
            ung.obj = item;
            ung.onClick += OnUpgradeClick;

            // Both the upgrade and equip handlers are rebound on every refresh, after clearing, so
            // reused views never keep a handler from a previous weapon.
            NGUIClick eng =
                GetViewComponent<NGUIClick>(view, "upgrade/weapon_item_equip_btn");
            eng.ClearListener();
            eng.obj = item;
            eng.onClick += OnEquipClick; 
        }
    }
    /// <summary>
    /// 升级
    /// </summary>
    public void OnUpgradeClick(GameObject go, object obj)
    {
        if (obj != null)
        {
            var info = (WeaponInfo) obj;
            SingletonScript<ShooterUIManager>.Instance.Next(
                "STATE_WEAPON",
                info);
        }
    }
    /// <summary>
    /// 装备
    /// </summary>
    public void OnEquipClick(GameObject go, object obj)
    {
        if (obj != null)
        {
            var info = (WeaponInfo) obj;
            var info1 = ShooterData.Instance.GetWeaponInfo(Singleton<GameContext>.Instance.player_weapon1);
            if (info.type == info1.type)
            {
                Singleton<GameContext>.Instance.player_weapon1 = info.ID;
            }
            else
            {
                Singleton<GameContext>.Instance.player_weapon2 = info.ID;
            }
            Reset();
        }
    }
    /// <summary>
    /// 购买
    /// </summary>
    public void OnBuyClick(GameObject go, object obj)
    {
        if (obj != null)
        {
            var info = (WeaponInfo) obj;
            ShooterData.Instance.BuyItemInfo(
                info.ID,
                1,
                itemInfo =>
                    {
                        Singleton<GameContext>.Instance.tutorials_upgrade = true;
                        var current = ShooterData.Instance.GetWeaponInfo(Singleton<GameContext>.Instance.player_weapon1);
                        if (info.type == current.type)
                        {
                            Singleton<GameContext>.Instance.player_weapon1 = info.ID;
                        }
                        else
                        {
                            Singleton<GameContext>.Instance.player_weapon2 = info.ID;
                        }
                        SingletonScript<ShooterSoundManager>.Instance.PlayEffect("fx_levelup");
                        Singleton<FlurryLogger>.Instance.Weapon_Purchase(
                            info.ID,
                            Singleton<GameContext>.Instance.st_install_day,
                            Singleton<GameContext>.Instance.st_mission_max,
                            itemInfo.ID);
                        // The rebuild runs 0.2 seconds after the purchase callback rather than
                        // inside it.
                        SingletonScript<Handler>.Instance.HandleDelay(
                            _ =>
                                {
                                    Reset();
                                },
                            0.2f);
                    });
        }
    }

    /// <summary>
    /// The special buy is attempted only while isSpecialSale is still set. The delayed Reset below
    /// is scheduled on every click with a non-null item, whatever the outcome.
    /// </summary>
    public void OnSpecialClick(GameObject go, object obj)
    {
        if (obj != null)
        {
            var info = (WeaponInfo) obj;
            if (info.isSpecialSale)
            {
                ShooterData.Instance.BuySpecial(
                    info,
                    itemInfo =>
                        {
                            Singleton<GameContext>.Instance.tutorials_upgrade = true;
                            var current = ShooterData.Instance.GetWeaponInfo(Singleton<GameContext>.Instance.player_weapon1);
                            if (info.type == current.type)
                            {
                                Singleton<GameContext>.Instance.player_weapon1 = info.ID;
                            }
                            else
                            {
                                Singleton<GameContext>.Instance.player_weapon2 = info.ID;
                            }
                            var sm= GameObjectPool.Instance.FindComponent<SpecialSaleAdapter>(
                                "SpecialSaleAdapter");
                            // The remaining time is read from SpecialSaleAdapter's item before
                            // RemoveSpecialSale. The log receives only the Hours component, so 1
                            // day 3 hours left is logged as 3.
                            var time= (sm.item.time - DateTime.UtcNow);
                            SingletonScript<WeaponAssembler>.Instance.RemoveSpecialSale(sm.item);
                            Reset();
                            Singleton<FlurryLogger>.Instance.LimitedOffer_Purchase(
                                info.special_price,
                                time.Hours,
                                info.ID);
                        });
            }
            SingletonScript<Handler>.Instance.HandleDelay(
                _ =>
                    {
                        Reset();
                    },
                0.2f);
        }
    }
    /// <summary>
    /// 解锁
    /// </summary>
    public void OnUnlockClick(GameObject go, object obj)
    {
        if (obj != null)
        {
            var info = (WeaponInfo) obj;
            var ii = ShooterData.Instance.GetItemInfo(info.limit_price_type);
            // The first callback calls UnlockWeaponInfo. On success it plays the unlock sound,
            // equips by type and returns to the previous state. The second callback only returns
            // to the previous state.
            SingletonScript<ShooterUIManager>.Instance.Next(
                "STATE_UNLOCK",
                new TipsDialog.Message(
                    string.Empty,
                    "EARLY UNLOCK",
                    string.Format(
                        "Unlock at player [00ff00]LEVEL {0}[-], or get it immediately with {1}[00ff00]{2}[-].",
                        info.limit_level,
                        ShooterData.Instance.GetEmotionStr(ii.icon),
                        info.limit_price_count),
                    info.limit_price_count.ToString(),
                    ii.icon,
                    () =>
                    {
                        ShooterData.Instance.UnlockWeaponInfo(info,
                                new Action<ItemInfo>(
                                    itemInfo =>
                                    {
                                        SingletonScript<ShooterSoundManager>.Instance.PlayEffect("fx_unlock");
                                        var current = ShooterData.Instance.GetWeaponInfo(Singleton<GameContext>.Instance.player_weapon1);
                                        if (info.type == current.type)
                                        {
                                            Singleton<GameContext>.Instance.player_weapon1 = info.ID;
                                        }
                                        else
                                        {
                                            Singleton<GameContext>.Instance.player_weapon2 = info.ID;
                                        }
                                        SingletonScript<ShooterUIManager>.Instance.Last();
                                    }),
                                null);
                        // Runs right after UnlockWeaponInfo is called, not from its success
                        // callback.
                        Reset();
                    },
                    () =>
                        {
                            SingletonScript<ShooterUIManager>.Instance.Last();
                        }));
        }
    }
}
