/*
 * Holds a store entry's icon and its name, type and description labels; Start and Update do
 * nothing.
 */
using UnityEngine;


public class UnitStoreDescription : MonoBehaviour {

    public UISprite icon;

    public UILabel labelName;
    public UILabel labelType;
    public UILabel labelDescription;
	
	void Start () {
	}
	
	void Update () {
	}
}
