/*
 * Holds one game action as plain data (action id, card id, source and destination points) and
 * converts it to and from a Hashtable keyed by ClientServerConstants names, for exchange between
 * client and server.
 */
using UnityEngine;
using System.Collections;

public class GameActionData : JsonInterface {

    public GameActionData() { }

    public GameActionData(Hashtable data) : base(data) {}

    public int actionUID;
    public int cardUID;
    public Point sourcePoint;
	public Point destinationPoint;

	public static int UNDO_ACTION_UID = 91;
    public static int SUBMIT_MESSAGE_UID = 92;
    public static int UNITINFO_ACTION_UID = 93;

	/// <summary>
	/// Copies only the four action fields into a new instance.
	/// </summary>
	public GameActionData cloneAction()
	{
		GameActionData data = new GameActionData();
		data.actionUID = this.actionUID;
		data.cardUID = this.cardUID;
		data.sourcePoint = this.sourcePoint;
		data.destinationPoint = this.destinationPoint;
		return data;
	}

    /// <summary>
    /// Each key is read only when present, so a table holding just actionUID updates that field and
    /// leaves the others unchanged; point entries are cast to Hashtable before conversion to Point.
    /// </summary>
    public override void FromJson(Hashtable data)
    {
        if (data.Contains(ClientServerConstants.actionUID))
            this.actionUID = (int)data[ClientServerConstants.actionUID];
        if (data.Contains(ClientServerConstants.cardUID))
            this.cardUID = (int)data[ClientServerConstants.cardUID];
        if (data.Contains(ClientServerConstants.sourcePoint))
            this.sourcePoint = MiniJsonExtensions.toObject<Point>(((Hashtable)data[ClientServerConstants.sourcePoint]));
        if (data.Contains(ClientServerConstants.destinationPoint))
            this.destinationPoint = MiniJsonExtensions.toObject<Point>(((Hashtable)data[ClientServerConstants.destinationPoint]));
    }

    /// <summary>
    /// All four fields are written on every call, zero ids included, and the points are stored as
    /// Point values rather than nested Hashtables.
    /// </summary>
    public override void ToJsonObject(Hashtable addToObject)
    {
        addToObject[ClientServerConstants.actionUID] = this.actionUID;
        addToObject[ClientServerConstants.cardUID] = this.cardUID;
        addToObject[ClientServerConstants.sourcePoint] = this.sourcePoint;
        addToObject[ClientServerConstants.destinationPoint] = this.destinationPoint;
    }
}
