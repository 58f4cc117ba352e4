using UnityEngine;

/// <summary>
/// Fills the sprite on this object with theData's value each frame (a skill's or the shield's cool-down).
/// </summary>
public class FuncProgress : MonoBehaviour
{
    public FuncData<float> theData;

    private UISprite sprite;

    void Awake()
    {
        sprite = GetComponent<UISprite>();
    }

    void Update()
    {
        if (theData != null)
        {
            sprite.fillAmount = theData.func();
        }
    }
}
