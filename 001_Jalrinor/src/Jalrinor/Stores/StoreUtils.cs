/*
 * Holds the store's database file name as a shared constant.
 */
using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.Events;


namespace Jalrinor.Stores {
    public class StoreUtils {
        public const string DB_NAME = "doodle_store.db";
    }
}
