// Stand-in for NGUI's UIButtonScale: scales a button on hover and press. Pointer events are not rebuilt, so it has
// nothing to react to; it is switched on and off like any component.
using UnityEngine;

public class UIButtonScale : MonoBehaviour
{
}
