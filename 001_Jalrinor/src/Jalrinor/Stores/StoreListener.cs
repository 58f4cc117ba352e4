/*
 * Callbacks reporting how a buy or use ended, with enums that separate a general failure from
 * specific causes.
 */
namespace Jalrinor.Stores {
    public interface StoreListener {

        void OnBuy(BuyStatus buyStatus);

        void OnUse(UseStatus useStatus);
    }

    public enum BuyStatus {
        Success,
        Fail,
        Fail_NotEnough,
        Fail_Bought,
    }

    public enum UseStatus {
        Success,
        Fail,
        Fail_NotEnough,
        Fail_Used,
    }
}
