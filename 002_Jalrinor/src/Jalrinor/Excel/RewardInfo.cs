/*
 * Holds one reward row keyed by ID, linking to an item through ItemInfo_ID and carrying sample,
 * weight, min, max and quality values; DataId exposes ID for IDataItem<string>.
 */
namespace Jalrinor.Excel
{
    using System;
    using Jalrinor.Cs;
    using Jalrinor.Datas.Sqlites.Orm;
    using Jalrinor.Datas.Sqlites.Orm.Attributes;

    [Serializable]
    public class RewardInfo : IDataItem<string>
    {
        [Column(IsPrimaryKey=true)]
        public string ID;
        [Column(Upgrade=true)]
        public string name;
        [Column(Upgrade=true)]
        public string key;
        [Column(Upgrade=true)]
        public string ItemInfo_ID;
        [Column(Upgrade=true)]
        public string value;
        [Column(Upgrade=true)]
        public int sample;
        [Column(Upgrade=true)]
        public int weight;
        [Column(Upgrade=true)]
        public int min;
        [Column(Upgrade=true)]
        public int max;
        [Column(Upgrade=true)]
        public bool quality;
        /// <summary>
        /// Marked Ignore like DataId, unlike the other data fields, and not set anywhere in this
        /// class, so any value comes from outside code.
        /// </summary>
        [Column(Ignore=true)]
        public int rewardCount;

        /// <summary>
        /// Equality uses ID only.
        /// </summary>
        public override bool Equals(object obj)
        {
            return this.ID.Equals(((RewardInfo) obj).ID);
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
