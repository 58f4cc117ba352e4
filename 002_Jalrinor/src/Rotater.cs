using UnityEngine;

/// <summary>
/// Turns this object (the gatling's barrels) at speed degrees a second while start is set.
/// </summary>
public class Rotater : MonoBehaviour
{
    public bool start = false;
    public Vector3 speed = new Vector3(0, 0, 1080);

    void Update()
    {
        if (start)
        {
            transform.Rotate(speed * Time.deltaTime);
        }
    }
}
