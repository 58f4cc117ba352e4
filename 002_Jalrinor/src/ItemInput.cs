/*
 * Per-item state bag passed to behavior-tree evaluators and tickers. It holds the requested next
 * state, the current and running states, the previous ones, the owning controller, and free-form
 * tags and messages.
 */
using Jalrinor;
using UnityEngine;
public class ItemInput<TEnum>
{
	protected TEnum nextEnum = default(TEnum);

	protected TEnum currentEnum = default(TEnum);

	protected TEnum runningEnum = default(TEnum);

	protected TEnum lastEnum = default(TEnum);

	protected TEnum tempLastEnum = default(TEnum);

	public AbsItemController<TEnum> itemController = null;

	public object[] tags = null;

	public object[] messages = null;

	public virtual TEnum CurrentEnum
	{
		get
		{
			return this.currentEnum;
		}
		set
		{
			this.currentEnum = value;
		}
	}

	public virtual TEnum RunningEnum
	{
		get
		{
			return this.runningEnum;
		}
		set
		{
			this.runningEnum = value;
		}
	}

	public virtual TEnum LastEnum
	{
		get
		{
			return this.lastEnum;
		}
		set
		{
			this.lastEnum = value;
		}
	}

	public virtual TEnum TempLastEnum
	{
		get
		{
			return this.tempLastEnum;
		}
		set
		{
			this.tempLastEnum = value;
		}
	}

	public virtual TEnum NextEnum
	{
		get
		{
			return this.nextEnum;
		}
		set
		{
			this.nextEnum = value;
		}
	}

	public virtual void Done()
	{
		// Resets only RunningEnum, to the enum's zero value; the other states are kept.
		this.RunningEnum = default(TEnum);
	}
}
