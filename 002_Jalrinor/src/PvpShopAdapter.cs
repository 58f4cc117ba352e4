/*
 * Lists PVP shop items and buys them. Reset, fed by OnRecv while the component lives, replaces
 * Items from shop, ranking, login and monthly-top responses; ResetView fills each row and binds
 * its button to OnBuyClick. OnBuyClick sends a consume request through the network state, and Last
 * returns from that state and shows either the bought item in the chest reward dialog or a "Medal
 * not enough" toast.
 */
using Jalrinor.UI;
using System.Collections.Generic;

using UnityEngine;
using Jalrinor.Cs;
using System;
using com.veltevia.gameserver.shooter;
using Jalrinor.Excel;
using System.Linq;

public class PvpShopAdapter : AbsListAdapter<ShooterResponse.Types.ShopItem>
{
    void Start()
    {
		ShooterClientPool.Instance.onRecv += OnRecv;
	}
	
	void OnDestroy()
    {
		ShooterClientPool.Instance.onRecv -= OnRecv;
	}
	
	public void Reset(ShooterResponse response)
    {
        if(response == null)
        {
			return;
		}
		
		// Purchase results are handled in OnBuyClick's callback, so a buy response leaves the list
		// as it is.
		if(response.Code == ShooterResponseCode.RESPONSE_RESULT_GET_SHOP || 
			response.Code == ShooterResponseCode.RESPONSE_RESULT_GET_RANK || 
			response.Code == ShooterResponseCode.RESPONSE_RESULT_LOGIN ||
			response.Code == ShooterResponseCode.RESPONSE_RESULT_TOP9_MONTH)
		{

			Items = response.ShopItems.ShopItemList.ToList();

        }else if(response.Code == ShooterResponseCode.RESPONSE_RESULT_BUY_SHOP)
        {
        }
    }
    
    public override void ResetView(int index, GameObject view)
    {
        ShooterResponse.Types.ShopItem info = GetItem(index);

        if (info != null)
        {
            NGUIRes.SetText(GetViewComponent<UILabel>(view, "pvpshop_01_gunname02"), "x"+info.ItemCount);
            NGUIRes.SetText(GetViewComponent<UILabel>(view, "pvpshop_01_gunname01"), info.ItemTitle);

            NGUIRes.SetIcon(GetViewComponent<UISprite>(view, "pvpshop_01_gunimage01"), info.ItemIcon, true);
            NGUIRes.SetText(GetViewComponent<UILabel>(view, "pvpshop_01_nub11"), info.PriceCount.ToString());
            NGUIClick click = GetViewComponent<NGUIClick>(view, "pvpshop_01_btn10");
			// Views are reused, so earlier handlers are removed before this item is bound. Every
			// branch below binds the same item and handler.
			click.ClearListener();
			
			if(info.IsConsumables)
			{
				click.obj = info;
				click.onClick += OnBuyClick;
			}else
			{
				ItemInfo item = ShooterData.Instance.GetItemInfo(info.ItemId);
				if(item != null && item.count >= 1)
				{
					click.obj = info;
					click.onClick += OnBuyClick;
				}else
				{
					click.obj = info;
					click.onClick += OnBuyClick;
				}
			}
        }
    }
    
    void OnBuyClick(GameObject go, object obj)
    {
        ShooterResponse.Types.ShopItem info = (ShooterResponse.Types.ShopItem)obj;
		
		// Time.time at the click; the response callback measures the request's duration from it.
		float startTime = Time.time;

		Action<ShooterResponse> action = (response) => {
			// If the request took over one second the result is shown at once; otherwise it is
			// shown 0.3 s later through the handler's delay.
			if((Time.time - startTime) > 1)
			{
				Last(info, response);
			}else
			{
				SingletonScript<Handler>.Instance.HandleDelay((_) => {
					Last(info, response);
				}, 0.3f);
			}
		};
		ShooterUIManager.Instance.Next("STATE_NET", ShooterClientPool.Instance.Consume(info.ItemId), action);
    }

	void Last(ShooterResponse.Types.ShopItem info, ShooterResponse response)
	{
		// With no response nothing runs, not even the return from the network state.
		if (response == null)
		{
			return;
		}
		// Leaves the network state before showing the result.
		ShooterUIManager.Instance.Last();
		if (response.Consume != null && response.Consume.Done)
		{
			ItemInfo ii = ShooterData.Instance.GetItemInfo(info.ItemId);
			RewardInfo reward = new RewardInfo();
			reward.ItemInfo_ID = info.ItemId;
			reward.rewardCount = info.ItemCount;
			ChestRewardAdapter toReward = GameObjectPool.Instance.FindComponent<ChestRewardAdapter>("ChestRewardAdapter1");
			// The chest reward dialog shows a single entry: the bought item with the shop item's
			// count.
			toReward.Items = new List<RewardInfo>() { reward };
			toReward.Reset();
			
			// currentState is marked available before moving on to STATE_CHEST_REWARD1.
			ShooterUIManager.Instance.currentState.IsAvailable = true;
			ShooterUIManager.Instance.Next("STATE_CHEST_REWARD1");
			// Local item data is updated with the bought count after the dialog is opened.
			ShooterData.Instance.UpdateItemInfo("Buy", ii, info.ItemCount, true, true);
			Singleton<FlurryLogger>.Instance.PVP_Shop_Consume(info.ItemId);
		}
		else
		{
			SingletonScript<UIToaster>.Instance.Toast("Medal not enough");
		}
	}

    void OnRecv(ShooterResponse response)
    {
        Reset(response);
    }
}
