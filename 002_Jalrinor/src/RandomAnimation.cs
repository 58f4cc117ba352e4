/*
 * Sets the listed clips to loop, then cross-fades to a random one each time a clip length passes.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class RandomAnimation : MonoBehaviour
{
	public List<string> randomAnims;
	public SoldierAnimation sa;

    void Start()
    {
        Animation a = animation;
        for (int i = 0; i < this.randomAnims.Count; i++)
        {
            a[this.randomAnims[i]].wrapMode = WrapMode.Loop;
        }
        StartCoroutine(Random());
    }

    private IEnumerator Random()
    {
        do
        {
            // A float range up to Count-0.1 truncates to an index from 0 to Count-1; e.g. 3 clips
            // give at most 2.9, so index 2.
            string anim = this.randomAnims[(int)UnityEngine.Random.Range(0, this.randomAnims.Count - 0.1f)];
            sa.CrossFade(anim);
            yield return new WaitForSeconds(animation[anim].length);
        } while (this.gameObject != null);
    }
}
