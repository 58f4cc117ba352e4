/*
 * Message handler that only logs. Each hook writes its own name. After a synchronous call it also
 * logs the method name, the argument count, each argument on its own line and, when present, the
 * Test value of the method's AopMethodAttribute.
 */
using UnityEngine;
using Jalrinor.Aop;
using System.Runtime.Remoting.Messaging;
using System.Text;

public class TestMessageHandler : IMessageHandler {
	public TestMessageHandler() {
		Dev.Log.D("new TestMessageHandler");
	}
	#region IMessageHandler implementation
	public void SyncPreprocess (IMessage message)
	{
		Dev.Log.D ("SyncPreprocess");
	}
	public void SyncPostprocess (IMessage message, ref IMessage returnMessage)
	{
		Dev.Log.D ("SyncPostprocess");
		if (message is IMethodCallMessage) {
			IMethodCallMessage methodMessage = message as IMethodCallMessage;
			StringBuilder builder = new StringBuilder();
			
			
			// For example, setting testInt to 5 logs "Method:set_testInt, params:1" and then
			// "param[0]:5".
			builder.AppendFormat("Method:{0}, params:{1}", methodMessage.MethodName, methodMessage.ArgCount);
			builder.AppendLine();
			
			for (int i = 0; i < methodMessage.ArgCount; i++)
			{
				builder.AppendFormat("param[{0}]:{1}", i,  methodMessage.Args[i]);
				builder.AppendLine();
			}
			Dev.Log.D(builder.ToString());
			AopMethodAttribute attr = AopAttributeHelper.GetMethodAttr(methodMessage);
			if (attr != null) {
				Dev.Log.D(attr.Test);
			}
		}
	}
	public void AyncPreprocess (IMessage message)
	{
		Dev.Log.D ("AyncPreprocess");
	}
	public void AyncPostprocess (IMessage message, ref IMessageCtrl messageCtrl)
	{
		Dev.Log.D ("AyncPostprocess");
	}
	#endregion
}
