/*
 * Calls Play on the named clip at start and again every `time` seconds for the object's lifetime.
 */
using System.Collections;
using UnityEngine;

public class LoopAnimation : MonoBehaviour
{
	public string name;
    public float time = 10;

    void Start()
    {
        StartCoroutine(PlayC());
    }

    IEnumerator PlayC()
    {
        while (true)
        {
            animation.Play(name);
            yield return new WaitForSeconds(time);
        }
    }
}
