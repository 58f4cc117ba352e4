/// <summary>
/// Player-side commander that adds nothing to the base camp behaviour.
/// </summary>
public class PlayerCampCommader : CampCommander
{
    public override void Awake()
    {
        base.Awake();
    }

    public void Start()
    {
    }
}
