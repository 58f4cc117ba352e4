/// <summary>
/// A thing thrown or fired by a skill (a grenade, a rocket): when it blows up, items of other camps within its radius are hit.
/// </summary>
public abstract class AbsSkillItem : AbsItem
{
    public float radius;
}
