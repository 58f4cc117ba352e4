using System.Collections.Generic;

namespace Jalrinor.Datas.Sqlites.Orm
{
    /// <summary>
    /// Lists the tables of a database, one GenerateInfo a table class.
    /// </summary>
    public abstract class Generator
    {
        public abstract List<GenerateInfo> GetGenerateInfos();
    }
}
