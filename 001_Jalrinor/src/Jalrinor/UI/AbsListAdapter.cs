using System.Collections.Generic;
using UnityEngine;

namespace Jalrinor.UI
{
    /// <summary>
    /// Shows a list of items, one view per item: a view is a copy of the template, made beside it
    /// when the items outgrow the views and hidden again when they shrink, so that it can be reused.
    /// </summary>
    public abstract class AbsListAdapter<T> : MonoBehaviour
    {
        public GameObject template;

        public List<T> Items;

        public List<GameObject> views = new List<GameObject>();

        public List<GameObject> Views
        {
            get { return this.views; }
        }

        public int GetItemCount()
        {
            return this.Items == null ? 0 : this.Items.Count;
        }

        public T GetItem(int index)
        {
            return index < GetItemCount() ? this.Items[index] : default(T);
        }

        public int GetViewCount()
        {
            return this.views.Count;
        }

        /// <summary> The view at that index, shown; the views up to it are made first when missing. </summary>
        public GameObject GetOrNewView(int index)
        {
            while (this.views.Count <= index)
            {
                GameObject view = (GameObject)Instantiate(this.template);
                view.name = this.template.name;
                view.transform.parent = this.template.transform.parent;
                view.transform.localPosition = this.template.transform.localPosition;
                view.transform.localRotation = this.template.transform.localRotation;
                view.transform.localScale = this.template.transform.localScale;
                this.views.Add(view);
            }
            GameObject current = this.views[index];
            current.SetActiveRecursively(true);
            return current;
        }

        /// <summary> Hides the view at that index; it stays in the list to be shown again. </summary>
        public void RemoveView(int index)
        {
            this.views[index].SetActiveRecursively(false);
        }

        public virtual void Reset()
        {
            for (int i = 0; i < GetItemCount(); i++)
            {
                ResetView(i, GetOrNewView(i));
            }
            for (int i = GetItemCount(); i < GetViewCount(); i++)
            {
                RemoveView(i);
            }
        }

        public abstract void ResetView(int index, GameObject view);

        public T1 GetViewComponent<T1>(GameObject view, string name) where T1 : Component
        {
            return GetChild<T1>(view, name);
        }

        /// <summary> The component on the child at that path ("a/b") under the object. </summary>
        public T1 GetChild<T1>(GameObject go, string path) where T1 : Component
        {
            return go.transform.Find(path).GetComponent<T1>();
        }
    }
}
