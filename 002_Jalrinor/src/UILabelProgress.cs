/*
 * Every frame, writes the sprite's fill as a whole percentage to the label, truncating, so 0.456
 * shows "45%".
 */
using UnityEngine;

public class UILabelProgress : MonoBehaviour
{
	public UILabel uiLabel;
	public UISprite uiSprite;
	
	void Start ()
	{
		uiLabel = GetComponent<UILabel> ();
	}
	
	void Update ()
	{
		uiLabel.text = ((int)(uiSprite.fillAmount * 100)).ToString () + "%";
	}
}
