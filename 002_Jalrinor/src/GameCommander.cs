/*
 * Keeps the list of per-camp commanders and answers cross-camp questions by scanning that list in
 * order. It looks up a camp's commander, picks enemies, checks whether every other camp is
 * emptied, and decides whether a shot kills the last remaining enemy. It also forwards messages to
 * every camp except the sender's. Beyond campCommanders it holds no state, so each answer depends
 * on that list's order and contents at call time.
 */
using System.Collections.Generic;
using UnityEngine;
using Jalrinor.Shooter.Messages;
using Jalrinor.Events;

/// <summary>
/// ゲームマスター
/// 全種類のキャラクターを指揮する
/// </summary>
public class GameCommander: Jalrinor.Cs.SingletonScript<GameCommander>
{
    /// <summary>
    /// 各陣営の指揮官
    /// </summary>
    public List<CampCommander> campCommanders = new List<CampCommander>();

    /// <summary>
    /// 指定した陣営の指揮官を返す
    /// </summary>
    public CampCommander FindCampCommander(Camp camp)
    {
        // Linear scan where the first commander with a matching camp wins, so a later duplicate
        // camp is never returned; gives null when none match.
        for (var i = 0; i < campCommanders.Count; i++)
        {
            var campCommander = campCommanders[i];
            if (campCommander.camp == camp)
            {
                return campCommander;
            }
        }
        return null;
    }

    /// <summary>
    /// selfCamp以外の敵を返す
    /// </summary>
    public List<AbsCombatantController> Enemies(Camp selfCamp)
    {
        // Returns only the combatants of the first camp in list order that differs from selfCamp,
        // not a merge of all opposing camps.
        for (var i = 0; i < campCommanders.Count; i++)
        {
            var campCommander = campCommanders[i];
            if (campCommander.camp != selfCamp)
            {
                return campCommander.combatants;
            }
        }
        return null;
    }

    /// <summary>
    /// ランダムな敵を返す
    /// </summary>
    public AbsCombatantController RandomEnemy(Camp selfCamp)
    {
        for (var i = 0; i < campCommanders.Count; i++)
        {
            var campCommander = campCommanders[i];
            if (campCommander.camp != selfCamp)
            {
                // Uses the same first-other-camp rule as Enemies, and that commander makes the
                // random choice.
                return campCommander.RandomCombatant();
            }
        }
        return null;
    }

    /// <summary>
    /// 他の陣営が一掃されたか
    /// </summary>
    public bool IsClearOtherCamp(Camp selfCamp)
    {
        for (var i = 0; i < campCommanders.Count; i++)
        {
            var campCommander = campCommanders[i];
            // Null entries are skipped, so an empty list, or one holding only selfCamp, yields
            // true.
            if (campCommander != null && campCommander.camp != selfCamp &&
                campCommander.combatants.Count > 0)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 最後の一発か
    /// </summary>
    public bool IsLastShoot(AbsItem source, AbsItem target, int damage)
    {
        int aliveCount = 0;
        AbsCombatantController lastOne = null;

        for (var i = 0; i < campCommanders.Count; i++)
        {
            var campCommander = campCommanders[i];
            // Counts only commanders that report Done and are not on the shooter's camp; lastOne
            // ends up from the last such camp that has exactly one available combatant.
            if (campCommander != null && campCommander.Done && 
                campCommander.camp != source.camp)
            {
                aliveCount += campCommander.GetAvailableCount();
                if (campCommander.GetAvailableCount() == 1)
                {
                    lastOne = campCommander.GetAvailableOne();
                }
            }
        }

        // A target that claims to be the shooter's target decides for itself whether the damage
        // kills, whatever the enemy count.
        if (target != null && target.Handle<bool>(source, MessageType.IsTarget))
        {
            return target.Handle<bool>(source, MessageType.CanKill, damage);
        }
        else
        {
            if (aliveCount > 1)
            {
                return false;
            }
            else
            {
                // The target may be the last combatant itself or a wrapper whose item is that
                // combatant. Example: enemy camps with 1 and 0 available give aliveCount 1 and
                // lastOne from the first camp, and hitting it asks that combatant whether the
                // damage kills.
                if (lastOne != null && 
                    (lastOne == target || 
                    (target is WrapperCombatantController &&
                    ((WrapperCombatantController)target).item == lastOne)))
                {
                    if (aliveCount == 1)
                    {
                        return lastOne.Handle<bool>(source, MessageType.CanKill, damage);
                    }
                }
            }
            return false;
        }
    }

    /// <summary>
    /// メッセージを各陣営に送る
    /// </summary>
    public void Handle<T>(Camp selfCamp, IMessageHandler source, MessageType messageType, params object[] messages)
    {
        for (var i = 0; i < campCommanders.Count; i++)
        {
            var campCommander = campCommanders[i];
            if (campCommander != null && campCommander.camp != selfCamp)
            {
                // Sends the same message to each non-null camp other than selfCamp, in list order.
                campCommander.Handle<T>(source, messageType, messages);
            }
        }
    }
}
