/*
 * Holds one task row whose condition string is parsed into a GameContextBoolCsExpression;
 * IsFinished parses on first use and then evaluates the expression each time it is called, so the
 * answer follows the current game context.
 */
namespace Jalrinor.Excel
{
    using System;
    using Jalrinor.Datas.Sqlites.Orm;
    using Jalrinor.Datas.Sqlites.Orm.Attributes;

    [Serializable]
    public class TaskInfo : IDataItem<string>
    {
        /// <summary>
        /// Null until Init runs; held so the condition is parsed once per instance.
        /// </summary>
        [Column(Ignore=true)]
        protected GameContextBoolCsExpression conditionExp;
        [Column(IsPrimaryKey=true)]
        public string ID;
        [Column(Upgrade=true)]
        public string name;
        [Column(Upgrade=true)]
        public string description;
        [Column(Upgrade=true)]
        public string condition;

        public override bool Equals(object obj)
        {
            return this.ID.Equals(((TaskInfo) obj).ID);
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

        public void Init()
        {
            this.conditionExp = GameContextBoolCsExpression.Get(this.condition);
            this.conditionExp.Parse();
        }

        /// <summary>
        /// The result is not cached, so each call evaluates the condition again against the current
        /// context.
        /// </summary>
        public bool IsFinished()
        {
            if (this.conditionExp == null)
            {
                this.Init();
            }
            return this.conditionExp.Value();
        }
    }
}
