/*
 * Cover group with no behaviour beyond AbsBlindageGroup's.
 */
using UnityEngine;

using Jalrinor;
using Jalrinor.Components;
using Jalrinor.GameObjects;
using Jalrinor.Cs;

using Jalrinor.Shooter.Messages;
using System.Xml.Serialization;

public	class	BaseBlindageGroup:
AbsBlindageGroup{
	
}
