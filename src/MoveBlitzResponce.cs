using System;
using System.Collections;

public class MoveBlitzResponce : CommonResponse
{
	public int moveIndex;
	public int TargetId;
	public int Turn;
	public GameActionData action;

	public MoveBlitzResponce ()
	{
	}

	public MoveBlitzResponce(Hashtable hash):base(hash)
	{
	}

	public override void FromJson (Hashtable hash)
	{
		base.FromJson (hash);
		// moveIndex, TargetId and Turn are read from newEnergy, newMoves and cooldownTimeLeft. Absent
		// keys keep their previous values.
		if (hash.Contains ("newEnergy")) 
			moveIndex = (int)hash ["newEnergy"];
		if (hash.Contains ("newMoves")) 
			TargetId = (int)hash ["newMoves"];
		if (hash.Contains ("cooldownTimeLeft")) 
			Turn = (int)hash ["cooldownTimeLeft"];
		if (hash.Contains ("actionData")) 
        {
			action = MiniJsonExtensions.toObject<GameActionData>((Hashtable)hash ["actionData"]);
		}
	}
}
