using UnityEngine;

/// <summary>
/// Component holding a state name; its Start does nothing.
/// </summary>
public class UIStateChanger : MonoBehaviour
{
    public string stateName;
    
    void Start()
    {

    }
}
