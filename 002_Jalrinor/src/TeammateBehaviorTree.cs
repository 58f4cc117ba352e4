using Jalrinor.Ai.BehaviorTree.Nodes;
using Jalrinor.Cs;
using Jalrinor.Shooter.Base;

public class TeammateBehaviorTree : AISoldierBehaviorTree
{
	public override void Awake()
	{
		base.Awake();
	}
}
