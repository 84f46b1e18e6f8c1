/*
 * Keeps a clipped panel's width equal to the horizontal gap between two marker transforms. It
 * caches their x positions and rewrites the clip range only on frames where either marker has
 * moved.
 */
using UnityEngine;


public class DraggablePanelFullWidth : MonoBehaviour
{
    public Transform leftElement;
    public Transform rightElement;

    private UIPanel panel;

    private float leftHorizontal = 0;
    private float rightHorizontal = 0;

    private void Awake()
    {
        panel = gameObject.GetComponent<UIPanel>();
        // Caching in Awake means the clip is first updated only after a marker moves.
        leftHorizontal = leftElement.localPosition.x;
        rightHorizontal = rightElement.localPosition.x;
    }

    private void Update()
    {
        if (panel != null)
        {
            if (leftHorizontal != leftElement.localPosition.x || rightHorizontal != rightElement.localPosition.x)
            {
                Vector4 clip = panel.clipRange;
                // Only the width changes: with left at -200 and right at 300 the width becomes
                // 500. Centre and height stay as they were.
                clip.z = rightElement.localPosition.x - leftElement.localPosition.x;

                leftHorizontal = leftElement.localPosition.x;
                rightHorizontal = rightElement.localPosition.x;

                panel.clipRange = clip;
            }
        }
    }
}
