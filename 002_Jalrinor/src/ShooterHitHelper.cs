/*
 * Turns Unity physics queries into AbsShooterHit results. Every Raycast overload ends in the
 * four-argument form. That form first takes the single closest physics hit if its object passes a
 * LayerHelper check built from the Enermy and Player layer names. If not, it scans every ray hit,
 * preferring exact triangle hits from the mesh colliders listed on an SmcHandler and falling back
 * to a plain collider hit. OverlapSphere wraps each overlapping collider in a result.
 */
using Jalrinor.Shooter;
using UnityEngine;

public class ShooterHitHelper
{

    public static bool Raycast(Ray ray, out AbsShooterHit shooterHit, int layerMask)
    {
        // The default range is 999 units.
        return Raycast(ray, out shooterHit, 999, layerMask);
    }

    public static bool Raycast(Ray ray, out AbsShooterHit shooterHit, float distance)
    {
        // A mask of -1 has every bit set, so all layers are tested.
        return Raycast(ray, out shooterHit, distance, -1);
    }

    public static bool Raycast(Ray ray, out AbsShooterHit shooterHit)
    {
        return Raycast(ray, out shooterHit, 999F);
    }

    public static bool Raycast(Ray ray, out AbsShooterHit shooterHit, float distance, int layerMask)
    {

        bool result = false;
        AbsShooterHit tShooterHit = null;
        
        RaycastHit raycastHit = new RaycastHit();
        
        // Physics.Raycast reports the closest hit. If it passes the layer check, it is returned at
        // once with no mesh-level test.
        if (Physics.Raycast(ray, out raycastHit, distance, layerMask) &&
            LayerHelper.IsLayerMask(LayerHelper.ExceptLayer(new string[] { "Enermy", "Player" }), raycastHit.transform.gameObject))
        {
            tShooterHit = new ShooterRaycastHit(raycastHit);
            result = true;
            shooterHit = tShooterHit;
            return result;
        }

        // RaycastAll has no guaranteed result order, so when several plain colliders are hit, the
        // one visited last becomes the result.
        RaycastHit[] raycastHits = Physics.RaycastAll(ray, distance, layerMask);

        for (int i = 0; i < raycastHits.Length; i++)
        {
            
            RaycastHit hit = raycastHits[i];

            SmcHandler smcHandler = hit.collider.gameObject.GetComponent<SmcHandler>();
            
            if (smcHandler != null)
            {
                for(int j=0;j< smcHandler.skinnedMeshColliders.Count; j++)
                {
                    SkinnedMeshCollider smc = smcHandler.skinnedMeshColliders[j];
                    var hitInfos = new System.Collections.Generic.List<SkinnedMeshCollider.HitInfo>();
                    // The region name comes from the UV of the first recorded triangle hit, while
                    // the hit object wraps the last one. The collider's object needs a TextureMap
                    // component.
                    if (smc.RayCast(ray, ref hitInfos))
                    {
                        var name = smc.GetComponent<TextureMap>().FindRegionByTextureCoordinate(hitInfos[0].uv);
                        tShooterHit = new ShooterSkinnedMeshHit(hitInfos[hitInfos.Count -1] ,name);
                        result = true;
                        shooterHit = tShooterHit;
                        return result;

                    }
                }
                for(int j=0;j< smcHandler.staticMeshColliders.Count; j++)
                {
                    StaticMeshCollider smc = smcHandler.staticMeshColliders[j];
                    var hitInfos = new System.Collections.Generic.List<StaticMeshCollider.HitInfo>();
                    if (smc.RayCast(ray, ref hitInfos))
                    {
                        tShooterHit = new ShooterStaticMeshHit(hitInfos[hitInfos.Count - 1]);
                        result = true;
                        shooterHit = tShooterHit;
                        return result;

                    }
                }
                // When neither mesh list hit but an earlier plain collider set a result, this
                // collider's physics hit is attached to it as extraHit.
                if(tShooterHit != null)
                tShooterHit.extraHit = new ShooterRaycastHit(hit);

            }
            else
            {
                // A collider without an SmcHandler replaces any earlier result but does not end
                // the scan.
                tShooterHit = new ShooterRaycastHit(hit);
                result = true;
            }
        }

        shooterHit = tShooterHit;
        return result;
    }

    public static AbsShooterHit[] OverlapSphere(Vector3 position, float radius)
    {
        // The result has one entry per overlapping collider, in the same order, and is an empty
        // array when nothing overlaps.
        Collider[] colliders = Physics.OverlapSphere(position, radius);
        AbsShooterHit[] shooterHits = new AbsShooterHit[colliders.Length];

        for (int i = 0; i < colliders.Length; i++)
            shooterHits[i] = new ShooterOverlapSphereHit(colliders[i]);

        return shooterHits;

    }

    public static AbsShooterHit[] OverlapSphere(Vector3 position, float radius, int layerMask)
    {

        Collider[] colliders = Physics.OverlapSphere(position, radius, layerMask);
        AbsShooterHit[] shooterHits = new AbsShooterHit[colliders.Length];

        for (int i = 0; i < colliders.Length; i++)
            shooterHits[i] = new ShooterOverlapSphereHit(colliders[i]);

        return shooterHits;

    }

}
