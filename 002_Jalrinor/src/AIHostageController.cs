/*
 * Keeps the soldier AI but turns it into a hostage: aiming, attacking, changing and skill use end
 * after one frame, and moving to cover plays a running animation.
 */
using UnityEngine;
using System.Collections;

public class AIHostageController : AISoldierController
{
    
    /// <summary>
    /// Cross-faded over 0.1 s each time OnGoto runs during a move to cover.
    /// </summary>
    public string runAnim = "H1run_01";

    public override IEnumerator AimC()
    {
        yield return null;
    }

    public override IEnumerator AttackC()
    {
        yield return null;
    }

    public override IEnumerator ChangeC()
    {
        yield return null;
    }

    public override IEnumerator CrouchC()
    {
        return base.CrouchC();
    }    

    public override IEnumerator UseSkillC(Jalrinor.Shooter.Skills.AbsSkill skill)
    {
        yield return null;
    }


    public override void OnGoto(IBlindage blindage)
    {
        combatantAnimation.CrossFade(runAnim, 0.1f);
    }

    public override void ChangeState(CombatantStateType itemStateType, params object[] messages)
    {

        base.ChangeState(itemStateType, messages);
    }
}
