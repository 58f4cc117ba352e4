/*
 * Keeps one camp's list of combatants, hooks their state events and publishes the list size to
 * GameContext as og_enemy_count. Each added combatant, and every item under it, gets this camp and
 * this commander. Two ticker sets, ticked in Update, gate shared actions: messageTickers act as
 * cooldowns started by Do, and messagelockers as locks taken by a locker through Lock. CanDo
 * combines the two sets, and Handle forwards a message to every combatant.
 */
using System;
using System.Collections.Generic;
using Jalrinor.Shooter.Messages;
using Jalrinor.Times;
using Object = UnityEngine.Object;
using Jalrinor.Cs;

public class CampCommander : UnityEngine.MonoBehaviour, IMessageHandler
{
    public Camp camp;

    /// <summary>
    /// The base reports true at once; AICampCommander bases it on spawn progress.
    /// </summary>
    virtual public bool Done
    {
        get { return true; }
    }

    public List<AbsCombatantController> combatants = new List<AbsCombatantController>();

    public KeyTickers<MessageType> messageTickers = new KeyTickers<MessageType>();

    public KeyTickers<MessageType> messagelockers = new KeyTickers<MessageType>();

    /// <summary>
    /// Cooldowns in seconds are aim 1, grenade 5, heal 15 and RPG 15. Lock lengths match them,
    /// except the aim lock, which is 2.
    /// </summary>
    virtual public void Awake()
    {
        messageTickers.AddTicker(MessageType.Aim, 1f);
        messageTickers.AddTicker(MessageType.UseGrenade, 5f);
        messageTickers.AddTicker(MessageType.UseHeal, 15f);
        messageTickers.AddTicker(MessageType.UseRpg, 15f);
        messagelockers.AddTicker(MessageType.Aim, 2f);
        messagelockers.AddTicker(MessageType.UseGrenade, 5f);
        messagelockers.AddTicker(MessageType.UseHeal, 15f);
        messagelockers.AddTicker(MessageType.UseRpg, 15f);
    }

    virtual public void Update()
    {
        messageTickers.Update();
        messagelockers.Update();
    }

    virtual public void AddCombatant(AbsCombatantController combatant)
    {
        // Null and already listed combatants are ignored, so the event handler is never subscribed
        // twice.
        if (combatant != null && !combatants.Contains(combatant))
        {   
            AbsItem[] items = combatant.GetComponentsInChildren<AbsItem>();
            foreach (AbsItem absItem in items)
            {
                absItem.camp = camp;
                absItem.commander = this;
            }
            combatant.onItemEvent += OnCombatantEvent;
            combatants.Add(combatant);
            Singleton<GameContext>.Instance.SetKv<int>("og_enemy_count", combatants.Count);
        }
    }

    virtual public void RemoveCombatant(AbsCombatantController combatant)
    {
        // Hostages are never removed, so they stay in the list and in og_enemy_count. Each actual
        // removal also adds one to og_enemy_killed.
        if (combatants.Contains(combatant) && !(combatant is AIHostageController))
        {
            combatant.onItemEvent -= OnCombatantEvent;
            combatants.Remove(combatant);
            Singleton<GameContext>.Instance.SetKv<int>("og_enemy_count", combatants.Count);
            Singleton<GameContext>.Instance.SetKv<int>("og_enemy_killed",
                delegate(int enermyKilled) { return (enermyKilled + 1); });
        }
    }

    virtual public AbsCombatantController RandomCombatant()
    {
        // Picks a float below Count - 0.01 and truncates it. With 3 combatants the value stays
        // under 2.99, giving index 0 to 2 and never Count. An empty list returns null.
        return combatants.Count > 0 ? combatants[(int) UnityEngine.Random.Range(0f, combatants.Count - 0.01f)] : null;
    }

    virtual public void OnCombatantEvent(AbsItemController<CombatantStateType> combatant,
        CombatantStateType itemStateType)
    {
        switch (itemStateType)
        {
            case CombatantStateType.Die:
                AbsCombatantController combatantController = (AbsCombatantController)combatant;
                Singleton<GameContext>.Instance.player_exp_tmp += combatantController.characterInfo.exp;
                Singleton<GameContext>.Instance.player_money_tmp += combatantController.characterInfo.money;

                RemoveCombatant(combatantController);
                break;
            case CombatantStateType.Disappear:
            case CombatantStateType.DisappearFailed:
                RemoveCombatant((AbsCombatantController) combatant);
                break;
        }
    }

    /// <summary>
    /// The order of checks matters. The locker holding a running lock passes even during a
    /// cooldown; otherwise a running cooldown refuses. After that, the lock ticker decides whether
    /// this locker may proceed, and a message with no lock ticker is refused.
    /// </summary>
    virtual public bool CanDo(MessageType message, object locker)
    {
        KeyTicker<MessageType> ticker = messageTickers.FindTicker(message);
        KeyTicker<MessageType> lock_ticker = messagelockers.FindTicker(message);
        if (lock_ticker != null && lock_ticker.IsRunning() && lock_ticker.IsLocker(locker))
        {
            return true;
        }

        if (ticker != null && ticker.IsRunning())
        {
            return false;
        }

        if (lock_ticker != null && lock_ticker.IsVisitable(locker))
        {
            return true;
        }

        return false;
    }

    virtual public void Do(MessageType message)
    {
        messageTickers.Trigger(message);
    }

    virtual public void Lock(MessageType message, object locker)
    {
        messagelockers.Trigger(message, locker);
    }

    virtual public void Unlock(MessageType message, object locker)
    {
        // Releases the lock for the message, whichever locker is passed.
        messagelockers.Unlock(message);
    }

    /// <summary>
    /// The combatants' results are discarded, and the caller always gets default(T).
    /// </summary>
    virtual public T Handle<T>(IMessageHandler source, MessageType messageType, params object[] messages)
    {
        for (int i = 0; i < combatants.Count; i++)
        {
            combatants[i].Handle<T>(source, messageType, messages);
        }

        return default(T);
    }

    virtual public int GetAvailableCount()
    {
        return combatants.Count;
    }

    /// <summary>
    /// Indexes the first combatant directly, so the list must not be empty.
    /// </summary>
    virtual public AbsCombatantController GetAvailableOne()
    {
        return combatants[0];
    }
}
