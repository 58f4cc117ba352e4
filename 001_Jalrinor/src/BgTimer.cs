using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.Events;

/// <summary>
/// Background timers: the items are kept in PlayerPrefs, so their time runs on while the game is closed.
/// An item that is due is removed and posted as a BgTimerItem event through the EventManager.
/// </summary>
public class BgTimer : SingletonScript<BgTimer>
{
    public const string PREF_KEY = "BgTimer";

    public enum TimerType
    {
        Once
    }

    public class BgTimerItem
    {
        public static readonly DateTime sFromTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public string session;
        public string tag;
        public DateTime time;
        public TimerType timerType;
        public bool isExtraUpdate;

        // when the item was added, on the machine's clock and on the game's (which on a device keep pace): it is due when either has run to its time
        internal DateTime addedAt;
        internal float addedAtGameTime;

        internal void Added()
        {
            addedAt = DateTime.UtcNow;
            addedAtGameTime = Time.realtimeSinceStartup;
        }

        internal bool IsDue()
        {
            return time <= DateTime.UtcNow || time <= addedAt.AddSeconds(Time.realtimeSinceStartup - addedAtGameTime);
        }

        /// <summary>
        /// Milliseconds since 1970-01-01 UTC, as Java counts them.
        /// </summary>
        public static long DateTimeToJavaTimeStamp(DateTime dateTime)
        {
            return (long)(dateTime - sFromTime).TotalMilliseconds;
        }
    }

    public List<BgTimerItem> bgTimerItems = new List<BgTimerItem>();

    public override void Awake()
    {
        base.Awake();
        Load();
    }

    void Update()
    {
        List<BgTimerItem> dueItems = bgTimerItems.FindAll(item => item.IsDue());
        if (dueItems.Count > 0)
        {
            // removed before they are posted, so that a listener may add a new item of the same session
            bgTimerItems.RemoveAll(item => dueItems.Contains(item));
            Save();
            for (int i = 0; i < dueItems.Count; i++)
            {
                EventManager.Instance.Post(dueItems[i]);
            }
        }
    }

    /// <summary>
    /// Adds the item in place of the item of its session.
    /// </summary>
    public void Add(BgTimerItem item)
    {
        bgTimerItems.RemoveAll(old => old.session == item.session);
        item.Added();
        bgTimerItems.Add(item);
        Save();
    }

    public void Remove(BgTimerItem item)
    {
        bgTimerItems.Remove(item);
        Save();
    }

    public void Remove(string session)
    {
        bgTimerItems.RemoveAll(item => item.session == session);
        Save();
    }

    public BgTimerItem GetItem(string session)
    {
        return bgTimerItems.Find(item => item.session == session);
    }

    private void Save()
    {
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < bgTimerItems.Count; i++)
        {
            BgTimerItem item = bgTimerItems[i];
            builder.Append(item.session).Append('\t').Append(item.tag).Append('\t').Append(item.time.Ticks).Append('\t')
                .Append((int)item.timerType).Append('\t').Append(item.isExtraUpdate).Append('\n');
        }
        PlayerPrefs.SetString(PREF_KEY, builder.ToString());
        PlayerPrefs.Save();
    }

    private void Load()
    {
        bgTimerItems.Clear();
        string[] lines = PlayerPrefs.GetString(PREF_KEY, "").Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < lines.Length; i++)
        {
            string[] fields = lines[i].Split('\t');
            BgTimerItem item = new BgTimerItem();
            item.session = fields[0];
            item.tag = fields[1];
            item.time = new DateTime(long.Parse(fields[2]), DateTimeKind.Utc);
            item.timerType = (TimerType)int.Parse(fields[3]);
            item.isExtraUpdate = bool.Parse(fields[4]);
            item.Added();
            bgTimerItems.Add(item);
        }
    }
}
