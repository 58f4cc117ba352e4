/*
 * Drives AbsOrderMonoBehaviour objects from one singleton script, so their Awake, Start, Update,
 * LateUpdate and OnDestroy hooks run in the order of a single list rather than in Unity's script
 * order. Items register into the list, and an item's list index is its order, which the
 * ChangeOrder methods move around.
 */
using Dev;
using System;
using System.Collections.Generic;
using UnityEngine;
using Jalrinor.Cs;

public class OrderMonoBehaviourManager : SingletonScript<OrderMonoBehaviourManager>
{

	#region Variables

	public List<AbsOrderMonoBehaviour> orderMonoBehaviours;

	#endregion


	#region Public Methods

	public void Register(AbsOrderMonoBehaviour orderMonoBehaviour)
	{
		if (!orderMonoBehaviours.Contains(orderMonoBehaviour)) {
			orderMonoBehaviours.Add(orderMonoBehaviour);
		}
	}

	public void Register(AbsOrderMonoBehaviour orderMonoBehaviour, int order)
	{
		if (!orderMonoBehaviours.Contains(orderMonoBehaviour)) {
			// List.Insert throws when order is below 0 or above Count; an order equal to Count
			// appends.
			orderMonoBehaviours.Insert(order, orderMonoBehaviour);
		}
	}

	public void Unregister(AbsOrderMonoBehaviour orderMonoBehaviour)
	{
		orderMonoBehaviours.Remove(orderMonoBehaviour);
	}

	public int GetOrder(AbsOrderMonoBehaviour orderMonoBehaviour)
	{
		return orderMonoBehaviours.IndexOf(orderMonoBehaviour);
	}

	public AbsOrderMonoBehaviour GetItem(int order)
	{
		return order >= 0 && order < orderMonoBehaviours.Count ? orderMonoBehaviours[order] : null;
	}

	public void ChangeOrder(AbsOrderMonoBehaviour orderMonoBehaviour,int order)
	{
		// The new index counts after removal: for [A,B,C], ChangeOrder(A, 2) removes A to give
		// [B,C], then inserts at 2, giving [B,C,A].
		Unregister(orderMonoBehaviour);
		Register(orderMonoBehaviour, order);
	}

	public void ChangeOrder(int from,int to)
	{
		AbsOrderMonoBehaviour orderMonoBehaviour = GetItem(from);
		Unregister(orderMonoBehaviour);
		Register(orderMonoBehaviour, to);
	}

	#endregion

	public override void Awake()
	{
		// base.Awake runs first, so this manager has claimed or lost the singleton slot before any
		// OrderAwake runs.
		base.Awake();
		if (orderMonoBehaviours != null) {
			// Count is read on each pass, so an item added to the end during the loop is also
			// called in this pass; entries equal to null are skipped.
			for (int i = 0; i < orderMonoBehaviours.Count; i++) {
				AbsOrderMonoBehaviour item = orderMonoBehaviours[i];
				if (item != null) {
					item.OrderAwake();
				}
			}
		}
	}

	public void Start()
	{
		if (orderMonoBehaviours != null)
		{
			for (int i = 0; i < orderMonoBehaviours.Count; i++)
			{
				AbsOrderMonoBehaviour item = orderMonoBehaviours[i];
				if (item != null)
				{
					item.OrderStart();
				}
			}
		}
	}

	public void Update()
	{
		if (orderMonoBehaviours != null)
		{
			for (int i = 0; i < orderMonoBehaviours.Count; i++)
			{
				AbsOrderMonoBehaviour item = orderMonoBehaviours[i];
				if (item != null)
				{
					item.OrderUpdate();
				}
			}
		}
	}

	public void LateUpdate()
	{
		if (orderMonoBehaviours != null)
		{
			for (int i = 0; i < orderMonoBehaviours.Count; i++)
			{
				AbsOrderMonoBehaviour item = orderMonoBehaviours[i];
				if (item != null)
				{
					item.OrderLateUpdate();
				}
			}
		}
	}

	public void OnDestroy()
	{
		if (orderMonoBehaviours != null)
		{
			for (int i = 0; i < orderMonoBehaviours.Count; i++)
			{
				AbsOrderMonoBehaviour item = orderMonoBehaviours[i];
				if (item != null)
				{
					item.OrderOnDestroy();
				}
			}
		}
	}

}
