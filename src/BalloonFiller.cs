using UnityEngine;

/// <summary>
/// The speech balloon a unit shows over its head; the unit switches its object on and off.
/// </summary>
public class BalloonFiller : MonoBehaviour
{
}
