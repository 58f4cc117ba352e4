using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A pool of copies of origGo, made under this object: Retain hands out a free copy,
/// making a new one while there are fewer than max, else null; the copy's Release gives it back.
/// </summary>
public abstract class AbsRecycle<T> : MonoBehaviour
    where T : AbsRecycleItem
{
    public GameObject origGo;

    public int max = 10;

    public List<T> recycleItems = new List<T>();

    public abstract T NewRecycleItem(GameObject newGo);

    /// <summary> Makes all max copies now, so that none is made while playing. </summary>
    public virtual void WarmUp()
    {
        while (this.recycleItems.Count < this.max)
        {
            this.recycleItems.Add(NewRecycleItem());
        }
    }

    public virtual T Retain()
    {
        for (int i = 0; i < this.recycleItems.Count; i++)
        {
            T recycleItem = this.recycleItems[i];
            if (!recycleItem.IsUsing())
            {
                recycleItem.Retain();
                return recycleItem;
            }
        }

        if (this.recycleItems.Count < this.max)
        {
            T recycleItem = NewRecycleItem();
            this.recycleItems.Add(recycleItem);
            recycleItem.Retain();
            return recycleItem;
        }
        return null;
    }

    private T NewRecycleItem()
    {
        GameObject newGo = Instantiate(this.origGo) as GameObject;
        newGo.transform.parent = this.transform;
        return NewRecycleItem(newGo);
    }
}
