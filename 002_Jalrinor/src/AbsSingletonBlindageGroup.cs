/*
 * Gives each cover-group subclass one shared instance plus random cover picks. The first group to
 * run Awake becomes Instance. If none has, Instance finds or creates a GameObject named underscore
 * plus the type name and takes T from it.
 */
using UnityEngine;

using Jalrinor;
using Jalrinor.Components;
using Jalrinor.GameObjects;
using Jalrinor.Cs;

public	class	AbsSingletonBlindageGroup<T>:
AbsBlindageGroup where T:AbsSingletonBlindageGroup<T>{
	public	AbsBlindage	defaultBlindage;
	static	T	sInstance;
	public	static	T	Instance{
		get{
			if(null==sInstance){
				var	go=GameObjectHelper.FindOrNew("_"+typeof(T).Name);
				var	o=go.Get<T>();
				sInstance=o;
				return	o;
			}
			return	sInstance;
		}
	}

	public	override	void	Awake(){
		if(null==sInstance||sInstance==this){
			sInstance=this as T;
		}else{
			Destroy(this);
		}
		base.Awake();
	}

	public virtual	AbsBlindage	RandomAvailableBlindage(){
		AbsBlindage	b=null;
		// With no available entry the retry loop could never end, so null is returned first.
		if(null==blindages||!blindages.Exists(blindage=>null!=blindage&&blindage.IsAvailable)){
			return	null;
		}
		while(null==b||!b.IsAvailable){
			b=RandomBlindage();
		}
		return	b;
	}

	public	virtual	AbsBlindage	RandomBlindage(){
		// The bound sits just under Count: with 3 entries Range gives 0 to 2.99, which truncates
		// to 0, 1 or 2.
		return null==blindages||blindages.Count==0?null:blindages[(int)UnityEngine.Random.Range(0,blindages.Count-0.01f)];
	}
}
