using UnityEngine;
using Jalrinor;
using Priritro;
public	class	PlayerBlindageGroup:
AbsSingletonBlindageGroup<PlayerBlindageGroup>{
	public	Transform	playerStart;
}
