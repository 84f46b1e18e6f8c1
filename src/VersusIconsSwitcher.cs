/*
 * Shows exactly one of two objects, ranked or unranked. OnEnable reapplies the stored choice when
 * the object is enabled again.
 */
using UnityEngine;

public class VersusIconsSwitcher : MonoBehaviour
{
    public GameObject ranked, unranked;

    private bool isRanked;

    public bool IsRanked
    {
        set
        {
            isRanked = value;
            ranked.SetActive(value);
            unranked.SetActive(!value);
        }
    }

    public void OnEnable()
    {
        IsRanked = isRanked;
    }
}
