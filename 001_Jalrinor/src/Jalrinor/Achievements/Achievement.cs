/*
 * Defines the base for achievement data objects, the attribute that links a property to event
 * types, and the handler that reacts to property sets. AbsAchievement is a ContextBoundObject
 * tagged with AopClass, which names AchievementHandler and PrefMessageHandler as its message
 * handlers. After a setter call, AchievementHandler reads the property's AchievementAttribute. It
 * creates each listed event type once, caches it, and passes the new value to that event's Check.
 */
using System;
using Jalrinor.Aop;
using Jalrinor.Cs;
using System.Collections.Generic;

namespace Jalrinor.Achievements
{
	[AopClass(MessageHandlerTypes = new Type[] {typeof(AchievementHandler), typeof(PrefMessageHandler)})]
	public abstract class AbsAchievement : ContextBoundObject
	{
		protected AbsAchievement() {
		}
		
	}

	[System.AttributeUsage(System.AttributeTargets.Property)]
	public class AchievementAttribute : System.Attribute {

		public Type[] achievementEventTypes;

		public AchievementAttribute ()
		{
		}
	}

	public class AchievementHandler : IMessageHandler {

		/// <summary>
		/// Cache per handler instance, keyed by event type, so event objects are reused across
		/// sets.
		/// </summary>
		public Dictionary<Type, AbsAchievementEvent> achieveEventCache = new Dictionary<Type, AbsAchievementEvent>();

		#region IMessageHandler implementation

		public void SyncPostprocess (System.Runtime.Remoting.Messaging.IMessage message, ref System.Runtime.Remoting.Messaging.IMessage returnMessage)
		{
			try {
				// Only setter calls are handled. Errors are logged here rather than reaching the
				// caller of the setter.
				if (message is System.Runtime.Remoting.Messaging.IMethodCallMessage && AopAttributeHelper.IsSetMethod(message)) {
					OnSet(message);
				}
			}
			catch (Exception e) {
				Dev.Log.E(e);
			}
		}

		private void OnSet(System.Runtime.Remoting.Messaging.IMessage message) {
			System.Runtime.Remoting.Messaging.IMethodCallMessage methodMessage = message as System.Runtime.Remoting.Messaging.IMethodCallMessage;
			System.Reflection.PropertyInfo propertyInfo = AopAttributeHelper.GetPropertyInfo(methodMessage);
			if (propertyInfo != null) {
				AchievementAttribute attr = ClassHelper.GetAttribute<AchievementAttribute>(propertyInfo);
				if (attr != null) {
					for (int i = 0; i < attr.achievementEventTypes.Length; i++) {
						try {
							Type type = attr.achievementEventTypes[i];
							AbsAchievementEvent eve = null;
							if (!achieveEventCache.TryGetValue(type, out eve)) {
								// Each listed type needs a public parameterless constructor and
								// must derive from AbsAchievementEvent.
								eve = Activator.CreateInstance(type) as AbsAchievementEvent;
								achieveEventCache.Add(type, eve);
							}
							
							// Args[0] is the value passed to the setter.
							eve.Check(methodMessage.Args[0]);
						}
						catch (Exception e) {
							Dev.Log.E(e);
						}
					}
				}
			}
		}

		#endregion

		#region IMessageHandler implementation

		public void SyncPreprocess (System.Runtime.Remoting.Messaging.IMessage message)
		{
		}

		#endregion

		#region IMessageHandler implementation

		public void AyncPreprocess (System.Runtime.Remoting.Messaging.IMessage message)
		{
		}

		public void AyncPostprocess (System.Runtime.Remoting.Messaging.IMessage message, ref System.Runtime.Remoting.Messaging.IMessageCtrl messageCtrl)
		{
		}

		#endregion
	}
}
