/*
 * Builds chained, switch-like dispatch over a key and a list of boxed arguments. Each On call
 * wraps the key and arguments, and each Case is then checked in call order: it must still be
 * unhandled, its key must compare equal, and the argument count and runtime types must fit its
 * delegate. If all hold, the Case sets handled and runs the delegate. The first match wins and
 * every later Case or Default is skipped, while Default runs only when nothing before it matched.
 * Results go to the public result field, or to coroutine for the C variants, which store an
 * IEnumerator without advancing it; SwitchType and SwitchTypeC match on argument types alone, with
 * no key.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Jalrinor.Cs
{
    //
    // 摘要:
    //     提供一种方法来根据消息类型生成开关函数
    //
    // 类型参数:
    //   TMessageType:
    //     消息类型
    //
    //   TResult:
    //     返回值类型
    public class SwitchMessage<TMessageType,TResult> where TMessageType:IComparable
    {
        //
        // 摘要:
        //     判断开关中的操作是否已被处理
        public bool handled;

        //
        // 摘要:
        //     键
        public TMessageType messageType;

        //
        // 摘要:
        //     参数列表
        public object[] messages;
        //
        // 摘要:
        //     返回值
        public TResult result;

        // 摘要:
        //     创建对象
        //
        // 参数:
        //   messageType:
        //     键
        //
        //   messages:
        //     参数列表
        public SwitchMessage(TMessageType messageType, params object[] messages)
        {
            // The key is compared with each Case's key through IComparable.CompareTo, so a match
            // means CompareTo returns 0, not that Equals returns true.
            this.messageType = messageType;
            // With explicit arguments, messages holds them in order. Called with a single null,
            // messages itself is null and no Case can match, though Default still runs.
            this.messages = messages;
            // result stays at default(TResult), for example 0 for int, when no Case matches and no
            // Default is given.
            result = default(TResult);
        }

        // 摘要:
        //     列出要根据键匹配的多个选项
        //
        // 参数:
        //   messageType:
        //     键
        //
        //   messages:
        //     参数列表
        //
        // 类型参数:
        //   T0:
        //     键类型
        //
        //   T1:
        //     返回类型
        //
        // 返回结果:
        //     switch类
        public static SwitchMessage<T0,T1> On<T0,T1>(T0 messageType, params object[] messages) where T0:IComparable
        {
            // The enclosing type arguments play no part here: the new switch's key and result
            // types come from T0 and T1 alone.
            return new SwitchMessage<T0, T1>(messageType, messages);
        }
        //
        // 摘要:
        //     选项之一，它的键为 messageType
        //
        // 参数:
        //   messageType:
        //     键
        //
        //   action:
        //     若匹配成功则执行
        //
        // 返回结果:
        //     switch类
        public SwitchMessage<TMessageType, TResult> Case(TMessageType messageType, Action action)
        {
            // Once any Case or Default has run, every later call returns at once, so the first
            // matching Case in the chain wins.
            if (!handled)
            {
                // numArray is the same array as messages, not a copy.
                object[] numArray = messages;
                // A zero-argument Case matches only when the switch was built with no arguments:
                // On("save") matches it, On("save", 1) does not.
                if (this.messageType.CompareTo(messageType) == 0 && numArray != null && numArray.Length == 0)
                {
                    // handled is set before the delegate runs, so a delegate that throws still
                    // leaves the switch marked handled.
                    handled = true;
                    // The action's side effects are this overload's only output; result is left as
                    // it was.
                    action();
                }
            }
            // Returning this lets Case, Case and Default be chained in one expression.
            return this;
        }
        //
        // 摘要:
        //     选项之一，它的键为 messageType
        //
        // 参数:
        //   messageType:
        //     键
        //
        //   func:
        //     若匹配成功则执行
        //
        // 返回结果:
        //     switch类
        public SwitchMessage<TMessageType, TResult> Case(TMessageType messageType, Func<TResult> func)
        {
            if (!handled)
            {
                object[] numArray = messages;
                // CompareTo is called on the switch's own key, so a null key there throws. For
                // string keys, a null key passed to Case compares greater than zero and never
                // matches.
                if (this.messageType.CompareTo(messageType) == 0 && numArray != null && numArray.Length == 0)
                {
                    handled = true;
                    // The delegate's return value is stored in result, which the caller reads
                    // after the chain ends.
                    result = func();
                }
            }
            // The same instance comes back whether or not this Case matched, so a miss never
            // breaks the chain.
            return this;
        }
        //
        // 摘要:
        //     选项之一，它的键为 messageType
        //
        // 参数:
        //   messageType:
        //     键
        //
        //   func:
        //     若匹配成功则执行
        //
        // 类型参数:
        //   FResult:
        //     返回类型
        //
        // 返回结果:
        //     switch类
        public SwitchMessage<TMessageType, TResult> Case<FResult>(TMessageType messageType, Func<FResult> func)
        {
            if (!handled)
            {
                object[] numArray = messages;
                if (this.messageType.CompareTo(messageType) == 0 && numArray != null && numArray.Length == 0)
                {
                    handled = true;
                    // Convert.ChangeType turns the FResult value into TResult: a double 2.7
                    // becomes the int 3 and the string "42" becomes 42. A value with no such
                    // conversion throws InvalidCastException or FormatException.
                    result = (TResult)Convert.ChangeType(func(), typeof(TResult));
                }
            }
            return this;
        }
        //
        // 摘要:
        //     选项之一，它的键为 messageType
        //
        // 参数:
        //   messageType:
        //     键
        //
        //   action:
        //     若匹配成功则执行
        //
        // 类型参数:
        //   T1:
        //     参数类型
        //
        // 返回结果:
        //     switch类
        public SwitchMessage<TMessageType, TResult> Case<T1>(TMessageType messageType, Action<T1> action)
        {
            if (!handled)
            {
                object[] numArray = messages;
                // The key must match, there must be exactly one argument, and it must pass 'is
                // T1'. A null argument never passes, a derived type does, and a boxed int does not
                // pass for T1 = long.
                if (this.messageType.CompareTo(messageType) == 0 && numArray != null && numArray.Length == 1 && numArray[0] is T1)
                {
                    // Because handled is marked first, calling Case on this same switch from
                    // inside the action returns without running anything.
                    handled = true;
                    // The cast cannot fail here, because the 'is' test above has just passed for
                    // the same element.
                    action((T1)numArray[0]);
                }
            }
            return this;
        }
        //
        // 摘要:
        //     选项之一，它的键为 messageType
        //
        // 参数:
        //   messageType:
        //     键
        //
        //   func:
        //     若匹配成功则执行
        //
        // 类型参数:
        //   T1:
        //     参数类型
        //
        // 返回结果:
        //     switch类
        public SwitchMessage<TMessageType, TResult> Case<T1>(TMessageType messageType, Func<T1, TResult> func)
        {
            if (!handled)
            {
                object[] numArray = messages;
                // Example: a switch from On<string, int>("len", "abc") matches Case<string>("len",
                // s => s.Length) on both the key and the string argument, and result becomes 3.
                if (this.messageType.CompareTo(messageType) == 0 && numArray != null && numArray.Length == 1 && numArray[0] is T1)
                {
                    handled = true;
                    result = func((T1)numArray[0]);
                }
            }
            return this;
        }
        //
        // 摘要:
        //     选项之一，它的键为 messageType
        //
        // 参数:
        //   messageType:
        //     键
        //
        //   func:
        //     若匹配成功则执行
        //
        // 类型参数:
        //   T1:
        //     参数类型
        //
        //   FResult:
        //     返回类型
        //
        // 返回结果:
        //     switch类
        public SwitchMessage<TMessageType, TResult> Case<T1, FResult>(TMessageType messageType, Func<T1, FResult> func)
        {
            if (!handled)
            {
                object[] numArray = messages;
                // The argument check happens at run time: 'is T1' uses the boxed element's real
                // type, not the static type the caller passed it as.
                if (this.messageType.CompareTo(messageType) == 0 && numArray != null && numArray.Length == 1 && numArray[0] is T1)
                {
                    handled = true;
                    // The function's FResult output is converted to TResult after it returns; with
                    // TResult string and an int output of 7, result becomes "7".
                    result = (TResult)Convert.ChangeType(func((T1)numArray[0]), typeof(TResult));
                }
            }
            return this;
        }
        //
        // 摘要:
        //     选项之一，它的键为 messageType
        //
        // 参数:
        //   messageType:
        //     键
        //
        //   action:
        //     若匹配成功则执行
        //
        // 类型参数:
        //   T1:
        //     参数类型1
        //
        //   T2:
        //     参数类型2
        //
        // 返回结果:
        //     switch类
        public SwitchMessage<TMessageType, TResult> Case<T1, T2>(TMessageType messageType, Action<T1, T2> action)
        {
            if (!handled)
            {
                object[] numArray = messages;
                // Argument types are tested in position order: On(key, 1, "a") matches Case<int,
                // string> but not Case<string, int>.
                if (this.messageType.CompareTo(messageType) == 0 && numArray != null && numArray.Length == 2 && numArray[0] is T1 && numArray[1] is T2)
                {
                    handled = true;
                    action((T1)numArray[0], (T2)numArray[1]);
                }
            }
            return this;
        }
        //
        // 摘要:
        //     选项之一，它的键为 messageType
        //
        // 参数:
        //   messageType:
        //     键
        //
        //   func:
        //     若匹配成功则执行
        //
        // 类型参数:
        //   T1:
        //     参数类型1
        //
        //   T2:
        //     参数类型2
        //
        // 返回结果:
        //     switch类
        public SwitchMessage<TMessageType, TResult> Case<T1, T2>(TMessageType messageType, Func<T1, T2, TResult> func)
        {
            if (!handled)
            {
                object[] numArray = messages;
                // Worked trace: On<string, int>("add", 2, 3) against Case<int, int>("add", (a, b)
                // => a + b). CompareTo gives 0, Length is 2 and both items are int, so handled
                // turns true and result is 5.
                if (this.messageType.CompareTo(messageType) == 0 && numArray != null && numArray.Length == 2 && numArray[0] is T1 && numArray[1] is T2)
                {
                    handled = true;
                    // result takes the function's TResult value directly, with no conversion.
                    result = func((T1)numArray[0], (T2)numArray[1]);
                }
            }
            return this;
        }
        //
        // 摘要:
        //     选项之一，它的键为 messageType
        //
        // 参数:
        //   messageType:
        //     键
        //
        //   func:
        //     若匹配成功则执行
        //
        // 类型参数:
        //   T1:
        //     参数类型1
        //
        //   T2:
        //     参数类型2
        //
        //   FResult:
        //     返回类型
        //
        // 返回结果:
        //     switch类
        public SwitchMessage<TMessageType, TResult> Case<T1, T2, FResult>(TMessageType messageType, Func<T1, T2, FResult> func)
        {
            if (!handled)
            {
                object[] numArray = messages;
                if (this.messageType.CompareTo(messageType) == 0 && numArray != null && numArray.Length == 2 && numArray[0] is T1 && numArray[1] is T2)
                {
                    handled = true;
                    // The conversion runs after handled is already true, so if it throws and the
                    // caller keeps using this switch, later Cases and Default still do not run.
                    result = (TResult)Convert.ChangeType(func((T1)numArray[0], (T2)numArray[1]), typeof(TResult));
                }
            }
            return this;
        }
        //
        // 摘要:
        //     选项之一，它的键为 messageType
        //
        // 参数:
        //   messageType:
        //     键
        //
        //   action:
        //     若匹配成功则执行
        //
        // 类型参数:
        //   T1:
        //     参数类型1
        //
        //   T2:
        //     参数类型2
        //
        //   T3:
        //     参数类型3
        //
        // 返回结果:
        //     switch类
        public SwitchMessage<TMessageType, TResult> Case<T1, T2, T3>(TMessageType messageType, Action<T1, T2, T3> action)
        {
            if (!handled)
            {
                object[] numArray = messages;
                // Exactly three arguments are required. A switch built with two or four arguments
                // never reaches the type checks, because && stops at the Length test.
                if (this.messageType.CompareTo(messageType) == 0 && numArray != null && numArray.Length == 3 && numArray[0] is T1 && numArray[1] is T2 && numArray[2] is T3)
                {
                    handled = true;
                    // Each element is unboxed or reference-cast only after the preceding 'is' test
                    // has shown that the cast succeeds.
                    action((T1)numArray[0], (T2)numArray[1], (T3)numArray[2]);
                }
            }
            return this;
        }
        //
        // 摘要:
        //     选项之一，它的键为 messageType
        //
        // 参数:
        //   messageType:
        //     键
        //
        //   func:
        //     若匹配成功则执行
        //
        // 类型参数:
        //   T1:
        //     参数类型1
        //
        //   T2:
        //     参数类型2
        //
        //   T3:
        //     参数类型3
        //
        // 返回结果:
        //     switch类
        public SwitchMessage<TMessageType, TResult> Case<T1, T2, T3>(TMessageType messageType, Func<T1, T2, T3, TResult> func)
        {
            if (!handled)
            {
                object[] numArray = messages;
                // Type parameters may be base types or interfaces: Case<object, object, object>
                // matches any three non-null arguments, so placing it first shadows more specific
                // three-argument Cases.
                if (this.messageType.CompareTo(messageType) == 0 && numArray != null && numArray.Length == 3 && numArray[0] is T1 && numArray[1] is T2 && numArray[2] is T3)
                {
                    handled = true;
                    result = func((T1)numArray[0], (T2)numArray[1], (T3)numArray[2]);
                }
            }
            return this;
        }
        //
        // 摘要:
        //     选项之一，它的键为 messageType
        //
        // 参数:
        //   messageType:
        //     键
        //
        //   func:
        //     若匹配成功则执行
        //
        // 类型参数:
        //   T1:
        //     参数类型1
        //
        //   T2:
        //     参数类型2
        //
        //   T3:
        //     参数类型3
        //
        //   FResult:
        //     返回类型
        //
        // 返回结果:
        //     switch类
        public SwitchMessage<TMessageType, TResult> Case<T1, T2, T3, FResult>(TMessageType messageType, Func<T1, T2, T3, FResult> func)
        {
            if (!handled)
            {
                object[] numArray = messages;
                // With an enum key, a switch on State.Run with three arguments matches only a Case
                // whose key is also State.Run, since CompareTo on two equal enum values gives 0.
                if (this.messageType.CompareTo(messageType) == 0 && numArray != null && numArray.Length == 3 && numArray[0] is T1 && numArray[1] is T2 && numArray[2] is T3)
                {
                    handled = true;
                    // Convert.ChangeType rounds when it narrows floating values to integers, going
                    // to the nearest even number on a tie: 2.5 becomes 2 and 3.5 becomes 4.
                    result = (TResult)Convert.ChangeType(func((T1)numArray[0], (T2)numArray[1], (T3)numArray[2]), typeof(TResult));
                }
            }
            return this;
        }
        //
        // 摘要:
        //     选项之一，它的键为 messageType
        //
        // 参数:
        //   messageType:
        //     键
        //
        //   action:
        //     若匹配成功则执行
        //
        // 类型参数:
        //   T1:
        //     参数类型1
        //
        //   T2:
        //     参数类型2
        //
        //   T3:
        //     参数类型3
        //
        //   T4:
        //     参数类型4
        //
        // 返回结果:
        //     switch类
        public SwitchMessage<TMessageType, TResult> Case<T1, T2, T3, T4>(TMessageType messageType, Action<T1, T2, T3, T4> action)
        {
            if (!handled)
            {
                object[] numArray = messages;
                // Four arguments is the largest count any Case here accepts, so a switch built
                // with five or more can only reach Default.
                if (this.messageType.CompareTo(messageType) == 0 && numArray != null && numArray.Length == 4 && numArray[0] is T1 && numArray[1] is T2 && numArray[2] is T3 && numArray[3] is T4)
                {
                    handled = true;
                    action((T1)numArray[0], (T2)numArray[1], (T3)numArray[2], (T4)numArray[3]);
                }
            }
            return this;
        }
        //
        // 摘要:
        //     选项之一，它的键为 messageType
        //
        // 参数:
        //   messageType:
        //     键
        //
        //   func:
        //     若匹配成功则执行
        //
        // 类型参数:
        //   T1:
        //     参数类型1
        //
        //   T2:
        //     参数类型2
        //
        //   T3:
        //     参数类型3
        //
        //   T4:
        //     参数类型4
        //
        // 返回结果:
        //     switch类
        public SwitchMessage<TMessageType, TResult> Case<T1, T2, T3, T4>(TMessageType messageType, Func<T1, T2, T3, T4, TResult> func)
        {
            if (!handled)
            {
                object[] numArray = messages;
                // Each element is checked against its own type parameter, index 0 against T1
                // through index 3 against T4, and one mismatch rejects the whole Case.
                if (this.messageType.CompareTo(messageType) == 0 && numArray != null && numArray.Length == 4 && numArray[0] is T1 && numArray[1] is T2 && numArray[2] is T3 && numArray[3] is T4)
                {
                    handled = true;
                    result = func((T1)numArray[0], (T2)numArray[1], (T3)numArray[2], (T4)numArray[3]);
                }
            }
            return this;
        }
        //
        // 摘要:
        //     选项之一，它的键为 messageType
        //
        // 参数:
        //   messageType:
        //     键
        //
        //   func:
        //     若匹配成功则执行
        //
        // 类型参数:
        //   T1:
        //     参数类型1
        //
        //   T2:
        //     参数类型2
        //
        //   T3:
        //     参数类型3
        //
        //   T4:
        //     参数类型4
        //
        //   FResult:
        //     返回类型
        //
        // 返回结果:
        //     switch类
        public SwitchMessage<TMessageType, TResult> Case<T1, T2, T3, T4, FResult>(TMessageType messageType, Func<T1, T2, T3, T4, FResult> func)
        {
            if (!handled)
            {
                object[] numArray = messages;
                if (this.messageType.CompareTo(messageType) == 0 && numArray != null && numArray.Length == 4 && numArray[0] is T1 && numArray[1] is T2 && numArray[2] is T3 && numArray[3] is T4)
                {
                    handled = true;
                    // A null FResult output converts to null for a reference TResult, but
                    // Convert.ChangeType throws on null for a value-type TResult.
                    result = (TResult)Convert.ChangeType(func((T1)numArray[0], (T2)numArray[1], (T3)numArray[2], (T4)numArray[3]), typeof(TResult));
                }
            }
            return this;
        }
        //
        // 摘要:
        //     默认选项
        //
        // 参数:
        //   action:
        //     若匹配成功则执行
        //
        // 返回结果:
        //     switch类
        public SwitchMessage<TMessageType, TResult> Default(Action action)
        {
            // Default ignores the key and the arguments and runs whenever nothing earlier matched.
            // Placed before a Case, it claims the switch and that Case is skipped.
            if (!handled)
            {
                handled = true;
                // After an Action Default runs, result still holds default(TResult), since no Case
                // had set it.
                action();
            }
            return this;
        }
        //
        // 摘要:
        //     默认选项
        //
        // 参数:
        //   func:
        //     若匹配成功则执行
        //
        // 返回结果:
        //     switch类
        public SwitchMessage<TMessageType, TResult> Default(Func<TResult> func)
        {
            if (!handled)
            {
                handled = true;
                // Supplies the fallback result. Without a Default, an unmatched switch keeps
                // result at default(TResult).
                result = func();
            }
            return this;
        }
        //
        // 摘要:
        //     默认选项
        //
        // 参数:
        //   func:
        //     若匹配成功则执行
        //
        // 类型参数:
        //   FResult:
        //     返回类型
        //
        // 返回结果:
        //     switch类
        public SwitchMessage<TMessageType, TResult> Default<FResult>(Func<FResult> func)
        {
            if (!handled)
            {
                handled = true;
                // The fallback value goes through Convert.ChangeType into TResult, with the same
                // rounding and exceptions as the FResult Cases.
                result = (TResult)Convert.ChangeType(func(), typeof(TResult));
            }
            return this;
        }
    }

    //
    // 摘要:
    //     提供一种方法来根据消息类型生成开关函数
    //
    // 类型参数:
    //   TMessageType:
    //     消息类型
    public class SwitchMessageC<TMessageType> where TMessageType : IComparable
    {
        //
        // 摘要:
        //     判断开关中的操作是否已被处理
        public bool handled;

        //
        // 摘要:
        //     键
        public TMessageType messageType;

        //
        // 摘要:
        //     参数列表
        public object[] messages;

        /// <summary>
        /// Holds the enumerator returned by the matching branch, and stays null when nothing
        /// matches and there is no Default. The switch never advances it, so the caller must drive
        /// it, for example by handing it to StartCoroutine.
        /// </summary>
        public IEnumerator coroutine;
        //
        // 摘要:
        //     创建对象
        //
        // 参数:
        //   messageType:
        //     键
        //
        //   messages:
        //     参数列表
        public SwitchMessageC(TMessageType messageType, params object[] messages)
        {
            // Unlike SwitchMessage there is no result field; coroutine is the only output.
            this.messageType = messageType;
            this.messages = messages;
        }

        //
        // 摘要:
        //     列出要根据键匹配的多个选项
        //
        // 参数:
        //   messageType:
        //     键
        //
        //   messages:
        //     参数列表
        //
        // 类型参数:
        //   T0:
        //     键类型
        //
        // 返回结果:
        //     switch类
        public static SwitchMessageC<T0> On<T0>(T0 messageType, params object[] messages) where T0 : IComparable
        {
            // T0 alone fixes the new switch's key type; the enclosing TMessageType is not used.
            return new SwitchMessageC<T0>(messageType, messages);
        }

        //
        // 摘要:
        //     选项之一，它的键为 messageType
        //
        // 参数:
        //   messageType:
        //     键
        //
        //   func:
        //     若匹配成功则执行
        //
        // 返回结果:
        //     switch类
        public SwitchMessageC<TMessageType> Case(TMessageType messageType, Func<IEnumerator> func)
        {
            // The same first-match rule as SwitchMessage applies: once handled is set, later Cases
            // and Default leave coroutine as it is.
            if (!handled)
            {
                object[] numArray = messages;
                // A zero-argument Case needs a switch built with no arguments and a non-null
                // switch key for CompareTo.
                if (this.messageType.CompareTo(messageType) == 0 && numArray != null && numArray.Length == 0)
                {
                    handled = true;
                    // If func is an iterator method, calling it here only creates the enumerator;
                    // its body does not start until something calls MoveNext.
                    coroutine = func();
                }
            }
            return this;
        }

        //
        // 摘要:
        //     选项之一，它的键为 messageType
        //
        // 参数:
        //   messageType:
        //     键
        //
        //   func:
        //     若匹配成功则执行
        //
        // 类型参数:
        //   T1:
        //     参数类型
        //
        // 返回结果:
        //     switch类
        public SwitchMessageC<TMessageType> Case<T1>(TMessageType messageType, Func<T1, IEnumerator> func)
        {
            if (!handled)
            {
                object[] numArray = messages;
                // One argument is required, and it must pass 'is T1'. A null argument never does,
                // so it falls through to Default.
                if (this.messageType.CompareTo(messageType) == 0 && numArray != null && numArray.Length == 1 && numArray[0] is T1)
                {
                    handled = true;
                    // Example: a switch from On("wait", 2f) with Case<float>("wait", Wait) calls
                    // Wait(2f) and keeps its enumerator, but an argument of 2 as an int would not
                    // pass 'is float'.
                    coroutine = func((T1)numArray[0]);
                }
            }
            return this;
        }

        //
        // 摘要:
        //     选项之一，它的键为 messageType
        //
        // 参数:
        //   messageType:
        //     键
        //
        //   func:
        //     若匹配成功则执行
        //
        // 类型参数:
        //   T1:
        //     参数类型1
        //
        //   T2:
        //     参数类型2
        //
        // 返回结果:
        //     switch类
        public SwitchMessageC<TMessageType> Case<T1, T2>(TMessageType messageType, Func<T1, T2, IEnumerator> func)
        {
            if (!handled)
            {
                object[] numArray = messages;
                // Arguments are checked by position: On(key, 1, "a") suits Case<int, string> only.
                if (this.messageType.CompareTo(messageType) == 0 && numArray != null && numArray.Length == 2 && numArray[0] is T1 && numArray[1] is T2)
                {
                    handled = true;
                    coroutine = func((T1)numArray[0], (T2)numArray[1]);
                }
            }
            return this;
        }

        //
        // 摘要:
        //     选项之一，它的键为 messageType
        //
        // 参数:
        //   messageType:
        //     键
        //
        //   func:
        //     若匹配成功则执行
        //
        // 类型参数:
        //   T1:
        //     参数类型1
        //
        //   T2:
        //     参数类型2
        //
        //   T3:
        //     参数类型3
        //
        // 返回结果:
        //     switch类
        public SwitchMessageC<TMessageType> Case<T1, T2, T3>(TMessageType messageType, Func<T1, T2, T3, IEnumerator> func)
        {
            if (!handled)
            {
                object[] numArray = messages;
                // Exactly three arguments are needed, each tested against its own type parameter
                // before any cast.
                if (this.messageType.CompareTo(messageType) == 0 && numArray != null && numArray.Length == 3 && numArray[0] is T1 && numArray[1] is T2 && numArray[2] is T3)
                {
                    handled = true;
                    coroutine = func((T1)numArray[0], (T2)numArray[1], (T3)numArray[2]);
                }
            }
            return this;
        }
        //
        // 摘要:
        //     选项之一，它的键为 messageType
        //
        // 参数:
        //   messageType:
        //     键
        //
        //   func:
        //     若匹配成功则执行
        //
        // 类型参数:
        //   T1:
        //     参数类型1
        //
        //   T2:
        //     参数类型2
        //
        //   T3:
        //     参数类型3
        //
        //   T4:
        //     参数类型4
        //
        // 返回结果:
        //     switch类
        public SwitchMessageC<TMessageType> Case<T1, T2, T3, T4>(TMessageType messageType, Func<T1, T2, T3, T4, IEnumerator> func)
        {
            if (!handled)
            {
                object[] numArray = messages;
                // Four arguments is the most this class matches; larger argument lists reach only
                // Default.
                if (this.messageType.CompareTo(messageType) == 0 && numArray != null && numArray.Length == 4 && numArray[0] is T1 && numArray[1] is T2 && numArray[2] is T3 && numArray[3] is T4)
                {
                    handled = true;
                    coroutine = func((T1)numArray[0], (T2)numArray[1], (T3)numArray[2], (T4)numArray[3]);
                }
            }
            return this;
        }
        //
        // 摘要:
        //     默认选项
        //
        // 参数:
        //   func:
        //     若匹配成功则执行
        //
        // 返回结果:
        //     switch类
        public SwitchMessageC<TMessageType> Default(Func<IEnumerator> func)
        {
            // Runs only when no Case above matched, whatever the key and the arguments.
            if (!handled)
            {
                handled = true;
                coroutine = func();
            }
            return this;
        }
    }


    //
    // 摘要:
    //     提供一种方法来根据值的类型生成开关函数
    public sealed class SwitchType<TResult>
    {
        /// <summary>
        /// This field is private, so unlike SwitchMessage a caller cannot read or reset the matched
        /// state; only result is public.
        /// </summary>
        private bool handled;
        /// <summary>
        /// The arguments being switched on. There is no key, so Cases differ only by argument count
        /// and runtime types.
        /// </summary>
        private object[] messages;
        //
        // 摘要:
        //     返回值
        public TResult result;

        // 摘要:
        //     创建对象
        //
        // 参数:
        //   values:
        //     参数列表
        public SwitchType(params object[] messages)
        {
            this.messages = messages;
            // result stays at default(TResult) when no Case or Default runs.
            result = default(TResult);
        }
        //
        // 摘要:
        //     列出要根据类名称匹配的多个选项
        //
        // 参数:
        //   values:
        //     参数列表
        //
        // 类型参数:
        //   T0:
        //     返回类型
        //
        // 返回结果:
        //     switch类
        public static SwitchType<T0> On<T0>(params object[] values)
        {
            // Builds a switch whose result type is T0; the enclosing TResult is unrelated.
            return new SwitchType<T0>(values);
        }
        //
        // 摘要:
        //     列出要根据类名称匹配的多个选项
        //
        // 参数:
        //   values:
        //     参数列表
        //
        // 返回结果:
        //     switch类
        public static SwitchType<int> On(params object[] values)
        {
            // Fixes the result type to int, so result is 0 when nothing matches.
            return new SwitchType<int>(values);
        }
        //
        // 摘要:
        //     选项之一，它的类类型是 T1
        //
        // 参数:
        //   action:
        //     当switch中的对象与此匹配则执行
        //
        // 类型参数:
        //   T1:
        //     参数类型
        //
        // 返回结果:
        //     switch类
        public SwitchType<TResult> Case<T1>(Action<T1> action)
        {
            // The first match wins, so order Cases from most to least specific: a Case<object>
            // placed before Case<string> catches every non-null string.
            if (!handled)
            {
                object[] numArray = messages;
                // Exactly one argument is needed: On(3.5) matches Case<double> but not Case<int>,
                // since a boxed double is not an int.
                if (numArray != null && numArray.Length == 1 && numArray[0] is T1)
                {
                    handled = true;
                    // This overload produces no value, so result keeps what it had, which is
                    // default(TResult) on a fresh switch.
                    action((T1)numArray[0]);
                }
            }
            return this;
        }
        //
        // 摘要:
        //     选项之一，它的类类型是 T1
        //
        // 参数:
        //   func:
        //     当switch中的对象与此匹配则执行
        //
        // 类型参数:
        //   T1:
        //     参数类型
        //
        // 返回结果:
        //     switch类
        public SwitchType<TResult> Case<T1>(Func<T1, TResult> func)
        {
            if (!handled)
            {
                object[] numArray = messages;
                if (numArray != null && numArray.Length == 1 && numArray[0] is T1)
                {
                    handled = true;
                    // Example: for On<string>(7), Case<int>(n => "n=" + n) runs with n = 7, and
                    // result becomes "n=7".
                    result = func((T1)numArray[0]);
                }
            }
            return this;
        }
        //
        // 摘要:
        //     选项之一，它的类类型是 T1
        //
        // 参数:
        //   func:
        //     当switch中的对象与此匹配则执行
        //
        // 类型参数:
        //   T1:
        //     参数类型
        //
        //   FResult:
        //     返回类型
        //
        // 返回结果:
        //     switch类
        public SwitchType<TResult> Case<T1, FResult>(Func<T1, FResult> func)
        {
            if (!handled)
            {
                object[] numArray = messages;
                if (numArray != null && numArray.Length == 1 && numArray[0] is T1)
                {
                    handled = true;
                    // The FResult output goes through Convert.ChangeType: with TResult int, an
                    // output of "12" becomes 12 and "x" throws FormatException.
                    result = (TResult)Convert.ChangeType(func((T1)numArray[0]), typeof(TResult));
                }
            }
            return this;
        }
        //
        // 摘要:
        //     选项之一，它的类类型是 T1、T2
        //
        // 参数:
        //   action:
        //     当switch中的对象与此匹配则执行
        //
        // 类型参数:
        //   T1:
        //    参数类型1
        //
        //   T2:
        //    参数类型2
        //
        // 返回结果:
        //     switch类
        public SwitchType<TResult> Case<T1, T2>(Action<T1, T2> action)
        {
            if (!handled)
            {
                object[] numArray = messages;
                // Both positions must match: On(1, "a") fits Case<int, string>, but On("a", 1)
                // does not.
                if (numArray != null && numArray.Length == 2 && numArray[0] is T1 && numArray[1] is T2)
                {
                    handled = true;
                    action((T1)numArray[0], (T2)numArray[1]);
                }
            }
            return this;
        }
        //
        // 摘要:
        //     选项之一，它的类类型是 T1、T2
        //
        // 参数:
        //   func:
        //     当switch中的对象与此匹配则执行
        //
        // 类型参数:
        //   T1:
        //    参数类型1
        //
        //   T2:
        //    参数类型2
        //
        // 返回结果:
        //     switch类
        public SwitchType<TResult> Case<T1, T2>(Func<T1, T2, TResult> func)
        {
            if (!handled)
            {
                object[] numArray = messages;
                // Exactly two arguments are needed; a null in either position fails its 'is' test
                // and the Case is skipped.
                if (numArray != null && numArray.Length == 2 && numArray[0] is T1 && numArray[1] is T2)
                {
                    handled = true;
                    result = func((T1)numArray[0], (T2)numArray[1]);
                }
            }
            return this;
        }
        //
        // 摘要:
        //     选项之一，它的类类型是 T1、T2
        //
        // 参数:
        //   func:
        //     当switch中的对象与此匹配则执行
        //
        // 类型参数:
        //   T1:
        //    参数类型1
        //
        //   T2:
        //    参数类型2
        //
        //   FResult:
        //     返回类型
        //
        // 返回结果:
        //     switch类
        public SwitchType<TResult> Case<T1, T2, FResult>(Func<T1, T2, FResult> func)
        {
            if (!handled)
            {
                object[] numArray = messages;
                if (numArray != null && numArray.Length == 2 && numArray[0] is T1 && numArray[1] is T2)
                {
                    handled = true;
                    // handled is already true when the conversion runs, so a conversion error
                    // leaves the switch claimed.
                    result = (TResult)Convert.ChangeType(func((T1)numArray[0], (T2)numArray[1]), typeof(TResult));
                }
            }
            return this;
        }
        //
        // 摘要:
        //     选项之一，它的类类型是 T1、T2、T3
        //
        // 参数:
        //   action:
        //     当switch中的对象与此匹配则执行
        //
        // 类型参数:
        //   T1:
        //     参数类型
        //
        //   T2:
        //    参数类型2
        //
        //   T3:
        //    参数类型3
        //
        // 返回结果:
        //     switch类
        public SwitchType<TResult> Case<T1, T2, T3>(Action<T1, T2, T3> action)
        {
            if (!handled)
            {
                object[] numArray = messages;
                // Exactly three arguments are needed, tested left to right. && stops at the first
                // failing test, so later casts never see a mismatched element.
                if (numArray != null && numArray.Length == 3 && numArray[0] is T1 && numArray[1] is T2 && numArray[2] is T3)
                {
                    handled = true;
                    action((T1)numArray[0], (T2)numArray[1], (T3)numArray[2]);
                }
            }
            return this;
        }
        //
        // 摘要:
        //     选项之一，它的类类型是 T1、T2、T3
        //
        // 参数:
        //   func:
        //     当switch中的对象与此匹配则执行
        //
        // 类型参数:
        //   T1:
        //     参数类型
        //
        //   T2:
        //    参数类型2
        //
        //   T3:
        //    参数类型3
        //
        // 返回结果:
        //     switch类
        public SwitchType<TResult> Case<T1, T2, T3>(Func<T1, T2, T3, TResult> func)
        {
            if (!handled)
            {
                object[] numArray = messages;
                if (numArray != null && numArray.Length == 3 && numArray[0] is T1 && numArray[1] is T2 && numArray[2] is T3)
                {
                    handled = true;
                    // The function's own return type is TResult here, so no conversion is applied.
                    result = func((T1)numArray[0], (T2)numArray[1], (T3)numArray[2]);
                }
            }
            return this;
        }
        //
        // 摘要:
        //     选项之一，它的类类型是 T1、T2、T3
        //
        // 参数:
        //   func:
        //     当switch中的对象与此匹配则执行
        //
        // 类型参数:
        //   T1:
        //     参数类型
        //
        //   T2:
        //    参数类型2
        //
        //   T3:
        //    参数类型3
        //
        //   FResult:
        //     返回类型
        //
        // 返回结果:
        //     switch类
        public SwitchType<TResult> Case<T1, T2, T3, FResult>(Func<T1, T2, T3, FResult> func)
        {
            if (!handled)
            {
                object[] numArray = messages;
                if (numArray != null && numArray.Length == 3 && numArray[0] is T1 && numArray[1] is T2 && numArray[2] is T3)
                {
                    handled = true;
                    // Narrowing from double to int rounds: an output of 2.7 gives 3 and 2.5 gives
                    // 2.
                    result = (TResult)Convert.ChangeType(func((T1)numArray[0], (T2)numArray[1], (T3)numArray[2]), typeof(TResult));
                }
            }
            return this;
        }
        //
        // 摘要:
        //     选项之一，它的类类型是 T1、T2、T3、T4
        //
        // 参数:
        //   action:
        //     当switch中的对象与此匹配则执行
        //
        // 类型参数:
        //   T1:
        //     参数类型
        //
        //   T2:
        //    参数类型2
        //
        //   T3:
        //    参数类型3
        //
        //   T4:
        //    参数类型4
        //
        // 返回结果:
        //     switch类
        public SwitchType<TResult> Case<T1, T2, T3, T4>(Action<T1, T2, T3, T4> action)
        {
            if (!handled)
            {
                object[] numArray = messages;
                // Four arguments is the most any Case accepts; longer argument lists fall to
                // Default.
                if (numArray != null && numArray.Length == 4 && numArray[0] is T1 && numArray[1] is T2 && numArray[2] is T3 && numArray[3] is T4)
                {
                    handled = true;
                    action((T1)numArray[0], (T2)numArray[1], (T3)numArray[2], (T4)numArray[3]);
                }
            }
            return this;
        }
        //
        // 摘要:
        //     选项之一，它的类类型是 T1、T2、T3、T4
        //
        // 参数:
        //   func:
        //     当switch中的对象与此匹配则执行
        //
        // 类型参数:
        //   T1:
        //     参数类型
        //
        //   T2:
        //    参数类型2
        //
        //   T3:
        //    参数类型3
        //
        //   T4:
        //    参数类型4
        //
        // 返回结果:
        //     switch类
        public SwitchType<TResult> Case<T1, T2, T3, T4>(Func<T1, T2, T3, T4, TResult> func)
        {
            if (!handled)
            {
                object[] numArray = messages;
                if (numArray != null && numArray.Length == 4 && numArray[0] is T1 && numArray[1] is T2 && numArray[2] is T3 && numArray[3] is T4)
                {
                    handled = true;
                    // Each of the four elements is cast to its type parameter only after all four
                    // 'is' tests have passed.
                    result = func((T1)numArray[0], (T2)numArray[1], (T3)numArray[2], (T4)numArray[3]);
                }
            }
            return this;
        }
        //
        // 摘要:
        //     选项之一，它的类类型是 T1、T2、T3、T4
        //
        // 参数:
        //   func:
        //     当switch中的对象与此匹配则执行
        //
        // 类型参数:
        //   T1:
        //     参数类型
        //
        //   T2:
        //    参数类型2
        //
        //   T3:
        //    参数类型3
        //
        //   T4:
        //    参数类型4
        //
        //   FResult:
        //     返回类型
        //
        // 返回结果:
        //     switch类
        public SwitchType<TResult> Case<T1, T2, T3, T4, FResult>(Func<T1, T2, T3, T4, FResult> func)
        {
            if (!handled)
            {
                object[] numArray = messages;
                if (numArray != null && numArray.Length == 4 && numArray[0] is T1 && numArray[1] is T2 && numArray[2] is T3 && numArray[3] is T4)
                {
                    handled = true;
                    // A null output converts to null for a reference TResult and throws for a
                    // value-type TResult.
                    result = (TResult)Convert.ChangeType(func((T1)numArray[0], (T2)numArray[1], (T3)numArray[2], (T4)numArray[3]), typeof(TResult));
                }
            }
            return this;
        }
        //
        // 摘要:
        //     默认选项。
        //
        // 参数:
        //   action:
        //     当switch中的对象与此匹配则执行
        //
        // 返回结果:
        //     switch类
        public SwitchType<TResult> Default(Action action)
        {
            // Matches whatever the arguments are, even a null argument array, but only while no
            // earlier branch has matched.
            if (!handled)
            {
                handled = true;
                action();
            }
            return this;
        }
        //
        // 摘要:
        //     默认选项。
        //
        // 参数:
        //   func:
        //     当switch中的对象与此匹配则执行
        //
        // 返回结果:
        //     switch类
        public SwitchType<TResult> Default(Func<TResult> func)
        {
            if (!handled)
            {
                handled = true;
                // Sets the fallback result; if a Case already matched, result keeps that Case's
                // value.
                result = func();
            }
            return this;
        }
        //
        // 摘要:
        //     默认选项。
        //
        // 参数:
        //   func:
        //     当switch中的对象与此匹配则执行
        //
        // 类型参数:
        //   FResult:
        //     返回类型
        //
        // 返回结果:
        //     switch类
        public SwitchType<TResult> Default<FResult>(Func<FResult> func)
        {
            if (!handled)
            {
                handled = true;
                // The fallback value is converted to TResult the same way as in the FResult Cases.
                result = (TResult)Convert.ChangeType(func(), typeof(TResult));
            }
            return this;
        }
    }

    /// <summary>
    /// A type-based switch whose branches return IEnumerator. The matched branch's enumerator is
    /// stored in coroutine and is not advanced.
    /// </summary>
    public sealed class SwitchTypeC
    {
        private bool handled;
        private object[] messages;

        /// <summary>
        /// Null until a branch matches. The caller drives the stored enumerator, for example by
        /// passing it to StartCoroutine.
        /// </summary>
        public IEnumerator coroutine;
        //
        // 摘要:
        //     创建对象
        //
        // 参数:
        //   values:
        //     参数列表
        public SwitchTypeC(params object[] messages)
        {
            // Passing a single null as the argument list leaves messages null, so only Default can
            // match.
            this.messages = messages;
        }
        //
        // 摘要:
        //     列出要根据类名称匹配的多个选项
        //
        // 参数:
        //   values:
        //     参数列表
        //
        // 返回结果:
        //     switch类
        public static SwitchTypeC On(params object[] values)
        {
            // Wraps the arguments; the chain that follows picks at most one branch to produce
            // coroutine.
            return new SwitchTypeC(values);
        }
        //
        // 摘要:
        //     选项之一，无参数
        //
        // 参数:
        //   func:
        //     当switch中的对象与此匹配则执行
        //
        // 返回结果:
        //     switch类
        public SwitchTypeC Case(Func<IEnumerator> func)
        {
            if (!handled)
            {
                object[] numArray = messages;
                // Matches only an empty argument list, as made by On() with no arguments.
                if (numArray != null && numArray.Length == 0)
                {
                    handled = true;
                    coroutine = func();
                }
            }
            return this;
        }
        //
        // 摘要:
        //     选项之一，它的类类型是 T1
        //
        // 参数:
        //   func:
        //     当switch中的对象与此匹配则执行
        //
        // 类型参数:
        //   T1:
        //     参数类型
        //
        // 返回结果:
        //     switch类
        public SwitchTypeC Case<T1>(Func<T1, IEnumerator> func)
        {
            if (!handled)
            {
                object[] numArray = messages;
                // Needs one argument of type T1: On("idle") matches Case<string>, and coroutine
                // becomes that branch's enumerator.
                if (numArray != null && numArray.Length == 1 && numArray[0] is T1)
                {
                    handled = true;
                    coroutine = func((T1)numArray[0]);
                }
            }
            return this;
        }
        //
        // 摘要:
        //     选项之一，它的类类型是 T1、T2
        //
        // 参数:
        //   func:
        //     当switch中的对象与此匹配则执行
        //
        // 类型参数:
        //   T1:
        //    参数类型1
        //
        //   T2:
        //    参数类型2
        //
        // 返回结果:
        //     switch类
        public SwitchTypeC Case<T1, T2>(Func<T1, T2, IEnumerator> func)
        {
            if (!handled)
            {
                object[] numArray = messages;
                // Positions are checked in order, T1 against the first argument and T2 against the
                // second.
                if (numArray != null && numArray.Length == 2 && numArray[0] is T1 && numArray[1] is T2)
                {
                    handled = true;
                    coroutine = func((T1)numArray[0], (T2)numArray[1]);
                }
            }
            return this;
        }
        //
        // 摘要:
        //     选项之一，它的类类型是 T1、T2、T3
        //
        // 参数:
        //   func:
        //     当switch中的对象与此匹配则执行
        //
        // 类型参数:
        //   T1:
        //     参数类型
        //
        //   T2:
        //    参数类型2
        //
        //   T3:
        //    参数类型3
        //
        // 返回结果:
        //     switch类
        public SwitchTypeC Case<T1, T2, T3>(Func<T1, T2, T3, IEnumerator> func)
        {
            if (!handled)
            {
                object[] numArray = messages;
                // Exactly three arguments are needed; a null among them fails its 'is' test and
                // the branch is skipped.
                if (numArray != null && numArray.Length == 3 && numArray[0] is T1 && numArray[1] is T2 && numArray[2] is T3)
                {
                    handled = true;
                    coroutine = func((T1)numArray[0], (T2)numArray[1], (T3)numArray[2]);
                }
            }
            return this;
        }
        //
        // 摘要:
        //     选项之一，它的类类型是 T1、T2、T3、T4
        //
        // 参数:
        //   func:
        //     当switch中的对象与此匹配则执行
        //
        // 类型参数:
        //   T1:
        //     参数类型
        //
        //   T2:
        //    参数类型2
        //
        //   T3:
        //    参数类型3
        //
        //   T4:
        //    参数类型4
        //
        // 返回结果:
        //     switch类
        public SwitchTypeC Case<T1, T2, T3, T4>(Func<T1, T2, T3, T4, IEnumerator> func)
        {
            if (!handled)
            {
                object[] numArray = messages;
                // Four arguments is the most a branch here accepts.
                if (numArray != null && numArray.Length == 4 && numArray[0] is T1 && numArray[1] is T2 && numArray[2] is T3 && numArray[3] is T4)
                {
                    handled = true;
                    coroutine = func((T1)numArray[0], (T2)numArray[1], (T3)numArray[2], (T4)numArray[3]);
                }
            }
            return this;
        }
        //
        // 摘要:
        //     默认选项。
        //
        // 参数:
        //   func:
        //     当switch中的对象与此匹配则执行
        //
        // 类型参数:
        //   FResult:
        //     返回类型
        //
        // 返回结果:
        //     switch类
        public SwitchTypeC Default<FResult>(Func<IEnumerator> func)
        {
            // Calls func only when no Case above has matched.
            if (!handled)
            {
                handled = true;
                coroutine = func();
            }
            return this;
        }
        //
        // 摘要:
        //     默认选项。
        //
        // 参数:
        //   func:
        //     当switch中的对象与此匹配则执行
        //
        // 返回结果:
        //     switch类
        public SwitchTypeC Default(Func<IEnumerator> func)
        {
            // Fallback branch: if a Case matched earlier, coroutine keeps that Case's enumerator
            // and func is not called.
            if (!handled)
            {
                handled = true;
                coroutine = func();
            }
            return this;
        }
    }
}
