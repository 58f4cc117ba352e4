/*
 * A boss soldier that takes a random free cover from the boss cover group on start. It adds its
 * own aim reactions before passing the switch to the base handler: the info tag shows when the
 * boss is aimed at, with extra rules in sniper missions, and hides when the aim leaves.
 */
using UnityEngine;
using Jalrinor.Shooter.Messages;
using Jalrinor.Cs;
using Jalrinor.Excel;

public class BossSoldierController : AISoldierController
{
	// Use this for initialization
	public override void Start () {
        base.Start();
        // Base Start runs first, so the boss is set up before being sent to cover.
        ChangeState(CombatantStateType.Goto, AbsSingletonBlindageGroup<BossBlindageGroup>.Instance.RandomAvailableBlindage());
	}
    public override void Handle<T>(IMessageHandler source, SwitchMessage<MessageType, T> switchMessage, params object[] messages)
    {

        // An empty Damaged case is registered, so the boss adds no damage reaction of its own.
        switchMessage
            .Case<AbsCombatantController, AbsShooterHit>(MessageType.Damaged,
                (item, hit) =>
                {
                })
            .Case<bool>(MessageType.Aimed, () =>
            {
                int type = GameManager.Instance.playingSceneParam.missionInfo.type;
                switch(type)
                {
                    // In sniper missions only an EnemyTag shows: a scannable one only while the
                    // camera is in SniperAction, a non-scannable one always.
                    case MissionInfo.TYPE_SNIPER:
                        if (infoTag != null)
                        {
                            if (infoTag is EnemyTag && ((EnemyTag)infoTag).isScannable && CameraAction.Instance.IsCameraAction(typeof(SniperAction)))
                            {
                                 infoTag.Enabled = true;
                            }
                            else if (infoTag is EnemyTag && !((EnemyTag)infoTag).isScannable)
                            {
                                infoTag.Enabled = true;
                            }
                        }
                        break;
                    default:
                        if (infoTag != null)
                        {
                            infoTag.Enabled = true;
                        }
                        break;
                }
                

                // The tickers fire on every aim, whether or not the tag was shown.
                messageTickers.Trigger(MessageType.Aimed);
                return true;
            })
            .Case(MessageType.UnAimed, () =>
            {
                if (infoTag != null)
                {
                    infoTag.Enabled = false;
                }
            });
        base.Handle<T>(source, switchMessage, messages);
    }
}
