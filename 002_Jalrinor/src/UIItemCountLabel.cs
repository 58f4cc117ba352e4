/*
 * Shows the stock count of one item, white above zero and red at zero or below, and keeps it
 * updated from ItemInfo events for that id.
 */
using UnityEngine;
using Jalrinor.Excel;
using Jalrinor.Events;

public class UIItemCountLabel : MonoBehaviour
{
	public string itemId;
	
	public UILabel label;

	void Start ()
	{
		if (label == null) {
			label = GetComponent<UILabel>();
		}
		// The first value is read directly, so the label is right before any event arrives.
		OnItemUpdate (ShooterData.Instance.GetItemInfo(itemId));
		EventManager.Instance.Register <ItemInfo> (OnItemUpdate);
	}
	
	void OnDestroy ()
	{
		EventManager.Instance.Unregister <ItemInfo> (OnItemUpdate);
	}

	void OnItemUpdate (ItemInfo itemInfo)  
	{
		if (itemInfo.ID == itemId) {
			label.text = itemInfo.count.ToString ();
			if (itemInfo.count > 0 ) {
				label.color = Color.white;
			} else {
				label.color = Color.red;
			}
		}
	}
}
