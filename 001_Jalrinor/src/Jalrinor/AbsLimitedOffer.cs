/*
 * Singleton MonoBehaviour base for a timed offer. Start subscribes to BgTimer item events. Three
 * seconds later it may create a two-day once-timer under the "LimitedOffer" session and show the
 * popup, then it shows or hides the offer depending on whether that timer item exists. A timer
 * event for that session hides the offer, and OnDestroy unsubscribes.
 */
using System;
using System.Collections;
using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.Events;

namespace Jalrinor
{
	namespace Achievements
	{
		public abstract class AbsLimitedOffer : Cs.SingletonScript<AbsLimitedOffer>
		{
			public const string SESSION = "LimitedOffer";
			
			public virtual void Start() {
				Events.EventManager.Instance.Register<BgTimer.BgTimerItem>(OnTimerEvent);
				StartCoroutine(Check());
			}
		
			void OnDestroy() {
				Events.EventManager.Instance.Unregister<BgTimer.BgTimerItem>(OnTimerEvent);
			}
			
			public virtual IEnumerator Check() {
				yield return new WaitForSeconds(3);
				if (NeedNewLimitedOffer()) {
					NewLimitedOffer();
					ShowPopup();
				}
				
				if (NeedShow()) {
					Show();
				}
				else {
					Hide();
				}
			}
			
			/// <summary>
			/// An existing timer item blocks a new offer; otherwise the random roll decides.
			/// </summary>
			public virtual bool NeedNewLimitedOffer() {
				bool need = false;
				if (NeedShow()) {
					need = false;
				}
				else if (RandomTrue()) {
					need = true;
				}
				return need;
			}
			
			public virtual bool RandomTrue() {
				// Gives roughly a 3% chance on each Check.
				return UnityEngine.Random.value <= 0.03;
			}
			
			public virtual void NewLimitedOffer() {
				BgTimer.BgTimerItem timeItem = new BgTimer.BgTimerItem();
				timeItem.session = SESSION;
				timeItem.timerType = BgTimer.TimerType.Once;
				TimeSpan time = new TimeSpan(2, 0, 0, 0);
				timeItem.time = DateTime.UtcNow.Add(time);
				BgTimer.Instance.Add(timeItem);
			}
			
			public abstract void Show();
			public abstract void Hide();
			
			public virtual bool NeedShow() {
				return !(BgTimer.Instance.GetItem(SESSION) == null);
			}
			
			public abstract void ShowPopup();
			public abstract void HidePopup();
			
			public virtual void OnTimerEvent(BgTimer.BgTimerItem item) {
				switch (item.session) {
				case SESSION:
					Hide();
					break;
				}
			}
		}
	}
}
