/*
 * Lists gold packs from the Golds table. Each row shows the pack's icon, a gold coin sprite, its
 * dollar price and its gold count. Reset sets the title and reloads all rows before calling the
 * base Reset. Each row's buy button stores its row index, which OnClick turns into a platform
 * purchase.
 */
using Jalrinor.Excel;
using Jalrinor.UI;
using UnityEngine;
using Jalrinor.Cs;

public class GoldsAdapter : AbsListAdapter<Golds>
{
    public UILabel title;

    public override void Reset()
    {
        title.text = "Golds";
        Items = ShooterData.Instance.SelectAll<Golds>();
        base.Reset();
    }

    public override void ResetView(int index, GameObject view)
    {
        Golds golds = GetItem(index);
        if(golds != null)
        {
            UISprite icon = GetViewComponent<UISprite>(view, "shop_01_item01");
            NGUIRes.SetIcon(icon, golds.icon, true);
            NGUIRes.SetIcon(GetViewComponent<UISprite>(view, "shop_01_money03"), "UI/All0.gold_01", true);
            GetViewComponent<UILabel>(view, "shop_01_nub11").text = "$ " + golds.price_dollars;
            GetViewComponent<UILabel>(view, "shop_01_nub12").text = golds.count.ToString();
            NGUIClick btn = GetViewComponent<NGUIClick>(view, "shop_01_btn10");
            // Clearing before adding keeps repeated resets from binding OnClick more than once to
            // the same button.
            btn.ClearListener();
            btn.obj = index;
            btn.onClick += OnClick;
        }
    }

    void OnClick(GameObject go, System.Object obj)
    {
        int index = (int)obj;
        // Purchase ids are the row index plus 6: row 0 buys product 6 and row 2 buys product 8, so
        // the table's row order decides which product each row buys.
        Platform.Purchase(index + 6);
    }

}
