using System.Collections;
using UnityEngine;

/// <summary>
/// The camera's blur (the Blur asset's BlurEffect on the same camera): on or off (on behind the end screens),
/// and Begin blurs for blurTime seconds, as when the player is hit, then goes back to that.
/// </summary>
public class BlurEffectWrapper : MonoBehaviour
{
    public float blurTime = 0.5f;

    private bool isEnabled;

    public bool Enabled
    {
        get { return isEnabled; }
        set
        {
            isEnabled = value;
            StopAllCoroutines();
            GetComponent<BlurEffect>().enabled = value;
        }
    }

    public void Begin()
    {
        StopAllCoroutines();
        StartCoroutine(BlurC());
    }

    IEnumerator BlurC()
    {
        GetComponent<BlurEffect>().enabled = true;
        yield return new WaitForSeconds(blurTime);
        GetComponent<BlurEffect>().enabled = isEnabled;
    }
}
