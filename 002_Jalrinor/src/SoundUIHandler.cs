/*
 * Plays the "fx_button1" effect whenever a UI object is pressed down, except for a fixed set of
 * named in-game and ready-screen controls, which stay silent. Start subscribes to
 * UIActionHandler.onPressed.
 */
using System.Collections.Generic;
using UnityEngine;
using Jalrinor.Cs;

public class SoundUIHandler : ShooterUIHandler
{
    private static Dictionary<string, int> indexs;

    public void Start()
    {
        UIActionHandler.Instance.onPressed += new UIActionHandler.OnPressed(OnHandlePressed);
    }

    /// <summary>
    /// Release events are ignored, and the lookup matches the GameObject's name exactly. The method
    /// is virtual, so subclasses can override it.
    /// </summary>
    public virtual void OnHandlePressed(GameObject go, bool pressed)
    {
        if (pressed)
        {
            switch (go.name)
            {
                case "war_01_btn51":
                case "war_01_btn52":
                case "war_01_crouch_01":
                case "war_01_fire_01":
                case "war_01_item_bg_01":
                case "war_01_item_bg_02":
                case "war_01_item_bg_03":
                case "war_01_reload_01":
                case "ready_01_btn10":
                break;
                    
                default:
                    SingletonScript<ShooterSoundManager>.Instance.PlayEffect("fx_button1", false);
                    
                break;
            }
        }
    }
}
