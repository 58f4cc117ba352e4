/*
 * Camera state that passes rotation input to a LeverLookAt. When it is entered with a Vector3
 * message, it re-aims the lever at that point every frame. Enter enables the LeverLookAt. Exit
 * disables it, ends the aiming loop by clearing lookAt, then calls the next action's Enter with
 * the same messages.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 摄像机杠杆动画
/// </summary>
public class LeverAction : MonoBehaviour, ICameraAction, ICameraRotate
{
    public LeverLookAt leverLookAt;

    public bool lookAt = false;

    #region ICameraAction
    public void Refresh()
    {

    }

    public void Enter(ICameraAction lastAction, params object[] messages)
    {
        if (messages != null 
            && messages.Length > 0)
        {
            StartCoroutine(LookAt((Vector3)messages[0]));
        }

        leverLookAt.enabled = true;
    }

    public void Exit(ICameraAction nextAction, params object[] messages)
    {
        leverLookAt.enabled = false;
        lookAt = false;

        if (nextAction != null)
        {
            nextAction.Enter(this, messages);
        }
    }

    #endregion

    #region ICameraRotate

    public void Rotate(Vector3 offset, float t)
    {
        leverLookAt.euler = Vector3.Lerp(leverLookAt.euler, leverLookAt.euler + offset, t);
    }

    #endregion

    IEnumerator LookAt(Vector3 target)
    {
        lookAt = true;
        // Runs once per frame until Exit sets lookAt to false. Each pass overwrites any euler
        // change made by Rotate.
        while(lookAt)
        {
            Vector3 euler = leverLookAt.CalcEuler(target);
            leverLookAt.euler = euler;
            yield return null;
        }
    }
}
