/*
 * Modal waiting screen for one server round trip. Entering it with a request and a response
 * callback sends the request. While the screen stays active, a reply with a matching session first
 * returns the UI to the previous state and is then passed to the callback. The constructor hooks
 * the client pool's receive and network-state events for the object's lifetime. The canRecv flag,
 * set on entry and cleared on exit, decides whether replies are acted on. Errors, timeouts,
 * mismatched sessions and two specific response codes show a toast and step back instead of
 * calling the callback.
 */
using System;
using System.Collections;
using UnityEngine;

public class NetState : AbsShooterDialogCoroutineUIState
{
    /// <summary>
    /// The request in flight and its callback, both set by Usurp from the messages; OnRecv matches
    /// replies against this request's session.
    /// </summary>
    private com.veltevia.gameserver.shooter.ShooterRequest request;
    private Action<com.veltevia.gameserver.shooter.ShooterResponse> responseAction;

    public NetState()
    {
        // Hooked once in the constructor rather than on entry, so these handlers fire even while
        // the state is inactive. OnRecv relies on canRecv, and OnNetworkStateChange on the
        // current-state name, to ignore events at other times.
        ShooterClientPool.Instance.onRecv += OnRecv;
        ShooterClientPool.Instance.onNetWorkStateChange += OnNetworkStateChange;
    }

    public override ShowType GetShowType()
    {
        return ShowType.Immediately;
    }

    /// <summary>
    /// Only ERROR and TIMEOUT are handled; other states pass through the switch with no effect.
    /// Both show a toast and step back only when this screen is current, so a drop on another
    /// screen just shows a message.
    /// </summary>
    private void OnNetworkStateChange(jalriNor.Net.NetworkState state)
    {
        switch (state)
        {
            case jalriNor.Net.NetworkState.ERROR:
                Jalrinor.Cs.SingletonScript<UIToaster>.Instance.Toast("Connect server failed!");
                if ("STATE_NET".Equals(Jalrinor.Cs.SingletonScript<ShooterUIManager>.Instance.currentStateName))
                {
                    Jalrinor.Cs.SingletonScript<ShooterUIManager>.Instance.Last();
                }
                break;
            case jalriNor.Net.NetworkState.TIMEOUT:
                Jalrinor.Cs.SingletonScript<UIToaster>.Instance.Toast("Check your network");
                if ("STATE_NET".Equals(Jalrinor.Cs.SingletonScript<ShooterUIManager>.Instance.currentStateName))
                {
                    Jalrinor.Cs.SingletonScript<ShooterUIManager>.Instance.Last();
                }
                break;
        }
    }

    /// <summary>
    /// True from an entry with a working network until exit; replies outside that window are
    /// dropped without a toast.
    /// </summary>
    bool canRecv = false;

    private void OnRecv(com.veltevia.gameserver.shooter.ShooterResponse response)
    {
        Dev.Log.D("OnRecv:" + DateTime.UtcNow.ToString());
        if (canRecv)
        {
            // A reply belongs to this screen only if both objects exist, the request has a
            // non-empty session, and the two sessions are equal. A reply carrying a different
            // session goes to the else branch.
            if (request != null && response != null && (!string.IsNullOrEmpty(request.Session)) && request.Session.Equals(response.Session))
            {
                // The screen is left before the callback runs, so the callback executes with the
                // previous state already restored.
                if ("STATE_NET".Equals(Jalrinor.Cs.SingletonScript<ShooterUIManager>.Instance.currentStateName))
                {
                    Jalrinor.Cs.SingletonScript<ShooterUIManager>.Instance.Last();
                }
                switch (response.Code)
                {
                    // These two codes end with a toast only: the callback is not invoked, so the
                    // caller receives nothing for them.
                    case com.veltevia.gameserver.ResponseCode.SESSION_INVALID:
                        Jalrinor.Cs.SingletonScript<UIToaster>.Instance.Toast("Connect server failed!");
                        break;
                    case com.veltevia.gameserver.ResponseCode.GET_PVP_REWARD_ERROR:
                        Jalrinor.Cs.SingletonScript<UIToaster>.Instance.Toast("Ranking list in counting!");
                        break;
                    default:
                        // Exceptions from the callback are logged and swallowed here, so they do
                        // not propagate to whatever raised onRecv.
                        try
                        {
                            if (null != responseAction)
                            {
                                responseAction(response);
                            }
                        }
                        catch (System.Exception e)
                        {
                            Dev.Log.E(e);
                        }
                        break;
                }
            }
            else
            {
                // While waiting, a null reply or one for another session counts as a failure: the
                // screen steps back with a toast. If the screen is no longer current, nothing
                // happens.
                if ("STATE_NET".Equals(Jalrinor.Cs.SingletonScript<ShooterUIManager>.Instance.currentStateName))
                {
                    Jalrinor.Cs.SingletonScript<ShooterUIManager>.Instance.Last();
                    Jalrinor.Cs.SingletonScript<UIToaster>.Instance.Toast("Connect server failed!");
                }
            }
        }
    }

    /// <summary>
    /// Reads always return true; assignments, such as the one in Usurp, still pass to the base.
    /// </summary>
    public override bool IsAvailable
    {
        get
        {
            return true;
        }
        set
        {
            base.IsAvailable = value;
        }
    }

    public override bool IsShowFeatureView()
    {
        return false;
    }

    /// <summary>
    /// Selects Usurp's path that builds a response locally and delivers it after a delay, in place
    /// of sending the request.
    /// </summary>
    bool debug = false;

    public override IEnumerator Usurp(Jalrinor.UI.AbsUIState state, params object[] messages)
    {
        // Network availability is checked first. Without it no request is sent, canRecv keeps its
        // earlier value, and the screen steps back if current.
        if (Platform.IsNetworkOk())
        {
            // Enabled before the request is sent, so the reply is accepted whenever it arrives.
            canRecv = true;
            // The fields are written only inside this delegate, so if it is not invoked they keep
            // the previous request and callback.
            ShooterMessageHelper.OnType(messages).Case<com.veltevia.gameserver.shooter.ShooterRequest, Action<com.veltevia.gameserver.shooter.ShooterResponse>>(delegate (com.veltevia.gameserver.shooter.ShooterRequest request, Action<com.veltevia.gameserver.shooter.ShooterResponse> responseAction)
            {
                this.request = request;
                this.responseAction = responseAction;
            });

            // The base opening runs to completion before the request goes out, so the waiting
            // screen is up first.
            IEnumerator coroutine = base.Usurp(state, messages);
            while (coroutine.MoveNext()) yield return coroutine.Current;

            IsAvailable = true;

            if (debug)
            {
                // Waits half a second before the locally built response is delivered.
                yield return new WaitForSeconds(0.5f);
                com.veltevia.gameserver.shooter.ShooterResponse.Builder responseBuilder = new com.veltevia.gameserver.shooter.ShooterResponse.Builder();
                // Copying the request's session lets the built response pass OnRecv's session
                // match.
                responseBuilder.Session = request.Session;

                //debug player info
                com.veltevia.gameserver.shooter.ShooterResponse.Types.ShooterUser.Builder player = new com.veltevia.gameserver.shooter.ShooterResponse.Types.ShooterUser.Builder();
                player.PublicId = "PublicId";
                player.Name = "Test Player";
                player.Score = 100;
                player.Rank = 12;
                player.Level = 2;
                player.Medal = 99;
                player.Challengers = string.Empty;
                player.Weapon1 = "WeaponInfo_01";
                player.Weapon1Levels = "1,1,1,1";
                player.Weapon2 = "WeaponInfo_02";
                player.Weapon2Levels = "2,2,2,2";


                // Four request codes share one reply, always tagged GET_RANK_ENEMIES, that holds
                // the player, four reward tiers, three enemies and six shop items.
                switch (request.Code)
                {
                    case com.veltevia.gameserver.shooter.RequestCode.GET_RANK_ENEMIES:
                    case com.veltevia.gameserver.shooter.RequestCode.START_LEVEL:
                    case com.veltevia.gameserver.shooter.RequestCode.START_ELITE_LEVEL:
                    case com.veltevia.gameserver.shooter.RequestCode.START_PVP:
                        com.veltevia.gameserver.shooter.ShooterResponse.Types.ShooterEnemies.Builder enemies = new com.veltevia.gameserver.shooter.ShooterResponse.Types.ShooterEnemies.Builder();

                        responseBuilder.Code = com.veltevia.gameserver.ResponseCode.GET_RANK_ENEMIES;

                        responseBuilder.Player = player.Build();

                        com.veltevia.gameserver.shooter.ShooterResponse.Types.RewardInfos.Builder rewardInfosBuilder = new com.veltevia.gameserver.shooter.ShooterResponse.Types.RewardInfos.Builder();
                        com.veltevia.gameserver.shooter.ShooterResponse.Types.RewardInfo.Builder rewardInfoBuilder = new com.veltevia.gameserver.shooter.ShooterResponse.Types.RewardInfo.Builder();
                        com.veltevia.gameserver.shooter.ShooterResponse.Types.Rewards.Builder rewardsBuidler = new com.veltevia.gameserver.shooter.ShooterResponse.Types.Rewards.Builder();
                        com.veltevia.gameserver.shooter.ShooterResponse.Types.Reward.Builder rewardBuilder = new com.veltevia.gameserver.shooter.ShooterResponse.Types.Reward.Builder();
                        // The reward period ends three days from now, converted by BgTimerItem
                        // into its Java-style timestamp form.
                        rewardInfosBuilder.EndTime = BgTimer.BgTimerItem.DateTimeToJavaTimeStamp(DateTime.UtcNow.AddDays(3));

                        // Tiers cover ranks 1-5, 6-10, 11-50 and 51-100. One info builder is
                        // reused, with its title, contents and rank bounds reassigned before each
                        // Build.
                        rewardInfoBuilder.Title = "Title1";
                        rewardInfoBuilder.Contents = "Contents1";
                        rewardInfoBuilder.RankMin = 1;
                        rewardInfoBuilder.RankMax = 5;
                        rewardBuilder.ItemTitle = "ItemTitle1";
                        rewardBuilder.ItemId = "item01";
                        rewardBuilder.ItemIcon = "UI/All0.money_02";
                        rewardBuilder.ItemCount = 10;
                        // One reward builder is reused; each AddReward receives the message built
                        // from the fields set just before it.
                        rewardsBuidler.AddReward(rewardBuilder.Build());
                        rewardBuilder.ItemTitle = "ItemTitle2";
                        rewardBuilder.ItemId = "item02";
                        rewardBuilder.ItemIcon = "UI/All0.gold_02";
                        rewardBuilder.ItemCount = 100;
                        rewardsBuidler.AddReward(rewardBuilder.Build());
                        rewardBuilder.ItemTitle = "ItemTitle3";
                        rewardBuilder.ItemId = "item03";
                        rewardBuilder.ItemIcon = "UI/All0.power_02";
                        rewardBuilder.ItemCount = 1000;
                        rewardsBuidler.AddReward(rewardBuilder.Build());
                        rewardInfoBuilder.SetRewards(rewardsBuidler.Build());
                        rewardInfosBuilder.AddRewardInfo(rewardInfoBuilder.Build());

                        rewardInfoBuilder.Title = "Title2";
                        rewardInfoBuilder.Contents = "Contents2";
                        rewardInfoBuilder.RankMin = 6;
                        rewardInfoBuilder.RankMax = 10;
                        rewardInfosBuilder.AddRewardInfo(rewardInfoBuilder.Build());

                        rewardInfoBuilder.Title = "Title3";
                        rewardInfoBuilder.Contents = "Contents3";
                        rewardInfoBuilder.RankMin = 11;
                        rewardInfoBuilder.RankMax = 50;
                        rewardInfosBuilder.AddRewardInfo(rewardInfoBuilder.Build());

                        rewardInfoBuilder.Title = "Title4";
                        rewardInfoBuilder.Contents = "Contents4";
                        rewardInfoBuilder.RankMin = 51;
                        rewardInfoBuilder.RankMax = 100;
                        rewardInfosBuilder.AddRewardInfo(rewardInfoBuilder.Build());

                        responseBuilder.RewardInfos = rewardInfosBuilder.Build();

                        // The player builder is reused for the enemies. It gains the reward list,
                        // and each enemy gets a random name plus its own level, rank and medal
                        // reward, e.g. level 5, rank 5, 30 medals for the first.
                        player.Rewards = rewardsBuidler.Build();
                        player.Name = "Enemy" + UnityEngine.Random.value;
                        player.Level = 5;
                        player.Rank = 5;
                        player.MedalReward = 30;

                        enemies.AddEnemies(player.Build());
                        player.Name = "Enemy" + UnityEngine.Random.value;
                        player.Level = 4;
                        player.Rank = 15;
                        player.MedalReward = 20;
                        enemies.AddEnemies(player.Build());
                        player.Name = "Enemy" + UnityEngine.Random.value;
                        player.Level = 3;
                        player.Rank = 25;
                        player.MedalReward = 10;
                        enemies.AddEnemies(player.Build());

                        responseBuilder.Enemies = enemies.Build();

                        // Six shop items, each priced in item01 with a price equal to its count;
                        // e.g. WeaponInfo_03 gives 30 for a price of 30.
                        com.veltevia.gameserver.shooter.ShooterResponse.Types.ShopItems.Builder shopItemsBuilder = new com.veltevia.gameserver.shooter.ShooterResponse.Types.ShopItems.Builder();
                        com.veltevia.gameserver.shooter.ShooterResponse.Types.ShopItem.Builder shopItemBuilder = new com.veltevia.gameserver.shooter.ShooterResponse.Types.ShopItem.Builder();
                        shopItemBuilder.ItemId = "WeaponInfo_01";
                        shopItemBuilder.ItemTitle = "WeaponInfo_01";
                        shopItemBuilder.ItemIcon = "UI/weapons.Gun2D_submachine_01";
                        shopItemBuilder.ItemCount = 10;
                        shopItemBuilder.PriceType = "item01";
                        shopItemBuilder.PriceCount = 10;
                        shopItemsBuilder.AddShopItem(shopItemBuilder.Build());

                        shopItemBuilder.ItemId = "WeaponInfo_02";
                        shopItemBuilder.ItemTitle = "WeaponInfo_02";
                        shopItemBuilder.ItemIcon = "UI/weapons.Gun2D_submachine_02";
                        shopItemBuilder.ItemCount = 20;
                        shopItemBuilder.PriceType = "item01";
                        shopItemBuilder.PriceCount = 20;
                        shopItemsBuilder.AddShopItem(shopItemBuilder.Build());

                        shopItemBuilder.ItemId = "WeaponInfo_03";
                        shopItemBuilder.ItemTitle = "WeaponInfo_03";
                        shopItemBuilder.ItemIcon = "UI/weapons.Gun2D_submachine_03";
                        shopItemBuilder.ItemCount = 30;
                        shopItemBuilder.PriceType = "item01";
                        shopItemBuilder.PriceCount = 30;
                        shopItemsBuilder.AddShopItem(shopItemBuilder.Build());

                        shopItemBuilder.ItemId = "WeaponInfo_04";
                        shopItemBuilder.ItemTitle = "WeaponInfo_04";
                        shopItemBuilder.ItemIcon = "UI/weapons.Gun2D_submachine_04";
                        shopItemBuilder.ItemCount = 40;
                        shopItemBuilder.PriceType = "item01";
                        shopItemBuilder.PriceCount = 40;
                        shopItemsBuilder.AddShopItem(shopItemBuilder.Build());

                        shopItemBuilder.ItemId = "WeaponInfo_05";
                        shopItemBuilder.ItemTitle = "WeaponInfo_05";
                        shopItemBuilder.ItemIcon = "UI/weapons.Gun2D_submachine_05";
                        shopItemBuilder.ItemCount = 50;
                        shopItemBuilder.PriceType = "item01";
                        shopItemBuilder.PriceCount = 50;
                        shopItemsBuilder.AddShopItem(shopItemBuilder.Build());

                        shopItemBuilder.ItemId = "WeaponInfo_06";
                        shopItemBuilder.ItemTitle = "WeaponInfo_06";
                        shopItemBuilder.ItemIcon = "UI/weapons.Gun2D_submachine_06";
                        shopItemBuilder.ItemCount = 60;
                        shopItemBuilder.PriceType = "item01";
                        shopItemBuilder.PriceCount = 60;
                        shopItemsBuilder.AddShopItem(shopItemBuilder.Build());

                        responseBuilder.ShopItems = shopItemsBuilder.Build();
                        break;
                    // CONSUME echoes the requested item id and count back with Done set to true.
                    case com.veltevia.gameserver.shooter.RequestCode.CONSUME:
                        responseBuilder.Code = com.veltevia.gameserver.ResponseCode.CONSUME;
                        responseBuilder.Player = player.Build();
                        com.veltevia.gameserver.shooter.ShooterResponse.Types.Consume.Builder consumeBuilder = new com.veltevia.gameserver.shooter.ShooterResponse.Types.Consume.Builder();
                        consumeBuilder.ItemId = request.Consume.ItemId;
                        consumeBuilder.ItemCount = request.Consume.ItemCount;
                        consumeBuilder.Done = true;
                        responseBuilder.Consume = consumeBuilder.Build();
                        break;
                    // Any other request code gets back a response carrying only the copied
                    // session.
                    default:
                        break;
                }

                // Delivered through the client pool's debug entry instead of a direct call to
                // OnRecv.
                ShooterClientPool.Instance.OnRecvDebug(responseBuilder.Build());
            }
            else
            {
                Dev.Log.D("OnSend:" + DateTime.UtcNow.ToString());
                // On this path the request goes to the client pool, and its reply arrives later
                // through OnRecv.
                ShooterClientPool

                .Instance.SendRequest(request);
            }
        }
        else
        {
            Jalrinor.Cs.SingletonScript<UIToaster>.Instance.Toast("Check your network");
            if ("STATE_NET".Equals(Jalrinor.Cs.SingletonScript<ShooterUIManager>.Instance.currentStateName))
            {
                Jalrinor.Cs.SingletonScript<ShooterUIManager>.Instance.Last();
            }
        }
    }

    public override IEnumerator Usurped(Jalrinor.UI.AbsUIState state, params object[] messages)
    {
        // Cleared before the base exit runs, so any reply arriving after the screen closes is
        // ignored.
        canRecv = false;
        IEnumerator coroutine = base.Usurped(state, messages);
        while (coroutine.MoveNext()) yield return coroutine.Current;
    }

    public override IEnumerator Suppressed(Jalrinor.UI.AbsUIState state, params object[] messages)
    {
        // Being covered by another state counts as leaving too: a reply received while covered is
        // dropped, not held.
        canRecv = false;
        IEnumerator coroutine = base.Suppressed(state, messages);
        while (coroutine.MoveNext()) yield return coroutine.Current;
    }

    public override string GoName()
    {
        return "netpanel";
    }

    public override string Key()
    {
        return "STATE_NET";
    }

    /// <summary>
    /// Return target after waiting. A missing previous state or either loading screen maps to
    /// STATE_MAIN, and STATE_PVP_REWARDED maps to STATE_PVP. Stepping back through this getter
    /// therefore never lands on those three states; any other previous state is returned as is.
    /// </summary>
    public override Jalrinor.UI.AbsUIState LastState
    {
        get
        {
            if (base.LastState == null || base.LastState.Key().Equals("STATE_LOADING") || base.LastState.Key().Equals("STATE_LOADING_MISSION"))
            {
                return Jalrinor.Cs.SingletonScript<ShooterUIManager>.Instance.Get("STATE_MAIN");
            }
            else if (base.LastState.Key() == "STATE_PVP_REWARDED")
            {
                return Jalrinor.Cs.SingletonScript<ShooterUIManager>.Instance.Get("STATE_PVP");
            }
            else
            {
                return base.LastState;
            }
        }
        // Writes are stored unchanged; the redirection applies only when reading.
        set
        {
            base.LastState = value;
        }
    }
}
