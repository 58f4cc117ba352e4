using Jalrinor.Ai.BehaviorTree.Evaluaters;

/// <summary>
/// 状态监听器
/// </summary>
public class NextItemStateEvaluater<TEnum> : AbsEvaluater<ItemInput<TEnum>> {
	/// <summary>
	/// 状态
	/// </summary>
	public TEnum theEnum;

	/// <summary>
	/// 构造
	/// </summary>
	/// <param name="theEnum">状态</param>
	public NextItemStateEvaluater(TEnum theEnum) {
		this.theEnum = theEnum;
	}

	/// <summary>
	/// 直行函数
	/// </summary>
	/// <param name="input">输入</param>
	public override bool Evaluate(ItemInput<TEnum> input) {
		// True while the state is queued or still running, so a running state keeps passing until
		// NextEnum or RunningEnum changes.
		return input.NextEnum.Equals(theEnum) || input.RunningEnum.Equals(theEnum);
	}
}
