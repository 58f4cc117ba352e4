/*
 * Minister role: AbsUIEpic calls Assist when attaching it to a dominator, and Retire when
 * detaching it.
 */
using UnityEngine;

public abstract class AbsUIMinister : AbsUICharacter
{
    public abstract void Assist(AbsUIEpic epic, AbsUIDominator dominator, object info);
    public abstract void Retire(AbsUIEpic epic, AbsUIDominator dominator, object info);
}
