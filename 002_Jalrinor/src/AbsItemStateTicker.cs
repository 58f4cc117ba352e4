using Jalrinor.Ai.BehaviorTree;
using Jalrinor.Ai.BehaviorTree.Tickers;

/// <summary>
/// 抽象物品状态触发器
/// </summary>
public abstract class AbsItemStateTicker<TEnum> : AbsTicker<ItemInput<TEnum>> {
	/// <summary>
	/// 状态
	/// </summary>
	public TEnum theEnum;

	/// <summary>
	/// 构造
	/// </summary>
	/// <param name="theEnum">状态</param>
	public AbsItemStateTicker(TEnum theEnum) {
		// The state this ticker drives. Subclasses write it into the input.
		this.theEnum = theEnum;
	}
}
