/*
 * Connects callbacks from the UnityHandler singleton to game actions: Awake subscribes three
 * handlers, and Start replays a purchase id left in PlayerPrefs under AAA. OnPurchaseSuccess turns
 * an id from 0 to 11 into a grant of item01 from a Bucks row or item02 from a Golds row through
 * ShooterData, then deletes the AAA key. It logs the purchase through FlurryLogger, reading
 * GameContext.tmp_open_type and then clearing it. OnHandle reacts to a network timeout while the
 * UI is in STATE_QUIT, and OnGetServerTime moves the UI to STATE_DAILYREWARD when
 * ShooterDailyBonus accepts the server time.
 */
using Jalrinor.Cs;
using Jalrinor.Excel;
using UnityEngine;

public class ShooterUnityHandler : MonoBehaviour {

	/// <summary>
	/// PlayerPrefs key that holds a purchase id; Start reads it with -1 as the default, meaning no
	/// id is stored.
	/// </summary>
	private const string AAA = "AAA";

	/// <summary>
	/// Subscribing in Awake attaches the handlers before Start runs, so they are already in place
	/// when Start replays a stored purchase.
	/// </summary>
	private void Awake() {
        SingletonScript<UnityHandler>.Instance.onHandle += OnHandle;
        SingletonScript<UnityHandler>.Instance.onPurchaseSuccess += OnPurchaseSuccess;
        SingletonScript<UnityHandler>.Instance.onGetServerTime += OnGetServerTime;
	}

	private void Start() {
		// Any id of 0 or more is passed to OnPurchaseSuccess exactly as if UnityHandler had raised
		// it, so that item is granted and logged at launch.
		int purchaseId = PlayerPrefs.GetInt(AAA, -1);
		if (purchaseId >= 0) {
			OnPurchaseSuccess(purchaseId);
		}
	}

	/// <summary>
	/// Only NETWORK_TIMEOUT is handled; every other message falls through the switch and does
	/// nothing.
	/// </summary>
	private void OnHandle(UnityHandler.Message message) {
        switch (message) {
        case UnityHandler.Message.NETWORK_TIMEOUT:
            // With the literal on the left, a null currentStateName gives false instead of
            // throwing. A timeout in any state other than STATE_QUIT is ignored.
            if ("STATE_QUIT".Equals(SingletonScript<ShooterUIManager>.Instance.currentStateName)) {
                SingletonScript<ShooterUIManager>.Instance.Last();                
            }
            break;
        }

	}

	/// <summary>
	/// The id picks both a table and a row. Ids 0 to 5 read Bucks row id and grant item01, while
	/// ids 6 to 11 read Golds row id minus 6 and grant item02. For example, id 8 reads Golds row 2.
	/// Every handled case then runs the same order: grant, delete the AAA key, log the purchase,
	/// log a first purchase once, clear tmp_open_type, log the pay label.
	/// </summary>
	private void OnPurchaseSuccess(int id) {
		switch (id) {
		case 0:
			// Row 0 of the Bucks rows returned by SelectAll; the row's count is the amount granted
			// and its price_dollars feeds every log call below.
			Bucks bucks = ShooterData.Instance.SelectAll<Bucks>()[0];
			// The item01 total is updated through ShooterData with the row's count.
			ShooterData.Instance.UpdateItemInfo("Buy", "item01", bucks.count, true, true);
			// The key is deleted only after the grant call returns, so if the grant throws the id
			// stays stored and Start tries it again on the next launch.
			PlayerPrefs.DeleteKey(AAA);

            // tmp_open_type is read here while it still holds its value, so both log calls must
            // stay above the line that clears it.
            Jalrinor.Cs.Singleton<FlurryLogger>.Instance.Bucks_Purchased(Jalrinor.Cs.Singleton<GameContext>.Instance.tmp_open_type, Jalrinor.Cs.Singleton<GameContext>.Instance.st_install_day, Jalrinor.Cs.Singleton<GameContext>.Instance.st_mission_max, bucks.price_dollars.ToString());
            // st_purchase_buck_first is set before First_Bucks_Purchased is called, so the
            // first-purchase event is logged only once across all Bucks cases.
            if (!Jalrinor.Cs.Singleton<GameContext>.Instance.st_purchase_buck_first) {
                Jalrinor.Cs.Singleton<GameContext>.Instance.st_purchase_buck_first = true;
                Jalrinor.Cs.Singleton<FlurryLogger>.Instance.First_Bucks_Purchased(Jalrinor.Cs.Singleton<GameContext>.Instance.tmp_open_type, Jalrinor.Cs.Singleton<GameContext>.Instance.st_install_day, Jalrinor.Cs.Singleton<GameContext>.Instance.st_mission_max, bucks.price_dollars.ToString());
            }
            // Clearing tmp_open_type after the log calls means the next purchase is logged with an
            // empty open type unless something sets it again.
            Jalrinor.Cs.Singleton<GameContext>.Instance.tmp_open_type = string.Empty;
            // The label is "Bucks_" followed by the price text; a price of 0.99 gives
            // "Bucks_0.99".
            Jalrinor.Cs.Singleton<FlurryLogger>.Instance.Pay_Purchased("Bucks_" + bucks.price_dollars);
			break;
		// Id 1 uses Bucks row 1 and runs the same steps as id 0.
		case 1:
			// At least two Bucks rows must exist for this index.
			Bucks bucks2 = ShooterData.Instance.SelectAll<Bucks>()[1];
			ShooterData.Instance.UpdateItemInfo("Buy", "item01", bucks2.count, true, true);
			PlayerPrefs.DeleteKey(AAA);

			Jalrinor.Cs.Singleton<FlurryLogger>.Instance.Bucks_Purchased(Jalrinor.Cs.Singleton<GameContext>.Instance.tmp_open_type, Jalrinor.Cs.Singleton<GameContext>.Instance.st_install_day, Jalrinor.Cs.Singleton<GameContext>.Instance.st_mission_max, bucks2.price_dollars.ToString());
			if (!Jalrinor.Cs.Singleton<GameContext>.Instance.st_purchase_buck_first) {
				Jalrinor.Cs.Singleton<GameContext>.Instance.st_purchase_buck_first = true;
				Jalrinor.Cs.Singleton<FlurryLogger>.Instance.First_Bucks_Purchased(Jalrinor.Cs.Singleton<GameContext>.Instance.tmp_open_type, Jalrinor.Cs.Singleton<GameContext>.Instance.st_install_day, Jalrinor.Cs.Singleton<GameContext>.Instance.st_mission_max, bucks2.price_dollars.ToString());
			}
			Jalrinor.Cs.Singleton<GameContext>.Instance.tmp_open_type = string.Empty;
			Jalrinor.Cs.Singleton<FlurryLogger>.Instance.Pay_Purchased("Bucks_" + bucks2.price_dollars);
			break;
		// Id 2 uses Bucks row 2.
		case 2:
			Bucks bucks3 = ShooterData.Instance.SelectAll<Bucks>()[2];
			ShooterData.Instance.UpdateItemInfo("Buy", "item01", bucks3.count, true, true);
			PlayerPrefs.DeleteKey(AAA);

			Jalrinor.Cs.Singleton<FlurryLogger>.Instance.Bucks_Purchased(Jalrinor.Cs.Singleton<GameContext>.Instance.tmp_open_type, Jalrinor.Cs.Singleton<GameContext>.Instance.st_install_day, Jalrinor.Cs.Singleton<GameContext>.Instance.st_mission_max, bucks3.price_dollars.ToString());
			if (!Jalrinor.Cs.Singleton<GameContext>.Instance.st_purchase_buck_first) {
				Jalrinor.Cs.Singleton<GameContext>.Instance.st_purchase_buck_first = true;
				Jalrinor.Cs.Singleton<FlurryLogger>.Instance.First_Bucks_Purchased(Jalrinor.Cs.Singleton<GameContext>.Instance.tmp_open_type, Jalrinor.Cs.Singleton<GameContext>.Instance.st_install_day, Jalrinor.Cs.Singleton<GameContext>.Instance.st_mission_max, bucks3.price_dollars.ToString());
			}
			Jalrinor.Cs.Singleton<GameContext>.Instance.tmp_open_type = string.Empty;
			Jalrinor.Cs.Singleton<FlurryLogger>.Instance.Pay_Purchased("Bucks_" + bucks3.price_dollars);
			break;
		// Id 3 uses Bucks row 3.
		case 3:
			Bucks bucks4 = ShooterData.Instance.SelectAll<Bucks>()[3];
			ShooterData.Instance.UpdateItemInfo("Buy", "item01", bucks4.count, true, true);
			PlayerPrefs.DeleteKey(AAA);

			Jalrinor.Cs.Singleton<FlurryLogger>.Instance.Bucks_Purchased(Jalrinor.Cs.Singleton<GameContext>.Instance.tmp_open_type, Jalrinor.Cs.Singleton<GameContext>.Instance.st_install_day, Jalrinor.Cs.Singleton<GameContext>.Instance.st_mission_max, bucks4.price_dollars.ToString());
			if (!Jalrinor.Cs.Singleton<GameContext>.Instance.st_purchase_buck_first) {
				Jalrinor.Cs.Singleton<GameContext>.Instance.st_purchase_buck_first = true;
				Jalrinor.Cs.Singleton<FlurryLogger>.Instance.First_Bucks_Purchased(Jalrinor.Cs.Singleton<GameContext>.Instance.tmp_open_type, Jalrinor.Cs.Singleton<GameContext>.Instance.st_install_day, Jalrinor.Cs.Singleton<GameContext>.Instance.st_mission_max, bucks4.price_dollars.ToString());
			}
			Jalrinor.Cs.Singleton<GameContext>.Instance.tmp_open_type = string.Empty;
			Jalrinor.Cs.Singleton<FlurryLogger>.Instance.Pay_Purchased("Bucks_" + bucks4.price_dollars);
			break;
		// Id 4 uses Bucks row 4.
		case 4:
			Bucks bucks5 = ShooterData.Instance.SelectAll<Bucks>()[4];
			ShooterData.Instance.UpdateItemInfo("Buy", "item01", bucks5.count, true, true);
			PlayerPrefs.DeleteKey(AAA);

			Jalrinor.Cs.Singleton<FlurryLogger>.Instance.Bucks_Purchased(Jalrinor.Cs.Singleton<GameContext>.Instance.tmp_open_type, Jalrinor.Cs.Singleton<GameContext>.Instance.st_install_day, Jalrinor.Cs.Singleton<GameContext>.Instance.st_mission_max, bucks5.price_dollars.ToString());
			if (!Jalrinor.Cs.Singleton<GameContext>.Instance.st_purchase_buck_first) {
				Jalrinor.Cs.Singleton<GameContext>.Instance.st_purchase_buck_first = true;
				Jalrinor.Cs.Singleton<FlurryLogger>.Instance.First_Bucks_Purchased(Jalrinor.Cs.Singleton<GameContext>.Instance.tmp_open_type, Jalrinor.Cs.Singleton<GameContext>.Instance.st_install_day, Jalrinor.Cs.Singleton<GameContext>.Instance.st_mission_max, bucks5.price_dollars.ToString());
			}
			Jalrinor.Cs.Singleton<GameContext>.Instance.tmp_open_type = string.Empty;
			Jalrinor.Cs.Singleton<FlurryLogger>.Instance.Pay_Purchased("Bucks_" + bucks5.price_dollars);
			break;
		// Id 5 is the last Bucks id and uses row 5, so the Bucks rows need at least six entries
		// for every Bucks id to resolve.
		case 5:
			Bucks bucks6 = ShooterData.Instance.SelectAll<Bucks>()[5];
			ShooterData.Instance.UpdateItemInfo("Buy", "item01", bucks6.count, true, true);
			PlayerPrefs.DeleteKey(AAA);

			Jalrinor.Cs.Singleton<FlurryLogger>.Instance.Bucks_Purchased(Jalrinor.Cs.Singleton<GameContext>.Instance.tmp_open_type, Jalrinor.Cs.Singleton<GameContext>.Instance.st_install_day, Jalrinor.Cs.Singleton<GameContext>.Instance.st_mission_max, bucks6.price_dollars.ToString());
			if (!Jalrinor.Cs.Singleton<GameContext>.Instance.st_purchase_buck_first) {
				Jalrinor.Cs.Singleton<GameContext>.Instance.st_purchase_buck_first = true;
				Jalrinor.Cs.Singleton<FlurryLogger>.Instance.First_Bucks_Purchased(Jalrinor.Cs.Singleton<GameContext>.Instance.tmp_open_type, Jalrinor.Cs.Singleton<GameContext>.Instance.st_install_day, Jalrinor.Cs.Singleton<GameContext>.Instance.st_mission_max, bucks6.price_dollars.ToString());
			}
			Jalrinor.Cs.Singleton<GameContext>.Instance.tmp_open_type = string.Empty;
			Jalrinor.Cs.Singleton<FlurryLogger>.Instance.Pay_Purchased("Bucks_" + bucks6.price_dollars);
			break;
		// Golds ids start here: id 6 maps to Golds row 0.
		case 6:
			Golds golds1 = ShooterData.Instance.SelectAll<Golds>()[0];
			// Golds purchases add to item02, not to item01.
			ShooterData.Instance.UpdateItemInfo("Buy", "item02", golds1.count, true, true);
			PlayerPrefs.DeleteKey(AAA);

			// The Golds cases call the Golds logging methods and keep a separate first-purchase
			// flag, so a first Bucks purchase does not count as a first Golds purchase.
			Jalrinor.Cs.Singleton<FlurryLogger>.Instance.Golds_Purchased(Jalrinor.Cs.Singleton<GameContext>.Instance.tmp_open_type, Jalrinor.Cs.Singleton<GameContext>.Instance.st_install_day, Jalrinor.Cs.Singleton<GameContext>.Instance.st_mission_max, golds1.price_dollars.ToString());
			// st_purchase_gold_first changes only in the Golds cases, so First_Golds_Purchased is
			// logged once across ids 6 to 11.
			if (!Jalrinor.Cs.Singleton<GameContext>.Instance.st_purchase_gold_first) {
				Jalrinor.Cs.Singleton<GameContext>.Instance.st_purchase_gold_first = true;
				Jalrinor.Cs.Singleton<FlurryLogger>.Instance.First_Golds_Purchased(Jalrinor.Cs.Singleton<GameContext>.Instance.tmp_open_type, Jalrinor.Cs.Singleton<GameContext>.Instance.st_install_day, Jalrinor.Cs.Singleton<GameContext>.Instance.st_mission_max, golds1.price_dollars.ToString());
			}
			Jalrinor.Cs.Singleton<GameContext>.Instance.tmp_open_type = string.Empty;
			// The Golds label has no underscore: a price of 1.99 gives "Golds1.99".
			Jalrinor.Cs.Singleton<FlurryLogger>.Instance.Pay_Purchased("Golds" + golds1.price_dollars);
			break;
		// Id 7 uses Golds row 1.
		case 7:
			Golds golds2 = ShooterData.Instance.SelectAll<Golds>()[1];
			ShooterData.Instance.UpdateItemInfo("Buy", "item02", golds2.count, true, true);
			PlayerPrefs.DeleteKey(AAA);

			Jalrinor.Cs.Singleton<FlurryLogger>.Instance.Golds_Purchased(Jalrinor.Cs.Singleton<GameContext>.Instance.tmp_open_type, Jalrinor.Cs.Singleton<GameContext>.Instance.st_install_day, Jalrinor.Cs.Singleton<GameContext>.Instance.st_mission_max, golds2.price_dollars.ToString());
			if (!Jalrinor.Cs.Singleton<GameContext>.Instance.st_purchase_gold_first) {
				Jalrinor.Cs.Singleton<GameContext>.Instance.st_purchase_gold_first = true;
				Jalrinor.Cs.Singleton<FlurryLogger>.Instance.First_Golds_Purchased(Jalrinor.Cs.Singleton<GameContext>.Instance.tmp_open_type, Jalrinor.Cs.Singleton<GameContext>.Instance.st_install_day, Jalrinor.Cs.Singleton<GameContext>.Instance.st_mission_max, golds2.price_dollars.ToString());
			}
			Jalrinor.Cs.Singleton<GameContext>.Instance.tmp_open_type = string.Empty;
			Jalrinor.Cs.Singleton<FlurryLogger>.Instance.Pay_Purchased("Golds" + golds2.price_dollars);
			break;
		// Id 8 uses Golds row 2.
		case 8:
			Golds golds3 = ShooterData.Instance.SelectAll<Golds>()[2];
			ShooterData.Instance.UpdateItemInfo("Buy", "item02", golds3.count, true, true);
			PlayerPrefs.DeleteKey(AAA);

			Jalrinor.Cs.Singleton<FlurryLogger>.Instance.Golds_Purchased(Jalrinor.Cs.Singleton<GameContext>.Instance.tmp_open_type, Jalrinor.Cs.Singleton<GameContext>.Instance.st_install_day, Jalrinor.Cs.Singleton<GameContext>.Instance.st_mission_max, golds3.price_dollars.ToString());
			if (!Jalrinor.Cs.Singleton<GameContext>.Instance.st_purchase_gold_first) {
				Jalrinor.Cs.Singleton<GameContext>.Instance.st_purchase_gold_first = true;
				Jalrinor.Cs.Singleton<FlurryLogger>.Instance.First_Golds_Purchased(Jalrinor.Cs.Singleton<GameContext>.Instance.tmp_open_type, Jalrinor.Cs.Singleton<GameContext>.Instance.st_install_day, Jalrinor.Cs.Singleton<GameContext>.Instance.st_mission_max, golds3.price_dollars.ToString());
			}
			Jalrinor.Cs.Singleton<GameContext>.Instance.tmp_open_type = string.Empty;
			Jalrinor.Cs.Singleton<FlurryLogger>.Instance.Pay_Purchased("Golds" + golds3.price_dollars);
			break;
		// Id 9 uses Golds row 3.
		case 9:
			Golds golds4 = ShooterData.Instance.SelectAll<Golds>()[3];
			ShooterData.Instance.UpdateItemInfo("Buy", "item02", golds4.count, true, true);
			PlayerPrefs.DeleteKey(AAA);

			Jalrinor.Cs.Singleton<FlurryLogger>.Instance.Golds_Purchased(Jalrinor.Cs.Singleton<GameContext>.Instance.tmp_open_type, Jalrinor.Cs.Singleton<GameContext>.Instance.st_install_day, Jalrinor.Cs.Singleton<GameContext>.Instance.st_mission_max, golds4.price_dollars.ToString());
			if (!Jalrinor.Cs.Singleton<GameContext>.Instance.st_purchase_gold_first) {
				Jalrinor.Cs.Singleton<GameContext>.Instance.st_purchase_gold_first = true;
				Jalrinor.Cs.Singleton<FlurryLogger>.Instance.First_Golds_Purchased(Jalrinor.Cs.Singleton<GameContext>.Instance.tmp_open_type, Jalrinor.Cs.Singleton<GameContext>.Instance.st_install_day, Jalrinor.Cs.Singleton<GameContext>.Instance.st_mission_max, golds4.price_dollars.ToString());
			}
			Jalrinor.Cs.Singleton<GameContext>.Instance.tmp_open_type = string.Empty;
			Jalrinor.Cs.Singleton<FlurryLogger>.Instance.Pay_Purchased("Golds" + golds4.price_dollars);
			break;
		// Id 10 uses Golds row 4.
		case 10:
			Golds golds5 = ShooterData.Instance.SelectAll<Golds>()[4];
			ShooterData.Instance.UpdateItemInfo("Buy", "item02", golds5.count, true, true);
			PlayerPrefs.DeleteKey(AAA);

			Jalrinor.Cs.Singleton<FlurryLogger>.Instance.Golds_Purchased(Jalrinor.Cs.Singleton<GameContext>.Instance.tmp_open_type, Jalrinor.Cs.Singleton<GameContext>.Instance.st_install_day, Jalrinor.Cs.Singleton<GameContext>.Instance.st_mission_max, golds5.price_dollars.ToString());
			if (!Jalrinor.Cs.Singleton<GameContext>.Instance.st_purchase_gold_first) {
				Jalrinor.Cs.Singleton<GameContext>.Instance.st_purchase_gold_first = true;
				Jalrinor.Cs.Singleton<FlurryLogger>.Instance.First_Golds_Purchased(Jalrinor.Cs.Singleton<GameContext>.Instance.tmp_open_type, Jalrinor.Cs.Singleton<GameContext>.Instance.st_install_day, Jalrinor.Cs.Singleton<GameContext>.Instance.st_mission_max, golds5.price_dollars.ToString());
			}
			Jalrinor.Cs.Singleton<GameContext>.Instance.tmp_open_type = string.Empty;
			Jalrinor.Cs.Singleton<FlurryLogger>.Instance.Pay_Purchased("Golds" + golds5.price_dollars);
			break;
		// Id 11 is the last handled id and uses Golds row 5, so the Golds rows need at least six
		// entries.
		case 11:
			Golds golds6 = ShooterData.Instance.SelectAll<Golds>()[5];
			ShooterData.Instance.UpdateItemInfo("Buy", "item02", golds6.count, true, true);
			PlayerPrefs.DeleteKey(AAA);

			Jalrinor.Cs.Singleton<FlurryLogger>.Instance.Golds_Purchased(Jalrinor.Cs.Singleton<GameContext>.Instance.tmp_open_type, Jalrinor.Cs.Singleton<GameContext>.Instance.st_install_day, Jalrinor.Cs.Singleton<GameContext>.Instance.st_mission_max, golds6.price_dollars.ToString());
			if (!Jalrinor.Cs.Singleton<GameContext>.Instance.st_purchase_gold_first) {
				Jalrinor.Cs.Singleton<GameContext>.Instance.st_purchase_gold_first = true;
				Jalrinor.Cs.Singleton<FlurryLogger>.Instance.First_Golds_Purchased(Jalrinor.Cs.Singleton<GameContext>.Instance.tmp_open_type, Jalrinor.Cs.Singleton<GameContext>.Instance.st_install_day, Jalrinor.Cs.Singleton<GameContext>.Instance.st_mission_max, golds6.price_dollars.ToString());
			}
			Jalrinor.Cs.Singleton<GameContext>.Instance.tmp_open_type = string.Empty;
			Jalrinor.Cs.Singleton<FlurryLogger>.Instance.Pay_Purchased("Golds" + golds6.price_dollars);
			break;
		// An id outside 0 to 11 grants and logs nothing and does not delete the AAA key. If that
		// id came from PlayerPrefs, Start passes it here again on every launch.
		default:
			break;
		}
	}

    /// <summary>
    /// Runs whenever UnityHandler raises onGetServerTime. When FromServer returns false, nothing
    /// else happens.
    /// </summary>
    public void OnGetServerTime(long time) {
        if (ShooterDailyBonus.Instance.FromServer(time)) {                        
            // IsAvailable is set only when the main state is current, before the switch, so the
            // main state is marked available as it is left.
            if ("STATE_MAIN".Equals(SingletonScript<ShooterUIManager>.Instance.currentStateName)) {
                SingletonScript<ShooterUIManager>.Instance.currentState.IsAvailable = true;
            }
            // Runs whenever FromServer returns true, whatever the current state, so the daily
            // reward state opens from any screen.
            SingletonScript<ShooterUIManager>.Instance.Next("STATE_DAILYREWARD");
        }
    }

}
