/*
 * Holds one Facebook friend entry that is read from and written to JSON hashtables, plus the
 * matching in-game friend, which FacebookController sets.
 */
using System.Collections;
using UnityEngine;

public class FacebookFriendInfo : JsonInterface 
{
	public long	   				uid;
	public string				name;
	public string 				first_name;
	public string 				last_name;
	public string 				pic_square;
	public bool 				is_app_user;
  public PreferencesResponse  ingameFriend;

	public FacebookFriendInfo() : base() {}

	public FacebookFriendInfo(Hashtable table) : base(table){ }

	public override void FromJson(System.Collections.Hashtable json)
	{
    // Only keys present in the table are assigned, so missing ones keep their earlier values; a
    // present value of the wrong type makes its cast throw.
    if(json.Contains("uid"))
      this.uid = json.GetLong("uid");

    if(json.Contains("name"))
      this.name = (string) json["name"];

		if (json.Contains ("first_name"))
			this.first_name = (string)json["first_name"];

		if (json.Contains ("last_name"))
			this.last_name = (string)json["last_name"];

		if (json.Contains ("pic_square"))
			this.pic_square = (string)json["pic_square"];
    	
		if (json.Contains ("is_app_user"))
			this.is_app_user = (bool)json["is_app_user"];
	}
	
	public override void ToJsonObject(System.Collections.Hashtable table)
    {
    // All six JSON fields are written, nulls included, but ingameFriend is not.
    table["uid"] = this.uid;
    table["name"] = this.name;
    table["first_name"] = this.first_name;
    table["last_name"] = this.last_name;
    table["pic_square"] = this.pic_square;
    table["is_app_user"] = this.is_app_user;
  }
}
