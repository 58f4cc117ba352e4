/*
 * Tests four tasks, each run through TaskManager.Submit: quitting a mission, moving to the next
 * mission, swapping weapons and moving a camera. Each test sets up only the scenes, scene
 * parameters, data rows or objects its task touches, then checks the loaded level, the scene
 * parameters, GameContext or transforms. Only the quit and camera tests advance engine frames; the
 * next-mission and swap checks follow the submit directly.
 */
using Jalrinor.Cs;
using Jalrinor.Excel;
using Jalrinor.Scenes;
using Jalrinor.Tasks;
using UnityEngine;
using Xunit;

public class GameTaskTests : EngineFixture
{
    [Fact]
    public void QuitGoesThroughTheLoadingSceneToTheMissionsReadyScreenInTheMainScene()
    {
        // The loading scene holds just a SceneLoading whose default target is ShooterMain, and the
        // main scene holds just a marker object that the test can find afterwards.
        Engine.Scenes["ShooterLoading"] = () => new GameObject("SceneLoading").AddComponent<SceneLoading>().defaultLoading = "ShooterMain";
        Engine.Scenes["ShooterMain"] = () => new GameObject("MainMarker");
        // the mission's start left its terrain scene as the target
        SceneManager.Instance.targetLevelName = "Terrain_Cargo_1-Cargo_3";

        // The quit must win over the terrain target left in SceneManager, since the assertions
        // below expect ShooterMain and not the terrain level to be loaded.
        TaskManager.Instance.Submit(new UIQuitMission());
        // Six frames give the two scene loads, loading and then main, time to finish.
        Engine.Frames(6);

        Assert.Equal("ShooterMain", Application.loadedLevelName);
        Assert.NotNull(GameObject.Find("MainMarker"));
        Assert.Equal("STATE_READY", ShooterSceneParam.GetSceneParam<MainSceneParam>("ShooterMain").uiStateName);
    }

    [Fact]
    public void NextOpensTheNextMissionsReadyScreenOrTheMissionListWhileThatMissionIsLocked()
    {
        PlayingSceneParam played = new PlayingSceneParam();
        played.missionInfo = ShooterData.Instance.GetDataItem<MissionInfo>("MissionInfo_01");
        ShooterSceneParam.SetSceneParam("ShooterPlaying", played);

        // Mission 02 is still locked here, so the task opens the mission list and leaves the
        // playing scene's parameter as the same object.
        TaskManager.Instance.Submit(new UINextMission());
        Assert.Equal("STATE_LEVEL", ShooterSceneParam.GetSceneParam<MainSceneParam>("ShooterMain").uiStateName);
        Assert.Same(played, ShooterSceneParam.GetSceneParam<PlayingSceneParam>("ShooterPlaying"));

        // Unlocking the next mission and writing it back makes the second submit take the
        // ready-screen path.
        MissionInfo next = ShooterData.Instance.GetNextMissionInfo("MissionInfo_01");
        next.is_locked = false;
        ShooterData.Instance.Update(next);
        TaskManager.Instance.Submit(new UINextMission());
        ShooterData.Instance.CloseConnection();

        Assert.Equal("STATE_READY", ShooterSceneParam.GetSceneParam<MainSceneParam>("ShooterMain").uiStateName);
        // On the unlocked path the playing parameter now holds mission 02, and GameContext records
        // it as the current mission.
        Assert.Equal("MissionInfo_02", ShooterSceneParam.GetSceneParam<PlayingSceneParam>("ShooterPlaying").missionInfo.ID);
        Assert.Equal("MissionInfo_02", Singleton<GameContext>.Instance.tmp_current_mission);
    }

    [Fact]
    public void SwapMakesTheSecondaryWeaponThePrimaryAndShowsIt()
    {
        GameContext context = Singleton<GameContext>.Instance;
        string weapon1 = context.player_weapon1;
        string weapon2 = context.player_weapon2;
        // The swap shows the new primary weapon through a WeaponAdapter on an object named "_UI",
        // whose label is the one named mainmenu_01_name01.
        WeaponAdapter primary = new GameObject("_UI").AddComponent<WeaponAdapter>();
        primary.weaponName = new GameObject("mainmenu_01_name01").AddComponent<UILabel>();

        TaskManager.Instance.Submit(new UIWeaponSwap());
        // The expected text is the data name of the former secondary weapon, read before the
        // connection is closed.
        string shown = ShooterData.Instance.GetWeaponInfo(weapon2).name;
        ShooterData.Instance.CloseConnection();

        Assert.Equal(weapon2, context.player_weapon1);
        Assert.Equal(weapon1, context.player_weapon2);
        Assert.Equal(shown, primary.weaponName.text);
    }

    [Fact]
    public void GotoMovesTheCameraToThePartsCameraInItsTime()
    {
        Transform weaponCamera = new GameObject("weapon_camera").transform;
        Transform partCamera = new GameObject("Camera_GongJi").transform;
        partCamera.position = new Vector3(0f, 0f, 10f);
        partCamera.rotation = Quaternion.Euler(0f, 90f, 0f);

        // A 0.5 s move: after 7 frames the z position must lie strictly between the two ends, and
        // after 17 frames the transform must match the target's position and rotation exactly.
        TaskManager.Instance.Submit(new GotoTask(weaponCamera, partCamera, 0.5f));
        Engine.Frames(7);
        float halfway = weaponCamera.position.z;
        Engine.Frames(10);

        Assert.InRange(halfway, 1f, 9f);
        Assert.Equal(partCamera.position, weaponCamera.position);
        Assert.Equal(partCamera.rotation, weaponCamera.rotation);
    }
}
