using System.Collections.Generic;
using UnityEngine;
using Jalrinor.Tasks;

/// <summary>
/// What lies within the radius of a point: the hits (HITS_IN_SPHERE) and their items, each once (ITEMS),
/// for the tasks after it. Hits on colliders named in ignoreNames are left out.
/// </summary>
public class HitsInSphereTask : AbsNormalTask
{
    private Vector3 position;
    private float radius;
    private bool isGetPosition;
    private string ignoreNames;

    public HitsInSphereTask(Vector3 position, float radius, bool isGetPosition, string ignoreNames)
    {
        this.position = position;
        this.radius = radius;
        this.isGetPosition = isGetPosition;
        this.ignoreNames = ignoreNames;
    }

    public override void OnProccess()
    {
        if (isGetPosition)
        {
            position = Get<Vector3>(TaskKey.POSITION);
        }

        List<AbsShooterHit> hits = new List<AbsShooterHit>();
        List<AbsItem> items = new List<AbsItem>();
        AbsShooterHit[] results = ShooterHitHelper.OverlapSphere(position, radius);
        for (int i = 0; i < results.Length; i++)
        {
            if (!string.IsNullOrEmpty(ignoreNames) && ignoreNames.Contains(results[i].gameObject.name))
            {
                continue;
            }
            hits.Add(results[i]);
            AbsItem item = results[i].gameObject.GetComponent<AbsItem>();
            if (item != null && !items.Contains(item))
            {
                items.Add(item);
            }
        }
        Set(TaskKey.HITS_IN_SPHERE, hits);
        Set(TaskKey.ITEMS, items);
    }
}
