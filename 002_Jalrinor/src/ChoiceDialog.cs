/*
 * Runs a reusable two-choice dialog with a close button. Awake wires each button to its handler
 * once. Show then sets the text, and optionally the icons, and stores up to three callbacks,
 * either directly or from a Message. Each handler runs its callback at most once per Show.
 */
using System;
using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.Excel;

public class ChoiceDialog : MonoBehaviour
{
    public GameObject dialog;
    public UILabel titleLabel;
    public UILabel contentLabel;
    public UILabel positiveLabel;
    public UILabel negativeLabel;

    public UISprite positiveSprite;
    public UISprite negativeSprite;

    public NGUIClick positiveBtn;
    public NGUIClick negativeBtn;
    public NGUIClick closeBtn;

    private Action onPositive;
    private Action onNegative;
    private Action onClose;

    /// <summary>
    /// Listeners are cleared before adding, so each button has one handler from this dialog.
    /// </summary>
    void Awake()
    {
        positiveBtn.ClearListener();
        positiveBtn.onClick += OnPositive;
        negativeBtn.ClearListener();
        negativeBtn.onClick += OnNegative;
        closeBtn.ClearListener();
        closeBtn.onClick += OnClose;
    }

    /// <summary>
    /// This overload does not touch positiveSprite or negativeSprite, so they keep icons from an
    /// earlier Show(Message).
    /// </summary>
    public void Show(String title, String content, String positive, String negative, Action onPositive, Action onNegative, Action onClose)
    {
        titleLabel.text = title;
        contentLabel.text = content;       
        positiveLabel.text = positive;
        negativeLabel.text = negative;
        this.onPositive = onPositive;
        this.onNegative = onNegative;
        this.onClose = onClose;
    }

    /// <summary>
    /// A Message built with the seven-argument constructor has null icon fields, and those are
    /// passed to SetIcon as they are.
    /// </summary>
    public void Show(Message message)
    {
        titleLabel.text = message.title;
        contentLabel.text = message.content;
        positiveLabel.text = message.positive;
        negativeLabel.text = message.negative;
        NGUIRes.SetIcon(positiveSprite, message.positiveIcon);
        NGUIRes.SetIcon(negativeSprite, message.negativeIcon);
        onPositive = message.onPositive;
        onNegative = message.onNegative;
        onClose = message.onClose;
    }

    /// <summary>
    /// The callback is nulled after it runs, so a second tap does nothing until Show is called
    /// again. Only the pressed button's callback is cleared; the other two stay set.
    /// </summary>
    void OnPositive(GameObject go, System.Object obj)
    {
        if (onPositive != null)
        {
            onPositive();
            onPositive = null;
        }
    }

    void OnNegative(GameObject go, System.Object obj)
    {
        if (onNegative != null)
        {
            onNegative();
            onNegative = null;
        }
    }

    void OnClose(GameObject go, System.Object obj)
    {
        if (onClose != null)
        {
            onClose();
            onClose = null;
        }
    }

    /// <summary>
    /// Bundles the dialog's text, icons and callbacks so they can be passed to Show in one object.
    /// </summary>
    public class Message
    {
        public String title;
        public String content;
        public String positive;
        public String negative;
        public String positiveIcon;
        public String negativeIcon;
        public Action onPositive;
        public Action onNegative;
        public Action onClose;
        /// <summary>
        /// Leaves positiveIcon and negativeIcon null.
        /// </summary>
        public Message(String title, String content, String positive, String negative, Action onPositive, Action onNegative, Action onClose)
        {
            this.title = title;
            this.content = content;
            this.positive = positive;
            this.negative = negative;
            this.onPositive = onPositive;
            this.onNegative = onNegative;
            this.onClose = onClose;        
        }
        public Message(String title, String content, String positive, String negative, String positiveIcon, String negativeIcon, Action onPositive, Action onNegative, Action onClose)
        {
            this.title = title;
            this.content = content;
            this.positive = positive;
            this.negative = negative;
            this.positiveIcon = positiveIcon;
            this.negativeIcon = negativeIcon;
            this.onPositive = onPositive;
            this.onNegative = onNegative;
            this.onClose = onClose;
        }
    }
}
