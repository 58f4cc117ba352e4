/*
 * Resizes the UIStretch on the label's object when the text is short. Whenever the text length
 * changes, a length up to `length` scales the relative size captured in Start by `scale`; longer
 * text restores it. E.g. 10 characters with defaults give full width and 60% height.
 */
using UnityEngine;

public class UILabelResize : MonoBehaviour 
{
	public UILabel uiLabel;
	public UIStretch uiStretch;
	
	public int length = 25;
	
	public Vector2 scale = new Vector2(1f, 0.6f);
	
	
	private Vector2 origRelativeSize;
	private int lastLength;

	void Start () 
	{
		uiLabel = GetComponent<UILabel>();
		uiStretch = GetComponent<UIStretch>();
		
		origRelativeSize = uiStretch.relativeSize;
	}
	
	void Update () 
	{
		// Reacts only to length changes, not to every frame.
		if (lastLength != uiLabel.text.Length)
		{
			lastLength = uiLabel.text.Length;
			
			if (uiLabel.text.Length <= length)
			{
				uiStretch.relativeSize.x = origRelativeSize.x * scale.x;
				uiStretch.relativeSize.y = origRelativeSize.y * scale.y;
			}
			else
			{
				uiStretch.relativeSize.x = origRelativeSize.x;
				uiStretch.relativeSize.y = origRelativeSize.y;
			}
		}
	}
}
