/*
 * Shows exactly one of the quick and standard objects and exactly one of the casual and ranked
 * objects, based on two flags.
 */
using UnityEngine;

public class GameTypeIndicator : MonoBehaviour
{
	public GameObject quick;
	public GameObject standard;
	
	public GameObject casual;
	public GameObject ranked;
	
	public void SetType(bool isQuick, bool isRanked)
	{	
		quick.SetActive(isQuick);		
		standard.SetActive(!isQuick);
		
		ranked.SetActive(isRanked);		
		casual.SetActive(!isRanked);
	}
}
