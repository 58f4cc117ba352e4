/*
 * List adapter for the shop's package rows. On Start it loads the shop items from ShooterData.
 * ResetView fills each reused row view and switches it between an owned layout and a buy layout.
 * Buying calls ShooterData.BuyItemInfo; its callback counts newly owned weapons, grants the
 * rewards, loads the display rewards into ChestRewardAdapter5 and moves the UI to
 * STATE_CHEST_REWARD5.
 */
using UnityEngine;
using Jalrinor.UI;
using Jalrinor.Excel;
using Jalrinor.Cs;

public class ShopAdapter : AbsListAdapter<ItemInfo>
{
    void Start()
    {
        Items = ShooterData.Instance.GetShopItemInfo();
    }
    /// <summary>
    /// Icon, name, tips, price and currency icon are set for every row. Only the visibility of the
    /// price, buttons and owned mark depends on the item count.
    /// </summary>
    public override void ResetView(int index, GameObject view)
    {
        ItemInfo item = GetItem(index);

        NGUIRes.SetIcon(
            GetViewComponent<UISprite>(view, "special_item_weaponbag01"),
            item.icon,
            true);
        NGUIRes.SetText(
            GetViewComponent<UILabel>(view, "special_item_nubA1"),
            item.name);
        NGUIRes.SetText(
            GetViewComponent<UILabel>(view, "special_item_nub12"),
            item.tips);
        NGUIRes.SetText(
            GetViewComponent<UILabel>(view, "special_item_nub11"),
            item.price_count.ToString());
        // The currency icon comes from GetCostItemInfo for this item's ID, not from the item's own
        // icon.
        NGUIRes.SetIcon(
            GetViewComponent<UISprite>(view, "special_item_money02"),
            ShooterData.Instance.GetCostItemInfo(item.ID).icon,
            true);
        // A count of 1 or more counts as owned, so the price and buy button are hidden and the
        // owned mark is shown. A count of 0 or less gives the buy layout.
        if (item.count >= 1)
        {
            GetViewComponent<UIWidget>(view, "special_item_nub11").enabled = false;
            GetViewComponent<UIWidget>(view, "special_item_money02").enabled = false;
            GetViewComponent<UIWidget>(view, "special_item_btn10").enabled = false;
            GetViewComponent<UIWidget>(view, "special_item_btn11").enabled = true;
            GetViewComponent<UIWidget>(view, "special_item_own").enabled = true;
        }
        else
        {
            GetViewComponent<UIWidget>(view, "special_item_nub11").enabled = true;
            GetViewComponent<UIWidget>(view, "special_item_money02").enabled = true;
            GetViewComponent<UIWidget>(view, "special_item_btn10").enabled = true;
            GetViewComponent<UIWidget>(view, "special_item_btn11").enabled = false;
            GetViewComponent<UIWidget>(view, "special_item_own").enabled = false;
            NGUIClick ng = GetViewComponent<NGUIClick>(view, "special_item_btn10");
            // Views are reused across rows, so listeners are cleared before OnBuyClick is added.
            // Without this, each refresh would add one more handler and a single tap would buy
            // several times.
            ng.ClearListener();
            ng.obj = item;
            ng.onClick += OnBuyClick;
        }
    }
    /// <summary>
    /// The click carries the ItemInfo stored in ng.obj by ResetView. One unit is bought, and all
    /// follow-up work happens in the callback given to BuyItemInfo.
    /// </summary>
    private void OnBuyClick(GameObject go, object obj)
    {
        var item = (ItemInfo) obj;
        ShooterData.Instance.BuyItemInfo(
            item,
            1,
            delegate(ItemInfo info)
                {
                    var rewards = ShooterData.Instance.GetRewardInfos(item.ID);
                    // Weapons are counted before Reward is called, so isOwned still reflects the
                    // state before this purchase and only weapons new to the player raise
                    // st_weapon_owned.
                    for (int i = 0; i < rewards.Count; i++)
                    {
                        var wepon = ShooterData.Instance.GetWeaponInfo(rewards[i].ItemInfo_ID);
                        if (wepon != null && !wepon.isOwned)
                        {
                            Singleton<GameContext>.Instance.st_weapon_owned++;
                        }
                    }
                    ShooterData.Instance.Reward(item.ID, 1, true);
                    // The rewards shown to the player come from a separate list keyed by the item
                    // ID plus "_display". For example, item "pack1" reads "pack1_display", and
                    // each entry's rewardCount is set to its min before display.
                    var rewards2 = ShooterData.Instance.GetRewardInfos(item.ID + "_display");
                    for (int j = 0; j < rewards2.Count; j++)
                    {
                        var r = rewards2[j];
                        r.rewardCount = r.min;
                    }
                    ChestRewardAdapter ada =
                        GameObjectPool.Instance
                                      .FindComponent<ChestRewardAdapter>(
                                          "ChestRewardAdapter5");
                    ada.Items = rewards2;
                    ada.Reset();
                    // The current state is marked available before Next switches to the chest
                    // reward dialog.
                    SingletonScript<ShooterUIManager>.Instance.currentState.IsAvailable =
                        true;
                    SingletonScript<ShooterUIManager>.Instance.Next("STATE_CHEST_REWARD5");
                    SingletonScript<UIToaster>.Instance.Toast("Purchase Succeeded");

                    Singleton<FlurryLogger>.Instance.Buy_Package(
                        item.ID,
                        Singleton<GameContext>.Instance.st_install_day,
                        Singleton<GameContext>.Instance.st_mission_max);
                });
        // Runs as soon as BuyItemInfo returns, independent of its callback.
        Reset();
    }
}
