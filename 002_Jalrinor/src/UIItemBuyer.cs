/*
 * Binds a shop entry to one item id. It shows the item's name, count, price, icon and price-item
 * icon, and buy calls ShooterData.BuyItemInfo for one unit. It listens for ItemInfo events only
 * while itemId is set and refreshes only when the changed item matches. An empty itemId leaves the
 * view unbound.
 */
using UnityEngine;
using System;
using Jalrinor.Excel;
using Jalrinor.Events;

public class UIItemBuyer : MonoBehaviour
{
	public string itemId;
	
	public ItemView itemView;
	
	void Start ()
	{
		if (!string.IsNullOrEmpty (itemId)) {
			EventManager.Instance.Register <ItemInfo> (OnItemChange);
			Refresh ();
		}
	}

	void OnDestroy ()
	{
		if (!string.IsNullOrEmpty (itemId)) {
			EventManager.Instance.Unregister <ItemInfo> (OnItemChange);
		}
	}
	
	void Refresh ()
	{
		// An unknown id leaves the view as it was.
		var itemInfo = ShooterData.Instance.GetItemInfo (itemId);
		if (itemInfo != null) {
			if (itemView.name != null) {
				itemView.name.text = itemInfo.name.ToString ();
			}
			if (itemView.count != null) {
				itemView.count.text = itemInfo.count.ToString ();
			}
			if (itemView.price != null) {
				itemView.price.text = itemInfo.price_count.ToString ();
			}
			
			
			NGUIRes.SetIcon (itemView.icon, itemInfo.icon);
			
			if (itemView.priceIcon != null) {
				// price must name an existing item, since its icon is read without a null check.
				ItemInfo pItemInfo = ShooterData.Instance.GetItemInfo (itemInfo.price);
				NGUIRes.SetIcon (itemView.priceIcon, pItemInfo.icon);
			}
			
			if (itemView.buy != null) {
				// Without ClearListener, each refresh would attach OnItemBuy again and one click
				// would buy several times.
				itemView.buy.ClearListener();
				itemView.buy.onClick += OnItemBuy;
			}
		}
	}
	
	private void OnItemBuy (GameObject go, object obj)
	{
		ShooterData.Instance.BuyItemInfo(itemId, 1);
	}
	
	void OnItemChange (ItemInfo itemInfo)
	{
		if (!string.IsNullOrEmpty (itemId) && itemId.Equals (itemInfo.ID)) {
			Refresh ();
		}
	}

	[Serializable]
	public class ItemView
	{
		public UISprite icon;

		public UILabel name;

		public UILabel count;

		public UISprite priceIcon;

		public UILabel price;

		public NGUIClick buy;
	}
}
