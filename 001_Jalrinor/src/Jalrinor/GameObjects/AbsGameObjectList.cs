using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Jalrinor.GameObjects
{
    /// <summary>
    /// A row of objects, one loaded per item, before a camera: the current one stands at positionOffset
    /// from the camera, turned by eulerOffset, the others gameObjectGap apart on either side.
    /// </summary>
    public abstract class AbsGameObjectList<T> : MonoBehaviour
    {
        public List<T> items;

        public GameObject[] gameObjects;

        public int currentIndex;

        public GameObject goCamera;

        public Vector3 positionOffset;

        public Vector3 eulerOffset;

        public Vector3 gameObjectGap;

        public abstract GameObject Load(T t);

        /// <summary> The index kept within the row. </summary>
        public virtual int CalcIndex(int index)
        {
            return Math.Max(0, Math.Min(this.gameObjects.Length - 1, index));
        }

        public virtual void Goto(int index)
        {
            this.currentIndex = CalcIndex(index);

            Transform cameraTrans = this.goCamera.transform;
            for (int i = 0; i < this.gameObjects.Length; i++)
            {
                Transform trans = this.gameObjects[i].transform;
                trans.position = cameraTrans.position + cameraTrans.rotation * (this.positionOffset + (i - this.currentIndex) * this.gameObjectGap);
                trans.eulerAngles = cameraTrans.eulerAngles + this.eulerOffset;
            }
        }

        public virtual void ScrollTo(int index)
        {
            StartCoroutine(ScrollToC(index));
        }

        public virtual IEnumerator ScrollToC(int index)
        {
            Goto(index);
            yield return null;
        }
    }
}
