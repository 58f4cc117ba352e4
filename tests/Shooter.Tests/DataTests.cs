/*
 * Checks the game's SQLite-backed data layer (ShooterData) and the GameContext key store through
 * their public calls. Most tests take ShooterData.Instance, change rows with calls such as
 * UpdateItemInfo, BuyItemInfo, Reward or Collect, and then assert on counts, posted events and
 * GameContext keys. A restart is played by closing the connection, calling Engine.Reset, pointing
 * Application.persistentDataPath back at the fixture's dataPath and opening again. NextRelease
 * reopens the same file with a higher data version, and StoredData opens a second connection that
 * StoredSoon polls for rows written by a worker thread. Each test that registers an EventManager
 * listener unregisters it before its asserts, so events posted later are not counted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Jalrinor.Datas.Sqlites.Orm;
using Jalrinor.Datas.Sqlites.Orm.Attributes;
using Jalrinor.Events;
using Jalrinor.Excel;
using UnityEngine;
using Xunit;

/// <summary>
/// The tests rely on EngineFixture for dataPath, Engine.Reset and Engine.Frame; the frame loops
/// give callbacks queued for the main thread a chance to run.
/// </summary>
public class DataTests : EngineFixture
{
    /// <summary>The game's data as the next release ships it: the same tables, a newer data version.</summary>
    class NextRelease : ShooterData
    {
        /// <summary>
        /// Inherits every table from ShooterGenerator, so the version number is the only thing that
        /// differs from the shipped data.
        /// </summary>
        class NextGenerator : ShooterGenerator
        {
            public override int GetVersion() { return 6; }
        }

        /// <summary>
        /// ShooterData builds its tables through the generator returned here, so the swap reaches
        /// all of its tables.
        /// </summary>
        protected override Generator NewGenerator() { return new NextGenerator(); }
    }

    /// <summary>A second look at shooter.db, apart from the game's connection: what the file holds.</summary>
    class StoredData : SqliteOrmModel
    {
        /// <summary>
        /// Using the game's own DB name makes this connection read the same shooter.db file that
        /// ShooterData writes.
        /// </summary>
        protected override string GetDbName() { return ShooterData.DB_NAME; }

        /// <summary>
        /// Uses the same generator as ShooterData, so both connections describe the tables in the
        /// same way.
        /// </summary>
        protected override Generator NewGenerator() { return new ShooterGenerator(); }
    }

    /// <summary>Waits (5 s at most) for a row that a worker thread of ThreadHandler writes.</summary>
    static bool StoredSoon<T>(Func<T, bool> row)
    {
        // The deadline is taken once, so the 5 s bound covers all polls together and not each
        // single poll.
        DateTime end = DateTime.UtcNow.AddSeconds(5);
        while (true)
        {
            // Each pass opens a fresh connection and reads the file again instead of reusing rows
            // loaded on an earlier pass.
            StoredData stored = new StoredData();
            bool found = stored.SelectAll<T>().Any(row);
            // The connection is closed before sleeping, so nothing holds the file open between
            // polls.
            stored.CloseConnection();
            // Returns true on the first pass that finds the row; after the deadline one last
            // failed pass returns false.
            if (found || DateTime.UtcNow > end)
            {
                return found;
            }
            // With a 10 ms pause the loop makes at most about 500 passes before the 5 s limit.
            Thread.Sleep(10);
        }
    }


    [Fact]
    public void FirstStartBuildsTheDbFromTheShippedDataWithRowsMappedToFields()
    {
        ShooterData data = ShooterData.Instance;

        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "shooter.db")));
        ItemInfo money = data.GetItemInfo(ShooterData.ID_MONEY);
        // Money starts at 2000; most money sums in the tests below are traced from this figure.
        Assert.Equal(new object[] { "Bucks", 2000, ShooterData.MONEY_ICON }, new object[] { money.name, money.count, money.icon });
        Assert.Equal(0.3f, data.GetSkillInfo("SkillInfo_01").num);
        // Only the last Bucks row is checked for adfree.
        Assert.True(data.SelectAll<Bucks>().Last().adfree);
        // Uses the non-generic SelectAll(Type); the rows come back in table order, levels 1 to 15.
        Assert.Equal(Enumerable.Range(1, 15), data.SelectAll(typeof(Levelup)).Cast<Levelup>().Select(levelup => levelup.level));
        // Assert.Same shows GetItemInfo returns one cached object per ID, so a change made through
        // one reference is seen by every caller.
        Assert.Same(money, data.GetItemInfo(ShooterData.ID_MONEY));
        Assert.DoesNotContain(null, data.GetShopItemInfo().Concat(data.GetChestItemInfo()).Concat(data.GetCollectionRoll())
            .Concat(new[] { data.GetEnergyInfo(), data.GetExtraSlot(), data.GetFreeRoll(), data.GetGoldRoll(), data.GetRandomSkill() }));
    }

    [Fact]
    public void ABoughtWeaponIsStillOwnedWhenThePlayerStartsAgain()
    {
        ShooterData data = ShooterData.Instance;
        // Tops money up to 2000 + 8000 = 10000; buying the AK leaves 2000, which puts its price at
        // 8000.
        data.UpdateItemInfo(ShooterData.TYPE_BUY, ShooterData.ID_MONEY, 8000);
        data.BuyItemInfo("WeaponInfo_03");
        // The connection is closed before the reset so the next instance opens the file written
        // here.
        data.CloseConnection();

        Engine.Reset();
        Application.persistentDataPath = dataPath;    // the player starts again over its files
        data = ShooterData.Instance;

        Assert.True(data.GetWeaponInfo("WeaponInfo_03").isOwned);
        // Three owned weapons: the two owned at start (st_weapon_owned defaults to 2 in the prefs
        // test) plus the bought AK.
        Assert.Equal(3, data.GetOwnedWeaponCount());
        Assert.Equal(2000, data.GetItemInfo(ShooterData.ID_MONEY).count);
        // st_weapon_owned is kept across the restart as well, along with the rows.
        Assert.Equal(3, GameContext.Instance.st_weapon_owned);
    }

    [Fact]
    public void ANewerDataVersionRefreshesTheUpgradeColumnsOnlyAndOnce()
    {
        ShooterData data = ShooterData.Instance;
        WeaponInfo barrett = data.GetWeaponInfo("WeaponInfo_04");
        // Sets the columns a newer data version is expected to restore next to ones it must leave
        // alone.
        barrett.limit_level = 0;    // as WeaponAssembler.AddSpecialSale leaves a weapon on sale
        barrett.limit_unlocked = true;
        barrett.isSpecialSale = true;
        data.Update(barrett);
        // Gold starts at 30 (a spend of 10 leaves 20 in the item-count test), so this brings it to
        // 100.
        data.UpdateItemInfo(ShooterData.TYPE_BUY, ShooterData.ID_GOLD, 70);
        data.CloseConnection();

        // Opening with version 6 runs the refresh over the file that the first instance left
        // behind.
        data = new NextRelease();
        barrett = data.GetWeaponInfo("WeaponInfo_04");
        // limit_level is back to the shipped 5, while limit_unlocked and isSpecialSale keep the
        // values written before the refresh.
        Assert.Equal(5, barrett.limit_level);
        Assert.True(barrett.limit_unlocked && barrett.isSpecialSale);
        // The item count is not refreshed: 30 + 70 = 100 survives.
        Assert.Equal(100, data.GetItemInfo(ShooterData.ID_GOLD).count);

        barrett.limit_level = 0;
        data.Update(barrett);
        data.CloseConnection();
        // A second open with the same version 6 runs no refresh, so the 0 written just before
        // stays in place.
        data = new NextRelease();
        Assert.Equal(0, data.GetWeaponInfo("WeaponInfo_04").limit_level);
        data.CloseConnection();
    }

    [Fact]
    public void ItemCountsKeepTheirLimitsAndEachToldChangeIsPosted()
    {
        ShooterData data = ShooterData.Instance;
        List<ItemInfo> posted = new List<ItemInfo>();
        Action<ItemInfo> listener = posted.Add;
        EventManager.Instance.Register(listener);
        ItemInfo energy = data.GetEnergyInfo();

        // Adding 5 leaves energy at 10.
        data.UpdateItemInfo(ShooterData.TYPE_INNER, energy, 5);
        Assert.Equal(10, energy.count);
        // 10 - 12 would be -2; the count stops at 0 instead.
        data.UpdateItemInfo(ShooterData.TYPE_USE, ShooterData.ID_ENERGY, -12);
        Assert.Equal(0, energy.count);
        // With these two flags the count reaches 14, above the 10 the first call stopped at.
        data.UpdateItemInfo(ShooterData.TYPE_LOTTERY, energy, 14, true, false);
        Assert.Equal(14, energy.count);
        // The false flag keeps this change from being posted; only three energy events appear in
        // the list asserted below.
        data.UpdateItemInfo(ShooterData.TYPE_INNER, energy, 1, false);
        GameContext.Instance.tmp_buy_type = "Chest_02";
        // Gold goes from 30 to 20; this spend also sets first_golds_consume and clears the
        // tmp_buy_type set on the line before.
        data.UpdateItemInfo(ShooterData.TYPE_BUY, ShooterData.ID_GOLD, -10);
        EventManager.Instance.Unregister(listener);

        // Posts are ItemInfo objects whose ID tells which item changed: item03 is the energy item
        // and item02 is gold.
        Assert.Equal(new[] { "item03", "item03", "item03", "item02" }, posted.Select(item => item.ID));
        Assert.Equal(20, data.GetItemInfo(ShooterData.ID_GOLD).count);
        Assert.True(GameContext.Instance.first_golds_consume);
        Assert.Equal(string.Empty, GameContext.Instance.tmp_buy_type);
    }

    [Fact]
    public void BuyingAndUnlockingPayThePriceOrPostNotEnough()
    {
        ShooterData data = ShooterData.Instance;
        List<string> calls = new List<string>();
        List<ShooterData.ItemInfoEvent> notEnough = new List<ShooterData.ItemInfoEvent>();
        Action<ShooterData.ItemInfoEvent> listener = notEnough.Add;
        EventManager.Instance.Register(listener);
        WeaponInfo ak = data.GetWeaponInfo("WeaponInfo_03");
        WeaponInfo barrett = data.GetWeaponInfo("WeaponInfo_04");

        // Three SkillInfo_01 cost 600 of money: it goes from 2000 to 1400 and the skill count from
        // 3 to 6.
        data.BuyItemInfo("SkillInfo_01", 3, info => calls.Add("bought " + info.ID), info => calls.Add("failed " + info.ID));
        // 1400 money is below the AK's 8000, so onFail runs and a NotEnough event naming money
        // (item01) is posted.
        data.BuyItemInfo("WeaponInfo_03", 1, info => calls.Add("bought " + info.ID), info => calls.Add("failed " + info.ID));
        // Unlocking the Barrett needs gold it cannot cover, which posts NotEnough with price
        // item02.
        data.UnlockWeaponInfo(barrett, info => calls.Add("unlocked " + info.ID), info => calls.Add("locked " + info.ID));
        // Unlocking the AK takes all 30 gold and also makes it owned, which raises st_weapon_owned
        // to 3.
        data.UnlockWeaponInfo(ak, info => calls.Add("unlocked " + info.ID), info => calls.Add("locked " + info.ID));
        EventManager.Instance.Unregister(listener);

        Assert.Equal(new[] { "bought SkillInfo_01", "failed WeaponInfo_03", "locked WeaponInfo_04", "unlocked WeaponInfo_03" }, calls);
        // The price field holds the ID of the currency item, so it shows which currency fell
        // short, in call order.
        Assert.Equal(new[] { "item01", "item02" }, notEnough.Select(e => e.itemInfo.price));
        Assert.All(notEnough, e => Assert.Equal(ShooterData.ItemInfoEvent.Type.NotEnough, e.type));
        Assert.Equal(1400, data.GetItemInfo(ShooterData.ID_MONEY).count);
        Assert.Equal(6, data.GetItemInfo("SkillInfo_01").count);
        Assert.Equal(0, data.GetItemInfo(ShooterData.ID_GOLD).count);
        Assert.True(ak.isOwned && ak.limit_unlocked);
        Assert.False(barrett.isOwned || barrett.limit_unlocked);
        Assert.Equal(3, GameContext.Instance.st_weapon_owned);
        Assert.Equal(1, GameContext.Instance.st_weapon_purchased);
    }

    [Fact]
    public void ASpecialSaleWeaponIsSoldOnceForItsSalePrice()
    {
        ShooterData data = ShooterData.Instance;
        // Nothing is on sale at first start.
        Assert.Null(data.GetSpecialSaleWeapon());
        WeaponInfo barrett = data.GetWeaponInfo("WeaponInfo_04");
        barrett.isSpecialSale = true;    // as WeaponAssembler.AddSpecialSale puts it on sale
        data.Update(barrett);
        // Once the flag is stored, GetSpecialSaleWeapon returns the same cached WeaponInfo object.
        Assert.Same(barrett, data.GetSpecialSaleWeapon());
        List<string> calls = new List<string>();
        List<ShooterData.ItemInfoEvent> notEnough = new List<ShooterData.ItemInfoEvent>();
        Action<ShooterData.ItemInfoEvent> listener = notEnough.Add;
        EventManager.Instance.Register(listener);

        // 30 gold is not enough for the sale price, so this call fails and posts one NotEnough in
        // gold.
        data.BuySpecial(barrett, weapon => calls.Add("bought"), weapon => calls.Add("failed"));
        data.UpdateItemInfo(ShooterData.TYPE_BUY, ShooterData.ID_GOLD, 100);
        // With 130 gold the buy succeeds and leaves 40, so the sale price is 90.
        data.BuySpecial(barrett, weapon => calls.Add("bought"), weapon => calls.Add("failed"));
        EventManager.Instance.Unregister(listener);

        Assert.Equal(new[] { "failed", "bought" }, calls);
        Assert.Equal(ShooterData.ID_GOLD, notEnough.Single().itemInfo.price);
        Assert.Equal(40, data.GetItemInfo(ShooterData.ID_GOLD).count);
        Assert.True(barrett.isOwned && barrett.isSpecialSaled);
        // isSpecialSaled marks the sale as used, so the weapon is no longer offered.
        Assert.Null(data.GetSpecialSaleWeapon());
        Assert.Equal(3, GameContext.Instance.st_weapon_owned);
    }

    [Fact]
    public void TheReadyScreenOffersStrongerWeaponsNotOwnedYet()
    {
        ShooterData data = ShooterData.Instance;
        // Index 4 is the fifth mission of the list.
        MissionInfo fifth = data.GetMissionInfos()[4];    // after MissionInfo_04, which lends the AK-47

        Assert.Equal("WeaponInfo_03", data.GetNotOwnedWeapon().ID);
        Assert.Equal("WeaponInfo_03", data.GetTriedWeaponInfo(fifth).ID);
        GameContext.Instance.player_level = 2;
        // At level 2 no new unlock is offered; at level 3 the AK is.
        Assert.Null(data.GetNewUnlock());
        GameContext.Instance.player_level = 3;
        Assert.Equal("WeaponInfo_03", data.GetNewUnlock().ID);

        // Adding a weapon's ID through TYPE_BUY makes it owned, which moves each of the three
        // offers on.
        data.UpdateItemInfo(ShooterData.TYPE_BUY, "WeaponInfo_03", 1);
        Assert.Equal("WeaponInfo_04", data.GetNotOwnedWeapon().ID);
        Assert.Null(data.GetTriedWeaponInfo(fifth));
        Assert.Null(data.GetNewUnlock());
    }

    [Fact]
    public void RewardsDrawRowsByWeightAndAPackageGivesEachOfItsRowsOnce()
    {
        ShooterData data = ShooterData.Instance;
        ItemInfo money = data.GetItemInfo(ShooterData.ID_MONEY);

        // A package hands out each of its rows once; the IDs are sorted because the order they
        // come back in is not checked.
        List<RewardInfo> package = data.Reward("Package_01");
        Assert.Equal(new[] { "RewardInfo_074", "RewardInfo_075", "RewardInfo_076" }, package.Select(reward => reward.ID).OrderBy(id => id));
        Assert.True(data.GetWeaponInfo("WeaponInfo_03").isOwned);
        Assert.Equal(8, data.GetItemInfo("SkillInfo_02").count);
        // 2000 + 5000 = 7000 money from the package rows.
        Assert.Equal(7000, money.count);

        // 300 draws from the paid roll, counted per reward ID.
        Dictionary<string, int> drawn = data.Reward(GameContext.roll_pay, 300).GroupBy(reward => reward.ID).ToDictionary(group => group.Key, group => group.Count());
        Assert.Equal(8, drawn.Count);
        // Both counts come from the same random draws, so this compares frequency only and assumes
        // RewardInfo_001 weighs well above RewardInfo_007.
        Assert.True(drawn["RewardInfo_001"] > drawn["RewardInfo_007"]);
        // Only RewardInfo_001 (1000 each) and RewardInfo_002 (3000 each) add money; for example
        // 100 and 20 draws would give 7000 + 100000 + 60000.
        Assert.Equal(7000 + 1000 * drawn["RewardInfo_001"] + 3000 * drawn["RewardInfo_002"], money.count);
        Assert.Equal(10, data.GetEnergyInfo().count);
        // One draw from Chest_03 with the flag false returns five rows.
        Assert.Equal(5, data.Reward("Chest_03", 1, false).Count);
    }

    [Fact]
    public void ACollectionTradesItsCardsOnlyWhenComplete()
    {
        ShooterData data = ShooterData.Instance;
        List<CollectionInfo> collections = data.SelectAll<CollectionInfo>();
        List<string> got = new List<string>();
        Action<List<RewardInfo>> onRewardKey = rewards => got.Add(rewards.Single().key);
        Action<ItemInfo, int> onItem = (item, count) => got.Add(item.ID + " x" + count);
        foreach (string card in new[] { "Card_01", "Card_02", "Card_03" })
        {
            // One of each of the first three cards; the first collection also needs Card_04.
            data.UpdateItemInfo(ShooterData.TYPE_MISSION, card, 1);
        }

        // An incomplete collection gives nothing and calls neither callback.
        data.Collect(collections[0], onRewardKey, onItem);
        Assert.Empty(got);
        Assert.False(data.IsCollectionsAvailable());
        data.UpdateItemInfo(ShooterData.TYPE_MISSION, "Card_04", 2);
        Assert.Equal(1, data.CollectionsAvailableCount());
        // The first collection is now complete and trades for 30 gold, reported through onItem as
        // "item02 x30".
        data.Collect(collections[0], onRewardKey, onItem);
        foreach (string card in new[] { "Card_05", "Card_06", "Card_07", "Card_08" })
        {
            data.UpdateItemInfo(ShooterData.TYPE_MISSION, card, 2);
        }
        // The second collection reports one reward whose key is RewardKey_06 through onRewardKey.
        data.Collect(collections[1], onRewardKey, onItem);

        Assert.Equal(new[] { "item02 x30", "RewardKey_06" }, got);
        // Each trade spends the cards it uses: Card_04 goes from 2 to 1 and Card_08 from 2 to 0.
        Assert.Equal(new[] { 0, 1, 0 }, new[] { "Card_01", "Card_04", "Card_08" }.Select(card => data.GetItemInfo(card).count));
        // At least the starting 30 gold plus the 30 traded.
        Assert.True(data.GetItemInfo(ShooterData.ID_GOLD).count >= 60);
        Assert.Equal(2, GameContext.Instance.st_cards_exchange);
    }

    [Fact]
    public void TheLevelFollowsTheExpThroughTheLevelupRows()
    {
        ShooterData data = ShooterData.Instance;
        ItemInfo energy = data.GetEnergyInfo();
        GameContext.Instance.player_exp = 250;    // the top of level 2 (100 + 150)
        data.CalcPlayerInfo();
        // Exp 250 is still level 2, whose steps run from 100 to 250; hp 1050 and an energy limit
        // of 10 belong to that level.
        Assert.Equal(new[] { 2, 1050, 10, 100, 250 }, new[] { GameContext.Instance.player_level, GameContext.Instance.player_hp, energy.count_limit, data.currentExpStep, data.nextExpStep });
        GameContext.Instance.player_exp = 251;
        // One point more crosses into level 3, which gives hp 1100 and an energy limit of 11.
        data.CalcPlayerInfo();
        Assert.Equal(new[] { 3, 1100, 11 }, new[] { GameContext.Instance.player_level, GameContext.Instance.player_hp, energy.count_limit });
        Assert.Equal(new[] { 3, 2 }, new[] { data.GetLevelup().level, data.GetLastLevelup().level });

        // after a mission ShooterTasks works the new level out on a worker thread and takes it on the main thread
        int level = 0;
        Levelup levelup = null;
        // The worker runs CalcPlayerInfo(800, out levelup) and returns the new level; the second
        // delegate gets that level on the main thread.
        ThreadHandler.Instance.Run(() => data.CalcPlayerInfo(800, out levelup), levelNew => level = levelNew);
        // Up to 500 frames, each followed by 2 ms of sleep, give the main-thread callback time to
        // run.
        for (int i = 0; i < 500 && level == 0; i++)
        {
            Engine.Frame();
            Thread.Sleep(2);
        }
        Assert.Equal(5, level);
        Assert.Equal(1200, levelup.hp);
        Assert.Equal(new[] { 11, 12 }, new[] { energy.count, energy.count_limit });
        // Exp far beyond the last Levelup row returns -1.
        Assert.Equal(-1, data.CalcPlayerInfo(1000000, out levelup));

        // Starting from level 3 with 251 exp, LevelUp keeps level 3 and sets exp to 450.
        data.LevelUp();
        Assert.Equal(3, GameContext.Instance.player_level);
        Assert.Equal(450, GameContext.Instance.player_exp);
    }

    [Fact]
    public void StarsAreFinishedTasksKeptForGoodAndTheyOpenTheNextGroup()
    {
        ShooterData data = ShooterData.Instance;
        // Prepare resets the mission keys (og_*) before this mission's results are set.
        GameContext.Instance.Prepare();
        MissionInfo first = data.GetMissionInfos()[0];
        Assert.Equal(new[] { "TaskInfo_01", "TaskInfo_02", "TaskInfo_03" }, first.taskInfos.Select(task => task.ID));
        Assert.Equal(40, data.Weapon1().dmg);    // the weapons' lists are read too

        GameContext.Instance.og_win = true;
        GameContext.Instance.og_hp_left = 0.3f;
        GameContext.Instance.og_head_shot = 3;
        // A win with 30% hp and 3 head shots finishes tasks 1 and 3.
        Assert.Equal(2, first.CalcFinishedTaskCount());
        // Finished tasks are stored on a worker thread, so the row is polled for.
        Assert.True(StoredSoon<MissionInfo>(mission => mission.ID == "MissionInfo_01" && mission.isTask1Complete && mission.isTask3Complete));
        GameContext.Instance.og_hp_left = 0.8f;
        GameContext.Instance.og_head_shot = 0;
        Assert.Equal(2, first.CalcFinishedTaskCount());
        // The second run finishes two tasks again, but stars are kept per task, so the mission now
        // has 3.
        Assert.Equal(3, first.GetFinishedTaskCount());
        Assert.True(StoredSoon<MissionInfo>(mission => mission.ID == "MissionInfo_01" && mission.isTask2Complete));

        Assert.True(data.GetMissionInfos(2)[0].is_locked);
        // Each StarUp adds one star: 3 + 9 = 12, enough to open the first mission of group 2 but
        // not its second.
        for (int i = 0; i < 9; i++)
        {
            data.StarUp();
        }
        Assert.Equal(12, data.GetMissionStarCount());
        Assert.False(data.GetMissionInfos(2)[0].is_locked);
        Assert.True(data.GetMissionInfos(2)[1].is_locked);
        Assert.Equal(11, GameContext.Instance.st_mission_max);
        Assert.Equal(1, data.GetLatestMissionGroup());
        // Missions that can drop Fragment1 come back in the order MissionInfo_11, MissionInfo_03,
        // MissionInfo_01.
        Assert.Equal(new[] { "MissionInfo_11", "MissionInfo_03", "MissionInfo_01" }, data.GetPartFragMission("Fragment1").Select(mission => mission.ID));
    }

    [Fact]
    public void ItemsDroppedInAMissionAreAddedAfterIt()
    {
        ShooterData data = ShooterData.Instance;
        MissionInfo first = data.GetMissionInfos()[0];
        first.Reset();
        // The high drop value lets Drop succeed within 200 tries; 1 is put back afterwards so
        // later code in the test sees the plain value.
        GameContext.Instance.tmp_game_drop = 1000000f;
        for (int i = 0; i < 200 && !(first.item1droped && first.item2droped && first.item3droped); i++)
        {
            first.Drop();
        }
        GameContext.Instance.tmp_game_drop = 1f;
        List<string> posted = new List<string>();
        Action<ItemInfo> listener = item => { lock (posted) posted.Add(item.ID); };
        EventManager.Instance.Register(listener);

        // The dropped items are added after the mission, and their events are awaited over frames.
        first.AddDroped();
        for (int i = 0; i < 500 && posted.Count < 3; i++)
        {
            Engine.Frame();
            Thread.Sleep(2);
        }
        EventManager.Instance.Unregister(listener);

        // Sorted because the order of the posts is not checked.
        Assert.Equal(new[] { "Card_01", "Card_04", "Fragment1" }, posted.OrderBy(id => id));
        Assert.Equal(new[] { 1, 1, 1 }, posted.Select(id => data.GetItemInfo(id).count));
        Assert.Equal(3, GameContext.Instance.st_cards_collect);
    }

    [Fact]
    public void AchievementsShowOnceWhenReachedAndOnePerGroupInStarOrder()
    {
        ShooterData data = ShooterData.Instance;
        List<AchievementInfo> posted = new List<AchievementInfo>();
        Action<AchievementInfo> listener = posted.Add;
        EventManager.Instance.Register(listener);

        // Setting the property runs the achievement check; crossing 10 shows AchievementInfo_01
        // once, and 11 does not post it again.
        GameContext.Instance.st_enemy_killed_total = 9;
        GameContext.Instance.st_enemy_killed_total = 10;
        GameContext.Instance.st_enemy_killed_total = 11;
        EventManager.Instance.Unregister(listener);
        Assert.Equal("AchievementInfo_01", posted.Single().id);
        Assert.True(StoredSoon<AchievementInfo>(achievement => achievement.id == "AchievementInfo_01" && achievement.isShowed));
        Assert.Equal(1, data.GetDoneAchivementInfosCount());

        List<AchievementInfo> shown = data.GetAvailableAchievementInfos();
        // Substring(16) strips "AchievementInfo_"; one achievement per group of three is listed,
        // with the lowest unrewarded star first.
        Assert.Equal(new[] { "01", "04", "07", "10", "13", "16" }, shown.Select(achievement => achievement.id.Substring(16)));
        Assert.Equal(new[] { 1, 3 }, new[] { shown[0].currentStar, shown[0].maxStar });
        shown[0].Reward();
        // The first star pays 500: 2000 + 500 = 2500.
        Assert.Equal(2500, data.GetItemInfo(ShooterData.ID_MONEY).count);
        Assert.Equal(0, data.GetDoneAchivementInfosCount());
        AchievementInfo second = data.GetAvailableAchievementInfos()[0];
        Assert.Equal(new object[] { "AchievementInfo_02", 2 }, new object[] { second.id, second.currentStar });
        second.Reward();
        data.GetAvailableAchievementInfos()[0].Reward();
        AchievementInfo last = data.GetAvailableAchievementInfos()[0];
        // After the last star is rewarded, the top achievement of the group stays listed with
        // isRewarded set.
        Assert.Equal(new object[] { "AchievementInfo_03", 3, true }, new object[] { last.id, last.currentStar, last.isRewarded });
    }

    [Fact]
    public void MissionsFindTheirDownloadsTheirEnemiesAndWeightedRandomSupports()
    {
        ShooterData data = ShooterData.Instance;

        Assert.True(data.IsNeedDownload(5) && !data.IsNeedDownload(1));
        Assert.Equal(new[] { "CharacterInfo08", "CharacterInfo01", "CharacterInfo01", "CharacterInfo04", "CharacterInfo10" },
            data.GetMissionAIInfos("MissionInfo_03").Select(ai => ai.characterInfo.ID));
        Assert.Equal(new[] { "SkillInfo_05", "SkillInfo_06" },
            Enumerable.Range(0, 100).Select(i => data.RandomSkill(data.SelectAll<SkillInfo>()).ID).Distinct().OrderBy(id => id));
    }

    [Fact]
    public void SetKvTellsTypedObjectAndKeyListenersUntilTheyLeave()
    {
        // A new GameContext instead of Instance keeps these keys and listeners out of the shared
        // context.
        GameContext context = new GameContext();
        List<string> told = new List<string>();
        Action<string, int, int, object[]> typed = (key, oldValue, newValue, messages) => told.Add("typed " + oldValue + ">" + newValue);
        Action<string, object, object, object[]> any = (key, oldValue, newValue, messages) => told.Add("object " + oldValue + ">" + newValue);
        Action<string, object[]> keyOnly = (key, messages) => told.Add(key + " " + string.Join(",", messages.Select(m => m.ToString()).ToArray()));
        context.RegisterKvListener("t_score", typed);
        context.RegisterObjListener("t_score", any);
        context.RegisterKeyListener("t_score", keyOnly);

        // Each set calls the typed, object and key listeners in that order; the key listener gets
        // the extra messages, here "Target".
        context.SetKv<int>("t_score", 3, "Target");
        // The function form gets the old value: 3 + 2 = 5, and with no messages the joined text is
        // empty.
        context.SetKv<int>("t_score", score => score + 2);
        // The pref store is separate: its old value is 0 even though the plain key holds 5.
        context.SetKvPref<int>("t_score", 9);
        context.UnregisterKvListener("t_score", typed);
        context.UnregisterObjListener("t_score", any);
        context.UnregisterKeyListener("t_score", keyOnly);
        // No listeners are left, so this set tells nobody.
        context.SetKv<int>("t_score", 7);

        Assert.Equal(new[] { "typed 0>3", "object 0>3", "t_score Target", "typed 3>5", "object 3>5", "t_score ", "typed 0>9", "object 0>9", "t_score " }, told);
        Assert.Equal(7, context.GetKv<int>("t_score"));
        Assert.Equal(9, context.GetKvPref<int>("t_score"));
        // Keys are kept per type, so reading t_score as a string finds nothing and returns the
        // default "none".
        Assert.Equal("none", context.GetKv<string>("t_score", "none"));
    }

    [Fact]
    public void PrefsAreKeptInPlayerPrefsAcrossARestartAndTheRestStartsAfresh()
    {
        GameContext context = new GameContext();
        Assert.Equal(new object[] { "WeaponInfo_01", 2, true }, new object[] { context.player_weapon1, context.st_weapon_owned, context.setting_music });
        context.player_weapon1 = "WeaponInfo_03";
        context.player_name = "Jal";
        context.setting_music = false;
        context.setting_controll = 0.8f;
        context.st_enemy_killed_total = 42;
        context.og_enemy_killed = 7;

        Engine.Reset();
        Application.persistentDataPath = dataPath;    // the player starts again and reads its PlayerPrefs file
        context = new GameContext();

        // Player, setting and st_ keys are read back from PlayerPrefs after the restart.
        Assert.Equal(new object[] { "WeaponInfo_03", "Jal", false, 0.8f, 42 },
            new object[] { context.player_weapon1, context.player_name, context.setting_music, context.setting_controll, context.st_enemy_killed_total });
        // og_ keys are not kept, so the mission kill count is back at 0.
        Assert.Equal(0, context.og_enemy_killed);
    }

    [Fact]
    public void PrepareClearsTheMissionKeysOfTheLastMission()
    {
        GameContext context = new GameContext();
        context.og_enemy_killed = 6;
        context.og_win = true;
        context.og_hp_left = 0.7f;
        context.player_money_tmp = 300;
        context.SetKv<int>("group_3_killed", 2);
        context.SetKv<string>(GameContext.CARRIER_GEN, "AIInfo_13");

        context.Prepare();

        // After Prepare, og_hp_left and og_time_left read -1, while the counters and
        // player_money_tmp read 0.
        Assert.Equal(new object[] { 0, false, -1f, -1, 0 }, new object[] { context.og_enemy_killed, context.og_win, context.og_hp_left, context.og_time_left, context.player_money_tmp });
        // Kill counters read 0, including group_29 and CharacterInfo07, which were never set.
        Assert.Equal(new[] { 0, 0, 0 }, new[] { "group_3_killed", "group_29_killed", "CharacterInfo07_killed" }.Select(key => context.GetKv<int>(key)));
        // Prepare creates CharacterInfo29_killed even though it was never set.
        Assert.True(context.ContainsKey<int>("CharacterInfo29_killed"));
        Assert.Equal(string.Empty, context.GetKv<string>(GameContext.CARRIER_GEN));
    }

    [Fact]
    public void AskGetsTheFirstAnswerAddedForTheKey()
    {
        GameContext context = new GameContext();
        context.AddAnwser<int, string>(1, input => "x" + input);
        // A second answer for the same key does not replace the first one.
        context.AddAnwser<int, string>(1, input => "second");
        context.AddAnwser<string, int>("count", () => 7);

        Assert.Equal("x3", context.Ask<int, string>(1, 3));
        Assert.Equal(7, context.Ask<string, int>("count"));
        context.RemoveAnwser(1);
        // Once the answer is removed, Ask returns the default value, null for string.
        Assert.Null(context.Ask<int, string>(1, 3));
    }

    [Fact]
    public void ExpressionReadsGameContextKeysWithCSharpOperators()
    {
        GameContext.Instance.SetKv<int>("t_kills", 5);
        GameContext.Instance.SetKv<float>("t_hp", 0.5f);
        GameContext.Instance.SetKv<bool>("t_win", true);
        GameContext.Instance.SetKv<string>("t_carrier", "AIInfo_13");
        Func<string, bool> value = text =>
        {
            GameContextBoolCsExpression expression = GameContextBoolCsExpression.Get(text);
            // Parse must run before Value.
            expression.Parse();
            return expression.Value();
        };

        Assert.True(value("t_kills >= 5 && t_hp < 0.6 && t_kills != 4 && t_kills <= 5"));
        Assert.False(value("t_kills > 5 || t_kills < 5 || t_kills == 4"));
        Assert.True(value("!(t_kills < 3) && (t_win == true || false)"));
        Assert.False(value("!t_win"));
        // True only if && binds tighter than ||; read from left to right it would be (true ||
        // false) && false, which is false.
        Assert.True(value("true || false && false"));
        Assert.True(value("t_carrier == \"AIInfo_13\" && t_hp == 0.5"));
        // An empty expression counts as false.
        Assert.False(value(string.Empty));
    }

    [Fact]
    public void ListenerIsToldWhenAKeyItReadsChangesAndTheExpressionHolds()
    {
        GameContext.Instance.SetKv<int>("t_killed", 0);
        GameContext.Instance.SetKv<bool>("t_alive", true);
        GameContextBoolCsExpression expression = GameContextBoolCsExpression.Get("t_killed >= 2 && t_alive");
        expression.Parse();
        List<object[]> told = new List<object[]>();
        Action<object[]> listener = messages => told.Add(messages);
        expression.StartListening(listener);

        // 1 kill leaves the expression false, so the listener is not told.
        GameContext.Instance.SetKv<int>("t_killed", 1);
        // Now the expression holds, and the listener gets the messages of this set, here "Target".
        GameContext.Instance.SetKv<int>("t_killed", 2, "Target");
        expression.StopListening(listener);
        // After StopListening the listener is not told even though the expression still holds.
        GameContext.Instance.SetKv<int>("t_killed", 3);

        Assert.Equal(new[] { "Target" }, told.Single());
    }
}
