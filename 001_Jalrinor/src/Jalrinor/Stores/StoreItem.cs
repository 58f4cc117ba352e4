/*
 * Models items sold in a store without holding their state: bought and used flags, counts and
 * costs are all read and changed through the IStore passed to each call. Buy and Use check a
 * condition through the store, change its state, run the OnBuy or OnUse hook and report a status
 * to the optional listener; an exception anywhere in that path is logged and reported as Fail.
 * Nonconsumable items are bought and used at most once, consumable ones in counts; immediate
 * variants use what was bought straight away, and continuous variants register with the store and
 * start listening when used.
 */
using System;
using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.Events;


namespace Jalrinor.Stores {
    public abstract class StoreItem : IBuy, IUse {

        public abstract void Buy(StoreListener storeListener, IStore storeHandler);

        public abstract void Use(StoreListener storeListener, IStore storeHandler);

        public abstract void OnBuy(IStore storeHandler);

        public abstract void OnUse(IStore storeHandler);

        public abstract bool CostEnough(IStore storeHandler);

        public abstract void CostDecrease(IStore storeHandler);

        /// <summary>
        /// Both cost queries ask the store, passing this item, so prices live in the store rather
        /// than the item.
        /// </summary>
        public virtual int GetOneCostCount(IStore storeHandler) {
            return storeHandler.GetOneCostCount(this);
        }

        public virtual int GetCostRemaining(IStore storeHandler) {
            return storeHandler.GetCostRemaining(this);
        }

        //  IBuy
        public virtual void Buy(IStore storeHandler) {
            // A null listener means the result is not reported to anyone.
            Buy(null, storeHandler);
        }

        //  IUse
        public virtual void Use(IStore storeHandler) {
            Use(null, storeHandler);
        }
    }

    public abstract class NonconsumableItem : StoreItem, INonconsumable {

        public virtual bool GetBought(IStore storeHandler) {
            return storeHandler.GetBought(this);
        }

        public virtual void SetBought(bool bought, IStore storeHandler) {
            storeHandler.SetBought(this, bought);
        }

        public virtual bool GetUsed(IStore storeHandler) {
            return storeHandler.GetUsed(this);
        }

        public virtual void SetUsed(bool used, IStore storeHandler) {
            storeHandler.SetUsed(this, used);
        }

        //  StoreItem
        public override bool CostEnough(IStore storeHandler) {
            return storeHandler.CostEnough(this);
        }

        public override void CostDecrease(IStore storeHandler) {
            storeHandler.CostDecrease(this);
        }

        //  IBuy
        public override void Buy(StoreListener storeListener, IStore storeHandler) {
            Dev.Log.D("Buy");
            try {
                // Checks run in order: already bought gives Fail_Bought, too little to pay gives
                // Fail_NotEnough, and nothing is charged in those cases.
                if (!GetBought(storeHandler)) {
                    Dev.Log.D("NotBought");
                    if (CostEnough(storeHandler)) {
                        // The bought flag is set before payment and the hook, so if CostDecrease
                        // or OnBuy throws, the item stays marked bought while the listener
                        // receives Fail.
                        SetBought(true, storeHandler);
                        CostDecrease(storeHandler);
                        OnBuy(storeHandler);
                        if (storeListener != null) {
                            storeListener.OnBuy(BuyStatus.Success);
                        }
                    } else {
                        if (storeListener != null) {
                            storeListener.OnBuy(BuyStatus.Fail_NotEnough);
                        }
                    }
                } else {
                    Dev.Log.D("Bought");
                    if (storeListener != null) {
                        storeListener.OnBuy(BuyStatus.Fail_Bought);
                    }
                }
            } catch (Exception e) {
                if (storeListener != null) {
                    storeListener.OnBuy(BuyStatus.Fail);
                }
                Dev.Log.E(e);
            }
        }

        //  IUse
        public override void Use(StoreListener storeListener, IStore storeHandler) {
            try {
                // Use succeeds once per item; after the used flag is set, later calls give
                // Fail_Used.
                if (!GetUsed(storeHandler)) {
                    SetUsed(true, storeHandler);
                    OnUse(storeHandler);
                    if (storeListener != null) {
                        storeListener.OnUse(UseStatus.Success);
                    }
                } else {
                    if (storeListener != null) {
                        storeListener.OnUse(UseStatus.Fail_Used);
                    }
                }
            } catch (Exception e) {
                if (storeListener != null) {
                    storeListener.OnUse(UseStatus.Fail);
                }
                Dev.Log.E(e);
            }
        }
    }

    public abstract class ConsumableItem : StoreItem, IConsumable {

        public virtual int GetCurrentCount(IStore storeHandler) {
            return storeHandler.GetCurrentCount(this);
        }

        public virtual void Increase(int count, IStore storeHandler) {
            storeHandler.Increase(this, count);
        }

        public virtual void Decrease(int count, IStore storeHandler) {
            storeHandler.Decrease(this, count);
        }

        /// <summary>
        /// These overloads take an explicit total, which Buy computes for several units.
        /// </summary>
        public virtual bool CostEnough(int costCount, IStore storeHandler) {
            return storeHandler.CostEnough(this, costCount);
        }

        public virtual void CostDecrease(int costCount, IStore storeHandler) {
            storeHandler.CostDecrease(this, costCount);
        }

        public abstract void OnBuy(int count, IStore storeHandler);

        public abstract void OnUse(int count, IStore storeHandler);

        //  StoreItem
        public override bool CostEnough(IStore storeHandler) {
            // The forms without a count mean one unit, priced by the store's single-unit cost.
            return CostEnough(GetOneCostCount(storeHandler), storeHandler);
        }

        public override void CostDecrease(IStore storeHandler) {
            CostDecrease(GetOneCostCount(storeHandler), storeHandler);
        }

        public override void OnUse(IStore storeHandler) {
            OnUse(1, storeHandler);
        }

        public override void OnBuy(IStore storeHandler) {
            OnBuy(1, storeHandler);
        }

        //  IBuy
        public override void Buy(IStore storeHandler) {
            Buy(1, null, storeHandler);
        }

        public void Buy(int count, IStore storeHandler) {
            Buy(count, null, storeHandler);
        }

        public override void Buy(StoreListener storeListener, IStore storeHandler) {
            Buy(1, storeListener, storeHandler);
        }

        public void Buy(int count, StoreListener storeListener, IStore storeHandler) {
            try {
                // Total price scales with count: buying 3 at a unit cost of 50 checks and charges
                // 150.
                int totalCostCount = count * GetOneCostCount(storeHandler);
                if (CostEnough(totalCostCount, storeHandler)) {
                    // Units are added before payment; if CostDecrease throws, the units stay added
                    // and the listener receives Fail.
                    Increase(count, storeHandler);
                    CostDecrease(totalCostCount, storeHandler);
                    OnBuy(count, storeHandler);
                    if (storeListener != null) {
                        storeListener.OnBuy(BuyStatus.Success);
                    }
                } else {
                    if (storeListener != null) {
                        storeListener.OnBuy(BuyStatus.Fail_NotEnough);
                    }
                }
            } catch (Exception e) {
                if (storeListener != null) {
                    storeListener.OnBuy(BuyStatus.Fail);
                }
                Dev.Log.E(e);
            }
        }

        //  IUse
        public override void Use(IStore storeHandler) {
            Use(1, null, storeHandler);
        }

        public void Use(int count, IStore storeHandler) {
            Use(count, null, storeHandler);
        }

        public override void Use(StoreListener storeListener, IStore storeHandler) {
            Use(1, storeListener, storeHandler);
        }

        public void Use(int count, StoreListener storeListener, IStore storeHandler) {
            try {
                // With 2 held and count 3, the listener gets Fail_NotEnough and nothing is
                // decreased or used.
                if (GetCurrentCount(storeHandler) >= count) {
                    Decrease(count, storeHandler);
                    OnUse(count, storeHandler);
                    if (storeListener != null) {
                        storeListener.OnUse(UseStatus.Success);
                    }
                } else {
                    if (storeListener != null) {
                        storeListener.OnUse(UseStatus.Fail_NotEnough);
                    }
                }
            } catch (Exception e) {
                if (storeListener != null) {
                    storeListener.OnUse(UseStatus.Fail);
                }
                Dev.Log.E(e);
            }
        }

    }

    public abstract class ImmediateItem : NonconsumableItem, IImmediate {
        public override void OnBuy(IStore storeHandler) {
            // Uses the item as soon as it is bought; the use status is not sent to the buy
            // listener, and errors in the use are caught inside Use, so Buy still reports Success.
            Use(storeHandler);
        }
    }

    public abstract class ContinuousItem : NonconsumableItem, IContinuous {
        public abstract void StartListening(IStore storeHandler);
        public abstract void StopListening(IStore storeHandler);
        public abstract void OnHappen(IStore storeHandler);

        public override void OnBuy(IStore storeHandler) {
            Dev.Log.D("OnBuy");
            this.Use(storeHandler);
        }

        /// <summary>
        /// Using registers the item with the store and starts listening; Register calls the same
        /// store method.
        /// </summary>
        public override void OnUse(IStore storeHandler) {
            storeHandler.Register(this);
            StartListening(storeHandler);
        }

        public virtual void Register(IStore storeHandler) {
            storeHandler.Register(this);
        }

        public virtual void Unregister(IStore storeHandler) {
            storeHandler.Unregister(this);
        }
    }

    public abstract class ImmeConsumableItem : ConsumableItem, IImmediate {
        /// <summary>
        /// Bought units are consumed at once: buying 3 adds 3, then uses 3, with OnUse receiving 3.
        /// </summary>
        public override void OnBuy(int count, IStore storeHandler) {
            Dev.Log.D("OnBuy");
            this.Use(count, storeHandler);
        }
    }

    public abstract class ContConsumableItem : ConsumableItem, IContinuous {
        public abstract void StartListening(IStore storeHandler);
        public abstract void StopListening(IStore storeHandler);
        public abstract void OnHappen(IStore storeHandler);

        /// <summary>
        /// The count is ignored; each use registers with the store and starts listening again.
        /// </summary>
        public override void OnUse(int count, IStore storeHandler) {
            storeHandler.Register(this);
            StartListening(storeHandler);
        }

        public virtual void Register(IStore storeHandler) {
            storeHandler.Register(this);
        }

        public virtual void Unregister(IStore storeHandler) {
            storeHandler.Unregister(this);
        }
    }

}
