using System.Collections.Generic;
using Jalrinor.Excel;
using Jalrinor.Cs;
using Jalrinor.Unity;

public class ShooterDebug
{
    public static List<AIInfo> LevelAIInfos
    {
        get
        {
            List<AIInfo> list = new List<AIInfo>();
            return list;
        }
    }

    public static List<CharacterInfo> CharacterInfos
    {
        get
        {
            List<CharacterInfo> list = new List<CharacterInfo>();
            return list;
        }
    }
}
