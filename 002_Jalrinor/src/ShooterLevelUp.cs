/*
 * Keeps GameContext in step with the level and exp stored by the base class: each setter writes
 * the base value first, then copies it into GameContext.
 */
using UnityEngine;

public class ShooterLevelUp : Jalrinor.Games.AbsLevelUp {

    public ShooterLevelUp() {
    }

	public override int Level {
		get {
			return base.Level;
		}
		set {
			base.Level=value;
			Jalrinor.Cs.Singleton<GameContext>.Instance.player_level=value;
		}
	}

	public override int Exp {
		get {
			return base.Exp;
		}
		set {
			base.Exp=value;
			Jalrinor.Cs.Singleton<GameContext>.Instance.player_exp=value;
		}
	}

	public override int GetLevelExp(int level) {
		return 0;
	}

	public override int GetLevel(int exp) {
		return 0;
	}

}
