using System;

/// <summary>
/// A value read through a function each time it is needed.
/// </summary>
public class FuncData<T>
{
    public Func<T> func;
}
