/*
 * Holds one AI spawn row and turns its text columns into runtime triggers. CalcGen parses
 * gen_condition once into an expression. StartListeningGen then hands this AIInfo to a callback
 * the first time that expression reports. CalcAI splits ai_event and ai_action into comma lists
 * and pairs them by position into time or warning triggers. Those triggers read generateTime,
 * isWarned and warningTime from their AIInfo, and NextTrigger and IsAllTriggered scan them in list
 * order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Jalrinor.Datas.Sqlites.Orm.Attributes;

namespace Jalrinor.Excel
{
	[Serializable]
	public class AIInfo : Jalrinor.Datas.Sqlites.Orm.IDataItem<string>
	{
		public const string ACTION_DISAPPEAR_FAILED = "Disappear_failed";
		public const string ACTION_DISAPPEAR = "Disappear";
		public const string ACTION_PATROL = "Patrol";
		public const string ACTION_IDLE = "Idle";
		public const string ACTION_GRENADE = "GrenadeSkill";
		public const string ACTION_HEAL = "HealSkill";
		public const string ACTION_RPG = "RpgSkill";
		public const string ACTION_GEN = "Gen";
		public const string ACTION_TNT = "TNT";
		public const string ACTION_BOSS = "Boss";
		public const string TAG_TARGET = "Target";
		public const string TAG_HOSTAGE = "Hostage";
		/// <summary>
		/// Prefix that marks a warning event; NewTrigger reads the number after the underscore, so
		/// "A_5" gives a warning trigger at 5.
		/// </summary>
		public const string EVENT_WARNNING = "A_";

		public const char SPLIT = ',';
		public const string SPLIT_STR = ",";

		[Column(IsPrimaryKey = true)]
		public string ID;

		[Column(Upgrade = true)]
		public string MissionInfo_ID;

		[Column(Upgrade = true)]
		public string character_id;

		[Column(Upgrade = true)]
		public string group_id;
		[Column(Upgrade = true)]
		public string spawn_id;

		[Column(Upgrade = true)]
		public string gen_condition;

		[Column(Upgrade = true)]
		public string ai_event;

		[Column(Upgrade = true)]
		public string ai_action;

		[Column(Upgrade = true)]
		public string tag;

		[Column(Ignore = true)]
		public CharacterInfo characterInfo;

		[Column(Ignore = true)]
		public bool generated;

		[Column(Ignore = true)]
		public float generateTime;

		[Column(Ignore = true)]
		public bool isWarned;

		[Column(Ignore = true)]
		public float warningTime;

		[Column(Ignore = true)]
		protected string[] aiEvents;

		[Column(Ignore = true)]
		protected string[] aiActions;

		[Column(Ignore = true)]
		protected bool[] aiFlags;

		/// <summary>
		/// Built once by CalcGen and then reused; it stays null when gen_condition is empty, and
		/// StartListeningGen and StopListeningGen then do nothing.
		/// </summary>
		[Column(Ignore = true)]
		protected GameContextBoolCsExpression genConditionExp;

		[Column(Ignore = true)]
		[SerializeField]
		protected List<AbsAITrigger> aiTriggers;

		#region IDataItem interface

		[Column(Ignore = true)]
		public virtual string DataId
		{
			get { return ID; }
			set { ID = value; }
		}

		public override bool Equals(object obj)
		{
			// obj must be an AIInfo: the cast throws for any other type, and a null obj makes
			// other.ID throw.
			var other = (AIInfo)obj;
			return ID.Equals(other.ID);
		}

		#endregion

		public static bool IsAction(string str)
		{
			// Accepts the action names plus the two tag names, by exact case-sensitive match; null
			// or any other string returns false.
			switch (str)
			{
				case ACTION_DISAPPEAR_FAILED:
				case ACTION_DISAPPEAR:
				case ACTION_PATROL:
				case ACTION_IDLE:
				case ACTION_BOSS:
				case ACTION_GRENADE:
				case ACTION_HEAL:
				case ACTION_RPG:
				case TAG_TARGET:
				case TAG_HOSTAGE:
				case ACTION_GEN:
				case ACTION_TNT:
					return true;
			}

			return false;
		}

		private bool gen;
		private Action<AIInfo> callback;

		public void CalcGen()
		{
			// Clearing gen lets OnGen deliver again after a recalculation.
			gen = false;
			if (!string.IsNullOrEmpty(gen_condition))
			{
				// The expression is parsed only the first time, so a later change to gen_condition
				// is not picked up.
				if (genConditionExp == null)
				{
					genConditionExp = GameContextBoolCsExpression.Get(gen_condition);
					genConditionExp.Parse();
				}
			}
		}

		public void StartListeningGen(Action<AIInfo> callback)
		{
			// CalcGen must run first; without an expression the callback is dropped.
			if (genConditionExp != null)
			{
				this.callback = callback;
				genConditionExp.StartListening(OnGen);
			}
		}

		public void StopListeningGen()
		{
			if (genConditionExp != null)
			{
				genConditionExp.StopListening(OnGen);
			}
		}

		private void OnGen(object[] messages)
		{
			// gen makes delivery happen once: later messages are ignored, and the callback is
			// cleared after it runs.
			if (!gen)
			{
				gen = true;
				if (callback != null)
				{
					callback(this);
					callback = null;
				}
			}
		}

		public void CalcAI()
		{
			generateTime = 0;
			isWarned = false;
			warningTime = 0;

			if (!string.IsNullOrEmpty(ai_event))
			{
				// A comma anywhere, or no dot, means a list: "30,A_5" gives ["30","A_5"] and "30"
				// gives ["30"]; a single dotted value such as "30.0" is passed whole through
				// StringUtils.FloatStrToIntStr.
				if (ai_event.Contains(",") || !ai_event.Contains("."))
				{
					aiEvents = ai_event.Split(',');
				}
				else
				{
					aiEvents = new[] { StringUtils.FloatStrToIntStr(ai_event) };
				}
			}

			if (!string.IsNullOrEmpty(ai_action))
			{
				aiActions = this.ai_action.Split(',');
			}

			aiFlags = string.IsNullOrEmpty(ai_event) ? null : new bool[aiEvents.Length];

			// Triggers are built only when both lists exist and have the same length; otherwise
			// aiTriggers keeps its previous value.
			if (aiEvents == null || aiActions == null
				|| (aiEvents != null && aiActions != null && aiEvents.Length != aiActions.Length))
			{

			}
			else
			{
				aiTriggers = new List<AbsAITrigger>();
				for (int i = 0; i < aiEvents.Length; i++)
				{
					// Pairs by index: with ai_action "Patrol,Idle", "30" becomes a TimeAITrigger
					// for Patrol and "A_5" a WarningAITrigger for Idle; events that match neither
					// form are skipped.
					var trigger = NewTrigger(aiEvents[i], aiActions[i]);
					if (trigger != null)
					{
						aiTriggers.Add(trigger);
					}
				}
			}
		}

		public AbsAITrigger NewTrigger(string aiEvent, string aiAction)
		{
			// The integer test runs first, so a numeric event always becomes a time trigger.
			if (StringUtils.IsInteger(aiEvent))
			{
				return new TimeAITrigger(aiEvent, aiAction);
			}
			else if (aiEvent.Contains(EVENT_WARNNING))
			{
				return new WarningAITrigger(aiEvent, aiAction);
			}

			return null;
		}

		public bool IsAllTriggered()
		{
			if (aiTriggers != null)
			{
				// Returns true when no trigger can fire at this moment, which includes an empty
				// list and triggers whose time has not yet come.
				foreach (var absAITrigger in aiTriggers)
				{
					if (absAITrigger.IsTriggerable(this))
					{
						return false;
					}
				}
			}

			return true;
		}

		public AbsAITrigger NextTrigger()
		{
			if (aiTriggers != null)
			{
				// Returns the first triggerable one in list order without setting triggered, so
				// the same trigger comes back until its flag is set.
				foreach (var absAITrigger in aiTriggers)
				{
					if (absAITrigger.IsTriggerable(this))
					{
						return absAITrigger;
					}
				}
			}

			return null;
		}

		[Serializable]
		public class AbsAITrigger
		{
			public string actionName;

			public bool triggered;

			public AbsAITrigger(string aiEvent, string aiAction)
			{
				actionName = aiAction;
				triggered = false;
			}

			public virtual bool IsTriggerable(AIInfo aiInfo)
			{
				return !triggered;
			}
		}

		[Serializable]
		public class TimeAITrigger : AbsAITrigger
		{
			public int eventTime;

			public TimeAITrigger(string aiEvent, string aiAction) : base(aiEvent, aiAction)
			{
				eventTime = Convert.ToInt32(aiEvent);
			}

			public override bool IsTriggerable(AIInfo aiInfo)
			{
				// Time check is inclusive: eventTime 30 holds once generateTime is 30.
				return base.IsTriggerable(aiInfo) && aiInfo.generateTime >= eventTime;
			}
		}

		[Serializable]
		public class EventAITrigger : AbsAITrigger
		{
			public string eventName;

			public EventAITrigger(string aiEvent, string aiAction) : base(aiEvent, aiAction)
			{
				eventName = aiEvent;
			}
		}

		[Serializable]
		public class WarningAITrigger : AbsAITrigger
		{
			public int eventTime;

			public WarningAITrigger(string aiEvent, string aiAction) : base(aiEvent, aiAction)
			{
				// "A_5" splits on '_' to ["A","5"], giving eventTime 5; an event with no
				// underscore makes the index throw.
				eventTime = Convert.ToInt32(aiEvent.Split('_')[1]);
			}

			public override bool IsTriggerable(AIInfo aiInfo)
			{
				// The warning time must be strictly greater than eventTime, and only once isWarned
				// is set.
				return base.IsTriggerable(aiInfo) && aiInfo.isWarned && aiInfo.warningTime > eventTime;
			}
		}
	}
}
