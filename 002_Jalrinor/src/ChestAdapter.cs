/*
 * Lists the chests on sale and runs a chest purchase from the buy button to the reward animation.
 * Start fills the list from ShooterData, and ResetView binds one row per item, storing the
 * ItemInfo on the row's buy button. When the button is clicked, OnBuyClick buys one chest. Its
 * callback then fills one of two ChestRewardAdapter instances, picked by reward count, and opens
 * the matching chest dialog. Tapping that dialog's first action plays a chain of tweens and
 * sounds, and the chain ends by showing the reward state and sparking the reward adapter.
 */
using System.Collections.Generic;
using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.Events;
using Jalrinor.Excel;
using Jalrinor.UI;
public class ChestAdapter : AbsListAdapter<ItemInfo>
{
    // Use this for initialization
    void Start()
    {
        // The list comes from ShooterData once, at Start, rather than on each ResetView.
        this.Items = ShooterData.Instance.GetChestItemInfo();
    }

    /// <summary>
    /// Fills a row's icon, name and tips, then fills one of two price-and-button sets, chosen by
    /// the row's index.
    /// </summary>
    public override void ResetView(int index, GameObject view)
    {
        ItemInfo info = GetItem(index);
        NGUIRes.SetIcon(GetViewComponent<UISprite>(view, "special_item_weaponbag01"), info.icon);
        NGUIRes.SetText(GetViewComponent<UILabel>(view, "special_item_nubA1"), info.name);
        NGUIRes.SetText(GetViewComponent<UILabel>(view, "special_item_nub12"), info.tips);
        // Even and odd rows use differently named widgets, and the odd set ends in "_1". For
        // example, index 4 uses "special_item_btn10" and index 3 uses "special_item_btn10_1", so
        // the two sets must keep these names in the row prefab.
        if (index % 2 == 0)
        {
            NGUIRes.SetText(GetViewComponent<UILabel>(view, "special_item_nub11"), info.price_count.ToString());
            NGUIRes.SetIcon(GetViewComponent<UISprite>(view, "special_item_money02"), ShooterData.Instance.GetCostItemInfo(info.ID).icon);
            NGUIClick click = GetViewComponent<NGUIClick>(view, "special_item_btn10");
            // Listeners are cleared before OnBuyClick is added because ResetView can run again on
            // the same view, and += alone would add one more handler per call.
            click.ClearListener();
            // The ItemInfo stored in obj is what OnBuyClick receives and casts back.
            click.obj = info;
            click.onClick += OnBuyClick;
        }
        else
        {
            NGUIRes.SetText(GetViewComponent<UILabel>(view, "special_item_nub11_1"), info.price_count.ToString());
            NGUIRes.SetIcon(GetViewComponent<UISprite>(view, "special_item_money02_1"), ShooterData.Instance.GetCostItemInfo(info.ID).icon);
            NGUIClick click = GetViewComponent<NGUIClick>(view, "special_item_btn10_1");
            click.ClearListener();
            click.obj = info;
            click.onClick += OnBuyClick;
        }    
    }
    /// <summary>
    /// Buys a quantity of 1 of the clicked chest. Everything after that happens in the purchase
    /// callback.
    /// </summary>
    void OnBuyClick(GameObject go, object obj)
    {
        ItemInfo itemInfo = (ItemInfo)obj;
        ShooterData.Instance.BuyItemInfo(itemInfo, 1, delegate(ItemInfo info) 
        {
            // The rewards are taken from the captured itemInfo, while the dialog text and icons
            // below use the callback's info parameter.
            List<RewardInfo> rewardInfos = ShooterData.Instance.Reward(itemInfo.ID, 1, false);
            ChestRewardAdapter view = null;
            // More than one reward selects the "5" layout: 3 rewards give ChestRewardAdapter5 and
            // STATE_CHEST_OPEN5. Exactly 1 reward, or an empty list, falls to the "1" layout.
            if (rewardInfos.Count > 1)
            {
                view = GameObjectPool.Instance.FindComponent<ChestRewardAdapter>("ChestRewardAdapter5");
            }                
            else
            {
                view = GameObjectPool.Instance.FindComponent<ChestRewardAdapter>("ChestRewardAdapter1");
            }
            // Items is assigned before Reset so that the adapter is reset with this purchase's
            // rewards.
            view.Items = rewardInfos;
            view.Reset();
            if (rewardInfos.Count > 1)
            {
                // The first action of the message plays the opening animation, and the second
                // returns to STATE_SHOP.
                SingletonScript<ShooterUIManager>.Instance.Next("STATE_CHEST_OPEN5", new TipsDialog.Message(info.icon, info.name, info.tips, "Tap To Open", info.icon, delegate 
                {
                    // Each tween is reset to its start before it is enabled, so a chest opened a
                    // second time animates from the beginning again.
                    TweenStretchRelative tsr_01 = GameObjectPool.Instance.FindComponent<TweenStretchRelative>("chestopen5_dialog_reward_bg1");
                    tsr_01.ResetToBeginning();
                    tsr_01.enabled = true;
                    TweenStretchRelative tsr_02 = GameObjectPool.Instance.FindComponent<TweenStretchRelative>("chestopen5_dialog_reward_bg2");
                    tsr_02.ResetToBeginning();
                    tsr_02.enabled = true;
                    TweenRotation tr_01 = GameObjectPool.Instance.FindComponent<TweenRotation>("chestopen5_dialog_reward_bg1");
                    tr_01.ResetToBeginning();
                    tr_01.enabled = true;
                    TweenRotation tr_02 = GameObjectPool.Instance.FindComponent<TweenRotation>("chestopen5_dialog_reward_bg2");
                    tr_02.ResetToBeginning();
                    tr_02.enabled = true;


                    UISprite us_01 = GameObjectPool.Instance.FindComponent<UISprite>("chestopen5_dialog_reward_bg1");
                    UISprite us_02 = GameObjectPool.Instance.FindComponent<UISprite>("chestopen5_dialog_reward_bg2");
                    us_01.enabled = true;
                    us_02.enabled = true;

                    // After a 0.8 delay, the white flash stretches. When the stretch finishes, the
                    // UI moves to the reward state and the flash fades out.
                    SingletonScript<Handler>.Instance.HandleDelay(delegate
                    {
                        SingletonScript<ShooterSoundManager>.Instance.PlayEffect("fx_levelup", true);
                        UISprite us_3 = GameObjectPool.Instance.FindComponent<UISprite>("light_white");
                        us_3.enabled = true;
                        TweenStretchRelative tsr = us_3.GetComponent<TweenStretchRelative>();
                        tsr.ResetToBeginning();
                        // The true argument registers the callback as one-shot in NGUI, so
                        // repeated openings do not stack extra finish handlers on the shared
                        // tween.
                        EventDelegate.Add(tsr.onFinished, delegate
                        {
                            // STATE_SHOP is entered first and STATE_CHEST_REWARD5 second, in that
                            // order.
                            SingletonScript<ShooterUIManager>.Instance.Next("STATE_SHOP");
                            SingletonScript<ShooterUIManager>.Instance.Next("STATE_CHEST_REWARD5");
                            TweenAlpha ta = us_3.GetComponent<TweenAlpha>();
                            ta.ResetToBeginning();
                            EventDelegate.Add(ta.onFinished, delegate
                            {
                                // Once the fade ends, the background tweens and sprites enabled
                                // above are switched off again.
                                tsr_01.enabled = false;
                                tsr_02.enabled = false;
                                tr_01.enabled = false;
                                tr_02.enabled = false;
                                us_01.enabled = false;
                                us_02.enabled = false;
                                // The alpha tween has changed the flash sprite's alpha, so it is
                                // set back to 1 before the sprite is hidden, ready for the next
                                // opening.
                                us_3.alpha = 1;
                                us_3.enabled = false;
                                GameObjectPool.Instance.FindComponent<ChestRewardAdapter>("ChestRewardAdapter5").Spark();
                            }, true);
                            ta.enabled = true;
                        }, true);
                        // The stretch tween is enabled only after its finish handler is added.
                        tsr.enabled = true;
                        SingletonScript<ShooterSoundManager>.Instance.PlayEffect("fx_crate", false);
                    }, 0.8f);
                }, delegate 
                {
                    SingletonScript<ShooterUIManager>.Instance.Next("STATE_SHOP");
                }));
            }
            else
            {
                // Mirrors the multi-reward branch using the chestopen1 objects,
                // STATE_CHEST_REWARD1 and ChestRewardAdapter1, and plays "fx_crate 2" instead of
                // "fx_crate".
                SingletonScript<ShooterUIManager>.Instance.Next("STATE_CHEST_OPEN1", new TipsDialog.Message(info.icon, info.name, info.tips, "Tap To Open", info.icon, delegate
                {
                    TweenStretchRelative tsr_01 = GameObjectPool.Instance.FindComponent<TweenStretchRelative>("chestopen1_dialog_reward_bg1");
                    tsr_01.ResetToBeginning();
                    tsr_01.enabled = true;
                    TweenStretchRelative tsr_02 = GameObjectPool.Instance.FindComponent<TweenStretchRelative>("chestopen1_dialog_reward_bg2");
                    tsr_02.ResetToBeginning();
                    tsr_02.enabled = true;
                    TweenRotation tr_01 = GameObjectPool.Instance.FindComponent<TweenRotation>("chestopen1_dialog_reward_bg1");
                    tr_01.ResetToBeginning();
                    tr_01.enabled = true;
                    TweenRotation tr_02 = GameObjectPool.Instance.FindComponent<TweenRotation>("chestopen1_dialog_reward_bg2");
                    tr_02.ResetToBeginning();
                    tr_02.enabled = true;


                    UISprite us_01 = GameObjectPool.Instance.FindComponent<UISprite>("chestopen1_dialog_reward_bg1");
                    UISprite us_02 = GameObjectPool.Instance.FindComponent<UISprite>("chestopen1_dialog_reward_bg2");
                    us_01.enabled = true;
                    us_02.enabled = true;

                    SingletonScript<Handler>.Instance.HandleDelay(delegate
                    {
                        SingletonScript<ShooterSoundManager>.Instance.PlayEffect("fx_levelup", true);
                        UISprite us_3 = GameObjectPool.Instance.FindComponent<UISprite>("light_white"); 
                        us_3.enabled = true;
                        TweenStretchRelative tsr = us_3.GetComponent<TweenStretchRelative>();
                        tsr.ResetToBeginning(); 
                        EventDelegate.Add(tsr.onFinished, delegate
                        {
                            SingletonScript<ShooterUIManager>.Instance.Next("STATE_SHOP");
                            SingletonScript<ShooterUIManager>.Instance.Next("STATE_CHEST_REWARD1");
                            TweenAlpha ta = us_3.GetComponent<TweenAlpha>();
                            ta.ResetToBeginning();
                            EventDelegate.Add(ta.onFinished, delegate
                            {
                                tsr_01.enabled = false;
                                tsr_02.enabled = false;
                                tr_01.enabled = false;
                                tr_02.enabled = false;
                                us_01.enabled = false;
                                us_02.enabled = false;
                                us_3.alpha = 1;
                                us_3.enabled = false;
                                GameObjectPool.Instance.FindComponent<ChestRewardAdapter>("ChestRewardAdapter1").Spark();
                            }, true);
                            ta.enabled = true;
                        }, true);
                        tsr.enabled = true;
                        SingletonScript<ShooterSoundManager>.Instance.PlayEffect("fx_crate 2", false);
                    }, 0.8f);
                }, delegate
                {
                    SingletonScript<ShooterUIManager>.Instance.Next("STATE_SHOP");
                }));
            }
            // The open counter and the analytics event run inside the purchase callback, right
            // after the dialog is requested. They do not wait for the animation or a tap.
            Singleton<GameContext>.Instance.st_crate_open++;
            Singleton<FlurryLogger>.Instance.Chest_Consume(itemInfo.ID);
        });
        // Reset runs as soon as BuyItemInfo returns, whether or not its callback has already
        // fired.
        Reset();
    }
}
