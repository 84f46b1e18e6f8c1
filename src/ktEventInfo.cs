/*
 * A record of six string fields that XML serialization maps to named elements and that the JSON
 * methods copy into and out of a Hashtable. Every field starts as an empty string, and a new
 * instance can be built field by field from another one.
 */
using System;
using System.Collections;
using System.Xml;
using System.Xml.Serialization;

using UnityEngine;

public class ktEventInfo :JsonInterface{
	[XmlElement("id")]public string id = string.Empty;
	[XmlElement("eventName")]public string eventName = string.Empty;
	[XmlElement("subtype1")]public string subtype1 = string.Empty;
	[XmlElement("subtype2")]public string subtype2 = string.Empty;
	[XmlElement("subtype3")]public string subtype3 = string.Empty;
	[XmlElement("l")]public string l = string.Empty;
	public ktEventInfo(){}
	/// <summary>
	/// Copies all six fields; a null clone throws NullReferenceException.
	/// </summary>
	public ktEventInfo(ktEventInfo clone){
		this.id 			= clone.id;
		this.eventName 		= clone.eventName;
		this.subtype1 		= clone.subtype1;
		this.subtype2 		= clone.subtype2;
		this.subtype3 		= clone.subtype3;
		this.l 				= clone.l;
	}
	
	/// <summary>
	/// Writes five fields under keys from ac.lk; id is left out of the table.
	/// </summary>
	public override void ToJsonObject(Hashtable table) {
		table[ac.lk(1168654586)] = this.eventName;				
		table[ac.lk(1168698091)] = this.subtype1;
		table[ac.lk(1168698104)] = this.subtype2;
		table[ac.lk(1168698057)] = this.subtype3;
		table[ac.lk(1168675252)] = this.l;
	}
	
	/// <summary>
	/// Reads back under the same keys, leaving any field whose key is missing unchanged; a
	/// non-string value throws InvalidCastException on the cast.
	/// </summary>
	public override void FromJson(Hashtable table) {
		if (table.Contains(ac.lk(1168654586)))
			this.eventName = (string)table[ac.lk(1168654586)];

		if (table.Contains(ac.lk(1168698091)))
			this.subtype1 = (string)table[ac.lk(1168698091)];

		if (table.Contains(ac.lk(1168698104)))
			this.subtype2 = (string)table[ac.lk(1168698104)];

		if (table.Contains(ac.lk(1168698057)))
			this.subtype3 = (string)table[ac.lk(1168698057)];

		if (table.Contains(ac.lk(1168675252)))
			this.l = (string)table[ac.lk(1168675252)];
	}
	

}
