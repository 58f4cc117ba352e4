// Stand-in for NGUI 3.x widgets, panels, anchors and bars (NGUI is not available here): keeps state, draws nothing.
using System.Collections.Generic;
using UnityEngine;

public class UIRect : MonoBehaviour
{
	float mAlpha = 1f;

	public virtual float alpha { get { return mAlpha; } set { mAlpha = value; } }
}

public class UIWidget : UIRect
{
	Color mColor = Color.white;

	public Color color { get { return mColor; } set { mColor = value; } }
	public override float alpha { get { return mColor.a; } set { mColor.a = value; } }
	public int depth { get; set; }
	public virtual Texture mainTexture { get; set; }

	// Sizes nothing: without drawn widgets there is no pixel size to match.
	public virtual void MakePixelPerfect() { }
}

public class UIBasicSprite : UIWidget
{
	float mFillAmount = 1f;

	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UISprite : UIBasicSprite
{
	public string spriteName { get; set; }
}

public class UITexture : UIBasicSprite
{
}

public class UILabel : UIWidget
{
	string mText = "";

	public string text { get { return mText; } set { mText = value ?? ""; } }
}

// NGUI 3.x panels are UIRects too: their alpha is what TweenAlpha drives on a panel.
public class UIPanel : UIRect
{
}

public class UITable : MonoBehaviour
{
	// Lays nothing out: without drawn widgets there are no sizes to place children by.
	public void Reposition() { }
}

public class UIAnchor : MonoBehaviour
{
	public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

	public Camera uiCamera;
	public GameObject container;
	public Side side = Side.Center;
	public Vector2 relativeOffset = Vector2.zero;
}

public class UIStretch : MonoBehaviour
{
	public enum Style { None, Horizontal, Vertical, Both, BasedOnHeight, FillKeepingRatio, FitInternalKeepingRatio }

	public Camera uiCamera;
	public GameObject container;
	public Style style = Style.None;
	public Vector2 relativeSize = new Vector2(1f, 1f);
}

public class UIImageButton : MonoBehaviour
{
	public UISprite target;
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;
}

public class UIProgressBar : MonoBehaviour
{
	float mValue = 1f;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	// Setting a new value runs onChange while the bar is active, as NGUI does.
	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == mValue) return;
			mValue = v;
			if (enabled && gameObject.activeInHierarchy) EventDelegate.Execute(onChange);
		}
	}
}

public class UISlider : UIProgressBar
{
	// The game sets this by reflection (GameManager); nothing here reads it.
	protected Camera mCam;
}

public static class NGUITools
{
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.gameObject.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}
}
