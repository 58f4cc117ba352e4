/*
 * Pools copies of one AudioSource GameObject: each pooled item pairs a clone's AudioSource with an
 * in-use flag, Retain marks it taken and Release stops its playback and frees it. WarmUp fills the
 * pool ahead of use, while Stop and Pause act on every pooled clone whether in use or not.
 */
using System;
using UnityEngine;

public class AudioSourceRecycle : AbsRecycle<AudioSourceRecycle.AudioRecycleItem> {
    [Serializable]
    public class AudioRecycleItem : AbsRecycleItem {

        public AudioSource audio;

        public bool isUsing;

        public override void Retain() {
            isUsing = true;
        }

        public override void Release() {
            audio.Stop();
            isUsing = false;
        }

        public override bool IsUsing() {
            return isUsing;
        }
    }

    public override AudioRecycleItem NewRecycleItem(GameObject newGo) {
        return new AudioRecycleItem() {
            audio = newGo.GetComponent<AudioSource>()
        };
    }

    public override void WarmUp() {
        if (this.origGo == null) return;
        // Clones origGo under this object until the pool holds max items; when the pool already
        // holds max or more, nothing is added.
        while (this.recycleItems.Count < this.max) {
            if (this.origGo != null) {
                var newGo = Instantiate(this.origGo) as GameObject;
                newGo.transform.parent = transform;
                var recycleItem = NewRecycleItem(newGo);
                this.recycleItems.Add(recycleItem);
            }
        }
    }

    public virtual void Stop() {
        for (int i = 0; i < recycleItems.Count; i++) {
            this.recycleItems[i].audio.Stop();
        }
    }

    public virtual void Pause() {
        for (int i = 0; i < recycleItems.Count; i++) {
            this.recycleItems[i].audio.Pause();
        }
    }
}
