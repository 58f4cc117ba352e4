/*
 * Posts store notifications through EventManager; Post sets only the event type, leaving value and
 * pid null.
 */
using Jalrinor.Events;


namespace Jalrinor.Stores {
    public class StoreEvent : IEvent {

        public string value;

        public string pid; // Product Identifier

        public StoreEventType storeEventType;

        public static void Post(StoreEventType storeEventType) {
            StoreEvent se = new StoreEvent();
            se.storeEventType = storeEventType;
            EventManager.Instance.Post(se);
        }
    }
}
