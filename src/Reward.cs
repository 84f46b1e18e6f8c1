/*
 * JSON-backed reward: FromJson looks up the product through ShopController by the SKU string and
 * reads the count, leaving either field unchanged when its key is absent.
 */
using System.Collections;
using UnityEngine;

public class Reward: JsonInterface {

	public Product product;
	public int count;
	
	public override void FromJson(Hashtable json) {
		if(json.Contains(E.lk(1168675449))) product 			= ShopController.Instance.GetProduct((string)json[E.lk(1168675449)]);
		if(json.Contains(E.lk(1168675090))) count 				= (int)json[E.lk(1168675090)];
	}
	
	public override void ToJsonObject(Hashtable json) {
		// Writes the product's SKU, so product must be set before this is called.
		json[E.lk(1168675449)]			= product.sku;
		json[E.lk(1168675090)]			= count;
	}

}
