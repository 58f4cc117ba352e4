/*
 * Draws an on-screen tuning panel of six sliders, each beside a label showing its current value.
 * The sliders are bound directly to the rotate scale and rotate T fields of the idle, aim and
 * sniper modes on the ShooterGameTricker singleton. Moving a slider writes the field at once, and
 * the tricker pushes the new value to the camera actions on its next update.
 */
using Dev;
using Jalrinor.Events;
using Jalrinor.Cs;
using UnityEngine;

/// <summary>
/// UI控制类
/// </summary>
public class ShooterGameTrikerUI : MonoBehaviour
{
    /// <summary>
    /// Layout sizes; Awake replaces them with fractions of the screen, so the panel scales with
    /// resolution.
    /// </summary>
    private float width = 200f;
    private float height = 30f;
    private float heightOffset = 50f;

    private void Awake()
    {
        // Example: on a 1920x1080 screen the sliders are 480 wide and 54 high, and the rows are
        // 108 apart.
        width = Screen.width / 4f;
        height = Screen.height / 20f;
        heightOffset = height * 2f;
    }

    public void OnGUI()
    {
        // Each row starts at y = 100 plus its index times heightOffset. The slider sits at x =
        // height, and its label sits just right of it at width + height. Scale sliders run from 0
        // to 100 and T sliders from 0 to 1.
        Jalrinor.Cs.SingletonScript<ShooterGameTricker>.Instance.idleRotateScale = GUI.HorizontalSlider(new Rect(height, 100, width, height), Jalrinor.Cs.SingletonScript<ShooterGameTricker>.Instance.idleRotateScale, 0, 100);
        GUI.Label(new Rect(width + height, 100, width, height), "idleRotateScale:" + Jalrinor.Cs.SingletonScript<ShooterGameTricker>.Instance.idleRotateScale);
        Jalrinor.Cs.SingletonScript<ShooterGameTricker>.Instance.idleRotateT = GUI.HorizontalSlider(new Rect(height, 100 + heightOffset, width, height), Jalrinor.Cs.SingletonScript<ShooterGameTricker>.Instance.idleRotateT, 0, 1);
        GUI.Label(new Rect(width + height, 100 + heightOffset, width, height), "idleRotateT:" + Jalrinor.Cs.SingletonScript<ShooterGameTricker>.Instance.idleRotateT);
        Jalrinor.Cs.SingletonScript<ShooterGameTricker>.Instance.aimRotateScale = GUI.HorizontalSlider(new Rect(height, 100 + heightOffset * 2, width, height), Jalrinor.Cs.SingletonScript<ShooterGameTricker>.Instance.aimRotateScale, 0, 100);
        GUI.Label(new Rect(width + height, 100 + heightOffset * 2, width, height), "aimRotateScale:" + Jalrinor.Cs.SingletonScript<ShooterGameTricker>.Instance.aimRotateScale);
        Jalrinor.Cs.SingletonScript<ShooterGameTricker>.Instance.aimRotateT = GUI.HorizontalSlider(new Rect(height, 100 + heightOffset * 3, width, height), Jalrinor.Cs.SingletonScript<ShooterGameTricker>.Instance.aimRotateT, 0, 1);
        GUI.Label(new Rect(width + height, 100 + heightOffset * 3, width, height), "aimRotateT:" + Jalrinor.Cs.SingletonScript<ShooterGameTricker>.Instance.aimRotateT);
        Jalrinor.Cs.SingletonScript<ShooterGameTricker>.Instance.sniperRotateScale = GUI.HorizontalSlider(new Rect(height, 100 + heightOffset * 4, width, height), Jalrinor.Cs.SingletonScript<ShooterGameTricker>.Instance.sniperRotateScale, 0, 100);
        GUI.Label(new Rect(width + height, 100 + heightOffset * 4, width, height), "sniperRotateScale:" + Jalrinor.Cs.SingletonScript<ShooterGameTricker>.Instance.sniperRotateScale);
        Jalrinor.Cs.SingletonScript<ShooterGameTricker>.Instance.sniperRotateT = GUI.HorizontalSlider(new Rect(height, 100 + heightOffset * 5, width, height), Jalrinor.Cs.SingletonScript<ShooterGameTricker>.Instance.sniperRotateT, 0, 1);
        GUI.Label(new Rect(width + height, 100 + heightOffset * 5, width, height), "sniperRotateT:" + Jalrinor.Cs.SingletonScript<ShooterGameTricker>.Instance.sniperRotateT);
    }
}
