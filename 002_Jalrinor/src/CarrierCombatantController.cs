/*
 * Keeps a carrier wandering: each frame, once its agent is within 2.4 units of its goal, it heads
 * for a random mission point.
 */
using UnityEngine;
using Jalrinor.Shooter.Messages;
using Jalrinor.Cs;

public class CarrierCombatantController : AbsCarrierController
{
    public override void Update()
    {
        if (selfTransform != null && navMeshAgent.remainingDistance > 2.4f && (navMeshAgent.remainingDistance == Mathf.Infinity || navMeshAgent.pathStatus != NavMeshPathStatus.PathComplete || navMeshAgent.remainingDistance != 0))
        {
            return;
        }

        navMeshAgent.SetDestination(SingletonScript<MissionTerrain>.Instance.RandomMissionPoint().transform.position);
    }
}
