/*
 * Lists every Bucks entry from ShooterData as a shop row showing the icon, the money icon, the
 * dollar price and the count; a row's button passes its list index to Platform.Purchase.
 */
using UnityEngine;
using Jalrinor.UI;
using Jalrinor.Excel;

public class BucksAdapter : AbsListAdapter<Bucks>
{
	
	public UILabel title;
	
	public override void Reset ()
	{
		title.text = "Bucks";
		
		Items = ShooterData.Instance.SelectAll<Bucks>();
		base.Reset();
	}

	public override void ResetView (int index, GameObject view)
	{
		Bucks item = GetItem(index);
		if(item != null)
		{
			UISprite sprite = GetViewComponent<UISprite>(view, "shop_01_item01");
			NGUIRes.SetIcon(sprite, item.icon, true);
			NGUIRes.SetIcon(GetViewComponent<UISprite>(view, "shop_01_money03"), "UI/All0.money_01", true);
			GetViewComponent<UILabel>(view, "shop_01_nub11").text = "$ " + item.price_dollars;
			GetViewComponent<UILabel>(view, "shop_01_nub12").text = item.count.ToString();
			
			NGUIClick click = GetViewComponent<NGUIClick>(view, "shop_01_btn10");
			click.ClearListener();
			// Purchase receives the row index rather than an id, so it follows the order that
			// SelectAll returns.
			click.obj = index;
			click.onClick += OnClick;
		}
	}
	
	void OnClick (GameObject go, object obj)
	{
		int index = (int)obj;
		Platform.Purchase(index);
	}
}
