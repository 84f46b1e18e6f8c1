// Stand-in for the Highlighting System's HighlightableObject: nothing is rendered here, the component keeps the highlight state set on it.
using UnityEngine;

public class HighlightableObject : MonoBehaviour
{
    public bool occluder { get; private set; }
    public bool constantly { get; private set; }
    public Color constantColor { get; private set; }

    public void OccluderOn() { occluder = true; }

    public void OccluderOff() { occluder = false; }

    public void ConstantOn(Color color)
    {
        constantly = true;
        constantColor = color;
    }

    /// <summary>Picks up the object's renderers again after they changed; there are no materials to swap here.</summary>
    public void ReinitMaterials() { }
}
