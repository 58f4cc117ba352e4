/*
 * Singleton cover group type with no members of its own, reached through Instance.
 */
using Jalrinor;
public	class	BossBlindageGroup:
AbsSingletonBlindageGroup<BossBlindageGroup>{

}
