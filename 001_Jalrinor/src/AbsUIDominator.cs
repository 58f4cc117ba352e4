/*
 * Dominator role in an epic: AbsUIEpic records the chain of control through Predecessor and Usuper
 * and calls these hooks when this dominator takes control, loses it, or gains or drops a minister.
 */
using UnityEngine;

public abstract class AbsUIDominator : AbsUICharacter
{
    public virtual AbsUIDominator Predecessor { get; set; }
    public virtual AbsUIDominator Usuper { get; set; }
    /// <summary>
    /// Set by AbsUIEpic.Assist after this dominator's Assist hook runs, and cleared by
    /// AbsUIEpic.Retire after its Retire hook runs.
    /// </summary>
    public AbsUIMinister minister = null;

    public abstract void Usurp(AbsUIEpic epic, AbsUIDominator usurped, object info);
    public abstract void Usurped(AbsUIEpic epic, AbsUIDominator usurper, object info);
    public abstract void Suppress(AbsUIEpic epic, AbsUIDominator suppressed, object info);
    public abstract void Suppressed(AbsUIEpic epic, AbsUIDominator suppresser, object info);
    public abstract void Assist(AbsUIEpic epic, AbsUIMinister minister, object info);
    public abstract void Retire(AbsUIEpic epic, AbsUIMinister minister, object info);
}
