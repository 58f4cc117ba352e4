/*
 * Pins a pooled UI anchor over a world object. It enables the anchor's sprite and alpha tween,
 * then each frame moves the anchor to the object's screen position until the anchor is disabled or
 * the object is gone or inactive. After that it hides the sprite and the tween.
 */
using System.Collections;
using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.Cs.Pool;
using Jalrinor.Tasks;

public class UIFollowTask : AbsCoroutineTask {

    private string uiName;
    private GameObject go;
    private float yOffset = 0.07f;

    public UIFollowTask(string uiName, GameObject go, float yOffset) {
        this.uiName = uiName;
        this.go = go;
        this.yOffset = yOffset;
    }

    public override IEnumerator OnProccess() {
        var camera = GameObjectPool.Instance.FindComponent<Camera>("PlayerCamera");
        var anchor = GameObjectPool.Instance.FindComponent<UIAnchor>(uiName);
        anchor.enabled = true;
        anchor.GetComponent<UISprite>().enabled = true;
        anchor.GetComponent<TweenAlpha>().enabled = true;
        var trans = go.transform;
        while (anchor != null && anchor.enabled && go != null && go.active) {
            Vector2 screenPoint = camera.WorldToScreenPoint(trans.position);
            Vector2 relativeOffset;
            // Dividing by the screen size turns pixels into the 0 to 1 offset that UIAnchor uses:
            // on 1280x720, a point at (640, 360) with yOffset 0.07 gives (0.5, 0.57).
            relativeOffset.x = screenPoint.x / Screen.width;
            relativeOffset.y = screenPoint.y / Screen.height;
            relativeOffset.y += yOffset;
            anchor.relativeOffset = relativeOffset;
            yield return null;
        }
        anchor.GetComponent<UISprite>().enabled = false;
        anchor.GetComponent<TweenAlpha>().enabled = false;
    }
}
