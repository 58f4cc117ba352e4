// The start: a stand-in for the Unity player of this game. It loads the first scene, runs the frame loop and turns typed lines into input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using Jalrinor.Cs;
using Jalrinor.Events;
using Jalrinor.Excel;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Player
{
    /// <summary>For each scene, the root objects and components it holds that no code creates; the rest is placeholders.</summary>
    public static void RegisterScenes()
    {
        Engine.SceneOrder.Clear();
        foreach (FieldInfo f in typeof(R.Scene).GetFields()) Engine.SceneOrder.Add((string)f.GetValue(null));
        Engine.Scenes[R.Scene.ShooterLoading] = () =>
        {
            new GameObject("SceneLoading").AddComponent<SceneLoading>().defaultLoading = R.Scene.ShooterMain;
            // UniRx's dispatcher, there from the first scene on, on the frame loop's thread: the downloads' workers post their reports to it
            new GameObject("MainThreadDispatcher").AddComponent<UniRx.MainThreadDispatcher>();
            // the UI manager, kept from the first scene on (a later copy goes), here in its loading state
            ShooterUIManager uiManager = Engine.SceneObject("_ShooterUIManager").AddComponent<ShooterUIManager>();
            uiManager.IsDontDestroy = uiManager.IsDestroyGameObject = true;
            Engine.SceneObject("UIStateChanger").AddComponent<UIStateChanger>().stateName = "STATE_LOADING";
        };
        Engine.Scenes[R.Scene.ShooterMain] = () =>
        {
            GameObject ui = Engine.SceneObject("_UI");
            ui.AddComponent<MainUIHandler>();
            // the ready panel's skills: the random roll and the three skills bought by three
            SkillAdapter skills = ui.AddComponent<SkillAdapter>();
            skills.randomSkill.buy.name = "ready_01_btn10";
            skills.skill1.buy.name = "ready_01_panelitem01";
            skills.skill2.buy.name = "ready_01_panelitem02";
            skills.skill3.buy.name = "ready_01_panelitem03";
            foreach (SkillAdapter.SkillView view in new[] { skills.randomSkill, skills.skill1, skills.skill2, skills.skill3 })
                Under(R.GameObject.ready_01panel, view.icon, view.name, view.count, view.priceIcon, view.price, view.buy, view.tips);
            Under(R.GameObject.ready_01panel, skills.randomSkillDescription);
            // the player's first weapon on the main menu and on the ready panel, its button opening the weapons
            foreach (string panel in new[] { R.GameObject.mainmenu_01panel, R.GameObject.ready_01panel })
            {
                WeaponAdapter weapon = ui.AddComponent<WeaponAdapter>();
                weapon.button.name = panel == R.GameObject.ready_01panel ? "ready_01_btn05" : "mainmenu_01_btn05";
                Under(panel, weapon.icon, weapon.typeIcon, weapon.weaponName, weapon.power, weapon.button);
            }
            // the shop's packages, chests and weapons: their lists read at the scene's start, their rows in their tabs' scroll views in the shop's panel
            ShopWeaponAdapter assaults = Engine.SceneObject("ShopAssualtAdapter").AddComponent<ShopWeaponAdapter>(), snipers = Engine.SceneObject("ShopSniperAdapter").AddComponent<ShopWeaponAdapter>();
            Under(R.GameObject.special_01panel, Under("special_01_scroll01", Engine.SceneObject("ShopAdapter").AddComponent<ShopAdapter>().template.transform).transform,
                Under("special_01_scroll02", Engine.SceneObject("ChestAdapter").AddComponent<ChestAdapter>().template.transform).transform,
                Under("special_01_scroll03", assaults.template.transform, assaults.uiTable).transform, Under("special_01_scroll04", snipers.template.transform, snipers.uiTable).transform);
            // the energy refill listens to the background timer from the start: one manager, kept across the scene's loads as _Handler is
            EnergyManager energyManager = Engine.SceneObject("_EnergyManager").AddComponent<EnergyManager>();
            energyManager.IsDontDestroy = energyManager.IsDestroyGameObject = true;
            // the energy count and its countdown on the panels that show them, under _UI where a full refill resets them
            foreach (string name in new[] { R.GameObject.EnergyAdapterMain, R.GameObject.EnergyAdapterReady, R.GameObject.EnergyAdapterLevel, R.GameObject.EnergyAdapterPvp,
                R.GameObject.EnergyAdapterShop, R.GameObject.EnergyAdapterSlyder, R.GameObject.EnergyAdapterWeapon })
                Engine.SceneObject(name).AddComponent<EnergyAdapter>().transform.parent = ui.transform;
            // the energy panel's buttons: a full refill and the extra slot
            EnergyBuyAdapter energy = Engine.SceneObject("EnergyBuyAdapter").AddComponent<EnergyBuyAdapter>();
            energy.fullEnergyBtn.name = "energy_01_btn11";
            energy.extraSlotBtn.name = "energy_01_btn12";
            Under(R.GameObject.energy_01panel, energy);
            // the weapons panel's attack part: its button under its panel, as MainUIHandler tells the parts apart; the part, the weapon's 3D view
            // and the screen's buttons (back, upgrade, option, delivery now, the whole weapon's view, next and last) in the weapon screen's panel
            Transform attack = Engine.SceneObject("weapon_01_panel51").transform;
            Engine.SceneObject("weapon_01_btn31").transform.parent = attack;
            Under(R.GameObject.weapon_01panel, attack);
            foreach (string name in new[] { R.GameObject.weapon_render, R.GameObject.weapon_01_btn01, R.GameObject.weapon_01_btn10, R.GameObject.weapon_01_btn10option,
                R.GameObject.weapon_01_btn11, R.GameObject.weapon_01_btn31current, R.GameObject.weapon_01_btn51, R.GameObject.weapon_01_btn52 })
                Under(R.GameObject.weapon_01panel, Engine.SceneObject(name).transform);
            // the main menu's mission button and the ready screen's start in their screens' panels
            Under(R.GameObject.mainmenu_01panel, Engine.SceneObject(R.GameObject.mainmenu_01_mission01).transform);
            Under(R.GameObject.ready_01panel, Engine.SceneObject(R.GameObject.ready_01_start01).transform);
            Engine.SceneObject("_UnityHandler").AddComponent<ShooterUnityHandler>();
            Engine.SceneObject("MainMenuTutorialManager").AddComponent<MainMenuTutorialManager>();
            Engine.SceneObject("mainmenu_01_money01").AddComponent<UIItemCountLabel>().itemId = ShooterData.ID_MONEY;
            Engine.SceneObject("mainmenu_01_gold01").AddComponent<UIItemCountLabel>().itemId = ShooterData.ID_GOLD;
            Under(R.GameObject.setting_01panel, Engine.SceneObject("Settings").AddComponent<SettingAdapter>());
            // the sound manager (kept across scenes) and the buttons' sounds
            Object.Instantiate(Resources.Load<GameObject>(R.Resources.Prefabs____ShooterSoundManager)).name = R.GameObject._ShooterSoundManager;
            Engine.SceneObject(R.GameObject.SoundUIHandler).AddComponent<SoundUIHandler>();
            Engine.SceneObject("MainUIStateChanger").AddComponent<MainUIStateChanger>();
            // the lists' rows in their panels, hidden with them (the missions' rows and download button with their chapter's list, its arrows, title and stars)
            MissionGroupAdapter groups = ui.AddComponent<MissionGroupAdapter>();
            MissionInfoAdapter missions = groups.missionInfoAdapter;
            Under("level_01panel", missions.transform, groups.startCountLabel, groups.next, groups.last, groups.chapter, groups.bg);
            // a chapter's pack panel holds its parts, shown and hidden with it: the button with its click, the progress with its label and bar
            foreach (Component part in new Component[] { missions.downloadIcon, missions.downloadTitle, missions.downloadDescription, missions.downloadSize,
                missions.downloadBtnGo.transform, missions.downloadProgressGo.transform })
                part.transform.parent = missions.downloadGo.transform;
            missions.downloadClick.transform.parent = missions.downloadBtnGo.transform;
            missions.downloadProgressLabel.transform.parent = missions.downloadProgress.transform.parent = missions.downloadProgressGo.transform;
            Under("dailyreward_01panel", ui.AddComponent<DailyRewardAdapter>().template.transform, Engine.SceneObject(R.GameObject.dailyreward_01_close01).transform);
            Under("dailychanllenge_01panel", ui.AddComponent<DailyChallengeAdapter>().template.transform);
            Under("achievenment_01panel", ui.AddComponent<AchievementAdapter>().template.transform);
            // the shop panel's one list and title, which the bucks and the golds both fill (their states show the same panel)
            BucksAdapter bucks = ui.AddComponent<BucksAdapter>();
            GoldsAdapter golds = ui.AddComponent<GoldsAdapter>();
            Object.Destroy(golds.template);
            Object.Destroy(golds.title.gameObject);
            golds.template = bucks.template;
            golds.views = bucks.views;
            golds.title = bucks.title;
            Under("shop_01panel", bucks.template.transform, bucks.title);
            CollectionAdapter collections = ui.AddComponent<CollectionAdapter>();
            Under("card_01panel", collections.template.transform, collections.uiTable);
            // the badges with their counts (hidden at none), each in its screen's panel, and the special sale's time on its button (hidden with no sale)
            Under(R.GameObject.mainmenu_01panel, Engine.SceneObject(R.GameObject.AchivementCount).AddComponent<AchievementCount>(),
                Engine.SceneObject(R.GameObject.DailyChallengeCount).AddComponent<DailyChallengeCount>(), Engine.SceneObject(R.GameObject.CollectionCount).AddComponent<CollectionCount>(),
                Engine.SceneObject(R.GameObject.DailyBonusCount).AddComponent<DailyRewardCount>(), Engine.SceneObject(R.GameObject.LotteryCount).AddComponent<LotteryCount>());
            Under(R.GameObject.ready_01panel, Engine.SceneObject(R.GameObject.AchivementCountReady).AddComponent<AchievementCount>(),
                Engine.SceneObject(R.GameObject.DailyChallengeCountReady).AddComponent<DailyChallengeCount>(), Engine.SceneObject(R.GameObject.CollectionCountReady).AddComponent<CollectionCount>());
            SpecialSaleTime sale = Engine.SceneObject(R.GameObject.SpecialSaleTime).AddComponent<SpecialSaleTime>();
            sale.us.name = R.GameObject.mainmenu_01_special_01;
            sale.ul.name = R.GameObject.mainmenu_01_special_txt01;
            // the button on the main menu, hidden with it: MainState shows the panel, then the button as the sale is
            Under(R.GameObject.mainmenu_01panel, sale.us, sale.ul);
            // the dialogs and the rename labels in their panels, closed till their states open them: a name's keyboard is read while
            // its dialog is open, and a closed dialog's buttons take no touch
            string[] dialogs = { R.GameObject.pvp_name_pvpname01, R.GameObject.NameInputDialog, R.GameObject.pvp_name_pvpname01, R.GameObject.pvp_name_txt104,
                R.GameObject.pvp_name_pvpname02, R.GameObject.NameCostDialog, R.GameObject.pvp_name_pvpname02, R.GameObject.pvp_name_txt105,
                "tips_dialogpanel", "TipsDialog", "reward_dialogpanel", "RewardDialog", "needupgrade_dialogpanel", "NeedUpgradeDialog",
                "skilltips_dialogpanel", "SkillTipsDialog", "unlock_dialogpanel", "UnlockDialog", "loseguide_dialogpanel", "LoseGuideDialog",
                "loseguide1_dialogpanel", "LoseGuide1Dialog", "choice_dialogpanel", "ChoiceDialog", "hard_dialogpanel", "HardDialog",
                "chestopen1_dialogpanel", "ChestOpen1TipsDialog", "chestopen5_dialogpanel", "ChestOpen5TipsDialog",
                "pvpreward3_dialogpanel", "PvpRewardedTipsDialog", "pvpreward3_dialogpanel", "PvpRewardedAdapter",
                "specialsale_01panel", "SpecialSaleAdapter", "try_01panel", "TryAdapter" };
            for (int i = 0; i < dialogs.Length; i += 2) Under(dialogs[i], Engine.SceneObject(dialogs[i + 1]).transform);
            SlyderAdapter slyder = Engine.SceneObject("UISlyder").AddComponent<SlyderAdapter>();
            slyder.gameObject.AddComponent<UISlyder>();
            for (int i = 0; i < 12; i++)
            {
                GameObject view = Engine.SceneObject(i < 4 ? "slyder_collection" + i : "slyder_reward" + i);
                view.transform.parent = slyder.transform;
                if (i < 4) slyder.collectionRollViews.Add(new SlyderAdapter.CollectionRollView { icon = view.AddComponent<UISprite>(), label = view.AddComponent<UILabel>() });
                else slyder.rewardViews.Add(new SlyderAdapter.RewardView { icon = view.AddComponent<UISprite>(), label = view.AddComponent<UILabel>() });
            }
            Under(R.GameObject.slyder_01panel, slyder);
            // the free roll's refill listens to the background timer from the start, its screen closed or not
            Engine.SceneObject("_FreeRollManager").AddComponent<FreeRollManager>();
            Handler handler = Engine.SceneObject("_Handler").AddComponent<Handler>();
            handler.IsDontDestroy = handler.IsDestroyGameObject = true;
            // the PvP lists take the server's answers from the start (the login's comes before its screen), their rows in their screens' panels
            Engine.SceneObject(R.GameObject.PvpPlayerAdapter).AddComponent<PvpPlayerAdapter>();
            Under("pvppanel", Engine.SceneObject(R.GameObject.PvpEnemiesAdapter).AddComponent<PvpEnemiesAdapter>().template.transform);
            Under(R.GameObject.pvpshop_01panel, Engine.SceneObject(R.GameObject.PvpShopAdapter).AddComponent<PvpShopAdapter>().template.transform);
            PvpRewardAdapter prizes = Engine.SceneObject(R.GameObject.PvpRewardAdapter).AddComponent<PvpRewardAdapter>();
            Under(R.GameObject.weeklyprize_01panel, prizes.template.transform, prizes.uiTable, prizes.timeLeft);
        };
        Engine.Scenes[R.Scene.ShooterLoadingMission] = () =>
        {
            Engine.SceneObject("SceneLoading").AddComponent<SceneLoading>();
            Engine.SceneObject("UIStateChanger").AddComponent<UIStateChanger>().stateName = "STATE_LOADING_MISSION";
        };
        // Each terrain scene holds a LoadPlaying naming the prefabs of its missions' MissionInfo.
        foreach (FieldInfo f in typeof(R.Scene).GetFields())
        {
            if (!f.Name.StartsWith("Terrain_")) continue;
            Engine.Scenes[(string)f.GetValue(null)] = () =>
            {
                MissionInfo m = ShooterSceneParam.GetSceneParam<PlayingSceneParam>("ShooterPlaying").missionInfo;
                LoadPlaying loadPlaying = Engine.SceneObject("LoadPlaying").AddComponent<LoadPlaying>();
                loadPlaying.sceneStatic = m.mission_static;
                loadPlaying.sceneDynamic = m.mission_dynamic;
                loadPlaying.sceneBlindage = m.mission_blindage;
                loadPlaying.sceneTerrain = m.mission_terrain;
                loadPlaying.packageName = m.pkg_name;
                // the player's first cover, where the player starts
                PlayerBlindageGroup group = Engine.SceneObject("_PlayerBlindageGroup").AddComponent<PlayerBlindageGroup>();
                group.defaultBlindage = group.playerStart.gameObject.AddComponent<BaseBlindage>();
                // the first missions' in-game tutorials
                Engine.SceneObject(R.GameObject.PlayingTutorialManager).AddComponent<PlayingTutorialManager>();
                // the fire button is the game's button (its copy the tutorial shows presses as it does)
                Engine.SceneObject("war_01_fire_01").AddComponent<NGUIClick>();
                // the camera's turn ranges there, and the covers on its left and right the player runs to
                group.defaultBlindage.blindageInfo = new AbsBlindage.BlindageInfo { idleEulerXRange = new Vector2(-20f, 20f), idleEulerYRange = new Vector2(-40f, 40f),
                    aimEulerXRange = new Vector2(-20f, 20f), aimEulerYRange = new Vector2(-40f, 40f), sniperEulerXRange = new Vector2(-20f, 20f), sniperEulerYRange = new Vector2(-40f, 40f) };
                for (int side = -1; side <= 1; side += 2)
                {
                    BaseBlindage cover = Engine.SceneObject(side < 0 ? "playerBlindage1" : "playerBlindage3").AddComponent<BaseBlindage>();
                    cover.transform.position = new Vector3(3f * side, 0f, 0f);
                    cover.blindageInfo = group.defaultBlindage.blindageInfo;
                    if (side < 0) { group.defaultBlindage.lastBlindage = cover; cover.nextBlindage = group.defaultBlindage; }
                    else { group.defaultBlindage.nextBlindage = cover; cover.lastBlindage = group.defaultBlindage; }
                }
                // the screen area that turns the aim when dragged
                Engine.SceneObject("player_drag").AddComponent<PlayerDrag>();
                // its spawn points on a line 20 m ahead of the player, 4 m apart: Point_01 straight ahead, then left and right in turn; each a cover the enemy takes there
                HashSet<string> points = new HashSet<string>();
                foreach (AIInfo ai in ShooterData.Instance.GetMissionAIInfos(m.ID))
                {
                    if (!points.Add(ai.spawn_id)) continue;
                    MissionPoint point = new GameObject(ai.spawn_id).AddComponent<MissionPoint>();
                    point.tag = ai.spawn_id;
                    int n = int.Parse(ai.spawn_id.Substring(ai.spawn_id.LastIndexOf('_') + 1)) - 1;
                    point.transform.position = new Vector3(4f * ((n + 1) / 2) * (n % 2 == 1 ? -1 : 1), 0f, 20f);
                    Cover(point.gameObject);
                }
                // the terrain's ground under the feet and its far wall: the aim always lands somewhere, as the code that reads its point takes it
                BoxCollider ground = Engine.SceneObject("terrainGround").AddComponent<BoxCollider>(), wall = Engine.SceneObject("terrainWall").AddComponent<BoxCollider>();
                ground.center = new Vector3(0f, -1.5f, 20f);
                ground.size = new Vector3(200f, 1f, 200f);
                wall.center = new Vector3(0f, 30f, 60.5f);
                wall.size = new Vector3(200f, 62f, 1f);
                // how far a drag turns the aim (the tuning the scene's tricker holds; the settings' sensitivity scales it)
                ShooterGameTricker tricker = Engine.SceneObject("_ShooterGameTricker").AddComponent<ShooterGameTricker>();
                tricker.idleRotateScale = tricker.aimRotateScale = 12f;
                tricker.sniperRotateScale = 4f;
                // the shield button the carrier mission enables: its collider is under the UI root, away from the terrain's line of fire
                Engine.SceneObject("war_01_shield_01").transform.position = new Vector3(0f, 1000f, 0f);
                // the boss-coming warning, hidden until a task shows it
                Engine.SceneObject("warningpanel").AddComponent<UIPanel>().enabled = false;
                // the boss's covers, among which it moves, beside the spawn points
                BossBlindageGroup boss = Engine.SceneObject("_BossBlindageGroup").AddComponent<BossBlindageGroup>();
                for (int i = 0; i < 2; i++)
                {
                    GameObject cover = new GameObject("BossBlindage" + i);
                    cover.transform.parent = boss.transform;
                    cover.transform.position = new Vector3(0f, 0f, 20f);
                    Cover(cover);
                }
                // the fourth desert holds a teammate
                if (f.Name == nameof(R.Scene.Terrain_Desert_2Desert_4)) Teammate();
            };
        }
        // The soldiers' skinned-mesh hit colliders are art that isn't here: shots hit their box colliders.
        Engine.NotInScenes.Add(typeof(SmcHandler));
        // What prefabs hold that no code creates.
        GameObject global = Resources.Load<GameObject>("Prefabs/_Global");
        global.AddComponent<PlayingUIHandler>();
        global.AddComponent<UIStateChanger>().stateName = "STATE_PLAYING";
        // the buttons' sounds in the playing scene's UI too (SoundUIHandler leaves out the playing buttons)
        global.transform.Find(R.GameObject.SoundUIHandler).gameObject.AddComponent<SoundUIHandler>();
        // the sound manager: a source for each clip, named as its clip; a second copy goes whole
        GameObject sounds = Resources.Load<GameObject>(R.Resources.Prefabs____ShooterSoundManager);
        ShooterSoundManager soundManager = sounds.AddComponent<ShooterSoundManager>();
        soundManager.IsDontDestroy = true;
        soundManager.IsDestroyGameObject = true;
        foreach (FieldInfo f in typeof(R.Sound).GetFields()) soundManager.audioSources.Add(sounds.transform.Find((string)f.GetValue(null)).gameObject.AddComponent<AudioSource>());
        // the oil drum, standing a step in front of its spawn point's cover
        GameObject drum = Resources.Load<GameObject>("Prefabs/Items/oildrum_01");
        drum.AddComponent<OilDrumController>();
        BoxCollider drumBox = drum.AddComponent<BoxCollider>();
        drumBox.center = new Vector3(0f, 0f, -1.5f);
        drumBox.size = new Vector3(1f, 1.2f, 1f);
        // the soldiers, the TNT bomber, the boss, the hostage, the carrier and the UAV that missions' CharacterInfo.path names, shot at on their box colliders
        foreach (string path in new[] { "Prefabs/Enemies/enemy_01", "Prefabs/Enemies/enemy_02", "Prefabs/Enemies/enemy_03", "Prefabs/Enemies/enemy_04", "Prefabs/Enemies/enemy_tnt", "Prefabs/Enemies/enemy_pvp",
            "Prefabs/Enemies/boss_01", "Prefabs/Enemies/hostage_01", "Prefabs/Carriers/carrier_01", "Prefabs/Carriers/uav_01" })
        {
            GameObject enemy = Resources.Load<GameObject>(path);
            enemy.AddComponent<AISoldierBehaviorTree>();
            enemy.AddComponent<BoxCollider>().size = new Vector3(1f, 2f, 1f);
            enemy.layer = LayerMask.NameToLayer("Enermy");
            if (path.Contains("Carriers"))
            {
                AICarrierController carrier = path.Contains("uav") ? enemy.AddComponent<AIUavController>() : enemy.AddComponent<AICarrierController>();
                carrier.weapon = enemy.AddComponent<AbsGun>();
                carrier.weapon.weaponInfo = Gun(1);
                carrier.weapon.firePosition.parent = carrier.weaponTrans;
                enemy.GetComponent<BoxCollider>().size = path.Contains("uav") ? new Vector3(0.5f, 0.5f, 0.5f) : new Vector3(3f, 2f, 6f);
                continue;
            }
            AISoldierController ai = path.Contains("boss") ? enemy.AddComponent<BossSoldierController>() : path.Contains("hostage") ? enemy.AddComponent<AIHostageController>() : enemy.AddComponent<AISoldierController>();
            // the bone that DummyLookAt turns holds the hands, so the weapon points where the soldier aims
            ai.leftInfo.handTrans.parent = ai.dummyLookAt.parentTrans;
            ai.rightInfo.handTrans.parent = ai.dummyLookAt.parentTrans;
            // the body's box reaches up to the neck; the neck and head bones carry boxes of their own that hand a hit on to the soldier (a head hit counts as one)
            enemy.GetComponent<BoxCollider>().center = new Vector3(0f, -0.325f, 0f);
            enemy.GetComponent<BoxCollider>().size = new Vector3(1f, 1.35f, 1f);
            Transform neck = enemy.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck");
            neck.localPosition = new Vector3(0f, 0.5f, 0f);
            neck.Find("Bip001 Head").localPosition = new Vector3(0f, 0.3f, 0f);
            foreach (Transform bone in new[] { neck, neck.Find("Bip001 Head") })
            {
                bone.gameObject.layer = enemy.layer;
                bone.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
                bone.gameObject.AddComponent<WrapperCombatantController>().item = ai;
            }
        }
        // the carrier mission's player: the gatling on the carrier, which turns with its camera (the strafe action turns it, and the camera with it, on the carrier)
        Transform carrierWithCamera = Resources.Load<GameObject>("Prefabs/CarrierMission/PlayerWithCamera").transform;
        GameObject gunner = carrierWithCamera.Find("_PlayerCarrier/player").gameObject;
        gunner.AddComponent<InputBehaviorTree>();
        InputCarrierController gatling = gunner.AddComponent<InputCarrierController>();
        gatling.weapon = gunner.AddComponent<AbsGun>();
        gatling.weapon.weaponInfo = Gun(10);
        gunner.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 2f);
        gunner.layer = LayerMask.NameToLayer("Player");
        Camera camera;
        StrafeAction strafe = CameraActions(carrierWithCamera, out camera).GetComponent<StrafeAction>();
        strafe.theTransform = camera.transform;
        strafe.ikRefrenceTrans = gunner.transform.parent;
        strafe.ikParentTrans = gunner.transform;
        strafe.ikChildTrans = strafe.ftTargetTransform = gunner.transform.Find("camera");
        Transform playerWithCamera = Resources.Load<GameObject>("Prefabs/NormalMission/PlayerWithCamera").transform;
        GameObject player = playerWithCamera.Find("player").gameObject;
        player.AddComponent<InputBehaviorTree>();
        InputSoldierController soldier = player.AddComponent<InputSoldierController>();
        soldier.weaponIndex = 0; // the first weapon in hand at the start
        player.AddComponent<BoxCollider>().size = new Vector3(1f, 2f, 1f);
        player.layer = LayerMask.NameToLayer("Player");
        // on foot the camera stands behind the player when idle and at the player when scoped, and goes with the spine's camera bone, which aiming turns
        Transform spine = player.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1");
        soldier.leftInfo.cameraTrans = soldier.rightInfo.cameraTrans = spine.Find("camera");
        GameObject actions = CameraActions(playerWithCamera, out camera);
        foreach (IdleAction around in new[] { actions.GetComponent<IdleAction>(), actions.GetComponent<SniperAction>() })
        {
            around.theTransform = camera.transform;
            around.leverTransform = around.targetTransform = around.refrenceTrans = player.transform;
            around.followTime = 0.2f;
        }
        AimAction aim = actions.GetComponent<AimAction>();
        aim.theTransform = camera.transform;
        aim.ikRefrenceTrans = player.transform;
        aim.ikParentTrans = spine;
        // its working objects and spheres on the IK and look-at layers are made at its start
        aim.ikTempChildTrans = aim.ikTempParentTrans = aim.ikTempTargetTrans = aim.dlaTempChildTrans = aim.dlaTempParentTrans = aim.dlaTempTargetTrans = null;
        GameObject game = Resources.Load<GameObject>("Prefabs/Game");
        game.AddComponent<GameManager>();
        GameObject commanders = game.transform.Find("_GameCommander").gameObject;
        GameCommander commander = commanders.AddComponent<GameCommander>();
        commander.campCommanders.Add(commanders.AddComponent<PlayerCampCommader>());
        commander.campCommanders.Add(commanders.AddComponent<AICampCommander>());
        Resources.Load<GameObject>("Prefabs/Skill/WP_RPG_01").AddComponent<Rpg>().weaponInfo = new WeaponInfo();
        // the bullet time's particles, put out when the bullet hits
        Resources.Load<GameObject>("Prefabs/BulletTime").transform.Find("particle").gameObject.AddComponent<ParticleTimer>();
    }

    /// <summary>A player prefab's camera actions on its _CameraAction, all resting until one is entered to move its Camera/PlayerCamera.</summary>
    static GameObject CameraActions(Transform prefab, out Camera camera)
    {
        camera = prefab.Find("Camera/PlayerCamera").gameObject.AddComponent<Camera>();
        camera.tag = "MainCamera";
        GameObject actions = prefab.Find("_CameraAction").gameObject;
        actions.AddComponent<CameraAction>();
        foreach (AbsCameraAction action in new AbsCameraAction[] { actions.AddComponent<IdleAction>(), actions.AddComponent<MovingAction>(), actions.AddComponent<SniperAction>(),
            actions.AddComponent<AimAction>(), actions.AddComponent<StrafeAction>() })
        {
            action.targetCamera = camera;
            action.enabled = false;
        }
        return actions;
    }

    /// <summary>A cover at the object's place, where its shirker stands.</summary>
    static BaseBlindage Cover(GameObject go)
    {
        BaseBlindage cover = go.AddComponent<BaseBlindage>();
        cover.shirkerPosition = go.transform;
        cover.blindageInfo = new AbsBlindage.BlindageInfo();
        return cover;
    }

    /// <summary>A teammate, his gun in the hand his aiming bone turns, and his cover left of the player's. He joins when LoadPlaying
    /// has staged the mission: his Start takes the game's commanders, which come with it.</summary>
    static void Teammate()
    {
        TeammateBlindageGroup group = Engine.SceneObject(R.GameObject._TeammateBlindageGroup).AddComponent<TeammateBlindageGroup>();
        group.defaultBlindage = Cover(Engine.SceneObject(R.GameObject.teammateBlindage1));
        group.defaultBlindage.transform.parent = group.transform;
        group.defaultBlindage.transform.position = new Vector3(-7f, 0f, 0f);
        GameObject mate = Engine.SceneObject("teammate");
        mate.SetActive(false);
        mate.transform.position = new Vector3(-7f, 0f, -4f);
        mate.layer = LayerMask.NameToLayer("Teammate");
        mate.AddComponent<BoxCollider>().size = new Vector3(1f, 2f, 1f);
        // his aim turns him and the bone that holds his hands, resting until he aims
        mate.AddComponent<LookAt>().enabled = false;
        DummyLookAt hands = mate.AddComponent<DummyLookAt>();
        hands.enabled = false;
        mate.AddComponent<TeammateBehaviorTree>();
        TeammateSoldierController teammate = mate.AddComponent<TeammateSoldierController>();
        teammate.characterInfo.rage = 0.5f;
        teammate.leftInfo.handTrans.parent = teammate.rightInfo.handTrans.parent = hands.parentTrans;
        hands.childTrans = teammate.leftInfo.handTrans;
        teammate.weapon = teammate.leftInfo.handTrans.Find("gun").gameObject.AddComponent<AbsGun>();
        teammate.weapon.SetWeaponInfo(ShooterData.Instance.GetWeaponInfo("WeaponInfo_01").DeepClone<WeaponInfo>());
        Action<LoadPlaying> join = null;
        join = staged => { EventManager.Instance.Unregister(join); mate.SetActive(true); };
        EventManager.Instance.Register(join);
    }

    /// <summary>A vehicle gun's stats, as its prefab holds them: shots a second from a belt of 300 (the player's gatling 10, an enemy vehicle's gun 1).</summary>
    static WeaponInfo Gun(int spe)
    {
        return new WeaponInfo { type = WeaponInfo.TYPE_MACHINEGUN, spe = spe, cart = 300, dmgList = new[] { 40 }, dmgExtraList = new[] { 0 }, criList = new[] { 5f }, rldList = new[] { 2f }, accList = new[] { 80 } };
    }

    public static int Main(string[] args)
    {
        // The PvP server stand-in on this machine, unless SHOOTER_SERVER names a server already.
        if (Environment.GetEnvironmentVariable("SHOOTER_SERVER") == null) Environment.SetEnvironmentVariable("SHOOTER_SERVER", "127.0.0.1:" + ShooterServer.Start(0).Port);
        RegisterScenes();
        // a 1280x720 device: high tier, so the extra mission packs are offered for download
        Screen.width = 1280;
        Screen.height = 720;
        Application.LoadLevel(R.Scene.ShooterLoading);
        Engine.Frame();
        string line;
        while (!Engine.QuitRequested && (line = Console.In.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.Out.WriteLine("> " + line);
            try { Run(line); }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
            {
                Console.Out.WriteLine("? " + e.Message + " (commands: click NAME, press NAME, release NAME, drag NAME DX DY, key NAME, type TEXT, frames N, wait SECONDS, dump, quit)");
            }
        }
        Console.Out.Flush();
        return 0;
    }

    public static void Run(string line)
    {
        int space = line.IndexOf(' ');
        string command = space < 0 ? line : line.Substring(0, space);
        string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
        switch (command)
        {
            case "frames": Engine.Frames(int.Parse(rest)); break;
            case "wait": Engine.Frames(Mathf.CeilToInt(float.Parse(rest, CultureInfo.InvariantCulture) / Engine.Step)); break;
            case "click": Notify(rest, "OnClick", null); break;
            case "press": Notify(rest, "OnPress", true); break;
            case "release": Notify(rest, "OnPress", false); break;
            case "drag":
                string[] p = rest.Split(' ');
                Notify(p[0], "OnDrag", new Vector2(float.Parse(p[1], CultureInfo.InvariantCulture), float.Parse(p[2], CultureInfo.InvariantCulture)));
                break;
            case "key":
                Engine.QueueKey((KeyCode)Enum.Parse(typeof(KeyCode), rest));
                Engine.Frames(2);
                break;
            case "type":
                if (TouchScreenKeyboard.visible == null) Console.Out.WriteLine("? no keyboard is open");
                else TouchScreenKeyboard.visible.text = rest;
                Engine.Frame();
                break;
            case "dump": Dump(); break;
            case "quit": Engine.QuitRequested = true; break;
            default: throw new FormatException("unknown command '" + command + "'");
        }
    }

    /// <summary>What NGUI's UICamera does when the player touches the widget of that name: only a shown one takes the touch,
    /// and NAME#N is the Nth shown object of that name (a row of a list), as dump numbers them.</summary>
    static void Notify(string name, string message, object value)
    {
        int row = 1;
        int hash = name.LastIndexOf('#');
        if (hash >= 0)
        {
            row = int.Parse(name.Substring(hash + 1), CultureInfo.InvariantCulture);
            name = name.Substring(0, hash);
        }
        GameObject go = null;
        GameObject hidden = null;
        int shown = 0;
        foreach (Object o in Resources.FindObjectsOfTypeAll(typeof(GameObject)))
        {
            GameObject g = (GameObject)o;
            if (!Named(g.transform, name)) continue;
            if (Shown(g)) { if (++shown == row) { go = g; break; } }
            else if (hidden == null || !hidden.activeInHierarchy) hidden = g;
        }
        if (go == null && (shown > 0 || hidden != null))
        {
            Console.Out.WriteLine("? " + name + (shown > 0 ? ": " + shown + " shown, no #" + row : hidden.activeInHierarchy ? " is not shown" : " is not active"));
            return;
        }
        if (go == null) go = GameObject.Find(name);
        if (message != "OnDrag" && Engine.IsPlaceholder(go) && !Engine.HasReceiver(go, message)) go.AddComponent<NGUIClick>();
        UICamera.Notify(go, message, value);
        Engine.Frame();
    }

    /// <summary>Whether the user sees the object, as NGUI draws and touches it: active, its widgets enabled, and no disabled panel over it.</summary>
    static bool Shown(GameObject go)
    {
        if (!go.activeInHierarchy) return false;
        foreach (UIWidget widget in go.GetComponents<UIWidget>()) if (!widget.enabled) return false;
        for (Transform t = go.transform; t != null; t = t.parent)
            foreach (UIPanel panel in t.GetComponents<UIPanel>()) if (!panel.enabled) return false;
        return true;
    }

    /// <summary>The scene's object of that name, else a new panel, closed till its state opens it; the objects go under it, as the screen it
    /// shows holds them (a closed screen's content takes no touch).</summary>
    static GameObject Under(string name, params Component[] contents)
    {
        GameObject panel = null;
        foreach (Object o in Resources.FindObjectsOfTypeAll(typeof(GameObject))) if (o.name == name) { panel = (GameObject)o; break; }
        if (panel == null) (panel = Engine.SceneObject(name)).SetActive(false);
        foreach (Component c in contents) c.transform.parent = panel.transform;
        return panel;
    }

    /// <summary>The object's name, or with slashes the ends of its path (parent/child), as GameObject.Find takes them.</summary>
    static bool Named(Transform t, string name)
    {
        string[] parts = name.Split('/');
        for (int i = parts.Length - 1; i >= 0; i--, t = t.parent)
        {
            if (t == null || t.name != parts[i]) return false;
        }
        return true;
    }

    /// <summary>The active objects: a hidden one is marked and shows no text; a name shown more than once is numbered as NAME#N takes it.</summary>
    static void Dump()
    {
        Object[] all = Object.FindObjectsOfType(typeof(GameObject));
        HashSet<Object> visible = new HashSet<Object>();
        Dictionary<string, int> shown = new Dictionary<string, int>();
        foreach (Object o in all) if (Shown((GameObject)o) && visible.Add(o)) shown[o.name] = shown.ContainsKey(o.name) ? shown[o.name] + 1 : 1;
        Dictionary<string, int> numbered = new Dictionary<string, int>();
        StringBuilder b = new StringBuilder();
        foreach (Object o in all)
        {
            GameObject go = (GameObject)o;
            int depth = 0;
            for (Transform t = go.transform.parent; t != null; t = t.parent) depth++;
            b.Append(' ', depth * 2).Append(go.name);
            if (!visible.Contains(go))
            {
                b.Append("  (hidden)\n");
                continue;
            }
            if (shown[go.name] > 1)
            {
                numbered[go.name] = numbered.ContainsKey(go.name) ? numbered[go.name] + 1 : 1;
                b.Append('#').Append(numbered[go.name]);
            }
            foreach (UILabel label in go.GetComponents<UILabel>()) b.Append("  \"").Append(label.text).Append('"');
            foreach (UISprite sprite in go.GetComponents<UISprite>()) b.Append("  [").Append(sprite.spriteName).Append(']');
            foreach (AudioSource source in go.GetComponents<AudioSource>()) if (source.isPlaying) b.Append("  (playing)");
            b.Append('\n');
        }
        Console.Out.Write(b.ToString());
    }
}
