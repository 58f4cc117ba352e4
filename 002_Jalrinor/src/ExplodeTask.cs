using System.Collections.Generic;
using UnityEngine;
using Jalrinor.Tasks;
using Jalrinor.Shooter.Messages;

/// <summary>
/// A blast at a point: each item of another camp within the radius is told it is damaged and blown up by the source,
/// as GameManager tells those around a grenade.
/// </summary>
public class ExplodeTask : AbsNormalTask
{
    private AbsItem source;
    private Vector3 position;
    private float radius;

    public ExplodeTask(AbsItem source, Vector3 position, float radius)
    {
        this.source = source;
        this.position = position;
        this.radius = radius;
    }

    public override void OnProccess()
    {
        AbsShooterHit[] results = ShooterHitHelper.OverlapSphere(position, radius);
        // An item found through several colliders is told only once.
        HashSet<AbsItem> hitItems = new HashSet<AbsItem>();
        for (int i = 0; i < results.Length; i++)
        {
            AbsItem item = results[i].gameObject.GetComponent<AbsItem>();
            // The source's own camp is skipped. Each item is told Damaged before Explode.
            if (item != null && item.camp != source.camp && hitItems.Add(item))
            {
                item.Handle(source, MessageType.Damaged, source);
                item.Handle(source, MessageType.Explode, source);
            }
        }
    }
}
