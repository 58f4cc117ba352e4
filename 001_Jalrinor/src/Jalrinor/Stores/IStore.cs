/*
 * Storage contract behind the shop items, split by item kind. Nonconsumable items carry bought and
 * used flags, consumable items carry a count raised by Increase and lowered by Decrease, and
 * continuous items are registered and unregistered. Each paid kind pairs a CostEnough check with a
 * CostDecrease that takes the cost, and for consumables both receive the same costCount.
 */
namespace Jalrinor.Stores {
    //  The store behind the items: counts, costs and flags kept by the framework's caller
    public interface IStore {

        int GetOneCostCount(StoreItem storeItem);

        int GetCostRemaining(StoreItem storeItem);

        //  NonconsumableItem
        bool GetBought(NonconsumableItem nonconsumableItem);

        void SetBought(NonconsumableItem nonconsumableItem, bool bought);

        bool GetUsed(NonconsumableItem nonconsumableItem);

        void SetUsed(NonconsumableItem nonconsumableItem, bool used);

        bool CostEnough(NonconsumableItem nonconsumableItem);

        void CostDecrease(NonconsumableItem nonconsumableItem);

        //  ConsumableItem
        int GetCurrentCount(ConsumableItem consumableItem);

        void Increase(ConsumableItem consumableItem, int count);

        void Decrease(ConsumableItem consumableItem, int count);

        bool CostEnough(ConsumableItem consumableItem, int costCount);

        void CostDecrease(ConsumableItem consumableItem, int costCount);

        //  ContinuousItem, ContConsumableItem
        void Register(ContinuousItem continuousItem);

        /// <summary>
        /// Like Register, the overload is chosen by the argument's static type at compile time.
        /// </summary>
        void Unregister(ContinuousItem continuousItem);

        void Register(ContConsumableItem contConsumableItem);

        void Unregister(ContConsumableItem contConsumableItem);
    }
}
