/*
 * Forwards drag deltas on this object to GameManager's input controller, and drops them while
 * there is no controller.
 */
using UnityEngine;

public class PlayerDrag : MonoBehaviour{
	// Use this for initialization
	void Start () {
		UIEventListener.Get(gameObject).onDrag += onDrag;
	}
	
	private void onDrag(GameObject go, Vector2 delta){
		if(GameManager.Instance.inputController != null){
			GameManager.Instance.inputController.OnDrag(go, delta);
		}
	}
}
