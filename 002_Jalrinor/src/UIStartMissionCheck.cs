using Jalrinor.Excel;

/// <summary>
/// The start button of the ready screen: the mission's trial weapon is offered first (STATE_TRY);
/// a weapon under 70% of the power the mission asks must be upgraded (STATE_NEEDUPGRADE);
/// one under that power gets the tough mission choice (STATE_HARD); else the mission starts.
/// </summary>
public class UIStartMissionCheck : AbsShooterNormalTask {
    private PlayingSceneParam playingSceneParam;

    public UIStartMissionCheck(PlayingSceneParam playingSceneParam) {
        this.playingSceneParam = playingSceneParam;
    }

    public override void OnProccess() {
        MissionInfo missionInfo = playingSceneParam.missionInfo;
        WeaponInfo weapon1 = ShooterData.Instance.Weapon1();
        WeaponInfo weapon2 = ShooterData.Instance.Weapon2();

        // the support weapon the mission lends until it is won, when it beats the player's weapon of its kind
        if (!missionInfo.isTried && !string.IsNullOrEmpty(missionInfo.support)) {
            WeaponInfo support = ShooterData.Instance.GetWeaponInfo(missionInfo.support);
            if ((support.type == weapon1.type && support.power > weapon1.power) || (support.type == weapon2.type && support.power > weapon2.power)) {
                ChangeState("STATE_TRY", support);
                return;
            }
        }

        WeaponInfo machineGun = weapon1.type == WeaponInfo.TYPE_MACHINEGUN ? weapon1 : weapon2;
        WeaponInfo sniper = weapon1.type == WeaponInfo.TYPE_MACHINEGUN ? weapon2 : weapon1;

        if (machineGun.power < missionInfo.machine_gun_power * 0.7f) {
            NeedUpgrade(machineGun, GameContext.txt_machinegun, missionInfo.machine_gun_power);
        }
        else if (sniper.power < missionInfo.sniper_power * 0.7f) {
            NeedUpgrade(sniper, GameContext.txt_sniper, missionInfo.sniper_power);
        }
        else if (machineGun.power < missionInfo.machine_gun_power) {
            Hard(missionInfo, machineGun, GameContext.txt_machinegun, missionInfo.machine_gun_power);
        }
        else if (sniper.power < missionInfo.sniper_power) {
            Hard(missionInfo, sniper, GameContext.txt_sniper, missionInfo.sniper_power);
        }
        else {
            Submit(new UIStartMission(missionInfo));
        }
    }

    private void NeedUpgrade(WeaponInfo weaponInfo, string kind, int power) {
        ChangeState("STATE_NEEDUPGRADE", new TipsDialog.Message(weaponInfo.icon_id, GameContext.txt_need_upgrade_title,
            string.Format(GameContext.txt_need_upgrade_content, kind, weaponInfo.power, power), GameContext.txt_need_upgrade_positive, () => {
                BackState();
                ChangeState("STATE_WEAPON", weaponInfo);
            },
            () => {
                BackState();
            }));
    }

    private void Hard(MissionInfo missionInfo, WeaponInfo weaponInfo, string kind, int power) {
        ChangeState("STATE_HARD", new ChoiceDialog.Message(GameContext.txt_hard_mission_title,
            string.Format(GameContext.txt_hard_mission_content, kind, weaponInfo.power, power),
            GameContext.txt_hard_mission_positive, GameContext.txt_hard_mission_negative, () => {
                BackState();
                Submit(new UIStartMission(missionInfo));
            },
            () => {
                BackState();
                ChangeState("STATE_WEAPON", weaponInfo);
            },
            () => {
                BackState();
            }));
    }
}
