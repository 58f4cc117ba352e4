/*
 * Drives a looping carousel of AbsUIGalleryItem pages inside an NGUI panel, paging horizontally or
 * vertically depending on scrollScale. Input arrives through ScrollBy, which moves at once in
 * units scaled by scrollScale, and through OnPress. ScrollTo(int) animates with the ScrollByC
 * coroutine, which calls ScrollTo(Vector2) and so ScrollBy each frame. ScrollBy wraps
 * scrollPosition, which is in pixels, into one loop of EdgeX/EdgeY, recomputes currentIndex and
 * lays out every item in page units, moving items a full loop so they show on the other side.
 * Awake copies the panel's layout settings, and the first Update places the items and applies the
 * first scroll.
 */
using UnityEngine;
using System.Collections;
using Jalrinor.UI;
using System;
using System.Collections.Generic;
using Jalrinor.Maths;
using Jalrinor.Components;
using Jalrinor.Cs;

[RequireComponent(typeof(UIWidget))]
[RequireComponent(typeof(BoxCollider))]
public class AbsUIGallery : MonoBehaviour, IUIScroller, IUIPage
{
	public delegate void OnPageChange(int newPageIndex);
	public event OnPageChange onPageChange;
	
	public IUIIndicator indicator;
	
	/// <summary>
	/// Accumulated scroll in pixels, kept within one loop by ScrollBy; one page is Width() or
	/// Height() pixels.
	/// </summary>
	public Vector2 scrollPosition = new Vector3(-1, 0);
	/// <summary>
	/// Multiplies every incoming delta; a positive x selects horizontal paging in ScrollBy,
	/// ScrollToNearest and the index math, while a positive y selects vertical in OnPress and
	/// Offset.
	/// </summary>
	public Vector3 scrollScale = Vector3.one;
	/// <summary>
	/// Per-axis lerp rate for ScrollByC, multiplied by Time.deltaTime each frame.
	/// </summary>
	public Vector3 scrollSpeed = Vector3.one;
	
	public UIPanel uiPanel;
	
	public UIAnchor uiAnchor;
	public UIStretch uiStretch;
	
	/// <summary>
	/// Per-slot display offsets, interpolated by Offset around the centre slot; it must hold at
	/// least one entry, or the indexing in Offset throws.
	/// </summary>
	public List<Vector3> displayOffset;
	/// <summary>
	/// Spacing between neighbouring items in page units; multiplied by Width() or Height() to get
	/// pixels.
	/// </summary>
	public Vector3 itemGap = new Vector3(1, 0);
	
	public int currentIndex;
	
	public List<AbsUIGalleryItem> galleryItems;
	
	protected Vector3 position;
	
	/// <summary>
	/// Scaled drag accumulated since the last press; the sign of its x decides the snap direction
	/// on release.
	/// </summary>
	public Vector2 pressPosition;
	/// <summary>
	/// currentIndex at press time, the page OnPress measures its one-page minimum move from.
	/// </summary>
	public int pressIndex;
	
	private bool first = true;

	// Use this for initialization
	void Awake ()
	{
		InitPanel();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Item setup runs once, on the first frame rather than in Awake; the initial ScrollBy then
		// places every item at its wrapped position.
		if(first)
		{
			first = false;
			
			InitItems();
			ScrollBy(new Vector2(-1, 0));
		}
	}
	
	void InitPanel()
	{
		if(uiPanel == null)
		{
			uiPanel = NGUITools.FindInParents<UIPanel>(this.gameObject);
		}
		BoxCollider box = ComponentHelper.Get<BoxCollider>(this.gameObject);
		box.size = Vector3.one;
		box.center = Vector3.zero;
		
		// The gallery's own anchor and stretch copy the parent panel's camera, container, side,
		// offset, style and relative size, so Width() and Height() follow the panel's stretch.
		UIAnchor panelAnchor = ComponentHelper.Get<UIAnchor>(uiPanel.gameObject);
		UIStretch panelStretch = ComponentHelper.Get<UIStretch>(uiPanel.gameObject);
		
		uiAnchor = ComponentHelper.Get<UIAnchor>(this.gameObject);
		uiStretch = ComponentHelper.Get<UIStretch>(this.gameObject);
		uiAnchor.uiCamera = panelAnchor.uiCamera;
		uiStretch.uiCamera = panelStretch.uiCamera;
		uiAnchor.container = panelAnchor.container;
		uiStretch.container = panelStretch.container;
		uiAnchor.side = panelAnchor.side;
		uiAnchor.relativeOffset = panelAnchor.relativeOffset;
		uiStretch.style = panelStretch.style;
		uiStretch.relativeSize = panelStretch.relativeSize;
		
		// Only a null or empty list is filled from child components; a list assigned in the
		// inspector is kept.
		if(galleryItems == null || galleryItems.Count == 0)
		{
			galleryItems = new List<AbsUIGalleryItem>(this.GetComponentsInChildren<AbsUIGalleryItem>());
		}
	}
	
	public void InitItems()
	{
		float relativeX;
		float relativeY;
		for(int i = 0; i < galleryItems.Count; i++)
		{
			AbsUIGalleryItem galleryItem = galleryItems[i];
			galleryItem.uiGallery = this;
			relativeX = i * itemGap.x;
			relativeY = i * itemGap.y;
			// The last item goes one gap before the first, e.g. four items with gap (1,0) sit at
			// 0, 1, 2 and -1.
			if(i == galleryItems.Count - 1)
			{
				relativeX = -1 * itemGap.x;
				relativeY = -1 * itemGap.y;
			}
			galleryItem.Init(this);
			galleryItem.uiGallery = this;
			galleryItem.RelativePosition = new Vector2(relativeX, relativeY);
			
			galleryItem.Refresh();
		}
	}
	
	public void Add(AbsUIGalleryItem item)
	{
		if(galleryItems == null)
		{
			galleryItems = new List<AbsUIGalleryItem>();
		}
		if(!galleryItems.Contains(item))
		{
			galleryItems.Add(item);
		}
	}
	
	public AbsUIGalleryItem Get(int index)
	{
		if(galleryItems == null) return null;
		return galleryItems.Count > index ? galleryItems[index] : null;
	}
	
	public void OnPress(bool pressed)
	{
		// On release, a drag past a tenth of a gap to the negative side moves back, one to the
		// positive side moves forward, and anything smaller snaps to the nearest page; the
		// direction is read from pressPosition.x only.
		if(!pressed)
		{
			if(pressPosition.x < -itemGap.x * 0.1f)
			{
				Vector2 sp = scrollPosition;
				// Positions within half a page of the loop end are moved back by EdgeX, so they
				// count as being near page 0.
				sp.x = scrollPosition.x > EdgeX() - 0.5f*itemGap.x*Width() ? scrollPosition.x - EdgeX() : scrollPosition.x;
				sp.y = scrollPosition.y > EdgeY() - 0.5f*itemGap.y*Height() ? scrollPosition.y - EdgeY() : scrollPosition.y;
				int nearest = (int)(sp.x / (itemGap.x*Width()) + 0.5f);
				if(scrollScale.y > 0)
				{
					nearest = (int)(sp.y / (itemGap.y*Height()) + 0.5f);
				}
				// The move is at least one page back: Min caps the rounded target at pressIndex-1,
				// and from page 0 the target is -1.
				int cap = pressIndex - 1 >= 0 ? pressIndex - 1 : pressIndex - 1 + galleryItems.Count;
				ScrollTo(pressIndex - 1 >= 0 ? Mathf.Min(nearest, cap) : pressIndex - 1);
			}else if(pressPosition.x > itemGap.x * 0.1f)
			{
				Vector2 sp = scrollPosition;
				sp.x = scrollPosition.x > EdgeX() - 0.5f*itemGap.x*Width() ? scrollPosition.x - EdgeX() : scrollPosition.x;
				sp.y = scrollPosition.y > EdgeY() - 0.5f*itemGap.y*Height() ? scrollPosition.y - EdgeY() : scrollPosition.y;
				// Subtracting 0.5 before truncation rounds down, and Max then forces the target to
				// at least pressIndex+1.
				int nearest = (int)(sp.x / (itemGap.x*Width()) - 0.5f);
				if(scrollScale.y > 0)
				{
					nearest = (int)(sp.y / (itemGap.y*Height()) - 0.5f);
				}
				int cap = pressIndex + 1 < galleryItems.Count ? pressIndex + 1 : pressIndex + 1 - galleryItems.Count;
				ScrollTo(Mathf.Max(nearest, pressIndex + 1));
			}
			else
			{
				ScrollToNearest();
			}
		}
		else
		{
			// A new press clears the drag, records the starting page and stops any running snap
			// animation.
			pressPosition = Vector2.zero;
			pressIndex = currentIndex;
			StopCoroutine("ScrollByC");
		}
	}
	
	public void OnDrag(Vector2 delta)
	{
		
	}
	
	public void ScrollByX(float delta)
	{
		ScrollBy(new Vector2(delta, 0));
	}
	
	public void ScrollByY(float delta)
	{
		ScrollBy(new Vector2(0, delta));
	}
	
	public void ScrollBy(Vector2 delta)
	{
		// The delta is scaled here, so callers pass unscaled values; ScrollTo and Goto divide by
		// scrollScale first.
		delta.Scale(scrollScale);
		pressPosition += delta;
		scrollPosition += delta; 
		
		//这4行代码是最后一个的情况，currentIndex为0，按住往左滑动，指定flagdelta.x == 0
		if(scrollPosition.x >= EdgeX() - Width()*itemGap.x + itemGap.x * 0.1f && currentIndex == 0 && MathHelper.Equal(delta.x, 0, 0.1f))
		{
			
		}
		else if(scrollPosition.x >= EdgeX() + itemGap.x * 0.1f)
		{
			// Wraps x back by a full loop once it passes EdgeX, or forward once it drops below
			// zero, each with a tolerance of a tenth of a gap.
			scrollPosition.x -= EdgeX();
		}
		else if(scrollPosition.x < 0 - itemGap.x * 0.1f) 
		{
			scrollPosition.x += EdgeX();
		}
		
		if(scrollPosition.y >= EdgeY() - Height()*itemGap.y + itemGap.y * 0.1f && currentIndex == 0 && MathHelper.Equal(delta.y, 0, 0.1f))
		{
			
		}else if(scrollPosition.y >= EdgeY() - Height()*itemGap.y - itemGap.y * 0.1f)
		{
			// The same wrapping for y, with its own thresholds.
			scrollPosition.y -= EdgeY();
		}
		else if(scrollPosition.y < 0 - itemGap.y * 0.1f) 
		{
			scrollPosition.y += EdgeY();
		}
		
		// Finds the nearest page on the active axis. With Width 800, gap 1 and scrollPosition.x
		// 1300, rsX is 1.625 and (int)2.125 gives 2. A negative rsX gets one full loop added
		// first, and the modulo keeps the result below PageCount.
		float rsX = scrollScale.x > 0 ? RelativeScrollPosition().x : RelativeScrollPosition().y;
		float gapX = scrollScale.x > 0 ? itemGap.x : itemGap.y;
		currentIndex = (int) (rsX >= 0 ? rsX / gapX + 0.5f : (rsX + gapX*PageCount()) / gapX + 0.5f);
		currentIndex = PageCount() == 0 ? currentIndex : (currentIndex % PageCount());
		
		for(int i = 0; i < galleryItems.Count; i++)
		{
			try{
				AbsUIGalleryItem galleryItem = galleryItems[i];
				Vector2 rsp = RelativeScrollPosition();
				// Item i's offset from the view centre, in page units.
				position.x = i * itemGap.x - rsp.x;
				position.y = i * itemGap.y - rsp.y;
				
				int index = i;
				
				if(scrollScale.x > 0)
				{
					// An item lying wholly beyond half a page on either side is moved a full loop
					// to the other side. With four items, gap 1, scroll 0.2 and size 1, item 3
					// sits at 2.8; its near edge is at 2.3 > 0.5, so it is drawn at -1.2.
					if(position.x - galleryItem.RelativeSize.x/2 > 0.5)
					{
						index = i - galleryItems.Count;
					}else if(position.x + galleryItems[i].RelativeSize.x/2 < -0.5)
					{
						index = i + galleryItems.Count;
					}
				}else
				{
					if(position.y - galleryItem.RelativeSize.y/2 > 0.5)
					{
						index = i - galleryItems.Count;
					}else if(position.y + galleryItems[i].RelativeSize.y/2 < -0.5)
					{
						index = i + galleryItems.Count;
					}
				}
				
				position.x = index * itemGap.x - rsp.x;
				position.y = index * itemGap.y - rsp.y;
				
				
				position = Offset(position, displayOffset);
				// The y axis is flipped before the position is handed to the item.
				position.y = - position.y;
				
				galleryItem.RelativePosition = position;
				galleryItem.Refresh();
			}catch(Exception ex)
			{
				// A failing item is logged, and the remaining items are still laid out.
				Dev.Log.E(ex);
			}
		}
		if(GetIndicator() != null)
		{
			GetIndicator().Refresh();
		}
	}
	
	public IEnumerator ScrollByC(Vector2 delta)
	{
		Vector2 tempDelta = delta;
		tempDelta.Scale(scrollScale);
		
		// The target is fixed up front; only the remaining distance shrinks each frame.
		Vector2 target = scrollPosition + tempDelta;
		
		while(tempDelta.x != 0 || tempDelta.y != 0)
		{
			// The remaining distance decays by scrollSpeed*deltaTime each frame, and ScrollTo
			// turns target minus that remainder back into an unscaled delta.
			tempDelta.x = Mathf.Lerp(tempDelta.x, 0, scrollSpeed.x*Time.deltaTime);
			tempDelta.y = Mathf.Lerp(tempDelta.y, 0, scrollSpeed.y*Time.deltaTime);
			
			ScrollTo(target - tempDelta);
			
			yield return 0;
			
			// Stops once MathHelper.Equal with tolerance 2 holds for both axes.
			if(MathHelper.Equal(tempDelta.x, 0, 2) && MathHelper.Equal(tempDelta.y, 0, 2))
			{
				break;
			}
		}
		
		// Clears the drag so the next release starts from zero.
		pressPosition = Vector2.zero;
	}
	
	public void ScrollToX(float target)
	{
		ScrollTo(new Vector2(target, 0));
	}
	
	public void ScrollToY(float target)
	{
		ScrollTo(new Vector2(0, target));
	}
	
	public void ScrollTo(Vector2 target)
	{
		Vector2 scp = target - scrollPosition;
		// Divides by scrollScale, reading 0 as 1, because ScrollBy multiplies it back.
		ScrollBy(new Vector2(scp.x / (scrollScale.x == 0 ? 1 : scrollScale.x), scp.y / (scrollScale.y == 0 ? 1 : scrollScale.y)));
	}
	
	public void ScrollToNearest()
	{
		if(scrollScale.x > 0)
		{
			// Rounds to the nearest page and passes an int, so the animated ScrollTo(int) overload
			// runs: scrollPosition.x 1300 with Width 800 and gap 1 gives page 2.
			int nearest = (int)(scrollPosition.x / (itemGap.x*Width()) + 0.5f);
			ScrollTo(nearest);
		}else
		{
			int nearest = (int)(scrollPosition.y / (itemGap.y*Height()) + 0.5f);
			ScrollTo(nearest);
		}
	}
	
	public void Goto(int index)
	{
		// Jumps at once, without animation and without the wrap handling of ScrollTo(int).
		float x = index * itemGap.x*Width() - scrollPosition.x;
		float y = index * itemGap.y*Height() - scrollPosition.y;
		ScrollBy(new Vector2(x / (scrollScale.x == 0 ? 1 : scrollScale.x), y / (scrollScale.y == 0 ? 1 : scrollScale.y)));
		if(onPageChange != null)
		{
			onPageChange(index);
		}
	}
	
	public void ScrollTo(int index)
	{
		Vector2 sp = scrollPosition;
		sp.x = scrollPosition.x > EdgeX() - 0.5f*itemGap.x*Width() ? scrollPosition.x - EdgeX() : scrollPosition.x;
		sp.y = scrollPosition.y > EdgeY() - 0.5f*itemGap.y*Height() ? scrollPosition.y - EdgeY() : scrollPosition.y;
		
		// x1 is the direct pixel distance to the page and x2 is EdgeX minus it; the one with the
		// smaller magnitude is animated. With Width 800, four items, gap 1, EdgeX 3201, sp.x 0 and
		// index 1, x1 is 800 and x2 is 2401, so 800 is used.
		float x1 = index * itemGap.x*Width() - sp.x;
		float y1 = index * itemGap.y*Height() - sp.y;
		
		float x2 = EdgeX() - index * itemGap.x*Width() + sp.x;
		float y2 = EdgeY() - index * itemGap.y*Height() + sp.y;
		
		float tempX = (Mathf.Abs(x1) > Mathf.Abs(x2) ? x2 : x1);
		float tempY = (Mathf.Abs(y1) > Mathf.Abs(y2) ? y2 : y1);
		
		// StopCoroutine with a name only stops coroutines started by name, so both calls use the
		// string form. An inactive object skips the animation but still fires onPageChange with
		// the index as passed, which may be -1 or PageCount.
		if(enabled && gameObject.active)
		{
			StopCoroutine("ScrollByC");
			StartCoroutine("ScrollByC", new Vector2(tempX / (scrollScale.x == 0 ? 1 : scrollScale.x), tempY / (scrollScale.y == 0 ? 1 : scrollScale.y)));
		}
		
		if(onPageChange != null)
		{
			onPageChange(index);
		}
	}
	
	public Vector3 Offset(Vector3 position, List<Vector3> displayOffset)
	{
		// Maps a position to a fractional slot centred on displayOffset: with three offsets and
		// gap 1, position 0.25 gives index 1.25, floor 1 and ceil 2, adding 0.75 of slot 1 plus
		// 0.25 of slot 2.
		float index = (position.x + itemGap.x*(displayOffset.Count - 1)/2)/itemGap.x;
		if(scrollScale.y > 0)
		{
			index = (position.y + itemGap.y*(displayOffset.Count - 1)/2)/itemGap.y;
		}
		
		int floor = Mathf.FloorToInt(index);
		int ceil = Mathf.CeilToInt(index);
		// An exact slot still needs two neighbours, so index 1 becomes floor 1 and ceil 2 and
		// takes slot 1 at full weight.
		if(floor == ceil)
		{
			ceil ++;
		}
		
		if(floor >= 0 && floor < displayOffset.Count && ceil >= 0 && ceil < displayOffset.Count)
		{
			Vector3 offsetFloor = displayOffset[floor];
			Vector3 offsetCeil = displayOffset[ceil];
			position.x += offsetFloor.x * (ceil - index) + offsetCeil.x * (index - floor);
			position.y += offsetFloor.y * (ceil - index) + offsetCeil.y * (index - floor);
		}else if(floor < 0)
		{
			Vector3 offset = displayOffset[0];
			position.x += offset.x;
			position.y += offset.y;
		}else if(ceil >= displayOffset.Count)
		{
			Vector3 offset = displayOffset[displayOffset.Count-1];
			position.x += offset.x;
			position.y += offset.y;
		}
		return position;
	}
	
	public Vector2 RelativeScrollPosition()
	{
		// Scroll position measured in pages.
		return new Vector2(scrollPosition.x/Width(), scrollPosition.y/Height());
	}
	
	public float Width()
	{
		// Pixel size of one page, taken from the screen size and the stretch copied in InitPanel.
		return Screen.width * uiStretch.relativeSize.x;
	}
	
	public float Height()
	{
		return Screen.height * uiStretch.relativeSize.y;
	}
	
	public float EdgeX()
	{
		// Pixel length of one full loop plus 1, used as the wrap period.
		return Width() * galleryItems.Count * itemGap.x + 1;
	}
	
	public float EdgeY()
	{
		return Height() * galleryItems.Count * itemGap.y + 1;
	}
	
	public void Next()
	{
		Next(true);
	}
	
	/// <summary>
	/// A call with no arguments binds to the parameterless overload. True animates through
	/// ScrollTo(int) and false jumps through Goto; neither wraps the index.
	/// </summary>
	public void Next(bool scroll = true)
	{
		if(scroll)
		{
			ScrollTo(currentIndex + 1);
		}else
		{
			Goto(currentIndex + 1);
		}
	}
	
	public void Last()
	{
		Last(true);
	}
	
	/// <summary>
	/// The same as Next, one page back.
	/// </summary>
	public void Last(bool scroll = true)
	{
		if(scroll)
		{
			ScrollTo(currentIndex - 1);
		}else
		{
			Goto(currentIndex - 1);
		}
	}

	public int PageCount ()
	{
		return galleryItems.Count;
	}
	
	public int CurrentPage()
	{
		return currentIndex;
	}

	public IUIIndicator GetIndicator ()
	{
		return indicator;
	}

	public void SetIndicator (IUIIndicator indicator)
	{
		this.indicator = indicator;
	}
}
