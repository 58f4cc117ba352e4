/// <summary>
/// 摄像机FreeLook动画
/// </summary>
public class IkAction : UnityEngine.MonoBehaviour, ICameraAction, ICameraRotate
{
    public FollowTarget followTarget;
    public IkRotation ikRotation;
    public DummyLookAt dummyLookAt;


    public bool lookAt = false;
    
    /// <summary>
    /// Each frame casts a ray from the main camera through the screen centre, up to 9999 units. A
    /// hit more than 5 units away becomes dummyLookAt's target; a closer hit or a miss leaves the
    /// previous target in place.
    /// </summary>
    void Update()
    {
        UnityEngine.RaycastHit hit = new UnityEngine.RaycastHit();
        if (UnityEngine.Physics.Raycast(UnityEngine.Camera.main.ScreenPointToRay(
            new UnityEngine.Vector3(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f, 0)), out hit, 9999) && hit.distance > 5) 
        {
            dummyLookAt.target = hit.point;
        }
    }
    #region ICameraAction
    public void Refresh()
    {

    }

    /// <summary>
    /// An optional first message is cast to a Vector3 world point. It starts a coroutine that keeps
    /// the IK rotation aimed there until Exit clears lookAt.
    /// </summary>
    public void Enter(ICameraAction lastAction, params object[] messages)
    {
        if (messages != null
            && messages.Length > 0)
        {
            StartCoroutine(LookAt((UnityEngine.Vector3)messages[0]));
        }

        followTarget.enabled = true;
        ikRotation.enabled = true;
        dummyLookAt.enabled = true;
    }

    /// <summary>
    /// The three driven components are disabled and the aiming loop is stopped before the same
    /// messages go on to the next action's Enter.
    /// </summary>
    public void Exit(ICameraAction nextAction, params object[] messages)
    {
        followTarget.enabled = false;
        ikRotation.enabled = false;
        dummyLookAt.enabled = false;
        lookAt = false;

        if (nextAction != null)
        {
            nextAction.Enter(this, messages);
        }
    }

    #endregion

    #region ICameraRotate

    public void Rotate(UnityEngine.Vector3 offset, float t)
    {
        // Lerp between euler and euler + offset equals euler + offset * t. For example, offset
        // (10,0,0) with t 0.5 adds 5 degrees.
        ikRotation.euler = UnityEngine.Vector3.Lerp(ikRotation.euler, ikRotation.euler + offset, t);
    }

    #endregion

    System.Collections.IEnumerator LookAt(UnityEngine.Vector3 target)
    {
        lookAt = true;
        while (lookAt)
        {
            UnityEngine.Vector3 euler = ikRotation.CalcEuler(target);
            ikRotation.euler = euler;
            yield return null;
        }
    }
}
