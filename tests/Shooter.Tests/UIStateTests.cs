/*
 * Checks ShooterUIManager's state switching. A Next during a running transition is ignored, and a
 * later Next keeps the previous state as LastState. Escape goes back only once canBack is set, and
 * the pause panel is hidden on the way back.
 */
using Jalrinor.Cs;
using UnityEngine;
using Xunit;

public class UIStateTests : EngineFixture
{
    [Fact]
    public void NextWaitsForTheTransitionAndTheBackKeyGoesToTheLastStateOnceBackIsAllowed()
    {
        GameObject pausePanel = new GameObject("pause_01panel");
        ShooterUIManager ui = SingletonScript<ShooterUIManager>.Instance;

        ui.Next("STATE_PLAYING");
        ui.Next("STATE_LOADING_MISSION");
        Assert.Equal("STATE_PLAYING", ui.currentStateName);
        // Two frames end the transition into the playing state.
        Engine.Frames(2);
        ui.Next("STATE_LOADING_MISSION");
        Assert.Equal("STATE_LOADING_MISSION", ui.currentStateName);
        Assert.Same(ui.Get("STATE_PLAYING"), ui.currentState.LastState);

        pausePanel.SetActive(true);
        Engine.QueueKey(KeyCode.Escape);
        Engine.Frames(3);
        Assert.Equal("STATE_LOADING_MISSION", ui.currentStateName);

        ui.canBack = true;
        Engine.QueueKey(KeyCode.Escape);
        Engine.Frames(3);
        Assert.Equal("STATE_PLAYING", ui.currentStateName);
        Assert.False(pausePanel.activeSelf);
    }
}
