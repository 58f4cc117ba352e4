namespace Jalrinor.Shooter.Skills {
	/// <summary>
	/// A skill that works by itself: started when it is given to its user, stopped when the user goes.
	/// </summary>
	public abstract class AbsPassiveSkill : AbsSkill {
	}
}
