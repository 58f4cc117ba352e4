/*
 * Runs one shooter mission from setup to result screen and routes combat damage. Awake reads the
 * scene parameters, sizes the countdown timer and subscribes to timer, game-event, kill-counter
 * and mission win/lose callbacks. Every phase change goes through the static Post into the event
 * manager and back into OnGameEvent, which dispatches to GameInit, GameStart, GamePause,
 * GameContinue or GameOver. Win, lose, time-out and player death all end in a GameOver post whose
 * first message is the result state name; GameOver plays an ending sequence and then calls
 * GameOverLater, which records statistics and moves the UI state machine on.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.Events;
using Jalrinor.Excel;
using Jalrinor.Res;
using Jalrinor.Shooter.Messages;
using Jalrinor.Tasks;

public class GameManager : SingletonScript<GameManager>
{
	/// <summary>
	/// Type of the last event seen by OnGameEvent, written before the event is dispatched.
	/// </summary>
	public GameEvent.GameEventType currentEvent;
	/// <summary>
	/// Mission settings for this scene, read once in Awake; the timer length, mission type, night
	/// vision and PVP opponent all come from here.
	/// </summary>
	public PlayingSceneParam playingSceneParam;
	public Timer gameTimer;
	public IInputController inputController;
	
	/// <summary>
	/// Last whole second of game time that Update has pushed into the context; frames only do the
	/// clock work when this differs from the timer's truncated time.
	/// </summary>
	private int lastTime;
	/// <summary>
	/// Set once the finishing-shot sequence in Attack has begun, so later hits skip the damage
	/// step. Nothing in this class clears it.
	/// </summary>
	private bool bulleted;
	
	public float DeltaTime {
		get {
			return UnityEngine.Time.deltaTime;
		}
	}
	
	/// <summary>
	/// Frame time that stops when the game timer isn't running, so the combo window in Update
	/// freezes during a pause and after the game ends.
	/// </summary>
	public float DeltaTimeGame {
		get {
			return gameTimer.isRunning ? UnityEngine.Time.deltaTime : 0;
		}
	}
	
	public override void Awake () {
		base.Awake ();
		// Looks up the parameters by scene key; everything below depends on missionInfo being
		// present.
		playingSceneParam = ShooterSceneParam.GetSceneParam<PlayingSceneParam> ("ShooterPlaying");
		gameTimer = Timer.GetInstance (gameObject.name);
		// Low-level devices get double the mission time: a 120 second mission gives a 240 second
		// target.
		if (SysInfoManager.IsSysLevelHigh) {
			gameTimer.targetTime = playingSceneParam.missionInfo.time;
		} else {
			gameTimer.targetTime = playingSceneParam.missionInfo.time * 2;
		}
		
		gameTimer.onTimerEvent += OnTimerEvent;
		// Register adds the listener that does the real dispatch; the handler registered next
		// returns false and handles nothing.
		EventManager.Instance.Register<GameEvent> (OnGameEvent);
		EventManager.Instance.RegisterHandler<GameEvent> (HandleGameEvent);
		// Each change of the shared kill counter drives the combo logic in OnEneymyKilledChange.
		Singleton<GameContext>.Instance.RegisterKvListener<int> ("og_enemy_killed", OnEneymyKilledChange);
		playingSceneParam.missionInfo.StartListeningWin (OnWin);
		playingSceneParam.missionInfo.StartListeningLose (OnLose);
		
		// Moving the pause-menu control slider updates the label, the stored setting and the
		// rotate scale through OnControllChange.
		EventDelegate.Add (GameObjectPool.Instance.FindComponent<UISlider> ("pause_01_progress01").onChange, OnControllChange);
		
		// On low-level devices all baked lightmaps are dropped by assigning an empty array.
		if (!SysInfoManager.IsSysLevelHigh) {
			LightmapSettings.lightmaps = new LightmapData[0];
		}
		
		// Pause is allowed from the start; GameOver and the finishing shot in Attack turn it off
		// again.
		SingletonScript<ShooterUIManager>.Instance.Get ("STATE_PAUSE").IsAvailable = true;
		
		UISlider slider = GameObjectPool.Instance.FindComponent<UISlider> ("pause_01_progress01");
		UnityEngine.Camera uicamera = GameObjectPool.Instance.FindComponent<UnityEngine.Camera> ("UICamera");
		// Writes the UI camera into UISlider's non-public instance field mCam by reflection, so
		// the slider holds that camera without going through any public member.
		FieldInfo field = typeof(UISlider).GetField ("mCam", BindingFlags.Instance | BindingFlags.NonPublic);
		field.SetValue (slider, uicamera);
	}
	
	void Start () {
		// The game starts itself only when no MissionDialog object is in the scene. Init must be
		// posted before Start so the context is prepared before GameStart resets it.
		if (GameObject.Find ("MissionDialog") == null) {
			Post (GameEvent.GameEventType.GameInit);
			Post (GameEvent.GameEventType.GameStart);
		}
		
		// Restores the saved control setting to the slider, its percent label and the rotate
		// scale, using the same formula as OnControllChange.
		float controll = Singleton<GameContext>.Instance.setting_controll;
		
		GameObjectPool.Instance.FindComponent<UISlider> ("pause_01_progress01").value = controll;
		GameObjectPool.Instance.FindComponent<UILabel> ("pause_01_nub101").text = ((int)(controll * 100)).ToString ();
		// Maps the slider value linearly: 0.2 gives 1.0, 1.0 gives 1 + 1.99 × 0.8 = 2.592, and 0
		// gives 0.602.
		SingletonScript<ShooterGameTricker>.Instance.allRotateScale = 1 + 1.99f * (controll - 0.2f);
	}
	
	void Update () {
		// The clock text is rebuilt only when the truncated timer second changes, so the string
		// and the lookups run about once a second and not every frame.
		if (lastTime != (int)gameTimer.CurrentTime) {
			if (gameTimer.isRunning) {
				lastTime = (int)gameTimer.CurrentTime;
				Singleton<GameContext>.Instance.og_time_used = lastTime;
				// Once 30 or fewer seconds are left the time label turns red, for example target
				// 240 and 210 used gives 30. The label isn't set back to another colour here.
				float time_diff = gameTimer.targetTime - lastTime;
				if (time_diff <= 30) {
					GameObjectPool.Instance.FindComponent<UILabel> ("war_01_time01").color = Color.red;
				}
			} else {
				// While the timer is stopped, lastTime is pinned to the target, so the countdown
				// string is built with target and used time equal.
				lastTime = (int)gameTimer.targetTime;
			}
			
			Singleton<GameContext>.Instance.SetKv<string> ("og_time_left_str", StringUtils.ToMinutesCountDown (gameTimer.targetTime, lastTime));
		}
		
		// Counts down the combo window with game time; once it reaches zero the current combo
		// count is cleared. OnEneymyKilledChange refills the window on each kill.
		Singleton<GameContext>.Instance.tmp_combo_time_current -= DeltaTimeGame;
		if (Singleton<GameContext>.Instance.tmp_combo_time_current <= 0) {
			Singleton<GameContext>.Instance.og_combo_count = 0;
		}
	}
	
	/// <summary>
	/// Undoes the registrations made in Awake. The mission listeners are stopped only when the
	/// scene parameters were loaded.
	/// </summary>
	void OnDestroy () {
		EventManager.Instance.Unregister<GameEvent> (OnGameEvent);
		EventManager.Instance.UnregisterHandler<GameEvent> (HandleGameEvent);
		Singleton<GameContext>.Instance.UnregisterKvListener<int> ("og_enemy_killed", OnEneymyKilledChange);
		if (playingSceneParam != null && playingSceneParam.missionInfo != null) {
			playingSceneParam.missionInfo.StopListeningWin ();
			playingSceneParam.missionInfo.StopListeningLose ();
		}
	}
	
	private void GameInit () {
		// Runs on the GameInit event, before GameStart, and hands context preparation to the
		// shared GameContext.
		Singleton<GameContext>.Instance.Prepare ();
	}
	
	private void GameStart () {
		// Six mission types share the on-foot setup and the carrier type has its own scripted
		// entry. Any other type spawns no player and only runs the common tail after the switch.
		switch (playingSceneParam.missionInfo.type) {
		case MissionInfo.TYPE_NORMAL:
		case MissionInfo.TYPE_SNIPER:
		case MissionInfo.TYPE_SOLO:
		case MissionInfo.TYPE_PVP:
		case MissionInfo.TYPE_HOSTAGE:
		case MissionInfo.TYPE_C4:
			// Spawns the on-foot player rig. The timer starts straight away, and the UI camera is
			// switched on two seconds later.
			GameObject player_with_camera = ResManager.Instantiate ("Prefabs/NormalMission/PlayerWithCamera") as GameObject;
			
			if (playingSceneParam.missionInfo.night_vision) {
				Transform trans = player_with_camera.transform.Find ("Camera/PlayerCamera");
				trans.GetComponent<NightVisionWrapper> ().Enabled = true;
			}
			
			// The player controller reports its state changes to OnPlayerEvent, and becomes the
			// inputController used by combos, explosions and the game-over sequences.
			InputSoldierController player_sector = player_with_camera.transform.Find ("player").GetComponent<InputSoldierController> ();
			player_sector.onItemEvent += OnPlayerEvent;
			inputController = player_sector;
			gameTimer.StartTimer ();
			
			SingletonScript<CameraAction>.Instance.SetCurrentAction (typeof(IdleAction));
			
			SingletonScript<ShooterGameTricker>.Instance.Reset ();
			
			SingletonScript<Handler>.Instance.HandleDelay ((message) => {
				GameObjectPool.Instance.FindComponent<UnityEngine.Camera> ("UICamera").enabled = true;
			}, 2);
			
			// Only sniper missions show the warning panel. It fades in from the start of its tween
			// and is switched off again after 5 seconds.
			int mission_warning_type = MissionInfo.TYPE_SNIPER;
			if (mission_warning_type == playingSceneParam.missionInfo.type) {
				UIPanel panel = GameObjectPool.Instance.FindComponent<UIPanel> ("warningsniperpanel");
				TweenAlpha ta = GameObjectPool.Instance.FindComponent<TweenAlpha> ("warningsniperpanel");
				panel.enabled = true;
				ta.ResetToBeginning ();
				ta.enabled = true;
				
				SingletonScript<Handler>.Instance.HandleDelay ((message) => {
					panel.enabled = false;
					ta.enabled = false;
				}, 5);
			}
			
			break;
		case MissionInfo.TYPE_CARRIER:
			// Carrier missions hide these four widgets by submitting tasks to the task manager.
			Singleton<TaskManager>.Instance.Submit (new UIShowUIWidgetTask ("war_01_btn52", false));
			Singleton<TaskManager>.Instance.Submit (new UIShowUIWidgetTask ("war_01_btn51", false));
			Singleton<TaskManager>.Instance.Submit (new UIShowUIWidgetTask ("war_01_btn52box", false));
			Singleton<TaskManager>.Instance.Submit (new UIShowUIWidgetTask ("war_01_btn51box", false));
			
			GameObject player_with_camera_1 = ResManager.Instantiate ("Prefabs/CarrierMission/PlayerWithCamera") as GameObject;
			Transform playerCamera_for_carrier_in = player_with_camera_1.transform.Find ("Camera/PlayerCamera");
			// During the carrier intro the player camera and both UI cameras are off, so only the
			// intro's own camera renders.
			playerCamera_for_carrier_in.GetComponent<UnityEngine.Camera> ().enabled = false;
    
			GameObject carrierInInstance = ResManager.Instantiate ("Prefabs/CarrierMission/CarrierIn") as GameObject;
			Transform carrierInInstanceChildTrans = carrierInInstance.transform.Find ("Carrier");
			Transform carrierInCamera = carrierInInstance.transform.Find ("Camera");
			
			SingletonScript<CarrierIn>.Instance.carrierTrans = carrierInInstanceChildTrans;
			SingletonScript<CarrierIn>.Instance.cameraTrans = carrierInCamera;
			// The intro gets its carrier and camera transforms before it starts; its totalTime
			// sets both delayed steps below.
			SingletonScript<CarrierIn>.Instance.StartCarrierIn ();
			GameObjectPool.Instance.FindComponent<UnityEngine.Camera> ("UICamera").enabled = false;
			GameObjectPool.Instance.FindComponent<UICamera> ("UICamera").enabled = false;
			SingletonScript<UIToaster>.Instance.transform.Find ("Camera").GetComponent<UnityEngine.Camera> ().enabled = false;
			
			// When the intro ends the playing panels are hidden, the UI cameras return, and a
			// black overlay fades from 0 to 0.15 alpha.
			SingletonScript<Handler>.Instance.HandleDelay ((message) => {
				SetPlayingPanel (false);
				GameObjectPool.Instance.FindComponent<UnityEngine.Camera> ("UICamera").enabled = true;
				GameObjectPool.Instance.FindComponent<UICamera> ("UICamera").enabled = true;
      
				GameObjectPool.Instance.FindComponent<UISprite> ("black").enabled = true;
				TweenAlpha tweenAlpha = GameObjectPool.Instance.FindComponent<TweenAlpha> ("black");
				tweenAlpha.from = 0.0f;
				tweenAlpha.to = 0.15f;
				tweenAlpha.ResetToBeginning ();
				tweenAlpha.enabled = true;
			}, SingletonScript<CarrierIn>.Instance.totalTime);
			
			// 0.15 seconds after the intro ends, the intro object is destroyed and the overlay
			// fades back to 0. The player camera returns and the carrier controller takes over,
			// starting at the default cover position.
			SingletonScript<Handler>.Instance.HandleDelay ((message) => {
				SingletonScript<UIToaster>.Instance.transform.Find ("Camera").GetComponent <UnityEngine.Camera> ().enabled = true;
				UnityEngine.Object.Destroy (carrierInInstance);
				
				TweenAlpha tweenAlpha = GameObjectPool.Instance.FindComponent<TweenAlpha> ("black");
				tweenAlpha.from = 0.15f;
				tweenAlpha.to = 0.0f;
				tweenAlpha.ResetToBeginning ();
				tweenAlpha.enabled = true;
				
				if (playingSceneParam.missionInfo.night_vision) {
					Transform trans = player_with_camera_1.transform.Find ("Camera/PlayerCamera");
					trans.GetComponent<NightVisionWrapper> ().Enabled = true;
				}
				playerCamera_for_carrier_in.GetComponent<UnityEngine.Camera> ().enabled = true;
				
				InputCarrierController player_carrier = player_with_camera_1.transform.Find ("_PlayerCarrier/player").GetComponent<InputCarrierController> ();
				player_carrier.onItemEvent += OnPlayerEvent;
				// Sends the carrier player to its own blindage; its position and rotation are then
				// copied from the group's default blindage.
				player_carrier.ChangeState (CombatantStateType.Goto, player_carrier.blindage);
				inputController = player_carrier;
				
				PlayerCarrier.Instance.gameObject.transform.position = PlayerBlindageGroup.Instance.defaultBlindage.transform.position;
				PlayerCarrier.Instance.gameObject.transform.rotation = PlayerBlindageGroup.Instance.defaultBlindage.transform.rotation;
      
				// For carrier missions the timer starts only here, after the intro, so the intro
				// time doesn't count against the mission.
				gameTimer.StartTimer ();
				SetPlayingPanel (true);
				
				SingletonScript<CameraAction>.Instance.SetCurrentAction (typeof(StrafeAction));
				
				SingletonScript<ShooterGameTricker>.Instance.Reset ();
			}, SingletonScript<CarrierIn>.Instance.totalTime + 0.15f);
			
			break;
		}
		
		// The common tail runs straight after the switch for every type, so it runs before the
		// carrier's delayed steps.
		playingSceneParam.missionInfo.Reset ();
		
		Singleton<GameContext>.Instance.OgReset ();
		
		if (SysInfoManager.IsSysLevelHigh) {
			SingletonScript<ShooterSoundManager>.Instance.PlayMusic ("m_startmenu2");
		} else {
			// Low-level devices get no music, and the new-combo effect is deactivated instead.
			GameObjectPool.Instance.Find ("new_combo").SetActiveRecursively (false);
		}
		// PVP games count one more PVP play and log the start with the current maximum mission.
		if (playingSceneParam.missionInfo.type == MissionInfo.TYPE_PVP) {
			Singleton<GameContext>.Instance.st_pvp_play++;
			Singleton<FlurryLogger>.Instance.PVP_Start(Singleton<GameContext>.Instance.st_mission_max);
		}
		// Going back is allowed only 3 seconds after the start.
		SingletonScript<Handler>.Instance.HandleDelay ((_) => {
			SingletonScript<ShooterUIManager>.Instance.canBack = true;
		}, 3);
	}
	
	/// <summary>
	/// Switches the three in-game panels on or off together; only the carrier intro uses it.
	/// </summary>
	private static void SetPlayingPanel (bool enabled) {
		GameObjectPool.Instance.FindComponent<UIPanel> ("combo_01panel").enabled = enabled;
		GameObjectPool.Instance.FindComponent<UIPanel> ("testpanel").enabled = enabled;
		GameObjectPool.Instance.FindComponent<UIPanel> ("war_01panel").enabled = enabled;
	}
	
	/// <summary>
	/// Freezes the game: the timer pauses, the game time scale goes to 0 and the looping sounds and
	/// music stop.
	/// </summary>
	private void GamePause () {
		gameTimer.Pause ();
		SingletonScript<ShooterGameTricker>.Instance.timeScale = 0;
		SingletonScript<ShooterSoundManager>.Instance.StopEffect ("fx_vehicle");
		SingletonScript<ShooterSoundManager>.Instance.StopEffect ("fx_uav");
		SingletonScript<ShooterSoundManager>.Instance.StopEffect ("fx_heart");
		SingletonScript<ShooterSoundManager>.Instance.StopMusic ("m_startmenu2");
	}
	
	/// <summary>
	/// Mirrors GamePause, but music comes back only on high-level devices, matching GameStart.
	/// </summary>
	private void GameContinue () {
		gameTimer.Continue ();
		SingletonScript<ShooterGameTricker>.Instance.timeScale = 1;
		if (SysInfoManager.IsSysLevelHigh) {
			SingletonScript<ShooterSoundManager>.Instance.PlayMusic ("m_startmenu2");
		}
	}
	
	/// <summary>
	/// Time of the last accepted GameOver. Starting at -10 lets the first one through even at
	/// startup: 0 − (−10) = 10, which isn't below 10.
	/// </summary>
	private float lastOver = -10f;
	
	/// <summary>
	/// messages[0] is the result state name. Any GameOver within 10 real seconds of an accepted one
	/// is ignored, so the several paths that can report the end run the sequence only once.
	/// </summary>
	private void GameOver (object[] messages) {
		if (Time.realtimeSinceStartup - lastOver < 10) {
			return;
		}
		SingletonScript<ShooterSoundManager>.Instance.StopEffect ("fx_vehicle");
		SingletonScript<ShooterSoundManager>.Instance.StopEffect ("fx_uav");
		SingletonScript<ShooterSoundManager>.Instance.StopEffect ("fx_heart");
		SingletonScript<ShooterSoundManager>.Instance.StopMusic ("m_startmenu2");
		Singleton<TaskManager>.Instance.Submit (new PlayerAttackTask (false));
		if (SysInfoManager.IsSysLevelHigh) {
			SingletonScript<ShooterSoundManager>.Instance.StopMusic ("m_startmenu2");
		}
		gameTimer.Stop ();
		
		// If the pause menu is open it is closed first, and pause is then disabled for the rest of
		// the game.
		if ("STATE_PAUSE".Equals (SingletonScript<ShooterUIManager>.Instance.currentStateName)) {
			SingletonScript<ShooterUIManager>.Instance.Last ();
		}
		SingletonScript<ShooterUIManager>.Instance.Get ("STATE_PAUSE").IsAvailable = false;
		
		GameObjectPool.Instance.Find ("war_01panel").SetActiveRecursively (false);
		GameObjectPool.Instance.Find ("testpanel").SetActiveRecursively (false);
		GameObjectPool.Instance.Find ("combo_01panel").SetActiveRecursively (false);
		GameObjectPool.Instance.Find ("new_combo").SetActiveRecursively (false);
		
		lastOver = Time.realtimeSinceStartup;
		// tmp_played counts finished games. GameOverLater uses it to show ads after every second
		// game.
		Singleton<GameContext>.Instance.tmp_played++;
		
		// The AI commander is disabled, and the time scale is set back to 1 in case the game ended
		// during a pause or slow motion.
		AICampCommander commander = GameObjectPool.Instance.FindComponent<AICampCommander> ("_GameCommander");
		commander.Disable ();
		
		SingletonScript<ShooterGameTricker>.Instance.timeScale = 1;
		
		switch ((string)messages [0]) {
		case "STATE_WIN":
		case "STATE_PVP_WIN":
			Singleton<GameContext>.Instance.og_win = true;
			Singleton<GameContext>.Instance.st_mission_complete++;
			// An on-foot player gets a staged victory 2 seconds after the end. An "Over" pivot is
			// placed at the player, turned 90 degrees, and the player and camera are parented to
			// it at zero offset. The weapon goes into the right hand, then both win animations
			// play. GameOverLater follows 4.2 seconds later, so about 6.2 seconds after this
			// branch.
			if (inputController is InputSoldierController) {
				SingletonScript<Handler>.Instance.HandleDelay ((_) => {
					SingletonScript<ShooterSoundManager>.Instance.PlayEffect ("fx_win", false);
					GameObject over_character = new GameObject ("Over");
					GameObject playerCamera = GameObjectPool.Instance.Find ("PlayerCamera");
					GameObjectPool.Instance.FindComponent<UnityEngine.Camera> ("PlayerCamera").fieldOfView = SingletonScript<ShooterGameTricker>.Instance.idleFov;
					playerCamera.GetComponent<BlurEffectWrapper> ().Enabled = false;
					SingletonScript<CameraAction>.Instance.currentAction.enabled = false;
        
					InputSoldierController player_sector = (InputSoldierController)inputController;
        
					over_character.transform.position = player_sector.transform.position;
					over_character.transform.localEulerAngles = new Vector3 (0, 90, 0);
        
					player_sector.transform.parent = over_character.transform;
					player_sector.transform.localPosition = Vector3.zero;
					player_sector.transform.localEulerAngles = Vector3.zero;
        
					playerCamera.transform.parent = over_character.transform;
					playerCamera.transform.localPosition = Vector3.zero;
					playerCamera.transform.localEulerAngles = Vector3.zero;
        
					AbsWeapon weapon = (AbsWeapon)player_sector.CurrentWeapon ();
					weapon.gameObject.transform.parent = player_sector.rightInfo.handTrans;
					weapon.gameObject.transform.localPosition = Vector3.zero;
					weapon.gameObject.transform.localEulerAngles = Vector3.zero;
        
					player_sector.animation.Play ("win_01");
					playerCamera.animation.Play ("camera_win_01");
        
					SingletonScript<Handler>.Instance.HandleDelay ((__) => {
						playerCamera.GetComponent<BlurEffectWrapper> ().Enabled = true;
						GameOverLater (messages);
					}, 4.2f);
				}, 2);
			} else {
				// Any other controller skips the staging and moves on to the result at once.
				SingletonScript<ShooterSoundManager>.Instance.PlayEffect ("fx_win", false);
				GameOverLater (messages);
			}
            
			// PVP wins report the result with the opponent's public id and log the loadout and
			// mission maximum.
			if ((string)messages [0] == "STATE_PVP_WIN") {
				ShooterClientPool.Instance.SendRequest (ShooterClientPool.Instance.Fight (playingSceneParam.enemyInfo.PublicId, "Win"));
				Singleton<FlurryLogger>.Instance.PVP_Total (Singleton<GameContext>.Instance.player_weapon1, Singleton<GameContext>.Instance.player_weapon2, Singleton<GameContext>.Instance.st_mission_max, "Win");
			}
			
			break;
		case "STATE_LOSE":
		case "STATE_PVP_LOSE":
			Singleton<GameContext>.Instance.og_win = false;
			// Losses clear og_win and tmp_failed_showed before one of three endings is chosen.
			Singleton<GameContext>.Instance.tmp_failed_showed = false;
			// The hostage ending requires at least three messages with "Hostage" second, the shape
			// OnLose builds. It narrows the FOV values, runs at 0.1 time scale for 3 seconds, and
			// then continues.
			if (messages.Length >= 3 && "Hostage".Equals (messages [1])) {
				SingletonScript<ShooterSoundManager>.Instance.PlayEffect ("fx_lose", false);
				GameObject playerCamera = GameObjectPool.Instance.Find ("PlayerCamera");
				playerCamera.GetComponent<BlurEffectWrapper> ().Enabled = false;
				
				SingletonScript<ShooterGameTricker>.Instance.aimFov = 10;
				SingletonScript<ShooterGameTricker>.Instance.strafeFov = 10;
				SingletonScript<ShooterGameTricker>.Instance.sniperFov = 5;
				SingletonScript<ShooterGameTricker>.Instance.timeScale = 0.1f;
				
				SingletonScript<Handler>.Instance.HandleDelay ((_) => {
					SingletonScript<ShooterGameTricker>.Instance.timeScale = 1f;
					playerCamera.GetComponent<BlurEffectWrapper> ().Enabled = true;
					GameOverLater (messages);
				}, 3);
			} else if (inputController is InputSoldierController) {
				SingletonScript<ShooterSoundManager>.Instance.PlayEffect ("fx_lose", false);
				GameObject over_character = new GameObject ("Over");
				GameObject playerCamera = GameObjectPool.Instance.Find ("PlayerCamera");
				playerCamera.GetComponent<BlurEffectWrapper> ().Enabled = false;
				SingletonScript<CameraAction>.Instance.currentAction.enabled = false;
				
				InputSoldierController player_sector = (InputSoldierController)inputController;
				player_sector.behaviorTree.StopBt ();
				
				over_character.transform.position = player_sector.transform.position;
				over_character.transform.localEulerAngles = new Vector3 (0, 90, 0);
				
				player_sector.transform.parent = over_character.transform;
				player_sector.transform.localPosition = Vector3.zero;
				player_sector.transform.localEulerAngles = Vector3.zero;
				
				playerCamera.transform.parent = over_character.transform;
				playerCamera.transform.localPosition = Vector3.zero;
				playerCamera.transform.localEulerAngles = Vector3.zero;
				
				player_sector.animation.Play ("lose_01");
				playerCamera.animation.Play ("camera_lose_01");
				SingletonScript<Handler>.Instance.HandleDelay ((_) => {
					playerCamera.GetComponent<BlurEffectWrapper> ().Enabled = true;
					GameOverLater (messages);
				}, 3);
			} else {
				SingletonScript<ShooterSoundManager>.Instance.PlayEffect ("fx_lose", false);
				GameOverLater (messages);
			}
			
			// PVP losses are reported and logged like wins, with "Lose".
			if ((string)messages [0] == "STATE_PVP_LOSE") {
				ShooterClientPool.Instance.SendRequest (ShooterClientPool.Instance.Fight (playingSceneParam.enemyInfo.PublicId, "Lose"));
				Singleton<FlurryLogger>.Instance.PVP_Total (Singleton<GameContext>.Instance.player_weapon1, Singleton<GameContext>.Instance.player_weapon2, Singleton<GameContext>.Instance.st_mission_max, "Lose");
			}
			break;
		}
	}
	
	/// <summary>
	/// Runs after the ending animation. It records end-of-mission statistics, and about one second
	/// later moves the UI state machine to the state named in messages[0].
	/// </summary>
	private void GameOverLater (object[] messages) {
		List<MissionInfo> missionInfos = ShooterData.Instance.GetMissionInfos ();
		// Clearing the last mission in the data list sets the all-complete flag.
		if (missionInfos [missionInfos.Count - 1].ID == playingSceneParam.missionInfo.ID) {
			Singleton<GameContext>.Instance.st_mission_complete_all = 1;
		}
		
		// Uses the mission's own time, not the doubled low-level target. For example 120 − 117
		// used = 3 is within 1..5, so the close-finish counter goes up.
		int time_diff = (int)(playingSceneParam.missionInfo.time - Singleton<GameContext>.Instance.og_time_used);
		if (time_diff <= 5 && time_diff > 0) {
			Singleton<GameContext>.Instance.st_time_left_min++;
		}
		
		Singleton<GameContext>.Instance.st_star_count = ShooterData.Instance.GetMissionStarCount ();
		
		// inputController must be an AbsCombatantController here. Remaining health is a fraction:
		// 30 of 100 HP gives 0.3, and the 1.0f factor avoids integer division.
		AbsCombatantController inputItem = (AbsCombatantController)inputController;
		Singleton<GameContext>.Instance.og_hp_left = (inputItem.characterInfo.currentHp * 1.0f) / inputItem.Get<int> ("HP");
		
		GameObjectPool.Instance.FindComponent<UISprite> ("blood_low").enabled = false;
		GameObjectPool.Instance.FindComponent<UnityEngine.Camera> ("UICamera").enabled = false;
		
		GameObjectPool.Instance.FindComponent<UIPanel> ("war_01panel").gameObject.SetActiveRecursively (false);
		// After one second the panels are hidden, the UI camera comes back and the UI moves on.
		// Only a plain "STATE_WIN" adds the mission's drops, not a PVP win.
		SingletonScript<Handler>.Instance.HandleDelay ((message) => {
			GameObjectPool.Instance.Find ("war_01panel").SetActiveRecursively (false);
			GameObjectPool.Instance.Find ("testpanel").SetActiveRecursively (false);
			GameObjectPool.Instance.FindComponent<UnityEngine.Camera> ("UICamera").enabled = true;
			SingletonScript<ShooterUIManager>.Instance.Next ((string)messages [0]);
			if ((string)messages [0] == "STATE_WIN") {
				playingSceneParam.missionInfo.AddDroped ();
			}
		}, 1);
	
		// Because tmp_played was already increased in GameOver, ads appear on the 2nd, 4th, …
		// finished game.
		SingletonScript<Handler>.Instance.HandleDelay ((message) => {
			if (Singleton<GameContext>.Instance.tmp_played % 2 == 0) {
				Platform.ShowAds ();
			}
		}, 3);
		GameObjectPool.Instance.FindComponent<BlurEffectWrapper> ("PlayerCamera").Enabled = true;
	}
	
	/// <summary>
	/// Receives every posted GameEvent and routes it by type; PlayerKilled only updates
	/// currentEvent.
	/// </summary>
	private void OnGameEvent (GameEvent gameEvent) {
		currentEvent = gameEvent.gameEventType;
		switch (gameEvent.gameEventType) {
		case GameEvent.GameEventType.GameInit:
			GameInit ();
			break;
		case GameEvent.GameEventType.GameStart:
			GameStart ();
			break;
		case GameEvent.GameEventType.GamePause:
			GamePause ();
			break;
		case GameEvent.GameEventType.GameContinue:
			GameContinue ();
			break;
		case GameEvent.GameEventType.GameOver:
			GameOver (gameEvent.messages);
			break;
		case GameEvent.GameEventType.PlayerKilled:
			break;
		}
	}
	
	private Boolean HandleGameEvent (GameEvent gameEvent) {
		return false;
	}
	
	/// <summary>
	/// When the timer runs out the game is lost, with the PVP lose state in PVP missions.
	/// </summary>
	private void OnTimerEvent (Timer.TimerEvent timerEvent) {
		switch (timerEvent) {
		case Timer.TimerEvent.TimeOver:
			if (playingSceneParam.missionInfo.type == MissionInfo.TYPE_PVP) {
				Post (GameEvent.GameEventType.GameOver, "STATE_PVP_LOSE");
			} else {
				Post (GameEvent.GameEventType.GameOver, "STATE_LOSE");
			}
			break;
		}
	}
	
	/// <summary>
	/// Slider callback: mirrors the value to the label as a percent (0.57 shows "57"), stores it in
	/// the context and updates the rotate scale with the Start formula.
	/// </summary>
	public void OnControllChange () {
		float controll = GameObjectPool.Instance.FindComponent<UISlider> ("pause_01_progress01").value;
		GameObjectPool.Instance.FindComponent<UILabel> ("pause_01_nub101").text = ((int)(controll * 100)).ToString ();
		Singleton<GameContext>.Instance.setting_controll = controll;
		SingletonScript<ShooterGameTricker>.Instance.allRotateScale = 1 + 1.99f * (controll - 0.2f);
	}
	
	/// <summary>
	/// Listener for the kill counter; only a new value above zero counts as a kill.
	/// </summary>
	public void OnEneymyKilledChange (string key, int oldKilled, int newKilled, object[] messages) {
		if (newKilled > 0) {
			Singleton<GameContext>.Instance.og_combo_count++;
			// Each kill refills the combo window that Update drains, so kills within the window
			// chain the combo.
			Singleton<GameContext>.Instance.tmp_combo_time_current = Singleton<GameContext>.Instance.tmp_combo_time_once;
			Singleton<GameContext>.Instance.og_combo_count_max = Mathf.Max (Singleton<GameContext>.Instance.og_combo_count, Singleton<GameContext>.Instance.og_combo_count_max);
			Singleton<GameContext>.Instance.st_combo_count_max = Mathf.Max (Singleton<GameContext>.Instance.og_combo_count, Singleton<GameContext>.Instance.st_combo_count_max);
			Singleton<GameContext>.Instance.st_enemy_killed_total++;
			// Combo statistics: the second chained kill adds 2 and each one after adds 1, so a
			// 4-kill combo adds 2 + 1 + 1 = 4.
			if (Singleton<GameContext>.Instance.og_combo_count == 2) {
				Singleton<GameContext>.Instance.st_combo_count += 2;
			} else if (Singleton<GameContext>.Instance.og_combo_count > 2) {
				Singleton<GameContext>.Instance.st_combo_count ++;
			}
			
			// The combo text tween restarts, and when it finishes the stretch size is set to 0.03
			// × 0.03.
			inputController.OnComboTrigger ();
			
			TweenStretchRelative tweenStretchRelative = GameObjectPool.Instance.FindComponent<TweenStretchRelative> ("combo_01_combotxt01");
			tweenStretchRelative.ResetToBeginning ();
			tweenStretchRelative.enabled = true;
 
			SingletonScript<Handler>.Instance.HandleDelay ((message) => {
				if (tweenStretchRelative != null) {
					UIStretch stretch = GameObjectPool.Instance.FindComponent<UIStretch> ("combo_01_combotxt01");
					stretch.relativeSize = new Vector2 (0.03f, 0.03f);
				}
			}, tweenStretchRelative.duration);
			// Combo voice lines play only on high-level devices and never over the headshot sound:
			// 2 double, 3 triple, 4 ultra, 5 or more rampage.
			if (SysInfoManager.IsSysLevelHigh && !SingletonScript<ShooterSoundManager>.Instance.IsPlaying ("fx_headshot")) {
				if (Singleton<GameContext>.Instance.og_combo_count == 2) {
					SingletonScript<ShooterSoundManager>.Instance.PlayEffect ("fx_double", false);
				} else if (Singleton<GameContext>.Instance.og_combo_count == 3) {
					SingletonScript<ShooterSoundManager>.Instance.PlayEffect ("fx_triple", false);
				} else if (Singleton<GameContext>.Instance.og_combo_count == 4) {
					SingletonScript<ShooterSoundManager>.Instance.PlayEffect ("fx_ultra", false);
				} else if (Singleton<GameContext>.Instance.og_combo_count >= 5) {
					SingletonScript<ShooterSoundManager>.Instance.PlayEffect ("fx_rampage", false);
				}
			}
		}
	}
	
	/// <summary>
	/// Mission win callback. The timer stops at once; PVP ends immediately, other types after 2
	/// seconds.
	/// </summary>
	public void OnWin (object[] messages) {
		gameTimer.Stop ();
		if (playingSceneParam.missionInfo.type == MissionInfo.TYPE_PVP) {
			Post (GameEvent.GameEventType.GameOver, "STATE_PVP_WIN");
		} else {
			SingletonScript<Handler>.Instance.HandleDelay ((_) => {
				Post (GameEvent.GameEventType.GameOver, "STATE_WIN");
			}, 2);
		}
	}
	
	/// <summary>
	/// Mission lose callback; messages[0] is the reason, so at least one element is needed. The
	/// reason list is shifted right by one behind the state name: ["Hostage", x] becomes
	/// ["STATE_LOSE", "Hostage", x].
	/// </summary>
	public void OnLose (object[] messages) {
		object[] objs = new object[messages.Length + 1];
		gameTimer.Stop ();
		if (playingSceneParam.missionInfo.type == MissionInfo.TYPE_PVP) {
			objs [0] = "STATE_PVP_LOSE";
			messages.CopyTo (objs, 1);
			Post (GameEvent.GameEventType.GameOver, objs);
		} else {
			objs [0] = "STATE_LOSE";
			messages.CopyTo (objs, 1);
			Post (GameEvent.GameEventType.GameOver, objs);
		}
		
		// Known reasons also show a toast; other reasons show none.
		switch ((string)messages [0]) {
		case "Disappear_failed":
			SingletonScript<UIToaster>.Instance.Toast ("Target has been escaped");
			break;
		case "Hostage":
			SingletonScript<UIToaster>.Instance.Toast ("Hostage has been killed");
			break;
		case "TNT":
			SingletonScript<UIToaster>.Instance.Toast ("Bomb was detonated");
			break;
		}
	}
	
	public float CurrentTime () {
		return gameTimer.CurrentTime;
	}
	
	/// <summary>
	/// Passes a message to target and returns its result, or default(T) when target is null.
	/// </summary>
	public virtual T Handle<T> (IMessageHandler source, IMessageHandler target, MessageType messageType, params object[] messages) {
		T t = default(T);
		
		if (target != null) {
			t = target.Handle<T> (source, messageType, messages);
		}
		
		return t;
	}
	
	/// <summary>
	/// Non-generic form: sends through Handle&lt;int&gt; and drops the result.
	/// </summary>
	public virtual void Handle (IMessageHandler source, IMessageHandler target, MessageType messageType, params object[] messages) {
		Handle<int> (source, target, messageType, messages);
	}
	
	/// <summary>
	/// When the player enters the Die state, the game is lost after half a second.
	/// </summary>
	public void OnPlayerEvent (AbsItemController<CombatantStateType> item, CombatantStateType itemStateType) {
		switch (itemStateType) {
		case CombatantStateType.Die:
			SingletonScript<Handler>.Instance.HandleDelay ((messages) => {
				if (playingSceneParam.missionInfo.type == MissionInfo.TYPE_PVP) {
					Post (GameEvent.GameEventType.GameOver, "STATE_PVP_LOSE");
				} else {
					Post (GameEvent.GameEventType.GameOver, "STATE_LOSE");
				}
			}, 0.5f);
			break;
		}
	}
	
	/// <summary>
	/// Central damage path for a hit. It only acts when both objects carry an AbsItem in different
	/// camps and the finishing sequence hasn't started. The warning to GameCommander at the end is
	/// sent whatever the outcome.
	/// </summary>
	public void Attack (GameObject target, GameObject source, AbsShooterHit hit) {
		AbsItem targetItem = target.GetComponent<AbsItem> ();
		AbsItem sourceItem = source.GetComponent<AbsItem> ();
		if (targetItem != null && sourceItem != null && targetItem.camp != sourceItem.camp) {
			if (!bulleted) {
				AbsCombatantController sourceCombater = (AbsCombatantController)sourceItem;
				// hitItem is the target only when it is a combatant controller, otherwise null,
				// and it is passed to the last-shot check.
				AbsItem hitItem = targetItem is AbsItemController<CombatantStateType> ? targetItem : null;
				int sourceAtk = sourceCombater.GetWithParams<int> ("ATK", hit);
				// A shot from the player's camp that GameCommander judges the last one starts the
				// finishing sequence. Pause is disabled, the player's behaviour tree stops and
				// dragging is locked.
				if (sourceItem.camp == ShooterCamp . SELF && GameCommander.Instance.IsLastShoot (sourceCombater, hitItem, sourceAtk)) {
					SingletonScript<ShooterUIManager>.Instance.Get ("STATE_PAUSE").IsAvailable = false;
        
					((AbsCombatantController)inputController).behaviorTree.StopBt ();
        
					inputController.CanDrag = false;
					// Carrier missions and low-level devices skip bullet time. Damage is
					// multiplied by 1000 so the hit is lethal, hit messages are sent, and the win
					// is posted one second later.
					if (playingSceneParam.missionInfo.type == MissionInfo.TYPE_CARRIER || !SysInfoManager.IsSysLevelHigh) {
						bulleted = true;
						IntOperator operatorr = new IntOperator ("CURRENT_HP", -sourceAtk * 1000, ValueType.Value, hit, true);
						operatorr.Operate (targetItem);
              
						targetItem.Handle (sourceItem, MessageType.Hitted, sourceItem, hit);
						targetItem.Handle (sourceItem, MessageType.Damaged, sourceItem, hit);
						SingletonScript<Handler>.Instance.HandleDelay ((message) => {
							if (playingSceneParam.missionInfo.type == MissionInfo.TYPE_PVP) {
								Post (GameEvent.GameEventType.GameOver, "STATE_PVP_WIN");
							} else {
								Post (GameEvent.GameEventType.GameOver, "STATE_WIN");
							}
						}, 1);
					} else {
						// Bullet time needs a player-controlled source holding a weapon; otherwise
						// nothing further happens here.
						if (sourceItem is IInputController && sourceCombater.weapon != null) {
							if (UnityEngine.Random.value > 0) {
								bulleted = true;
								BulletTime bulletTime = ResManager.InstantiateComponent<BulletTime> ("Prefabs/BulletTime");
								
								if (playingSceneParam.missionInfo.night_vision) {
									bulletTime.followCamera.GetComponent<NightVision> ().enabled = true;
								}
              
								AbsWeapon weapon = ((AbsCombatantController)sourceItem).weapon;
								// Runs bullet time with three callbacks. The start slows time to
								// 0.03 and then 0.01 at 0.3 s. The hit applies the 1000× damage
								// and restores time. The finish restores the cameras and FOV and
								// posts the win.
								bulletTime.Shoot (weapon, hit.point, (bt) => {
									SingletonScript<ShooterSoundManager>.Instance.PlayEffect ("fx_bullettime", false);
                    
									UnityEngine.Transform uiTrans = SingletonScript<UIToaster>.Instance.transform.Find ("Camera");
									if (uiTrans != null) {
										uiTrans.GetComponent<UnityEngine.Camera> ().enabled = false;
									}
                    
									GameObjectPool.Instance.FindComponent<UnityEngine.Camera> ("PlayerCamera").enabled = false;
									bt.followCamera.fieldOfView = SingletonScript<CameraAction>.Instance.currentAction.cameraFov;
									SingletonScript<ShooterGameTricker>.Instance.timeScale = 0.03f;
                    
									SingletonScript<Handler>.Instance.HandleDelay ((_) => {
										SingletonScript<ShooterSoundManager>.Instance.PlayEffect ("fx_bullettime1", false);
									}, 0.1f);
									
									SingletonScript<Handler>.Instance.HandleDelay ((_) => {
										SingletonScript<ShooterGameTricker>.Instance.timeScale = 0.01f;
									}, 0.3f);
								}, (bt) => {
									SingletonScript<ShooterGameTricker>.Instance.timeScale = 1f;
									IntOperator operatorr = new IntOperator ("CURRENT_HP", -sourceAtk * 1000, ValueType.Value, hit, true);
									operatorr.Operate (targetItem);
              
									targetItem.Handle (sourceItem, MessageType.Hitted, sourceItem, hit);
									targetItem.Handle (sourceItem, MessageType.Damaged, sourceItem, hit);
              
									((Component)bt).GetComponentInChildren<ParticleTimer> ().gameObject.SetActiveRecursively (false);
									SingletonScript<ShooterSoundManager>.Instance.StopEffect ("fx_bullettime1");
									((Component)bulletTime.bulletTrans).gameObject.SetActiveRecursively (false);
								}, (bt) => {
									SingletonScript<ShooterSoundManager>.Instance.StopEffect ("fx_bullettime");
									SingletonScript<ShooterSoundManager>.Instance.StopEffect ("fx_bullettime1");
									UnityEngine.Transform uiTrans = SingletonScript<UIToaster>.Instance.transform.Find ("Camera");
									if (uiTrans != null) {
										uiTrans.GetComponent<UnityEngine.Camera> ().enabled = true;
									}
									bulletTime.followCamera.enabled = false;
                
									SingletonScript<ShooterGameTricker>.Instance.sniperFov = SingletonScript<ShooterGameTricker>.Instance.aimFov;
									GameObjectPool.Instance.FindComponent<UnityEngine.Camera> ("PlayerCamera").enabled = true;
									if (playingSceneParam.missionInfo.type == MissionInfo.TYPE_PVP) {
										Post (GameEvent.GameEventType.GameOver, "STATE_PVP_WIN");
									} else {
										Post (GameEvent.GameEventType.GameOver, "STATE_WIN");
									}
								}, targetItem.name . Contains ("Bip") ? 2f : 0.5f);
							} else {
								// Slow-motion finish without the bullet-time prefab: lethal
								// damage, narrowed FOV and 0.1 time scale for 3 seconds, then the
								// win is posted.
								IntOperator operatorr = new IntOperator ("CURRENT_HP", -sourceAtk * 1000, ValueType.Value, hit, true);
								operatorr.Operate (targetItem);
                  
								targetItem.Handle (sourceItem, MessageType.Hitted, sourceItem, hit);
								targetItem.Handle (sourceItem, MessageType.Damaged, sourceItem, hit);
								GameObjectPool.Instance.FindComponent<BlurEffectWrapper> ("PlayerCamera").Enabled = false;
              
								SingletonScript<ShooterGameTricker>.Instance.aimFov = 10;
								SingletonScript<ShooterGameTricker>.Instance.strafeFov = 10;
								SingletonScript<ShooterGameTricker>.Instance.sniperFov = 5;
								SingletonScript<ShooterGameTricker>.Instance.timeScale = 0.1f;
                    
								SingletonScript<Handler>.Instance.HandleDelay ((_) => {
									SingletonScript<ShooterGameTricker>.Instance.timeScale = 1f;
									GameObjectPool.Instance.FindComponent<BlurEffectWrapper> ("PlayerCamera").Enabled = true;
									if (playingSceneParam.missionInfo.type == MissionInfo.TYPE_PVP) {
										Post (GameEvent.GameEventType.GameOver, "STATE_PVP_WIN");
									} else {
										Post (GameEvent.GameEventType.GameOver, "STATE_WIN");
									}
								}, 3);
							}
						}
					}
            
					// After a finishing shot the normal damage path is skipped.
					return;
				}
				// Normal hit: subtracts the source's attack from the target's current HP and
				// passes the IS_CRI value. An exception there is swallowed, and the hit and damage
				// messages are still sent.
				try {
					IntOperator oper = new IntOperator ("CURRENT_HP", -sourceAtk, ValueType.Value, hit, sourceItem.Get<bool>("IS_CRI"));
					
					oper.Operate (targetItem);
				} catch (Exception) {
				}
				targetItem.Handle (sourceItem, MessageType.Hitted, sourceItem, hit);
				targetItem.Handle (sourceItem, MessageType.Damaged, sourceItem, hit);
			}
		}
		
		GameCommander.Instance.Handle<int> (sourceItem.camp, sourceItem, MessageType.Warning);
	}
	
	/// <summary>
	/// Grenade blast: effect and sound at the grenade, then every item of another camp inside the
	/// radius gets Damaged followed by Explode. The player controller then always gets Explode,
	/// whatever its camp or distance.
	/// </summary>
	public void GrenadeExplode (GrenadeItem grenade) {
		SingletonScript<EffectsManager>.Instance.Effect (grenade.selfTransform.position, grenade.selfTransform.rotation, EffectsManager.EffectType.FX_Explosion_01, 4);
		SingletonScript<ShooterSoundManager>.Instance.PlayEffect ("fx_explode2", grenade.selfTransform.position);
		AbsShooterHit[] results = ShooterHitHelper.OverlapSphere (grenade . gameObject.transform.position, grenade.radius);
		
		for (int i = 0; i < results.Length; i++) {
			AbsItem item = results [i].gameObject.GetComponent<AbsItem> ();
			if (item != null && item.camp != grenade.camp) {
				item.Handle (grenade, MessageType.Damaged, grenade);
				item.Handle (grenade, MessageType.Explode, grenade);
			}
		}
		
		inputController.Handle (grenade, MessageType.Explode, grenade);
	}
	
	/// <summary>
	/// Same blast handling as GrenadeExplode, driven by the rocket's position, radius and camp.
	/// </summary>
	public void RpgExplode (RpgItem rpg) {
		SingletonScript<EffectsManager>.Instance.Effect (rpg.selfTransform.position, rpg.selfTransform.rotation, EffectsManager.EffectType.FX_Explosion_01, 4);
		SingletonScript<ShooterSoundManager>.Instance.PlayEffect ("fx_explode2", rpg.selfTransform.position);
		AbsShooterHit[] results = ShooterHitHelper.OverlapSphere (rpg . gameObject.transform.position, rpg.radius);
		
		for (int i = 0; i < results.Length; i++) {
			AbsItem item = results [i].gameObject.GetComponent<AbsItem> ();
			if (item != null && item.camp != rpg.camp) {
				item.Handle (rpg, MessageType.Damaged, rpg);
				item.Handle (rpg, MessageType.Explode, rpg);
			}
		}
		
		inputController.Handle (rpg, MessageType.Explode, rpg);
	}
	
	/// <summary>
	/// Builds a GameEvent from the type and messages and posts it to the event manager, which
	/// delivers it to OnGameEvent. Callers outside this class can end or pause the game this way.
	/// </summary>
	public static void Post (GameEvent.GameEventType gameEventType, params object[] messages) {
		GameEvent gameEvent = new GameEvent ();
		gameEvent.gameEventType = gameEventType;
		gameEvent.messages = messages;
		EventManager.Instance.Post<GameEvent> (gameEvent);
	}
}
