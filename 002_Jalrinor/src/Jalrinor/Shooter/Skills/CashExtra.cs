using Jalrinor.Cs;

namespace Jalrinor.Shooter.Skills {
	/// <summary>
	/// The mission's bucks are multiplied by the skill's num while it runs.
	/// </summary>
	public class CashExtra : AbsPassiveSkill {
		public override void Start() {
			Singleton<GameContext>.Instance.tmp_game_cash = skillInfo.num;
		}

		public override void Stop() {
			Singleton<GameContext>.Instance.tmp_game_cash = 1f;
		}
	}
}
