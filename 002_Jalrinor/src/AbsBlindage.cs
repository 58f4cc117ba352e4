/*
 * A cover spot that holds one shirker at a time. On Awake it clears its occupant, marks itself
 * free, registers with BlindageManager and hands itself to every BaseBlindagePart beneath it.
 * OnPreArrive, OnArrive and OnLeave keep CurrentShirker and IsAvailable in step. lastBlindage and
 * nextBlindage chain spots together. OnTick runs the Init or Die coroutine, and Die unregisters
 * the spot before destroying its object.
 */
using System.Collections;
using UnityEngine;
using Jalrinor.Cs;

public abstract partial class AbsBlindage : AbsItemController<BlindageStateType>, IBlindage
{
    [System.Serializable]
    public class BlindageInfo
    {
        public Vector2 idleEulerXRange;
        public Vector2 idleEulerYRange;
        public Vector2 aimEulerXRange;
        public Vector2 aimEulerYRange;
        public Vector2 sniperEulerXRange;
        public Vector2 sniperEulerYRange;
        public AbsSoldierController.AnimType animType;
    }

    public BlindageInfo blindageInfo;
    public AbsBlindage lastBlindage;
    public AbsBlindage nextBlindage;
    public virtual bool IsAvailable { get; set; }   //表示此位置可用
    public Transform shirkerPosition;   //腿短友军固定的位置
    private IShirker currentShirker = null; //当前位置的掩体的shirker

    public override void Awake()
    {
        base.Awake();

        CurrentShirker = null;
        IsAvailable = true;
        SingletonScript<BlindageManager>.Instance.Register(this);
        // Each child part gets a back-reference so it can reach the spot it belongs to.
        BaseBlindagePart[] blindageParts = GetComponentsInChildren<BaseBlindagePart>();
        for (int i = 0; i < blindageParts.Length; i++)
        {
            blindageParts[i].blindage = this;
        }

    }
    //获取掩体类型
    public virtual BlindageType BType { get; set; }
    //当前掩体的士兵
    public IShirker CurrentShirker
    {
        get
        {
            return currentShirker;
        }
        set
        {
            currentShirker = value;
        }
    }

    public IBlindage LastBlindage
    {
        get
        {
            return lastBlindage;
        }
        set
        {
            // Only an AbsBlindage or null is accepted; any other IBlindage throws
            // InvalidCastException on the cast.
            lastBlindage = (AbsBlindage)value;
        }
    }

    public IBlindage NextBlindage
    {
        get
        {
            return nextBlindage;
        }
        set
        {
            nextBlindage = (AbsBlindage)value;
        }
    }
    //士兵有士兵离开
    public virtual void OnLeave(IShirker shriker)
    {
        CurrentShirker = null;
        IsAvailable = true;
    }
    //士兵开始出发去此掩体
    public virtual void OnGoto(IShirker shriker)
    {
    }

    //即将到达
    public virtual void OnPreArrive(IShirker shriker)
    {
        // Claims the spot before arrival, so it already reads as taken while the soldier is still
        // on the way; OnArrive repeats the same two writes.
        CurrentShirker = shriker;
        IsAvailable = false;
    }

    //士兵到达掩体
    public virtual void OnArrive(IShirker shriker)
    {
        CurrentShirker = shriker;
        IsAvailable = false;
    }

    //销毁掩体
    public virtual void Destroy(BlindageType blindageType)
    {

    }
    public virtual IEnumerator Init()
    {
        yield return null;
    }

    //掩体被摧毁
    public virtual IEnumerator Die(params object[] messageParams)
    {
        //暂时先消失
        SingletonScript<BlindageManager>.Instance.Unregister(this);
        // Unregistered before destruction; Unity defers the object's destruction to the end of the
        // current frame.
        GameObject.Destroy(this.gameObject);
        yield return null;
    }

    public override IEnumerator OnTick(BlindageStateType stateType, ItemInput<BlindageStateType> input)
    {
        IEnumerator coroutine = null;
        // Only Init and Die have coroutines; any other state yields a single null below and does
        // nothing.
        switch (stateType)
        {
            case BlindageStateType.Init:
                coroutine = Init();
                break;
            case BlindageStateType.Die:
                coroutine = Die();
                break;
            default:
                break;
        }

        if (coroutine != null)
        {
            if (onItemEvent != null)
            {
                onItemEvent(this, stateType);
            }

            // Steps the inner coroutine by hand and re-yields each value, so its waits take effect
            // in whichever coroutine is running OnTick.
            while (coroutine.MoveNext())
            {
                yield return coroutine.Current;
            }
        }
        else
        {
            yield return null;
        }
    }
}
