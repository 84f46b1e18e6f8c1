/// <summary>
/// Holds open and close Vector3 values, defaulting to one and zero.
/// </summary>
public class ShadeTweeningValues : UnityEngine.MonoBehaviour {
    public UnityEngine.Vector3 openValue = UnityEngine.Vector3.one;
    public UnityEngine.Vector3 closeValue = UnityEngine.Vector3.zero;
}
