using UnityEngine;

/// <summary>
/// Tweens the relativeSize of the UIStretch on this object between `from` and `to` times
/// the size it had when the tween first ran.
/// </summary>
public class TweenStretchRelative : UITweener
{
    public Vector2 from = new Vector2(1f, 1f);
    public Vector2 to = new Vector2(1f, 1f);

    private UIStretch stretch;
    private Vector2 size;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        if (stretch == null)
        {
            stretch = GetComponent<UIStretch>();
            if (stretch == null)
            {
                return;
            }
            size = stretch.relativeSize;
        }
        Vector2 scale = from * (1 - factor) + to * factor;
        stretch.relativeSize = new Vector2(size.x * scale.x, size.y * scale.y);
    }
}
