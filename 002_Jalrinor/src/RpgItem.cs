/// <summary>
/// A fired rocket (GameManager.RpgExplode).
/// </summary>
public class RpgItem : AbsSkillItem
{
}
