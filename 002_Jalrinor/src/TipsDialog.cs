/*
 * A reusable dialog. A Message bundles the texts, icons, callbacks and loop flag; Show copies them
 * into the widgets and private fields, and the two button handlers run the stored callbacks. Awake
 * clears each button's existing listeners first, so only this dialog's handler is attached.
 */
using System;
using UnityEngine;
using Jalrinor.Cs;

public class TipsDialog : MonoBehaviour
{
    public class Message
    {
        public string icon;
        public string title;
        public string content;
        public string positive;
        public string positiveIcon;
        public Action onPositive;
        public Action onClose;
        public bool loop;

        /// <summary>
        /// This overload leaves positiveIcon null, and onClose is optional.
        /// </summary>
        public Message(string icon, string title, string content, string positive, Action onPositive, Action onClose = null, bool loop = false)
        {
            this.icon = icon;
            this.title = title;
            this.content = content;
            this.positive = positive;
            this.onPositive = onPositive;
            this.onClose = onClose;
            this.loop = loop;
        }

        public Message(string icon, string title, string content, string positive, string positiveIcon, Action onPositive, Action onClose, bool loop = false)
        {
            this.icon = icon;
            this.title = title;
            this.content = content;
            this.positive = positive;
            this.positiveIcon = positiveIcon;
            this.onPositive = onPositive;
            this.onClose = onClose;
            this.loop = loop;
        }
    }

    public GameObject dialog;
    public UISprite iconSprite;
    public UILabel titleLabel;
    public UILabel contentLabel;
    public UILabel positiveLabel;
    public UISprite positiveSprite;
    public NGUIClick positiveBtn;
    public NGUIClick closeBtn;

    private Action onPositive;
    private Action onClose;
    private bool loop;

    void Awake()
    {
        if (positiveBtn != null)
        {
            positiveBtn.ClearListener();
            positiveBtn.onClick += new NGUIClick.OnClick(OnPositive);
        }
        if (closeBtn != null)
        {
            closeBtn.ClearListener();
            closeBtn.onClick += new NGUIClick.OnClick(OnClose);
        }
    }

    /// <summary>
    /// Replaces the callbacks from any earlier Show, including ones that have not been used yet.
    /// </summary>
    public void Show(Message message)
    {
        NGUIRes.SetText(titleLabel, message.title);
        NGUIRes.SetText(contentLabel, message.content);
        NGUIRes.SetText(positiveLabel, message.positive);
        NGUIRes.SetIcon(iconSprite, message.icon, true);
        NGUIRes.SetIcon(positiveSprite, message.positiveIcon, true);

        onPositive = message.onPositive;
        onClose = message.onClose;
        loop = message.loop;
    }

    /// <summary>
    /// Without loop, each callback runs once and is then cleared, so later clicks do nothing until
    /// the next Show. The positive and close callbacks are cleared independently.
    /// </summary>
    private void OnPositive(GameObject go, object obj)
    {
        if (onPositive != null)
        {            
            onPositive();
            if (!loop)
                onPositive = null;
        }
    }

    private void OnClose(GameObject go, object obj)
    {
        if (onClose != null)
        {            
            onClose();
            if (!loop)
                onClose = null;
        }
    }
}
