/*
 * Game-wide enums for cover and combatant states, factions, time sources and value kinds.
 * Camp.None is -1, so the real camps start at 0.
 */
using System;

public enum BlindageStateType {
	None = 0,
	Init = 1,
	Attacked = 2,
	Die = 3,
}

public enum Camp {
	None = -1,
	Camp0 = 0,
	Camp1 = 1,
	Camp2 = 2,
}

public enum CombatantStateType {
	None = 0,
	Init = 1,
	Idle = 2,
	Stand = 3,
	Crouch = 4,
	Change = 5,
	Reload = 6,
	Aim = 7,
	Attack = 8,
	Goto = 9,
	Patrol = 10,
	Idle1 = 11,
	UseSkill = 12,
	Die = 13,
	Disappear = 14,
	DisappearFailed = 15,
	TNT = 16,
	GotoTransform = 17, Idle2 = 18, Lie = 19, Lingzhu = 20,
}

public enum TimeType {
	Normal = 0,
	Game = 1,
	Real = 2,
}

public enum ValueType {
	Value = 0,
	Percent = 1,
}
