/*
 * The name-based overloads find the component through GameObjectPool and hand it to the component
 * overloads, which do nothing when it is null; SetIcon also returns early on an empty icon.
 */
using UnityEngine;

/// <summary>
/// Sets what NGUI widgets show; a widget that is not there is skipped.
/// Icons are named "atlas.sprite" (e.g. "UI/All0.gunstyle_01").
/// </summary>
public static class NGUIRes
{
    public static void SetIcon(UISprite sprite, string icon)
    {
        SetIcon(sprite, icon, false);
    }

    public static void SetIcon(UISprite sprite, string icon, bool pixelPerfect)
    {
        if (sprite == null || string.IsNullOrEmpty(icon))
        {
            return;
        }
        // Only the text after the last dot becomes the sprite name, so "pack.icon_02" gives
        // "icon_02"; the atlas part is not applied. An icon with no dot is used whole, because
        // LastIndexOf returns -1.
        sprite.spriteName = icon.Substring(icon.LastIndexOf('.') + 1);
        if (pixelPerfect)
        {
            sprite.MakePixelPerfect();
        }
    }

    public static void SetIcon(string name, string icon)
    {
        SetIcon(GameObjectPool.Instance.FindComponent<UISprite>(name), icon);
    }

    public static void SetText(UILabel label, string text)
    {
        if (label != null)
        {
            label.text = text;
        }
    }

    public static void SetText(string name, string text)
    {
        SetText(GameObjectPool.Instance.FindComponent<UILabel>(name), text);
    }

    public static void SetColor(UILabel label, Color color)
    {
        if (label != null)
        {
            label.color = color;
        }
    }

    public static void SetEnabled(string name, bool enabled)
    {
        UIWidget widget = GameObjectPool.Instance.FindComponent<UIWidget>(name);
        if (widget != null)
        {
            widget.enabled = enabled;
        }
    }

    public static void SetProgress(string name, float progress)
    {
        UISprite sprite = GameObjectPool.Instance.FindComponent<UISprite>(name);
        if (sprite != null)
        {
            sprite.fillAmount = progress;
        }
    }
}
