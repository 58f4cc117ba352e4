/*
 * Gallery item that shrinks the further it sits from the centre. It is placed through a UIAnchor's
 * relativeOffset and sized through a UIStretch whose relativeSize is scaled from a stored original
 * size. Awake captures that size and Init hooks the anchor to the gallery's camera, so Awake must
 * run before Init and Refresh.
 */
using UnityEngine;
using Jalrinor.Components;

public class TestUIGalleryItem : AbsUIGalleryItem
{    
    protected float scale;
    public GameObject icon;
    public UIStretchScale iconScale;
    public UIAnchor iconAnchor;

    /// <summary>
    /// Keeps the original size so repeated scaling is not compounded.
    /// </summary>
    public class UIStretchScale
    {
        public Vector2 origSize;
        public UIStretch uiStretch;

        public void Scale(float scale)
        {
            uiStretch.relativeSize = origSize * scale;
        }
    }

    public virtual void Awake()
    {    
        if (icon == null)
        {
            icon = gameObject;
        }        
        
        iconScale = new UIStretchScale();
        iconScale.uiStretch = ComponentHelper.Get<UIStretch>(icon);        
        iconScale.origSize = iconScale.uiStretch.relativeSize;               
    }

    public override void Init(AbsUIGallery uiGallery)
    {        
        iconAnchor = ComponentHelper.Get<UIAnchor>(icon);
        iconAnchor.uiCamera = uiGallery.uiAnchor.uiCamera;
        iconAnchor.container = uiGallery.gameObject;
    }    

    public override void Refresh()
    {        
        // With a relative x of 0.25 the scale is 0.75 of origSize; at ±1 it reaches 0.
        scale = 1f - Mathf.Abs(RelativePosition.x);
        iconScale.Scale(scale);        
    }

    public override Vector2 RelativePosition
    {
        get
        {
            return iconAnchor.relativeOffset;
        }
        set
        {
            iconAnchor.relativeOffset = value;
        }
    }

    /// <summary>
    /// Setting this changes the base size, which takes effect on the next Refresh.
    /// </summary>
    public override Vector2 RelativeSize
    {
        get
        {
            return iconScale.origSize;
        }
        set
        {
            iconScale.origSize = value;
        }
    }
}
