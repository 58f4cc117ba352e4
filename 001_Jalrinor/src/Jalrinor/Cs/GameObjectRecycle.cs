using System;
using UnityEngine;

namespace Jalrinor.Cs
{
    /// <summary>
    /// A pool of inactive copies of a GameObject (enemies, effects): the user of a retained copy
    /// places and shows it; Release hides it again for the next Retain.
    /// </summary>
    public class GameObjectRecycle : AbsRecycle<GameObjectRecycle.GoRecycleItem>
    {
        [Serializable]
        public class GoRecycleItem : AbsRecycleItem
        {
            public GameObject go;

            public bool isUsing;

            public override void Retain()
            {
                this.isUsing = true;
            }

            public override void Release()
            {
                this.go.SetActiveRecursively(false);
                this.isUsing = false;
            }

            public override bool IsUsing()
            {
                return this.isUsing;
            }
        }

        public override GoRecycleItem NewRecycleItem(GameObject newGo)
        {
            newGo.SetActiveRecursively(false);
            return new GoRecycleItem()
            {
                go = newGo
            };
        }
    }
}
