/*
 * Shows collection sets that trade four required items for a reward item, and handles the
 * exchange. Start loads every CollectionInfo row and hides the table. For each row, ResetView
 * compares the owned count of each required item with the required count, colours the counts, and
 * swaps between ready and not-ready buttons. OnExchange calls ShooterData.Collect and opens a
 * reward dialog from either of its two callbacks. Both dialog actions show a floating balloon with
 * the gain and step back with Last.
 */
using System.Collections.Generic;
using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.Excel;

public class CollectionAdapter : AbsUITableListAdapter<CollectionInfo>
{
    // Use this for initialization
    void Start()
    {
        // The table's GameObject is deactivated right after Items is set, so it stays hidden until
        // something else activates it.
        this.Items = ShooterData.Instance.SelectAll<CollectionInfo>();
        uiTable.gameObject.SetActiveRecursively(false);     
    }

    public override void Reset()
    {
        base.Reset();
    }

    /// <summary>
    /// Each label reads "owned/required". For example, owning 3 of an item that needs 5 shows "3/5"
    /// in red, and owning 5 or more turns it white.
    /// </summary>
    public override void ResetView(int index, GameObject view)
    {
       CollectionInfo collection = GetItem(index);
       ItemInfo collection_item = ShooterData.Instance.GetItemInfo(collection.item_id);
       ItemInfo collection_01 = ShooterData.Instance.GetItemInfo(collection.collection_01);
       ItemInfo collection_02 = ShooterData.Instance.GetItemInfo(collection.collection_02);
       ItemInfo collection_03 = ShooterData.Instance.GetItemInfo(collection.collection_03);
       ItemInfo collection_04 = ShooterData.Instance.GetItemInfo(collection.collection_04);

       GetViewComponent<UILabel>(view, "card_01_nub300").text = collection_01.count + "/" + collection.collection_01_count;
       GetViewComponent<UILabel>(view, "card_01_nub301").text = collection_02.count + "/" + collection.collection_02_count;
       GetViewComponent<UILabel>(view, "card_01_nub302").text = collection_03.count + "/" + collection.collection_03_count;
       GetViewComponent<UILabel>(view, "card_01_nub303").text = collection_04.count + "/" + collection.collection_04_count;
        NGUIRes.SetIcon(GetViewComponent<UISprite>(view, "card_01_card00"), collection_01.icon);
        NGUIRes.SetIcon(GetViewComponent<UISprite>(view, "card_01_card01"), collection_02.icon);
        NGUIRes.SetIcon(GetViewComponent<UISprite>(view, "card_01_card02"), collection_03.icon);
        NGUIRes.SetIcon(GetViewComponent<UISprite>(view, "card_01_card03"), collection_04.icon);                                    
        NGUIRes.SetIcon(GetViewComponent<UISprite>(view, "card_01_item01"), collection.item_icon); 
        // The reward amount is shown with an uppercase "X", as in "X2".
        GetViewComponent<UILabel>(view, "card_01_nub12").text = "X" + collection.item_count;

        if (collection_01.count >= collection.collection_01_count)
        {
            GetViewComponent<UILabel>(view, "card_01_nub300").color = Color.white;
        }
        else
        {
            GetViewComponent<UILabel>(view, "card_01_nub300").color = Color.red;
        }

        if (collection_02.count >= collection.collection_02_count)
        {
            GetViewComponent<UILabel>(view, "card_01_nub301").color = Color.white;
        }
        else
        {
            GetViewComponent<UILabel>(view, "card_01_nub301").color = Color.red;
        }

        if (collection_03.count >= collection.collection_03_count)
        {
            GetViewComponent<UILabel>(view, "card_01_nub302").color = Color.white;
        }
        else
        {
            GetViewComponent<UILabel>(view, "card_01_nub302").color = Color.red;
        }

        if (collection_04.count >= collection.collection_04_count)
        {
            GetViewComponent<UILabel>(view, "card_01_nub303").color = Color.white;
        }
        else
        {
            GetViewComponent<UILabel>(view, "card_01_nub303").color = Color.red;
        }

        // The set counts as ready only when all four owned counts reach their requirement. Then
        // btn02 and btnexchange01 show, and otherwise btn06 and btnexchange02 show.
        if (collection_01.count >= collection.collection_01_count && collection_02.count >= collection.collection_02_count
            && collection_03.count >= collection.collection_03_count && collection_04.count >= collection.collection_04_count)
        {
            GetViewComponent<UIWidget>(view, "card_01_btn02").enabled = true;
            GetViewComponent<UIWidget>(view, "card_01_btn06").enabled = false;
            GetViewComponent<UIWidget>(view, "card_01_btnexchange01").enabled = true;
            GetViewComponent<UIWidget>(view, "card_01_btnexchange02").enabled = false;
       
        }
        else
        {
            GetViewComponent<UIWidget>(view, "card_01_btn02").enabled = false;
            GetViewComponent<UIWidget>(view, "card_01_btn06").enabled = true;
            GetViewComponent<UIWidget>(view, "card_01_btnexchange01").enabled = false;
            GetViewComponent<UIWidget>(view, "card_01_btnexchange02").enabled = true;
        }
        

        // The exchange listener is attached to btn02 in both states; only its widget's enabled
        // flag differs.
        NGUIClick click = GetViewComponent<NGUIClick>(view, "card_01_btn02");
        click.ClearListener();
        // The CollectionInfo stored in obj is what OnExchange receives and casts back.
        click.obj = collection;
        click.onClick += OnExchange;
    }

    void OnExchange(GameObject go, object obj)
    {
        CollectionInfo collectionInfo = (CollectionInfo)obj;
        // Collect takes two callbacks. The first receives a list of rewards, and the second
        // receives a single item and a count.
        ShooterData.Instance.Collect(collectionInfo, delegate(List<RewardInfo> results)
        {
            // The dialog shows only the first reward, so the list must hold at least one entry.
            RewardInfo rewardInfo = results[0];
            ItemInfo itemInfo = ShooterData.Instance.GetItemInfo(rewardInfo.ItemInfo_ID);
            // Both dialog actions do the same thing: a balloon over reward_dialog_btn01 shows
            // "+count", and then Last is called.
            SingletonScript<ShooterUIManager>.Instance.Next("STATE_REWARD", new TipsDialog.Message(string.Empty, "Lottery Reward", "+" + rewardInfo.rewardCount, "COLLECT", itemInfo.icon, delegate
            {
                SingletonScript<UIBallon>.Instance.Show(GameObjectPool.Instance.FindComponent<UIAnchor>("reward_dialog_btn01"), itemInfo.icon, "+" + rewardInfo.rewardCount, new Vector2(0, 0.1f), new Vector2(0, 0), 0.75f);
                SingletonScript<ShooterUIManager>.Instance.Last();
            }, delegate
            {
                SingletonScript<UIBallon>.Instance.Show(GameObjectPool.Instance.FindComponent<UIAnchor>("reward_dialog_btn01"), itemInfo.icon, "+" + rewardInfo.rewardCount, new Vector2(0, 0.1f), new Vector2(0, 0), 0.75f);
                SingletonScript<ShooterUIManager>.Instance.Last();
            }));
        }, delegate(ItemInfo itemInfo, int count)
        {
            SingletonScript<ShooterUIManager>.Instance.Next("STATE_REWARD", new TipsDialog.Message(string.Empty, "Lottery Reward", "+" + count, "COLLECT", itemInfo.icon, delegate
            {
                SingletonScript<UIBallon>.Instance.Show(GameObjectPool.Instance.FindComponent<UIAnchor>("reward_dialog_btn01"), itemInfo.icon, "+" + count, new Vector2(0, 0.1f), new Vector2(0, 0), 0.75f);
                SingletonScript<ShooterUIManager>.Instance.Last();
            }, delegate
            {
                SingletonScript<UIBallon>.Instance.Show(GameObjectPool.Instance.FindComponent<UIAnchor>("reward_dialog_btn01"), itemInfo.icon, "+" + count, new Vector2(0, 0.1f), new Vector2(0, 0), 0.75f);
                SingletonScript<ShooterUIManager>.Instance.Last();
            }));
        });
        // Reset runs as soon as Collect returns, whether or not a callback has fired.
        Reset();
    }

}
