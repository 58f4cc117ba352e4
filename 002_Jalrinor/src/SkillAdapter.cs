/*
 * Fills a pre-match skill panel with three fixed skill slots, built from the skill IDs the player
 * has chosen in GameContext, and one random-skill slot, then wires their buy and tips buttons.
 * Each NGUIClick carries its data in `obj`, and the shared click handlers cast it back: ItemInfo
 * for buy buttons, and SkillInfo or ItemInfo for tips buttons. A fixed skill is bought through
 * ShooterData.BuyItemInfo in packs of three. The random skill is paid for here by lowering the
 * price item's count directly; ShooterData.RandomSkill then picks the skill, its ID is stored as
 * the extra player skill, and the ReadyAdapter on "_UI" is reset.
 */
using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.Excel;

public class SkillAdapter : MonoBehaviour
{
    /// <summary>
    /// Widgets for one skill slot, serializable so the inspector can assign them.
    /// </summary>
    [System.Serializable]
    public class SkillView
    {
        public UISprite icon;
        public UILabel name;
        public UILabel count;
        public UISprite priceIcon;
        public UILabel price;
        public NGUIClick buy;
        public NGUIClick tips;
    }

    public SkillView randomSkill;
    public SkillView skill1;
    public SkillView skill2;
    public SkillView skill3;

    public UILabel randomSkillDescription;

    /// <summary>
    /// Handlers are attached with += and never removed, so this setup expects to run once for each
    /// component.
    /// </summary>
    void Start()
    {
        SkillInfo skillInfo1 = ShooterData.Instance.GetSkillInfo(Singleton<GameContext>.Instance.player_skill1);
        SkillInfo skillInfo2 = ShooterData.Instance.GetSkillInfo(Singleton<GameContext>.Instance.player_skill2);
        SkillInfo skillInfo3 = ShooterData.Instance.GetSkillInfo(Singleton<GameContext>.Instance.player_skill3);
        SetSkill(skill1, skillInfo1);
        SetSkill(skill2, skillInfo2);
        SetSkill(skill3, skillInfo3);

        ItemInfo randomSkillInfo = ShooterData.Instance.GetRandomSkill();
        // The random skill's `price` field holds the ID of the currency item, whose icon is shown
        // beside the price.
        ItemInfo randomSkillPriceInfo = ShooterData.Instance.GetItemInfo(randomSkillInfo.price);
        randomSkill.price.text = randomSkillInfo.price_count.ToString();
        randomSkill.name.text = randomSkillInfo.name;
        NGUIRes.SetIcon(randomSkill.priceIcon, randomSkillPriceInfo.icon, true);
        // Both buttons carry the random skill's ItemInfo, which OnRandomSkillClick and OnTipsClick
        // read back from `obj`.
        randomSkill.buy.obj = randomSkillInfo;
        randomSkill.buy.onClick += new NGUIClick.OnClick(OnRandomSkillClick);
        randomSkill.tips.obj = randomSkillInfo;
        randomSkill.tips.onClick += new NGUIClick.OnClick(OnTipsClick);
    }

    /// <summary>
    /// Pays for a random skill if the player holds enough of the currency item. For example, with
    /// price_count 5 and 12 owned, the count drops to 7 on the ItemInfo object itself, and
    /// UpdateItemInfo is then called with an amount of 0.
    /// </summary>
    public void OnRandomSkillClick(GameObject go, object obj)
    {
        ItemInfo info = (ItemInfo)obj;
        ItemInfo tokenInfo = ShooterData.Instance.GetItemInfo(info.price);
        int price = info.price_count * 1;
        if (tokenInfo.count >= price)
        {
            SingletonScript<ShooterSoundManager>.Instance.PlayEffect("fx_moneyout", false);
            tokenInfo.count -= price;
            ShooterData.Instance.UpdateItemInfo("Buy", tokenInfo, 0, true, true);
            GameObjectPool.Instance.FindComponent<UILabel>("ready_01_time01").enabled = true;
            GameObjectPool.Instance.FindComponent<UISprite>("ready_01_warning02").enabled = true;
            // The skill is rolled only after payment, and its ID replaces any earlier extra skill
            // in player_skill_extra.
            SkillInfo skillInfo = ShooterData.Instance.RandomSkill();
            Singleton<GameContext>.Instance.player_skill_extra = skillInfo.ID;
            randomSkillDescription.text = skillInfo.description;
            GameObjectPool.Instance.FindComponent<UIWidget>("ready_01_time01").enabled = true;
            GameObjectPool.Instance.FindComponent<UIWidget>("ready_01_warning02").enabled = true;
            // An "EnergyExtra" skill sets tmp_energy_free, and any other skill clears it, so an
            // earlier roll's flag does not linger. Both branches reset the ReadyAdapter so it
            // picks up the flag.
            if (skillInfo.tag == "EnergyExtra")
            {
                Singleton<GameContext>.Instance.tmp_energy_free = true;
                GameObjectPool.Instance.FindComponent<ReadyAdapter>("_UI").Reset();
            }
            else
            {
                Singleton<GameContext>.Instance.tmp_energy_free = false;
                GameObjectPool.Instance.FindComponent<ReadyAdapter>("_UI").Reset();
            }
            Jalrinor.Cs.Singleton<Jalrinor.Tasks.TaskManager>.Instance.Submit(new UIParticleTask("ready_01_start01", "UIHalo103Loader", 1f));
        }
        else
        {
            // When the player is short, nothing is deducted. The item's ID is recorded as both
            // open type and buy type, and a NotEnough event is posted for whatever handles it.
            Singleton<GameContext>.Instance.tmp_open_type = info.ID;
            Singleton<GameContext>.Instance.tmp_buy_type = info.ID;
            Jalrinor.Events.EventManager.Instance.Post(new ShooterData.ItemInfoEvent(info, ShooterData.ItemInfoEvent.Type.NotEnough));
        }
    }

    /// <summary>
    /// Buys three units of the clicked skill item. The callback plays a sound, adds 3 to
    /// st_support_purchased and floats a "+3" balloon from the clicked button's UIAnchor.
    /// </summary>
    private void OnBuySkillClick(GameObject go, object obj)
    {
        ItemInfo itemInfo = (ItemInfo)obj;
        ShooterData.Instance.BuyItemInfo(itemInfo, 3, (info) =>
        {
            SingletonScript<ShooterSoundManager>.Instance.PlayEffect("fx_moneyout", false);
            Singleton<GameContext>.Instance.st_support_purchased += 3;
            SingletonScript<UIBallon>.Instance.Show(go.GetComponent<UIAnchor>(), itemInfo.icon, "+3", new Vector2(0, 0.1f), new Vector2(0, 0.1f), 0.75f);
        }, null);
    }

    /// <summary>
    /// Shares one handler across both object types: a SkillInfo shows its description and an
    /// ItemInfo shows its tips text. Both dialog callbacks return to the previous UI state.
    /// </summary>
    private void OnTipsClick(GameObject go, object obj)
    {
        if (obj is SkillInfo)
        {
            SkillInfo info = (SkillInfo)obj;
            SingletonScript<ShooterUIManager>.Instance.Next("STATE_SKILLTIPS", new TipsDialog.Message(string.Empty, info.name, info.description, "OK", info.icon, delegate
            {
                SingletonScript<ShooterUIManager>.Instance.Last();
            }, delegate
            {
                SingletonScript<ShooterUIManager>.Instance.Last();
            }));
        }
        else
        {
            ItemInfo info = (ItemInfo)obj;
            SingletonScript<ShooterUIManager>.Instance.Next("STATE_SKILLTIPS", new TipsDialog.Message(string.Empty, info.name, info.tips, "OK", info.icon, delegate
            {
                SingletonScript<ShooterUIManager>.Instance.Last();
            }, delegate
            {
                SingletonScript<ShooterUIManager>.Instance.Last();
            }));
        }
    }

    /// <summary>
    /// The skill's ID is also used as an item ID to find its shop entry. The shown price is
    /// price_count × 3 to match the three-unit purchase, so 20 per unit displays as 60.
    /// </summary>
    private void SetSkill(SkillView skillView, SkillInfo skillInfo)
    {
        ItemInfo itemInfo = ShooterData.Instance.GetItemInfo(skillInfo.ID);
        ItemInfo priceInfo = ShooterData.Instance.GetItemInfo(itemInfo.price);
        
        skillView.name.text = skillInfo.name.ToString();
        skillView.price.text = (itemInfo.price_count * 3).ToString();
        NGUIRes.SetIcon(skillView.icon, skillInfo.icon, true);
        NGUIRes.SetIcon(skillView.priceIcon, priceInfo.icon, true);
        NGUIClick buy = skillView.buy.GetComponent<NGUIClick>();
        buy.obj = itemInfo;
        buy.onClick += new NGUIClick.OnClick(OnBuySkillClick);
        skillView.tips.obj = skillInfo;
        skillView.tips.onClick += new NGUIClick.OnClick(OnTipsClick);
    }
}
