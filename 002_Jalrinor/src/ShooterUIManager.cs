using System;
using System.Collections.Generic;
using Jalrinor.UI;

/// <summary>
/// The game's UI states: every state of the game under its Key(). The back key goes to the current state's LastState once canBack is set.
/// </summary>
public class ShooterUIManager : AbsUIManager<ShooterUIManager>
{
    /// <summary> Panels slide in and out (on high-end devices); else they switch behind the black fade. </summary>
    public static bool IS_WITH_ANIMATION = true;

    public bool canBack = false;

    public override void Init()
    {
        // a loading scene's later copy goes: the states (NetState listens to the pool) are made once, by the kept manager
        if (Instance != this) return;
        this.uiStates = new Dictionary<string, AbsUIState>();
        // Every state class of the game (each has a constructor without parameters), under its Key().
        foreach (Type type in typeof(ShooterUIManager).Assembly.GetTypes())
        {
            if (type.IsSubclassOf(typeof(AbsUIState)) && !type.IsAbstract)
            {
                AbsUIState uiState = (AbsUIState)Activator.CreateInstance(type);
                this.uiStates[uiState.Key()] = uiState;
            }
        }
    }

    public override void Update()
    {
        if (this.canBack)
        {
            base.Update();
        }
    }
}
