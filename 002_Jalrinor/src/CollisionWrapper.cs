/*
 * Forwards a collider's OnCollisionEnter and OnTriggerEnter callbacks to the assigned
 * ICollisionHandler and passes itself along, so one handler can serve several wrappers; with no
 * handler set, the events are dropped.
 */
using UnityEngine;

public class CollisionWrapper : MonoBehaviour {
	public ICollisionHandler collisionHandler;
	public interface ICollisionHandler {
	 void OnWrapperCollisionEnter(CollisionWrapper wrapper, Collision collision);
    void OnWrapperTriggerEnter(CollisionWrapper wrapper, Collider other);
	}

	public void OnCollisionEnter(Collision collision) {
		if (collisionHandler != null) {
			collisionHandler.OnWrapperCollisionEnter(this, collision);
		}
	}
	
	public void OnTriggerEnter(Collider other) {
		if (collisionHandler != null) {
			collisionHandler.OnWrapperTriggerEnter(this, other);
		}		
	}	
}
