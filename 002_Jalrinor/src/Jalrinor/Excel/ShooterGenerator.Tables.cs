/*
 * Lists the seventeen table types this generator handles, wrapping each in a GenerateInfo stamped
 * with the version from GetVersion.
 */
namespace Jalrinor.Excel
{
    using System.Collections.Generic;
    using Jalrinor.Datas.Sqlites.Orm;

    public partial class ShooterGenerator : Generator
    {
        public override List<GenerateInfo> GetGenerateInfos()
        {
            return new List<System.Type> { typeof(AIInfo), typeof(AchievementInfo), typeof(Bucks), typeof(CharacterInfo), typeof(CollectionInfo),
                typeof(DailyChallengeInfo), typeof(DailyRewardInfo), typeof(DbInfo), typeof(Golds), typeof(ItemInfo), typeof(Levelup),
                typeof(MissionGroup), typeof(MissionInfo), typeof(RewardInfo), typeof(SkillInfo), typeof(TaskInfo), typeof(WeaponInfo) }
                .ConvertAll(type => new GenerateInfo(type, this.GetVersion()));
        }

        /// <summary>
        /// Virtual, so a subclass can return another version; it is called once per type when the
        /// list is built.
        /// </summary>
        public virtual int GetVersion()
        {
            return 5;
        }
    }
}
