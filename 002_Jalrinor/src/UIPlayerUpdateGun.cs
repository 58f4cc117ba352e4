/*
 * Sets the two weapon icons on the HUD through NGUIRes.SetIcon: primary on war_01_gun2D_02 and
 * secondary on war_01_gun2D_01.
 */
using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.Cs.Pool;

public class UIPlayerUpdateGun : AbsShooterNormalTask {
    public string primaryIcon;
    public string secondaryIcon;

    public UIPlayerUpdateGun(string primaryIcon, string secondaryIcon) {
        this.primaryIcon = primaryIcon;
        this.secondaryIcon = secondaryIcon;
    }

    public override void OnProccess() {
        NGUIRes.SetIcon("war_01_gun2D_02", primaryIcon);
        NGUIRes.SetIcon("war_01_gun2D_01", secondaryIcon);
    }
}
