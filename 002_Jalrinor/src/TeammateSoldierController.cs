/*
 * Soldier controller that sets its own stats and UI tag on start, then moves to cover and joins
 * its camp. Start clones a UI info panel tied to the head bone and takes the default teammate
 * blindage. It heads there through the Goto state and registers with its camp commander. An attack
 * picks a random enemy, eases two look-at components toward the aim point, runs the weapon's
 * coroutine, then switches them off. Damage raycasts from the weapon's fire position and reports
 * any hit to the game manager.
 */
using UnityEngine;
using System.Collections;
using Jalrinor.Shooter.Messages;
using Jalrinor.Events;
using Jalrinor.Ai.BehaviorTree;
using System.Collections.Generic;
using Jalrinor.Cs;
using Jalrinor.Shooter.Skills;
using Jalrinor.Tasks;
using Jalrinor.Res;

public class TeammateSoldierController : AbsSoldierController
{
		public TeammateTag teammateTag;
		public DummyLookAt dummyLookAt;
		public LookAt lookAt;

		public override void Start ()
		{
				base.Start ();
				messageTickers.AddTicker (MessageType.Aim, 1.0f);

				// Overwrites whatever characterInfo held: 10 maximum HP, full current HP and
				// attack 1000.
				characterInfo.hp = 10;
				characterInfo.currentHp = 10;
				characterInfo.atk = 1000;

				GameObject templateObj = GameObjectPool.Instance.Find ("enemy_info_02panel");
				GameObject tagObj = GameObject.Instantiate (templateObj) as GameObject;  
				// The clone takes the template's parent so it sits in the same UI hierarchy, with
				// its rotation and scale then reset.
				tagObj.transform.parent = templateObj.transform.parent;
				tagObj.transform.eulerAngles = Vector3.zero;
				tagObj.transform.localScale = Vector3.one;

				teammateTag = new TeammateTag (this, UnityEngine.Camera.mainCamera, transform.Find ("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 Head/UITag"), tagObj, characterInfo);
				teammateTag.Enabled = true;

				dummyLookAt = GetComponent<DummyLookAt> ();
				lookAt = GetComponent<LookAt> ();

				// Get free blindage always
				blindage = AbsSingletonBlindageGroup<TeammateBlindageGroup>.Instance.defaultBlindage; 

				// The blindage is passed as the state message, which ChangeState stores in
				// input.messages for the Goto state.
				ChangeState (CombatantStateType.Goto, blindage);
				Jalrinor.Cs.SingletonScript<GameCommander>.Instance.FindCampCommander (camp).AddCombatant (this);
		}

		public override void Update ()
		{
				base.Update ();
				teammateTag.Update ();
		}

		public override void OnDestroy ()
		{
				teammateTag.OnDestroy ();
		}

		public override IEnumerator UseSkillC (AbsSkill skill)
		{
				yield return null;
		}

		public override IEnumerator AttackC ()
		{
				Target = Jalrinor.Cs.SingletonScript<GameCommander>.Instance.RandomEnemy (camp);
				if (Target != null) {
						dummyLookAt.enabled = true;
						lookAt.enabled = true;

						// Each frame closes 30 percent of the remaining gap, so a 1-unit gap
						// shrinks to 0.7, then 0.49, and falls under 0.03 after about ten frames
						// if the aim point holds still.
						while (Vector3.Distance (dummyLookAt.target, GetAimPosition ()) > 0.03f) {
								dummyLookAt.target = Vector3.Lerp (dummyLookAt.target, GetAimPosition (), 0.3f);
								lookAt.target = Vector3.Lerp (lookAt.target, GetAimPosition (), 0.3f);
								yield return null;
						}

						if (weapon != null) {
								// Steps the weapon's coroutine inline, so the look-at components
								// stay enabled until firing has finished.
								IEnumerator coroutine = weapon.Use (this);
								while (coroutine.MoveNext ()) {
										yield return coroutine.Current;
								}
						}
						yield return new WaitForSeconds (0.1f);
						dummyLookAt.enabled = false;
						lookAt.enabled = false;
				}
		}

		public override void Damage (IWeapon w)
		{
				AbsShooterHit hit = null;
				// The ray starts at the weapon's fire position and points along its forward axis,
				// so hits follow the muzzle rather than the w argument.
				Ray r = new Ray (weapon.firePosition.transform.position, weapon.firePosition.transform.forward);
				if (ShooterHitHelper.Raycast (r, out hit)) {
						SingletonScript<GameManager>.Instance.Attack (hit.gameObject, gameObject, hit);
				}
		}
}
