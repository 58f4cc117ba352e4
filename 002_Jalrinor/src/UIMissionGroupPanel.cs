/*
 * Holds two UI tasks: one steps the mission group adapter on the _UI object forward or back, and
 * the other starts a mission. Starting locks back navigation and clicks when the task is built.
 * Then, if no start ran in the last half second, it pays energy or uses a free start, darkens the
 * screen, fades in the loading panel, loads the mission scene asynchronously and logs play events.
 * Without enough energy it opens the energy state and unlocks input.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.Cs.Pool;
using Jalrinor.Excel;
using Jalrinor.Scenes;

public class UIMissionGroupNext : AbsShooterNormalTask {
    private bool next = true;

    public UIMissionGroupNext(bool next) {
        this.next = next;
    }

    public override void OnProccess() {
        if (next) {
            goPool.FindComponent<MissionGroupAdapter>("_UI").Next();
        }
        else {
            goPool.FindComponent<MissionGroupAdapter>("_UI").Last();
        }
    }
}

public class UIStartMission : AbsShooterCoroutineTask {

    /// <summary>
    /// Scene load callback: once loading stops, it enables the ShooterSceneLoadingMission component
    /// on the pooled MissionDialog, if both exist.
    /// </summary>
    public class LoadListener : ISceneListener {
        #region ISceneListener implementation

        public void OnStartLoading() {
        }

        public void OnProgressLoading(float progress) {
        }

        public void OnStopLoading() {
            if (GameObjectPool.Instance.Find("MissionDialog") != null) {
                ShooterSceneLoadingMission ssl = GameObjectPool.Instance.FindComponent<ShooterSceneLoadingMission>("MissionDialog");
                if (ssl != null) {
                    ssl.enabled = true;
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// Static, so the half-second gap is shared by every UIStartMission; it holds the real time of
    /// the last accepted start.
    /// </summary>
    private static float lastTime = 0;

    private MissionInfo missionInfo;

    /// <summary>
    /// Input flags saved in the constructor and restored only when a start is rejected as too soon;
    /// the success path leaves both locked here.
    /// </summary>
    private bool prevCanBack;

    private bool prevCanClick;

    public UIStartMission(MissionInfo missionInfo) {
        if (lastTime <= 0) {
            // Setting it 15 seconds in the past lets the first start pass the half-second check.
            lastTime = Time.realtimeSinceStartup - 15;
        }
        prevCanBack = SingletonScript<ShooterUIManager>.Instance.canBack;
        prevCanClick = GameObjectPool.Instance.FindComponent<MainUIHandler>("_UI").canClick;
        SingletonScript<ShooterUIManager>.Instance.canBack = false;
        GameObjectPool.Instance.FindComponent<MainUIHandler>("_UI").canClick = false;
        this.missionInfo = missionInfo;
        // With no mission given, it falls back to the mission id stored in
        // GameContext.tmp_current_mission.
        if (missionInfo == null) {
            this.missionInfo = ShooterData.Instance.GetDataItem<MissionInfo>(Singleton<GameContext>.Instance.tmp_current_mission);
        }
    }

    public override System.Collections.IEnumerator OnProccess() {
        // A start less than 0.5 s after the last accepted one is dropped, and the saved input
        // flags are put back.
        if (Time.realtimeSinceStartup - lastTime > 0.5f) {
            lastTime = Time.realtimeSinceStartup;
            UISprite black = GameObjectPool.Instance.FindComponent<UISprite>("black");
            black.alpha = 0.01f;
            black.gameObject.SetActiveRecursively(true);
            black.enabled = true;
            // A free start short-circuits the OR, so CostEnergy is not called and nothing is
            // charged; the free flag is then cleared, so it covers one start only.
            if (Singleton<GameContext>.Instance.tmp_energy_free || SingletonScript<EnergyManager>.Instance.CostEnergy(missionInfo.energy_cost)) {
                Singleton<GameContext>.Instance.tmp_energy_free = false;
                // Shows the cost as a floating "-N" balloon on the ready_01_start01 anchor.
                SingletonScript<UIBallon>.Instance.Show(GameObjectPool.Instance.FindComponent<UIAnchor>("ready_01_start01"), "UI/All0.power_02", "-" + missionInfo.energy_cost, new Vector2(0f, 0.1f), new Vector2(0f, 0f), 0.75f);
                black.alpha = 0.01f;
                black.gameObject.SetActiveRecursively(true);
                black.enabled = true;

                // Order: balloon, a 0.5 s wait, the loading panel alpha going from 0 to 1 over 1
                // s, a 1 s wait, and then the async scene load.
                yield return new WaitForSeconds(0.5f);
                GameObjectPool.Instance.Find("loading_01panel").SetActiveRecursively(true);
                TweenAlpha ta = GameObjectPool.Instance.FindComponent<TweenAlpha>("loading_01panel");
                ta.from = 0f;
                ta.to = 1f;
                ta.duration = 1f;
                ta.ResetToBeginning();
                ta.enabled = true;
                GameObjectPool.Instance.FindComponent<ShooterSceneLoadingMission>("MissionDialog").Reset();
                yield return new WaitForSeconds(1f);
                Jalrinor.Scenes.SceneManager.Instance.LoadLevelAsync("ShooterLoadingMission", missionInfo.mission_scene, SingletonScript<Handler>.Instance, new LoadListener());

                // The per-mission key ID_play_first makes Level_Play_First log once per mission,
                // while Level_Replay below logs on every start, the first included.
                if(!Singleton<GameContext>.Instance.GetKvPref<bool>(missionInfo.ID + "_play_first"))
                {
                    Singleton<FlurryLogger>.Instance.Level_Play_First(missionInfo.ID, Singleton<GameContext>.Instance.st_install_day);
                    Singleton<GameContext>.Instance.SetKvPref<bool>(missionInfo.ID + "_play_first", true);
                }

                Singleton<FlurryLogger>.Instance.Level_Replay(missionInfo.ID, Singleton<GameContext>.Instance.st_install_day);
                
            }
            else {
                // Not enough energy: go to the energy state, hide the black overlay and unlock
                // back and clicks.
                SingletonScript<ShooterUIManager>.Instance.Next("STATE_ENERGY");
                black.alpha = 1f;
                black.gameObject.SetActiveRecursively(false);
                black.enabled = false;
                SingletonScript<ShooterUIManager>.Instance.canBack = true;
                GameObjectPool.Instance.FindComponent<MainUIHandler>("_UI").canClick = true;
                yield return null;
            }
        }
        else {
            SingletonScript<ShooterUIManager>.Instance.canBack = prevCanBack;
            GameObjectPool.Instance.FindComponent<MainUIHandler>("_UI").canClick = prevCanClick;
        }
    }
}
