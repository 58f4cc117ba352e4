/*
 * Runs a tutorial overlay made of a dark background, a text box, a pulsing arrow with a highlight
 * point, and a clone of the UI object being pointed at. Show clones a target, and Set reparents
 * the clone under panelGo, copies the original UI camera's pose to uiCamera and moves the clone to
 * panelGo's layer. Only one clone is kept, in currentGuide. ShowArrow reuses one of four preset
 * arrows and the shared point, while ShowArrowDuplicate clones them and parents the copies to the
 * target. HideAll, run from Awake, clears everything.
 */
using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.Excel;

public class UIGuider : SingletonScript<UIGuider>
{
	public Camera uiCamera;

	public GameObject panelGo;

	public GameObject blackBg;

	public Arrow arrowBottomRight;

	public Arrow arrowTopRight;

	public Arrow arrowBottomLeft;

	public Arrow arrowTopLeft;

	/// <summary>
	/// Arrow that ShowArrow last switched on. The next ShowArrow and HideArrow turn it off, and
	/// HideArrow also sets it to null.
	/// </summary>
	public Arrow currentArrow;

	public Point point;

	/// <summary>
	/// Clone placed by Set, destroyed when it is replaced or by HideGuide. ShowArrow reads its
	/// child widgets, so Show must have placed a guide first.
	/// </summary>
	public GameObject currentGuide;

	public UILabel guideContent;

	public UISprite guideContentFrame;

	public enum ArrowDirection
	{
		BottomRight, TopRight, BottomLeft, TopLeft
	}

	#region ImmediatelyExcute

	void Awake ()
	{
		HideAll ();
	}

	#endregion

	#region Content

	public void ShowContent (string content)
	{
		guideContent.text = content;
		guideContent.enabled = true;
		guideContentFrame.enabled = true;
		blackBg.SetActiveRecursively (true);
	}

	#endregion

	#region Arrow

	public void ShowArrow (string name, ArrowDirection arrowDirection = ArrowDirection.TopRight)
	{
		ShowArrow (GameObjectPool.Instance.Find (name), arrowDirection);
	}

	/// <summary>
	/// Points the shared arrow and point at go. The base depth is the highest among go's widgets
	/// and the guide clone's widgets. The point is drawn at that plus one and the arrow at plus
	/// ten, so both sit above the highlighted UI: depths 3, 7 and 12 give point 13 and arrow 22.
	/// </summary>
	public void ShowArrow (GameObject go, ArrowDirection arrowDirection = ArrowDirection.TopRight)
	{
		if (currentArrow != null) {
			currentArrow.enabled = false;
		}

		UIAnchor uiAnchor = go.GetComponent<UIAnchor> ();
		UIStretch uiStretch = go.GetComponent<UIStretch> ();
		UIWidget uiWidget = go.GetComponent<UIWidget> ();

		UIWidget[] aloneWidgets = currentGuide.GetComponentsInChildren<UIWidget> ();
		UIWidget[] widgets = go.GetComponentsInChildren<UIWidget> ();

		// go must carry a UIWidget itself, since its depth seeds the maximum.
		int maxDepth = uiWidget.depth;
		foreach (UIWidget widget in widgets) {
			maxDepth = Mathf.Max (maxDepth, widget.depth);
		}
		foreach (UIWidget aloneWidget in aloneWidgets) {
			maxDepth = Mathf.Max (maxDepth, aloneWidget.depth);
		}

		// Each case picks a preset arrow. If go has an anchor, the arrow takes its container and
		// offset, and the tween ends there and starts 0.05 away on both axes, with the signs
		// giving the direction: BottomRight starts at offset + (0.05, -0.05). Without an anchor
		// the arrow keeps its previous offset and depth.
		switch (arrowDirection) {
		case ArrowDirection.BottomRight:
			currentArrow = arrowBottomRight;
			if (uiAnchor != null) {
				currentArrow.arrowSprite.depth = maxDepth + 10;
				currentArrow.arrowAnchor.container = uiAnchor.container;
				currentArrow.arrowAnchor.relativeOffset = uiAnchor.relativeOffset;
				currentArrow.arrowTween.to = currentArrow.arrowAnchor.relativeOffset;
			}
			currentArrow.arrowTween.from = currentArrow.arrowAnchor.relativeOffset + new Vector2 (0.05f, -0.05f);
			break;
		case ArrowDirection.TopRight:
			currentArrow = arrowTopRight;
			if (uiAnchor != null) {
				currentArrow.arrowSprite.depth = maxDepth + 10;
				currentArrow.arrowAnchor.container = uiAnchor.container;
				currentArrow.arrowAnchor.relativeOffset = uiAnchor.relativeOffset;
				currentArrow.arrowTween.to = currentArrow.arrowAnchor.relativeOffset;
			}
			currentArrow.arrowTween.from = currentArrow.arrowAnchor.relativeOffset + new Vector2 (0.05f, 0.05f);
			break;
		case ArrowDirection.BottomLeft:
			currentArrow = arrowBottomLeft;
			if (uiAnchor != null) {
				currentArrow.arrowSprite.depth = maxDepth + 10;
				currentArrow.arrowAnchor.container = uiAnchor.container;
				currentArrow.arrowAnchor.relativeOffset = uiAnchor.relativeOffset;
				currentArrow.arrowTween.to = currentArrow.arrowAnchor.relativeOffset;
			}
			currentArrow.arrowTween.from = currentArrow.arrowAnchor.relativeOffset + new Vector2 (-0.05f, -0.05f);
			break;
		case ArrowDirection.TopLeft:
			currentArrow = arrowTopLeft;
			if (uiAnchor != null) {
				currentArrow.arrowSprite.depth = maxDepth + 10;
				currentArrow.arrowAnchor.container = uiAnchor.container;
				currentArrow.arrowAnchor.relativeOffset = uiAnchor.relativeOffset;
				currentArrow.arrowTween.to = currentArrow.arrowAnchor.relativeOffset;
			}
			currentArrow.arrowTween.from = currentArrow.arrowAnchor.relativeOffset + new Vector2 (-0.05f, 0.05f);
			break;
		}

		// The point's depth is always updated, but it follows go's anchor only when go has one.
		point.depth = maxDepth + 1;
		if (uiAnchor != null) {
			point.container = uiAnchor.container;
			point.relativeOffset = uiAnchor.relativeOffset;
		}

		point.enabled = true;
		currentArrow.enabled = true;
		blackBg.SetActiveRecursively (true);
	}



	/// <summary>
	/// Any exception from the lookup or placement is logged through Dev.Log.E rather than rethrown.
	/// </summary>
	public void ShowArrowDuplicate (string name, ArrowDirection arrowDirection = ArrowDirection.TopRight)
	{
		try {
			ShowArrowDuplicate (GameObjectPool.Instance.Find (name), arrowDirection);
		} catch (System.Exception e) {
			Dev.Log.E (e);
		}
	}

	/// <summary>
	/// Builds a fresh arrow and point for go, so several targets can be marked at once. The copies
	/// are not stored on this component, so HideArrow and HideAll never switch them off. Depth here
	/// considers only go's own widgets, not the guide clone.
	/// </summary>
	public void ShowArrowDuplicate (GameObject go, ArrowDirection arrowDirection = ArrowDirection.TopRight)
	{
		UIAnchor anchor = go.GetComponent<UIAnchor> ();
		UIStretch uiStretch = go.GetComponent<UIStretch> ();
		UIWidget uiWidget = go.GetComponent<UIWidget> ();
		UIWidget[] widgets = go.GetComponentsInChildren<UIWidget> ();
		int maxDepth = uiWidget.depth;
		foreach (UIWidget widget in widgets) {
			maxDepth = Mathf.Max (maxDepth, widget.depth);
		}
		Arrow arrow = null;
		// This local copy shadows the point field, so the shared point is left untouched.
		Point point = this.point.Duplicate ();

		switch (arrowDirection) {
		case ArrowDirection.BottomRight:
			arrow = arrowBottomRight.Duplicate ();
			if (anchor != null) {
				arrow.arrowSprite.depth = maxDepth + 10;
				arrow.arrowAnchor.container = anchor.container;
				arrow.arrowAnchor.relativeOffset = anchor.relativeOffset;
				arrow.arrowTween.to = arrow.arrowAnchor.relativeOffset;
			}
			arrow.arrowTween.from = arrow.arrowAnchor.relativeOffset + new Vector2 (0.05f, -0.05f);
			break;
		case ArrowDirection.TopRight:
			arrow = arrowTopRight.Duplicate ();
			if (anchor != null) {
				arrow.arrowSprite.depth = maxDepth + 10;
				arrow.arrowAnchor.container = anchor.container;
				arrow.arrowAnchor.relativeOffset = anchor.relativeOffset;
				arrow.arrowTween.to = arrow.arrowAnchor.relativeOffset;
			}
			arrow.arrowTween.from = arrow.arrowAnchor.relativeOffset + new Vector2 (0.05f, 0.05f);
			break;
		case ArrowDirection.BottomLeft:
			arrow = arrowBottomLeft.Duplicate ();
			if (anchor != null) {
				arrow.arrowSprite.depth = maxDepth + 10;
				arrow.arrowAnchor.container = anchor.container;
				arrow.arrowAnchor.relativeOffset = anchor.relativeOffset;
				arrow.arrowTween.to = arrow.arrowAnchor.relativeOffset;
			}
			arrow.arrowTween.from = arrow.arrowAnchor.relativeOffset + new Vector2 (-0.05f, -0.05f);
			break;
		case ArrowDirection.TopLeft:
			arrow = arrowTopLeft.Duplicate ();
			if (anchor != null) {
				arrow.arrowSprite.depth = maxDepth + 10;
				arrow.arrowAnchor.container = anchor.container;
				arrow.arrowAnchor.relativeOffset = anchor.relativeOffset;
				arrow.arrowTween.to = arrow.arrowAnchor.relativeOffset;
			}
			arrow.arrowTween.from = arrow.arrowAnchor.relativeOffset + new Vector2 (-0.05f, 0.05f);
			break;
		}

		point.depth = maxDepth + 1;
		if (anchor != null) {
			point.container = anchor.container;
			point.relativeOffset = anchor.relativeOffset;
		}

		point.enabled = true;
		arrow.enabled = true;

		// Parenting to go makes the copies move with it and get destroyed along with it. The
		// camera comes from go's anchor only when there is one.
		arrow.parent = go.transform;
		point.parent = go.transform;
		if (anchor != null) {
			arrow.camera = anchor.uiCamera;
			point.camera = anchor.uiCamera;
		}
	}

	#endregion

	#region ShowGuideObject

	public void Show (string name, string newName = "")
	{
		Show (GameObjectPool.Instance.Find (name), newName);
	}

	/// <summary>
	/// Clones go instead of moving it, so the original UI stays in place. The clone is renamed only
	/// when newName is non-empty.
	/// </summary>
	public void Show (GameObject go, string newName = "")
	{
		GameObject cloneGo = UnityEngine.Object.Instantiate (go) as GameObject;
		if (!string.IsNullOrEmpty (newName)) {
			cloneGo.name = newName;
		}
		Set (cloneGo);
	}

	#endregion

	#region Hide

	public void HideAll ()
	{
		HideGuide ();
		HideArrow ();
		HideContent ();
		blackBg.SetActiveRecursively (false);
	}

	public void HideGuide ()
	{
		if (currentGuide != null) {
			UnityEngine.Object.Destroy (currentGuide);
		}
	}

	public void HideContent ()
	{
		guideContent.enabled = false;
		guideContentFrame.enabled = false;
	}

	/// <summary>
	/// Clearing currentArrow makes a second call a no-op for the arrow, while the point is switched
	/// off every time.
	/// </summary>
	public void HideArrow ()
	{
		if (currentArrow != null) {
			currentArrow.enabled = false;
			currentArrow = null;
		}
		if (point != null) {
			point.enabled = false;
		}
	}

	#endregion

	#region Set

	/// <summary>
	/// go must have a UIAnchor with uiCamera set; the pose of that camera is copied to the overlay
	/// camera.
	/// </summary>
	private void Set (GameObject go)
	{
		Set (go, go.GetComponent <UIAnchor> ().uiCamera.gameObject);
	}

	private void Set (GameObject go, GameObject origCamera)
	{
		if (currentGuide != null) {
			UnityEngine.Object.Destroy (currentGuide);
		}
		currentGuide = go;
		blackBg.SetActiveRecursively (true);

		// The overlay camera takes the same position and rotation as the camera the original was
		// drawn with.
		uiCamera.transform.position = origCamera.transform.position;
		uiCamera.transform.rotation = origCamera.transform.rotation;

		// Reparenting keeps world scale, so the local scale is reset to one. Enabling every
		// UIAnchor makes them run again inside the new parent.
		go.transform.parent = panelGo.transform;
		go.transform.localScale = Vector3.one;

		UIAnchor[] anchors = go.GetComponentsInChildren<UIAnchor> ();
		for (int i = 0; i < anchors.Length; i++) {
			anchors [i].enabled = true;
		}

		// Moves the whole clone tree onto panelGo's layer, the same as the rest of the overlay.
		LayerHelper.SetLayer (go, panelGo.layer);
	}

	#endregion

	/// <summary>
	/// Groups the components of one guide arrow so they can be shown, reparented and retargeted
	/// together. Every setter skips parts that are null.
	/// </summary>
	[System.Serializable]
	public class Arrow
	{
		public UISprite arrowSprite;

		public UIAnchor arrowAnchor;

		public TweenAnchor arrowTween;

		public TweenAlpha arrowAlpha;

		public TweenScale arrowScale;

		/// <summary>
		/// Both showing and hiding restart the slide and scale tweens from the beginning;
		/// arrowAlpha is not touched.
		/// </summary>
		public bool enabled {
			set {
				if (arrowSprite != null) {
					arrowSprite.enabled = value;
				}
				if (arrowAnchor != null) {
					arrowAnchor.enabled = value;
				}
				if (arrowTween != null) {
					arrowTween.ResetToBeginning ();
					arrowTween.enabled = value;
				}
				if (arrowScale != null) {
					arrowScale.ResetToBeginning ();
					arrowScale.enabled = value;
				}
			}
		}

		public Transform parent {
			set {
				if (arrowSprite != null) {
					arrowSprite.transform.parent = value;
				}
				if (arrowAnchor != null) {
					arrowAnchor.transform.parent = value;
				}
				if (arrowTween != null) {
					arrowTween.transform.parent = value;
				}
				if (arrowAlpha != null) {
					arrowAlpha.transform.parent = value;
				}
				if (arrowScale != null) {
					arrowScale.transform.parent = value;
				}
			}
		}

		/// <summary>
		/// Only arrowSprite's object is updated, and it must carry both a UIAnchor and a UIStretch.
		/// </summary>
		public Camera camera {
			set {
				if (arrowSprite != null) {
					arrowSprite.GetComponent <UIAnchor> ().uiCamera = value;
					arrowSprite.GetComponent <UIStretch> ().uiCamera = value;
				}
			}
		}

		/// <summary>
		/// Clones only arrowSprite's GameObject and reads every part from that one clone. Parts
		/// that live on other objects come back null.
		/// </summary>
		public Arrow Duplicate ()
		{
			Arrow arrow = new Arrow ();
			GameObject go = Object.Instantiate (arrowSprite.gameObject) as GameObject;
			arrow.arrowSprite = go.GetComponent <UISprite> ();
			arrow.arrowAnchor = go.GetComponent <UIAnchor> ();
			arrow.arrowTween = go.GetComponent <TweenAnchor> ();
			arrow.arrowAlpha = go.GetComponent <TweenAlpha> ();
			arrow.arrowScale = go.GetComponent <TweenScale> ();
			return arrow;
		}
	}

	/// <summary>
	/// Groups the highlight sprite and its three frames so depth, anchor, parent, camera and
	/// visibility are set on all at once. Null parts are skipped.
	/// </summary>
	[System.Serializable]
	public class Point
	{
		public UISprite point;

		public UISprite frame1;

		public UISprite frame2;

		public UISprite frame3;

		public bool enabled {
			set {
				if (point != null) {
					point.enabled = value;
				}
				if (frame1 != null) {
					frame1.enabled = value;
				}
				if (frame2 != null) {
					frame2.enabled = value;
				}
				if (frame3 != null) {
					frame3.enabled = value;
				}
			}
		}

		public int depth {
			set {
				if (point != null) {
					point.depth = value;
				}
				if (frame1 != null) {
					frame1.depth = value;
				}
				if (frame2 != null) {
					frame2.depth = value;
				}
				if (frame3 != null) {
					frame3.depth = value;
				}
			}
		}

		/// <summary>
		/// Each non-null part must have a UIAnchor; the camera setter also needs a UIStretch on
		/// each.
		/// </summary>
		public GameObject container {
			set {
				if (point != null) {
					point.GetComponent <UIAnchor> ().container = value;
				}
				if (frame1 != null) {
					frame1.GetComponent <UIAnchor> ().container = value;
				}
				if (frame2 != null) {
					frame2.GetComponent <UIAnchor> ().container = value;
				}
				if (frame3 != null) {
					frame3.GetComponent <UIAnchor> ().container = value;
				}
			}
		}

		public Vector2 relativeOffset {
			set {
				if (point != null) {
					point.GetComponent <UIAnchor> ().relativeOffset = value;
				}
				if (frame1 != null) {
					frame1.GetComponent <UIAnchor> ().relativeOffset = value;
				}
				if (frame2 != null) {
					frame2.GetComponent <UIAnchor> ().relativeOffset = value;
				}
				if (frame3 != null) {
					frame3.GetComponent <UIAnchor> ().relativeOffset = value;
				}
			}
		}

		public Transform parent {
			set {
				if (point != null) {
					point.transform.parent = value;
				}
				if (frame1 != null) {
					frame1.transform.parent = value;
				}
				if (frame2 != null) {
					frame2.transform.parent = value;
				}
				if (frame3 != null) {
					frame3.transform.parent = value;
				}
			}
		}

		public Camera camera {
			set {
				if (point != null) {
					point.GetComponent <UIAnchor> ().uiCamera = value;
					point.GetComponent <UIStretch> ().uiCamera = value;
				}
				if (frame1 != null) {
					frame1.GetComponent <UIAnchor> ().uiCamera = value;
					frame1.GetComponent <UIStretch> ().uiCamera = value;
				}
				if (frame2 != null) {
					frame2.GetComponent <UIAnchor> ().uiCamera = value;
					frame2.GetComponent <UIStretch> ().uiCamera = value;
				}
				if (frame3 != null) {
					frame3.GetComponent <UIAnchor> ().uiCamera = value;
					frame3.GetComponent <UIStretch> ().uiCamera = value;
				}
			}
		}

		/// <summary>
		/// Unlike Arrow.Duplicate, each sprite is cloned separately, so all four must be assigned
		/// here.
		/// </summary>
		public Point Duplicate ()
		{
			Point dup = new Point ();
			dup.point = Object.Instantiate (point) as UISprite;
			dup.frame1 = Object.Instantiate (frame1) as UISprite;
			dup.frame2 = Object.Instantiate (frame2) as UISprite;
			dup.frame3 = Object.Instantiate (frame3) as UISprite;
			return dup;
		}
	}

}
