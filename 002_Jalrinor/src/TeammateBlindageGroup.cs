using UnityEngine;
using Jalrinor;
using Priritro;
public	class	TeammateBlindageGroup:
AbsSingletonBlindageGroup<TeammateBlindageGroup>{

}
