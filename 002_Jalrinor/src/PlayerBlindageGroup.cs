/*
 * Singleton cover group that also holds a playerStart transform.
 */
using UnityEngine;
using Jalrinor;
public	class	PlayerBlindageGroup:
AbsSingletonBlindageGroup<PlayerBlindageGroup>{
	public	Transform	playerStart;
}
