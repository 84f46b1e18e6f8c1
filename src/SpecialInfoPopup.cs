/*
 * Component that only holds an infoPopup object reference, assignable in the inspector.
 */
using UnityEngine;

public class SpecialInfoPopup : MonoBehaviour
{
	public GameObject infoPopup;
}
