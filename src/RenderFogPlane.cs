/*
 * Each frame, builds rays from the camera to its four far-plane corners and packs them as matrix
 * rows for the fog material, along with the camera position. It also places this plane just past
 * the near clip plane, scaled to the near-plane rectangle. If the shader or render-texture
 * features are unsupported, the component disables itself, and OnDisable then hides the renderer.
 */
using UnityEngine;

// Algorithm take from Fog.shader code;
// rayLength = Mathf.Sqrt(near*near + (1.0f + alpha * alpha) * dot) * farDividedByNear;
// depth = linear01Depth * rayLength;

[ExecuteInEditMode]
public class RenderFogPlane : MonoBehaviour {
	//Camera for actual rendering.
	public Camera cameraForRay;
	Matrix4x4 rayMatrix;
	float cameraNear;
	float cameraFar;
	float cameraFov;
	float cameraAspect = 1.333333f;
	Mesh _mesh;

	void OnEnable () {
		renderer.enabled = true;		
		
		if (!_mesh)
		{
			_mesh = GetComponent<MeshFilter>().sharedMesh;
		}
		
		if (_mesh)
		{
			// Gives each of the four vertices a distinct UV; Unity requires the array length to
			// match the mesh's vertex count.
			Vector2[] uv = new Vector2[] { new Vector2(1,1),new Vector2(0,0),new Vector2(2,2),new Vector2(3,3) };
			_mesh.uv = uv;
		}
		
		if ( !cameraForRay ) 
		{
			cameraForRay = Camera.main;
		}
		
		
	}
	
	bool DisableIfNotSupported() {
		if (!IsRenderingSupported()) {
			enabled = false;
			return true;
		}
		return false;
	}
	
	void OnDisable () {	
		renderer.enabled = false;
	}
	
	bool IsRenderingSupported() {
		return renderer.sharedMaterial.shader.isSupported &&
			SystemInfo.supportsImageEffects && SystemInfo.supportsRenderTextures && SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.Depth);
	}
	
	void Update () {
		if (DisableIfNotSupported()) {
			enabled = false;
			return;
		}
		if (!renderer.enabled) {
			return;
		}
		rayMatrix = Matrix4x4.identity;
		cameraNear = cameraForRay.nearClipPlane;
		cameraFar = cameraForRay.farClipPlane;
		cameraFov = cameraForRay.fieldOfView;
		cameraAspect = cameraForRay.aspect;
			
		float halfFov = cameraFov * 0.5f;
		Vector3 toRight = cameraForRay.transform.right * cameraNear * Mathf.Tan (halfFov * Mathf.Deg2Rad) * cameraAspect;
		Vector3 toTop = cameraForRay.transform.up * cameraNear * Mathf.Tan (halfFov * Mathf.Deg2Rad);
	
		Vector3 topLeft = (cameraForRay.transform.forward * cameraNear - toRight + toTop);
		// The corner ray length times far/near reaches the far plane, e.g. magnitude 1.2, near 1
		// and far 100 give 120.
		float cameraScale = topLeft.magnitude * cameraFar / cameraNear;
		// Sits 0.0001 beyond the near plane so the camera does not clip the plane.
		transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, cameraNear + 0.0001f);
		transform.localScale = new Vector3((toRight*0.5f).magnitude, 1f, (toTop*0.5f).magnitude);
		transform.localRotation.eulerAngles.Set(270,0,0);
		topLeft.Normalize(); topLeft *= cameraScale;
		
		Vector3 topRight = (cameraForRay.transform.forward * cameraNear + toRight + toTop);
		topRight.Normalize(); topRight *= cameraScale;
		
		Vector3 bottomRight = (cameraForRay.transform.forward * cameraNear + toRight - toTop);
		bottomRight.Normalize(); bottomRight *= cameraScale;
		
		Vector3 bottomLeft = (cameraForRay.transform.forward * cameraNear - toRight - toTop);
		bottomLeft.Normalize(); bottomLeft *= cameraScale;
		
		// Rows are stored clockwise from the top left: topLeft, topRight, bottomRight, bottomLeft.
		rayMatrix.SetRow (0, topLeft);
		rayMatrix.SetRow (1, topRight);
		rayMatrix.SetRow (2, bottomRight);
		rayMatrix.SetRow (3, bottomLeft);
		
		renderer.sharedMaterial.SetMatrix("FrustumCornerMatrix", rayMatrix);
		renderer.sharedMaterial.SetVector("PlaneCenter", cameraForRay.transform.position);
		

	}
}
