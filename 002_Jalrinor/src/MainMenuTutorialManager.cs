/*
 * Runs the main-menu walkthroughs as chains of guided steps. Each step highlights one UI element,
 * subscribes to UIActionHandler.onHandleAction, and ends itself when the user presses the expected
 * element. Init picks the chain from two GameContext flags: the mission steps while
 * tutorials_mission is false, otherwise the upgrade steps while tutorials_upgrade is false. Start
 * launches the mission chain when the scene starts, and StartUpgrade launches the upgrade chain
 * when it is called. Completion is stored in those same flags, which the step classes read back as
 * IsDone, so a finished chain is not registered or replayed later.
 */
using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.Excel;
using Jalrinor.Tasks;
using Jalrinor.Tutorials;
using Jalrinor.UI;

public class MainMenuTutorialManager : AbsTutorialManager
{
    /// <summary>
    /// Begins the mission chain only when tutorials are enabled overall and the mission chain has
    /// not been marked finished.
    /// </summary>
    void Start()
    {
        if (GameContext.Instance.tutorials_all && !GameContext.Instance.tutorials_mission)
        {
            StartTutorial();
        }
    }
    /// <summary>
    /// Begins the upgrade chain only if it is unfinished and the WeaponGoList found under "_UI"
    /// shows an owned weapon. A missing component or missing weapon info skips it without error.
    /// </summary>
    public void StartUpgrade()
    {
        var w = GameObjectPool.Instance.FindComponent<WeaponGoList>("_UI");
        if (!GameContext.Instance.tutorials_upgrade && w != null && w.weaponInfo != null && w.weaponInfo.isOwned)
        {
            StartTutorial();
        }
    }
    /// <summary>
    /// With tutorials_mission false, only the three mission steps are added. With it true and
    /// tutorials_upgrade false, only the two upgrade steps are added. With both true, nothing is
    /// added.
    /// </summary>
    public override void Init()
    {
        if (!GameContext.Instance.tutorials_mission)
        {
            Add(new MissionButton());
            Add(new LevelButton());
            Add(new StartButton());
        }
        else
        {
            if (!GameContext.Instance.tutorials_upgrade)
            {
                Add(new UpgradeAttack());
                Add(new LevelupButton());
            }
        }
    }

    /// <summary>
    /// Shared lifecycle for the steps. StartTutorial on a step whose IsDone is already true goes
    /// straight to EndTutorial. That call skips OnEnd and logging and hands on to nextTutorial, so
    /// completed steps are passed through without showing anything.
    /// </summary>
    public abstract class ShooterTutorial : AbsTutorial
    {
        public override void StartTutorial()
        {
            if (IsDone)
            {
                EndTutorial();
            }
            else
            {
                // Set before OnStart so the manager holds this step as current while its guide is
                // up.
                tutorialManager.currentTutorial = this;
                OnStart();      
                FlurryLogger.Instance.Tutorial_start(this.GetType().Name);
            }
        }
        public override void EndTutorial()
        {
            if (!IsDone)
            {
                // The subclasses below override IsDone to read a GameContext flag and pass the
                // setter to the base. For them this assignment does not change what IsDone
                // returns; only the flags written in handlers or OnEnd do.
                IsDone = true;  
                OnEnd();
                FlurryLogger.Instance.Tutorial_Complete(this.GetType().Name);
            }
            // Runs whether or not OnEnd ran. With no next step, the manager is left with no
            // current tutorial.
            if (nextTutorial != null)
            {
                nextTutorial.StartTutorial();
            }
            else
            {
                tutorialManager.currentTutorial = null;
            }
        }
    }
    private abstract class UpgradeTutorial : ShooterTutorial
    {
        /// <summary>
        /// Reports the persistent upgrade flag, so every upgrade step counts as done at once after
        /// LevelupButton.OnEnd sets it.
        /// </summary>
        public override bool IsDone { get { return GameContext.Instance.tutorials_upgrade; } set { base.IsDone = value; } }
    }
    private abstract class MssionTutorial : ShooterTutorial
    {
        /// <summary>
        /// Same pattern for the mission flag, which StartButton's handler sets.
        /// </summary>
        public override bool IsDone { get { return GameContext.Instance.tutorials_mission; } set { base.IsDone = value; } }
    }

    private class UpgradeButton : UpgradeTutorial
    {
        public override void OnStart()
        {
            // Darkens the screen at once. The guide text, highlight and click subscription follow
            // after the HandleDelay delay of 1.
            UIGuider.Instance.blackBg.SetActiveRecursively(true);            
            Handler.Instance.HandleDelay((msg) =>
            {
                UIActionHandler.Instance.onHandleAction += OnHandleAction;
                UIGuider.Instance.ShowContent("Click WEAPONS button\nto check your weapon");
                UIGuider.Instance.Show("ready_01_btn05", "mainmenu_01_btn05_guide");
                UIGuider.Instance.ShowArrow("ready_01_btn05", UIGuider.ArrowDirection.BottomRight);
            }, 1);
        }
        public override void OnEnd()
        {
            UIActionHandler.Instance.onHandleAction -= OnHandleAction;
            UIGuider.Instance.HideGuide();
            UIGuider.Instance.HideContent();
            UIGuider.Instance.HideArrow();
        }
        /// <summary>
        /// Returns true only for the guided button, after switching to the weapon state for Weapon1
        /// and ending the step. Every other event returns false.
        /// </summary>
        private bool OnHandleAction(UIAction uiAction, string actionValue, UIEvent uiEvent)
        {
            bool ignoreOther = false;

            switch (uiEvent.name)
            {
                case "mainmenu_01_btn05_guide":
                    ShooterUIManager.Instance.Next("STATE_WEAPON", ShooterData.Instance.Weapon1());
                    ignoreOther = true;
                    EndTutorial();
                    break;
            }
            return ignoreOther;
        }
    }
    private class UpgradeAttack : UpgradeTutorial
    {
        public override void OnStart()
        {
            // The guide for the weapon panel is shown through HandleDelay with a short 0.1 delay
            // rather than immediately.
            Handler.Instance.HandleDelay((msg) =>
            {
                UIActionHandler.Instance.onHandleAction += OnHandleAction;
                UIGuider.Instance.ShowContent("Each weapon has 4 parts to upgrade");
                UIGuider.Instance.Show("weapon_01_panel51", "weapon_01_panel51");
                UIGuider.Instance.ShowArrow("weapon_01_panel51", UIGuider.ArrowDirection.TopRight);
            }, 0.1f);
        }
        public override void OnEnd()
        {
            UIActionHandler.Instance.onHandleAction -= OnHandleAction;
        }
        private bool OnHandleAction(UIAction uiAction, string actionValue, UIEvent uiEvent)
        {
            bool ignoreOther = false;

            switch (uiEvent.name)
            {
                // The step highlights weapon_01_panel51 but finishes on the weapon_01_btn31 event.
                case "weapon_01_btn31":
                    ignoreOther = true;
                    EndTutorial();
                    break;
            }

            return ignoreOther;
        }
    }
    private class LevelupButton : UpgradeTutorial
    {
        public override void OnStart()
        {
            UIActionHandler.Instance.onHandleAction += OnHandleAction;
            UIGuider.Instance.ShowContent("Upgrade each part to increase\nyour weapon damage");
            UIGuider.Instance.Show("weapon_01_panelbuy02", "weapon_01_panelbuy02");
            UIGuider.Instance.ShowArrow("weapon_01_panelbuy02", UIGuider.ArrowDirection.TopLeft);
        }
        public override void OnEnd()
        {
            UIActionHandler.Instance.onHandleAction -= OnHandleAction;
            // Setting the flag here marks the whole upgrade chain done, since
            // UpgradeTutorial.IsDone reads it. The rest of OnEnd clears the guide and the dark
            // background.
            GameContext.Instance.tutorials_upgrade = true;
            UIGuider.Instance.HideGuide();
            UIGuider.Instance.HideContent();
            UIGuider.Instance.HideArrow();
            UIGuider.Instance.blackBg.SetActiveRecursively(false);
        }
        private bool OnHandleAction(UIAction uiAction, string actionValue, UIEvent uiEvent)
        {
            bool ignoreOther = false;

            switch (uiEvent.name)
            {
                // The two btn10 events and btn01 all end the step in the same way.
                case "weapon_01_btn10":
                case "weapon_01_btn10option":
                    ignoreOther = true;
                    EndTutorial();
                    break;
                case "weapon_01_btn01":
                    ignoreOther = true;
                    EndTutorial();
                    break;
            }

            return ignoreOther;
        }
    }
    private class MissionButton : MssionTutorial
    {
        public override void OnStart()
        {
            // Darkens the screen immediately. The subscription is added only inside the delayed
            // callback, so clicks before it fires are not seen by this step.
            UIGuider.Instance.blackBg.SetActiveRecursively(true);
            Handler.Instance.HandleDelay((msg) =>
            {
                UIGuider.Instance.ShowContent("Click mission button\nto select a mission");
                UIActionHandler.Instance.onHandleAction += OnHandleAction;
                UIGuider.Instance.Show("mainmenu_01_mission01", "mainmenu_01_mission01");
                UIGuider.Instance.ShowArrow("mainmenu_01_mission01", UIGuider.ArrowDirection.BottomLeft);
            }, 1);
        }
        public override void OnEnd()
        {
            UIActionHandler.Instance.onHandleAction -= OnHandleAction;
            UIGuider.Instance.HideGuide();
            UIGuider.Instance.HideContent();
            UIGuider.Instance.HideArrow();
        }
        private bool OnHandleAction(UIAction uiAction, string actionValue, UIEvent uiEvent)
        {
            bool ignoreOther = false;

            switch (uiEvent.name)
            {
                // Moves the UI to the level state first, then ends the step so the next step
                // starts its own delayed guide.
                case "mainmenu_01_mission01":
                    ShooterUIManager.Instance.Next("STATE_LEVEL");
                    ignoreOther = true;
                    EndTutorial();
                    break;
            }
            return ignoreOther;
        }
    }
    private class LevelButton : MssionTutorial
    {
        /// <summary>
        /// The first mission info, captured when the delayed guide appears and passed to
        /// OnMissionClick on the click. It stays null until that callback has run.
        /// </summary>
        MissionInfo mi;
        public override void OnStart()
        {
            Handler.Instance.HandleDelay((msg) =>
            {          
                UIGuider.Instance.ShowContent("Select a mission!");
                mi = ShooterData.Instance.GetMissionInfos()[0];
                UIActionHandler.Instance.onHandleAction += OnHandleAction;
                var mga = GameObjectPool.Instance.FindComponent<MissionGroupAdapter>("_UI");
                // Highlights the first mission view and points at the button found at the given
                // child path. This requires at least one mission view and one mission info to
                // exist.
                var go = mga.missionInfoAdapter.views[0];
                UIGuider.Instance.Show(go, "MissionInfo001");
                UIGuider.Instance.ShowArrow(go.transform.Find("missioninfo_01_panelbtn01/missioninfo_01_btn201").gameObject, UIGuider.ArrowDirection.BottomRight);
            }, 1);
        }
        public override void OnEnd()
        {
            UIActionHandler.Instance.onHandleAction -= OnHandleAction;
        }
        private bool OnHandleAction(UIAction uiAction, string actionValue, UIEvent uiEvent)
        {
            bool ignoreOther = false;

            switch (uiEvent.name)
            {
                case "missioninfo_01_btn201":
                    var mga = GameObjectPool.Instance.FindComponent<MissionGroupAdapter>("_UI");
                    mga.missionInfoAdapter.OnMissionClick(uiEvent.gameObject, mi);
                    ignoreOther = true;
                    UIGuider.Instance.HideGuide();
                    UIGuider.Instance.HideContent();
                    UIGuider.Instance.HideArrow();
                    // The guide is hidden at once, while EndTutorial, and with it the start of the
                    // next step, waits for the 0.5 delay. The handler stays subscribed until
                    // EndTutorial runs OnEnd.
                    Handler.Instance.HandleDelay((msg) =>
                    {
                        EndTutorial();
                    }, 0.5f);
                    break;
            }
            return ignoreOther;
        }
    }
    private class RandomButton : MssionTutorial
    {
        /// <summary>
        /// Static, so it is shared by every RandomButton instance. The random-skill click is
        /// forwarded only once per run of the program, even if the step starts again.
        /// </summary>
        static bool done = false;
        public override void OnStart()
        {
            Handler.Instance.HandleDelay((msg) =>
            {
                UIGuider.Instance.ShowContent("Try your luck to get unexpected effect");
                UIActionHandler.Instance.onHandleAction += OnHandleAction;
                UIGuider.Instance.Show("ready_01_btn10", "ready_01_btn10_guide");
                UIGuider.Instance.ShowArrow("ready_01_btn10", UIGuider.ArrowDirection.TopRight);
            }, 1);
        }
        public override void OnEnd()
        {
            UIActionHandler.Instance.onHandleAction -= OnHandleAction;
        }
        private bool OnHandleAction(UIAction uiAction, string actionValue, UIEvent uiEvent)
        {
            bool ignoreOther = false;

            switch (uiEvent.name)
            {
                case "ready_01_btn10_guide":
                    if (!done)
                    {
                        done = true;
                        var satmga = GameObjectPool.Instance.FindComponent<SkillAdapter>("_UI");
                        // Performs the same click on the buy button that the user pressed over the
                        // guide.
                        satmga.OnRandomSkillClick(satmga.randomSkill.buy.gameObject, satmga.randomSkill.buy.obj);
                        ignoreOther = true;
                        EndTutorial();
                    }
                    break;
            }
            return ignoreOther;
        }
    }
    private class StartButton : MssionTutorial
    {
        /// <summary>
        /// Per-instance guard so repeated clicks on the start guide submit the mission only once.
        /// </summary>
        bool done = false;
        public override void OnStart()
        {
            UIGuider.Instance.ShowContent("Ready for the battle, Soldier!");
            UIActionHandler.Instance.onHandleAction += OnHandleAction;
            UIGuider.Instance.Show("ready_01_start01", "ready_01_start01_guide");
            UIGuider.Instance.ShowArrow("ready_01_start01", UIGuider.ArrowDirection.TopLeft);
        }
        public override void OnEnd()
        {
            UIActionHandler.Instance.onHandleAction -= OnHandleAction;
        }
        private bool OnHandleAction(UIAction uiAction, string actionValue, UIEvent uiEvent)
        {
            bool ignoreOther = false;

            switch (uiEvent.name)
            {
                case "ready_01_start01_guide":
                    if (!done)
                    {
                        // EndTutorial runs while tutorials_mission is still false, so IsDone reads
                        // false and OnEnd unsubscribes the handler. If the flag were set first,
                        // EndTutorial would skip OnEnd.
                        EndTutorial();
                        done = true;
                        GameContext.Instance.tutorials_mission = true;
                        ignoreOther = true;

                        // The mission to start comes from the scene parameter registered as
                        // "ShooterPlaying". Its missionInfo is submitted as a UIStartMission task,
                        // and st_finish_totourial is then set to 1.
                        PlayingSceneParam param = ShooterSceneParam.GetSceneParam<PlayingSceneParam>("ShooterPlaying");
                        TaskManager.Instance.Submit(new UIStartMission(param.missionInfo));
                        GameContext.Instance.st_finish_totourial = 1;
                    }
                    break;
            }
            return ignoreOther;
        }
    }
}
