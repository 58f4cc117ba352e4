using Jalrinor;
using Priritro;
public	class	BossBlindageGroup:
AbsSingletonBlindageGroup<BossBlindageGroup>{

}
