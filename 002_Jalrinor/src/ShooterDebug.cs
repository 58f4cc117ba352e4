/*
 * Each read of either property builds and returns a new empty list, so callers share no list and
 * see no entries.
 */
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
            return new List<AIInfo>();
        }
    }

    public static List<CharacterInfo> CharacterInfos
    {
        get
        {
            return new List<CharacterInfo>();
        }
    }
}
