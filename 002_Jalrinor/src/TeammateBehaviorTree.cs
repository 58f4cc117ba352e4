/*
 * Adds nothing to AISoldierBehaviorTree; Awake only calls the base.
 */
using Jalrinor.Ai.BehaviorTree.Nodes;
using Jalrinor.Cs;

public class TeammateBehaviorTree : AISoldierBehaviorTree
{
	public override void Awake()
	{
		base.Awake();
	}
}
