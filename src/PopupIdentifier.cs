/*
 * Tags a popup object with the kind of popup it shows.
 */
using UnityEngine;

public class PopupIdentifier : MonoBehaviour {
	public enum PopupType{
		Unknown,
		BlitzSearchOpponent,
		UserInfo,
		TeacherChallenges,
		ChallengeHasBeenMade,
		Crash,
		ErrorCommunication,
		Purchase
	}
	
	public PopupType popupType;
}
