/*
 * Holds one item row keyed by ID with display fields and price data, and exposes the key through
 * DataId for IDataItem<string>.
 */
namespace Jalrinor.Excel
{
    using System;
    using Jalrinor.Datas.Sqlites.Orm;
    using Jalrinor.Datas.Sqlites.Orm.Attributes;

    [Serializable]
    public class ItemInfo : IDataItem<string>
    {
        [Column(IsPrimaryKey=true)]
        public string ID;
        [Column(Upgrade=true)]
        public string name;
        [Column(Upgrade=true)]
        public string icon;
        /// <summary>
        /// count and count_limit carry no Column attribute, unlike the neighbouring fields, so they
        /// get whatever default column handling the ORM applies.
        /// </summary>
        public int count;
        public int count_limit;
        [Column(Upgrade=true)]
        public string tips;
        [Column(Upgrade=true)]
        public string price;
        [Column(Upgrade=true)]
        public int price_count;

        public override bool Equals(object obj)
        {
            return this.ID.Equals(((ItemInfo) obj).ID);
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
