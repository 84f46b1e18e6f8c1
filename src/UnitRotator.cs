/*
 * Turns its unit once at Start by a randomly picked multiple of stepAngle, added to the unit's
 * current Rotation.
 */
using UnityEngine;

public class UnitRotator : MonoBehaviour {
    public int stepAngle = 60;

	void Start () {
        BetterList<int> amgles = new BetterList<int>();

        // With stepAngle 60 the list holds 0, 60, 120, 180, 240 and 300.
        for (int i = 0; i < 360; i += stepAngle)
            amgles.Add(i);
        
        this.gameObject.GetComponent<BaseUnit>().Rotation += amgles[Random.Range(0, amgles.size - 1)];
	}

	void Update () {
	
	}
}
