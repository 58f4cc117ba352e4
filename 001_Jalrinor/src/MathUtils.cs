using UnityEngine;

public class MathUtils
{
    // Sine ease in and out around a linear middle: linear is the part of [0, 1] run at constant speed
    public static float EaseBetween(float t, float linear)
    {
        float k1 = (1f - linear) / 2f;
        float k2 = 1f - k1;
        float f = k1 * 2f / Mathf.PI + k2 - k1 + (1f - k2) * 2f / Mathf.PI;
        float s;
        if (t < k1)
        {
            s = k1 * (2f / Mathf.PI) * (Mathf.Sin((t / k1) * Mathf.PI / 2f - Mathf.PI / 2f) + 1f);
        }
        else if (t < k2)
        {
            s = 2f * k1 / Mathf.PI + t - k1;
        }
        else
        {
            s = 2f * k1 / Mathf.PI + k2 - k1 + ((1f - k2) * (2f / Mathf.PI)) * Mathf.Sin(((t - k2) / (1f - k2)) * Mathf.PI / 2f);
        }
        return s / f;
    }

    public static Vector3 TransformVector(Quaternion rotation, Vector3 vector)
    {
        return rotation * vector;
    }
}
