/*
 * Turns widget drags into changes of WeaponGoList.eulerOffset, scaled per axis by dragScale, with
 * horizontal drag lowering y. It then calls Goto on the current index so that the list applies the
 * new offset without changing selection.
 */
using UnityEngine;

public class NGUIDragGoList : MonoBehaviour {
	
	public Vector2 dragScale;
	public WeaponGoList target = null;
	
	public UIWidget uiWidget;

	// Use this for initialization
	void Start () {
		if(uiWidget == null){
			uiWidget = GetComponent<UIWidget>();
		}
		UIEventListener.Get(uiWidget.gameObject).onDrag += OnWidgetDrag;
	}
	
	
	void OnWidgetDrag (GameObject go, Vector2 delta) {
		if (target != null) {
			delta.Scale(dragScale);
			Vector2 euler = (Vector2) target.eulerOffset;
			euler.y -= delta.x;
			euler.x -= delta.y;
			target.eulerOffset = euler;
			target.Goto(target.currentIndex);
		}
	}
}
