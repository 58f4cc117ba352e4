/*
 * Gallery item whose position is the relativeOffset of its icon's UIAnchor and whose size is the
 * stretch size recorded in Awake. Init attaches the anchor to the gallery's camera and container.
 * Refresh derives a scale from the horizontal offset: an offset of 0 gives 1, ±0.4 gives 0.6, and
 * anything beyond ±1 goes negative.
 */
using UnityEngine;
using Jalrinor.UI;
using Jalrinor.Excel;
using Jalrinor.Components;

public class MissionInfoGalleryItem : AbsUIGalleryItem {
	
	public class UIStretchScale {
		public Vector2 origSize;
		public UIStretch uiStretch;
		public void Scale(float scale){
		}
	}
	
	protected float scale = 0f;
	
	public GameObject icon;
	public UIStretchScale iconScale;
	public UIAnchor iconAnchor;
	
	/// <summary>
	/// The icon defaults to this GameObject, and its stretch relativeSize is captured as the
	/// original size.
	/// </summary>
	public virtual void Awake(){
		if(icon == null){
			icon = this.gameObject;
		}
		iconScale = new UIStretchScale();
		iconScale.uiStretch = ComponentHelper.Get<UIStretch>(icon);
		iconScale.origSize = iconScale.uiStretch.relativeSize;
	}
	
	
	
	public override void Init (AbsUIGallery uiGallery)
	{
		iconAnchor = ComponentHelper.Get<UIAnchor>(icon);
		iconAnchor.uiCamera = uiGallery.uiAnchor.uiCamera;
		iconAnchor.container = uiGallery.gameObject;
	}
	
	public override void Refresh ()
	{
		scale = 1f - Mathf.Abs(RelativePosition.x);
		iconScale.Scale(scale);
	}
	
	/// <summary>
	/// Returns zero until Init has found the anchor; the setter is ignored until then.
	/// </summary>
	public override Vector2 RelativePosition {
		get {
			if(iconAnchor != null){
				return iconAnchor.relativeOffset;
			}
			return Vector2.zero;
		}
		set {
			if(iconAnchor != null){
				iconAnchor.relativeOffset = value;
			}
		}
	}
	public override Vector2 RelativeSize {
		get {
			if(iconScale != null){
				return iconScale.origSize;
			}
			return Vector2.zero;
		}
		set {
			if(iconScale != null){
				iconScale.origSize = value;
			}
		}
	}

}
