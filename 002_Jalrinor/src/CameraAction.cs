using System;
using Jalrinor.Cs;
using UnityEngine;

/// <summary>
/// 摄像机动画切换: the camera actions stand on this object (_CameraAction); one of them, the current, moves the camera.
/// </summary>
public class CameraAction : SingletonScript<CameraAction>
{
    public AbsCameraAction currentAction;

    /// <summary>
    /// The action of exactly that type on this object.
    /// </summary>
    AbsCameraAction FindAction(Type actionType)
    {
        AbsCameraAction[] actions = GetComponents<AbsCameraAction>();
        for (int i = 0; i < actions.Length; i++)
        {
            if (actions[i].GetType() == actionType)
            {
                return actions[i];
            }
        }
        return GetComponent(actionType) as AbsCameraAction;
    }

    /// <summary>
    /// The current action exits and the action of that type enters, with the messages (a point to look at);
    /// the current action stays as it is (its aim kept), as ShowC's CameraIn each tick means to be in it.
    /// </summary>
    public void SetCurrentAction(Type actionType, params object[] messages)
    {
        if (IsCameraAction(actionType))
        {
            return;
        }
        AbsCameraAction lastAction = currentAction;
        AbsCameraAction nextAction = FindAction(actionType);
        if (lastAction != null)
        {
            lastAction.Exit(nextAction, messages);
        }
        currentAction = nextAction;
        currentAction.Enter(lastAction, messages);
    }

    public bool IsCameraAction(Type actionType)
    {
        return currentAction != null && currentAction.GetType() == actionType;
    }

    public void Rotate(Vector3 offset, float t)
    {
        currentAction.Rotate(offset, t);
    }

    public void Recoil(float value)
    {
        currentAction.Recoil(value);
    }

    public void Shake(float value)
    {
        currentAction.Shake(value);
    }

    /// <summary>
    /// The weapon's accuracy, for every action.
    /// </summary>
    public void SetAcc(int value)
    {
        AbsCameraAction[] actions = GetComponents<AbsCameraAction>();
        for (int i = 0; i < actions.Length; i++)
        {
            actions[i].SetAcc(value);
        }
    }

    /// <summary>
    /// The soldier's hand and camera bones, for every action.
    /// </summary>
    public void SetAnimInfo(AbsSoldierController.AnimInfo animInfo)
    {
        AbsCameraAction[] actions = GetComponents<AbsCameraAction>();
        for (int i = 0; i < actions.Length; i++)
        {
            actions[i].SetAnimInfo(animInfo);
        }
    }

    /// <summary>
    /// The blindage's camera ranges: ShooterGameTricker gives them to the actions each frame (strafe takes aim's).
    /// </summary>
    public void SetBlindageInfo(AbsBlindage.BlindageInfo blindageInfo)
    {
        ShooterGameTricker tricker = SingletonScript<ShooterGameTricker>.Instance;
        tricker.idleRotationX = blindageInfo.idleEulerXRange;
        tricker.idleRotationY = blindageInfo.idleEulerYRange;
        tricker.aimRotationX = blindageInfo.aimEulerXRange;
        tricker.aimRotationY = blindageInfo.aimEulerYRange;
        tricker.sniperRotationX = blindageInfo.sniperEulerXRange;
        tricker.sniperRotationY = blindageInfo.sniperEulerYRange;
        tricker.strafeRotationX = blindageInfo.aimEulerXRange;
        tricker.strafeRotationY = blindageInfo.aimEulerYRange;
    }
}
