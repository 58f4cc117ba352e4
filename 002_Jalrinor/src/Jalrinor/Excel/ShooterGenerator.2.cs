namespace Jalrinor.Excel
{
    using System.Collections.Generic;
    using Jalrinor.Datas.Sqlites.Orm;

    public partial class ShooterGenerator : Generator
    {
        public override List<GenerateInfo> GetGenerateInfos()
        {
            return null;
        }

        public virtual int GetVersion()
        {
            return 5;
        }
    }
}
