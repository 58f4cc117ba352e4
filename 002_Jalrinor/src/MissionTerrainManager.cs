/*
 * Declares a singleton component that adds no members of its own.
 */
using Jalrinor.Cs;

public class MissionTerrainManager : SingletonScript<MissionTerrainManager>
{

}
