using UnityEngine;

/// <summary>
/// A slot of the extra-cards panel: a DragCard released over its collider is dropped into it
/// instead of flying back to its view.
/// </summary>
public class ExtraCardSlot : MonoBehaviour
{
}
