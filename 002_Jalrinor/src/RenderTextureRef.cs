/*
 * Owns a RenderTexture that Awake creates when on is true. It uses the full-size settings when
 * SysInfoManager reports a high system level and the low-size settings otherwise. OnDestroy
 * releases and destroys the texture. Subclasses call base.Awake and then give the texture to a
 * camera and a UI texture.
 */
using UnityEngine;

public class RenderTextureRef : MonoBehaviour
{
    public bool on = true;


    public int width = 512;
    public int height = 512;
    public int depth = 16;
    public RenderTextureFormat format;

    public int widthLow = 256;
    public int heightLow = 256;
    public int depthLow = 0;
    public RenderTextureFormat formatLow = RenderTextureFormat.RGB565;
    public RenderTexture renderTexture;

    public virtual void Awake()
    {
        if (on)
        {
            if (SysInfoManager.IsSysLevelHigh)
            {
                renderTexture = new RenderTexture(width, height, depth, format);
            }
            else
            {
                renderTexture = new RenderTexture(widthLow, heightLow, depthLow, formatLow);
            }
        }
    }

    /// <summary>
    /// Release frees the texture's hardware resources before Destroy removes the object. Nulling
    /// the field makes a repeat call skip this block.
    /// </summary>
    public virtual void OnDestroy()
    {
        if (renderTexture != null)
        {
            renderTexture.Release();
            Object.Destroy(renderTexture);
            renderTexture = null;
        }
    }
}
