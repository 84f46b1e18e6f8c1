/*
 * Records its own game object as the shared root and, on Awake, builds three named child
 * containers under it, which other code reaches through the static fields.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Examples/HUD Root")]
public class HUDRoot : MonoBehaviour
{
    // The game object we're creating/recreating
    public static GameObject RootObject;

    // The top-level game objects. All nodes will be attached here.
    public static GameObject helpBalloonContainerForUnits;
    public static GameObject helpBalloonContainerForControles;
    public static GameObject pointersOnUnitsContainer;
    
	void Awake ()
	{
		RootObject = gameObject;

		helpBalloonContainerForUnits = new GameObject($"HelpBalloonContainerForUnits");
		helpBalloonContainerForUnits.transform.parent = RootObject.transform;
		// Both help balloon containers get a UIPanel at depth 10, but the pointers container gets
		// no panel.
		helpBalloonContainerForUnits.AddComponent<UIPanel>().depth = 10;
		// All three containers are put on layer 16.
		helpBalloonContainerForUnits.layer = 16;
        
		helpBalloonContainerForControles = new GameObject($"HelpBalloonContainerForControles");
		helpBalloonContainerForControles.transform.parent = RootObject.transform;
		helpBalloonContainerForControles.AddComponent<UIPanel>().depth = 10;
		helpBalloonContainerForControles.layer = 16;

        pointersOnUnitsContainer = new GameObject($"PointersOnUnitsContainer");
        pointersOnUnitsContainer.transform.parent = RootObject.transform;
        pointersOnUnitsContainer.layer = 16;
	}
	
}
