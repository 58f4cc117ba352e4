using System;

namespace Jalrinor.Datas.Sqlites.Orm.Attributes
{
    /// <summary>
    /// On a field of a row class: the primary key, a column refreshed from the shipped data
    /// when its version is newer (Upgrade), or a member that is not stored (Ignore).
    /// Fields without it are the player's own columns.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class ColumnAttribute : Attribute
    {
        public bool IsPrimaryKey { get; set; }

        public bool Upgrade { get; set; }

        public bool Ignore { get; set; }
    }
}
