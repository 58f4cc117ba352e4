using System;

/// <summary>
/// One copy kept by an AbsRecycle: Retain marks it in use, Release gives it back to the pool.
/// </summary>
[Serializable]
public abstract class AbsRecycleItem
{
    public abstract void Retain();

    public abstract void Release();

    public abstract bool IsUsing();
}
