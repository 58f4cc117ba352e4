/*
 * Renders a target object into a render texture from this object's camera and passes that texture
 * to a projector's material, so the projector casts the target's image as a shadow. Awake does all
 * the wiring once, and only when a target is assigned. LateUpdate then keeps this object attached
 * to the target, with a fixed extra rotation and a position offset.
 */
using UnityEngine;

public class CameraShadow : MonoBehaviour {

    /// <summary>
    /// 深度图相机
    /// </summary>
    public Camera shadowCamera;
    /// <summary>
    /// 深度图纹理
    /// </summary>
    public RenderTexture shadowTexture;
    /// <summary>
    /// 投影器
    /// </summary>
    public Projector projector;
    /// <summary>
    /// 目标对象
    /// </summary>
    public Transform targetTransform;
    /// <summary>
    /// 自己
    /// </summary>
    public Transform selfTransform;
    public Vector3 positionOffset;
    public Vector3 rotationOffset;
    void Awake()
    {
        if (targetTransform != null)
        {
            if (shadowCamera == null)
            {
                shadowCamera = GetComponent<Camera>();
            }
            if (projector == null)
            {
                projector = GetComponent<Projector>();
            }

            shadowTexture = new RenderTexture(512, 512, 16);
            shadowTexture.Create();
            shadowTexture.filterMode = FilterMode.Bilinear;
            shadowTexture.wrapMode = TextureWrapMode.Clamp;

            // Culling uses the mask LayerHelper.Layer builds from the target's own layer, so the
            // camera draws only what that mask admits.
            shadowCamera.cullingMask = LayerHelper.Layer(targetTransform.gameObject.layer);
            shadowCamera.targetTexture = shadowTexture;

            projector.material.SetTexture("_ShadowTex", shadowTexture);

            projector.material.color = Color.red;

            // selfTransform is cached here, inside the target check, and LateUpdate moves it.
            selfTransform = transform;
        }
    }

	// Update is called once per frame
	void LateUpdate () 
    {
        if (targetTransform != null)
        {
            selfTransform.rotation = targetTransform.rotation * Quaternion.Euler(rotationOffset);
            // The offset is rotated by the rotation just set, so it is measured in the rotated
            // frame. For example, offset (0,5,0) with identity rotations puts this object 5 units
            // above the target.
            selfTransform.position = selfTransform.rotation * positionOffset + targetTransform.position;
        }
	}
}
