using UnityEngine;

/// <summary>
/// The rocket launcher of the rpg skill: the skill flies its missile (a child of the launcher) to the target.
/// </summary>
public class Rpg : AbsGun
{
    public GameObject missile;
}
