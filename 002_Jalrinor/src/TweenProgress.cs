using UnityEngine;

/// <summary>
/// Tweens the fillAmount of the sprite on this object from `from` to `to`.
/// </summary>
public class TweenProgress : UITweener
{
    public float from;
    public float to = 1f;

    private UIBasicSprite sprite;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        if (sprite == null)
        {
            sprite = GetComponent<UIBasicSprite>();
        }
        if (sprite != null)
        {
            sprite.fillAmount = Mathf.Lerp(from, to, factor);
        }
    }
}
