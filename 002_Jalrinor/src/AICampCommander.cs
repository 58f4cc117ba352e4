/*
 * Spawns and tracks the enemy side of a mission. At startup a coroutine reads the mission's AI
 * entries and builds one object pool for each distinct prefab path. It then computes each entry's
 * generation data and subscribes Spawn as that entry's generation callback. Spawn runs SpawnC,
 * which keeps spawns at least 0.1 s apart and calls NewCombatant to take a pooled object, place it
 * at its mission point and configure it by controller type before it is registered. Death events
 * add rewards and bump kill counters. Once every required entry has been generated and no
 * non-hostage combatant is left, a win is posted after a short delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.Excel;
using Jalrinor.Scenes;
using Jalrinor.Shooter.Messages;
using CharacterInfo = Jalrinor.Excel.CharacterInfo;

public class AICampCommander : CampCommander
{
    public const int groupCount = 100;
    public const int characCount = 100;
    /// <summary>
    /// Object pools keyed by prefab path, filled in WarmUpC. NewCombatant looks up the pool by the
    /// entry's characterInfo.path, so a path needs a pool here before its entries can spawn.
    /// </summary>
    public Dictionary<string, GameObjectRecycle> gorDict;
    public List<AIInfo> aiInfos;
    /// <summary>
    /// Counts SpawnC runs with a non-null entry, raised before the combatant is actually created.
    /// </summary>
    public int spawned = 0;
    /// <summary>
    /// Cleared by Disable; while false, Spawn ignores generation callbacks.
    /// </summary>
    private bool isEnabled = true;
    /// <summary>
    /// Time.time of the last spawn that SpawnC let through, used to keep spawns 0.1 s apart.
    /// </summary>
    private float spawnTime;

    /// <summary>
    /// True when every AI entry that must appear has been generated. Entries tagged Hostage are
    /// skipped, as are carrier_gen entries that have not spawned yet. Any other ungenerated entry
    /// makes it false, and an empty list gives true.
    /// </summary>
    public override bool Done
    {
        get
        {
            bool done = true;
            for (int i = 0; i < aiInfos.Count; i++)
            {
                AIInfo aiInfo = aiInfos[i];
                if (!aiInfo.generated && aiInfo.gen_condition.Contains("carrier_gen"))
                {
                    continue;
                }
                if (aiInfo.tag.Contains("Hostage"))
                {
                    continue;
                }
                if (!aiInfo.generated)
                {
                    return false;
                }
            }

            return done;
        }
    }

    public override void Awake()
    {
        base.Awake();
        camp = Camp.Camp1;
    }

    void Start()
    {
        WarmUp();
    }

    /// <summary>
    /// Stops each entry listening for generation, undoing the StartListeningGen(Spawn) calls made
    /// in WarmUpC.
    /// </summary>
    void OnDestroy()
    {
        if (aiInfos != null)
        {
            for (int i = 0; i < aiInfos.Count; i++)
            {
                AIInfo aiInfo = aiInfos[i];
                aiInfo.StopListeningGen();
            }
        }
    }

    private void WarmUp()
    {
        StartCoroutine(WarmUpC());
    }

    private IEnumerator WarmUpC()
    {
        // A set, so entries that share a prefab share one pool.
        HashSet<string> pathSet = new HashSet<string>();
        aiInfos = ShooterData.Instance.GetMissionAIInfos();
        if (aiInfos != null)
        {
            gorDict = new Dictionary<string, GameObjectRecycle>();
            for (int i = 0; i < aiInfos.Count; i++)
            {
                AIInfo aiInfo = aiInfos[i];
                pathSet.Add(aiInfo.characterInfo.path);
            }

            foreach (string path in pathSet)
            {
                // Entries with a null or empty path get no pool.
                if (string.IsNullOrEmpty(path))
                {
                    continue;
                }

                // The pool object is named after the last path segment plus _recycle, for example
                // a/b/enemy_01 gives enemy_01_recycle, and it is parented under this commander.
                GameObjectRecycle gor = new GameObject(path.Substring(path.LastIndexOf("/") + 1) + "_recycle")
                {
                    transform = { parent = transform }
                }.AddComponent<GameObjectRecycle>();
                gor.origGo = Jalrinor.Res.ResManager.Instantiate<GameObject>(path);
                // If the prefab fails to load, no gorDict entry is added for that path.
                if (gor.origGo != null)
                {
                    // Pool size depends on the path: 12 for enemy or boss prefabs and 1 for
                    // carrier prefabs. Other paths keep the pool's own default max.
                    if (path.Contains("enemy") || path.Contains("boss"))
                    {
                        gor.max = 12;
                    }
                    else if (path.Contains("carrier"))
                    {
                        gor.max = 1;
                    }

                    gor.WarmUp();
                    // The loaded source instance is deactivated after warm-up so it stays hidden.
                    gor.origGo.SetActiveRecursively(false);

                    gorDict.Add(path, gor);
                    // Waits four frames after each pool so loading is spread over frames.
                    yield return null;
                    yield return null;
                    yield return null;
                    yield return null;
                }
            }

            yield return null;
            yield return null;
            yield return null;
            yield return null;
            // The first pass runs CalcGen on every entry, and only the second pass attaches Spawn.
            // This way every entry has computed its generation data before any listener exists.
            for (int i = 0; i < aiInfos.Count; i++)
            {
                AIInfo aiInfo = aiInfos[i];
                if (aiInfo != null)
                {
                    aiInfo.StopListeningGen();
                    aiInfo.CalcGen();
                }
            }

            for (int i = 0; i < aiInfos.Count; i++)
            {
                AIInfo aiInfo = aiInfos[i];
                if (aiInfo != null)
                {
                    aiInfo.StartListeningGen(Spawn);
                }
            }
        }
    }

    /// <summary>
    /// 敌人删除
    /// </summary>
    /// <param name="combatant"></param>
    override public void RemoveCombatant(AbsCombatantController combatant)
    {
        base.RemoveCombatant(combatant);
        // Kill counters are bumped for every IAIInfo combatant passed here, whether it died or
        // disappeared, and whether or not the base removed it (hostages stay listed).
        if (combatant is IAIInfo)
        {
            AIInfo aiInfo = ((IAIInfo)combatant).Info;
            // group_id passes through StringUtils.FloatStrToIntStr before it forms the key
            // group_<id>_killed.
            string key = "group_" + StringUtils.FloatStrToIntStr(aiInfo.group_id) + "_killed";

            // SetKv applies the delegate to the stored count, so each call adds one.
            Singleton<GameContext>.Instance.SetKv<int>(key,
                delegate(int groupKilled) { return (groupKilled + 1); });
            Singleton<GameContext>.Instance.SetKv<int>(aiInfo.character_id + "_killed",
                delegate(int killed) { return (killed + 1); });
        }
    }

    /// <summary>
    /// 死亡统计
    /// </summary>
    /// <param name="combatant"></param>
    override public void OnCombatantEvent(AbsItemController<CombatantStateType> combatant,
        CombatantStateType itemStateType)
    {
        // Replaces the base handler rather than calling it. It repeats the base's reward and
        // removal steps and adds the win check.
        switch (itemStateType)
        {
            case CombatantStateType.Die:
                AbsCombatantController combatantController = (AbsCombatantController)combatant;
                Singleton<GameContext>.Instance.player_exp_tmp += combatantController.characterInfo.exp;
                Singleton<GameContext>.Instance.player_money_tmp += combatantController.characterInfo.money;

                RemoveCombatant(combatantController);
                // A win needs both conditions: every required entry generated (Done) and no
                // non-hostage combatant left. A kill made before later entries spawn therefore
                // does not end the mission.
                if (Done && GetAvailableCount() <= 0)
                {
                    // PVP missions post STATE_PVP_WIN after 0.1 s. Other missions post STATE_WIN
                    // after 0.3 s when the last kill was a soldier, and after 0.1 s otherwise.
                    if (SingletonScript<GameManager>.Instance.playingSceneParam.missionInfo.type == MissionType.PVP)
                    {
                        SingletonScript<Handler>.Instance.HandleDelay(msg =>
                        {
                            GameManager.Post(GameEvent.GameEventType.GameOver, "STATE_PVP_WIN");
                        }, 0.1f);
                    }
                    else
                    {
                        SingletonScript<Handler>.Instance.HandleDelay(msg =>
                        {
                            GameManager.Post(GameEvent.GameEventType.GameOver, "STATE_WIN");
                        }, combatantController is AISoldierController ? 0.3f : 0.1f);
                    }
                }

                break;
            // Disappearing combatants are removed without rewards or a win check.
            case CombatantStateType.Disappear:
            case CombatantStateType.DisappearFailed:
                RemoveCombatant((AbsCombatantController)combatant);
                break;
        }
    }

    /// <summary>
    /// Generation callback attached to each entry in WarmUpC; after Disable it does nothing.
    /// </summary>
    public virtual void Spawn(AIInfo aiInfo)
    {
        if (isEnabled)
        {
            StartCoroutine(SpawnC(aiInfo));
        }
    }

    public IEnumerator SpawnC(AIInfo aiInfo)
    {
        if (aiInfo != null)
        {
            spawned++;
            // The entry is marked generated before the wait, so Done counts it at once even though
            // the combatant appears later.
            aiInfo.generated = true;
            lock (combatants)
            {
                // Holds this spawn until 0.1 s have passed since the previous one. For example,
                // two entries firing in the same frame appear 0.1 s apart, because the first to
                // resume resets spawnTime and the other waits again.
                while (Time.time - spawnTime < 0.1f)
                {
                    yield return null;
                }

                spawnTime = Time.time;
            }

            // NewCombatant can return null (a skipped oil prefab, an empty pool item, or no
            // controller); AddCombatant ignores null.
            AbsCombatantController combatant = NewCombatant(aiInfo);
            AddCombatant(combatant);
            yield return null;
        }
    }

    /// <summary>
    /// Registers a combatant from an object created elsewhere. A null object, or one without the
    /// controller, ends up adding nothing.
    /// </summary>
    public virtual void PostSpawn(AIInfo aiInfo, GameObject go)
    {
        if (go != null)
        {
            AbsCombatantController combatant = go.GetComponent<AbsCombatantController>();
            AddCombatant(combatant);
        }
    }

    /// <summary>
    /// 生成角色
    /// </summary>
    /// <param name="aiInfo"></param>
    public AbsCombatantController NewCombatant(AIInfo aiInfo)
    {
        if (aiInfo == null || aiInfo.characterInfo == null)
        {
            return null;
        }

        GameObject missionPointGo =
            SingletonScript<MissionTerrain>.Instance.FindMissionPoint(aiInfo.spawn_id).gameObject;
        // On low system levels, prefabs whose path contains oil are not spawned. The condition
        // reduces to: high level, or no oil in the path.
        if (SysInfoManager.IsSysLevelHigh ||
            (!SysInfoManager.IsSysLevelHigh && aiInfo.characterInfo.path.Contains("oil") == false))
        {
            GameObjectRecycle.GoRecycleItem recycleItem = gorDict[aiInfo.characterInfo.path].Retain();
            if (recycleItem != null && recycleItem.go != null)
            {
                GameObject newGo = recycleItem.go;
                newGo.SetActiveRecursively(true);
                newGo.name = aiInfo.ID;
                newGo.transform.parent = transform;
                newGo.transform.position = missionPointGo.transform.position;

                AbsCombatantController combatant = newGo.GetComponent<AbsCombatantController>();
                if (combatant != null)
                {
                    combatant.CurrentBlindage = missionPointGo.GetComponent<AbsBlindage>();
                    // Storing the pool item on the controller ties this instance back to its pool.
                    combatant.recycleItem = recycleItem;

                    // Mission points inside the combatant's own hierarchy are re-enabled on every
                    // spawn.
                    MissionPoint[] missionPoints = combatant.GetComponentsInChildren<MissionPoint>();
                    if (missionPoints != null && missionPoints.Length > 0)
                    {
                        for (int i = 0; i < missionPoints.Length; i++)
                        {
                            missionPoints[i].enabled = true;
                        }
                    }
                }
                else
                {
                    // Objects without a combatant controller are treated as oil drums. They take
                    // this camp, a private copy of the character data and their pool item, while
                    // combatant stays null and is returned as null.
                    OilDrumController oilDrumController = newGo.GetComponentInChildren<OilDrumController>();
                    if (oilDrumController != null)
                    {
                        oilDrumController.camp = camp;
                        oilDrumController.characterInfo = aiInfo.characterInfo.DeepClone<CharacterInfo>();
                        oilDrumController.recycleItem = recycleItem;
                    }
                }

                // 处理控制器
                ShooterMessageHelper.OnType(combatant)
                    .Case<AISoldierController>(controller =>
                    {
                        PlayingSceneParam playingSceneParam =
                            SceneManager.Instance.GetSceneParam("ShooterPlaying") as PlayingSceneParam;
                        // The navigation agent is switched off at spawn.
                        NavMeshAgent navMeshAgent = controller.GetComponent<NavMeshAgent>();
                        if (navMeshAgent != null)
                        {
                            navMeshAgent.enabled = false;
                        }

                        controller.Info = null;
                        controller.Info = aiInfo;
                        // Generation and warning times are cleared and CalcAI is rerun on every
                        // spawn of this entry.
                        controller.Info.generateTime = 0f;
                        controller.Info.warningTime = 0f;
                        controller.Info.CalcAI();

                        // In PVP with an opponent record, the entry's own characterInfo is
                        // overwritten from that opponent before it is cloned. The change therefore
                        // stays on the entry for any later spawn.
                        if (playingSceneParam != null && playingSceneParam.missionInfo.type == MissionType.PVP &&
                            playingSceneParam.enemyInfo != null)
                        {
                            // Levelup rows are indexed from 0 while Level starts at 1, so level 5
                            // reads row 4.
                            Levelup levelUp = ShooterData.Instance.SelectAll<Levelup>()[playingSceneParam.enemyInfo.Level - 1];
                            aiInfo.characterInfo.name = playingSceneParam.enemyInfo.Name;
                            aiInfo.characterInfo.weapon1 = playingSceneParam.enemyInfo.Weapon1;
                            aiInfo.characterInfo.weapon2 = playingSceneParam.enemyInfo.Weapon2;
                            WeaponInfo weapon1 =
                                ShooterData.Instance.GetDataItem<WeaponInfo>(aiInfo.characterInfo.weapon1);
                            WeaponInfo weapon2 =
                                ShooterData.Instance.GetDataItem<WeaponInfo>(aiInfo.characterInfo.weapon2);
                            // Each levels string needs at least four comma-separated integers, and
                            // only the first four are summed.
                            string[] weapon1Levels = playingSceneParam.enemyInfo.Weapon1Levels.Split(',');
                            string[] weapon2Levels = playingSceneParam.enemyInfo.Weapon2Levels.Split(',');
                            // Power is power_init scaled by one plus the level sum times
                            // power_up_percent. For example, power_init 100, levels 1,2,3,4 (sum
                            // 10) and 0.05 give 100 * 1.5 = 150, truncated to int. A missing
                            // second weapon adds 0.
                            int wp1 = (int) (weapon1.power_init * (1f + (int.Parse(weapon1Levels[0]) + int.Parse(weapon1Levels[1]) + int.Parse(weapon1Levels[2]) + int.Parse(weapon1Levels[3])) * weapon1.power_up_percent));
                            int wp2 = weapon2 == null ? 0 : (int) (weapon2.power_init * (1f + (int.Parse(weapon2Levels[0]) + int.Parse(weapon2Levels[1]) + int.Parse(weapon2Levels[2]) + int.Parse(weapon2Levels[3])) * weapon2.power_up_percent));
                                
                            aiInfo.characterInfo.power = wp1 + wp2;
                            // Attack is the combined power divided by 15 in integer division, so
                            // 150 gives 10. Hp is twice the hp of the level's row.
                            aiInfo.characterInfo.atk = (wp1 + wp2) / 15;
                            aiInfo.characterInfo.hp = levelUp.hp * 2;
                            aiInfo.characterInfo.level = playingSceneParam.enemyInfo.Level;
                        }

                        // A deep copy, so damage to this instance does not change the entry's
                        // data.
                        controller.characterInfo = aiInfo.characterInfo.DeepClone<CharacterInfo>();
                        if (SysInfoManager.IsSysLevelHigh)
                        {
                            controller.characterInfo.currentHp = controller.characterInfo.hp;
                        }
                        else
                        {
                            // On low system levels soldiers start at a third of full hp in integer
                            // division, so 100 gives 33.
                            controller.characterInfo.currentHp = controller.characterInfo.hp / 3;
                        }

                        controller.InitAnimInfo();

                        // TNT soldiers get a bomb prefab in the left hand instead of weapons, and
                        // their tag is enabled before Restart.
                        if (controller.Info.tag.Equals("TNT"))
                        {
                            GameObject boomber = Jalrinor.Res.ResManager.Instantiate<GameObject>("Prefabs/Enemy/TNT_01");
                            boomber.transform.parent = controller.leftInfo.handTrans;
                            boomber.transform.localPosition = Vector3.zero;
                            boomber.transform.localEulerAngles = Vector3.zero;

                            if (controller.infoTag != null)
                            {
                                EnemyTag enemyTag = (EnemyTag)controller.infoTag;
                                enemyTag.characterInfo = controller.characterInfo;
                                enemyTag.Enabled = true;
                                enemyTag.Reset();
                            }

                            controller.Restart();
                        }
                        else
                        {
                            // 默认创建武器
                            WeaponInfo weaponInfo1 =
                                ShooterData.Instance.GetDataItem<WeaponInfo>(aiInfo.characterInfo.weapon1);
                            WeaponInfo weaponInfo2 =
                                ShooterData.Instance.GetDataItem<WeaponInfo>(aiInfo.characterInfo.weapon2);
                            if (weaponInfo1 != null)
                            {
                                // Weapons arrive through callbacks, so Restart runs only after the
                                // first weapon, and the second if there is one, exists. If a
                                // creation yields null, that chain returns and Restart is not
                                // called.
                                AbsWeapon.CreateWeapon(weaponInfo1.ID, weapon =>
                                {
                                    if (weapon == null)
                                    {
                                        return;
                                    }

                                    weapon.isRandomTrajectory = true;
                                    weapon.SetWeaponInfo(weaponInfo1);
                                    controller.AddWeapon(weapon);
                                    controller.ChangeWeapon(weapon);
                                    if (weaponInfo2 != null)
                                    {
                                        AbsWeapon.CreateWeapon(weaponInfo2.ID, w =>
                                        {
                                            if (w == null)
                                            {
                                                return;
                                            }

                                            w.isRandomTrajectory = true;
                                            w.SetWeaponInfo(weaponInfo2);
                                            controller.AddWeapon(w);
                                            // Switching to the second weapon and then back to the
                                            // first leaves both added, with the first active.
                                            controller.ChangeWeapon(w);
                                            controller.ChangeWeapon(weapon);
                                            if (controller.infoTag != null)
                                            {
                                                EnemyTag enemyTag = (EnemyTag)controller.infoTag;
                                                enemyTag.characterInfo = controller.characterInfo;
                                                enemyTag.Reset();
                                            }

                                            controller.Restart();
                                        });
                                    }
                                    else
                                    {
                                        if (controller.infoTag != null)
                                        {
                                            EnemyTag enemyTag = (EnemyTag)controller.infoTag;
                                            enemyTag.characterInfo = controller.characterInfo;
                                            enemyTag.Reset();
                                        }

                                        controller.Restart();
                                    }
                                });
                            }
                            else
                            {
                                // Without a first weapon, the soldier restarts unarmed.
                                if (controller.infoTag != null)
                                {
                                    EnemyTag enemyTag = (EnemyTag)controller.infoTag;
                                    enemyTag.characterInfo = controller.characterInfo;
                                    enemyTag.Reset();
                                }

                                controller.Restart();
                            }
                        }
                    })
                    .Case<AICarrierController>(controller =>
                    {
                        controller.GetComponent<NavMeshAgent>().enabled = false;

                        controller.Info = aiInfo;
                        controller.characterInfo = aiInfo.characterInfo.DeepClone<CharacterInfo>();
                        // Carriers always start at full hp, whatever the system level.
                        controller.characterInfo.currentHp = controller.characterInfo.hp;

                        if (controller.infoTag != null)
                        {
                            EnemyTag enemyTag = (EnemyTag)controller.infoTag;
                            enemyTag.characterInfo = controller.characterInfo;
                            enemyTag.Reset();
                        }

                        controller.Restart();
                    })
                    .Case<AIUavController>(controller =>
                    {
                        // Drones only get their child mesh renderers turned back on; no character
                        // data is assigned to them here.
                        MeshRenderer[] meshRenderers =
                            controller.GetComponentsInChildren<MeshRenderer>();
                        if (meshRenderers != null && meshRenderers.Length > 0)
                        {
                            for (int i = 0; i < meshRenderers.Length; i++)
                            {
                                meshRenderers[i].enabled = true;
                            }
                        }

                    });

                // For oil drums this is null, so they are not registered as combatants.
                return combatant;
            }
        }

        return null;
    }

    /// <summary>
    /// Stops further spawns and halts the behaviour tree of every combatant currently listed.
    /// Entries that generate afterwards are not spawned.
    /// </summary>
    public void Disable()
    {
        isEnabled = false;
        for (int i = 0; i < combatants.Count; i++)
        {
             combatants[i].behaviorTree.StopBt();
        }
    }

    /// <summary>
    /// Counts combatants that are not hostages; the win check in OnCombatantEvent relies on this
    /// count.
    /// </summary>
    public override int GetAvailableCount()
    {
        int sum = 0;

        foreach (AbsCombatantController combatant in combatants)
        {
            if (combatant is AIHostageController)
            {
            }
            else
            {
                sum++;
            }
        }

        return sum;
    }

    /// <summary>
    /// Returns the first non-hostage. If there is none, it falls back to the base, which returns
    /// combatants[0] and so needs a non-empty list.
    /// </summary>
    public override AbsCombatantController GetAvailableOne()
    {
        for (int i = 0; i < combatants.Count; i++)
        {
            AbsCombatantController combatant = combatants[i];
            if (combatant is AIHostageController)
            {
            }
            else
            {
                return combatants[i];
            }
        }

        return base.GetAvailableOne();
    }
}
