// Stand-in for NGUI's UIDragScrollView: lets drags on its object scroll the given scroll view (dragging is not rebuilt).
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}
