using Jalrinor.Cs;

/// <summary>
/// Swaps the player's primary and secondary weapons and shows them again.
/// </summary>
public class UIWeaponSwap : AbsShooterNormalTask {

    public override void OnProccess() {
        string weapon1 = Singleton<GameContext>.Instance.player_weapon1;
        Singleton<GameContext>.Instance.player_weapon1 = Singleton<GameContext>.Instance.player_weapon2;
        Singleton<GameContext>.Instance.player_weapon2 = weapon1;

        WeaponAdapter[] adapters = goPool.Find("_UI").GetComponents<WeaponAdapter>();
        for (int i = 0; i < adapters.Length; i++) {
            adapters[i].Reset();
        }
    }
}
