/*
 * Singleton cover group type with no added members, reached through Instance.
 */
using UnityEngine;
using Jalrinor;
public	class	TeammateBlindageGroup:
AbsSingletonBlindageGroup<TeammateBlindageGroup>{

}
