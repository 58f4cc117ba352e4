/*
 * Logs each ordered lifecycle hook with the GameObject's name, so the log shows the sequence in
 * which the manager calls registered items.
 */
using Dev;
using UnityEngine;

public class TestOrder : AbsOrderMonoBehaviour 
{
	public override void OrderAwake()
	{
		Log.D(gameObject.name+
			":TestOrder OrderAwake");
	}

	public override void OrderStart()
	{
		Log.D(gameObject.name + "TestOrder OrderStart");
	}

	public override void OrderUpdate()
	{
		Log.D(gameObject.name + "TestOrder OrderUpdate");
	}

	public override void OrderLateUpdate()
	{
		Log.D(gameObject.name + "TestOrder OrderLateUpdate");
	}

	public override void OrderOnDestroy()
	{
		Log.D(gameObject.name + "TestOrder OrderOnDestroy");
	}
}
