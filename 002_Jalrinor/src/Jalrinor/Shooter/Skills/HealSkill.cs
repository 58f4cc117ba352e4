using UnityEngine;
using Jalrinor.Cs;

namespace Jalrinor.Shooter.Skills {
	/// <summary>
	/// The target gets back the skill's num (a part of its HP) at once, up to its full HP.
	/// </summary>
	public class HealSkill : AbsSkill {
		public AbsItem target;

		public override void Start() {
			int hp = target.Get<int>(ValueDict.HP);
			int heal = Mathf.Min((int)(hp * skillInfo.num), hp - target.Get<int>(ValueDict.CURRENT_HP));
			new IntOperator(ValueDict.CURRENT_HP, heal, ValueType.Value, new object[] { this }).Operate(target);
			SingletonScript<ShooterSoundManager>.Instance.PlayEffect("fx_heal", false);
		}
	}
}
