/*
 * Base for gallery pages: AbsUIGallery calls Init from InitItems, then sets RelativePosition in
 * page units and calls Refresh.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(UIGalleryItem))]
public abstract class AbsUIGalleryItem : MonoBehaviour
{
	public AbsUIGallery uiGallery;
	
	public virtual Vector2 RelativePosition{get; set;}
	
	public virtual Vector2 RelativeSize{get; set;}
	
	public abstract void Refresh();
	
	public abstract void Init(AbsUIGallery uiGallery);
}
