/*
 * Keeps scene-wide registries of cover groups and single cover points. It answers name lookups,
 * nearest-cover queries and random picks across every registered point. Groups add themselves in
 * their Awake. Register ignores duplicates and Unregister ignores absent entries. The nearest
 * searches match AbsBlindageGroup's, measuring distance to each shirkerPosition.
 */
using System.Collections.Generic;
using UnityEngine;
using Jalrinor;
using Jalrinor.Cs;
public	class	BlindageManager:
SingletonScript<BlindageManager>{
	public	List<AbsBlindageGroup>	blindageGroups=new List<AbsBlindageGroup>();
	public	List<AbsBlindage>	blindages=new List<AbsBlindage>();
	public	void	Register(AbsBlindageGroup blindageGroup){
		if(!blindageGroups.Contains(blindageGroup)){
			blindageGroups.Add(blindageGroup);
		}
	}

	public	void	Unregister(AbsBlindageGroup blindageGroup){
		if(blindageGroups.Contains(blindageGroup)){
			blindageGroups.Remove(blindageGroup);
		}
	}

	public	void	Register(AbsBlindage blindage){
		if(!blindages.Contains(blindage)){
			blindages.Add(blindage);
		}
	}

	public	void	Unregister(AbsBlindage blindage){
		if(blindages.Contains(blindage)){
			blindages.Remove(blindage);
		}
	}

	public	AbsBlindageGroup	FindBlindageGroup(string name){
		// Returns the first group whose name field equals the argument, or null when none does.
		return blindageGroups.Find(blindageGroup=>{return blindageGroup.name.Equals(name);});
	}

	public	AbsBlindage	FindNearestBlindage(GameObject go){
		var	minDistance=float.MaxValue;
		AbsBlindage	minBlindage=null;
		if(blindages!=null){
			for(var i=0;i<blindages.Count;i++){
				var	distance=Vector3.Distance(go.transform.position,blindages[i].shirkerPosition.position);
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

	public	AbsBlindage	RandomAvailbleBlindage(GameObject go){
		AbsBlindage	minBlindage=null;
		// The Exists check guarantees an available entry, so the loop of uniform random picks
		// ends. Range(0, Count-0.01) truncates to 0..Count-1; with two entries, 0 to 1.99 gives 0
		// or 1.
		if(blindages!=null&&blindages.Exists(blindage=>blindage.IsAvailable)){
			while(null==minBlindage){
				minBlindage=blindages[(int)Random.Range(0,blindages.Count-0.01f)];
				minBlindage=minBlindage.IsAvailable?minBlindage:null;
			}
		}
		return	minBlindage;
	}

	public	AbsBlindage	RandomAvailbleBlindage(){
		AbsBlindage	minBlindage=null;
		// Same retry pick as the overload above.
		if(blindages!=null&&blindages.Exists(blindage=>blindage.IsAvailable)){
			while(null==minBlindage){
				minBlindage=blindages[(int)Random.Range(0,blindages.Count-0.01f)];
				minBlindage=minBlindage.IsAvailable?minBlindage:null;
			}
		}
		return	minBlindage;
	}
}
