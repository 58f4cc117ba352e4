/*
 * Holds one area's cover points (AbsBlindage) and answers nearest-cover queries against them. On
 * Awake the group registers itself with BlindageManager. When no list was assigned, it fills the
 * list from AbsBlindage components found with GetComponentsInChildren. Both searches measure from
 * the given object's position to each entry's shirkerPosition.
 */
using System.Collections.Generic;
using UnityEngine;
using Jalrinor;
using Jalrinor.GameObjects;
using Jalrinor.Cs;
using Jalrinor.Components;
using Jalrinor.Shooter.Messages;

public	class	AbsBlindageGroup:
AbsItem{
	public	string name;
	public	List<AbsBlindage>	blindages;

	public	override	void	Awake(){
		base.Awake();
		SingletonScript<BlindageManager>.Instance.Register(this);
		if(null == blindages||blindages.Count==0){
			blindages=new List<AbsBlindage>(GetComponentsInChildren<AbsBlindage>());
		}
	}

	public	AbsBlindage	FindNearestBlindage(GameObject go){
		var	minDistance=float.MaxValue;
		AbsBlindage	minBlindage=null;
		if(blindages!=null){
			for(var i=0;i<blindages.Count;i++){
				var	distance=Vector3.Distance(go.transform.position,blindages[i].shirkerPosition.position);
				// Strict less-than keeps the first of equally distant entries, and with no entries
				// the result stays null.
				if(distance<minDistance){
					minDistance=distance;
					minBlindage=blindages[i];
				}
			}
		}
		return	minBlindage;
	}

	public	AbsBlindage	FindNearestAvailableBlindage(GameObject go){
		var	minDistance=float.MaxValue;
		AbsBlindage	minBlindage=null;
		if(blindages!=null){
			for(var i=0;i<blindages.Count;i++){
				if(blindages[i].IsAvailable){
					var	distance=Vector3.Distance(go.transform.position,blindages[i].shirkerPosition.position);
					if(distance<minDistance){
						minDistance=distance;
						minBlindage=blindages[i];
					}
				}
			}
		}
		return	minBlindage;
	}

	public override T Handle<T>(IMessageHandler source,MessageType messageType,params object[] messages){
		return default(T);
	}
}
