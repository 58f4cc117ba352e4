/*
 * Singleton that shows toast messages one at a time. It subscribes to UIToastEvent on Start and
 * keeps incoming toasts in a list. Each Update starts a Process coroutine for the head of the list
 * if it is not the toast on screen; Process shows it, waits showTime seconds, hides it and removes
 * it. Subclasses do the display in OnShow and OnHide.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Jalrinor.UI
{
    public abstract class UIToaster : Jalrinor.Cs.SingletonScript<UIToaster>
    {
        /// <summary>
        /// Seconds each toast stays up.
        /// </summary>
        public float showTime = 2;

        private List<UIToastEvent> uiToastEvents = new List<UIToastEvent>();

        /// <summary>
        /// The toast on screen; Update compares the head against it so one toast is not started
        /// twice.
        /// </summary>
        private UIToastEvent uiToastEvent = null;

        public virtual void Start()
        {
            Jalrinor.Events.EventManager.Instance.Register<UIToastEvent>(this.OnToastEvent);
        }

        public virtual void OnDestroy()
        {
            Jalrinor.Events.EventManager.Instance.Unregister<UIToastEvent>(this.OnToastEvent);
        }


        public abstract void OnShow(UIToastEvent uiToastEvent);

        public abstract void OnHide(UIToastEvent uiToastEvent);

        public virtual void Update()
        {
            // Show sets uiToastEvent before the coroutine's first yield, so from the next frame
            // the head matches and Update waits until Hide removes it.
            if (this.uiToastEvents.Count > 0 && this.uiToastEvents[0] != this.uiToastEvent)
            {
                UIToastEvent uiToastEvent = this.uiToastEvents[0];
                StartCoroutine(this.Process(uiToastEvent));
            }
        }

        public virtual void Show(UIToastEvent uiToastEvent)
        {
            try
            {
                // Assigned before OnShow, so the toast counts as shown even if OnShow throws.
                this.uiToastEvent = uiToastEvent;
                this.OnShow(uiToastEvent);
            }
            catch (System.Exception e)
            {
                Dev.Log.D(e);
            }
        }

        public virtual void Hide(UIToastEvent uiToastEvent)
        {
            try
            {
                this.OnHide(uiToastEvent);

                lock (this.uiToastEvents)
                {
                    if (this.uiToastEvent == uiToastEvent)
                    {
                        this.uiToastEvent = null;
                    }
                }

                // Removal is by reference; an event no longer in the list is left as is.
                this.uiToastEvents.Remove(uiToastEvent);
            }
            catch (System.Exception e)
            {
                Dev.Log.D(e);
            }
        }

        public virtual IEnumerator Process(UIToastEvent uiToastEvent)
        {
            this.Show(uiToastEvent);

            yield return new WaitForSeconds(this.showTime);

            this.Hide(uiToastEvent);
        }

        public void OnToastEvent(UIToastEvent ute)
        {
            lock (this.uiToastEvents)
            {
                switch (ute.toastType)
                {
                    // Now hides the toast on screen and puts the new one first, so it starts next
                    // Update. The displaced toast's own coroutine still ends later and calls Hide
                    // on it again, which then finds it neither current nor listed.
                    case UIToastType.Now:
                        this.Hide(this.uiToastEvent);
                        this.uiToastEvents.Insert(0, ute);
                        break;
                    case UIToastType.Queue:
                        this.uiToastEvents.Add(ute);
                        break;
                }
            }
        }


        public class UIToastEvent : Jalrinor.Events.IEvent
        {
            public string icon;
            public string content;
            /// <summary>
            /// Toasts wait their turn unless marked Now.
            /// </summary>
            public UIToastType toastType = UIToastType.Queue;
        }

        public enum UIToastType
        {
            Now,
            Queue
        }
    }
}
