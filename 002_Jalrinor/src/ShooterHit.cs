/*
 * Gives shooting code one hit shape over several sources: physics raycasts, skinned and static
 * mesh collider hits, sphere overlaps and plain game objects. Each subclass wraps its source and
 * forwards gameObject, point, distance and normal to it. Sources without a contact point report
 * the object's position instead, with a distance of zero and a zero normal.
 */
using UnityEngine;

 public abstract class AbsShooterHit
 {
     /// <summary>
     /// Lets one hit carry a further hit, forming a chain; none of the classes here set it.
     /// </summary>
     public AbsShooterHit extraHit;

     public abstract GameObject gameObject { get; }
     public abstract Vector3 point { get; }
     public abstract float distance { get; }
     public abstract Vector3 normal { get; }
 }

 public class ShooterRaycastHit : AbsShooterHit
 {
     /// <summary>
     /// Held as a copy of the RaycastHit struct, so later physics queries do not change it.
     /// </summary>
     private RaycastHit hit;

     public ShooterRaycastHit(RaycastHit hit)
     {
         this.hit = hit;
     }

     public override GameObject gameObject
     {
         get { return hit.collider.gameObject; }
     }

     public override Vector3 point
     {
         get { return hit.point; }
     }

     public override float distance
     {
         get { return hit.distance; }
     }

     public override Vector3 normal
     {
         get { return hit.normal; }
     }
 }

 public class ShooterSkinnedMeshHit : AbsShooterHit
 {
     public SkinnedMeshCollider.HitInfo hit;
     /// <summary>
     /// Tag stored alongside the mesh hit; only this subclass carries one.
     /// </summary>
     public string hitTag;

     public ShooterSkinnedMeshHit(SkinnedMeshCollider.HitInfo hit, string hitTag)
     {
         this.hit = hit;
         this.hitTag = hitTag;
     }

     public override GameObject gameObject
     {
         get { return hit.transform.gameObject; }
     }

     public override Vector3 point
     {
         get { return hit.point; }
     }

     public override float distance
     {
         get { return hit.distance; }
     }

     public override Vector3 normal
     {
         get { return hit.normal; }
     }

     /// <summary>
     /// Texture coordinate at the hit; only the mesh hit types offer it, and the base class does
     /// not.
     /// </summary>
     public virtual Vector2 uv
     {
         get { return hit.uv; }
     }
 }

 public class ShooterStaticMeshHit : AbsShooterHit
 {
     public StaticMeshCollider.HitInfo hit;

     public ShooterStaticMeshHit(StaticMeshCollider.HitInfo hit)
     {
         this.hit = hit;
     }

     public override GameObject gameObject
     {
         get { return hit.transform.gameObject; }
     }

     public override Vector3 point
     {
         get { return hit.point; }
     }

     public override float distance
     {
         get { return hit.distance; }
     }

     public override Vector3 normal
     {
         get { return hit.normal; }
     }

     public virtual Vector2 uv
     {
         get { return hit.uv; }
     }
 }

 public class ShooterOverlapSphereHit : AbsShooterHit
 {
     public Collider collider;

     public ShooterOverlapSphereHit(Collider collider)
     {
         this.collider = collider;
     }

     public override GameObject gameObject
     {
         get { return collider.gameObject; }
     }

     /// <summary>
     /// An overlap has no contact point, so the collider's transform position is reported instead,
     /// and the distance and normal below are zero.
     /// </summary>
     public override Vector3 point
     {
         get { return collider.transform.position; }
     }

     public override float distance
     {
         get { return 0; }
     }

     public override Vector3 normal
     {
         get { return Vector3.zero; }
     }
 }

 public class ShooterGameObjectHit : AbsShooterHit
 {
     public GameObject go;

     public ShooterGameObjectHit(GameObject go)
     {
         this.go = go;
     }

     public override GameObject gameObject
     {
         get { return go; }
     }

     public override Vector3 point
     {
         // Reads the object's current position on every access, so the point follows the object if
         // it moves.
         get { return go.transform.position; }
     }

     public override float distance
     {
         get { return 0; }
     }

     public override Vector3 normal
     {
         get { return Vector3.zero; }
     }
 }
