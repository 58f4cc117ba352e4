using UnityEngine;

/// <summary>
/// The crosshair turns red while it is on a target the player can hit, white elsewhere.
/// </summary>
public class PlayerAimedTask : AbsShooterNormalTask
{
    private bool aimed;

    public PlayerAimedTask(bool aimed)
    {
        this.aimed = aimed;
    }

    public override void OnProccess()
    {
        Color color = aimed ? Color.red : Color.white;
        goPool.FindComponent<UIWidget>("crosshair").color = color;
        goPool.FindComponent<UIWidget>("crosshair_point").color = color;
        goPool.FindComponent<UIWidget>("crosshair_point_normal").color = color;
    }
}
