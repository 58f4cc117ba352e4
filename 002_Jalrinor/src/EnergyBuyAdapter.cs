/*
 * Runs the energy shop panel with two purchases: a full energy refill and an extra slot that
 * doubles the energy limit. Start caches the energy and extra-slot item records, plus the records
 * of the items they are priced in, then hooks up both buttons. The refill callback fills energy,
 * resets every EnergyAdapter under _UI, returns to the previous UI state and logs the purchase.
 * The slot callback doubles count_limit, saves and posts the energy record, and refreshes the
 * panel.
 */
using Jalrinor.Cs;
using Jalrinor.Events;
using Jalrinor.Excel;
using UnityEngine;

public class EnergyBuyAdapter : MonoBehaviour
{
    public NGUIClick fullEnergyBtn;
    public NGUIClick extraSlotBtn;
    public ItemInfo fullEnergy;
    public ItemInfo fullEnergyPrice;
    public ItemInfo extraSlot;
    public ItemInfo extraSlotPrice;
    public UISprite fullEnergyIcon;
    public UILabel fullEnergyLabel;
    public UISprite extraSlotIcon;
    public UILabel extraSlotLabel;

    // Use this for initialization
    void Start ()
    {
        fullEnergy = ShooterData.Instance.GetEnergyInfo();
        fullEnergyPrice = ShooterData.Instance.GetItemInfo(fullEnergy.price);
        extraSlot = ShooterData.Instance.GetExtraSlot();
        extraSlotPrice = ShooterData.Instance.GetItemInfo(extraSlot.price);
        UpdateInfo();
        fullEnergyBtn.onClick += OnFullEnergy;
        extraSlotBtn.onClick += OnExtraSlot;
    }

    void UpdateInfo()
    {
        // Once the slot is owned (count of 1 or more), the button, icon and label turn grey.
        // OnExtraSlot checks the same condition, so the grey button does nothing.
        if(extraSlot.count >= 1)
        {
            extraSlotBtn.GetComponent<UISprite>().color = Color.gray;
            extraSlotIcon.color = Color.gray;
            extraSlotLabel.color = Color.gray;
        }
        else
        {
            extraSlotBtn.GetComponent<UISprite>().color = Color.white;
            extraSlotIcon.color = Color.white;
            extraSlotLabel.color = Color.white;
        }
        // Only the refill's cost is shown: the icon comes from the price item's record, and the
        // number comes from the energy record's price_count.
        NGUIRes.SetIcon(fullEnergyIcon, fullEnergyPrice.icon, true);
        NGUIRes.SetText(fullEnergyLabel, fullEnergy.price_count.ToString());
    }

    void OnFullEnergy(GameObject go, object obj)
    {

        ShooterData.Instance.BuyItemInfo(fullEnergy, 1, delegate(ItemInfo itemInfo)
        {
            SingletonScript<EnergyManager>.Instance.FillEnergy();
            GameObject ui = GameObjectPool.Instance.Find("_UI");
            // Every EnergyAdapter under the _UI object is reset directly, so each one shows the
            // refilled count at once.
            EnergyAdapter[] adapters = ui.GetComponentsInChildren<EnergyAdapter>();
            for(int i=0;i<adapters.Length;i++)
            {
                adapters[i].Reset();
            }
            SingletonScript<ShooterUIManager>.Instance.Last(new object[0]);
            Jalrinor.Cs.Singleton<FlurryLogger>.Instance.Energy_Purchased(Jalrinor.Cs.Singleton<GameContext>.Instance.st_install_day, Jalrinor.Cs.Singleton<GameContext>.Instance.st_mission_max);
        }, null);
    }

    void OnExtraSlot(GameObject go, object obj)
    {
        if(extraSlot.count < 1)
        {
            ShooterData.Instance.BuyItemInfo(extraSlot, 1, delegate(ItemInfo itemInfo)
            {
                // For example, a limit of 50 becomes 100. Update saves the record, and Post sends
                // it to ItemInfo listeners.
                fullEnergy.count_limit *= 2;
                ShooterData.Instance.Update(fullEnergy);
                EventManager.Instance.Post(fullEnergy);
                UpdateInfo();
            }, null);
        }
    }

}
