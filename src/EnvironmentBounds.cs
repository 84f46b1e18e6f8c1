/*
 * On start it hands its inner and outer bounds to the in-game camera. In the editor it draws them
 * as a green inner box and a red outer box.
 */
using UnityEngine;

public class EnvironmentBounds : MonoBehaviour
{
    public Bounds innerBounds;
    public Bounds outerBounds;

    private void Start()
    {
        InGameCamera.Instance.innerBounds = innerBounds;
        InGameCamera.Instance.outerBounds = outerBounds;
    }

    private void OnDrawGizmos()
    {
        // Gizmos are drawn through the object's local-to-world matrix, so moving, rotating or
        // scaling it moves the drawn boxes too.
        Gizmos.matrix = transform.localToWorldMatrix;

        Gizmos.color = Color.green;
        Gizmos.DrawWireCube(innerBounds.center, innerBounds.size);
        Gizmos.color = Color.clear;
        Gizmos.DrawCube(innerBounds.center, innerBounds.size);

        Gizmos.matrix = transform.localToWorldMatrix;

        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(outerBounds.center, outerBounds.size);
        Gizmos.color = Color.clear;
        Gizmos.DrawCube(outerBounds.center, outerBounds.size);
    }
}
