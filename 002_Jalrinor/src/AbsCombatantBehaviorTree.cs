/// <summary>
/// 抽象士兵行为树
/// </summary>
public class AbsCombatantBehaviorTree : AbsItemBehaviorTree<CombatantStateType> {

}
