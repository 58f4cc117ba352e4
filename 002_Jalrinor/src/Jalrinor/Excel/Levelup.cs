/*
 * Holds one level-up row keyed by ID, pairing a level with its exp, hp, energy, type and count
 * values; DataId reads and writes that same ID for IDataItem<string>.
 */
namespace Jalrinor.Excel
{
    using System;
    using Jalrinor.Datas.Sqlites.Orm;
    using Jalrinor.Datas.Sqlites.Orm.Attributes;

    [Serializable]
    public class Levelup : IDataItem<string>
    {
        [Column(IsPrimaryKey=true)]
        public string ID;
        [Column(Upgrade=true)]
        public int level;
        [Column(Upgrade=true)]
        public int exp;
        [Column(Upgrade=true)]
        public int hp;
        [Column(Upgrade=true)]
        public int energy;
        [Column(Upgrade=true)]
        public string type;
        [Column(Upgrade=true)]
        public int count;

        /// <summary>
        /// Two rows are equal when their ID strings match; other fields are ignored and a
        /// non-Levelup argument makes the cast throw.
        /// </summary>
        public override bool Equals(object obj)
        {
            return this.ID.Equals(((Levelup) obj).ID);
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
