// Stand-in for the native platform plug-in's C# side (Flurry analytics events): logs nothing, sends nothing.
using Jalrinor.Cs;

public class FlurryLogger : Singleton<FlurryLogger>
{
    // Shop and purchases.
    public void Bucks_Open(string from) { }
    public void Golds_Open(string from) { }
    public void Bucks_Purchased(string openType, int installDay, int missionMax, string price) { }
    public void First_Bucks_Purchased(string openType, int installDay, int missionMax, string price) { }
    public void Golds_Purchased(string openType, int installDay, int missionMax, string price) { }
    public void First_Golds_Purchased(string openType, int installDay, int missionMax, string price) { }
    public void Pay_Purchased(string product) { }
    public void Energy_Purchased(int installDay, int missionMax) { }
    public void Buy_Package(string packageId, int installDay, int missionMax) { }
    public void Weapon_Purchase(string weaponId, int installDay, int missionMax, string itemId) { }
    public void Weapon_Upgrade(string weaponId, string part, int missionMax, string itemId) { }
    public void LimitedOffer_Open(int hoursLeft) { }
    public void LimitedOffer_Purchase(int price, int hoursLeft, string weaponId) { }

    // Currencies in and out.
    public void Bucks_Out(string from, int count) { }
    public void Golds_Out(string from, int count) { }
    public void Bucks_Consume(string buyType, int installDay, int missionMax, int count) { }
    public void First_Bucks_Consume(string buyType, int installDay, int missionMax, int count) { }
    public void Golds_Consume(string buyType, int installDay, int missionMax, int count) { }
    public void First_Golds_Consume(string buyType, int installDay, int missionMax, int count) { }

    // Missions and items.
    public void Level_Play_First(string missionId, int installDay) { }
    public void Level_Replay(string missionId, int installDay) { }
    public void Level_Complete_First(string missionId, int installDay) { }
    public void Level_Failed(string missionId, int installDay) { }
    public void Booster_Use(string skillId, int installDay, int missionMax) { }
    public void Download_Weapon(string weaponId, int installDay) { }
    public void Download_pack(string missionGroupId, int installDay) { }
    public void Chest_Consume(string itemId) { }
    public void Lottery(string kind) { }
    public void Collection(string collectionId) { }
    public void DailyChallenge(string challengeId) { }
    public void DailyBonus_Open(int day) { }
    public void Achievement_Complete(int installDay, string name) { }
    public void Tutorial_start(string tutorial) { }
    public void Tutorial_Complete(string tutorial) { }
    public void Change_name() { }

    // PvP.
    public void PVP_Pressed() { }
    public void Refresh_Pressed() { }
    public void Pvp_First_Entry(int missionMax, int installDay) { }
    public void First_Entry_PVP(int missionMax, int installDay) { }
    public void PVP_Start(int missionMax) { }
    public void PVP_Enemy_Level(int index) { }
    public void PVP_Shop_Consume(string itemId) { }
    public void PVP_Total(string weapon1, string weapon2, int missionMax, string result) { }
}
