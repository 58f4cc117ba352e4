/*
 * Operators that change one numeric value held by an AbsItem. Each Operate reads the current value
 * under key and computes a new one. It writes the result back through item.Set, passing the old
 * value and the operator itself so the item's OnValueDictChange hook sees both. Value mode adds
 * the amount as is. Percent mode adds a percentage of the value itself or, in the Ref variants, of
 * the value stored under refKey. The messages array travels with the operator for whoever receives
 * it.
 */
using System;

// Interface to apply an operation on a certain value of a certain item.
public abstract class AbsOperator {
	
	public object[] messages;
	
	/// <summary>
	/// The concrete operators read and write through item.Get and item.Set, so a wrapper item that
	/// overrides those passes the change on to its inner item.
	/// </summary>
	public abstract void Operate(AbsItem item);
}

// Interface to apply an operation on a certain value of a certain item.
public abstract class AbsValueOperator<TValue> : AbsOperator {

	public string key;
	public TValue value;
	public ValueType valueType;

	public AbsValueOperator(string key, TValue value, ValueType valueType) : this ( key,  value, valueType, null) {
	}

	public AbsValueOperator(string key, TValue value, ValueType valueType, object[] messages) {
		this.key = key;
		this.value = value;
		this.valueType = valueType;
		this.messages = messages;
	}
}

// Interface to apply an operation on a certain value of a certain item.
public abstract class AbsRefValueOperator<TRef,TValue> : AbsOperator {
	
	public string key;
	public string refKey;
	public TRef refValue;
	public ValueType refValueType;
	
	public AbsRefValueOperator(string key, string refKey, TRef refValue, ValueType refValueType) : this(key, refKey, refValue, refValueType, null){
	}
	
	public AbsRefValueOperator(string key, string refKey, TRef refValue, ValueType refValueType, object[] messages) {
		this.key = key;
		this.refKey = refKey;
		this.refValue = refValue;
		this.refValueType = refValueType;
		this.messages = messages;
	}
}

// A operator to operate int values. no Percent Ref type of value.
public class IntOperator : AbsValueOperator<int> {

	public IntOperator(string key, int value, ValueType valueType) :base ( key,  value, valueType, null) {
	}
	
	public IntOperator(string key, int value, ValueType valueType, params object[] messages) :base ( key,  value, valueType, messages) {
	}

	public override void Operate (AbsItem item) {
		if (item != null) {
			int origin = item.Get<int>(key);
			// A ValueType other than Value or Percent matches no case and leaves the stored value
			// unchanged.
			switch (this.valueType) {
			case ValueType.Value:
				item.Set<int>(key, origin + this.value, origin, this);
				break;
			case ValueType.Percent:
				// Percent of the current value, truncated toward zero: origin 50 and value 15 give
				// 7.5, cast to 7, so 57 is stored.
				int delta = (int)(origin * this.value / 100f);
				item.Set<int>(key, origin + delta, origin, this);
				break;
			}
		}
	}
}

// A operator to operate float values. no Percent Ref type of value.
public class FloatOperator : AbsValueOperator<float> {
	
	public FloatOperator(string key, float value, ValueType valueType) :base ( key,  value, valueType, null) {
	}
	
	public FloatOperator(string key, float value, ValueType valueType, object[] messages) :base ( key,  value, valueType, messages) {
	}
	
	public override void Operate (AbsItem item) {
		if (item != null) {
			float origin = item.Get<float>(key);
			switch (this.valueType) {
			case ValueType.Value:
				item.Set<float>(key, origin + this.value, origin, this);
				break;
			case ValueType.Percent:
				// No truncation here: origin 50 and value 15 give a delta of 7.5, so 57.5 is
				// stored.
				float delta = (float)(origin * this.value / 100);
				item.Set<float>(key, origin + delta, origin, this);
				break;
			}
		}
	}
}

// A operator to operate int values.
public class IntRefOperator : AbsRefValueOperator<int, int> {
	
	public IntRefOperator(string key, string refKey, int refValue, ValueType refValueType) :base ( key,  refKey,  refValue, refValueType, null) {
	}
	
	public IntRefOperator(string key, string refKey, int refValue, ValueType refValueType, object[] messages) :base ( key,  refKey,  refValue, refValueType, messages) {
	}
	
	public override void Operate (AbsItem item) {
		if (item != null) {
			int origin = item.Get<int>(key);
			switch (this.refValueType) {
			case ValueType.Value:
				// In Value mode refKey is never read; refValue is added directly to the value
				// under key.
				item.Set<int>(key, origin + this.refValue, origin, this);
				break;
			case ValueType.Percent:
				// The percentage is taken of the value under refKey, not of key: refOrigin 200 and
				// refValue -100 give a delta of -200, added to the value under key.
				int refOrigin = item.Get<int>(refKey);
				int delta = (int)(refOrigin * this.refValue / 100f);
				item.Set<int>(key, origin + delta, origin, this);
				break;
			}
		}
	}
}

// A operator to operate float values.
public class FloatRefOperator : AbsRefValueOperator<float, float> {

	public FloatRefOperator(string key, string refKey, float refValue, ValueType refValueType) :base ( key,  refKey,  refValue, refValueType, null) {
	}
		
	public FloatRefOperator(string key, string refKey, float refValue, ValueType refValueType, object[] messages) :base ( key,  refKey,  refValue, refValueType, messages) {
	}
	
	public override void Operate (AbsItem item) {
		if (item != null) {
			float origin = item.Get<float>(key);
			switch (this.refValueType) {
			case ValueType.Value:
				item.Set<float>(key, origin + this.refValue, origin, this);
				break;
			case ValueType.Percent:
				// Same rule as the int version without truncation: refOrigin 30 and refValue 50
				// give a delta of 15.
				float refOrigin = item.Get<float>(refKey);
				float delta = refOrigin * this.refValue / 100;
				item.Set<float>(key, origin + delta, origin, this);
				break;
			}
		}
	}
}
