using System.Collections;
using Jalrinor.Cs;
using UnityEngine;

/// <summary>
/// The carrier mission's opening: the carrier drives distance along its forward to its place in totalTime seconds,
/// and the camera looks at it.
/// </summary>
public class CarrierIn : SingletonScript<CarrierIn>
{
    public Transform carrierTrans;
    public Transform cameraTrans;
    public float totalTime = 4f;
    public float distance = 30f;

    public void StartCarrierIn()
    {
        StartCoroutine(CarrierInC());
    }

    IEnumerator CarrierInC()
    {
        Vector3 to = carrierTrans.position;
        Vector3 from = to - carrierTrans.forward * distance;
        float currentTime = 0;
        while (currentTime < totalTime)
        {
            carrierTrans.position = Vector3.Lerp(from, to, currentTime / totalTime);
            cameraTrans.LookAt(carrierTrans);
            currentTime += Time.deltaTime;
            yield return null;
        }
        carrierTrans.position = to;
    }
}
