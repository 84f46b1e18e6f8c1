/*
 * Lets a skinned mesh show only some of its submeshes and merges those that share a material.
 * SubMesh entries record a name, material and enabled flag and point back to their controller;
 * changing a flag either rebuilds at once or sets needRebuild. RebuildMesh copies the stored
 * original mesh, groups the triangles of enabled entries by material into one submesh each, and
 * gives the renderer the new mesh and materials. Disabling the component puts the original mesh
 * back, and show and hide requests by name are sent as commands to the game controller.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// SubmeshController.
/// This class customize rendering of a mesh, allowing using different materials on submeshes.
/// You can also assign callbacks on submesh changes.
/// </summary>
[System.Serializable]
public class SubMesh {
	public string name;
	public int index;
	public Material material;
	
	[SerializeField]
	private SubMeshController _controller;
	
	[SerializeField]
	private bool _enabled = true;
	
	//constructor
	public SubMesh (SubMeshController controller, string sm_name, int sm_index, Material sm_material) : base() {
		//save the refernce to the class that will call its callbacks
		_controller = controller;
		name = sm_name;
		index = sm_index;
		material = sm_material;
	}
	
	public bool Enabled {
		get {
			return _enabled;
		}
		set {
			// The property rebuilds at once; SetEnabled with defer set lets several changes share
			// one later rebuild.
			if (value != _enabled) {
				SetEnabled (value,false);
			}
		}
	}
		
	/// <summary>
	/// Sets the enabled.
	/// </summary>
	/// <param name="enbl">If set to <c>true</c> enbl.</param>
	/// <param name="defer">If set to <c>true</c> defer.</param>
	public void SetEnabled (bool enbl, bool defer) {
		if (enbl != _enabled) {
			_enabled = enbl;
			
			// Without a controller only the flag changes.
			if (_controller != null) {
                if (defer) {
                    _controller.needRebuild = true;
                } else {
                    _controller.RebuildMesh();
                }
			}
		}
	}


}

/// <summary>
/// Custom materials on submeshes.
/// Callbacks.
/// </summary>
[ExecuteInEditMode]
public class SubMeshController : MonoBehaviour {
    [HideInInspector]
    public bool needRebuild = false;
    

	/// <summary>
	/// A list position must match the submesh index in the stored mesh, since RebuildMesh reads
	/// triangles by position and not by the index field.
	/// </summary>
	public List<SubMesh> submeshes = new List<SubMesh>(0);
	
	[SerializeField]
	private Mesh _sharedMesh;
	
	/// <summary>
	/// Mesh made by the last rebuild, kept so the next rebuild can destroy it.
	/// </summary>
	private Mesh _builtMesh;

    /// <summary>
    /// Number of rebuilds and total seconds they took, summed over all controllers.
    /// </summary>
    public static int rcount = 0;
    public static float rfloat = 0;
	
	
	private Callback ChangedDelegates;
	
	/// <summary>
	/// Registers callbacks.
	/// </summary>
	public event Callback onChanged
	{
		add {
			ChangedDelegates += value;
		}
		
		remove {
			ChangedDelegates -= value;
		}
	}
	
	/// <summary>
	/// Must run before a rebuild can change anything, since RebuildMesh leaves the renderer alone
	/// while the stored mesh is null.
	/// </summary>
	public void StoreOriginalMesh() {
		SkinnedMeshRenderer mr = GetComponent<SkinnedMeshRenderer>();
		
		_sharedMesh = mr.sharedMesh;
	}
	
	/// <summary>
	/// Adds the submesh.
	/// </summary>
	/// <param name="name">Name.</param>
	/// <param name="index">Index.</param>
	/// <param name="mat">Mat.</param>
	public void AddSubmesh (string name, int index, Material mat) {
		submeshes.Add(new SubMesh(this,name,index,mat));
	}
	
	private int EnabledCount () {
		int count = 0;
		for (int i = 0; i < submeshes.Count; i++) {
			if (submeshes[i].Enabled) {
				count++;
			}
		}
		return count;
	}
	
	public SubMesh GetSubMesh (string name) {
		for (int i = 0; i < submeshes.Count; i++) {
			if (submeshes[i].name == name) {
				return submeshes[i];
			}
		}
		return null;
	}
	
	void OnEnable () {
        RebuildMesh();
    }

    void OnDisable()
    {
		// Puts back the original mesh so a disabled component leaves the renderer showing it.
		GetComponent<SkinnedMeshRenderer>().sharedMesh = _sharedMesh;
	}
	
	/// <summary>
	/// This function builds a mesh 
	/// </summary>
	public void RebuildMesh () {
		// While the grid loads or a replay runs, the rebuild is skipped and needRebuild stays set
		// for a later call; change callbacks do not fire then.
		if (GridManager.Instance!=null && GridManager.Instance.Grid!=null && GridManager.Instance.Grid.IsLoading) {
			needRebuild = true;
			return;
		}
		
		if (GameController.Instance!=null) {
            if (GameController.Instance.IsReplaying() || GameController.Instance.SkipReplay)
			{
				needRebuild = true;
				return;
            }
		}

        needRebuild = false;
	
		int i = 0;
		int j;
		SubMesh sm;
		
		int submeshCount;
		List<Material> materials;
		Mesh tempSrcMesh;
		int[] triangleCount;
		int subMeshIndex;
		int[] triangles;
		float drawStart = Time.realtimeSinceStartup;
		SkinnedMeshRenderer mr = GetComponent<SkinnedMeshRenderer>();
		
		if (mr != null && _sharedMesh != null) {
			i = 0;
			j = 0;
			materials = new List<Material>();
			
			i = 0;
			j = submeshes.Count;
			for (; i<j; i++) {
				sm = submeshes[i];
				
				if (sm.Enabled) {
					// Each distinct material of an enabled entry gets one output submesh, in order
					// of first use. Example: A with X, B with Y and C with X, all enabled, give
					// materials X then Y.
					if (!materials.Contains(sm.material)) {
						materials.Add(sm.material);
					}
				}
			}
			
			tempSrcMesh = (Instantiate (_sharedMesh)) as Mesh;
			
			
			triangleCount = new int[materials.Count];
			
			i = 0;
			j = triangleCount.Length;
			for (; i<j; i++) {
				triangleCount[i] = 0;
			}
			
			i = 0;
			j = submeshes.Count;
			for (; i<j; i++) {
				sm = submeshes[i];
				if (sm.Enabled) {
					// Continuing the example, slot 0 gets the index counts of submeshes 0 and 2,
					// and slot 1 that of submesh 1.
					triangleCount[materials.IndexOf(sm.material)] += tempSrcMesh.GetTriangles(i).Length;
				}
			}
			
			int submeshesCount = submeshes.Count;
			i = 0;
			j = triangleCount.Length;
			for (; i<j; i++) {
				triangles = new int[triangleCount[i]];
				subMeshIndex = 0;
				for (int k = 0; k < submeshesCount; k++) {
					sm = submeshes[k];
				
					if (sm.Enabled) {
						if (sm.material == materials[i]) {
							tempSrcMesh.GetTriangles(k).CopyTo(triangles,subMeshIndex);
							subMeshIndex += tempSrcMesh.GetTriangles(k).Length;
						}
					}
				}

				tempSrcMesh.SetTriangles(triangles,i);
			}
	
			// Setting subMeshCount to the number of materials drops any source submeshes past the
			// merged ones.
			tempSrcMesh.subMeshCount = materials.Count;
			
            mr.sharedMesh = tempSrcMesh;
			if (_builtMesh != null) {
				if (Application.isPlaying) {
					// Destroy is used in play mode and DestroyImmediate in the editor, where the
					// component also runs.
					Destroy(_builtMesh);
				} else {
					DestroyImmediate(_builtMesh);
				}
			}
			_builtMesh = tempSrcMesh;
			mr.sharedMaterials = materials.ToArray();
			
			tempSrcMesh.Optimize();
		}
		
		// Fires after any rebuild that was not skipped, even when there was no renderer or stored
		// mesh to rebuild.
		if (ChangedDelegates != null) {
			ChangedDelegates();
		}
        rcount++;
        rfloat += Time.realtimeSinceStartup - drawStart;

	}
	
	public void SetCIModel(string name, bool visibility){
		SubMesh s = GetSubMesh(name);
		if (s!=null) {
			// Only a hidden submesh gets a show command; visibility is passed as the command's
			// immediate flag.
			if (!s.Enabled) {
				SubmeshChangeCommand cmd = new SubmeshChangeCommand();
				cmd.operand=s;
				cmd.isImmediate=visibility;
				cmd.operation = SubmeshChangeCommand.SubmeshOperation.SHOW;
				GameController.Instance.ExecuteCommand(cmd);
			}
		} else {
			DebugUtils.LogError("Submesh not found: " + name);	
		}
	}
	
	public void SetCIModeModel(string name, bool visibility){
		SubMesh s = GetSubMesh(name);
		if (s!=null) {
			// Only a visible submesh gets a hide command, again with visibility as the immediate
			// flag.
			if (s.Enabled) {
				SubmeshChangeCommand cmd = new SubmeshChangeCommand();
				cmd.operand=s;
				cmd.isImmediate=visibility;
				cmd.operation = SubmeshChangeCommand.SubmeshOperation.HIDE;
				GameController.Instance.ExecuteCommand(cmd);
			}
		} else {
			DebugUtils.LogError("Submesh not found: " + name);	
		}
	}
}
