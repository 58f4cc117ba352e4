/*
 * Binds the generic sound manager base to this type without adding any members.
 */
using Jalrinor.Cs;
using Jalrinor.Sounds;
using UnityEngine;

public class SoundManager : AbsSoundManager<SoundManager>
{
}
