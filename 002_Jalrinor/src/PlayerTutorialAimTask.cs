using System.Collections;
using UnityEngine;
using Jalrinor.Cs;

/// <summary>
/// A tutorial step: the player stands up to aim at the given enemy, at the head or at the body. The aim is held
/// on it (InputSoldierController.ForceHit) while the camera comes in, then the crosshair is the player's again.
/// </summary>
public class PlayerTutorialAimTask : AbsShooterCoroutineTask
{
    private AbsCombatantController target;
    private bool head;

    public PlayerTutorialAimTask(AbsCombatantController target, bool head)
    {
        this.target = target;
        this.head = head;
    }

    public override IEnumerator OnProccess()
    {
        Transform bone = target.transform.Find(head ? "Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 Head" : "Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1");
        InputSoldierController.ForceHit(true, new ShooterGameObjectHit(bone.gameObject));

        AbsCombatantController player = (AbsCombatantController)SingletonScript<GameManager>.Instance.inputController;
        player.ChangeState(CombatantStateType.Aim);
        while (player.CurrentEnum != CombatantStateType.Aim)
        {
            yield return null;
        }
        yield return new WaitForSeconds(SingletonScript<CameraAction>.Instance.currentAction.enterTime);
        InputSoldierController.ForceHit(false);
    }
}
