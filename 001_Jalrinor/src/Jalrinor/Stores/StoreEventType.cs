namespace Jalrinor.Stores {
    //  No caller names a value yet
    public enum StoreEventType {
    }
}
