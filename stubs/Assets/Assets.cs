// Stand-in for the Unity asset scripts the game uses as components (MotionBlur, BlurEffect, NightVision, MeshMerger, Mesh Baker's MB2_MeshCombiner; not available here): they keep their state and draw or change nothing.
using System.Collections.Generic;
using UnityEngine;

// Unity Standard Assets' MotionBlur image effect: keeps enabled, draws nothing.
public class MotionBlur : MonoBehaviour
{
}

// Unity Standard Assets' BlurEffect image effect (the Blur folder's cone-taps blur): keeps enabled, draws nothing.
public class BlurEffect : MonoBehaviour
{
}

// The GreenNightVision asset's NightVision image effect: keeps enabled, draws nothing.
public class NightVision : MonoBehaviour
{
}

// The Unify community MeshMerger script: keeps the mesh filters it is given; meshes are blank, so merging changes nothing.
public class MeshMerger : MonoBehaviour
{
    public List<MeshFilter> meshFilters;

    public void Merge()
    {
    }
}

namespace DigitalOpus.MB.Core
{
    // Mesh Baker's combiner: only named as a parameter type by MB2_BakeInPlace; holds nothing.
    public class MB2_MeshCombiner
    {
    }
}
