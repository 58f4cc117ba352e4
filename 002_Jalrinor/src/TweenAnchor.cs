using UnityEngine;

/// <summary>
/// Tweens the relativeOffset of the UIAnchor on this object from `from` to `to`.
/// </summary>
public class TweenAnchor : UITweener
{
    public Vector2 from;
    public Vector2 to;

    private UIAnchor anchor;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        if (anchor == null)
        {
            anchor = GetComponent<UIAnchor>();
        }
        if (anchor != null)
        {
            anchor.relativeOffset = from * (1 - factor) + to * factor;
        }
    }
}
