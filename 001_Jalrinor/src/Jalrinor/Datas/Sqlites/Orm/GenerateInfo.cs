using System;

namespace Jalrinor.Datas.Sqlites.Orm
{
    /// <summary>
    /// A table: its row class (the table is named after it) and the version of its shipped data.
    /// </summary>
    public class GenerateInfo
    {
        public Type type;
        public int version;

        public GenerateInfo(Type type, int version)
        {
            this.type = type;
            this.version = version;
        }
    }
}
