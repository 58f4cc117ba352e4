using System.Collections;
using Jalrinor.Ai.BehaviorTree.Tickers;
using Jalrinor.Cs;

/// <summary>
/// 物品状态触发器
/// </summary>
public class ItemStateTicker<TEnum> : AbsItemStateTicker<TEnum> {
	/// <summary>
	/// 下个状态
	/// </summary>
	public TEnum nextEnum = default(TEnum);
	
	/// <summary>
	/// 构造
	/// </summary>
	/// <param name="theEnum">状态</param>
	public ItemStateTicker(TEnum theEnum) : base(theEnum) {
	}
	
	/// <summary>
	/// 构造
	/// </summary>
	/// <param name="theEnum">状态</param>
	/// <param name="nextEnum">下个状态</param> 
	public ItemStateTicker(TEnum theEnum, TEnum nextEnum) : base(theEnum) {
		this.nextEnum = nextEnum;
	}
	
	/// <summary>
	/// 任务
	/// </summary>
	/// <returns>返回任务迭代器</returns>
	/// <param name="input">输入类</param>
	public override IEnumerator Tick(ItemInput<TEnum> input) {
		// The previous state is saved before CurrentEnum is overwritten. LastEnum is updated only
		// after OnTick ends, so during the tick LastEnum still holds the older value.
		input.TempLastEnum = input.CurrentEnum;
		input.CurrentEnum = theEnum;
		input.RunningEnum = theEnum;
		TickBefore(input);
		IEnumerator en1 = input.itemController.OnTick(theEnum, input);
		while (en1.MoveNext()) {
			yield return en1.Current;
		}
		TickAfter(input);
		input.LastEnum = input.TempLastEnum;
		input.Done();
		// Assigned after input.Done(), so this is the last write of the tick.
		input.NextEnum = NextEnum(input);
	}

	/// <summary>
	/// 任务开始前
	/// </summary>
	/// <param name="input">输入类</param>
	public virtual void TickBefore(ItemInput<TEnum> input) {
	}

	/// <summary>
	/// 任务结束后
	/// </summary>
	/// <param name="input">输入类</param>
	public virtual void TickAfter(ItemInput<TEnum> input) {
	}
	
	public override IEnumerator Transition(ItemInput<TEnum> input) {
		// Each step of the controller's transition is yielded through, so the caller's coroutine
		// drives it frame by frame.
		IEnumerator en1 = input.itemController.OnTransition(theEnum, input);
		while (en1.MoveNext()) {
			yield return en1.Current;
		}
	}

	public virtual TEnum NextEnum(ItemInput<TEnum> input) {
		return nextEnum;
	}
}
