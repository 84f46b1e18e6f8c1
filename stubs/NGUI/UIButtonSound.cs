// Stand-in for NGUI's UIButtonSound: plays a sound on a button's pointer events. Pointer events are not rebuilt, so it
// has nothing to react to; it is switched on and off like any component.
using UnityEngine;

public class UIButtonSound : MonoBehaviour
{
}
