/*
 * Holds one skill row keyed by ID, with name, description, level and limit_level, a float num,
 * cold, weight, icon and tag values; DataId gets and sets that ID for IDataItem<string>.
 */
namespace Jalrinor.Excel
{
    using System;
    using Jalrinor.Datas.Sqlites.Orm;
    using Jalrinor.Datas.Sqlites.Orm.Attributes;

    [Serializable]
    public class SkillInfo : IDataItem<string>
    {
        [Column(IsPrimaryKey=true)]
        public string ID;
        [Column(Upgrade=true)]
        public string name;
        [Column(Upgrade=true)]
        public string description;
        [Column(Upgrade=true)]
        public int level;
        [Column(Upgrade=true)]
        public int limit_level;
        [Column(Upgrade=true)]
        public float num;
        [Column(Upgrade=true)]
        public int cold;
        [Column(Upgrade=true)]
        public int weight;
        [Column(Upgrade=true)]
        public string icon;
        [Column(Upgrade=true)]
        public string tag;

        /// <summary>
        /// Compares ID only, so two rows with the same ID but different levels are equal; a
        /// non-SkillInfo argument throws on the cast.
        /// </summary>
        public override bool Equals(object obj)
        {
            return this.ID.Equals(((SkillInfo) obj).ID);
        }

        [Column(Ignore=true)]
        public virtual string DataId
        {
            get
            {
                return this.ID;
            }
            set
            {
                this.ID = value;
            }
        }
    }
}
