/*
 * Panel state "STATE_SHOP" with four tabs, each a button, a label and a scroll view switched by
 * SetTab. ShowChest selects one tab. On high system levels it first fills the assault and sniper
 * weapon lists when they are empty, sets those two tabs and resets the chosen weapon adapter. It
 * then always sets the chest and package tabs, so on high levels exactly one of the four tabs is
 * shown as selected. Reset resets the shop and chest adapters and opens Assaults or Chests
 * depending on the system level.
 */
using System.Collections.Generic;
using UnityEngine;
using Jalrinor.Excel;
using Jalrinor.UI;

public class ShopState : AbsShooterPanelCoroutineUIState
{
    private const string sNormal = "btn_01";
    private const string sPressed = "btn_01P";

    /// <summary>
    /// The Assaults and Snipers tabs exist only on high system levels; ShowChest handles only
    /// Chests and Packages otherwise.
    /// </summary>
    public enum ShopTab
    {
        Assaults,
        Snipers,
        Chests,
        Packages
    };

    public static void ShowChest( ShopTab shopTab)
    {
        if (SysInfoManager.IsSysLevelHigh)
        {
            ShopWeaponAdapter AssaultWInfo = GameObjectPool.Instance.FindComponent<ShopWeaponAdapter>("ShopAssualtAdapter");
            ShopWeaponAdapter SniperWInfo = GameObjectPool.Instance.FindComponent<ShopWeaponAdapter>("ShopSniperAdapter");

            // The list is built only while the adapter is empty, so later calls reuse it.
            if (AssaultWInfo.GetItemCount() <= 0)
            {
                AssaultWInfo.Items = new List<WeaponInfo>();
                List<WeaponInfo> infos = ShooterData.Instance.GetWeaponInfos(1);
                // Even indices first, then odd ones. For example, infos [a,b,c,d,e] become
                // [a,c,e,b,d].
                for (int i = 0; i < infos.Count; i += 2)
                {
                    AssaultWInfo.Items.Add(infos[i]);
                }
                for (int i = 1; i < infos.Count; i += 2)
                {
                    AssaultWInfo.Items.Add(infos[i]);
                }
            }
            if (SniperWInfo.GetItemCount() <= 0)
            {
                SniperWInfo.Items = new List<WeaponInfo>();
                List<WeaponInfo> infos = ShooterData.Instance.GetWeaponInfos(2);
                for (int i = 0; i < infos.Count; i += 2)
                {
                    SniperWInfo.Items.Add(infos[i]);
                }
                for (int i = 1; i < infos.Count; i += 2)
                {
                    SniperWInfo.Items.Add(infos[i]);
                }
            }
            // Each call deselects its tab unless it is the requested one, so the previous
            // selection is cleared.
            SetTab(shopTab == ShopTab.Assaults, "special_01_btnassualt", "special_01_labelassualt", "special_01_scroll03");
            SetTab(shopTab == ShopTab.Snipers, "special_01_btnsniper", "special_01_labelsniper", "special_01_scroll04");
            // The chosen weapon adapter is reset now and again 0.2 seconds later through
            // HandleDelay; Chests and Packages match no case.
            switch (shopTab)
            {
                case ShopTab.Assaults:
                    GameObjectPool.Instance.FindComponent<ShopWeaponAdapter>("ShopAssualtAdapter").Reset();
                    break;
                case ShopTab.Snipers:
                    GameObjectPool.Instance.FindComponent<ShopWeaponAdapter>("ShopSniperAdapter").Reset();
                    break;
            }
            Jalrinor.Cs.SingletonScript<Handler>.Instance.HandleDelay(message =>
            {
                switch (shopTab)
                {
                    case ShopTab.Assaults:
                        GameObjectPool.Instance.FindComponent<ShopWeaponAdapter>("ShopAssualtAdapter").Reset();
                        break;
                    case ShopTab.Snipers:
                        GameObjectPool.Instance.FindComponent<ShopWeaponAdapter>("ShopSniperAdapter").Reset();
                        break;
                }
            }, 0.2f);
        }

        // These two run on every system level. On low levels the assault and sniper tabs are not
        // touched at all.
        SetTab(shopTab == ShopTab.Chests, "special_01_btnchest", "special_01_labelchest", "special_01_scroll02");
        SetTab(shopTab == ShopTab.Packages, "special_01_btnshop", "special_01_labelshop", "special_01_scroll01");
    }
    public static void SetTab( bool show, string btnName, string labelName, string scrollName)
    {
        // The whole scroll subtree is activated or deactivated together with the tab state.
        GameObjectPool.Instance.Find(scrollName).SetActiveRecursively(show);

        UIImageButton btn = GameObjectPool.Instance.FindComponent<UIImageButton>(btnName);
        UILabel label = GameObjectPool.Instance.FindComponent<UILabel>(labelName);

        if (show)
        {
            // A selected tab shows "btn_01P" in every state except pressed, which shows "btn_01",
            // and its label turns white. An unselected tab uses the reverse sprites and a gray
            // label.
            btn.normalSprite = btn.hoverSprite = btn.disabledSprite = "btn_01P";
            btn.pressedSprite = "btn_01";
            btn.GetComponent<UISprite>().spriteName = "btn_01P";
            label.color = Color.white;
        }
        else
        {
            btn.normalSprite = btn.hoverSprite = btn.disabledSprite = "btn_01";
            btn.pressedSprite = "btn_01P";
            btn.GetComponent<UISprite>().spriteName = "btn_01";
            label.color = Color.gray;
        }
    }

    /// <summary>
    /// Both adapters are reset before a tab is chosen.
    /// </summary>
    public override void Reset(AbsUIState fromState, params object[] messages)
    {
        GameObjectPool.Instance.FindComponent<ShopAdapter>("ShopAdapter").Reset();
        GameObjectPool.Instance.FindComponent<ChestAdapter>("ChestAdapter").Reset();

        if (SysInfoManager.IsSysLevelHigh)
        {
            ShowChest(ShopTab.Assaults);
        }
        else
        {
            ShowChest(ShopTab.Chests);
        }
    }


    public override string GoName()
    {
        return "special_01panel";
    }

    public override string Key()
    {
        return "STATE_SHOP";
    }

    /// <summary>
    /// Falls back to STATE_MAIN when there is no previous state or it is a loading state. The
    /// setter passes straight to the base.
    /// </summary>
    public override AbsUIState LastState
    {
        get
        {
            if (base.LastState == null || base.LastState.Key().Equals("STATE_LOADING") || base.LastState.Key().Equals("STATE_LOADING_MISSION"))
            {
                return Jalrinor.Cs.SingletonScript<ShooterUIManager>.Instance.Get("STATE_MAIN");
            }
            return base.LastState;
        }
        set
        {
            base.LastState = value;
        }
    }
}
