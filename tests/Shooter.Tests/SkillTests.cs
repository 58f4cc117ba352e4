/*
 * Tests how skills are created from skill info, either by tag or by info object. It also checks
 * the cash multiplier that a passive skill sets on the game context while the skill is started.
 */
using Jalrinor.Cs;
using Jalrinor.Shooter.Skills;
using Xunit;

public class SkillTests : EngineFixture
{
    [Fact]
    public void CreateSkillMakesTheClassTheShippedTagNamesAndNullForATagNoClassHas()
    {
        AbsSkill bounty = AbsSkill.CreateSkill("SkillInfo_05");
        AbsSkill freeEnergy = AbsSkill.CreateSkill(ShooterData.Instance.GetSkillInfo("SkillInfo_06"));
        ShooterData.Instance.CloseConnection();

        Assert.IsType<CashExtra>(bounty);
        Assert.Equal("SkillInfo_05", bounty.skillInfo.ID);
        Assert.Null(freeEnergy);
    }

    [Fact]
    public void ThePassiveBountyMultipliesTheMissionBucksByItsNumUntilStopped()
    {
        AbsSkill bounty = AbsSkill.CreateSkill("SkillInfo_05");
        ShooterData.Instance.CloseConnection();

        bounty.Start();
        // Start sets tmp_game_cash to this skill's num, which is 2 here. Stop puts it back to 1.
        Assert.Equal(2f, Singleton<GameContext>.Instance.tmp_game_cash);
        bounty.Stop();
        Assert.Equal(1f, Singleton<GameContext>.Instance.tmp_game_cash);
    }
}
