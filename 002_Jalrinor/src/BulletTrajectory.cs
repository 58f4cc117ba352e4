/*
 * Moves a pooled bullet-trail object along its facing direction and raises
 * onBulletTrajectoryDestroy when it should stop. EffectsManager.BulletTrajectory places it, sets
 * source, target and velocity, and then sets isStarted. Start points every child CollisionWrapper
 * at this object, so their physics callbacks arrive here. A trigger hit on an item from another
 * camp sends a Hitted message from source to that item before the trail stops, and getting within
 * 0.1 units of target also stops it.
 */
using System;
using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.Events;
using Jalrinor.Excel;
using Jalrinor.Shooter;
using Jalrinor.Shooter.Messages;
using Random = UnityEngine.Random;

public class BulletTrajectory : Up2Camera, CollisionWrapper.ICollisionHandler {
    public Transform headTran;
    public Transform tailTran;
    public AbsItem source;
    public Vector3 velocity;
    public bool isStarted;
    public float length = 5.0f;

    public delegate void OnBulletTrajectoryDestroy(GameObject go);

    public event OnBulletTrajectoryDestroy onBulletTrajectoryDestroy;
    
    public void OnWrapperCollisionEnter(CollisionWrapper wrapper, Collision collision) {
       AbsItem Absitem = collision.gameObject.GetComponent<AbsItem>();
       if (Absitem != null && Absitem.camp != source.camp) {
           BulletTrajectoryDestroy();
       }
    }

    public void OnWrapperTriggerEnter(CollisionWrapper wrapper, Collider other) {
       AbsItem Absitem = other.GetComponent<AbsItem>();
       if (Absitem != null && Absitem.camp != source.camp) { 
          GameManager.Instance.Handle((IMessageHandler)source, (IMessageHandler)Absitem, MessageType.Hitted, new object[0]);
           BulletTrajectoryDestroy();
       }
    }
    

    public override void Start() {
        base.Start();
        CollisionWrapper[] collisionWrapperArray = this.GetComponentsInChildren<CollisionWrapper>();
        for (int index = 0; index < collisionWrapperArray.Length; ++index) {
            CollisionWrapper collisionWrapper = collisionWrapperArray[index];
            collisionWrapper.collisionHandler = this;
        }

        // Measures the distance from head to tail so the spawner can offset target by half the
        // trail's length.
        length = Vector3.Distance(headTran.position, tailTran.position);
    }
    
    public override void Update() {
       if (isStarted) {
         // velocity is in local space, so rotating it by the current rotation moves the trail
         // forward along the way it faces, at a rate independent of frame time.
         selfTransform.position += selfTransform.rotation * velocity * Time.deltaTime;
         if (Vector3.Distance(selfTransform.position, target) < 0.1f) {
             BulletTrajectoryDestroy();
         }
       }
    }

    public virtual void OnDestroy() {
        if (onBulletTrajectoryDestroy != null) {
            onBulletTrajectoryDestroy(gameObject);
        }
        
    }
    
    /// <summary>
    /// Only halts movement and notifies listeners; the GameObject is not destroyed here, and the
    /// listener is expected to return it to its pool.
    /// </summary>
    public void BulletTrajectoryDestroy() {
        isStarted = false;
        if (onBulletTrajectoryDestroy != null) {
            onBulletTrajectoryDestroy(gameObject);
        }
    }
}
