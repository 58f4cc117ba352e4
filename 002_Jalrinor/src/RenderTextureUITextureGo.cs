/*
 * Like the UITexture variant, but finds the UITexture through GameObjectPool by goName and wires
 * it whatever on is. When on is false, the texture assigned is null.
 */
using UnityEngine;

public class RenderTextureUITextureGo : RenderTextureRef
{
    public Camera renderCamera;
    public string goName;
    public UITexture uiTexture;
    public override void Awake()
    {
        base.Awake();
        renderCamera.targetTexture = renderTexture;
        uiTexture = GameObjectPool.Instance.FindComponent<UITexture>(goName);
        uiTexture.mainTexture = renderTexture;
    }
}
