/*
 * Mirrors this object's NGUI press state into isPressed so other code can poll it.
 */
using UnityEngine;

public class UIStateInfo : MonoBehaviour
{ 
	public bool isPressed;
	
	void Start()
	{
		UIEventListener.Get(gameObject).onPress += OnTargetPress;
	}
	
	void OnTargetPress(GameObject go, bool isPressed)
	{
		this.isPressed = isPressed;
	}
}
