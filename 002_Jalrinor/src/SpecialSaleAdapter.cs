/*
 * Fills and manages a limited-time weapon offer dialog. Show looks up the weapon's background
 * timer by "WEAPON_SPECIAL" plus its ID and fills in the icons, the regular and special prices,
 * and a power comparison; Update then counts down the time left. When a WEAPON_SPECIAL timer
 * fires, OnTimer drops the timer and leaves the dialog if it is the current state. OnBuy pays
 * through BuySpecial, equips the weapon in slot 1 if it matches the type of the current slot-1
 * weapon and in slot 2 otherwise, removes the sale and closes the dialog.
 */
using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.Events;
using Jalrinor.Excel;

public class SpecialSaleAdapter : MonoBehaviour
{
    private const string sTimeLeft = "Time Left:\n";

    public UISprite icon;
    public UILabel name;
    public UISprite priceIcon;
    public UILabel priceBefore;
    public UILabel priceAfter;
    public UILabel power;
    public UILabel time;
    public NGUIClick buy;
    public NGUIClick close;

    public BgTimer.BgTimerItem item;

    void Awake()
    {
        buy.onClick += new NGUIClick.OnClick(OnBuy);
        close.onClick += new NGUIClick.OnClick(OnClose);

        EventManager.Instance.Register<BgTimer.BgTimerItem>(OnTimer);
    }

    void OnDestroy()
    {
        EventManager.Instance.Unregister<BgTimer.BgTimerItem>(OnTimer);
    }

    void OnTimer(BgTimer.BgTimerItem item)
    {
        // Contains matches any weapon's special-sale timer, not only the one shown.
        if (item.session.Contains("WEAPON_SPECIAL"))
        {
            this.item = null;
            if (("STATE_SPECIALSALE").Equals(SingletonScript<ShooterUIManager>.Instance.currentStateName))
            {
                SingletonScript<ShooterUIManager>.Instance.Last();
            }
        }
    }

    public void Show(WeaponInfo weaponInfo)
    {
        if (weaponInfo != null)
        {
            item = SingletonScript<BgTimer>.Instance.GetItem("WEAPON_SPECIAL" + weaponInfo.ID);
            ItemInfo weaponInfo1 = ShooterData.Instance.GetItemInfo(weaponInfo.ID);
            ItemInfo priceInfo = ShooterData.Instance.GetItemInfo(weaponInfo.special_price_tye);
            NGUIRes.SetIcon(icon, weaponInfo.icon_id, true);
            NGUIRes.SetIcon(priceIcon, priceInfo.icon, true);
            // The struck-out "before" price is the weapon's regular shop price_count; the "after"
            // price is special_price.
            NGUIRes.SetText(priceBefore, weaponInfo1.price_count.ToString());
            NGUIRes.SetText(priceAfter, weaponInfo.special_price.ToString());
            NGUIRes.SetText(name, weaponInfo.name);

            // Compares the combined power of both equipped weapons. For example, 40 + 30 = 70
            // against a power_init of 100 shows "Power 70->100"; at 100 or more it shows "Power
            // init/max".
            int power = ShooterData.Instance.Weapon1().power + ShooterData.Instance.Weapon2().power;
            if (power >= weaponInfo.power_init)
            {
                NGUIRes.SetText(this.power, "Power " + weaponInfo.power_init + "/" + weaponInfo.powerMax);
            }
            else
            {
                NGUIRes.SetText(this.power, "Power " + power + "->" + weaponInfo.power_init);
            }
            // Set only for a non-null weapon; OnBuy ignores a null obj.
            buy.obj = weaponInfo;
        }
    }

    void Update()
    {
        if (item != null)
        {
            System.TimeSpan ts = item.time - System.DateTime.UtcNow;
            // Drops days and fractional seconds, so the label reads "Time Left:" followed by
            // hh:mm:ss.
            ts = new System.TimeSpan(ts.Hours, ts.Minutes, ts.Seconds);
            time.text = sTimeLeft + ts.ToString();
        }
    }

    private void OnBuy(GameObject go, object obj)
    {
        if (obj != null)
        {
            WeaponInfo weaponInfo = (WeaponInfo)obj;
            if (weaponInfo.isSpecialSale)
            {
                ShooterData.Instance.BuySpecial(weaponInfo, (itemInfo) =>
                {
                    WeaponInfo weaponInfoOrig = ShooterData.Instance.GetWeaponInfo(Singleton<GameContext>.Instance.player_weapon1);
                    if (weaponInfo.type == weaponInfoOrig.type)
                    {
                        Singleton<GameContext>.Instance.player_weapon1 = weaponInfo.ID;
                    }
                    else
                    {
                        Singleton<GameContext>.Instance.player_weapon2 = weaponInfo.ID;
                    }

                    // The time left is measured before RemoveSpecialSale, and only its hours are
                    // logged.
                    System.TimeSpan time = item.time - System.DateTime.UtcNow;
                    SingletonScript<WeaponAssembler>.Instance.RemoveSpecialSale(item);
                    SingletonScript<ShooterUIManager>.Instance.Last();
                    Singleton<FlurryLogger>.Instance.LimitedOffer_Purchase(weaponInfo.special_price, time.Hours, weaponInfo.ID);
                }, null);
            }
        }
    }

    private void OnClose(GameObject go, object obj)
    {
        SingletonScript<ShooterUIManager>.Instance.Last();
    }
}
