/*
 * On Awake, gives the required MeshRenderer a new material built from the high or low shader name,
 * chosen by SysInfoManager.IsSysLevelHigh.
 */
using UnityEngine;
using Jalrinor.Res;

[RequireComponent(typeof(MeshRenderer))]
public class ShaderLoader: MonoBehaviour {
    public string shaderNameHigh;
    public string shaderNameLow ;
    void Awake()
    {
        if (SysInfoManager.IsSysLevelHigh)
        {
            this.GetComponent<MeshRenderer>().material = new Material(Shader.Find(shaderNameHigh));
        }
        else
        {
            this.GetComponent<MeshRenderer>().material = new Material(Shader.Find(shaderNameLow));
        }
    }

}
