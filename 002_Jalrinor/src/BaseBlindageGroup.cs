using UnityEngine;

using Jalrinor;
using Yx.Components;
using Yx.GameObjects;
using Jalrinor.Cs;

using Yx.FileOperation;
using Jalrinor.Shooter.Messages;
using System.Xml.Serialization;

public	class	BaseBlindageGroup:
AbsBlindageGroup{
	
}
