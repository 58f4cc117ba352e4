/// <summary>
/// The arrows of the weapon screen: the next or the last weapon of the row.
/// </summary>
public class UIWeaponGoNext : AbsShooterNormalTask {
    private bool next = true;

    public UIWeaponGoNext(bool next) {
        this.next = next;
    }

    public override void OnProccess() {
        WeaponGoList weaponGoList = goPool.FindComponent<WeaponGoList>("_UI");
        if (next) {
            weaponGoList.ScrollTo(weaponGoList.currentIndex + 1);
        }
        else {
            weaponGoList.ScrollTo(weaponGoList.currentIndex - 1);
        }
    }
}
