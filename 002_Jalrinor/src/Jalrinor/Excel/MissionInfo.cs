/*
 * Holds a mission row and the per-run state of playing it. Init parses the win and lose trigger
 * expressions and loads the task list, and must run before StartListeningWin/Lose, which do
 * nothing while the parsed triggers are null, and before CalcFinishedTaskCount, which needs
 * taskInfos. During a run, Reset clears the three drop flags and captures the player level, Drop
 * rolls for at most one of three items per call, and AddDroped queues the dropped items to be
 * stored. The win and lose handlers fire the caller's callback once and then stop listening.
 */
namespace Jalrinor.Excel
{
    using System;
    using System.Collections.Generic;
    using Jalrinor.Cs;
    using Jalrinor.Datas.Sqlites.Orm;
    using Jalrinor.Datas.Sqlites.Orm.Attributes;

    [Serializable]
    public class MissionInfo : IDataItem<string>
    {
        public const int TYPE_C4 = 7;
        public const int TYPE_CARRIER = 2;
        public const int TYPE_HOSTAGE = 6;
        public const int TYPE_NORMAL = 1;
        public const int TYPE_PVP = 5;
        public const int TYPE_SNIPER = 3;
        public const int TYPE_SOLO = 4;
        public const string ID_PVP = "MissionInfo_Pvp";
        [Column(IsPrimaryKey=true)]
        public string ID;
        public bool is_locked;
        [Column(Upgrade=true)]
        public int mission_group;
        [Column(Upgrade=true)]
        public string mission_code;
        [Column(Upgrade=true)]
        public string name;
        [Column(Upgrade=true)]
        public int energy_cost;
        [Column(Upgrade=true)]
        public int star_limit;
        [Column(Upgrade=true)]
        public bool night_vision;
        [Column(Upgrade=true)]
        public int machine_gun_power;
        [Column(Upgrade=true)]
        public int sniper_power;
        [Column(Upgrade=true)]
        public string mission_info;
        [Column(Upgrade=true)]
        public float time;
        [Column(Upgrade=true)]
        public string win_settlement;
        [Column(Upgrade=true)]
        public string win_trigger;
        [Column(Upgrade=true)]
        public string lose_trigger;
        [Column(Upgrade=true)]
        public string tasks;
        [Column(Upgrade=true)]
        public string support;
        [Column(Upgrade=true)]
        public int drop_level;
        [Column(Upgrade=true)]
        public string drop_item1;
        [Column(Upgrade=true)]
        public float drop_value1;
        [Column(Upgrade=true)]
        public string drop_item2;
        [Column(Upgrade=true)]
        public float drop_value2;
        [Column(Upgrade=true)]
        public string drop_item3;
        [Column(Upgrade=true)]
        public float drop_value3;
        [Column(Upgrade=true)]
        public int type;
        [Column(Upgrade=true)]
        public string mission_scene;
        [Column(Upgrade=true)]
        public string mission_lightmap;
        [Column(Upgrade=true)]
        public string mission_static;
        [Column(Upgrade=true)]
        public string mission_dynamic;
        [Column(Upgrade=true)]
        public string mission_terrain;
        [Column(Upgrade=true)]
        public string mission_blindage;
        [Column(Upgrade=true)]
        public string pkg_name;
        /// <summary>
        /// Per-run drop flags set by Drop, read by AddDroped and cleared by Reset; each keeps its
        /// item from dropping twice in one run.
        /// </summary>
        [Column(Ignore=true)]
        public bool item1droped;
        [Column(Ignore=true)]
        public bool item2droped;
        [Column(Ignore=true)]
        public bool item3droped;
        public bool isTried;
        public bool isTask1Complete;
        public bool isTask2Complete;
        public bool isTask3Complete;
        /// <summary>
        /// Player level captured by Reset and used as the divisor in Drop's level scaling; the
        /// initializer gives 1 until Reset runs.
        /// </summary>
        [Column(Ignore=true)]
        public int level = 1;
        [Column(Ignore=true)]
        protected GameContextBoolCsExpression loseTriggerExp;
        /// <summary>
        /// Caller callbacks stored by StartListeningWin/Lose and cleared after they fire once.
        /// </summary>
        private Action<object[]> onLose;
        private Action<object[]> onWin;
        [Column(Ignore=true)]
        public List<TaskInfo> taskInfos;
        [Column(Ignore=true)]
        protected GameContextBoolCsExpression winTriggerExp;

        public void AddDroped()
        {
            if (this.item1droped)
            {
                // The store update is queued on ThreadHandler, while st_cards_collect is bumped
                // immediately on the calling thread for each dropped item.
                SingletonScript<ThreadHandler>.Instance.Run(delegate {
                    ShooterData.Instance.UpdateItemInfo("Mission", this.drop_item1, 1, true, true);
                });
                Singleton<GameContext>.Instance.st_cards_collect++;
            }
            if (this.item2droped)
            {
                SingletonScript<ThreadHandler>.Instance.Run(delegate {
                    ShooterData.Instance.UpdateItemInfo("Mission", this.drop_item2, 1, true, true);
                });
                Singleton<GameContext>.Instance.st_cards_collect++;
            }
            if (this.item3droped)
            {
                SingletonScript<ThreadHandler>.Instance.Run(delegate {
                    ShooterData.Instance.UpdateItemInfo("Mission", this.drop_item3, 1, true, true);
                });
                Singleton<GameContext>.Instance.st_cards_collect++;
            }
        }

        /// <summary>
        /// Only the first three tasks are checked, matching the three completion flags. A flag is
        /// set when its task is finished now and is never cleared here, so flags accumulate across
        /// runs while the returned count covers only tasks finished at this call; e.g. task 1 done
        /// last run and task 2 done now returns 1 but leaves two flags set.
        /// </summary>
        public int CalcFinishedTaskCount()
        {
            bool anyFinished = false;
            int count = 0;
            if (this.taskInfos != null)
            {
                for (int i = 0; i < this.taskInfos.Count; i++)
                {
                    TaskInfo info = this.taskInfos[i];
                    switch (i)
                    {
                        case 0:
                            if (info.IsFinished())
                            {
                                this.isTask1Complete = true;
                                anyFinished = true;
                                count++;
                            }
                            break;

                        case 1:
                            if (info.IsFinished())
                            {
                                this.isTask2Complete = true;
                                anyFinished = true;
                                count++;
                            }
                            break;

                        case 2:
                            if (info.IsFinished())
                            {
                                this.isTask3Complete = true;
                                anyFinished = true;
                                count++;
                            }
                            break;
                    }
                }
            }
            // The mission row is saved through ShooterData, on ThreadHandler, only when at least
            // one task is finished; with none finished nothing is written.
            if (anyFinished)
            {
                SingletonScript<ThreadHandler>.Instance.Run(delegate {
                    ShooterData.Instance.Update<MissionInfo>(this);
                });
            }
            return count;
        }

        public string Drop()
        {
            string item = null;
            // Random.Range with int arguments excludes the max, so one of slots 0, 1 or 2 is
            // picked with equal odds; the roll can fail even when another slot would have dropped.
            switch (UnityEngine.Random.Range(0, 3))
            {
                case 0:
                    // Drops when the roll divided by tmp_game_drop is below drop_value1 scaled by
                    // min(1, drop_level / level). E.g. drop_value1 0.5, drop_level 5 and level 10
                    // give 0.25, so with tmp_game_drop 1 the item drops for rolls under 0.25; a
                    // larger tmp_game_drop raises the odds, and a level at or below drop_level
                    // leaves drop_value1 unscaled.
                    if (!this.item1droped && ((UnityEngine.Random.value / Singleton<GameContext>.Instance.tmp_game_drop) < (this.drop_value1 * Math.Min(1f, (this.drop_level * 1f) / this.level))))
                    {
                        this.item1droped = true;
                        item = this.drop_item1;
                    }
                    break;

                case 1:
                    if (!this.item2droped && ((UnityEngine.Random.value / Singleton<GameContext>.Instance.tmp_game_drop) < (this.drop_value2 * Math.Min(1f, (this.drop_level * 1f) / this.level))))
                    {
                        this.item2droped = true;
                        item = this.drop_item2;
                    }
                    break;

                case 2:
                    if (!this.item3droped && ((UnityEngine.Random.value / Singleton<GameContext>.Instance.tmp_game_drop) < (this.drop_value3 * Math.Min(1f, (this.drop_level * 1f) / this.level))))
                    {
                        this.item3droped = true;
                        item = this.drop_item3;
                    }
                    break;
            }
            // Null when no item dropped on this call.
            return item;
        }

        public override bool Equals(object obj)
        {
            return this.ID.Equals(((MissionInfo) obj).ID);
        }

        /// <summary>
        /// Counts the stored completion flags, which may include tasks finished in earlier runs,
        /// without re-evaluating any condition.
        /// </summary>
        public int GetFinishedTaskCount()
        {
            int count = 0;
            if (this.isTask1Complete)
            {
                count++;
            }
            if (this.isTask2Complete)
            {
                count++;
            }
            if (this.isTask3Complete)
            {
                count++;
            }
            return count;
        }

        [Column(Ignore=true)]
        public virtual string DataId
        {
            get
            {
                return this.ID;
            }
            set
            {
                this.ID = value;
            }
        }

        public void Init()
        {
            this.winTriggerExp = GameContextBoolCsExpression.Get(this.win_trigger);
            this.winTriggerExp.Parse();
            this.loseTriggerExp = GameContextBoolCsExpression.Get(this.lose_trigger);
            this.loseTriggerExp.Parse();
            // taskInfos comes from ShooterData for this mission and replaces any earlier list.
            this.taskInfos = ShooterData.Instance.GetMissionTaskInfos(this);
        }

        public bool IsAvailable()
        {
            return !this.is_locked;
        }

        /// <summary>
        /// Listening stops before the callback runs and the callback is cleared after, so a trigger
        /// firing again does not call it twice.
        /// </summary>
        private void OnLose(object[] messages)
        {
            this.StopListeningLose();
            if (this.onLose != null)
            {
                this.onLose(messages);
                this.onLose = null;
            }
        }

        private void OnWin(object[] messages)
        {
            this.StopListeningWin();
            if (this.onWin != null)
            {
                this.onWin(messages);
                this.onWin = null;
            }
        }

        /// <summary>
        /// Must run before each play so the drop flags start clear and Drop scales odds by the
        /// current player level.
        /// </summary>
        public void Reset()
        {
            this.item1droped = false;
            this.item2droped = false;
            this.item3droped = false;
            this.level = Singleton<GameContext>.Instance.player_level;
        }

        public void StartListeningLose(Action<object[]> onLose)
        {
            // Without a prior Init the trigger is null and nothing is stored or registered, so
            // onLose never fires.
            if (this.loseTriggerExp != null)
            {
                this.onLose = onLose;
                // Registers a new delegate over OnLose; StopListeningLose later passes another
                // delegate over the same method and instance, which compares equal to it under
                // delegate equality.
                this.loseTriggerExp.StartListening(new Action<object[]>(this.OnLose));
            }
        }

        public void StartListeningWin(Action<object[]> onWin)
        {
            if (this.winTriggerExp != null)
            {
                this.onWin = onWin;
                this.winTriggerExp.StartListening(new Action<object[]>(this.OnWin));
            }
        }

        public void StopListeningLose()
        {
            if (this.loseTriggerExp != null)
            {
                this.loseTriggerExp.StopListening(new Action<object[]>(this.OnLose));
            }
        }

        public void StopListeningWin()
        {
            if (this.winTriggerExp != null)
            {
                this.winTriggerExp.StopListening(new Action<object[]>(this.OnWin));
            }
        }
    }
}
