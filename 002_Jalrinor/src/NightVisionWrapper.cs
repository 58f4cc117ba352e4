using UnityEngine;

/// <summary>
/// The camera's night vision (the GreenNightVision asset's NightVision on the same camera), on for night missions.
/// </summary>
public class NightVisionWrapper : MonoBehaviour
{
    public bool Enabled
    {
        get { return GetComponent<NightVision>().enabled; }
        set { GetComponent<NightVision>().enabled = value; }
    }
}
