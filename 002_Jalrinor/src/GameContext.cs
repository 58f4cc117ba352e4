/*
 * Keeps the game's shared state in a string-keyed store with two layers: session values sit in one
 * in-memory dictionary per value type, and saved values go through Unity PlayerPrefs. The
 * constructor seeds the known keys, writing a saved key only when PlayerPrefs lacks it. Each named
 * property reads or writes one key with the same default the constructor used. Every write
 * notifies that key's typed, object-typed and key-only listener lists in turn. GetValue,
 * GetMethodInfo and GetMethodName resolve a bare key by probing memory first, then PlayerPrefs,
 * and cache the result; Prepare seeds kill counters and then calls OgReset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class GameContext : Jalrinor.Cs.Singleton<GameContext>
{
    /// <summary>
    /// Field initializers run before this body, so the type dictionaries and listener tables
    /// already exist when the first SetKv runs. Keys written with SetKv are reset to these values
    /// on every construction. Keys written with SetKvPref are guarded by ContainsKvPref, so a value
    /// the player already saved survives. Each default here is repeated in the matching property
    /// getter, so a change must be made in both places.
    /// </summary>
    public GameContext()
    {
        // Per-round counters start at zero or false here; OgReset later sets the same keys again,
        // but with hp left and the two time keys at -1 rather than the 0 used here.
        this.SetKv<Boolean>(OG_ASSAULT_USED, false);
        this.SetKv<Int32>(OG_BOMBER_KILLED, 0);
        this.SetKv<Int32>(OG_BOMBER_USED, 0);
        this.SetKv<Int32>(OG_COMBO_COUNT, 0);
        this.SetKv<Int32>(OG_COMBO_COUNT_MAX, 0);
        this.SetKv<Int32>(OG_ENEMY_KILLED, 0);
        this.SetKv<Int32>(OG_GRENADE_KILLED, 0);
        this.SetKv<Int32>(OG_GRENADE_USED, 0);
        this.SetKv<Int32>(OG_HEAD_SHOT, 0);
        // og_hp_left is the only per-round counter kept in the float dictionary; the others live
        // in the Int32 or Boolean dictionaries.
        this.SetKv<float>(OG_HP_LEFT, 0);
        this.SetKv<Int32>(OG_OILDRUM_KILLED, 0);
        this.SetKv<Int32>(OG_SHOT_COUNT, 0);
        this.SetKv<Boolean>(OG_SNIPER_USED, false);
        this.SetKv<Int32>(OG_TIME_LEFT, 0);
        this.SetKv<Int32>(OG_TIME_USED, 0);
        this.SetKv<Boolean>(OG_WIN, false);
        this.SetKv<Int32>(PLAYER_CAPACITY, 100);
        // Saved keys follow this guard pattern: PlayerPrefs.HasKey decides, so the seed value is
        // written only on the first run or after prefs are cleared. SetKvPref also looks up the
        // key's three listener lists, creating empty ones in the listener tables when none exist
        // yet.
        if (!this.ContainsKvPref(PLAYER_EXP))
        {
            this.SetKvPref<Int32>(PLAYER_EXP, 0);
        }
        // The _tmp counters are session-only and are zeroed again by OgReset, while player_exp
        // above is stored in PlayerPrefs.
        this.SetKv<Int32>(PLAYER_EXP_TMP, 0);
        // The level tables are comma-separated strings kept in memory only, so they return to
        // these literals on each construction; nothing in this class splits them. The player_exps
        // and player_hps getters repeat the same literals as their defaults.
        this.SetKv<String>(PLAYER_EXPS, "0,30,35,30,60,65");
        if (!this.ContainsKvPref(PLAYER_NAME))
        {
            this.SetKvPref<String>(PLAYER_NAME, String.Empty);
        }
        if (!this.ContainsKvPref(PLAYER_HP))
        {
            this.SetKvPref<Int32>(PLAYER_HP, 1000);
        }
        this.SetKv<String>(PLAYER_HPS, "300,400,500,600,700,800");
        if (!this.ContainsKvPref(PLAYER_LEVEL))
        {
            this.SetKvPref<Int32>(PLAYER_LEVEL, 0);
        }
        this.SetKv<Int32>(PLAYER_MONEY_TMP, 0);
        // Skill ids and their extra counts are session-only and reset to these ids on each
        // construction, whereas the two weapon ids below are saved and keep whatever was last
        // written.
        this.SetKv<String>(PLAYER_SKILL_EXTRA, "SkillInfo_06");
        this.SetKv<String>(PLAYER_SKILL1, "SkillInfo_01");
        this.SetKv<Int32>(PLAYER_SKILL1_EXTRA, 0);
        this.SetKv<String>(PLAYER_SKILL2, "SkillInfo_02");
        this.SetKv<Int32>(PLAYER_SKILL2_EXTRA, 0);
        this.SetKv<String>(PLAYER_SKILL3, "SkillInfo_03");
        this.SetKv<Int32>(PLAYER_SKILL3_EXTRA, 0);
        if (!this.ContainsKvPref(PLAYER_WEAPON1))
        {
            this.SetKvPref<String>(PLAYER_WEAPON1, "WeaponInfo_01");
        }
        if (!this.ContainsKvPref(PLAYER_WEAPON2))
        {
            this.SetKvPref<String>(PLAYER_WEAPON2, "WeaponInfo_02");
        }
        // Shield time, cooldown and defence are floats kept in memory; their getters fall back to
        // the same 3, 15 and .8f.
        this.SetKv<float>(PLAYER_SHIELD_TIME, 3);
        this.SetKv<float>(PLAYER_SHIELD_COLD, 15);
        this.SetKv<float>(PLAYER_SHIELD_DEF, .8f);
        // Settings are saved: the control value as a float pref and the five toggles as Boolean
        // prefs, which SetKvPref stores as the ints 1 or 0.
        if (!this.ContainsKvPref(SETTING_CONTROLL))
        {
            this.SetKvPref<float>(SETTING_CONTROLL, 0.5f);
        }
        if (!this.ContainsKvPref(SETTING_SHOP))
        {
            this.SetKvPref<Boolean>(SETTING_SHOP, true);
        }
        if (!this.ContainsKvPref(SETTING_MOREGAMES))
        {
            this.SetKvPref<Boolean>(SETTING_MOREGAMES, true);
        }
        if (!this.ContainsKvPref(SETTING_MUSIC))
        {
            this.SetKvPref<Boolean>(SETTING_MUSIC, true);
        }
        if (!this.ContainsKvPref(SETTING_NOTIFICATION))
        {
            this.SetKvPref<Boolean>(SETTING_NOTIFICATION, true);
        }
        if (!this.ContainsKvPref(SETTING_SOUND))
        {
            this.SetKvPref<Boolean>(SETTING_SOUND, true);
        }
        // Statistics are all saved. Numeric ones start at zero except st_install_day at 1 and
        // st_weapon_owned at 2, Boolean ones start false, and the string ones (install first, name
        // and the two id keys) start empty.
        if (!this.ContainsKvPref(ST_BOMBER_KILL))
        {
            this.SetKvPref<Int32>(ST_BOMBER_KILL, 0);
        }
        if (!this.ContainsKvPref(ST_CARDS_COLLECT))
        {
            this.SetKvPref<Int32>(ST_CARDS_COLLECT, 0);
        }
        if (!this.ContainsKvPref(ST_CARDS_EXCHANGE))
        {
            this.SetKvPref<Int32>(ST_CARDS_EXCHANGE, 0);
        }
        if (!this.ContainsKvPref(ST_CASH_EARNED))
        {
            this.SetKvPref<Int32>(ST_CASH_EARNED, 0);
        }
        if (!this.ContainsKvPref(ST_CASH_PURCHASED))
        {
            this.SetKvPref<Int32>(ST_CASH_PURCHASED, 0);
        }
        if (!this.ContainsKvPref(ST_CASH_PURCHASED_FIRST))
        {
            this.SetKvPref<Int32>(ST_CASH_PURCHASED_FIRST, 0);
        }
        if (!this.ContainsKvPref(ST_CASH_USED))
        {
            this.SetKvPref<Int32>(ST_CASH_USED, 0);
        }
        if (!this.ContainsKvPref(ST_CHALLENG_COUNT))
        {
            this.SetKvPref<Int32>(ST_CHALLENG_COUNT, 0);
        }
        if (!this.ContainsKvPref(ST_COMBO_COUNT))
        {
            this.SetKvPref<Int32>(ST_COMBO_COUNT, 0);
        }
        if (!this.ContainsKvPref(ST_COMBO_COUNT_MAX))
        {
            this.SetKvPref<Int32>(ST_COMBO_COUNT_MAX, 0);
        }
        if (!this.ContainsKvPref(ST_CONTINUOUSLY_7))
        {
            this.SetKvPref<Int32>(ST_CONTINUOUSLY_7, 0);
        }
        if (!this.ContainsKvPref(ST_ENEMY_KILLED_TOTAL))
        {
            this.SetKvPref<Int32>(ST_ENEMY_KILLED_TOTAL, 0);
        }
        if (!this.ContainsKvPref(ST_FINISH_TOTOURIAL))
        {
            this.SetKvPref<Int32>(ST_FINISH_TOTOURIAL, 0);
        }
        if (!this.ContainsKvPref(ST_GOLD_EARNED))
        {
            this.SetKvPref<Int32>(ST_GOLD_EARNED, 0);
        }
        if (!this.ContainsKvPref(ST_GOLD_PURCHASED))
        {
            this.SetKvPref<Int32>(ST_GOLD_PURCHASED, 0);
        }
        if (!this.ContainsKvPref(ST_GOLD_PURCHASED_FIRST))
        {
            this.SetKvPref<Int32>(ST_GOLD_PURCHASED_FIRST, 0);
        }
        if (!this.ContainsKvPref(ST_GOLD_USED))
        {
            this.SetKvPref<Int32>(ST_GOLD_USED, 0);
        }
        if (!this.ContainsKvPref(ST_GRENADE_KILL))
        {
            this.SetKvPref<Int32>(ST_GRENADE_KILL, 0);
        }
        if (!this.ContainsKvPref(ST_INSTALL_DAY))
        {
            this.SetKvPref<Int32>(ST_INSTALL_DAY, 1);
        }
        if (!this.ContainsKvPref(ST_INSTALL_FIRST))
        {
            this.SetKvPref<String>(ST_INSTALL_FIRST, String.Empty);
        }
        if (!this.ContainsKvPref(ST_HEAL_INTIME))
        {
            this.SetKvPref<Int32>(ST_HEAL_INTIME, 0);
        }
        if (!this.ContainsKvPref(ST_MISSION_COMPLETE))
        {
            this.SetKvPref<Int32>(ST_MISSION_COMPLETE, 0);
        }
        if (!this.ContainsKvPref(ST_MISSION_COMPLETE_ALL))
        {
            this.SetKvPref<Int32>(ST_MISSION_COMPLETE_ALL, 0);
        }
        if (!this.ContainsKvPref(ST_MISSION_MAX))
        {
            this.SetKvPref<Int32>(ST_MISSION_MAX, 0);
        }
        if (!this.ContainsKvPref(ST_NOTPLAY_7))
        {
            this.SetKvPref<Int32>(ST_NOTPLAY_7, 0);
        }
        // These first-purchase flags are Boolean prefs, while the similarly named
        // st_cash_purchased_first and st_gold_purchased_first above are Int32 prefs under separate
        // keys.
        if (!this.ContainsKvPref(ST_PURCHASE_BUCK_FIRST))
        {
            this.SetKvPref<Boolean>(ST_PURCHASE_BUCK_FIRST, false);
        }
        if (!this.ContainsKvPref(ST_PURCHASE_GOLD_FIRST))
        {
            this.SetKvPref<Boolean>(ST_PURCHASE_GOLD_FIRST, false);
        }
        if (!this.ContainsKvPref(ST_QUICK_DELIVERY))
        {
            this.SetKvPref<Int32>(ST_QUICK_DELIVERY, 0);
        }
        if (!this.ContainsKvPref(ST_RATED))
        {
            this.SetKvPref<Boolean>(ST_RATED, false);
        }
        if (!this.ContainsKvPref(ST_STAR_COUNT))
        {
            this.SetKvPref<Int32>(ST_STAR_COUNT, 0);
        }
        if (!this.ContainsKvPref(ST_SUPPORT_PURCHASED))
        {
            this.SetKvPref<Int32>(ST_SUPPORT_PURCHASED, 0);
        }
        if (!this.ContainsKvPref(ST_SUPPORT_USED))
        {
            this.SetKvPref<Int32>(ST_SUPPORT_USED, 0);
        }
        if (!this.ContainsKvPref(ST_TIME_LEFT_MIN))
        {
            this.SetKvPref<Int32>(ST_TIME_LEFT_MIN, 0);
        }
        if (!this.ContainsKvPref(ST_TIME_PLAYED))
        {
            this.SetKvPref<Int32>(ST_TIME_PLAYED, 0);
        }
        if (!this.ContainsKvPref(ST_WEAPON_OWNED))
        {
            this.SetKvPref<Int32>(ST_WEAPON_OWNED, 2);
        }
        if (!this.ContainsKvPref(ST_WEAPON_PURCHASED))
        {
            this.SetKvPref<Int32>(ST_WEAPON_PURCHASED, 0);
        }
        if (!this.ContainsKvPref(ST_WEAPON_UPGRADE))
        {
            this.SetKvPref<Int32>(ST_WEAPON_UPGRADE, 0);
        }
        if (!this.ContainsKvPref(ST_LOTTERY_SPIN))
        {
            this.SetKvPref<Int32>(ST_LOTTERY_SPIN, 0);
        }
        if (!this.ContainsKvPref(ST_PVP_PLAY))
        {
            this.SetKvPref<Int32>(ST_PVP_PLAY, 0);
        }
        if (!this.ContainsKvPref(ST_CRATE_OPEN))
        {
            this.SetKvPref<Int32>(ST_CRATE_OPEN, 0);
        }
        if (!this.ContainsKvPref(ST_NAME))
        {
            this.SetKvPref<String>(ST_NAME, String.Empty);
        }
        if (!this.ContainsKvPref(ST_PR_ID))
        {
            this.SetKvPref<String>(ST_PR_ID, String.Empty);
        }
        if (!this.ContainsKvPref(ST_PB_ID))
        {
            this.SetKvPref<String>(ST_PB_ID, String.Empty);
        }
        if (!this.ContainsKvPref(FIRST_BUCKS_CONSUME))
        {
            this.SetKvPref<Boolean>(FIRST_BUCKS_CONSUME, false);
        }
        if (!this.ContainsKvPref(FIRST_GOLDS_CONSUME))
        {
            this.SetKvPref<Boolean>(FIRST_GOLDS_CONSUME, false);
        }
        // Temp values are session-only and reset to these on each construction; tmp_failed_showed
        // is the one temp flag seeded true.
        this.SetKv<float>(TMP_COMBO_TIME_CURRENT, 0);
        this.SetKv<float>(TMP_COMBO_TIME_ONCE, 6);
        this.SetKv<String>(TMP_CURRENT_MISSION, "MissionInfo_03");
        this.SetKv<Boolean>(TMP_ENERGY_FREE, false);
        this.SetKv<String>(TMP_EVENT_TRIGGER, String.Empty);
        this.SetKv<Int32>(TMP_FAILED  , 0);
        this.SetKv<Boolean>(TMP_FAILED_SHOWED, true);
        // The three tmp_game_ floats start at 1f, and their getters fall back to 1f as well.
        this.SetKv<float>(TMP_GAME_CASH, 1f);
        this.SetKv<float>(TMP_GAME_DROP, 1f);
        this.SetKv<float>(TMP_GAME_EXP, 1f);
        this.SetKv<Boolean>(TMP_NOTIFY_SHOWED, false);
        this.SetKv<Int32>(TMP_PLAYED, 0);
        this.SetKv<Boolean>(TMP_AD, false);
        this.SetKv<string>(TMP_BUY_TYPE, string.Empty);
        this.SetKv<string>(TMP_OPEN_TYPE, string.Empty);
        this.SetKv<string>(TMP_TRIAL_WEAPON, string.Empty);
        // Tutorial flags are saved; tutorials_all is seeded true while each individual stage flag
        // starts false.
        if (!this.ContainsKvPref(TUTORIALS_ALL))
        {
            this.SetKvPref<Boolean>(TUTORIALS_ALL, true);
        }
        if (!this.ContainsKvPref(TUTORIALS_START))
        {
            this.SetKvPref<Boolean>(TUTORIALS_START, false);
        }
        if (!this.ContainsKvPref(TUTORIALS_MISSION))
        {
            this.SetKvPref<Boolean>(TUTORIALS_MISSION, false);
        }
        if (!this.ContainsKvPref(TUTORIALS_PLAYING))
        {
            this.SetKvPref<Boolean>(TUTORIALS_PLAYING, false);
        }
        if (!this.ContainsKvPref(TUTORIALS_PLAYING_GATLING))
        {
            this.SetKvPref<Boolean>(TUTORIALS_PLAYING_GATLING, false);
        }
        if (!this.ContainsKvPref(TUTORIALS_PLAYING_OILDRUM))
        {
            this.SetKvPref<Boolean>(TUTORIALS_PLAYING_OILDRUM, false);
        }
        if (!this.ContainsKvPref(TUTORIALS_PLAYING_SNIPER))
        {
            this.SetKvPref<Boolean>(TUTORIALS_PLAYING_SNIPER, false);
        }
        if (!this.ContainsKvPref(TUTORIALS_PLAYING_HOSTAGE))
        {
            this.SetKvPref<Boolean>(TUTORIALS_PLAYING_HOSTAGE, false);
        }
        if (!this.ContainsKvPref(TUTORIALS_PLAYING_TNT))
        {
            this.SetKvPref<Boolean>(TUTORIALS_PLAYING_TNT, false);
        }
        if (!this.ContainsKvPref(TUTORIALS_UPGRADE))
        {
            this.SetKvPref<Boolean>(TUTORIALS_UPGRADE, false);
        }
        // Weapon stat caps are session-only Int32 values; weapon_power_limit further down is a
        // const and is not part of the store.
        this.SetKv<Int32>(WEAPON_ACC_MAX, 100);
        this.SetKv<Int32>(WEAPON_ATT_MAX, 480);
        this.SetKv<Int32>(WEAPON_CRI_MAX, 80);
        this.SetKv<Int32>(WEAPON_RLD_MAX, 130);
        // The ADFREE key string is mixed case ("adFree") while its property is named adfree,
        // unlike the other keys here whose strings match their property names exactly.
        if (!this.ContainsKvPref(ADFREE))
        {
            this.SetKvPref<Boolean>(ADFREE, false);
        }
    }

    // Player state...
    public CombatantStateType playerState;

    /// <summary>
    /// Answer functions keyed by any boxed object. AddAnwser keeps only the first function per key,
    /// and Ask casts the stored delegate back to the Func type it expects.
    /// </summary>
    protected Hashtable anwserFuncs = new Hashtable();
    /// <summary>
    /// Maps a System.Type to the Dictionary&lt;string, T&gt; for that type, so each value type has
    /// its own key space; the same key string may hold an int in one dictionary and a float in
    /// another.
    /// </summary>
    protected Hashtable kvDictTable = new Hashtable();
    /// <summary>
    /// Maps a key to a list of typed listeners; the list's element type depends on the T used when
    /// GetListeners&lt;T&gt; created it.
    /// </summary>
    protected Hashtable kvListeners = new Hashtable();
    /// <summary>
    /// Listeners that receive old and new values boxed as object, so one callback can watch keys of
    /// any type.
    /// </summary>
    protected Dictionary<string, List<Action<string, object, object, object[]>>> objListeners = new Dictionary<string, List<Action<string, object, object, object[]>>>();
    /// <summary>
    /// Listeners that receive only the key and the message arguments, not the values.
    /// </summary>
    protected Dictionary<string, List<Action<string, object[]>>> keyListeners = new Dictionary<string, List<Action<string, object[]>>>();

    /// <summary>
    /// Cache from key to a text label such as GetKv&lt;int&gt;, filled by GetMethodName and never
    /// cleared.
    /// </summary>
    protected Dictionary<string, string> methodNameDict = new Dictionary<string, string>();
    /// <summary>
    /// Cache from key to a closed generic GetKv or GetKvPref MethodInfo, filled by GetMethodInfo
    /// and never cleared.
    /// </summary>
    protected Dictionary<string, MethodInfo> methodInfoDict = new Dictionary<string, MethodInfo>();
    /// <summary>
    /// Cache from key to a delegate that reads and boxes the key's value, filled by GetValue and
    /// never cleared, so the first type found for a key stays fixed.
    /// </summary>
    protected Dictionary<string, Func<string, IComparable>> methodDict = new Dictionary<string, Func<string, IComparable>>();

    /// <summary>
    /// Prepares the store for a round: zeroes 60 kill counters, clears the carrier key, then resets
    /// the per-round counters.
    /// </summary>
    public void Prepare()
    {
        // Indices 0 through 29 are covered; a group or character number outside that range gets no
        // seeded counter and its key appears only when first read or written.
        for (int i = 0; i < 30; i++)
        {
            // Builds keys by plain concatenation, e.g. i = 7 gives group_7_killed with no padding.
            this.SetKv<Int32>(GROUP_ + i + _KILLED, 0);
            // Character keys pad the index to two digits, so i = 7 gives CharacterInfo07_killed
            // and i = 12 gives CharacterInfo12_killed.
            this.SetKv<Int32>(CHARAC + i.ToString("00") + _KILLED, 0);
        }
        this.SetKv<string>(CARRIER_GEN, string.Empty);
        // OgReset writes through the properties, so listeners registered on the per-round keys
        // hear each reset.
        this.OgReset();
    }

    /// <summary>
    /// Resets per-round values through the property setters, so each assignment goes through SetKv
    /// and fires every listener on that key even when the value was already the same.
    /// </summary>
    public void OgReset()
    {
        this.player_exp_tmp = 0;
        this.player_money_tmp = 0;
        this.og_bomber_killed = 0;
        this.og_grenade_killed = 0;
        this.og_oildrum_killed = 0;
        this.og_shot_count = 0;
        this.og_assault_used = false;
        this.og_bomber_used = 0;
        this.og_combo_count = 0;
        this.og_combo_count_max = 0;
        this.og_oildrum_killed = 0;
        this.og_enemy_killed = 0;
        this.og_grenade_used = 0;
        this.og_head_shot = 0;
        // Unlike the constructor, which seeds these three keys with 0, a reset sets hp left, time
        // left and time used to -1.
        this.og_hp_left = -1;
        this.og_sniper_used = false;
        this.og_time_left = -1;
        this.og_time_used = -1;
        this.og_win = false;
    }

    #region PlayerContext

    public const Int32 c_energy_interval = 10;

    public const String OG_ASSAULT_USED = "og_assault_used";

    public const String OG_BOMBER_KILLED = "og_bomber_killed";

    public const String OG_BOMBER_USED = "og_bomber_used";

    public const String OG_COMBO_COUNT = "og_combo_count";

    public const String OG_COMBO_COUNT_MAX = "og_combo_count_max";

    public const String OG_ENEMY_KILLED = "og_enemy_killed";

    public const String OG_GRENADE_KILLED = "og_grenade_killed";

    public const String OG_GRENADE_USED = "og_grenade_used";

    public const String OG_HEAD_SHOT = "og_head_shot";

    /// <summary>
    /// Per-round properties read and write the in-memory store; a getter called before any write
    /// inserts its default into the dictionary, so a read alone creates the entry.
    /// </summary>
    public Boolean og_assault_used
    {
        get
        {
            return this.GetKv<Boolean>(OG_ASSAULT_USED, false);
        }
        set
        {
            this.SetKv<Boolean>(OG_ASSAULT_USED, value);
        }
    }

    public Int32 og_bomber_killed
    {
        get
        {
            return this.GetKv<Int32>(OG_BOMBER_KILLED, 0);
        }
        set
        {
            this.SetKv<Int32>(OG_BOMBER_KILLED, value);
        }
    }

    public Int32 og_bomber_used
    {
        get
        {
            return this.GetKv<Int32>(OG_BOMBER_USED, 0);
        }
        set
        {
            this.SetKv<Int32>(OG_BOMBER_USED, value);
        }
    }

    public Int32 og_combo_count
    {
        get
        {
            return this.GetKv<Int32>(OG_COMBO_COUNT, 0);
        }
        set
        {
            this.SetKv<Int32>(OG_COMBO_COUNT, value);
        }
    }

    public Int32 og_combo_count_max
    {
        get
        {
            return this.GetKv<Int32>(OG_COMBO_COUNT_MAX, 0);
        }
        set
        {
            this.SetKv<Int32>(OG_COMBO_COUNT_MAX, value);
        }
    }

    public Int32 og_enemy_killed
    {
        get
        {
            return this.GetKv<Int32>(OG_ENEMY_KILLED, 0);
        }
        set
        {
            this.SetKv<Int32>(OG_ENEMY_KILLED, value);
        }
    }

    public Int32 og_grenade_killed
    {
        get
        {
            return this.GetKv<Int32>(OG_GRENADE_KILLED, 0);
        }
        set
        {
            this.SetKv<Int32>(OG_GRENADE_KILLED, value);
        }
    }

    public Int32 og_grenade_used
    {
        get
        {
            return this.GetKv<Int32>(OG_GRENADE_USED, 0);
        }
        set
        {
            this.SetKv<Int32>(OG_GRENADE_USED, value);
        }
    }

    public Int32 og_head_shot
    {
        get
        {
            return this.GetKv<Int32>(OG_HEAD_SHOT, 0);
        }
        set
        {
            this.SetKv<Int32>(OG_HEAD_SHOT, value);
        }
    }

    public const String OG_HP_LEFT = "og_hp_left";

    public const String OG_OILDRUM_KILLED = "og_oildrum_killed";

    public const String OG_SHOT_COUNT = "og_shot_count";

    public const String OG_SNIPER_USED = "og_sniper_used";

    public const String OG_TIME_LEFT = "og_time_left";

    public const String OG_TIME_USED = "og_time_used";

    public const String OG_WIN = "og_win";

    /// <summary>
    /// Stored in the float dictionary; reading the same key with GetKv&lt;int&gt; would look in the
    /// int dictionary instead and not find it.
    /// </summary>
    public float og_hp_left
    {
        get
        {
            return this.GetKv<float>(OG_HP_LEFT, 0);
        }
        set
        {
            this.SetKv<float>(OG_HP_LEFT, value);
        }
    }
    public Int32 og_oildrum_killed
    {
        get
        {
            return this.GetKv<Int32>(OG_OILDRUM_KILLED, 0);
        }
        set
        {
            this.SetKv<Int32>(OG_OILDRUM_KILLED, value);
        }
    }

    public Int32 og_shot_count
    {
        get
        {
            return this.GetKv<Int32>(OG_SHOT_COUNT, 0);
        }
        set
        {
            this.SetKv<Int32>(OG_SHOT_COUNT, value);
        }
    }

    public Boolean og_sniper_used
    {
        get
        {
            return this.GetKv<Boolean>(OG_SNIPER_USED, false);
        }
        set
        {
            this.SetKv<Boolean>(OG_SNIPER_USED, value);
        }
    }

    /// <summary>
    /// OgReset sets this to -1, so readers after a reset see -1 until the round writes a value.
    /// </summary>
    public Int32 og_time_left
    {
        get
        {
            return this.GetKv<Int32>(OG_TIME_LEFT, 0);
        }
        set
        {
            this.SetKv<Int32>(OG_TIME_LEFT, value);
        }
    }

    public Int32 og_time_used
    {
        get
        {
            return this.GetKv<Int32>(OG_TIME_USED, 0);
        }
        set
        {
            this.SetKv<Int32>(OG_TIME_USED, value);
        }
    }

    public Boolean og_win
    {
        get
        {
            return this.GetKv<Boolean>(OG_WIN, false);
        }
        set
        {
            this.SetKv<Boolean>(OG_WIN, value);
        }
    }

    public const String PLAYER_CAPACITY = "player_capacity";

    public const String PLAYER_EXP = "player_exp";

    /// <summary>
    /// Session-only: SetKv keeps it in memory, so a new value returns to 100 when the constructor
    /// runs again.
    /// </summary>
    public Int32 player_capacity
    {
        get
        {
            return this.GetKv<Int32>(PLAYER_CAPACITY, 100);
        }
        set
        {
            this.SetKv<Int32>(PLAYER_CAPACITY, value);
        }
    }

    public const String PLAYER_EXP_TMP = "player_exp_tmp";

    public const String PLAYER_EXPS = "player_exps";
    /// <summary>
    /// Saved property: reads and writes go straight to PlayerPrefs on each call, with nothing
    /// cached in memory.
    /// </summary>
    public Int32 player_exp
    {
        get
        {
            return this.GetKvPref<Int32>(PLAYER_EXP, 0);
        }
        set
        {
            this.SetKvPref<Int32>(PLAYER_EXP, value);
        }
    }

    public const String PLAYER_HP = "player_hp";

    public Int32 player_exp_tmp
    {
        get
        {
            return this.GetKv<Int32>(PLAYER_EXP_TMP, 0);
        }
        set
        {
            this.SetKv<Int32>(PLAYER_EXP_TMP, value);
        }
    }

    public const String PLAYER_HPS = "player_hps";
    /// <summary>
    /// Returns the raw comma-separated string; this class does not split it.
    /// </summary>
    public String player_exps
    {
        get
        {
            return this.GetKv<String>(PLAYER_EXPS, "0,30,35,30,60,65");
        }
        set
        {
            this.SetKv<String>(PLAYER_EXPS, value);
        }
    }

    /// <summary>
    /// Save it!
    /// </summary>
    public const String PLAYER_LEVEL = "player_level";

    public const String PLAYER_NAME = "player_name";
    public String player_name
    {
        get
        {
            return this.GetKvPref<String>(PLAYER_NAME, String.Empty);
        }
        set
        {
            this.SetKvPref<String>(PLAYER_NAME, value);
        }
    }

    public const String PLAYER_MONEY_TMP = "player_money_tmp";
    /// <summary>
    /// Saved HP with a getter default of 1000, separate from the in-memory player_hps table.
    /// </summary>
    public Int32 player_hp
    {
        get
        {
            return this.GetKvPref<Int32>(PLAYER_HP, 1000);
        }
        set
        {
            this.SetKvPref<Int32>(PLAYER_HP, value);
        }
    }

    public const String PLAYER_SKILL_EXTRA = "player_skill_extra";
    public String player_hps
    {
        get
        {
            return this.GetKv<String>(PLAYER_HPS, "300,400,500,600,700,800");
        }
        set
        {
            this.SetKv<String>(PLAYER_HPS, value);
        }
    }

    public const String PLAYER_SKILL1 = "player_skill1";
    /// <summary>
    /// Saved level; its getter default of 0 matches the constructor seed.
    /// </summary>
    public Int32 player_level
    {
        get
        {
            return this.GetKvPref<Int32>(PLAYER_LEVEL, 0);
        }
        set
        {
            this.SetKvPref<Int32>(PLAYER_LEVEL, value);
        }
    }

    public const String PLAYER_SKILL1_EXTRA = "player_skill1_extra";
    public Int32 player_money_tmp
    {
        get
        {
            return this.GetKv<Int32>(PLAYER_MONEY_TMP, 0);
        }
        set
        {
            this.SetKv<Int32>(PLAYER_MONEY_TMP, value);
        }
    }

    public const String PLAYER_SKILL2 = "player_skill2";
    public String player_skill_extra
    {
        get
        {
            return this.GetKv<String>(PLAYER_SKILL_EXTRA, "SkillInfo_06");
        }
        set
        {
            this.SetKv<String>(PLAYER_SKILL_EXTRA, value);
        }
    }

    public const String PLAYER_SKILL2_EXTRA = "player_skill2_extra";
    public String player_skill1
    {
        get
        {
            return this.GetKv<String>(PLAYER_SKILL1, "SkillInfo_01");
        }
        set
        {
            this.SetKv<String>(PLAYER_SKILL1, value);
        }
    }

    public const String PLAYER_SKILL3 = "player_skill3";
    /// <summary>
    /// The _extra counts are Int32 while the skill ids are String, so they live in different type
    /// dictionaries.
    /// </summary>
    public Int32 player_skill1_extra
    {
        get
        {
            return this.GetKv<Int32>(PLAYER_SKILL1_EXTRA, 0);
        }
        set
        {
            this.SetKv<Int32>(PLAYER_SKILL1_EXTRA, value);
        }
    }

    public const String PLAYER_SKILL3_EXTRA = "player_skill3_extra";
    public String player_skill2
    {
        get
        {
            return this.GetKv<String>(PLAYER_SKILL2, "SkillInfo_02");
        }
        set
        {
            this.SetKv<String>(PLAYER_SKILL2, value);
        }
    }

    /// <summary>
    /// 人物武器1
    /// </summary>
    public const String PLAYER_WEAPON1 = "player_weapon1";
    public Int32 player_skill2_extra
    {
        get
        {
            return this.GetKv<Int32>(PLAYER_SKILL2_EXTRA, 0);
        }
        set
        {
            this.SetKv<Int32>(PLAYER_SKILL2_EXTRA, value);
        }
    }
    /// <summary>
    /// 人物武器2
    /// </summary>
    public const String PLAYER_WEAPON2 = "player_weapon2";

    public String player_skill3
    {
        get
        {
            return this.GetKv<String>(PLAYER_SKILL3, "SkillInfo_03");
        }
        set
        {
            this.SetKv<String>(PLAYER_SKILL3, value);
        }
    }

    /// <summary>
    /// 人物护盾持续时间
    /// </summary>
    public const String PLAYER_SHIELD_TIME = "player_shield_time";
    public Int32 player_skill3_extra
    {
        get
        {
            return this.GetKv<Int32>(PLAYER_SKILL3_EXTRA, 0);
        }
        set
        {
            this.SetKv<Int32>(PLAYER_SKILL3_EXTRA, value);
        }
    }

    public const String PLAYER_SHIELD_COLD = "player_shield_cold";
    /// <summary>
    /// Saved weapon id; the getter default WeaponInfo_01 matches the seed written when the pref is
    /// absent.
    /// </summary>
    public String player_weapon1
    {
        get
        {
            return this.GetKvPref<String>(PLAYER_WEAPON1, "WeaponInfo_01");
        }
        set
        {
            this.SetKvPref<String>(PLAYER_WEAPON1, value);
        }
    }

    /// <summary>
    /// 护盾防御力 0.0~1.0 (0.0最大防御,1.0不防御)
    /// </summary>
    public const String PLAYER_SHIELD_DEF = "player_shield_def";
    public String player_weapon2
    {
        get
        {
            return this.GetKvPref<String>(PLAYER_WEAPON2, "WeaponInfo_02");
        }
        set
        {
            this.SetKvPref<String>(PLAYER_WEAPON2, value);
        }
    }

    public float player_shield_time
    {
        get
        {
            return this.GetKv<float>(PLAYER_SHIELD_TIME, 3);
        }
        set
        {
            this.SetKv<float>(PLAYER_SHIELD_TIME, value);
        }
    }

    public float player_shield_cold
    {
        get
        {
            return this.GetKv<float>(PLAYER_SHIELD_COLD, 15);
        }
        set
        {
            this.SetKv<float>(PLAYER_SHIELD_COLD, value);
        }
    }

    public float player_shield_def
    {
        get
        {
            return this.GetKv<float>(PLAYER_SHIELD_DEF, .8f);
        }
        set
        {
            this.SetKv<float>(PLAYER_SHIELD_DEF, value);
        }
    }

    #endregion PlayerContext

    #region RollContext

    /// <summary>
    /// The roll, shop, tips and text constants are compile-time values, not store entries: GetValue
    /// and the other key lookups cannot find them, and GetProperty does not return fields.
    /// </summary>
    public const String roll_collection = "RewardKey_05";

    /// <summary>
    /// 大厅剧情碎片掷骰子费用
    /// </summary>
    public const Int32 roll_collection_1_cost = 1;

    /// <summary>
    /// 大厅剧情碎片掷骰子编号
    /// </summary>
    public const String roll_collection_1_id = "collection01";
    /// <summary>
    /// 大厅剧情碎片掷骰子费用
    /// </summary>
    public const Int32 roll_collection_2_cost = 1;

    /// <summary>
    /// 大厅剧情碎片掷骰子编号
    /// </summary>
    public const String roll_collection_2_id = "collection02";
    /// <summary>
    /// 大厅剧情碎片掷骰子费用
    /// </summary>
    public const Int32 roll_collection_3_cost = 1;

    /// <summary>
    /// 大厅剧情碎片掷骰子编号
    /// </summary>
    public const String roll_collection_3_id = "collection03";
    /// <summary>
    /// 大厅剧情碎片掷骰子费用
    /// </summary>
    public const Int32 roll_collection_4_cost = 1;

    /// <summary>
    /// 大厅剧情碎片掷骰子编号
    /// </summary>
    public const String roll_collection_4_id = "collection04";

    /// <summary>
    /// 大厅免费掷骰子编号
    /// </summary>
    public const String roll_free = "RewardKey_04";

    /// <summary>
    /// 大厅付费掷骰子编号
    /// </summary>
    public const String roll_pay = "RewardKey_03";
    #endregion RollContext

    #region SettingContext

    public const String SETTING_CONTROLL = "setting_controll";

    /// <summary>
    /// Save it.
    /// </summary>
    public const String SETTING_SHOP = "setting_shop";
    /// <summary>
    /// Controll Config.
    /// </summary>
    public float setting_controll
    {
        get
        {
            // Settings properties read PlayerPrefs on every access with the same defaults as the
            // seed: 0.5f for the control value and true for each toggle.
            return this.GetKvPref<float>(SETTING_CONTROLL, 0.5f);
        }
        set
        {
            this.SetKvPref<float>(SETTING_CONTROLL, value);
        }
    }

    public const String SETTING_MOREGAMES = "setting_moregames";
    /// <summary>
    /// Shop Config.
    /// </summary>
    public Boolean setting_shop
    {
        get
        {
            return this.GetKvPref<Boolean>(SETTING_SHOP, true);
        }
        set
        {
            this.SetKvPref<Boolean>(SETTING_SHOP, value);
        }
    }

    /// <summary>
    /// Save it!
    /// </summary>
    public const String SETTING_MUSIC = "setting_music";
    /// <summary>
    /// MoreGames Config.
    /// </summary>
    public Boolean setting_moregames
    {
        get
        {
            return this.GetKvPref<Boolean>(SETTING_MOREGAMES, true);
        }
        set
        {
            this.SetKvPref<Boolean>(SETTING_MOREGAMES, value);
        }
    }

    /// <summary>
    /// Save it!
    /// </summary>
    public const String SETTING_NOTIFICATION = "setting_notification";
    /// <summary>
    /// Music Config.
    /// </summary>
    public Boolean setting_music
    {
        get
        {
            return this.GetKvPref<Boolean>(SETTING_MUSIC, true);
        }
        set
        {
            this.SetKvPref<Boolean>(SETTING_MUSIC, value);
        }
    }

    /// <summary>
    /// Save it.
    /// </summary>
    public const String SETTING_SOUND = "setting_sound";
    /// <summary>
    /// Notification Config.
    /// </summary>
    public Boolean setting_notification
    {
        get
        {
            return this.GetKvPref<Boolean>(SETTING_NOTIFICATION, true);
        }
        set
        {
            this.SetKvPref<Boolean>(SETTING_NOTIFICATION, value);
        }
    }

    /// <summary>
    /// Sound Config.
    /// </summary>
    public Boolean setting_sound
    {
        get
        {
            return this.GetKvPref<Boolean>(SETTING_SOUND, true);
        }
        set
        {
            this.SetKvPref<Boolean>(SETTING_SOUND, value);
        }
    }

    #endregion SettingContext

    #region ShopContext

    /// <summary>
    /// 商品id列表,之间用逗号隔开
    /// </summary>
    public const String shop_items = "Package_01,Package_02,Package_03";

    /// <summary>
    /// 宝箱id列表,之间用逗号隔开
    /// </summary>
    public const String chest_items = "Chest_01,Chest_02,Chest_03,Chest_04";
    #endregion ShopContext

    #region StatisticsContext

    /// <summary>
    /// Statistic key names, read and written through the st_ properties below, which go to
    /// PlayerPrefs.
    /// </summary>
    public const String ST_BOMBER_KILL = "st_bomber_kill";

    public const String ST_CARDS_COLLECT = "st_cards_collect";

    public const String ST_CARDS_EXCHANGE = "st_cards_exchange";

    public const String ST_CASH_EARNED = "st_cash_earned";

    public const String ST_CASH_PURCHASED = "st_cash_purchased";

    public const String ST_CASH_PURCHASED_FIRST = "st_cash_purchased_first";

    public const String ST_CASH_USED = "st_cash_used";

    public const String ST_CHALLENG_COUNT = "st_challeng_count";


    public const String ST_COMBO_COUNT = "st_combo_count";
    /// <summary>
    /// Player Combo Max.
    /// </summary>
    public const String ST_COMBO_COUNT_MAX = "st_combo_count_max";
    /// <summary>
    /// Continuously login 7.
    /// </summary>
    public const String ST_CONTINUOUSLY_7 = "st_continuously_7";
    /// <summary>
    /// Enemy Killed Total.
    /// </summary>
    public const String ST_ENEMY_KILLED_TOTAL = "st_enemy_killed_total";
    /// <summary>
    /// Finish Totourial.
    /// </summary>
    public const String ST_FINISH_TOTOURIAL = "st_finish_totourial";
    /// <summary>
    /// Gold Earned.
    /// </summary>
    public const String ST_GOLD_EARNED = "st_gold_earned";
    /// <summary>
    /// Gold Purchased.
    /// </summary>
    public const String ST_GOLD_PURCHASED = "st_gold_purchased";
    /// <summary>
    /// Gold Purchased-First.
    /// </summary>
    public const String ST_GOLD_PURCHASED_FIRST = "st_gold_purchased_first";
    /// <summary>
    /// Gold Used.
    /// </summary>
    public const String ST_GOLD_USED = "st_gold_used";
    /// <summary>
    /// grenade Kill.
    /// </summary>
    public const String ST_GRENADE_KILL = "st_grenade_kill";
    /// <summary>
    /// Continuously login days.
    /// </summary>
    public const String ST_INSTALL_DAY = "st_install_day";
    /// <summary>
    /// Install
    /// </summary>
    public const String ST_INSTALL_FIRST = "st_install_first";
    /// <summary>
    /// Heal Intime.
    /// </summary>
    public const String ST_HEAL_INTIME = "st_heal_intime";
    /// <summary>
    /// Mission Complete.
    /// </summary>
    public const String ST_MISSION_COMPLETE = "st_mission_complete";
    /// <summary>
    /// Mission Complete All.
    /// </summary>
    public const String ST_MISSION_COMPLETE_ALL = "st_mission_complete_all";
    /// <summary>
    /// Mission Max.
    /// </summary>
    public const String ST_MISSION_MAX = "st_mission_max";
    /// <summary>
    /// Not Play 7.
    /// </summary>
    public const String ST_NOTPLAY_7 = "st_notplay_7";
    /// <summary>
    /// Purchase Buck First.
    /// </summary>
    public const String ST_PURCHASE_BUCK_FIRST = "st_purchase_buck_first";
    /// <summary>
    /// Purchase Gold First.
    /// </summary>
    public const String ST_PURCHASE_GOLD_FIRST = "st_purchase_gold_first";

    public const String ST_QUICK_DELIVERY = "st_quick_delivery";

    public const String ST_RATED = "st_rated";

    public const String ST_STAR_COUNT = "st_star_count";
    /// <summary>
    /// Support purchased.
    /// </summary>
    public const String ST_SUPPORT_PURCHASED = "st_support_purchased";
    /// <summary>
    /// Support used.
    /// </summary>
    public const String ST_SUPPORT_USED = "st_support_used";
    /// <summary>
    /// Time Left Total Min.
    /// </summary>
    public const String ST_TIME_LEFT_MIN = "st_time_left_min";
    /// <summary>
    /// Time Played.
    /// </summary>
    public const String ST_TIME_PLAYED = "st_time_played";
    /// <summary>
    /// Weapons count.
    /// </summary>
    public const String ST_WEAPON_OWNED = "st_weapon_owned";
    /// <summary>
    /// Weapon Purchased.
    /// </summary>
    public const String ST_WEAPON_PURCHASED = "st_weapon_purchased";
    /// <summary>
    /// Weapon Upgrade.
    /// </summary>
    public const String ST_WEAPON_UPGRADE = "st_weapon_upgrade";
    /// <summary>
    /// Lottery Spin.
    /// </summary>
    public const String ST_LOTTERY_SPIN = "st_lottery_spin";
    /// <summary>
    /// PVP Play Count.
    /// </summary>
    public const String ST_PVP_PLAY = "st_pvp_play";
    /// <summary>
    /// Crate Open.
    /// </summary>
    public const String ST_CRATE_OPEN = "st_crate_open";

    public const String ST_NAME = "st_name";

    public const String ST_PR_ID = "st_pr_id";

    public const String ST_PB_ID = "st_pb_id";

    /// <summary>
    /// Bucks Consume First
    /// </summary>
    public const String FIRST_BUCKS_CONSUME = "first_bucks_consume";

    /// <summary>
    /// Gold  Consume First
    /// </summary>
    public const String FIRST_GOLDS_CONSUME = "first_golds_consume";

    /// <summary>
    /// Saved flags read with default false; because SetKvPref stores a Boolean as 1 or 0, the pref
    /// itself holds an int.
    /// </summary>
    public bool first_bucks_consume
    {
        get
        {
            return this.GetKvPref<bool>(FIRST_BUCKS_CONSUME, false);
        }
        set
        {
            this.SetKvPref<bool>(FIRST_BUCKS_CONSUME, value);
        }
    }

    public bool first_golds_consume
    {
        get
        {
            return this.GetKvPref<bool>(FIRST_GOLDS_CONSUME, false);
        }
        set
        {
            this.SetKvPref<bool>(FIRST_GOLDS_CONSUME, value);
        }
    }

    /// <summary>
    /// Statistics are updated by reading and writing the property: st_bomber_kill += 1 does a
    /// GetKvPref, then a SetKvPref, and listeners see old 4 and new 5 when the saved count was 4.
    /// </summary>
    public Int32 st_bomber_kill
    {
        get
        {
            return this.GetKvPref<Int32>(ST_BOMBER_KILL, 0);
        }
        set
        {
            this.SetKvPref<Int32>(ST_BOMBER_KILL, value);
        }
    }

    public Int32 st_cards_collect
    {
        get
        {
            return this.GetKvPref<Int32>(ST_CARDS_COLLECT, 0);
        }
        set
        {
            this.SetKvPref<Int32>(ST_CARDS_COLLECT, value);
        }
    }

    public Int32 st_cards_exchange
    {
        get
        {
            return this.GetKvPref<Int32>(ST_CARDS_EXCHANGE, 0);
        }
        set
        {
            this.SetKvPref<Int32>(ST_CARDS_EXCHANGE, value);
        }
    }

    public Int32 st_cash_earned
    {
        get
        {
            return this.GetKvPref<Int32>(ST_CASH_EARNED, 0);
        }
        set
        {
            this.SetKvPref<Int32>(ST_CASH_EARNED, value);
        }
    }

    public Int32 st_cash_purchased
    {
        get
        {
            return this.GetKvPref<Int32>(ST_CASH_PURCHASED, 0);
        }
        set
        {
            this.SetKvPref<Int32>(ST_CASH_PURCHASED, value);
        }
    }

    public Int32 st_cash_purchased_first
    {
        get
        {
            return this.GetKvPref<Int32>(ST_CASH_PURCHASED_FIRST, 0);
        }
        set
        {
            this.SetKvPref<Int32>(ST_CASH_PURCHASED_FIRST, value);
        }
    }

    public Int32 st_cash_used
    {
        get
        {
            return this.GetKvPref<Int32>(ST_CASH_USED, 0);
        }
        set
        {
            this.SetKvPref<Int32>(ST_CASH_USED, value);
        }
    }

    public Int32 st_challeng_count
    {
        get
        {
            return this.GetKvPref<Int32>(ST_CHALLENG_COUNT, 0);
        }
        set
        {
            this.SetKvPref<Int32>(ST_CHALLENG_COUNT, value);
        }
    }

    public Int32 st_combo_count
    {
        get
        {
            return this.GetKvPref<Int32>(ST_COMBO_COUNT, 0);
        }
        set
        {
            this.SetKvPref<Int32>(ST_COMBO_COUNT, value);
        }
    }

    /// <summary>
    /// Saved combo maximum; the per-round og_combo_count_max is a separate in-memory key, so
    /// updating one does not touch the other.
    /// </summary>
    public Int32 st_combo_count_max
    {
        get
        {
            return this.GetKvPref<Int32>(ST_COMBO_COUNT_MAX, 0);
        }
        set
        {
            this.SetKvPref<Int32>(ST_COMBO_COUNT_MAX, value);
        }
    }

    public Int32 st_continuously_7
    {
        get
        {
            return this.GetKvPref<Int32>(ST_CONTINUOUSLY_7, 0);
        }
        set
        {
            this.SetKvPref<Int32>(ST_CONTINUOUSLY_7, value);
        }
    }

    public Int32 st_enemy_killed_total
    {
        get
        {
            return this.GetKvPref<Int32>(ST_ENEMY_KILLED_TOTAL, 0);
        }
        set
        {
            this.SetKvPref<Int32>(ST_ENEMY_KILLED_TOTAL, value);
        }
    }

    public Int32 st_finish_totourial
    {
        get
        {
            return this.GetKvPref<Int32>(ST_FINISH_TOTOURIAL, 0);
        }
        set
        {
            this.SetKvPref<Int32>(ST_FINISH_TOTOURIAL, value);
        }
    }

    public Int32 st_gold_earned
    {
        get
        {
            return this.GetKvPref<Int32>(ST_GOLD_EARNED, 0);
        }
        set
        {
            this.SetKvPref<Int32>(ST_GOLD_EARNED, value);
        }
    }

    public Int32 st_gold_purchased
    {
        get
        {
            return this.GetKvPref<Int32>(ST_GOLD_PURCHASED, 0);
        }
        set
        {
            this.SetKvPref<Int32>(ST_GOLD_PURCHASED, value);
        }
    }

    public Int32 st_gold_purchased_first
    {
        get
        {
            return this.GetKvPref<Int32>(ST_GOLD_PURCHASED_FIRST, 0);
        }
        set
        {
            this.SetKvPref<Int32>(ST_GOLD_PURCHASED_FIRST, value);
        }
    }

    public Int32 st_gold_used
    {
        get
        {
            return this.GetKvPref<Int32>(ST_GOLD_USED, 0);
        }
        set
        {
            this.SetKvPref<Int32>(ST_GOLD_USED, value);
        }
    }

    public Int32 st_grenade_kill
    {
        get
        {
            return this.GetKvPref<Int32>(ST_GRENADE_KILL, 0);
        }
        set
        {
            this.SetKvPref<Int32>(ST_GRENADE_KILL, value);
        }
    }

    /// <summary>
    /// Defaults to 1 rather than 0, matching the constructor seed.
    /// </summary>
    public Int32 st_install_day
    {
        get
        {
            return this.GetKvPref<Int32>(ST_INSTALL_DAY, 1);
        }
        set
        {
            this.SetKvPref<Int32>(ST_INSTALL_DAY, value);
        }
    }

    public String st_install_first
    {
        get
        {
            return this.GetKvPref<String>(ST_INSTALL_FIRST, String.Empty);
        }
        set
        {
            this.SetKvPref<String>(ST_INSTALL_FIRST, value);
        }
    }

    public Int32 st_heal_intime
    {
        get
        {
            return this.GetKvPref<Int32>(ST_HEAL_INTIME, 0);
        }
        set
        {
            this.SetKvPref<Int32>(ST_HEAL_INTIME, value);
        }
    }

    public Int32 st_mission_complete
    {
        get
        {
            return this.GetKvPref<Int32>(ST_MISSION_COMPLETE, 0);
        }
        set
        {
            this.SetKvPref<Int32>(ST_MISSION_COMPLETE, value);
        }
    }

    public Int32 st_mission_complete_all
    {
        get
        {
            return this.GetKvPref<Int32>(ST_MISSION_COMPLETE_ALL, 0);
        }
        set
        {
            this.SetKvPref<Int32>(ST_MISSION_COMPLETE_ALL, value);
        }
    }

    public Int32 st_mission_max
    {
        get
        {
            return this.GetKvPref<Int32>(ST_MISSION_MAX, 0);
        }
        set
        {
            this.SetKvPref<Int32>(ST_MISSION_MAX, value);
        }
    }

    public Int32 st_notplay_7
    {
        get
        {
            return this.GetKvPref<Int32>(ST_NOTPLAY_7, 0);
        }
        set
        {
            this.SetKvPref<Int32>(ST_NOTPLAY_7, value);
        }
    }

    /// <summary>
    /// Boolean pref read through the GetKvPref overload with a default, which converts the stored
    /// int with Convert.ChangeType, so any non-zero int reads true.
    /// </summary>
    public Boolean st_purchase_buck_first
    {
        get
        {
            return this.GetKvPref<Boolean>(ST_PURCHASE_BUCK_FIRST, false);
        }
        set
        {
            this.SetKvPref<Boolean>(ST_PURCHASE_BUCK_FIRST, value);
        }
    }

    public Boolean st_purchase_gold_first
    {
        get
        {
            return this.GetKvPref<Boolean>(ST_PURCHASE_GOLD_FIRST, false);
        }
        set
        {
            this.SetKvPref<Boolean>(ST_PURCHASE_GOLD_FIRST, value);
        }
    }

    public Int32 st_quick_delivery
    {
        get
        {
            return this.GetKvPref<Int32>(ST_QUICK_DELIVERY, 0);
        }
        set
        {
            this.SetKvPref<Int32>(ST_QUICK_DELIVERY, value);
        }
    }

    public Boolean st_rated
    {
        get
        {
            return this.GetKvPref<Boolean>(ST_RATED, false);
        }
        set
        {
            this.SetKvPref<Boolean>(ST_RATED, value);
        }
    }

    public Int32 st_star_count
    {
        get
        {
            return this.GetKvPref<Int32>(ST_STAR_COUNT, 0);
        }
        set
        {
            this.SetKvPref<Int32>(ST_STAR_COUNT, value);
        }
    }

    public Int32 st_support_purchased
    {
        get
        {
            return this.GetKvPref<Int32>(ST_SUPPORT_PURCHASED, 0);
        }
        set
        {
            this.SetKvPref<Int32>(ST_SUPPORT_PURCHASED, value);
        }
    }

    public Int32 st_support_used
    {
        get
        {
            return this.GetKvPref<Int32>(ST_SUPPORT_USED, 0);
        }
        set
        {
            this.SetKvPref<Int32>(ST_SUPPORT_USED, value);
        }
    }

    public Int32 st_time_left_min
    {
        get
        {
            return this.GetKvPref<Int32>(ST_TIME_LEFT_MIN, 0);
        }
        set
        {
            this.SetKvPref<Int32>(ST_TIME_LEFT_MIN, value);
        }
    }

    public Int32 st_time_played
    {
        get
        {
            return this.GetKvPref<Int32>(ST_TIME_PLAYED, 0);
        }
        set
        {
            this.SetKvPref<Int32>(ST_TIME_PLAYED, value);
        }
    }

    /// <summary>
    /// Defaults to 2 in both the getter and the constructor seed.
    /// </summary>
    public Int32 st_weapon_owned
    {
        get
        {
            return this.GetKvPref<Int32>(ST_WEAPON_OWNED, 2);
        }
        set
        {
            this.SetKvPref<Int32>(ST_WEAPON_OWNED, value);
        }
    }

    public Int32 st_weapon_purchased
    {
        get
        {
            return this.GetKvPref<Int32>(ST_WEAPON_PURCHASED, 0);
        }
        set
        {
            this.SetKvPref<Int32>(ST_WEAPON_PURCHASED, value);
        }
    }

    public Int32 st_weapon_upgrade
    {
        get
        {
            return this.GetKvPref<Int32>(ST_WEAPON_UPGRADE, 0);
        }
        set
        {
            this.SetKvPref<Int32>(ST_WEAPON_UPGRADE, value);
        }
    }

    public Int32 st_lottery_spin
    {
        get
        {
            return this.GetKvPref<Int32>(ST_LOTTERY_SPIN, 0);
        }
        set
        {
            this.SetKvPref<Int32>(ST_LOTTERY_SPIN, value);
        }
    }

    public Int32 st_pvp_play
    {
        get
        {
            return this.GetKvPref<Int32>(ST_PVP_PLAY, 0);
        }
        set
        {
            this.SetKvPref<Int32>(ST_PVP_PLAY, value);
        }
    }

    public Int32 st_crate_open
    {
        get
        {
            return this.GetKvPref<Int32>(ST_CRATE_OPEN, 0);
        }
        set
        {
            this.SetKvPref<Int32>(ST_CRATE_OPEN, value);
        }
    }

    /// <summary>
    /// Saved strings default to String.Empty; SetKvPref writes value.ToString(), so assigning null
    /// throws.
    /// </summary>
    public String st_name
    {
        get
        {
            return this.GetKvPref<String>(ST_NAME, String.Empty);
        }
        set
        {
            this.SetKvPref<String>(ST_NAME, value);
        }
    }

    public String st_pr_id
    {
        get
        {
            return this.GetKvPref<String>(ST_PR_ID, String.Empty);
        }
        set
        {
            this.SetKvPref<String>(ST_PR_ID, value);
        }
    }

    public String st_pb_id
    {
        get
        {
            return this.GetKvPref<String>(ST_PB_ID, String.Empty);
        }
        set
        {
            this.SetKvPref<String>(ST_PB_ID, value);
        }
    }

    #endregion StatisticsContext

    #region Tips

    /// <summary>
    /// Tip strings are plain constants outside the store; nothing in this class selects among them.
    /// </summary>
    public const String tips_1 = "Increase HP and energy limit by level up.";

    public const String tips_2 = "Upgrade weapons and purchase supplies before missions.";

    public const String tips_3 = "Open crate can gain random gun fragments and weapon upgrade fragments.";

    public const String tips_4 = "The bomber can effectively against a wide range of the enemy.";

    public const String tips_5 = "Random effects can be obtained from random boosters.";

    public const String tips_6 = "Package of weapons and supplies are sold in the shop.";

    public const String tips_7 = "Use cards to exchange free supplies and lottery spins.";

    public const String tips_8 = "Upgrade weapons to increase weapon power and supplies damage.";

    public const String tips_9 = "You have one free lottery chance every 12 hours.";

    public const String tips_10 = "Use shield to reduce grenade and rpg damage in the gatlin mode.";

    #endregion Tips

    #region TempContext

    /// <summary>
    /// Static and mutable, so the value is shared by every GameContext instance and is not part of
    /// the store or its listeners.
    /// </summary>
    public static float sCrosshairTime = 0.5f;

    public const String TMP_COMBO_TIME_CURRENT = "tmp_combo_time_current";

    public const String TMP_COMBO_TIME_ONCE = "tmp_combo_time_once";

    public const String TMP_CURRENT_MISSION = "tmp_current_mission";

    /// <summary>
    /// Session-only combo timer values; tmp_combo_time_once defaults to 6 in both getter and
    /// constructor.
    /// </summary>
    public float tmp_combo_time_current
    {
        get
        {
            return this.GetKv<float>(TMP_COMBO_TIME_CURRENT, 0);
        }
        set
        {
            this.SetKv<float>(TMP_COMBO_TIME_CURRENT, value);
        }
    }

    public float tmp_combo_time_once
    {
        get
        {
            return this.GetKv<float>(TMP_COMBO_TIME_ONCE, 6);
        }
        set
        {
            this.SetKv<float>(TMP_COMBO_TIME_ONCE, value);
        }
    }

    /// <summary>
    /// Defaults to MissionInfo_03 when the key is missing, matching the constructor seed.
    /// </summary>
    public String tmp_current_mission
    {
        get
        {
            return this.GetKv<String>(TMP_CURRENT_MISSION, "MissionInfo_03");
        }
        set
        {
            this.SetKv<String>(TMP_CURRENT_MISSION, value);
        }
    }
    /// <summary>
    /// Set false after energe recovered.
    /// </summary>
    public const String TMP_ENERGY_FREE = "tmp_energy_free";

    public const String TMP_EVENT_TRIGGER = "tmp_event_trigger";

    public const String TMP_FAILED = "tmp_failed";

    public Boolean tmp_energy_free
    {
        get
        {
            return this.GetKv<Boolean>(TMP_ENERGY_FREE, false);
        }
        set
        {
            this.SetKv<Boolean>(TMP_ENERGY_FREE, value);
        }
    }

    public const String TMP_FAILED_SHOWED = "tmp_failed_showed";

    /// <summary>
    /// Event Trigger name.
    /// </summary>
    public String tmp_event_trigger
    {
        get
        {
            return this.GetKv<String>(TMP_EVENT_TRIGGER, String.Empty);
        }
        set
        {
            this.SetKv<String>(TMP_EVENT_TRIGGER, value);
        }
    }

    public const String TMP_GAME_CASH = "tmp_game_cash";

    public Int32 tmp_failed
    {
        get
        {
            return this.GetKv<Int32>(TMP_FAILED, 0);
        }
        set
        {
            this.SetKv<Int32>(TMP_FAILED, value);
        }
    }

    public const String TMP_GAME_DROP = "tmp_game_drop";

    /// <summary>
    /// Defaults to true, the only tmp flag that does.
    /// </summary>
    public Boolean tmp_failed_showed
    {
        get
        {
            return this.GetKv<Boolean>(TMP_FAILED_SHOWED, true);
        }
        set
        {
            this.SetKv<Boolean>(TMP_FAILED_SHOWED, value);
        }
    }

    public const String TMP_GAME_EXP = "tmp_game_exp";
    /// <summary>
    /// Trick for loot coins.
    /// </summary>
    public float tmp_game_cash
    {
        // Float session value; the getter default 1f matches the seed.
        get
        {
            return this.GetKv<float>(TMP_GAME_CASH, 1f);
        }
        set
        {
            this.SetKv<float>(TMP_GAME_CASH, value);
        }
    }

    /// <summary>
    /// Trick for drop.
    /// </summary>
    public float tmp_game_drop
    {
        get
        {
            return this.GetKv<float>(TMP_GAME_DROP, 1f);
        }
        set
        {
            this.SetKv<float>(TMP_GAME_DROP, value);
        }
    }

    /// <summary>
    /// Trick for exp.
    /// </summary>
    public float tmp_game_exp
    {
        get
        {
            return this.GetKv<float>(TMP_GAME_EXP, 1f);
        }
        set
        {
            this.SetKv<float>(TMP_GAME_EXP, value);
        }
    }

    /// <summary>
    /// Forced showed.
    /// </summary>
    public const String TMP_NOTIFY_SHOWED = "tmp_notify_showed";
    public Boolean tmp_notify_showed
    {
        get
        {
            return this.GetKv<Boolean>(TMP_NOTIFY_SHOWED, false);
        }
        set
        {
            this.SetKv<Boolean>(TMP_NOTIFY_SHOWED, value);
        }
    }

    public const String TMP_PLAYED = "tmp_played";
    /// <summary>
    /// Already played today.
    /// </summary>
    public Int32 tmp_played
    {
        get
        {
            return this.GetKv<Int32>(TMP_PLAYED, 0);
        }
        set
        {
            this.SetKv<Int32>(TMP_PLAYED, value);
        }
    }

    /// <summary>
    /// tmp_ad, tmp_buy_type, tmp_open_type and tmp_trial_weapon are session-only and reset to false
    /// or empty on construction.
    /// </summary>
    public const String TMP_AD = "tmp_ad";

    public Boolean tmp_ad
    {
        get
        {
            return this.GetKv<Boolean>(TMP_AD, false);
        }
        set
        {
            this.SetKv<Boolean>(TMP_AD, value);
        }
    }

    public const String TMP_BUY_TYPE = "tmp_buy_type";

    public string tmp_buy_type
    {
        get
        {
            return this.GetKv<string>(TMP_BUY_TYPE, string.Empty);
        }
        set
        {
            this.SetKv<string>(TMP_BUY_TYPE, value);
        }
    }

    public const String TMP_OPEN_TYPE = "tmp_open_type";

    public string tmp_open_type
    {
        get
        {
            return this.GetKv<string>(TMP_OPEN_TYPE, string.Empty);
        }
        set
        {
            this.SetKv<string>(TMP_OPEN_TYPE, value);
        }
    }

    public const String TMP_TRIAL_WEAPON = "tmp_trial_weapon";

    public string tmp_trial_weapon
    {
        get
        {
            return this.GetKv<string>(TMP_TRIAL_WEAPON, string.Empty);
        }
        set
        {
            this.SetKv<string>(TMP_TRIAL_WEAPON, value);
        }
    }
    #endregion TempContext

    #region Tuturials

    /// <summary>
    /// 保存
    /// </summary>
    public const String TUTORIALS_ALL = "tutorials_all";
    /// <summary>
    /// 保存
    /// </summary>
    public const String TUTORIALS_START = "tutorials_start";
    /// <summary>
    /// 保存
    /// </summary>
    public const String TUTORIALS_MISSION = "tutorials_mission";
    /// <summary>
    /// 保存
    /// </summary>
    public const String TUTORIALS_PLAYING = "tutorials_playing";
    /// <summary>
    /// 保存
    /// </summary>
    public const String TUTORIALS_PLAYING_GATLING = "tutorials_playing_gatling";
    /// <summary>
    /// 保存
    /// </summary>
    public const String TUTORIALS_PLAYING_OILDRUM = "tutorials_playing_oildrum";
    /// <summary>
    /// 保存
    /// </summary>
    public const String TUTORIALS_PLAYING_SNIPER = "tutorials_playing_sniper";
    /// <summary>
    /// 保存
    /// </summary>
    public const String TUTORIALS_PLAYING_HOSTAGE = "tutorials_playing_hostage";
    /// <summary>
    /// 保存
    /// </summary>
    public const String TUTORIALS_PLAYING_TNT = "tutorials_playing_tnt";
    /// <summary>
    /// 保存
    /// </summary>
    public const String TUTORIALS_UPGRADE = "tutorials_upgrade";
    /// <summary>
    /// Tutorial properties read PlayerPrefs directly; tutorials_all defaults to true and the stage
    /// flags to false.
    /// </summary>
    public Boolean tutorials_all
    {
        get
        {
            return this.GetKvPref<Boolean>(TUTORIALS_ALL, true);
        }
        set
        {
            this.SetKvPref<Boolean>(TUTORIALS_ALL, value);
        }
    }

    public Boolean tutorials_playing
    {
        get
        {
            return this.GetKvPref<Boolean>(TUTORIALS_PLAYING, false);
        }
        set
        {
            this.SetKvPref<Boolean>(TUTORIALS_PLAYING, value);
        }
    }

    public Boolean tutorials_playing_gatling
    {
        get
        {
            return this.GetKvPref<Boolean>(TUTORIALS_PLAYING_GATLING, false);
        }
        set
        {
            this.SetKvPref<Boolean>(TUTORIALS_PLAYING_GATLING, value);
        }
    }
    public Boolean tutorials_playing_hostage
    {
        get
        {
            return this.GetKvPref<Boolean>(TUTORIALS_PLAYING_HOSTAGE, false);
        }
        set
        {
            this.SetKvPref<Boolean>(TUTORIALS_PLAYING_HOSTAGE, value);
        }
    }
    public Boolean tutorials_playing_oildrum
    {
        get
        {
            return this.GetKvPref<Boolean>(TUTORIALS_PLAYING_OILDRUM, false);
        }
        set
        {
            this.SetKvPref<Boolean>(TUTORIALS_PLAYING_OILDRUM, value);
        }
    }
    public Boolean tutorials_playing_sniper
    {
        get
        {
            return this.GetKvPref<Boolean>(TUTORIALS_PLAYING_SNIPER, false);
        }
        set
        {
            this.SetKvPref<Boolean>(TUTORIALS_PLAYING_SNIPER, value);
        }
    }

    public Boolean tutorials_playing_tnt
    {
        get
        {
            return this.GetKvPref<Boolean>(TUTORIALS_PLAYING_TNT, false);
        }
        set
        {
            this.SetKvPref<Boolean>(TUTORIALS_PLAYING_TNT, value);
        }
    }

    public Boolean tutorials_mission
    {
        get
        {
            return this.GetKvPref<Boolean>(TUTORIALS_MISSION, false);
        }
        set
        {
            this.SetKvPref<Boolean>(TUTORIALS_MISSION, value);
        }
    }

    /// <summary>
    /// Like the other stage flags, tutorials_start reads false when no pref exists.
    /// </summary>
    public Boolean tutorials_start
    {
        get
        {
            return this.GetKvPref<Boolean>(TUTORIALS_START, false);
        }
        set
        {
            this.SetKvPref<Boolean>(TUTORIALS_START, value);
        }
    }

    public Boolean tutorials_upgrade
    {
        get
        {
            return this.GetKvPref<Boolean>(TUTORIALS_UPGRADE, false);
        }
        set
        {
            this.SetKvPref<Boolean>(TUTORIALS_UPGRADE, value);
        }
    }
    #endregion Tuturials

    #region Texts

    /// <summary>
    /// UI text constants. Strings containing {0}, {1} or {2} are composite-format templates whose
    /// placeholders must be supplied when formatted.
    /// </summary>
    public const String txt_dailybonus = "Get Guns Or Gunparts for free by playing the game for 7 consecutive days!";

    /// <summary>
    /// Takes one argument at {0}; the \n splits the message onto two lines.
    /// </summary>
    public const String txt_failed_content = "Failed? Never mind!\nTry to use {0} take revenge!";

    public const String txt_failed_content_2 = "Failed? Never mind!\nTry upgrade your weapons!";

    public const String txt_failed_content_3 = "Failed? Never mind!\nAdvanced weapons sale in shop!";

    public const String txt_failed_title = "Emergency Support";

    public const String txt_failed_title_2 = "Immediately Upgrade";

    public const String txt_failed_title_3 = "Try Advanced Weapons";

    public const String txt_free_roll = "Free Daily Spin x{0}";

    /// <summary>
    ///  推荐武器升级到级别
    /// </summary>
    public const String txt_hard_mission_content = "Recommend Upgrade your {0} from {1} --> [ff6100]{2}[-]";

    public const String txt_hard_mission_negative = "Go Upgrade";

    public const String txt_hard_mission_positive = "Keep Moving";

    public const String txt_hard_mission_title = "Tough Mission";

    public const String txt_lottery_title = "Lottery Reward";


    public const String txt_machinegun = "Assault";

    public const String txt_main_hand = "Primary";


    /// <summary>
    /// 必须武器升级到级别
    /// </summary>
    public const String txt_need_upgrade_content = "Must upgrade your {0} from {1} --> [ff0000]{2}[-]";

    public const String txt_need_upgrade_positive = "Go Upgrade";

    public const String txt_need_upgrade_title = "Dangerous Mission";

    /// <summary>
    /// Send Notification Current.
    /// </summary>
    public const String txt_notify_title = "Notification";

    public const String txt_notify_content = "Would you like to receive notification when energe is full?";

    public const String txt_notify_positive = "YES";

    public const String txt_notify_negative = "NO";

    public const String txt_off_hand = "Secondary";

    public const String txt_ok = "OK";

    public const String txt_rate_content = "Rate us 5 stars in GooglePlay";

    public const String txt_rate_positive = "Rate";

    public const String txt_rate_title = "Enjoy Our Game?";


    public const String txt_receive = "RECEIVE";

    public const String txt_rewarded = "Rewarded";

    public const String txt_sniper = "Sniper";

    /// <summary>
    /// Try {0}, name the weapon. if you want.
    /// </summary>
    public const String txt_trial_content = "Try this {0}!";

    public const String txt_trial_positive = "Start fight!";

    /// <summary>
    /// Welcome to ***!
    /// </summary>
    public const String txt_tutorials_welcome = "Welcome to Elite Killer!";

    /// <summary>
    /// We recommend you hold the device as shown!
    /// </summary>
    public const String txt_tutorials_operation = "We recommend you hold the device as shown";

    /// <summary>
    /// 点击WEAPON主菜单
    /// </summary>
    public const String txt_tutorials_upgrade_goto = "Click WEAPONS button\nto check your weapon";

    /// <summary>
    /// 每种武器可以升级四种属性
    /// </summary>
    public const String txt_tutorials_upgrade_attack = "Each weapon has 4 parts to upgrade";

    /// <summary>
    /// 通过升级武器各属性提升杀敌伤害!
    /// </summary>
    public const String txt_tutorials_upgrade_levelup = "Upgrade each part to increase\nyour weapon damage";

    /// <summary>
    /// 升级完毕,返回准备完成情报战防御!
    /// </summary>
    public const String txt_tutorials_upgrade_back = "Damage upgraded, Go to mission!";

    /// <summary>
    /// 点击关卡按钮
    /// </summary>
    public const String txt_tutorials_mission_goto = "Click mission button\nto select a mission";

    /// <summary>
    /// 请选择关卡!
    /// </summary>
    public const String txt_tutorials_mission_level = "Select a mission!";

    /// <summary>
    /// 随机效果激活的不确定性将会增加你的乐趣!
    /// </summary>
    public const String txt_tutorials_mission_random = "Try your luck to get unexpected effect";

    /// <summary>
    /// 战士,做好迎接战斗的准备吧!
    /// </summary>
    public const String txt_tutorials_mission_start = "Ready for the battle, Soldier!";

    /// <summary>
    /// 做的好!开火消灭他们!
    /// </summary>
    public const String txt_tutorials_gatling_done = "Well done! Kill them all!";

    public const String txt_tutorials_gatling_drag = "Touch & Drag the screen to move the camera";

    public const String txt_tutorials_gatling_fire = "Hold the button to fire!";

    /// <summary>
    /// 单击换弹按钮会切换到更精确的狙击步枪
    /// </summary>
    public const String txt_tutorials_playing_changeweapon = "Tap the button to switch weapon\nand equip your sniper rifle";

    public const String txt_tutorials_playing_crouch = "Tap the button to hide in the bunker";

    public const String txt_tutorials_playing_drag = "Touch & drag the screen \nto aim the target";

    /// <summary>
    /// 扫射或者短点射开火
    /// </summary>
    public const String txt_tutorials_playing_fire = "Tap the button to fire!";

    /// <summary>
    /// 发现手雷投掷进来,单击翻滚至另一个防御位置
    /// </summary>
    public const String txt_tutorials_playing_move = "Grenade incoming!\nTap button to move!";

    public const String txt_tutorials_playing_skill = "Use heal pack when you injured";

    /// <summary>
    /// 在防守过程中,弹药容易耗尽
    /// </summary>
    public const String txt_tutorials_playing_reload = "Tap the button to\n refill bullet";

    /// <summary>
    /// Grenade incoming!
    /// </summary>
    public const String txt_tutorials_granade_come = "Grenade incoming!";

    /// <summary>
    /// Tap the button to zoom in and shoot the enemy!
    /// </summary>
    public const String txt_tutorials_playing_sniperaim = "Tap the button to zoom in\nand shoot the enemy";

    /// <summary>
    /// 单击站起来!
    /// </summary>
    public const String txt_tutorials_playing_standup = "Tap to stand up!";

    public const String txt_tutorials_sniper_changeweapon = "Tap the button\nto switch your sniper rifle";

    public const String txt_tutorials_sniper_find = "Identify and kill a specific enemy.\nAimed at target, find the right one!";

    /// <summary>
    /// 单击开镜按钮放大识别目标!
    /// </summary>
    public const String txt_tutorials_sniper_openscope = "Tap the button to open scope";

    /// <summary>
    /// Tap the button to close scope and looking for target again!
    /// </summary>
    public const String txt_tutorials_sniper_wrong = "Tap the button to close scope\nand looking for target again";

    /// <summary>
    /// Touch & drag the screen to aim the another target!
    /// </summary>
    public const String txt_tutorials_sniper_find2 = "Touch & drag the screen\nto aim the another target";

    /// <summary>
    /// Tap the shield button to reduce grenade and rockect damage!
    /// </summary>
    public const String txt_tutorials_gatling_shield = "Grenade incoming!\nUse shield to reduce grenade and rpg damage";

    public const String txt_tutorials_hostage = "Warning: Do not hurt the hostage!";

    public const String txt_tutorials_tnt = "Warning: Kill the enemy before TNT explode!";

    public const String txt_unlock_content = "New Arrival!";

    public const String txt_unlock_positive = "CHECK";

    public const String txt_unlock_title = "UNLOCK NEW WEAPON";


    /// <summary>
    /// Needs three arguments: {0} after LEVEL, then {1} directly followed by {2}; the bracketed
    /// tags surround LEVEL {0} and {2}.
    /// </summary>
    public const String txt_unlock_weapon_content = "Unlock at player [00ff00]LEVEL {0}[-], or get it immediately with {1}[00ff00]{2}[-].";

    public const String txt_unlock_weapon_negative = "Later";

    public const String txt_unlock_weapon_positive = "Buy It Now!";

    public const String txt_unlock_weapon_title = "EARLY UNLOCK";

    public const String txt_net_error = "Connect server failed!";

    public const String txt_net_busy = "Ranking list in counting!";

    public const String txt_net_check = "Check your network";

    public const String txt_net_rename = "Name can not be null!";

    public const String txt_net_rename_long = "Limited 20 characters(only A-Z,0-9)";

    public const String txt_net_download_error = "Network connect failed!";

    public const String txt_net_download_complete = "Download Complete";


    public const String txt_net_pvpshop_notenough = "Medal not enough";


    public const String txt_failed_hostage = "Hostage has been killed";

    public const String txt_failed_tnt = "Bomb was detonated";

    public const String txt_failed_sniper = "Target has been escaped";

    public const String txt_shop_package_suc = "Purchase Succeeded";



    public const String txt_energy_full = "Full Of Energy";

    public const String txt_tap_to_open = "Tap To Open";

    public const String txt_tap_collect_reward = "COLLECT";

    /// <summary>
    /// One argument, shown after the # sign on the second line.
    /// </summary>
    public const String txt_pvp_prize = "Weekly Prize Winner\n[00ff00]Rank:  #{0}[-]";

    public const String txt_pvp_fragment = "More details in PVP Shop";

    public const String txt_pvp_win = "You Win!";

    public const String txt_pvp_lose = "You Lose!";

    /// <summary>
    /// Display text only; this class does no name validation.
    /// </summary>
    public const String txt_pvp_name_limit = "a-zA-Z0-9";

    public const String txt_pvp_name_length = "0-20 letters";



    #endregion Texts

    #region WeaponContext

    /// <summary>
    /// Weapon cap keys backed by session-only Int32 properties.
    /// </summary>
    public const String WEAPON_ACC_MAX = "weapon_acc_max";
    public const String WEAPON_ATT_MAX = "weapon_att_max";
    public const String WEAPON_CRI_MAX = "weapon_cri_max";

    /// <summary>
    /// A const float outside the store, so no listener or lookup reaches it.
    /// </summary>
    public const float weapon_power_limit = 0.7f;
    public const String WEAPON_RLD_MAX = "weapon_rld_max";

    public const String ADFREE = "adFree";

    public Int32 weapon_acc_max
    {
        get
        {
            return this.GetKv<Int32>(WEAPON_ACC_MAX, 100);
        }
        set
        {
            this.SetKv<Int32>(WEAPON_ACC_MAX, value);
        }
    }

    public Int32 weapon_att_max
    {
        get
        {
            return this.GetKv<Int32>(WEAPON_ATT_MAX, 480);
        }
        set
        {
            this.SetKv<Int32>(WEAPON_ATT_MAX, value);
        }
    }

    public Int32 weapon_cri_max
    {
        get
        {
            return this.GetKv<Int32>(WEAPON_CRI_MAX, 80);
        }
        set
        {
            this.SetKv<Int32>(WEAPON_CRI_MAX, value);
        }
    }

    /// <summary>
    /// Session-only cap with default 130, matching the seed; the four caps reset on each
    /// construction.
    /// </summary>
    public Int32 weapon_rld_max
    {
        get
        {
            return this.GetKv<Int32>(WEAPON_RLD_MAX, 130);
        }
        set
        {
            this.SetKv<Int32>(WEAPON_RLD_MAX, value);
        }
    }

    /// <summary>
    /// GetProperty matches names case-sensitively by default, so GetMethodInfo("adFree") does not
    /// find this property and falls through to the PlayerPrefs probes, where the seeded Boolean,
    /// stored as 0 or 1, is picked up by the int probe.
    /// </summary>
    public Boolean adfree
    {
        get
        {
            return this.GetKvPref<Boolean>(ADFREE, false);
        }
        set
        {
            this.SetKvPref<Boolean>(ADFREE, value);
        }
    }
    #endregion WeaponContext

    /// <summary>
    /// Keys with no property and no seed; their entries exist only once something writes or reads
    /// them through SetKv or GetKv.
    /// </summary>
    public const String OG_TIME_LEFT_STR = "og_time_left_str";
    public const String OG_ENEMY_COUNT = "og_enemy_count";

    public const String OG_CART = "og_cart";
    public const String OG_CART_CURRENT = "og_cart_current";

    /// <summary>
    /// Parts used by Prepare to build the kill-counter keys.
    /// </summary>
    public const String CHARAC = "CharacterInfo";
    public const String GROUP_ = "group_";

    public const String _KILLED = "_killed";

    /// <summary>
    /// Reset to an empty string by Prepare.
    /// </summary>
    public const String CARRIER_GEN = "carrier_gen";

    #region Key-Value
    /// <summary>
    /// Returns the dictionary for T, creating and registering it on first use, so calls with the
    /// same T get the same instance.
    /// </summary>
    public System.Collections.Generic.Dictionary<string, T> GetDict<T>()
    {
        System.Collections.Generic.Dictionary<string, T> dict = null;

        if (this.kvDictTable.ContainsKey(typeof(T)))
        {
            dict = (Dictionary<string, T>)this.kvDictTable[typeof(T)];
        }
        else
        {
            dict = new System.Collections.Generic.Dictionary<string, T>();
            this.kvDictTable.Add(typeof(T), dict);
        }

        return dict;
    }

    /// <summary>
    /// The argument only lets the compiler infer T; its value is ignored.
    /// </summary>
    public System.Collections.Generic.Dictionary<string, T> GetDict<T>(T t)
    {
        return this.GetDict<T>();
    }

    /// <summary>
    /// Non-generic lookup that never creates a dictionary: returns null for a type that has not
    /// been used yet.
    /// </summary>
    public System.Collections.IDictionary GetDict(System.Type type)
    {
        if (this.kvDictTable.ContainsKey(type))
        {
            return (System.Collections.IDictionary)this.kvDictTable[type];
        }

        return null;
    }

    /// <summary>
    /// Checks only the in-memory dictionary for T, not PlayerPrefs; as a side effect it creates
    /// that dictionary if missing.
    /// </summary>
    public bool ContainsKey<T>(string key)
    {
        System.Collections.Generic.Dictionary<string, T> dict = this.GetDict<T>();
        return dict.ContainsKey(key);
    }

    /// <summary>
    /// Resolves a key to a getter MethodInfo in a fixed order: a public property of the same name,
    /// the cache, the in-memory dictionaries for int, float, bool and string, then PlayerPrefs
    /// probes for int, float and string, with bool as the fallback. Non-property results are cached
    /// per key and never revised, even if the key later gains a value of another type.
    /// </summary>
    public MethodInfo GetMethodInfo(string key)
    {
        MethodInfo methodInfo = null;
        PropertyInfo propInfo = null;
        Type ThisT = this.GetType();
        // The property check runs before the cache on every call, so keys such as og_win resolve
        // to the og_win getter through reflection each time and are never stored in
        // methodInfoDict.
        propInfo = ThisT.GetProperty(key);

        if (propInfo != null)
        {
            methodInfo = propInfo.GetGetMethod();
            return methodInfo;
        }

        // A cache hit returns the earlier choice even if the key now lives in a different
        // dictionary.
        if (this.methodInfoDict.TryGetValue(key, out methodInfo))
        {
            return methodInfo;
        }

        if (this.ContainsKey<int>(key))
        {
            // Picks the GetKv overload whose sole parameter is the string key and closes it over
            // the found type; invoking the result needs this instance as target and the key as the
            // only argument.
            MethodInfo mi = this.GetType().GetMethod("GetKv", new Type[] { typeof(string) });
            methodInfo = mi.MakeGenericMethod(new Type[] { typeof(int) });
            // Cached so the next call for this key skips the dictionary probes, though the
            // property check above still runs first.
            this.methodInfoDict[key] = methodInfo;
            return methodInfo;
        }

        if (this.ContainsKey<float>(key))
        {
            MethodInfo mi = this.GetType().GetMethod("GetKv", new Type[] { typeof(string) });
            methodInfo = mi.MakeGenericMethod(new Type[] { typeof(float) });
            this.methodInfoDict[key] = methodInfo;
            return methodInfo;
        }

        if (this.ContainsKey<bool>(key))
        {
            MethodInfo mi = this.GetType().GetMethod("GetKv", new Type[] { typeof(string) });
            methodInfo = mi.MakeGenericMethod(new Type[] { typeof(bool) });
            this.methodInfoDict[key] = methodInfo;
            return methodInfo;
        }

        if (this.ContainsKey<string>(key))
        {
            MethodInfo mi = this.GetType().GetMethod("GetKv", new Type[] { typeof(string) });
            methodInfo = mi.MakeGenericMethod(new Type[] { typeof(string) });
            this.methodInfoDict[key] = methodInfo;
            return methodInfo;
        }

        // Probes PlayerPrefs with a sentinel default: a missing key returns -1234 and fails the
        // test. A saved Boolean is stored as an int, so it passes here and gets the int getter; a
        // saved int equal to -1234 does not pass.
        int ti = -1234;
        int t = this.GetKvPref<int>(key, ti);

        if (t != ti)
        {
            MethodInfo mi = this.GetType().GetMethod("GetKvPref", new Type[] { typeof(string) });
            methodInfo = mi.MakeGenericMethod(new Type[] { typeof(int) });
            this.methodInfoDict[key] = methodInfo;
            return methodInfo;
        }

        // A missing key returns the sentinel, so f - fi is 0 and the test fails; a saved 0.5f
        // gives about 1235.07, above 0.1, and selects the float getter. Only a value more than 0.1
        // above the sentinel passes.
        float fi = -1234.56789f;
        float f = this.GetKvPref<float>(key, fi);

        if ((f - fi) > 0.1f)
        {
            MethodInfo mi = this.GetType().GetMethod("GetKvPref", new Type[] { typeof(string) });
            methodInfo = mi.MakeGenericMethod(new Type[] { typeof(float) });
            this.methodInfoDict[key] = methodInfo;
            return methodInfo;
        }

        // Last probe, for a string pref; a missing key returns the sentinel text and fails.
        string si = "justTestKey";
        string s = this.GetKvPref<string>(key, si);

        if (s != si)
        {
            MethodInfo mi = this.GetType().GetMethod("GetKvPref", new Type[] { typeof(string) });
            methodInfo = mi.MakeGenericMethod(new Type[] { typeof(string) });
            this.methodInfoDict[key] = methodInfo;
            return methodInfo;
        }
        // Any key that matched nothing, including one that does not exist at all, is mapped to the
        // Boolean pref getter and cached that way.
        MethodInfo mi2 = this.GetType().GetMethod("GetKvPref", new Type[] { typeof(string) });
        methodInfo = mi2.MakeGenericMethod(new Type[] { typeof(bool) });
        this.methodInfoDict[key] = methodInfo;
        return methodInfo;
    }

    /// <summary>
    /// Same probe order as GetMethodInfo but without the property check, and it returns only a
    /// label such as GetKv&lt;int&gt; or GetKvPref&lt;float&gt;; the label is cached per key and
    /// never revised.
    /// </summary>
    public string GetMethodName(string key)
    {
        string methodName = string.Empty;

        // Checked first, unlike in GetMethodInfo, so a cached label wins even if the key's type
        // has since changed.
        if (this.methodNameDict.TryGetValue(key, out methodName))
        {
            return methodName;
        }

        // Memory dictionaries are checked int, float, bool, string; a key present in two of them
        // reports the earlier type.
        if (this.ContainsKey<int>(key))
        {
            methodName = "GetKv<int>";
            this.methodNameDict[key] = methodName;
            return methodName;
        }

        if (this.ContainsKey<float>(key))
        {
            methodName = "GetKv<float>";
            this.methodNameDict[key] = methodName;
            return methodName;
        }

        if (this.ContainsKey<bool>(key))
        {
            methodName = "GetKv<bool>";
            this.methodNameDict[key] = methodName;
            return methodName;
        }

        if (this.ContainsKey<string>(key))
        {
            methodName = "GetKv<string>";
            this.methodNameDict[key] = methodName;
            return methodName;
        }

        int ti = -1234;
        int t = this.GetKvPref<int>(key, ti);

        if (t != ti)
        {
            methodName = "GetKvPref<int>";
            this.methodNameDict[key] = methodName;
            return methodName;
        }

        float fi = -1234.56789f;
        float f = this.GetKvPref<float>(key, fi);

        if ((f - fi) > 0.1f)
        {
            methodName = "GetKvPref<float>";
            this.methodNameDict[key] = methodName;
            return methodName;
        }

        string si = "justTestKey";
        string s = this.GetKvPref<string>(key, si);

        if (s != si)
        {
            methodName = "GetKvPref<string>";
            this.methodNameDict[key] = methodName;
            return methodName;
        }

        // Unknown keys get the Boolean pref label, so a missing key yields GetKvPref<bool>.
        methodName = "GetKvPref<bool>";
        this.methodNameDict[key] = methodName;
        return methodName;
    }

    /// <summary>
    /// Returns a key's current value boxed as IComparable, using the same probe order as
    /// GetMethodName. The first call builds a reading delegate and caches it, so later calls skip
    /// the probing and re-read the live value through that delegate.
    /// </summary>
    public IComparable GetValue(string key)
    {
        Func<string, IComparable> func = null;
        IComparable obj = null;

        // Cached path: the delegate re-reads the value now, so the result reflects the latest
        // write even though the type choice is fixed.
        if (this.methodDict.TryGetValue(key, out func))
        {
            obj = func.Invoke(key);
            return obj;
        }

        if (this.ContainsKey<int>(key))
        {
            // GetKv<int>(k) uses default 0; int, float, bool and string all implement IComparable,
            // so each return converts by boxing.
            func = k => { return this.GetKv<int>(k); };
            this.methodDict[key] = func;
            obj = func.Invoke(key);
            return obj;
        }

        if (this.ContainsKey<float>(key))
        {
            func = k => { return this.GetKv<float>(k); };
            this.methodDict[key] = func;
            obj = func.Invoke(key);
            return obj;
        }

        if (this.ContainsKey<bool>(key))
        {
            func = k => { return this.GetKv<bool>(k); };
            this.methodDict[key] = func;
            obj = func.Invoke(key);
            return obj;
        }

        if (this.ContainsKey<string>(key))
        {
            func = k => { return this.GetKv<string>(k); };
            this.methodDict[key] = func;
            obj = func.Invoke(key);
            return obj;
        }

        // Pref probes: a saved player_level of 3, for example, returns 3 here and caches a
        // GetKvPref<int> reader. A Boolean pref stored as 1 or 0 also lands here and comes back as
        // an int.
        int ti = -1234;
        int t = this.GetKvPref<int>(key, ti);

        if (t != ti)
        {
            func = k => { return this.GetKvPref<int>(k); };
            this.methodDict[key] = func;
            obj = func.Invoke(key);
            return obj;
        }

        float fi = -1234.56789f;
        float f = this.GetKvPref<float>(key, fi);

        if ((f - fi) > 0.1f)
        {
            func = k => { return this.GetKvPref<float>(k); };
            this.methodDict[key] = func;
            obj = func.Invoke(key);
            return obj;
        }

        string si = "justTestKey";
        string s = this.GetKvPref<string>(key, si);

        if (s != si)
        {
            func = k => { return this.GetKvPref<string>(k); };
            this.methodDict[key] = func;
            obj = func.Invoke(key);
            return obj;
        }
        // A key found nowhere gets a GetKvPref<bool> reader, which returns false while the pref is
        // missing, and that choice stays cached.
        func = k => { return this.GetKvPref<bool>(k); };
        this.methodDict[key] = func;
        obj = func.Invoke(key);
        return obj;
    }

    /// <summary>
    /// Stores value in T's dictionary, then notifies listeners in a fixed order: typed listeners
    /// for this key, object listeners, then key-only listeners. No equality check is made, so
    /// setting the same value still notifies every list.
    /// </summary>
    public void SetKv<T>(string key, T value, params object[] messages)
    {
        // A key not yet in T's dictionary reports default(T) as its old value, e.g. 0 for Int32
        // and null for String.
        T oldValue = default(T);
        Dictionary<string, T> dict = this.GetDict<T>();

        if (dict.ContainsKey(key))
        {
            oldValue = dict[key];
        }

        // The write happens before any listener runs, so a listener calling GetKv sees the new
        // value.
        dict[key] = value;
        List<Action<string, T, T, object[]>> listeners = this.GetListeners<T>(key);

        // Each list is walked from the end, so a listener that removes itself during its call does
        // not cause the next one to be skipped.
        for (int i = listeners.Count - 1; i >= 0; i--)
        {
            listeners[i].Invoke(key, oldValue, value, messages);
        }

        // Object listeners get the same old and new values boxed. An exception thrown by a typed
        // or object listener leaves SetKv at that point, after the value is stored, and skips the
        // listeners still to be called.
        List<Action<string, object, object, object[]>> objListeners = this.GetObjListeners(key);
        for (int i = objListeners.Count - 1; i >= 0; i--)
        {
            objListeners[i].Invoke(key, oldValue, value, messages);
        }

        List<Action<string, object[]>> kyListeners = this.GetKeyListeners(key);
        for (int i = kyListeners.Count - 1; i >= 0; i--)
        {
            // Key-only listeners are wrapped so an exception from one is discarded and the rest
            // still run.
            try
            {
                kyListeners[i].Invoke(key, messages);
            }
            catch (System.Exception ex) { }
        }
    }

    /// <summary>
    /// Read-modify-write: reads with GetKv, inserting default(T) if missing, applies editFunc and
    /// writes back with the same messages. For example v =&gt; v + 1 on an Int32 key holding 4
    /// stores 5, and listeners see old 4 and new 5.
    /// </summary>
    public void SetKv<T>(string key, System.Func<T, T> editFunc, params object[] messages)
    {
        T oldValue = this.GetKv<T>(key);
        T newValue = editFunc.Invoke(oldValue);
        this.SetKv<T>(key, newValue, messages);
    }

    /// <summary>
    /// Uses default(T) as the fallback, so a missing String key returns null and a missing Int32
    /// returns 0.
    /// </summary>
    public T GetKv<T>(string key)
    {
        return this.GetKv<T>(key, default(T));
    }

    /// <summary>
    /// Reading has a side effect: a missing key gets defValue written into the dictionary without
    /// notifying listeners, so a later ContainsKey&lt;T&gt; returns true and the type probes treat
    /// the key as present.
    /// </summary>
    public T GetKv<T>(string key, T defValue)
    {
        T value = defValue;
        Dictionary<string, T> dict = this.GetDict<T>();

        if (dict.ContainsKey(key))
        {
            value = dict[key];
        }
        else
        {
            dict[key] = value;
        }

        return value;
    }
    #endregion Key-Value

    #region KVPrefs

    /// <summary>
    /// Checks PlayerPrefs only; values kept by SetKv are not seen here.
    /// </summary>
    public bool ContainsKvPref(String key)
    {
        return PlayerPrefs.HasKey(key);
    }

    /// <summary>
    /// Writes a value to PlayerPrefs by T's type code and then notifies the same three listener
    /// lists as SetKv. Only String, Int32, Single and Boolean are written, with Boolean becoming
    /// the int 1 or 0. Any other T writes nothing, yet the listeners still fire.
    /// </summary>
    public void SetKvPref<T>(string key, T value, params object[] messages)
    {
        // Old value is read without a default, so a missing pref reports 0, 0f, an empty string or
        // false.
        T oldValue = this.GetKvPref<T>(key);
        // No PlayerPrefs.Save call is made here; the value goes into PlayerPrefs and reaches disk
        // whenever Unity saves its prefs.
        switch (System.Type.GetTypeCode(typeof(T)))
        {
            case TypeCode.String:
                // value.ToString() throws on a null string.
                PlayerPrefs.SetString(key, value.ToString());
                break;
            case TypeCode.Int32:
                PlayerPrefs.SetInt(key, (int)System.Convert.ChangeType(value, typeof(int)));
                break;
            case TypeCode.Single:
                PlayerPrefs.SetFloat(key, (float)System.Convert.ChangeType(value, typeof(float)));
                break;
            case TypeCode.Boolean:
                PlayerPrefs.SetInt(key, (bool)System.Convert.ChangeType(value, typeof(bool)) ? 1 : 0);
                break;
        }

        // Typed listeners are found by key through GetListeners<T>, so a key whose list was
        // created for a different T has it replaced by an empty one for this T.
        List<Action<string, T, T, object[]>> listeners = this.GetListeners<T>(key);

        for (int i = listeners.Count - 1; i >= 0; i--)
        {
            listeners[i].Invoke(key, oldValue, value, messages);
        }

        List<Action<string, object, object, object[]>> objListeners = this.GetObjListeners(key);
        for (int i = objListeners.Count - 1; i >= 0; i--)
        {
            objListeners[i].Invoke(key, oldValue, value, messages);
        }

        List<Action<string, object[]>> keListeners = this.GetKeyListeners(key);
        // Unlike SetKv, none of the three loops here catches exceptions, so a throwing key-only
        // listener also stops the ones after it.
        for (int i = keListeners.Count - 1; i >= 0; i--)
        {
            keListeners[i].Invoke(key, messages);
        }
    }

    /// <summary>
    /// Read-modify-write on a pref, e.g. v =&gt; v + 1 turns a saved 4 into 5; no messages are
    /// passed on, so listeners receive an empty array.
    /// </summary>
    public void SetKvPref<T>(string key, System.Func<T, T> editFunc)
    {
        T oldValue = this.GetKvPref<T>(key);
        T newValue = editFunc.Invoke(oldValue);
        this.SetKvPref<T>(key, newValue);
    }

    /// <summary>
    /// Reads a pref without a caller default, so PlayerPrefs' own defaults apply: a missing key
    /// gives 0, 0f, an empty string or false, and an unsupported T gives default(T).
    /// </summary>
    public T GetKvPref<T>(string key)
    {
        T value = default(T);

        switch (System.Type.GetTypeCode(typeof(T)))
        {
            case TypeCode.String:
                value = (T)System.Convert.ChangeType(PlayerPrefs.GetString(key), typeof(T));
                break;
            case TypeCode.Int32:
                value = (T)System.Convert.ChangeType(PlayerPrefs.GetInt(key), typeof(T));
                break;
            case TypeCode.Single:
                value = (T)System.Convert.ChangeType(PlayerPrefs.GetFloat(key), typeof(T));
                break;
            case TypeCode.Boolean:
                // Only exactly 1 reads true here; a stored 2 would read false.
                value = (T)System.Convert.ChangeType(PlayerPrefs.GetInt(key) == 1, typeof(T));
                break;
        }

        return value;
    }

    /// <summary>
    /// Reads a pref with a caller default, converted to the stored form first, so a Boolean default
    /// becomes 1 or 0. An unsupported T returns default(T) and ignores defValue.
    /// </summary>
    public T GetKvPref<T>(string key, T defValue)
    {
        T value = default(T);

        switch (System.Type.GetTypeCode(typeof(T)))
        {
            case TypeCode.String:
                // defValue.ToString() throws if the default is null.
                value = (T)System.Convert.ChangeType(PlayerPrefs.GetString(key, defValue.ToString()), typeof(T));
                break;
            case TypeCode.Int32:
                value = (T)System.Convert.ChangeType(PlayerPrefs.GetInt(key, (int)System.Convert.ChangeType(defValue, typeof(int))), typeof(T));
                break;
            case TypeCode.Single:
                value = (T)System.Convert.ChangeType(PlayerPrefs.GetFloat(key, (float)System.Convert.ChangeType(defValue, typeof(float))), typeof(T));
                break;
            case TypeCode.Boolean:
                // The int read back is turned into a Boolean by Convert.ChangeType, so any
                // non-zero value reads true; a stored 2 reads true here but false from the
                // overload without a default.
                value = (T)System.Convert.ChangeType(PlayerPrefs.GetInt(key, (bool)System.Convert.ChangeType(defValue, typeof(bool)) ? 1 : 0), typeof(T));
                break;
        }

        return value;
    }

    /// <summary>
    /// Adds a typed listener for a key unless an equal delegate is already present, so registering
    /// the same handler twice still calls it once per write.
    /// </summary>
    public void RegisterKvListener<T>(string key, System.Action<string, T, T, object[]> listener)
    {
        List<Action<string, T, T, object[]>> listeners = this.GetListeners<T>(key);

        if (!listeners.Contains(listener))
        {
            listeners.Add(listener);
        }
    }

    /// <summary>
    /// Removal needs a delegate equal to the registered one, such as the same method on the same
    /// instance; a different delegate is ignored without error.
    /// </summary>
    public void UnregisterKvListener<T>(string key, System.Action<string, T, T, object[]> listener)
    {
        List<Action<string, T, T, object[]>> listeners = this.GetListeners<T>(key);

        if (listeners.Contains(listener))
        {
            listeners.Remove(listener);
        }
    }
    #endregion KVPrefs

    /*Listeners of Kv! General*/

    #region Key-Value-Listeners
    public List<Action<string, T, T, object[]>> GetListeners<T>(string key)
    {
        List<Action<string, T, T, object[]>> lsnrList = null;

        if (this.kvListeners.ContainsKey(key))
        {
            // Lists are keyed by key only, so a list created for another T fails the as cast and
            // yields null.
            lsnrList = this.kvListeners[key] as List<System.Action<string, T, T, object[]>>;
        }
        else
        {
            lsnrList = new List<Action<string, T, T, object[]>>();
            this.kvListeners[key] = lsnrList;
        }

        // On a null result a fresh list replaces the stored one, dropping listeners registered for
        // the key under another T.
        if (lsnrList == null)
        {
            lsnrList = new List<Action<string, T, T, object[]>>();
            this.kvListeners[key] = lsnrList;
        }

        return lsnrList;
    }
    #endregion Key-Value-Listeners

    #region ObjKv

    /// <summary>
    /// Object listeners are notified by both SetKv and SetKvPref for any value type; duplicates by
    /// delegate equality are skipped.
    /// </summary>
    public void RegisterObjListener(string key, Action<string, object, object, object[]> listener)
    {
        List<Action<string, object, object, object[]>> listeners = this.GetObjListeners(key);

        if (!listeners.Contains(listener))
        {
            listeners.Add(listener);
        }
    }

    public void UnregisterObjListener(string key, Action<string, object, object, object[]> listener)
    {
        List<Action<string, object, object, object[]>> listeners = this.GetObjListeners(key);

        if (listeners.Contains(listener))
        {
            listeners.Remove(listener);
        }
    }

    /// <summary>
    /// Creates and stores an empty list for an unseen key, so the returned list is the live one and
    /// adding to it registers directly.
    /// </summary>
    public List<Action<string, object, object, object[]>> GetObjListeners(string key)
    {
        List<Action<string, object, object, object[]>> lsnrList = null;

        if (this.objListeners.ContainsKey(key))
        {
            lsnrList = this.objListeners[key];
        }
        else
        {
            lsnrList = new List<Action<string, object, object, object[]>>();
            this.objListeners[key] = lsnrList;
        }

        if (lsnrList == null)
        {
            lsnrList = new List<Action<string, object, object, object[]>>();
            this.objListeners[key] = lsnrList;
        }

        return lsnrList;
    }

    #endregion ObjKv

    #region KeyListeners

    /// <summary>
    /// Key-only listeners are told the key and messages but not the values; SetKv and SetKvPref
    /// both call them.
    /// </summary>
    public void RegisterKeyListener(string key, Action<string, object[]> listener)
    {
        List<Action<string, object[]>> listeners = this.GetKeyListeners(key);

        if (!listeners.Contains(listener))
        {
            listeners.Add(listener);
        }
    }

    public void UnregisterKeyListener(string key, Action<string, object[]> listener)
    {
        List<Action<string, object[]>> listeners = this.GetKeyListeners(key);

        if (listeners.Contains(listener))
        {
            listeners.Remove(listener);
        }
    }

    /// <summary>
    /// Same get-or-create behaviour as GetObjListeners, without the null check.
    /// </summary>
    public List<Action<string, object[]>> GetKeyListeners(string key)
    {
        List<Action<string, object[]>> lsnrList = null;

        if (this.keyListeners.ContainsKey(key))
        {
            lsnrList = this.keyListeners[key];
        }
        else
        {
            lsnrList = new List<Action<string, object[]>>();
            this.keyListeners[key] = lsnrList;
        }

        return lsnrList;
    }
    #endregion KeyListeners

    #region Anwsers
    /// <summary>
    /// Registers an answer function for a key; if the key already has one, the new function is
    /// ignored and the first stays until RemoveAnwser is called.
    /// </summary>
    public void AddAnwser<TKey, TInput, TResult>(TKey key, System.Func<TInput, TResult> anwserFunc)
    {
        if (!this.anwserFuncs.ContainsKey(key))
        {
            this.anwserFuncs[key] = anwserFunc;
        }
    }

    /// <summary>
    /// Int-key shortcut. Keys are compared as boxed objects, so an int 3 and a long 3 would be
    /// different keys; this overload keeps int callers consistent.
    /// </summary>
    public void AddAnwser<TInput, TResult>(int key, Func<TInput, TResult> anwserFunc)
    {
        AddAnwser<int, TInput, TResult>(key, anwserFunc);
    }

    /// <summary>
    /// Stores parameterless functions in the same table, so one key cannot hold both a
    /// Func&lt;TInput, TResult&gt; and a Func&lt;TResult&gt;.
    /// </summary>
    public void AddAnwser<TKey, TResult>(TKey key, System.Func<TResult> anwserFunc)
    {
        if (!this.anwserFuncs.ContainsKey(key))
        {
            this.anwserFuncs[key] = anwserFunc;
        }
    }

    public void AddAnwser<TResult>(int key, Func<TResult> anwserFunc)
    {
        AddAnwser<int, TResult>(key, anwserFunc);
    }

    /// <summary>
    /// Removing a key with no function does nothing.
    /// </summary>
    public void RemoveAnwser<TKey>(TKey key)
    {
        this.anwserFuncs.Remove(key);
    }

    public void RemoveAnwser(int key)
    {
        this.RemoveAnwser<int>(key);
    }

    /// <summary>
    /// Calls the function stored for key with input. A missing key reads as null from the Hashtable
    /// and returns default(TResult). The stored delegate must be exactly Func&lt;TInput,
    /// TResult&gt;; any other type makes the cast yield null and the Invoke throw.
    /// </summary>
    public TResult Ask<TKey, TInput, TResult>(TKey key, TInput input)
    {
        System.Func<TInput, TResult> func = null;
        TResult result = default(TResult);

        if (this.anwserFuncs[key] != null)
        {
            func = this.anwserFuncs[key] as System.Func<TInput, TResult>;
            result = func.Invoke(input);
        }

        return result;
    }

    public TResult Ask<TInput, TResult>(int key, TInput input)
    {
        return Ask<int, TInput, TResult>(key, input);
    }

    /// <summary>
    /// Parameterless form with the same rules: default(TResult) for a missing key, and the stored
    /// function must be a Func&lt;TResult&gt;.
    /// </summary>
    public TResult Ask<TKey, TResult>(TKey key)
    {
        System.Func<TResult> func = null;
        TResult result = default(TResult);

        if (this.anwserFuncs[key] != null)
        {
            func = this.anwserFuncs[key] as System.Func<TResult>;
            result = func.Invoke();
        }

        return result;
    }

    /// <summary>
    /// Int-key shortcut for the parameterless Ask.
    /// </summary>
    public TResult Ask<TResult>(int key)
    {
        return Ask<int, TResult>(key);
    }
    #endregion Anwsers
}
