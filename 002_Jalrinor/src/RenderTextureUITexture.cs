/*
 * Makes renderCamera draw into the inherited texture and shows that texture on uiTexture, all only
 * when on is true.
 */
using UnityEngine;

public class RenderTextureUITexture : RenderTextureRef 
{
    public Camera renderCamera; 
    public UITexture uiTexture;
    public override void Awake()
    {
        if (on)
        {
            base.Awake();
            renderCamera.targetTexture = renderTexture;
            uiTexture.mainTexture = renderTexture;
        }
    }
}
