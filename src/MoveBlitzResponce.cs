using System;
using System.Collections;

public class MoveBlitzResponce : CommonResponse
{
	public int MoveId;
	public int TargetId;
	public int Turn;
	public GameActionData Action;

	public MoveBlitzResponce ()
	{
	}

	public MoveBlitzResponce(Hashtable hash):base(hash)
	{
	}

	public override void FromJson (Hashtable hash)
	{
		base.FromJson (hash);
		// MoveId, TargetId and Turn are read from newEnergy, newMoves and cooldownTimeLeft. Absent
		// keys keep their previous values.
		if (hash.Contains ("newEnergy")) 
			MoveId = (int)hash ["newEnergy"];
		if (hash.Contains ("newMoves")) 
			TargetId = (int)hash ["newMoves"];
		if (hash.Contains ("cooldownTimeLeft")) 
			Turn = (int)hash ["cooldownTimeLeft"];
		if (hash.Contains ("actionData")) 
        {
			Action = MiniJsonExtensions.toObject<GameActionData>((Hashtable)hash ["actionData"]);
		}
	}
}
