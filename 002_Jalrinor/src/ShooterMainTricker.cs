/*
 * Binds the generic game tricker base to this type without adding any members.
 */
using Jalrinor.Cs;
using Jalrinor.Events;
using Jalrinor.Excel;
using Jalrinor.Shooter.Messages;
using UnityEngine;

public class ShooterMainTricker : AbsGameTricker<ShooterMainTricker>
{
}
