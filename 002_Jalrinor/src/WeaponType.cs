/// <summary>
/// The kind of a weapon, as WeaponInfo.type holds it.
/// </summary>
public enum WeaponType
{
    MachineGun = 1,
    Rifle = 2,
}
