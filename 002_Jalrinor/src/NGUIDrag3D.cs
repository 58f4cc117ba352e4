/*
 * Rotates target by dragging the widget, or continuously when autoRotate is on and the widget is
 * not pressed. Deltas are scaled per axis by dragScale: horizontal drag lowers the y angle and
 * vertical drag lowers the x angle. With dragScale (0.5, 0.5), a drag of (10, 0) turns y by −5
 * degrees. The Vector2 cast drops z, so z is written back as 0.
 */
using UnityEngine;

public class NGUIDrag3D : MonoBehaviour {
	
	public Vector2 rotateSpeed = new Vector2(20f, 20f);
	public Vector2 dragScale;
	public Transform target = null;
	
	public UIWidget uiWidget;
	
	public bool autoRotate = false;
	
	
	private bool dragging = false;

	// Use this for initialization
	void Start () {
		if(uiWidget == null){
			uiWidget = GetComponent<UIWidget>();
		}
		UIEventListener.Get(uiWidget.gameObject).onDrag += OnWidgetDrag;
		UIEventListener.Get(uiWidget.gameObject).onPress += OnWidgetPress;
	}
	
	void Update(){
		if(autoRotate && !dragging){
			// Auto rotation feeds rotateSpeed times deltaTime through the drag path, so it is also
			// scaled by dragScale.
			OnWidgetDrag(null, new Vector2(rotateSpeed.x * Time.deltaTime, rotateSpeed.y * Time.deltaTime));
		}
	}
	
	void OnWidgetDrag (GameObject go, Vector2 delta) {
		if (target != null && enabled) {
			delta.Scale(dragScale);
			Vector2 euler = (Vector2) target.localEulerAngles;
			euler.y -= delta.x;
			euler.x -= delta.y;
			target.localEulerAngles = euler;
		}
	}

	void OnWidgetPress(GameObject go, bool isPressed){
		dragging = isPressed;
	}

}
