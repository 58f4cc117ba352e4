/*
 * Holds one row of gold-purchase data keyed by id, with price, count, icon and an adfree flag;
 * DataId exposes id so ORM code written against IDataItem<string> can read and set the key.
 */
namespace Jalrinor.Excel
{
    using System;
    using Jalrinor.Datas.Sqlites.Orm;
    using Jalrinor.Datas.Sqlites.Orm.Attributes;

    [Serializable]
    public class Golds : IDataItem<string>
    {
        [Column(IsPrimaryKey=true)]
        public string id;
        [Column(Upgrade=true)]
        public string price_dollars;
        [Column(Upgrade=true)]
        public int count;
        [Column(Upgrade=true)]
        public string icon;
        [Column(Upgrade=true)]
        public bool adfree;

        /// <summary>
        /// Equality compares only id; an argument of another type makes the cast throw.
        /// </summary>
        public override bool Equals(object obj)
        {
            return this.id.Equals(((Golds) obj).id);
        }

        [Column(Ignore=true)]
        public virtual string DataId
        {
            get
            {
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }
    }
}
