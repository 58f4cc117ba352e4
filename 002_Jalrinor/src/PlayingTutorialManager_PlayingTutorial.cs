/*
 * Defines the in-mission tutorial steps of PlayingTutorialManager as small classes built on six
 * base classes, one per mission group. Each base reads IsDone from its own GameContext flag and
 * offers HidePanelExcept, which trims the war_01panel HUD down to named widgets. A typical step's
 * OnStart shows a hint through UIGuider, hides the HUD except the control being taught, and hooks
 * UI, aim, scan or key-value events. It then calls EndTutorial once the player acts or a
 * Handler.HandleDelay timer fires, and OnEnd removes its hooks. Steps share state through
 * singletons, NormalDrag.canDrag and tutorialManager.currentTutorial, and one step per group sets
 * that group's flag in its OnEnd.
 */
using UnityEngine;
using Jalrinor.Tutorials;
using Jalrinor.Tasks;
using Jalrinor.Cs;
using Jalrinor.UI;
using Jalrinor.Shooter.Messages;
using Jalrinor.Shooter.Skills;
using Jalrinor.Excel;

public partial class PlayingTutorialManager
{
    /// <summary>
    /// Base for the first-mission steps. Completion is tied to GameContext.tutorials_playing, which
    /// NormalEnd.OnEnd sets.
    /// </summary>
    abstract class PlayingTutorial : MainMenuTutorialManager.ShooterTutorial
    {
        protected PlayingTutorial()
		{
		}
        /// <summary>
        /// The getter reports only GameContext.tutorials_playing and ignores whatever the base
        /// class stores. The setter forwards to the base, so assigning IsDone changes what this
        /// getter returns only if the base writes that same flag. After NormalEnd sets the flag,
        /// every step deriving from this class reads as done.
        /// </summary>
        public override bool IsDone
        {
            get
            {
                return GameContext.Instance.tutorials_playing;
            }
            set
            {
               
                base.IsDone = value;
            }
        }
        
        
        /// <summary>
        /// Leaves the panel root and every descendant whose name exactly equals one of names
        /// active, and deactivates all other descendants. Example:
        /// HidePanelExcept("war_01_fire_01") keeps war_01panel and the node named war_01_fire_01
        /// active. Every other node, including that node's own children, is set inactive unless it
        /// is listed too.
        /// </summary>
        public void HidePanelExcept(params string[] names)
        {
            GameObject panel = GameObjectPool.Instance.Find("war_01panel");
			// The whole tree is activated first so that GetComponentsInChildren, which skips
			// inactive objects by default, returns every descendant. This also lets nodes hidden
			// by an earlier call come back.
			panel.SetActiveRecursively(true);
			// The array includes the panel's own Transform, which is why the root is matched by
			// name and forced active in the first branch.
			Transform[] ts = panel.GetComponentsInChildren<Transform>();
			foreach (var t in ts)
			{
                if (t.name.Equals("war_01panel"))
                {
                    t.gameObject.active = true;
                }
                else
                {
                    bool found = false;
                    // Comparison is exact and case-sensitive. A name that matches several nodes
                    // shows all of them, and a name listed twice changes nothing, since found only
                    // ever becomes true.
                    for (int i = 0; i < names.Length; i++)
                    {
                        if (t.name.Equals(names[i]))
                        {
                            found = true;
                        }
                    }
                    // Each node is switched on its own, so listing a parent does not keep its
                    // children visible unless they are listed as well.
                    t.gameObject.active = found;
                }
			}
        }
		
		/// <summary>
		/// Reactivates the panel and all its descendants, undoing any earlier HidePanelExcept.
		/// NormalEnd calls it once the first mission's steps are over.
		/// </summary>
		public void ShowPanel()
        {
            GameObject panel = GameObjectPool.Instance.Find("war_01panel");
			panel.SetActiveRecursively(true);
        }
    }
    
    /// <summary>
    /// Base for the sniper-mission steps, with the same contract as PlayingTutorial but keyed to
    /// GameContext.tutorials_playing_sniper, which SniperFire sets.
    /// </summary>
    abstract class SniperTutorial : MainMenuTutorialManager.ShooterTutorial
    {
        protected SniperTutorial()
        {
        }
        public override bool IsDone
        {
            get
            {
                return GameContext.Instance.tutorials_playing_sniper;
            }
            set
            {
                base.IsDone = value;
            }
        }
        /// <summary>
        /// Same filtering as PlayingTutorial.HidePanelExcept. Each base class in this file carries
        /// its own copy, so a change to one copy is not picked up by the others.
        /// </summary>
        public void HidePanelExcept(params string[] names)
        {
            GameObject panel = GameObjectPool.Instance.Find("war_01panel");
			panel.SetActiveRecursively(true);
			Transform[] ts = panel.GetComponentsInChildren<Transform>();
			foreach (var t in ts)
			{
                if (t.name.Equals("war_01panel"))
                {
                    t.gameObject.active = true;
                }
                else
                {
                    bool found = false;
                    for (int i = 0; i < names.Length; i++)
                    {
                        if (t.name.Equals(names[i]))
                        {
                            found = true;
                        }
                    }
                    t.gameObject.active = found;
                }
			}
        }
		
		public void ShowPanel()
        {
            GameObject panel = GameObjectPool.Instance.Find("war_01panel");
			panel.SetActiveRecursively(true);
        }
    }
    
    /// <summary>
    /// Base for the Gatling steps, keyed to GameContext.tutorials_playing_gatling, which
    /// GatlingDone sets. It provides HidePanelExcept but no ShowPanel.
    /// </summary>
    abstract class GatlingTutorial : MainMenuTutorialManager.ShooterTutorial
    {
        protected GatlingTutorial()
        {
        }
        /// <summary>
        /// The getter reads only the Gatling flag; the setter passes the value to the base class.
        /// </summary>
        public override bool IsDone
        {
            get
            {
                return GameContext.Instance.tutorials_playing_gatling;
            }
            set
            {
                base.IsDone = value;
            }
        }
        public void HidePanelExcept(params string[] names)
        {
            GameObject panel = GameObjectPool.Instance.Find("war_01panel");
			panel.SetActiveRecursively(true);
			Transform[] ts = panel.GetComponentsInChildren<Transform>();
			foreach (var t in ts)
			{
                if (t.name.Equals("war_01panel"))
                {
                    t.gameObject.active = true;
                }
                else
                {
                    bool found = false;
                    for (int i = 0; i < names.Length; i++)
                    {
                        if (t.name.Equals(names[i]))
                        {
                            found = true;
                        }
                    }
                    t.gameObject.active = found;
                }
			}
        }
    }
    
    //first mission===============================================================
    
    
    class WaitStart : PlayingTutorial
    {
        /// <summary>
        /// Opening step of the first mission. It strips the HUD, shows the welcome text and leaves
        /// finishing the step to the submitted WaitStartTask, since nothing in WaitStart calls
        /// EndTutorial.
        /// </summary>
        public override void OnStart()
        {
            HidePanelExcept(string.Empty);
            // blackBg is activated but set to alpha 0.01, nearly invisible. Later steps attach
            // drag and click handlers to it, so it has to be active rather than hidden.
            UIGuider.Instance.blackBg.SetActiveRecursively(true);
            UIGuider.Instance.blackBg.GetComponent<UISprite>().alpha = 0.01f;

            // Enabling the UI camera is deferred by 0.1 s through Handler.HandleDelay, so it
            // happens after the rest of OnStart, including the task submission below, has run.
            Handler.Instance.HandleDelay((_) =>
            {
                GameObjectPool.Instance.FindComponent<Camera>("UICamera").enabled = true;                
            }, 0.1f);

            UIGuider.Instance.ShowContent("Welcome to Elite Killer!");
            // Passes this step and the value 3.0 to WaitStartTask. WaitStartSniper passes 4.0 for
            // the same task.
            TaskManager.Instance.Submit(new WaitStartTask(this, 3.0f));
            

        }
        
       
        
        
        /// <summary>
        /// Nothing is undone here: blackBg stays active and the panel stays stripped for the
        /// following step.
        /// </summary>
        override public void OnEnd()
        {
        }
    }

    /// <summary>
    /// Teaches aiming by dragging until the crosshair rests on the first enemy of the player's
    /// camp, or until five seconds after the first drag.
    /// </summary>
    class NormalDrag : PlayingTutorial
    {
        public NormalDrag()
        {
        }
		
		/// <summary>
		/// The enemy GameObject whose aimed event ends the step; set in OnStart.
		/// </summary>
		private GameObject target = null;
		/// <summary>
		/// Set by whichever of the timeout or the aim callback fires first, so EndTutorial runs
		/// only once from this class.
		/// </summary>
		private bool done = false;
		/// <summary>
		/// Public gate read by OnDrag. Other steps reach it through
		/// tutorialManager.Get&lt;NormalDrag&gt;(): NormalCrouch and NormalSniperCrouch set it to
		/// true, and NormalSniperDrag sets it to false.
		/// </summary>
		public bool canDrag = true;
		/// <summary>
		/// True until the first drag arrives; that drag starts the five-second timeout.
		/// </summary>
		private bool first = true;
		
        public override void OnStart()
        {
            UIGuider.Instance.ShowContent("Touch & drag the screen \nto aim the target");
			
			UIGuider.Instance.blackBg.SetActiveRecursively(true);
			UIGuider.Instance.blackBg.GetComponent<UISprite>().alpha = 0.01f;
			
			// OnDrag is added to blackBg's drag event here, and this class's OnEnd does not remove
			// it. Drags on blackBg therefore keep reaching this instance, and its canDrag gate,
			// after the step has ended.
			UIEventListener.Get(UIGuider.Instance.blackBg).onDrag += OnDrag;

			// The three finger hints each need both their sprite and their tween enabled; OnEnd
			// disables the same six components.
			GameObjectPool.Instance.FindComponent<UISprite>("finger").enabled = true;
			GameObjectPool.Instance.FindComponent<TweenAnchor>("finger").enabled = true;
			GameObjectPool.Instance.FindComponent<UISprite>("finger_left").enabled = true;
			GameObjectPool.Instance.FindComponent<TweenAnchor>("finger_left").enabled = true;
			GameObjectPool.Instance.FindComponent<UISprite>("finger_right").enabled = true;
			GameObjectPool.Instance.FindComponent<TweenAnchor>("finger_right").enabled = true;
            
            InputSoldierController mainPlayer = GameObjectPool.Instance.FindComponent<InputSoldierController>("player");
            mainPlayer.onAimedTarget += OnAimedTarget;
			// Assumes the player's camp has at least one enemy listed. Entry 0 is the one that
			// must be aimed at.
			target = GameCommander.Instance.Enemies(mainPlayer.camp)[0].gameObject;
			
			// The follow marker is attached to the enemy's head bone through this exact rig path.
			// If the path is missing, Transform.Find returns null and .gameObject throws before
			// the task is submitted.
			TaskManager.Instance.Submit(new UIFollowTask("follow",GameCommander.Instance.Enemies(mainPlayer.camp)[0].transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 Head").gameObject,0.03f));

			// The panel is stripped after the hints are set up. The player_drag widget stays
			// disabled until NormalEnd.OnEnd enables it again.
			HidePanelExcept(string.Empty);
			GameObjectPool.Instance.FindComponent<UIWidget>("player_drag").enabled = false;
        }
		
        /// <summary>
        /// Forwards each drag to the game's input controller only while canDrag is true. Example: a
        /// drag at t=0 starts a 5 s timer. If the target has not been aimed at by t=5, the timer
        /// sets done, closes canDrag and ends the step. If the aim callback came first, done is
        /// already true and the timer does nothing.
        /// </summary>
        private void OnDrag(GameObject go, Vector2 delta)
		{
			if (canDrag)
			{
				GameManager.Instance.inputController.OnDrag(go, delta);
			}
			if (first)
			{
				first = false;
				Handler.Instance.HandleDelay(messages =>	
				{
					if (!done)
		            {
		                done = true;
						canDrag = false;
						EndTutorial();
		            }
				}, 5);
			}
		}
		
		/// <summary>
		/// Reacts only to an aimed event whose item is a WrapperCombatantController wrapping
		/// target. Aiming at any other enemy, or an event with aimed false, is ignored.
		/// </summary>
		private void OnAimedTarget(AbsItem item,bool aimed)
		{
			if (!done)
            {
				if(aimed && item is WrapperCombatantController && ((WrapperCombatantController)item).item.gameObject == target)
				{
					done = true;
					canDrag = false;
					EndTutorial();
				}
			}
		}
        /// <summary>
        /// Hides the finger hints and the follow marker (both its UIAnchor and UISprite) and
        /// detaches the aim handler added in OnStart.
        /// </summary>
        override public void OnEnd()
        {
			GameObjectPool.Instance.FindComponent<UISprite>("finger").enabled = false;
			GameObjectPool.Instance.FindComponent<TweenAnchor>("finger").enabled = false;
			GameObjectPool.Instance.FindComponent<UISprite>("finger_left").enabled = false;
			GameObjectPool.Instance.FindComponent<TweenAnchor>("finger_left").enabled = false;
			GameObjectPool.Instance.FindComponent<UISprite>("finger_right").enabled = false;
			GameObjectPool.Instance.FindComponent<TweenAnchor>("finger_right").enabled = false;
            
            InputSoldierController mainPlayer = GameObjectPool.Instance.FindComponent<InputSoldierController>("player");
			
			GameObjectPool.Instance.FindComponent<UIAnchor>("follow").enabled = false;
			GameObjectPool.Instance.FindComponent<UISprite>("follow").enabled = false;
			
            mainPlayer.onAimedTarget -= OnAimedTarget;
        }
    }

    /// <summary>
    /// Teaches the stand-up action: only the fire button is shown, and tapping its guide starts a
    /// tutorial aim at the first Camp0 enemy.
    /// </summary>
    class NormalStandUp : PlayingTutorial
    {
        public NormalStandUp()
        {
        }
        
		
        public override void OnStart()
        {
            HidePanelExcept("war_01_fire_01");
            // OnEnd removes this handler with a newly built delegate. Delegate removal in C#
            // matches on target and method, so that still detaches this one.
            UIActionHandler.Instance.onHandleAction += new UIActionHandler.OnHandleAction(OnHandleAction);
            UIGuider.Instance.ShowContent("Tap to stand up!");
            
            UIGuider.Instance.Show("war_01_fire_01", "war_01_fire_01_guide");
            UIGuider.Instance.ShowArrow("war_01_fire_01", UIGuider.ArrowDirection.TopLeft);
			
			// The tricker's current aimTime is kept in a field so OnEnd can put it back; 0.8
			// applies only while this step runs.
			aimTime = ShooterGameTricker.Instance.aimTime;
			ShooterGameTricker.Instance.aimTime = 0.8f;
        }
        
		private float aimTime;
        override public void OnEnd()
        {
            // Uses the same delegate-equality rule as the subscription to detach the handler.
            UIActionHandler.Instance.onHandleAction -= new UIActionHandler.OnHandleAction(OnHandleAction);
			
			ShooterGameTricker.Instance.aimTime = aimTime;
        }
        
        /// <summary>
        /// Returns true only for the guide's own event name; every other event name returns false.
        /// </summary>
        private bool OnHandleAction(UIAction uiAction, string actionValue, UIEvent uiEvent)
        {
            bool result = false;
            switch (uiEvent.name)
            {
                case "war_01_fire_01_guide":
					// Aims at the first Camp0 enemy. This call passes false, while NormalSniperAim
					// and the sniper aim steps pass true for the same task.
					TaskManager.Instance.Submit(new PlayerTutorialAimTask(GameCommander.Instance.Enemies(Camp.Camp0)[0], false));
					result = true;
                    HidePanelExcept(string.Empty);
                    UIGuider.Instance.HideAll();
                    // EndTutorial runs 0.4 s after the tap, so aimTime stays at 0.8 until that
                    // delay has passed and OnEnd restores it.
                    Handler.Instance.HandleDelay(_ =>
                    {
                        EndTutorial();
                    }, 0.4f);
                    break;
            }
            return result;
        }
    }

    /// <summary>
    /// Teaches firing: the fire guide drives PlayerAttackTask, and the step ends on the first
    /// change to the og_enemy_killed value, not on the tap.
    /// </summary>
    class NormalFire : PlayingTutorial
    {
        public NormalFire()
        {
        }
        
		/// <summary>
		/// Guards against the key-value listener ending the step more than once.
		/// </summary>
		private bool done = false;
        public override void OnStart()
        {
            HidePanelExcept("war_01_fire_01");
            // onPressed is used instead of onHandleAction because it carries the pressed state, so
            // both press and release reach OnPressed.
            UIActionHandler.Instance.onPressed += OnPressed;
            UIGuider.Instance.ShowContent("Tap the button to fire!");
            
            UIGuider.Instance.Show("war_01_fire_01", "war_01_fire_01_guide");
            UIGuider.Instance.ShowArrow("war_01_fire_01", UIGuider.ArrowDirection.TopLeft);
			
			// Any change to og_enemy_killed finishes the step, so firing without a kill never ends
			// it.
			GameContext.Instance.RegisterKvListener<int>("og_enemy_killed", OnEneymyKilledChange);
        }
		
		/// <summary>
		/// The first notification wins and done blocks repeats. A final PlayerAttackTask(false)
		/// stops firing in case the button is still held when the kill is registered.
		/// </summary>
		public void OnEneymyKilledChange(string key, int oldKilled, int newKilled, object[] messages)
        {
			if (!done)
            {
                done = true;
				TaskManager.Instance.Submit(new PlayerAttackTask(false));
				EndTutorial();
                
            }
        }

        override public void OnEnd()
        {
            UIActionHandler.Instance.onPressed -= OnPressed;
			
			GameContext.Instance.UnregisterKvListener<int>("og_enemy_killed", OnEneymyKilledChange);
        }
        
        /// <summary>
        /// Called on both press and release: pressed=true starts firing and false stops it, so
        /// holding the guide keeps firing. The guide hints are hidden on the first event for the
        /// guide.
        /// </summary>
        public virtual void OnPressed(GameObject go, bool pressed)
        {
            switch (go.name)
            {
                case "war_01_fire_01_guide":
					
                    TaskManager.Instance.Submit(new PlayerAttackTask(pressed));
                    
                    UIGuider.Instance.HideAll();
                    break;
            }
        }
    }
    
    
     /// <summary>
     /// Same behaviour as NormalFire: fire guide drives PlayerAttackTask, and the first
     /// og_enemy_killed change ends the step.
     /// </summary>
     class NormalSniperFire : PlayingTutorial
    {
        public NormalSniperFire()
        {
        }
        
		private bool done = false;
        public override void OnStart()
        {
            HidePanelExcept("war_01_fire_01");
            UIActionHandler.Instance.onPressed += OnPressed;
            UIGuider.Instance.ShowContent("Tap the button to fire!");
            
            UIGuider.Instance.Show("war_01_fire_01", "war_01_fire_01_guide");
            UIGuider.Instance.ShowArrow("war_01_fire_01", UIGuider.ArrowDirection.TopLeft);
			
			GameContext.Instance.RegisterKvListener<int>("og_enemy_killed", OnEneymyKilledChange);
        }
		
		/// <summary>
		/// First change of og_enemy_killed stops firing and ends the step; done prevents a second
		/// run.
		/// </summary>
		public void OnEneymyKilledChange(string key, int oldKilled, int newKilled, object[] messages)
        {
			if (!done)
            {
                done = true;
				TaskManager.Instance.Submit(new PlayerAttackTask(false));
				EndTutorial();
                
            }
        }

        override public void OnEnd()
        {
            UIActionHandler.Instance.onPressed -= OnPressed;
			
			GameContext.Instance.UnregisterKvListener<int>("og_enemy_killed", OnEneymyKilledChange);
        }
        
        /// <summary>
        /// Press and release both go to PlayerAttackTask, as in NormalFire.OnPressed.
        /// </summary>
        public virtual void OnPressed(GameObject go, bool pressed)
        {
            switch (go.name)
            {
                case "war_01_fire_01_guide":
					
                    TaskManager.Instance.Submit(new PlayerAttackTask(pressed));
                    
                    UIGuider.Instance.HideAll();
                    break;
            }
        }
    }
    
    /// <summary>
    /// Teaches taking cover: after a short pause only the crouch button is shown, and tapping its
    /// guide submits PlayerCrouchTask.
    /// </summary>
    class NormalCrouch : PlayingTutorial
    {
        public NormalCrouch()
        {
        }
        public override void OnStart()
        {
            HidePanelExcept(string.Empty);
			// For the first 0.3 s nothing is shown and OnHandleAction is not yet subscribed, so
			// taps in that window do nothing here.
			Handler.Instance.HandleDelay(_  =>
			{
				HidePanelExcept("war_01_crouch_01");
				UIGuider.Instance.ShowContent("Tap the button to hide in the bunker");
				
				UIActionHandler.Instance.onHandleAction += new UIActionHandler.OnHandleAction(OnHandleAction);
				UIGuider.Instance.Show("war_01_crouch_01", "war_01_crouch_01_guide");
				UIGuider.Instance.ShowArrow("war_01_crouch_01", UIGuider.ArrowDirection.TopRight);
				
				// Reopens NormalDrag's drag gate, which NormalDrag closed when it finished, so
				// screen drags move the aim again from here on.
				tutorialManager.Get<NormalDrag>().canDrag = true;
			}, 0.3f);
        }

        override public void OnEnd()
        {
            UIActionHandler.Instance.onHandleAction -= new UIActionHandler.OnHandleAction(OnHandleAction);
        }

         /// <summary>
         /// Crouches, hides the panel and hints, and ends the step at once with no delay.
         /// </summary>
         private bool OnHandleAction(UIAction uiAction, string actionValue, UIEvent uiEvent)
        {
            bool result = false;
            switch (uiEvent.name)
            {
                case "war_01_crouch_01_guide":
                    TaskManager.Instance.Submit(new PlayerCrouchTask());
                    result = true;
					HidePanelExcept(string.Empty);
                    UIGuider.Instance.HideAll();
                    EndTutorial();
                    break;
            }
            return result;
        }
    }
    
    
     /// <summary>
     /// Same flow as NormalCrouch with the scope-closing text. It also reopens NormalDrag.canDrag
     /// after the 0.3 s delay.
     /// </summary>
     class NormalSniperCrouch : PlayingTutorial
    {
        public NormalSniperCrouch()
        {
        }
        public override void OnStart()
        {
            HidePanelExcept(string.Empty);
			Handler.Instance.HandleDelay(_  =>
			{
				HidePanelExcept("war_01_crouch_01");
				UIGuider.Instance.ShowContent("Tap the button to close scope\nand looking for target again");
				
				UIActionHandler.Instance.onHandleAction += new UIActionHandler.OnHandleAction(OnHandleAction);
				UIGuider.Instance.Show("war_01_crouch_01", "war_01_crouch_01_guide");
				UIGuider.Instance.ShowArrow("war_01_crouch_01", UIGuider.ArrowDirection.TopRight);
				
				tutorialManager.Get<NormalDrag>().canDrag = true;
			}, 0.3f);
        }

        override public void OnEnd()
        {
            UIActionHandler.Instance.onHandleAction -= new UIActionHandler.OnHandleAction(OnHandleAction);
        }

         /// <summary>
         /// Same handling as NormalCrouch.OnHandleAction: crouch, hide, end immediately.
         /// </summary>
         private bool OnHandleAction(UIAction uiAction, string actionValue, UIEvent uiEvent)
        {
            bool result = false;
            switch (uiEvent.name)
            {
                case "war_01_crouch_01_guide":
                    TaskManager.Instance.Submit(new PlayerCrouchTask());
                    result = true;
					HidePanelExcept(string.Empty);
                    UIGuider.Instance.HideAll();
                    EndTutorial();
                    break;
            }
            return result;
        }
    }

    /// <summary>
    /// Teaches reloading, then scripts two grenade throws from the second Camp0 enemy while the
    /// health widgets stay on screen.
    /// </summary>
    class NormalReload : PlayingTutorial
    {
        public NormalReload()
        {
        }
		
		/// <summary>
		/// The second Camp0 enemy's rage and power as they were before the forced grenades. They
		/// are zero until the 0.6 s callback in OnHandleAction captures them, and OnEnd writes them
		/// back.
		/// </summary>
		private float rage = 0;
		private int power = 0;

        public override void OnStart()
        {
			Dev.Log.D("Start");
            HidePanelExcept(string.Empty);
			// After 0.5 s the reload prompt appears and the action handler is subscribed; taps
			// before then are not handled by this step.
			Handler.Instance.HandleDelay(_  =>
			{
				HidePanelExcept("war_01_reload_01","war_01_ammonub101","war_01_ammonub102","war_01_bgammo01","war_01_bg05","war_01_health_01","war_01_health_03","war_01_healthnub01");
				UIGuider.Instance.ShowContent("Tap the button to\n refill bullet");
				
				UIActionHandler.Instance.onHandleAction += new UIActionHandler.OnHandleAction(OnHandleAction);
				UIGuider.Instance.Show("war_01_reload_01", "war_01_reload_01_guide");
				UIGuider.Instance.ShowArrow("war_01_reload_01", UIGuider.ArrowDirection.TopRight);
				
				HidePanelExcept(string.Empty);
				
			}, 0.5f);
        }

        override public void OnEnd()
        {
            UIActionHandler.Instance.onHandleAction -= new UIActionHandler.OnHandleAction(OnHandleAction);
			
			// Writes the saved rage and power back onto Enemies(Camp0)[1]. This relies on the 0.6
			// s callback having run first, which the 3 s delay before EndTutorial provides.
			var commander = GameCommander.Instance.Enemies(Camp.Camp0)[1];
			commander.characterInfo.rage = rage;
			commander.characterInfo.power = power;
        }

         /// <summary>
         /// A tap on the reload guide schedules three callbacks. At t=0.6 s the enemy is forced to
         /// throw a grenade, at t=0.8 s a second throw is forced, and at t=3 s the step ends.
         /// Because 3 is later than 0.8, rage and power are already captured when OnEnd runs.
         /// </summary>
         private bool OnHandleAction(UIAction uiAction, string actionValue, UIEvent uiEvent)
        {
            bool result = false;
            switch (uiEvent.name)
            {
                case "war_01_reload_01_guide":
                    TaskManager.Instance.Submit(new PlayerReloadTask());
                    result = true;
					// After the reload, only the health widgets remain on the panel.
					HidePanelExcept("war_01_bg05", "war_01_health_01", "war_01_health_03", "war_01_healthnub01");
                    UIGuider.Instance.HideAll();
                    
                    Handler.Instance.HandleDelay(messages =>	
					{
						EndTutorial();
					}, 3);
                    
                    
                    Handler.Instance.HandleDelay(messages =>	
                    {
                    	UIGuider.Instance.ShowContent("Grenade incoming!");
						// The camp commander is looked up by the object name _GameCommander.
						AICampCommander acc = GameObjectPool.Instance.FindComponent<AICampCommander>("_GameCommander");
                    	
                        var combatant = GameCommander.Instance.Enemies(Camp.Camp0)[1];
                        // Points the enemy at a random opponent of its own camp and picks an aim
                        // position before the skill is forced.
                        combatant.Target = GameCommander.Instance.RandomEnemy(combatant.camp);
                        combatant.RandomAimPosition();
                    	
                    	// Values are saved only in this first callback and before they are
                    	// overwritten. The 0.8 s callback overwrites them again without saving, so
                    	// the fields keep the prior values.
                    	rage = combatant.characterInfo.rage;
						power = combatant.characterInfo.power;
                        // rage 2.9 and power 250 are written straight into characterInfo for the
                        // scripted throw.
                        combatant.characterInfo.rage = 2.9f;
                    	
                        combatant.characterInfo.power = 250;
                        
                        // UseGrenade tickers are reset on the commander's tickers and lockers and
                        // on the combatant's own tickers, and the behaviour tree input is tagged
                        // UseGrenade. All of this happens before InterruptState switches the enemy
                        // into UseSkill with its GrenadeSkill.
                        acc.messageTickers.ResetTicker(MessageType.UseGrenade);
                    	acc.messagelockers.ResetTicker(MessageType.UseGrenade);
                        combatant.messageTickers.ResetTicker(MessageType.UseGrenade);
                        combatant.GetComponent<AbsCombatantBehaviorTree>().input.tags = new object[] { MessageType.UseGrenade };
                        
                        combatant.InterruptState(CombatantStateType.UseSkill, combatant.FindSkill<GrenadeSkill>());
                    	
                    }, 0.6f);
                    
                    
                    // Repeats the forced-throw sequence 0.2 s later on the same enemy, without
                    // saving rage or power.
                    Handler.Instance.HandleDelay(messages =>	
                    {
						AICampCommander acc = GameObjectPool.Instance.FindComponent<AICampCommander>("_GameCommander");
						
                        var combatant = GameCommander.Instance.Enemies(Camp.Camp0)[1];
                        combatant.Target = GameCommander.Instance.RandomEnemy(combatant.camp);
                        combatant.RandomAimPosition();
                        
                        combatant.characterInfo.rage = 2.9f;
                        
                        combatant.characterInfo.power = 250;
                        
                        acc.messageTickers.ResetTicker(MessageType.UseGrenade);
                    	acc.messagelockers.ResetTicker(MessageType.UseGrenade);
                        combatant.messageTickers.ResetTicker(MessageType.UseGrenade);
                        combatant.GetComponent<AbsCombatantBehaviorTree>().input.tags = new object[] { MessageType.UseGrenade };
                        
                        combatant.InterruptState(CombatantStateType.UseSkill, combatant.FindSkill<GrenadeSkill>());
                    }, 0.8f);

                   
                    break;
            }
            return result;
        }
    }

    /// <summary>
    /// Teaches moving out of a grenade's way: a throw from the second Camp0 enemy is forced, time
    /// is frozen shortly after, and tapping the move button resumes time and moves the player
    /// right.
    /// </summary>
    class NormalMove : PlayingTutorial
    {
        public NormalMove()
        {
        }
        public override void OnStart()
        {
            // Keeps the move button and the health widgets; everything else on the panel is
            // hidden.
            HidePanelExcept("war_01_btn51", "war_01_bg05", "war_01_health_01", "war_01_health_03", "war_01_healthnub01");
			
			AICampCommander acc = GameObjectPool.Instance.FindComponent<AICampCommander>("_GameCommander");
			
            var combatant = GameCommander.Instance.Enemies(Camp.Camp0)[1];
            combatant.Target = GameCommander.Instance.RandomEnemy(combatant.camp);
            combatant.RandomAimPosition();
            
            combatant.characterInfo.rage = 2.9f;
            
            // Same forced-grenade sequence as NormalReload, but with power 1. Neither rage nor
            // power is saved or restored in this class.
            combatant.characterInfo.power = 1;
            
            
            acc.messageTickers.ResetTicker(MessageType.UseGrenade);
			acc.messagelockers.ResetTicker(MessageType.UseGrenade);
            combatant.messageTickers.ResetTicker(MessageType.UseGrenade);
            combatant.GetComponent<AbsCombatantBehaviorTree>().input.tags = new object[] { MessageType.UseGrenade };
			combatant.InterruptState(CombatantStateType.UseSkill, combatant.FindSkill<GrenadeSkill>());
            
            UIGuider.Instance.ShowContent("Grenade incoming!\nTap button to move!");
			
            UIActionHandler.Instance.onHandleAction += new UIActionHandler.OnHandleAction(OnHandleAction);
            UIGuider.Instance.Show("war_01_btn51", "war_01_btn51_guide");
            // Renames the box child inside the current guide so its events arrive as
            // war_01_btn51box_guide, which OnHandleAction accepts alongside the guide itself. If
            // that child is missing, Find returns null and .name throws.
            UIGuider.Instance.currentGuide.transform.Find("war_01_btn51box").name = "war_01_btn51box_guide";
            UIGuider.Instance.ShowArrow("war_01_btn51", UIGuider.ArrowDirection.TopRight);
			
			// 0.3 s later time is frozen (timeScale 0) only if this step is still current. If the
			// player already tapped, the step has ended and the freeze is skipped.
			Handler.Instance.HandleDelay(_ =>
			{
				if (tutorialManager.currentTutorial == this) ShooterGameTricker.Instance.timeScale = 0f;
			}, 0.3f);
        }

        override public void OnEnd()
        {
            UIActionHandler.Instance.onHandleAction -= new UIActionHandler.OnHandleAction(OnHandleAction);
        }

         private bool OnHandleAction(UIAction uiAction, string actionValue, UIEvent uiEvent)
        {
            bool result = false;
            switch (uiEvent.name)
            {
                case "war_01_btn51_guide":
				case "war_01_btn51box_guide":
                    // Sets timeScale back to 1 before the move, whether or not the freeze
                    // happened.
                    ShooterGameTricker.Instance.timeScale = 1f;
                    TaskManager.Instance.Submit(new PlayerGoRightTask());
                    result = true;
                    EndTutorial();
                    
                    break;
       		}
            return result;
        }
    }

    /// <summary>
    /// Teaches using the first item slot: the item slots and health widgets stay visible, and
    /// tapping the first slot's guide uses skill index 0.
    /// </summary>
    class NormalSkill : PlayingTutorial
    {
        public NormalSkill()
        {
        }
        public override void OnStart()
        {
            // Keeps all three item slots with their backgrounds, rings and counters, plus the
            // health widgets.
            HidePanelExcept("war_01_item_01", "war_01_item_02", "war_01_item_03", "war_01_item_bg_01", "war_01_item_bg_02", "war_01_item_bg_03", "war_01_item_ring_01", "war_01_item_ring_02", "war_01_item_ring_03", "war_01_itemnub01", "war_01_itemnub02", "war_01_itemnub03", "war_01_bg05", "war_01_health_01", "war_01_health_03", "war_01_healthnub01");
            UIGuider.Instance.ShowContent("Use heal pack when you injured");
			
            UIActionHandler.Instance.onHandleAction += new UIActionHandler.OnHandleAction(OnHandleAction);
            UIGuider.Instance.Show("war_01_item_bg_01", "war_01_item_bg_01_guide");
            UIGuider.Instance.ShowArrow("war_01_item_bg_01", UIGuider.ArrowDirection.TopRight);
			
			// The guide copy over the first item background is set to alpha 0.01, nearly
			// invisible.
			UIGuider.Instance.currentGuide.GetComponent<UISprite>().alpha = 0.01f;
			
            
        }

        override public void OnEnd()
        {
            UIActionHandler.Instance.onHandleAction -= new UIActionHandler.OnHandleAction(OnHandleAction);
        }
        private bool OnHandleAction(UIAction uiAction, string actionValue, UIEvent uiEvent)
        {
            bool result = false;
            switch (uiEvent.name)
            {
                case "war_01_item_bg_01_guide":
                    // Uses skill 0 and ends immediately, without hiding the panel or the hints
                    // here.
                    TaskManager.Instance.Submit(new PlayerUseSkillTask(0));
                    result = true;
                    EndTutorial();
                    break;
            }
            return result;
        }
    }
    
    
     /// <summary>
     /// Teaches switching weapons: every player weapon is set to currentCart 2, and 2 s later the
     /// change-weapon prompt appears.
     /// </summary>
     class NormalChangeWeapon : PlayingTutorial
    {
        public NormalChangeWeapon()
        {
        }
        
		private bool done = false;
		
        public override void OnStart()
        {
			InputSoldierController player = GameObjectPool.Instance.FindComponent<InputSoldierController>("player");
			// Every weapon in the player's list gets currentCart = 2 before the prompt.
			for (int i = 0; i < player.weapons.Count; i++)
            {
				player.weapons[i].weaponInfo.currentCart = 2;
			}
			
			// After 2 s, the first Camp0 enemy's rage is set to 0 and the change prompt is shown;
			// the handler is subscribed only then.
			Handler.Instance.HandleDelay(_ =>
			{
				var combatant = GameCommander.Instance.Enemies(Camp.Camp0)[0];
				combatant.characterInfo.rage = 0f;
				
				HidePanelExcept("war_01_change_01", "war_01_bg01", "war_01_bg02", "war_01_gun2D_01", "war_01_gun2D_02");
				UIGuider.Instance.ShowContent("Tap the button to switch weapon\nand equip your sniper rifle");
				
				UIActionHandler.Instance.onHandleAction += new UIActionHandler.OnHandleAction(OnHandleAction);
				UIGuider.Instance.Show("war_01_change_01", "war_01_change_01_guide");
				UIGuider.Instance.ShowArrow("war_01_change_01", UIGuider.ArrowDirection.TopLeft);
				
			}, 2);
			
        }

        override public void OnEnd()
        {
            UIActionHandler.Instance.onHandleAction -= new UIActionHandler.OnHandleAction(OnHandleAction);
        }

        private bool OnHandleAction(UIAction uiAction, string actionValue, UIEvent uiEvent)
        {
            bool result = false;

            // done lets only the first tap submit PlayerChangeTask and end the step; later taps
            // return false.
            if (!done)
            {
                switch (uiEvent.name)
                {
                    case "war_01_change_01_guide":
                        
                        UIGuider.Instance.HideAll();
                        TaskManager.Instance.Submit(new PlayerChangeTask());
                        result = true;
                        done = true;
                        
							EndTutorial();
                        break;
                }
            }
            return result;
        }
    }
    
    /// <summary>
    /// Same prompt as NormalChangeWeapon, without the cart change and with a 0.3 s delay instead of
    /// 2 s.
    /// </summary>
    class NormalChangeWeapon2 : PlayingTutorial
    {
        public NormalChangeWeapon2()
        {
        }
        
        private bool done = false;
        
        public override void OnStart()
        {
			InputSoldierController player = GameObjectPool.Instance.FindComponent<InputSoldierController>("player");
			
			Handler.Instance.HandleDelay(_ =>
			{
				var combatant = GameCommander.Instance.Enemies(Camp.Camp0)[0];
				combatant.characterInfo.rage = 0f;
				
				HidePanelExcept("war_01_change_01", "war_01_bg01", "war_01_bg02", "war_01_gun2D_01", "war_01_gun2D_02");
				UIGuider.Instance.ShowContent("Tap the button to switch weapon\nand equip your sniper rifle");
				
				UIActionHandler.Instance.onHandleAction += new UIActionHandler.OnHandleAction(OnHandleAction);
				UIGuider.Instance.Show("war_01_change_01", "war_01_change_01_guide");
				UIGuider.Instance.ShowArrow("war_01_change_01", UIGuider.ArrowDirection.TopLeft);
				
			}, 0.3f);
			
        }

        override public void OnEnd()
        {
            UIActionHandler.Instance.onHandleAction -= new UIActionHandler.OnHandleAction(OnHandleAction);
        }

        private bool OnHandleAction(UIAction uiAction, string actionValue, UIEvent uiEvent)
        {
            bool result = false;

            // Same single-tap guard as NormalChangeWeapon.
            if (!done)
            {
                switch (uiEvent.name)
                {
                    case "war_01_change_01_guide":

                        UIGuider.Instance.HideAll();
                        TaskManager.Instance.Submit(new PlayerChangeTask());
                        result = true;
                        done = true;

                            EndTutorial();
                        break;
                }
            }
            return result;
        }
    }
	
	 /// <summary>
	 /// Teaches aiming with the sniper rifle by drag at the first enemy of the player's camp,
	 /// ending on that aim or after 5 s.
	 /// </summary>
	 class NormalSniperDrag : PlayingTutorial
    {
        public NormalSniperDrag()
        {
        }
		
		private GameObject target = null;
		private bool done = false;
		
        public override void OnStart()
        {
            // Only the two weapon backgrounds and the two weapon icons stay on the panel.
            HidePanelExcept("war_01_bg01", "war_01_bg02", "war_01_gun2D_01", "war_01_gun2D_02");
            UIGuider.Instance.ShowContent("Touch & drag the screen\nto aim the another target");
            InputSoldierController mainPlayer = GameObjectPool.Instance.FindComponent<InputSoldierController>("player");
            // This class adds no drag handler of its own; it only listens for the player's aimed
            // events.
            mainPlayer.onAimedTarget += OnAimedTarget;
			target = GameCommander.Instance.Enemies(mainPlayer.camp)[0].gameObject;
			// Same head-bone follow marker and 0.03 value as NormalDrag.
			TaskManager.Instance.Submit(new UIFollowTask("follow",GameCommander.Instance.Enemies(mainPlayer.camp)[0].transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 Head").gameObject,0.03f));
			
			
			GameObjectPool.Instance.FindComponent<UISprite>("finger").enabled = true;
			GameObjectPool.Instance.FindComponent<TweenAnchor>("finger").enabled = true;
			GameObjectPool.Instance.FindComponent<UISprite>("finger_left").enabled = true;
			GameObjectPool.Instance.FindComponent<TweenAnchor>("finger_left").enabled = true;
			GameObjectPool.Instance.FindComponent<UISprite>("finger_right").enabled = true;
			GameObjectPool.Instance.FindComponent<TweenAnchor>("finger_right").enabled = true;
			
			// The 5 s timeout ends the step even if the target was never aimed at. Unlike
			// OnAimedTarget, this path leaves NormalDrag.canDrag as it is.
			Handler.Instance.HandleDelay(messages =>	
			{
				if (!done)
	            {
	                done = true;
	                EndTutorial();
	            }
			}, 5);
        }
		
    	/// <summary>
    	/// Detaches the aim handler and hides the finger hints and the follow marker.
    	/// </summary>
    	override public void OnEnd()
        {
			InputSoldierController mainPlayer = GameObjectPool.Instance.FindComponent<InputSoldierController>("player");
            mainPlayer.onAimedTarget -= OnAimedTarget;
			GameObjectPool.Instance.FindComponent<UISprite>("finger").enabled = false;
			GameObjectPool.Instance.FindComponent<TweenAnchor>("finger").enabled = false;
			GameObjectPool.Instance.FindComponent<UISprite>("finger_left").enabled = false;
			GameObjectPool.Instance.FindComponent<TweenAnchor>("finger_left").enabled = false;
			GameObjectPool.Instance.FindComponent<UISprite>("finger_right").enabled = false;
			GameObjectPool.Instance.FindComponent<TweenAnchor>("finger_right").enabled = false;
			
			GameObjectPool.Instance.FindComponent<UIAnchor>("follow").enabled = false;
			GameObjectPool.Instance.FindComponent<UISprite>("follow").enabled = false;
        }
		
		/// <summary>
		/// On a valid aim at target, closes the canDrag gate of the NormalDrag instance before
		/// ending the step.
		/// </summary>
		private void OnAimedTarget(AbsItem item,bool aimed)
		{
			if (!done)
            {
				if(aimed && item is WrapperCombatantController && ((WrapperCombatantController)item).item.gameObject == target)
				{
					done = true;
					tutorialManager.Get<NormalDrag>().canDrag = false;
					EndTutorial();
				}
			}
		}
    }
	
	 /// <summary>
	 /// Teaches opening the scope: the fire button's guide starts a scoped tutorial aim at the
	 /// first Camp0 enemy. It also sets up the result screens' buttons.
	 /// </summary>
	 class NormalSniperAim : PlayingTutorial
    {
        public NormalSniperAim()
        {
        }
        public override void OnStart()
        {
			CameraAction.Instance.SetAcc(100);
            HidePanelExcept("war_01_fire_01");
            UIGuider.Instance.ShowContent("Tap the button to open scope");
            
            UIActionHandler.Instance.onHandleAction += OnHandleAction;
            UIGuider.Instance.Show("war_01_fire_01", "war_01_fire_01_guide");
            UIGuider.Instance.ShowArrow("war_01_fire_01", UIGuider.ArrowDirection.TopLeft);
			
			// The result screens are prepared ahead of time. Two lose-screen widgets and four
			// win-screen widgets are disabled, and the lose_01_btn11 label is changed to NEXT.
			GameObjectPool.Instance.FindComponent<UIWidget>("lose_01_btn02").enabled = false;
			GameObjectPool.Instance.FindComponent<UIWidget>("lose_01_btn12").enabled = false;
			GameObjectPool.Instance.FindComponent<UILabel>("lose_01_btn11").text = "NEXT";
			
			GameObjectPool.Instance.FindComponent<UIWidget>("win_01_btn02").enabled = false;
			GameObjectPool.Instance.FindComponent<UIWidget>("win_01_btn12").enabled = false;
			GameObjectPool.Instance.FindComponent<UIWidget>("win_01_btn03").enabled = false;
			GameObjectPool.Instance.FindComponent<UIWidget>("win_01_btn13").enabled = false;
        }

        override public void OnEnd()
        {
            UIActionHandler.Instance.onHandleAction -= OnHandleAction;
        }
        private bool OnHandleAction(UIAction uiAction, string actionValue, UIEvent uiEvent)
        {
            bool result = false;
			
			switch (uiEvent.name)
            {
                case "war_01_fire_01_guide":
					
					// Passes true, unlike NormalStandUp. The panel is hidden at once and
					// EndTutorial follows 0.2 s later.
					TaskManager.Instance.Submit(new PlayerTutorialAimTask(GameCommander.Instance.Enemies(Camp.Camp0)[0], true));
					result = true;
                    UIGuider.Instance.HideAll();
					HidePanelExcept(string.Empty);
					Handler.Instance.HandleDelay(_ =>
					{
						EndTutorial();
					}, 0.2f);
                    break;
            }
            return result;
        }
    }

    /// <summary>
    /// Closing step of the first mission: it ends in the same call that starts it, and all the
    /// wrap-up happens in OnEnd.
    /// </summary>
    class NormalEnd : PlayingTutorial
    {
        public NormalEnd()
        {
        }
        public override void OnStart()
        {
			HidePanelExcept(string.Empty);
            EndTutorial();
        }

        override public void OnEnd()
        {
            UIGuider.Instance.HideAll();
            // Setting tutorials_playing makes IsDone true for every PlayingTutorial subclass,
            // since their getter reads only this flag.
            GameContext.Instance.tutorials_playing = true;
            
            // Undoes the player_drag widget disable from NormalDrag.OnStart, then ShowPanel
            // restores the whole HUD.
            GameObjectPool.Instance.FindComponent<UIWidget>("player_drag").enabled = true;
            
            ShowPanel();
        }
    }
	
	/////////////////////////////
	class WaitStartSniper : SniperTutorial
    {
        /// <summary>
        /// Like WaitStart, but with 4.0 s, no welcome text and no delayed UI camera enable.
        /// </summary>
        public override void OnStart()
        {
			HidePanelExcept(string.Empty);
            UIGuider.Instance.blackBg.SetActiveRecursively(true);
            UIGuider.Instance.blackBg.GetComponent<UISprite>().alpha = 0.01f;
            TaskManager.Instance.Submit(new WaitStartTask(this, 4.0f));
        }
        
        override public void OnEnd()
        {
        }
    }

    /// <summary>
    /// Sniper mission step that makes sure the sniper rifle is equipped before the aiming steps.
    /// </summary>
    class SniperChangeWeapon : SniperTutorial
    {
        public SniperChangeWeapon()
        {
        }
        private bool done = false;
        
        public override void OnStart()
        {
			// If Weapon1 is already a sniper, the step ends at once. The code after the if/else
			// still runs either way, so player_drag's widget and BoxCollider are disabled in both
			// cases.
			if ( ShooterData.Instance.Weapon1().type == WeaponInfo.TYPE_SNIPER)
			{
				EndTutorial();
			}
			else
			{
				HidePanelExcept("war_01_bg01", "war_01_bg02", "war_01_gun2D_01", "war_01_gun2D_02");
	            UIGuider.Instance.ShowContent("Tap the button\nto switch your sniper rifle");
	            
	            UIActionHandler.Instance.onHandleAction += new UIActionHandler.OnHandleAction(OnHandleAction);
	            UIGuider.Instance.Show("war_01_change_01", "war_01_change_01_guide");
	            UIGuider.Instance.ShowArrow("war_01_change_01", UIGuider.ArrowDirection.TopLeft);
			}
			
			
            GameObjectPool.Instance.FindComponent<UIWidget>("player_drag").enabled = false;
			GameObjectPool.Instance.FindComponent<BoxCollider>("player_drag").enabled = false;
        }

        override public void OnEnd()
        {
            UIActionHandler.Instance.onHandleAction -= new UIActionHandler.OnHandleAction(OnHandleAction);
        }

        private bool OnHandleAction(UIAction uiAction, string actionValue, UIEvent uiEvent)
        {
            bool result = false;

            // Only the first tap is acted on; the step ends 1 s after the change task is
            // submitted.
            if (!done)
            {
                switch (uiEvent.name)
                {
                    case "war_01_change_01_guide":

                        TaskManager.Instance.Submit(new PlayerChangeTask());
                        UIGuider.Instance.HideAll();
                        result = true;
                        done = true;
						
						Handler.Instance.HandleDelay(messages =>
						{
							EndTutorial();
						},1);
                        break;
                }
            }
            return result;
        }
    }
	
	 /// <summary>
	 /// Sniper step where the player drags toward the first Camp0 enemy. It ends on aiming at that
	 /// enemy or 5 s after OnStart, whichever comes first.
	 /// </summary>
	 class SniperFindWrong : SniperTutorial
    {
        public SniperFindWrong()
        {
        }
		
		private GameObject target = null;
		private bool done = false;
		/// <summary>
		/// This class's own drag gate, separate from NormalDrag.canDrag.
		/// </summary>
		private bool canDrag = true;
		
        public override void OnStart()
        {
            UIGuider.Instance.blackBg.GetComponent<UISprite>().alpha = 0.01f;
			HidePanelExcept(string.Empty);
            UIGuider.Instance.ShowContent("Identify and kill a specific enemy.\nAimed at target, find the right one!");
			// Attaches this class's own OnDrag; its OnEnd removes it again.
			UIEventListener.Get(UIGuider.Instance.blackBg).onDrag += OnDrag;
            InputSoldierController mainPlayer = GameObjectPool.Instance.FindComponent<InputSoldierController>("player");
            mainPlayer.onAimedTarget += OnAimedTarget;
			target = GameCommander.Instance.Enemies(mainPlayer.camp)[0].gameObject;
			// The follow marker goes on the target's head bone, with 0 where NormalDrag passes
			// 0.03.
			TaskManager.Instance.Submit(new UIFollowTask("follow",target.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 Head").gameObject,0f));
			
			
			GameObjectPool.Instance.FindComponent<UISprite>("finger").enabled = true;
			GameObjectPool.Instance.FindComponent<TweenAnchor>("finger").enabled = true;
			GameObjectPool.Instance.FindComponent<UISprite>("finger_left").enabled = true;
			GameObjectPool.Instance.FindComponent<TweenAnchor>("finger_left").enabled = true;
			GameObjectPool.Instance.FindComponent<UISprite>("finger_right").enabled = true;
			GameObjectPool.Instance.FindComponent<TweenAnchor>("finger_right").enabled = true;
			
			// The timeout counts from OnStart, not from the first drag as in NormalDrag.
			Handler.Instance.HandleDelay(messages =>	
			{
				if (!done)
	            {
	                done = true;
					canDrag = false;
					EndTutorial();
	            }
			}, 5);
			
        }
		
		private void OnAimedTarget(AbsItem item,bool aimed)
		{
			if (!done)
            {
				if(aimed && item is WrapperCombatantController && ((WrapperCombatantController)item).item.gameObject == target)
				{
					done = true;
					canDrag = false;
					EndTutorial();
					UIGuider.Instance.blackBg.GetComponent<UISprite>().alpha = 0f;
					UIGuider.Instance.blackBg.GetComponent<UISprite>().alpha = 0.01f;
				}
			}
		}

        /// <summary>
        /// Hides the hints and detaches both the drag and the aim handlers added in OnStart.
        /// </summary>
        override public void OnEnd()
        {
			UIGuider.Instance.HideAll();
			UIEventListener.Get(UIGuider.Instance.blackBg).onDrag -= OnDrag;
			InputSoldierController mainPlayer = GameObjectPool.Instance.FindComponent<InputSoldierController>("player");
			mainPlayer.onAimedTarget -= OnAimedTarget;
			
			GameObjectPool.Instance.FindComponent<UIAnchor>("follow").enabled = false;
			GameObjectPool.Instance.FindComponent<UISprite>("follow").enabled = false;
			
			
			GameObjectPool.Instance.FindComponent<UISprite>("finger").enabled = false;
			GameObjectPool.Instance.FindComponent<TweenAnchor>("finger").enabled = false;
			GameObjectPool.Instance.FindComponent<UISprite>("finger_left").enabled = false;
			GameObjectPool.Instance.FindComponent<TweenAnchor>("finger_left").enabled = false;
			GameObjectPool.Instance.FindComponent<UISprite>("finger_right").enabled = false;
			GameObjectPool.Instance.FindComponent<TweenAnchor>("finger_right").enabled = false;
        }
		
		/// <summary>
		/// Forwards drags to the input controller until done closes the gate.
		/// </summary>
		private void OnDrag(GameObject go, Vector2 delta)
		{
			if (canDrag)
			{
				GameManager.Instance.inputController.OnDrag(go, delta);
			}
			
		}
    }
	
	 /// <summary>
	 /// Sniper step where the scope opens on the first Camp0 enemy, and the step ends when an enemy
	 /// tag reports a pre-scan.
	 /// </summary>
	 class SniperAimWrong : SniperTutorial
    {
        public SniperAimWrong()
        {
        }
		
		private bool done = false;
        public override void OnStart()
        {
			CameraAction.Instance.SetAcc(100);
            HidePanelExcept(string.Empty);
            UIGuider.Instance.ShowContent("Tap the button to open scope");
            
            UIActionHandler.Instance.onHandleAction += new UIActionHandler.OnHandleAction(OnHandleAction);
            UIGuider.Instance.Show("war_01_fire_01", "war_01_fire_01_guide");
            UIGuider.Instance.ShowArrow("war_01_fire_01", UIGuider.ArrowDirection.TopLeft);
			
			
			// Subscribes to onPreScanned on every Camp0 enemy. Each must be an AISoldierController
			// whose infoTag is an EnemyTag, or the casts throw InvalidCastException.
			var list = GameCommander.Instance.Enemies(Camp.Camp0);
			for (int i = 0; i < list.Count; i++)
			{
				AbsUITag infoTag = ((AISoldierController)list[i]).infoTag;
				((EnemyTag)infoTag).onPreScanned += OnPreScanned;
			}
        }
		
		/// <summary>
		/// Sets the pre-scanned enemy's target sprite to target_02 and ends the step. This event,
		/// not the button, is what finishes SniperAimWrong.
		/// </summary>
		public void OnPreScanned(EnemyTag enemyTag)
		{
			enemyTag.target.spriteName = "target_02";
			EndTutorial();
		}

        /// <summary>
        /// Detaches from each enemy in the current Camp0 list, then hides the hints and the action
        /// handler.
        /// </summary>
        override public void OnEnd()
        {
			var list = GameCommander.Instance.Enemies(Camp.Camp0);
			for (int i = 0; i < list.Count; i++)
			{
				AbsUITag infoTag = ((AISoldierController)list[i]).infoTag;
				((EnemyTag)infoTag).onPreScanned -= OnPreScanned;
			}
            UIGuider.Instance.HideAll();
            UIActionHandler.Instance.onHandleAction -= new UIActionHandler.OnHandleAction(OnHandleAction);
        }
        /// <summary>
        /// The button only starts the scoped aim at the first enemy and hides the arrow. done
        /// blocks a second aim task, and the step then waits for OnPreScanned.
        /// </summary>
        private bool OnHandleAction(UIAction uiAction, string actionValue, UIEvent uiEvent)
        {
            bool result = false;
			if (!done)
			{
				switch (uiEvent.name)
	            {
	                case "war_01_fire_01_guide":
						
						TaskManager.Instance.Submit(new PlayerTutorialAimTask(GameCommander.Instance.Enemies(Camp.Camp0)[0], true));
						UIGuider.Instance.HideArrow();					
						HidePanelExcept(string.Empty);
						result = true;
						done = true;
	                    break;
	            }
			}
            
            return result;
        }
    }
	
	
	 /// <summary>
	 /// Sniper step that closes the scope: only the crouch button is shown, with no delay, and
	 /// tapping its guide crouches and ends the step.
	 /// </summary>
	 class SniperCrouch : SniperTutorial
    {
        public SniperCrouch()
        {
        }
        public override void OnStart()
        {
            // The second HidePanelExcept call decides the final visibility, leaving only the
            // crouch button. Unlike NormalSniperCrouch, nothing here touches NormalDrag.canDrag.
            HidePanelExcept(string.Empty);
			HidePanelExcept("war_01_crouch_01");
			UIGuider.Instance.ShowContent("Tap the button to close scope\nand looking for target again");
			
			UIActionHandler.Instance.onHandleAction += new UIActionHandler.OnHandleAction(OnHandleAction);
			UIGuider.Instance.Show("war_01_crouch_01", "war_01_crouch_01_guide");
			UIGuider.Instance.ShowArrow("war_01_crouch_01", UIGuider.ArrowDirection.TopRight);
        }

        override public void OnEnd()
        {
            UIActionHandler.Instance.onHandleAction -= new UIActionHandler.OnHandleAction(OnHandleAction);
        }

         private bool OnHandleAction(UIAction uiAction, string actionValue, UIEvent uiEvent)
        {
            bool result = false;
            switch (uiEvent.name)
            {
                case "war_01_crouch_01_guide":
                    TaskManager.Instance.Submit(new PlayerCrouchTask());
					UIGuider.Instance.HideAll();
                    result = true;
                    EndTutorial();
                    break;
            }
            return result;
        }
    }
	
	 /// <summary>
	 /// Same flow as SniperFindWrong, but the target is the second enemy of the player's camp.
	 /// </summary>
	 class SniperFindRight : SniperTutorial
    {
        public SniperFindRight()
        {
        }
		
		private GameObject target = null;
		private bool done = false;
		private bool canDrag = true;
		
        public override void OnStart()
        {
            UIGuider.Instance.blackBg.GetComponent<UISprite>().alpha = 0.01f;
			HidePanelExcept(string.Empty);
            UIGuider.Instance.ShowContent("Touch & drag the screen\nto aim the another target");
			UIEventListener.Get(UIGuider.Instance.blackBg).onDrag += OnDrag;
            InputSoldierController mainPlayer = GameObjectPool.Instance.FindComponent<InputSoldierController>("player");
            mainPlayer.onAimedTarget += OnAimedTarget;
			// Entry 1, so the player's camp must have at least two enemies listed.
			target = GameCommander.Instance.Enemies(mainPlayer.camp)[1].gameObject;
			TaskManager.Instance.Submit(new UIFollowTask("follow",target.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 Head").gameObject,0f));
			
			GameObjectPool.Instance.FindComponent<UISprite>("finger").enabled = true;
			GameObjectPool.Instance.FindComponent<TweenAnchor>("finger").enabled = true;
			GameObjectPool.Instance.FindComponent<UISprite>("finger_left").enabled = true;
			GameObjectPool.Instance.FindComponent<TweenAnchor>("finger_left").enabled = true;
			GameObjectPool.Instance.FindComponent<UISprite>("finger_right").enabled = true;
			GameObjectPool.Instance.FindComponent<TweenAnchor>("finger_right").enabled = true;
			
			Handler.Instance.HandleDelay(messages =>	
			{
				if (!done)
	            {
	                done = true;
					canDrag = false;
					EndTutorial();
	            }
			}, 5);
			
        }
		
		/// <summary>
		/// Accepts only an aimed event on the second enemy; done stops both the timer and later
		/// events from ending the step again.
		/// </summary>
		private void OnAimedTarget(AbsItem item,bool aimed)
		{
			if (!done)
            {
				if(aimed && item is WrapperCombatantController && ((WrapperCombatantController)item).item.gameObject == target)
				{
					done = true;
					canDrag = false;
					EndTutorial();
					UIGuider.Instance.blackBg.GetComponent<UISprite>().alpha = 0f;
					UIGuider.Instance.blackBg.GetComponent<UISprite>().alpha = 0.01f;
				}
			}
		}

        /// <summary>
        /// Hides the hints and detaches the drag and aim handlers, as in SniperFindWrong.
        /// </summary>
        override public void OnEnd()
        {
			UIGuider.Instance.HideAll();
			UIEventListener.Get(UIGuider.Instance.blackBg).onDrag -= OnDrag;
			InputSoldierController mainPlayer = GameObjectPool.Instance.FindComponent<InputSoldierController>("player");
			mainPlayer.onAimedTarget -= OnAimedTarget;
			
			GameObjectPool.Instance.FindComponent<UIAnchor>("follow").enabled = false;
			GameObjectPool.Instance.FindComponent<UISprite>("follow").enabled = false;
			
			GameObjectPool.Instance.FindComponent<UISprite>("finger").enabled = false;
			GameObjectPool.Instance.FindComponent<TweenAnchor>("finger").enabled = false;
			GameObjectPool.Instance.FindComponent<UISprite>("finger_left").enabled = false;
			GameObjectPool.Instance.FindComponent<TweenAnchor>("finger_left").enabled = false;
			GameObjectPool.Instance.FindComponent<UISprite>("finger_right").enabled = false;
			GameObjectPool.Instance.FindComponent<TweenAnchor>("finger_right").enabled = false;
        }
		
		private void OnDrag(GameObject go, Vector2 delta)
		{
			if (canDrag)
			{
				GameManager.Instance.inputController.OnDrag(go, delta);
			}
			
		}
    }
	
	 /// <summary>
	 /// Same as SniperAimWrong, but aiming at the second Camp0 enemy and marking with target_01.
	 /// There is no CameraAction.SetAcc call.
	 /// </summary>
	 class SniperAimRight : SniperTutorial
    {
		 private bool done = false;
        public SniperAimRight()
        {
        }
        public override void OnStart()
        {
            HidePanelExcept(string.Empty);
            UIGuider.Instance.ShowContent("Tap the button to open scope");
            
            UIActionHandler.Instance.onHandleAction += new UIActionHandler.OnHandleAction(OnHandleAction);
            UIGuider.Instance.Show("war_01_fire_01", "war_01_fire_01_guide");
            UIGuider.Instance.ShowArrow("war_01_fire_01", UIGuider.ArrowDirection.TopLeft);
			
			var list = GameCommander.Instance.Enemies(Camp.Camp0);
			for (int i = 0; i < list.Count; i++)
			{
				AbsUITag infoTag = ((AISoldierController)list[i]).infoTag;
				((EnemyTag)infoTag).onPreScanned += OnPreScanned;
			}
			
        }

        override public void OnEnd()
        {
			var list = GameCommander.Instance.Enemies(Camp.Camp0);
			for (int i = 0; i < list.Count; i++)
			{
				AbsUITag infoTag = ((AISoldierController)list[i]).infoTag;
				((EnemyTag)infoTag).onPreScanned -= OnPreScanned;
			}
            UIGuider.Instance.HideAll();
            UIActionHandler.Instance.onHandleAction -= new UIActionHandler.OnHandleAction(OnHandleAction);
        }
		
		/// <summary>
		/// Marks the pre-scanned enemy with target_01 and ends the step.
		/// </summary>
		public void OnPreScanned(EnemyTag enemyTag)
		{
			enemyTag.target.spriteName = "target_01";
			EndTutorial();
		}
		
        /// <summary>
        /// The scoped aim goes to Enemies(Camp0)[1]; the step ends through OnPreScanned.
        /// </summary>
        private bool OnHandleAction(UIAction uiAction, string actionValue, UIEvent uiEvent)
        {
            bool result = false;
			if (!done)
			{
				switch (uiEvent.name)
	            {
	                case "war_01_fire_01_guide":
						
						TaskManager.Instance.Submit(new PlayerTutorialAimTask(GameCommander.Instance.Enemies(Camp.Camp0)[1], true));
						UIGuider.Instance.HideArrow();
						HidePanelExcept(string.Empty);
						result = true;
						done = true;
	                    break;
	            }
				
			}
            return result;
        }
    }
	
	/////////////////////////////

    class OilDrumTutorial : MainMenuTutorialManager.ShooterTutorial
    {
        protected OilDrumTutorial()
        {
        }
        /// <summary>
        /// The oil drum group's IsDone reads GameContext.tutorials_playing_oildrum, which
        /// OilDrum.OnEnd sets.
        /// </summary>
        public override bool IsDone
        {
			get
            {
                return GameContext.Instance.tutorials_playing_oildrum;
            }
            set
            {
                base.IsDone = value;
            }
        }
        /// <summary>
        /// Same filtering as PlayingTutorial.HidePanelExcept.
        /// </summary>
        public void HidePanelExcept(params string[] names)
        {
            GameObject panel = GameObjectPool.Instance.Find("war_01panel");
			panel.SetActiveRecursively(true);
			Transform[] ts = panel.GetComponentsInChildren<Transform>();
			foreach (var t in ts)
			{
                if (t.name.Equals("war_01panel"))
                {
                    t.gameObject.active = true;
                }
                else
                {
                    bool found = false;
                    for (int i = 0; i < names.Length; i++)
                    {
                        if (t.name.Equals(names[i]))
                        {
                            found = true;
                        }
                    }
                    t.gameObject.active = found;
                }
			}
        }
		
		public void ShowPanel()
        {
            GameObject panel = GameObjectPool.Instance.Find("war_01panel");
			panel.SetActiveRecursively(true);
        }
    }

     class WaitStartOilDrum : OilDrumTutorial
    {
		public WaitStartOilDrum()
		{
		}
        /// <summary>
        /// Only submits the 3.0 s wait task; unlike the other wait steps, it leaves the panel and
        /// blackBg as they are.
        /// </summary>
        public override void OnStart()
        {
            TaskManager.Instance.Submit(new WaitStartTask(this, 3.0f));
        }
        
        override public void OnEnd()
        {
        }
    }
	
	class OilDrum : OilDrumTutorial
    {
        public OilDrum()
        {
        }
        /// <summary>
        /// Puts the follow marker on the commander's child named AIInfo_07, then ends at once.
        /// </summary>
        public override void OnStart()
        {
			GameObject go = null;
			AICampCommander commander = GameObjectPool.Instance.FindComponent<AICampCommander>("_GameCommander");
			// Only direct children of _GameCommander are searched, and the loop stops at the first
			// match. If none matches, go stays null and is passed as-is to UIFollowTask.
			for (int i = 0; i < commander.transform.childCount; i++)
            {
				Transform child = commander.transform.GetChild(i);
				if (child.name.Equals("AIInfo_07")){
					go = child.gameObject;
					break;
				}
			}
			TaskManager.Instance.Submit(new UIFollowTask("follow",go,0.07f));
			EndTutorial();	
        }
        
        /// <summary>
        /// Marks the oil drum group done, so its IsDone reads true afterwards.
        /// </summary>
        override public void OnEnd()
        {
			GameContext.Instance.tutorials_playing_oildrum = true;
        }
    }
	
	/// <summary>
	/// Final sniper step: the first event on the fire guide ends the step and fires a scripted shot
	/// at the second Camp0 enemy's head.
	/// </summary>
	class SniperFire : SniperTutorial
    {
		public SniperFire()
        {
        }
		
		private bool done = false;
		
        public override void OnStart()
        {
			HidePanelExcept("war_01_fire_01");
            UIActionHandler.Instance.onPressed += OnPressed;
            UIGuider.Instance.ShowContent("Tap the button to fire!");
            
            UIGuider.Instance.Show("war_01_fire_01", "war_01_fire_01_guide");
            UIGuider.Instance.ShowArrow("war_01_fire_01", UIGuider.ArrowDirection.TopLeft);
        }
		
        /// <summary>
        /// Sets tutorials_playing_sniper, which OnPressed also sets, and detaches the press
        /// handler.
        /// </summary>
        override public void OnEnd()
        {
			GameContext.Instance.tutorials_playing_sniper = true;
            UIActionHandler.Instance.onPressed -= OnPressed;
        }
        
        /// <summary>
        /// pressed is not checked, so the first guide event of either kind triggers the shot; done
        /// makes every later event a no-op.
        /// </summary>
        public virtual void OnPressed(GameObject go, bool pressed)
        {
            switch (go.name)
            {
                case "war_01_fire_01_guide":
					if (!done)
					{
	                    done = true;
						// EndTutorial is called before the rest of this block, which still runs in
						// the same call: the flag is set, the hints are hidden and the shot is
						// issued.
						EndTutorial();
						GameContext.Instance.tutorials_playing_sniper = true;
						
	                    UIGuider.Instance.HideAll();
	
						InputSoldierController mainPlayer = GameObjectPool.Instance.FindComponent<InputSoldierController>("player");
	                    AbsCombatantController enemyCombatantController = GameCommander.Instance.Enemies(Camp.Camp0)[1];
	                    // The hit wraps the second Camp0 enemy's head bone, found by the rig path.
	                    // og_shot_count is set to 1 before GameManager.Attack receives the enemy's
	                    // object, the player's object and that hit, in that order.
	                    AbsShooterHit targetHit = new ShooterGameObjectHit(enemyCombatantController.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 Head").gameObject);
	                    GameContext.Instance.og_shot_count = 1;
						
						GameManager.Instance.Attack(enemyCombatantController.gameObject, mainPlayer.gameObject, targetHit);
					}
                    break;
            }
        }
    }
	
	
	/// <summary>
	/// Gatling step teaching camera movement by drag; it ends 2 s after the first drag.
	/// </summary>
	class GatlingDrag : GatlingTutorial
    {
        public GatlingDrag()
        {
        }
		
		/// <summary>
		/// Ensures only the first drag schedules the end timer.
		/// </summary>
		private bool draged = false;

        public override void OnStart()
        {
			UIGuider.Instance.blackBg.GetComponent<UISprite>().alpha = 0.01f;
            UIGuider.Instance.ShowContent("Touch & Drag the screen to move the camera");
			
			UIEventListener.Get(UIGuider.Instance.blackBg).onDrag += OnDrag;
			GameObjectPool.Instance.FindComponent<UISprite>("finger").enabled = true;
			GameObjectPool.Instance.FindComponent<TweenAnchor>("finger").enabled = true;
			GameObjectPool.Instance.FindComponent<UISprite>("finger_left").enabled = true;
			GameObjectPool.Instance.FindComponent<TweenAnchor>("finger_left").enabled = true;
			GameObjectPool.Instance.FindComponent<UISprite>("finger_right").enabled = true;
			GameObjectPool.Instance.FindComponent<TweenAnchor>("finger_right").enabled = true;
        }
		
        /// <summary>
        /// Every drag is forwarded with no gate. The first drag sets draged and starts a 2 s timer
        /// that ends the step.
        /// </summary>
        private void OnDrag(GameObject go, Vector2 delta)
		{
			GameManager.Instance.inputController.OnDrag(go, delta);
			if (!draged)
			{
				draged = true;
				Handler.Instance.HandleDelay(messages =>	
				{
					EndTutorial();
				}, 2);
			}
		}

        /// <summary>
        /// Turns off the finger hints enabled in OnStart.
        /// </summary>
        override public void OnEnd()
        {
			GameObjectPool.Instance.FindComponent<UISprite>("finger").enabled = false;
			GameObjectPool.Instance.FindComponent<TweenAnchor>("finger").enabled = false;
			GameObjectPool.Instance.FindComponent<UISprite>("finger_left").enabled = false;
			GameObjectPool.Instance.FindComponent<TweenAnchor>("finger_left").enabled = false;
			GameObjectPool.Instance.FindComponent<UISprite>("finger_right").enabled = false;
			GameObjectPool.Instance.FindComponent<TweenAnchor>("finger_right").enabled = false;
			
        }
    }
	
	 /// <summary>
	 /// Gatling fire step: holding the guide fires, and 3 s after the first press firing is forced
	 /// off and the step ends.
	 /// </summary>
	 class GatlingFire : GatlingTutorial
    {
        public GatlingFire()
        {
        }
		
		private bool done = false;
        public override void OnStart()
        {
            UIActionHandler.Instance.onPressed += OnPressed;
            UIGuider.Instance.ShowContent("Hold the button to fire!");
            
            UIGuider.Instance.Show("war_01_fire_01", "war_01_fire_01_guide");
            UIGuider.Instance.ShowArrow("war_01_fire_01", UIGuider.ArrowDirection.TopLeft);
			
        }

        /// <summary>
        /// Removes the arrow and the guide and detaches the press handler.
        /// </summary>
        override public void OnEnd()
        {
			UIGuider.Instance.HideArrow();
    		UIGuider.Instance.HideGuide();
            UIActionHandler.Instance.onPressed -= OnPressed;
        }
        
        /// <summary>
        /// Press state goes straight to PlayerAttackTask, so holding keeps firing. Example: press
        /// at t=0 and still holding at t=3, the timer submits PlayerAttackTask(false), stopping
        /// fire, and ends the step.
        /// </summary>
        public virtual void OnPressed(GameObject go, bool pressed)
        {
            switch (go.name)
            {
                case "war_01_fire_01_guide":
					
                    TaskManager.Instance.Submit(new PlayerAttackTask(pressed));
					
					if (!done)
					{
	                    done = true;
						Handler.Instance.HandleDelay(messages =>	
						{
							TaskManager.Instance.Submit(new PlayerAttackTask(false));
							EndTutorial();
						}, 3);
					}
					
                    
                    break;
            }
        }
    }
    
    /// <summary>
    /// Gatling step teaching the shield: grenades are forced from random Camp0 enemies, time is
    /// frozen, and tapping the shield guide resumes time and raises the shield.
    /// </summary>
    class GatlingShield : GatlingTutorial
    {
        public GatlingShield()
        {
        }
		
		/// <summary>
		/// The enemy whose rage OnHandleAction restores, and that enemy's rage before it was
		/// raised.
		/// </summary>
		private AbsCombatantController combatant;
		private float rage;
		
        public override void OnStart()
        {
			// Timeline: at t=2 s the prompt appears, the handler is subscribed and a first grenade
			// is forced. At t=2.3 s a second grenade comes from a fresh random enemy, and at t=2.5
			// s time freezes if this step is still current.
			Handler.Instance.HandleDelay(a =>
			{
				UIGuider.Instance.ShowContent("Grenade incoming!\nUse shield to reduce grenade and rpg damage");
	            
	            UIActionHandler.Instance.onHandleAction += new UIActionHandler.OnHandleAction(OnHandleAction);
	            UIGuider.Instance.Show("war_01_shield_01", "war_01_shield_01_guide");
	            UIGuider.Instance.ShowArrow("war_01_shield_01", UIGuider.ArrowDirection.TopLeft);
				
				AICampCommander acc = GameObjectPool.Instance.FindComponent<AICampCommander>("_GameCommander");
				// A random Camp0 enemy is chosen and aimed at a random opponent before its rage is
				// saved and set to 2.9.
				combatant = GameCommander.Instance.RandomEnemy(Camp.Camp0);
	            combatant.Target = GameCommander.Instance.RandomEnemy(combatant.camp);
	            combatant.RandomAimPosition();
				rage = combatant.characterInfo.rage;
	            combatant.characterInfo.rage = 2.9f;
	            acc.messageTickers.ResetTicker(MessageType.UseGrenade);
	            acc.messagelockers.ResetTicker(MessageType.UseGrenade);
	            combatant.messageTickers.ResetTicker(MessageType.UseGrenade);
	            combatant.GetComponent<AbsCombatantBehaviorTree>().input.tags = new object[] { MessageType.UseGrenade };
	            combatant.InterruptState(CombatantStateType.UseSkill, combatant.FindSkill<GrenadeSkill>());
				
				
				Handler.Instance.HandleDelay(_ =>
	            {
					// A new random pick replaces combatant and rage, so the restore in
					// OnHandleAction applies to this second enemy.
					combatant = GameCommander.Instance.RandomEnemy(Camp.Camp0);
					rage = combatant.characterInfo.rage;
	                combatant.characterInfo.rage = 2.9f;
	                acc.messageTickers.ResetTicker(MessageType.UseGrenade);
	                acc.messagelockers.ResetTicker(MessageType.UseGrenade);
	                combatant.messageTickers.ResetTicker(MessageType.UseGrenade);
	                combatant.GetComponent<AbsCombatantBehaviorTree>().input.tags = new object[] { MessageType.UseGrenade };
	                combatant.InterruptState(CombatantStateType.UseSkill, combatant.FindSkill<GrenadeSkill>());
	            }, 0.3f);
				
				Handler.Instance.HandleDelay(_ =>
				{
					// Freezes time only if the player has not already ended the step with the
					// shield.
					if (tutorialManager.currentTutorial == this) ShooterGameTricker.Instance.timeScale = 0f;
				}, 0.5f);
				
			}, 2);
        }

        override public void OnEnd()
        {
            UIActionHandler.Instance.onHandleAction -= new UIActionHandler.OnHandleAction(OnHandleAction);
        }

         /// <summary>
         /// Raises the shield, sets timeScale back to 1, restores the saved rage on combatant,
         /// hides the hints and ends the step. combatant is null until the 2 s callback runs, but
         /// the handler is subscribed only inside that callback, so it is set by the time a tap is
         /// handled.
         /// </summary>
         private bool OnHandleAction(UIAction uiAction, string actionValue, UIEvent uiEvent)
        {
            bool result = false;
            switch (uiEvent.name)
            {
                case "war_01_shield_01_guide":
                    TaskManager.Instance.Submit(new PlayerShieldTask());
					ShooterGameTricker.Instance.timeScale = 1f;
                    result = true;
					
					combatant.characterInfo.rage = rage;
					
					UIGuider.Instance.HideAll();
                    EndTutorial();
                    
                    break;
            }
            return result;
        }
    }
    
    /// <summary>
    /// Gatling closing step: shows a message over blackBg for 2 s, then ends and sets the Gatling
    /// flag.
    /// </summary>
    class GatlingDone : GatlingTutorial
    {
        public GatlingDone()
        {
        }
        
        private bool draged = false;

        public override void OnStart()
        {
			UIGuider.Instance.ShowContent("Well done! Kill them all!");
			UIGuider.Instance.blackBg.SetActiveRecursively(true);
			
            // The click listener has an empty body; the step ends only through its 2 s timer.
            UIEventListener.Get(UIGuider.Instance.blackBg).onClick += OnClick;
        	Handler.Instance.HandleDelay(_ =>
            {
				UIGuider.Instance.HideAll();
                EndTutorial();
            }, 2f);
        }
        
        void OnClick(GameObject go)
        {
	 	}
        
        /// <summary>
        /// Detaches the click listener and sets tutorials_playing_gatling, so the group's IsDone
        /// reads true afterwards.
        /// </summary>
        override public void OnEnd()
        {
            UIEventListener.Get(UIGuider.Instance.blackBg).onClick -= OnClick;
			GameContext.Instance.tutorials_playing_gatling = true;
        }
    }
	
	class HostageTutorial : MainMenuTutorialManager.ShooterTutorial
    {
        protected HostageTutorial()
        {
        }
        /// <summary>
        /// Each read of IsDone logs the current hostage flag before returning it.
        /// </summary>
        public override bool IsDone
        {
			get
            {
				Dev.Log.D("GameContext.Instance.tutorials_playing_hostage:"+GameContext.Instance.tutorials_playing_hostage);
                return GameContext.Instance.tutorials_playing_hostage;
			}
            set
            {
                base.IsDone = value;
            }
        }
        /// <summary>
        /// Same filtering as PlayingTutorial.HidePanelExcept.
        /// </summary>
        public void HidePanelExcept(params string[] names)
        {
            GameObject panel = GameObjectPool.Instance.Find("war_01panel");
			panel.SetActiveRecursively(true);
			Transform[] ts = panel.GetComponentsInChildren<Transform>();
			foreach (var t in ts)
			{
                if (t.name.Equals("war_01panel"))
                {
                    t.gameObject.active = true;
                }
                else
                {
                    bool found = false;
                    for (int i = 0; i < names.Length; i++)
                    {
                        if (t.name.Equals(names[i]))
                        {
                            found = true;
                        }
                    }
                    t.gameObject.active = found;
                }
			}
        }
		
		public void ShowPanel()
        {
            GameObject panel = GameObjectPool.Instance.Find("war_01panel");
			panel.SetActiveRecursively(true);
        }
    }

     class WaitStartHostage : HostageTutorial
    {
		public WaitStartHostage()
		{
		}
        /// <summary>
        /// Strips the panel, shows blackBg near-transparent and submits a 3.0 s wait task, as
        /// WaitStart does.
        /// </summary>
        public override void OnStart()
        {
			HidePanelExcept(string.Empty);
            UIGuider.Instance.blackBg.SetActiveRecursively(true);
            UIGuider.Instance.blackBg.GetComponent<UISprite>().alpha = 0.01f;
            TaskManager.Instance.Submit(new WaitStartTask(this, 3.0f));
        }
        
        override public void OnEnd()
        {
        }
    }
	
	 /// <summary>
	 /// Hostage warning step: the camera FOV is changed and time slowed, and the step ends by a
	 /// click after 3 s or automatically at 5 s.
	 /// </summary>
	 class HostageCamera : HostageTutorial
    {
		public HostageCamera()
		{
		}
		
		/// <summary>
		/// The current camera action's FOV and enter time, captured in OnStart and handed back to
		/// UIFovTask in OnEnd.
		/// </summary>
		private float origFov;
		private float origTime;
		private bool canEnd =false;
		
        /// <summary>
        /// Timeline: at t=0 a UIFovTask gets 15 and 0.5 and timeScale becomes 0.06. At t=3 s clicks
        /// on blackBg start being accepted, and at t=5 s the step ends on its own, so a click
        /// between 3 and 5 s ends it early.
        /// </summary>
        public override void OnStart()
        {
			UIGuider.Instance.blackBg.GetComponent<UISprite>().alpha = 0.01f;
			UIGuider.Instance.ShowContent("Warning: Do not hurt the hostage!");
			UIGuider.Instance.blackBg.SetActiveRecursively(true);
            
            UIEventListener.Get(UIGuider.Instance.blackBg).onClick += OnClick;
            
			origFov = CameraAction.Instance.currentAction.cameraFov;
			origTime = CameraAction.Instance.currentAction.enterTime;
			
			TaskManager.Instance.Submit(new UIFovTask(15f, 0.5f));
            
			Handler.Instance.HandleDelay(_ =>
			{
				canEnd = true;
			}, 3);
			
			Handler.Instance.HandleDelay(_ =>
			{
				EndTutorial();
			}, 5);
			
			
			// OnEnd sets timeScale back to 1, a fixed value, not a saved one.
			ShooterGameTricker.Instance.timeScale = 0.06f;
        }
        
        /// <summary>
        /// Clicks before canEnd turns true are ignored.
        /// </summary>
        void OnClick(GameObject go)
        {
	            if (canEnd)
				{
					EndTutorial();
				}
	 	}
        
        /// <summary>
        /// Resets time, detaches the click handler, sets tutorials_playing_hostage, submits
        /// UIFovTask with the saved FOV and enter time, hides the hints and restores the whole
        /// panel.
        /// </summary>
        override public void OnEnd()
        {
			ShooterGameTricker.Instance.timeScale = 1f;
            UIEventListener.Get(UIGuider.Instance.blackBg).onClick -= OnClick;
			GameContext.Instance.tutorials_playing_hostage = true;
			TaskManager.Instance.Submit(new UIFovTask(origFov, origTime));
			
            UIGuider.Instance.HideAll();
            ShowPanel();
        }
    }
    
    class TntTutorial : MainMenuTutorialManager.ShooterTutorial
    {
        protected TntTutorial()
        {
        }
        /// <summary>
        /// The TNT group's IsDone reads GameContext.tutorials_playing_tnt, which TntCamera.OnEnd
        /// sets.
        /// </summary>
        public override bool IsDone
        {
			get
            {
                return GameContext.Instance.tutorials_playing_tnt;
            }
            set
            {
                base.IsDone = value;
            }
        }
        /// <summary>
        /// Same filtering as PlayingTutorial.HidePanelExcept.
        /// </summary>
        public void HidePanelExcept(params string[] names)
        {
            GameObject panel = GameObjectPool.Instance.Find("war_01panel");
			panel.SetActiveRecursively(true);
			Transform[] ts = panel.GetComponentsInChildren<Transform>();
			foreach (var t in ts)
			{
                if (t.name.Equals("war_01panel"))
                {
                    t.gameObject.active = true;
                }
                else
                {
                    bool found = false;
                    for (int i = 0; i < names.Length; i++)
                    {
                        if (t.name.Equals(names[i]))
                        {
                            found = true;
                        }
                    }
                    t.gameObject.active = found;
                }
			}
        }
		
		public void ShowPanel()
        {
            GameObject panel = GameObjectPool.Instance.Find("war_01panel");
			panel.SetActiveRecursively(true);
        }
    }

     class WaitStartTnt : TntTutorial
    {
		public WaitStartTnt()
		{
		}
        /// <summary>
        /// Same wait step as WaitStartHostage, keyed to the TNT group.
        /// </summary>
        public override void OnStart()
        {
			HidePanelExcept(string.Empty);
            UIGuider.Instance.blackBg.SetActiveRecursively(true);
            UIGuider.Instance.blackBg.GetComponent<UISprite>().alpha = 0.01f;
            TaskManager.Instance.Submit(new WaitStartTask(this, 3.0f));
        }
        
        override public void OnEnd()
        {
        }
    }
	
	/// <summary>
	/// Same flow as HostageCamera, with the TNT warning text and tutorials_playing_tnt as the flag
	/// set in OnEnd.
	/// </summary>
	class TntCamera : TntTutorial
    {
		public TntCamera()
		{
		}
		
		private float origFov;
		private float origTime;
		private bool canEnd =false;
		
        public override void OnStart()
        {
			UIGuider.Instance.blackBg.GetComponent<UISprite>().alpha = 0.01f;
            UIGuider.Instance.ShowContent("Warning: Kill the enemy before TNT explode!");
			UIGuider.Instance.blackBg.SetActiveRecursively(true);
            
            UIEventListener.Get(UIGuider.Instance.blackBg).onClick += OnClick;
            
			origFov = CameraAction.Instance.currentAction.cameraFov;
			origTime = CameraAction.Instance.currentAction.enterTime;
			
			TaskManager.Instance.Submit(new UIFovTask(15f, 0.5f));
            
			Handler.Instance.HandleDelay(_ =>
			{
				canEnd = true;
			}, 3);
			
			Handler.Instance.HandleDelay(_ =>
			{
				EndTutorial();
			}, 5);
			
			
			// Same 0.06 timeScale as HostageCamera, set back to 1 in OnEnd.
			ShooterGameTricker.Instance.timeScale = 0.06f;
        }
        
        void OnClick(GameObject go)
        {
	            if (canEnd)
				{
					EndTutorial();
				}
	 	}
        
        /// <summary>
        /// Resets time, detaches the click handler, sets the TNT flag, submits UIFovTask with the
        /// saved camera values and restores the panel.
        /// </summary>
        override public void OnEnd()
        {
			ShooterGameTricker.Instance.timeScale = 1f;
            UIEventListener.Get(UIGuider.Instance.blackBg).onClick -= OnClick;
			GameContext.Instance.tutorials_playing_tnt = true;
			TaskManager.Instance.Submit(new UIFovTask(origFov, origTime));
			
            UIGuider.Instance.HideAll();
            ShowPanel();
        }
    }
}
