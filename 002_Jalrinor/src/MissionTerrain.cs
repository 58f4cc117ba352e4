/*
 * Keeps a scene-wide list of MissionPoint markers on the MissionTerrain singleton so other code
 * can pick one by tag, by nearest position or at random. The terrain collects its child points in
 * Awake, and any point with no missionTerrain set registers itself with the singleton in Start.
 * The lookups then read the shared missionPoints list.
 */
using System.Collections.Generic;
using UnityEngine;
using Jalrinor.Cs;
using System;

public class MissionPoint : MonoBehaviour
{
    public MissionTerrain missionTerrain;
    public String tag;

    public void Start()
    {
        // A point collected in Awake as a child is already in the list, so Add skips it here and
        // adds no duplicate.
        if (missionTerrain == null)
        {
            MissionTerrain.Instance.Add(this);
        }
    }
    
    public void OnDestroy()
    {
        
    }

    /// <summary>
    /// Puts an instance of the Resources prefab at this point's position and turns off its
    /// NavMeshAgent, so the prefab needs that component.
    /// </summary>
    public virtual GameObject Spawn(string path)
    {
        GameObject obj = Instantiate(Resources.Load(path)) as GameObject;
        obj.transform.position = transform.position;
        obj.GetComponent<UnityEngine.NavMeshAgent>().enabled = false;
        return obj;
    }
    
}

public class MissionTerrain  : SingletonScript<MissionTerrain>
{

    public List<MissionPoint> missionPoints;
    public int xCount = 10;
    public int yCount = 10;
    public float xSpacing = 1f;
    public float ySpacing = 1f;

 

    public override void Awake()
    {
        base.Awake();
        missionPoints = new List<MissionPoint>(GetComponentsInChildren<MissionPoint>());
    }

    public void Add(MissionPoint mp)
    {
        // Before Awake the list is null, and the point is silently dropped. An entry that is
        // already present is ignored.
        if(missionPoints != null && !missionPoints.Contains(mp))
        {
            missionPoints.Add(mp);
            mp.missionTerrain = this;
        }
    }


    public void Remove(MissionPoint mp)
    {
        if (missionPoints != null)
        {
            missionPoints.Remove(mp);
        }
    }

    /// <summary>
    /// Returns the first non-null point whose tag equals the argument, or null when none matches.
    /// </summary>
    public MissionPoint FindMissionPoint(string tag)
    {
        for (int i = 0; i < missionPoints.Count; i++)
        {
            MissionPoint missionPoint = missionPoints[i];
            if (missionPoint != null && missionPoint.tag.Equals(tag))
            {
                return missionPoint;
            }
        }

        return null;
    }

    public MissionPoint FindNearest(GameObject go)
    {
        Vector3 current = go.transform.position;
        // Only points nearer than 1000 units can win, and the object itself is excluded. For
        // points at 5 and 12 units, 5 wins; with none in range the method returns null.
        float distance = 1000f;
        MissionPoint newMissionPoint = null;
        missionPoints.ForEach(delegate(MissionPoint mp)
        {
            if (mp != null)
            {
                float newDistance = Vector3.Distance(mp.gameObject.transform.position, current);
                if (newDistance < distance && go != mp.gameObject)
                {

                    newMissionPoint = mp;
                    distance = newDistance;
                }

            }
        });

        return newMissionPoint;
    }

    public MissionPoint RandomMissionPoint()
    {
        // Truncating a float in [0, Count-0.1] gives whole indices from 0 to Count-1. For Count 3,
        // a value of 2.7 picks index 2.
        return missionPoints[(int) UnityEngine.Random.Range(0f, missionPoints.Count - 0.1f)];
    }
}
