// Stand-in for the HUD Text add-on's UIFollowTarget: keeps its UI object over the screen position of a 3D target,
// showing its children only while the target is in view.
using UnityEngine;

public class UIFollowTarget : MonoBehaviour
{
	/// <summary>The 3D object followed.</summary>
	public Transform target;

	Camera mGameCamera;
	Camera mUICamera;
	bool mVisible = true;

	void LateUpdate ()
	{
		if (target == null) return;
		if (mGameCamera == null) mGameCamera = NGUITools.FindCameraForLayer(target.gameObject.layer);
		if (mUICamera == null) mUICamera = NGUITools.FindCameraForLayer(gameObject.layer);
		if (mGameCamera == null || mUICamera == null) return;

		Vector3 pos = mGameCamera.WorldToViewportPoint(target.position);
		bool visible = pos.z > 0f && pos.x >= 0f && pos.x <= 1f && pos.y >= 0f && pos.y <= 1f;
		if (visible)
		{
			pos = mUICamera.ViewportToWorldPoint(pos);
			Transform trans = transform;
			pos = trans.parent != null ? trans.parent.InverseTransformPoint(pos) : pos;
			pos.x = Mathf.Round(pos.x);
			pos.y = Mathf.Round(pos.y);
			pos.z = 0f;
			trans.localPosition = pos;
		}
		if (mVisible != visible)
		{
			mVisible = visible;
			Transform trans = transform;
			for (int i = 0; i < trans.childCount; ++i) trans.GetChild(i).gameObject.SetActive(visible);
		}
	}
}
