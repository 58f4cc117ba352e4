/// <summary>
/// Option enums for combining meshes: which objects may be combined, how lightmap UV2 is handled,
/// where baked output goes, and the renderer kind. Also declares a delegate that reports a message
/// with a float progress value.
/// </summary>
public enum MB_ObjsToCombineTypes {
	prefabOnly = 0,
	sceneObjOnly = 1,
	dontCare = 2,
}

public delegate void ProgressUpdateDelegate(string msg, float progress);

namespace DigitalOpus.MB.Core {
	public enum MB2_LightmapOptions {
		preserve_current_lightmapping = 0,
		ignore_UV2 = 1,
		copy_UV2_unchanged = 2,
		generate_new_UV2_layout = 3,
	}

	public enum MB2_OutputOptions {
		bakeIntoSceneObject = 0,
		bakeMeshAssetsInPlace = 1,
		bakeIntoPrefab = 2,
	}

	/// <summary>
	/// The numbering differs from MB2_OutputOptions, for example bakeIntoPrefab is 0 here and 2
	/// there, so casting between the two enums changes the meaning.
	/// </summary>
	public enum MB_OutputOptions {
		bakeIntoPrefab = 0,
		bakeMeshsInPlace = 1,
		bakeTextureAtlasesOnly = 2,
		bakeIntoSceneObject = 3,
	}

	public enum MB_RenderType {
		meshRenderer = 0,
		skinnedMeshRenderer = 1,
	}
}
