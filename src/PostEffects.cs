/*
 * Static helpers for image effects: one checks whether the platform can run them at all, and the
 * other builds a material for a shader, or reuses the material passed in if it already uses that
 * shader.
 */
using UnityEngine;

public class PostEffects : MonoBehaviour {
	public static Material CheckShaderAndCreateMaterial (Shader s, Material m2Create) {
		if (m2Create && m2Create.shader == s)
			return m2Create;			
		if (!s) { 
			DebugUtils.LogWarning("Missing shader in " + m2Create);
			return null;
		}
		
		if (!s.isSupported) {
			DebugUtils.LogWarning("The shader " + s.ToString() + " is not supported on this platform. Can not create material.");
			return null;
		}
		
		// DontSave keeps the new material out of saved scenes and automatic unloading, so the
		// caller owns it and must destroy it.
		m2Create = new Material (s); 
		m2Create.hideFlags = HideFlags.DontSave;
		
		return m2Create;
	}

	public static bool CheckSupport (bool needDepth) {
		if (!SystemInfo.supportsImageEffects || !SystemInfo.supportsRenderTextures) {
			Debug.Log("This platform does not support image effects or render textures.");
			return false;
		}
		
		if (needDepth && !SystemInfo.SupportsRenderTextureFormat (RenderTextureFormat.Depth)) {
			Debug.Log("This platform does not support depth textures.");
			return false;
		}
		
		return true;
	}
}
