/// <summary>
/// A thrown grenade (GameManager.GrenadeExplode).
/// </summary>
public class GrenadeItem : AbsSkillItem
{
}
