using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Jalrinor.Datas.Sqlites.Orm;
using Jalrinor.Datas.Sqlites.Orm.Attributes;
using Jalrinor.Excel;
using UnityEngine;
using Xunit;

public class DataTests : EngineFixture
{
    /// <summary>The game's database as ShooterData opens it (shooter.db, the shipped shooter.sql), over the tables that build today.</summary>
    class PlayerData : SqliteOrmModel
    {
        public static int version = 5;

        class TablesGenerator : Generator
        {
            public override List<GenerateInfo> GetGenerateInfos()
            {
                return new List<Type> { typeof(Bucks), typeof(CharacterInfo), typeof(DailyRewardInfo), typeof(DbInfo), typeof(Golds),
                    typeof(ItemInfo), typeof(Levelup), typeof(RewardInfo), typeof(SkillInfo), typeof(TaskInfo) }
                    .ConvertAll(type => new GenerateInfo(type, version));
            }
        }

        protected override string GetDbName() { return "shooter.db"; }

        protected override Generator NewGenerator() { return new TablesGenerator(); }
    }

    public DataTests()
    {
        PlayerData.version = 5;
    }

    [Fact]
    public void FirstStartBuildsTheDbFromTheShippedDataWithRowsMappedToFields()
    {
        PlayerData data = new PlayerData();

        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "shooter.db")));
        ItemInfo money = data.SelectAll<ItemInfo>().Single(item => item.ID == "item01");
        Assert.Equal(new object[] { "Bucks", 2000, "UI/All0.money_02" }, new object[] { money.name, money.count, money.icon });
        Assert.Equal(0.3f, data.SelectAll<SkillInfo>().Single(skill => skill.ID == "SkillInfo_02").num);
        Assert.True(data.SelectAll<Bucks>().Last().adfree);
        Assert.Equal(Enumerable.Range(1, 15), data.SelectAll(typeof(Levelup)).Cast<Levelup>().Select(levelup => levelup.level));
        Assert.Same(money, data.SelectAll<ItemInfo>().Single(item => item.ID == "item01"));
    }

    [Fact]
    public void UpdateSurvivesARestartAndIgnoredMembersAreNotStored()
    {
        PlayerData data = new PlayerData();
        ItemInfo weapon = data.SelectAll<ItemInfo>().Single(item => item.ID == "WeaponInfo_03");
        weapon.count = 1;
        data.Update(weapon);
        RewardInfo reward = data.SelectAll<RewardInfo>().First();
        reward.rewardCount = 7;
        data.Update(reward);
        data.CloseConnection();

        data = new PlayerData();

        Assert.Equal(1, data.SelectAll<ItemInfo>().Single(item => item.ID == "WeaponInfo_03").count);
        Assert.Equal(0, data.SelectAll<RewardInfo>().First().rewardCount);
    }

    [Fact]
    public void ANewerDataVersionRefreshesTheUpgradeColumnsOnlyAndOnce()
    {
        PlayerData data = new PlayerData();
        ItemInfo money = data.SelectAll<ItemInfo>().Single(item => item.ID == "item01");
        money.count = 1234;
        money.name = "Old name";
        data.Update(money);
        data.CloseConnection();

        PlayerData.version = 6;
        data = new PlayerData();
        money = data.SelectAll<ItemInfo>().Single(item => item.ID == "item01");
        Assert.Equal("Bucks", money.name);
        Assert.Equal(1234, money.count);

        money.name = "Renamed";
        data.Update(money);
        data.CloseConnection();
        data = new PlayerData();
        Assert.Equal("Renamed", data.SelectAll<ItemInfo>().Single(item => item.ID == "item01").name);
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
            expression.Parse();
            return expression.Value();
        };

        Assert.True(value("t_kills >= 5 && t_hp < 0.6 && t_kills != 4 && t_kills <= 5"));
        Assert.False(value("t_kills > 5 || t_kills < 5 || t_kills == 4"));
        Assert.True(value("!(t_kills < 3) && (t_win == true || false)"));
        Assert.False(value("!t_win"));
        Assert.True(value("true || false && false"));
        Assert.True(value("t_carrier == \"AIInfo_13\" && t_hp == 0.5"));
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

        GameContext.Instance.SetKv<int>("t_killed", 1);
        GameContext.Instance.SetKv<int>("t_killed", 2, "Target");
        expression.StopListening(listener);
        GameContext.Instance.SetKv<int>("t_killed", 3);

        Assert.Equal(new[] { "Target" }, told.Single());
    }
}
