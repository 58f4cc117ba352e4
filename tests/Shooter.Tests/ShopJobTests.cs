using System;
using System.Linq;
using Jalrinor.Cs;
using Jalrinor.Excel;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The part fragments, the trial weapon and its special sale, a weapon bought in the shop, by the player's clicks.</summary>
public class ShopJobTests : EngineFixture
{
    /// <summary>A player whose main-menu tutorials are done, at the main menu after the daily reward.</summary>
    static void Boot()
    {
        Engine.Placeholders = true;
        PlayerPrefs.SetInt(GameContext.TUTORIALS_ALL, 0);
        PlayerPrefs.SetInt(GameContext.TUTORIALS_MISSION, 1);
        PlayerPrefs.SetInt(GameContext.TUTORIALS_UPGRADE, 1);
        Player.RegisterScenes();
        Application.LoadLevel(R.Scene.ShooterLoading);
        Engine.Frames(60);
        Click("dailyreward_01_close01");
        Assert.Equal("STATE_MAIN", State);
    }

    static void Click(string name)
    {
        Player.Run("click " + name);
        Engine.Frames(30);
    }

    static string State { get { return SingletonScript<ShooterUIManager>.Instance.currentStateName; } }

    static int Count(string id) { return ShooterData.Instance.GetItemInfo(id).count; }

    static void Unlock(string id)
    {
        MissionInfo mission = ShooterData.Instance.GetDataItem<MissionInfo>(id);
        // The change is written back through Update as well as set on the object.
        mission.is_locked = false;
        ShooterData.Instance.Update(mission);
    }

    /// <summary>The mission list's button of that mission, as the level screen shows it.</summary>
    static void OpenReady(string id)
    {
        Click("mainmenu_01_mission01");
        // Each mission view has a button of this name. The one whose NGUIClick holds the mission
        // with this ID is picked.
        GameObject button = Object.FindObjectsOfType(typeof(GameObject)).Cast<GameObject>()
            .First(go => go.name == "missioninfo_01_btn201" && ((MissionInfo)go.GetComponent<NGUIClick>().obj).ID == id);
        UICamera.Notify(button, "OnClick", null);
        Engine.Frames(30);
    }

    [Fact]
    public void APartWithoutItsFragmentsListsTheOpenMissionsDroppingThemAndOneOpensItsReadyScreen()
    {
        Boot();
        Unlock("MissionInfo_02");
        Click("mainmenu_01_btn05");
        Click("weapon_01_btn31");

        // the attack part's first three levels cost bucks, the next part fragments, which the player has none of
        for (int i = 0; i < 3; i++) Click("weapon_01_btn10");
        // Three levels bought with bucks: 2000 - 400 - 400 - 900 = 300.
        Assert.Equal(2000 - 400 - 400 - 900, Count("item01"));
        Assert.Equal(3, ShooterData.Instance.GetWeaponInfo("WeaponInfo_01").dmgLevel);
        Click("weapon_01_btn10");
        Assert.Equal("STATE_PARTFRAG", State);
        // The fourth level needs fragments, so the click spends no bucks.
        Assert.Equal(300, Count("item01"));
        PartFragAdapter missions = GameObject.Find("_UI").GetComponent<PartFragAdapter>();
        Assert.Equal(new[] { "MissionInfo_02" }, missions.Items.Select(m => m.ID));
        Assert.Equal("Assault 1-2", missions.views[0].transform.Find("missiondialog_text4").GetComponent<UILabel>().text);

        Click("missiondialog_btn01");
        Assert.Equal("STATE_READY", State);
        Assert.Equal("MissionInfo_02", GameContext.Instance.tmp_current_mission);
    }

    [Fact]
    public void TheSecondMissionOffersItsTrialWeaponAndTheNextReadyScreenPutsItOnSaleForADay()
    {
        Boot();
        Unlock("MissionInfo_02");
        Unlock("MissionInfo_03");
        OpenReady("MissionInfo_02");
        Click("ready_01_start01");
        Assert.Equal("STATE_TRY", State);
        Assert.Equal("AK-47", GameObject.Find("TryAdapter").GetComponent<TryAdapter>().name.text);
        Click("TryAdapter/close");
        Assert.Equal("STATE_READY", State);

        // the ready screen of a later mission: the AK-47 lent before and not owned goes on sale for 24 hours
        Click("ready_01_btn01");
        Click("level_01_btn01");
        OpenReady("MissionInfo_03");
        Assert.Equal("STATE_SPECIALSALE", State);
        SpecialSaleAdapter sale = GameObject.Find("SpecialSaleAdapter").GetComponent<SpecialSaleAdapter>();
        Assert.Equal("AK-47", sale.name.text);
        Assert.StartsWith("Time Left:\n23:59:5", sale.time.text);
        Assert.True(ShooterData.Instance.GetWeaponInfo("WeaponInfo_03").isSpecialSale);

        // closed, the main menu's sale button opens it again
        Click("SpecialSaleAdapter/close");
        Assert.Equal("STATE_READY", State);
        Click("ready_01_btn01");
        Click("level_01_btn01");
        Click("mainmenu_01_special_01");
        Assert.Equal("STATE_SPECIALSALE", State);
        Assert.Equal("AK-47", sale.name.text);
    }

    [Fact]
    public void AWeaponOfThePlayersLevelIsBoughtForItsPriceAndAShortfallOpensTheCurrencyScreen()
    {
        try
        {
            // a high-tier device, whose shop sells weapons; a level 5 player
            Screen.width = 1280;
            Screen.height = 720;
            PlayerPrefs.SetInt(GameContext.PLAYER_EXP, 800);
            Boot();
            Click("mainmenu_01_btn03");
            Assert.Equal("STATE_SHOP", State);

            // the AK-47 costs 8000 bucks: the cash screen; with them, it is owned and the player's machine gun
            Click("buy/weapon_item_buy_btn");
            Assert.Equal("STATE_CASH", State);
            Assert.False(ShooterData.Instance.GetWeaponInfo("WeaponInfo_03").isOwned);
            Click("shop_01_close01");
            // 2000 held plus 6000 makes the 8000 price exactly, so the balance ends at 0.
            ShooterData.Instance.UpdateItemInfo("Inner", "item01", 6000, true, false);
            Click("buy/weapon_item_buy_btn");
            Assert.Equal(0, Count("item01"));
            Assert.True(ShooterData.Instance.GetWeaponInfo("WeaponInfo_03").isOwned);
            Assert.Equal("WeaponInfo_03", GameContext.Instance.player_weapon1);

            // the Barrett costs 120 gold: the gold screen
            Click("special_01_btnsniper");
            Click("buy/weapon_item_buy_btn");
            Assert.Equal("STATE_GOLD", State);
            // A refused purchase leaves the 30 gold untouched.
            Assert.Equal(30, Count("item02"));
        }
        finally
        {
            // Restore 854x480, the low-tier size the other tests run at, even if an assertion
            // fails.
            Screen.width = 854;
            Screen.height = 480;
        }
    }
}
