// Stand-in for NGUI's UIDragObject: moves an object when it is dragged. Pointer events are not rebuilt, so it has
// nothing to react to; it is switched on and off like any component.
using UnityEngine;

public class UIDragObject : MonoBehaviour
{
}
