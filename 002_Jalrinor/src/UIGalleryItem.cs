/*
 * Forwards drag and press events from a gallery element to the AbsUIGallery in its parents,
 * finding it on first use and caching it.
 */
using UnityEngine;

public class UIGalleryItem : MonoBehaviour
{
	public AbsUIGallery uiGallery;

	private void CheckGallery ()
	{
		if (this.uiGallery == null) {
			this.uiGallery = NGUITools.FindInParents<AbsUIGallery> (this.gameObject);
		}
	}

	void OnDrag (Vector2 delta)
	{
		this.CheckGallery ();
		this.uiGallery.OnDrag (delta);
	}

	public void OnPress (bool pressed)
	{
		this.CheckGallery ();
		this.uiGallery.OnPress (pressed);
	}
}
