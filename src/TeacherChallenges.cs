using UnityEngine;

public class TeacherChallenges : MonoBehaviour
{
	public UILabel title;

	public UILabel description;

	public UITexture icon;

	public UITexture teacher;

	private Challenge challenge;

	/// <summary>
	/// Challenge must be non-null; its texts are localization keys and its images are resource
	/// paths.
	/// </summary>
	public void UpdateView(Challenge challenge)
	{
		this.challenge = challenge;
		this.title.text = Localization.Localize(challenge.name);
		this.description.text = Localization.Localize(challenge.extendedDescription);
		string path = challenge.teacher;
		this.teacher.mainTexture = (ResourcesHelper.Load(path, typeof(Texture)) as Texture);
		this.icon.mainTexture = (ResourcesHelper.Load(challenge.icon, typeof(Texture)) as Texture);
	}

	public void SM_EnterChallenge()
	{
		MessageController.SendMessage(EventType.Challenges_AttemptChallenge, this.challenge);
		PopupStack.Instance.ClosePopUp();
	}

	/// <summary>
	/// The teacher has done showing the mission (the map's right button, or the map closing): the
	/// popup closes as its cancel closes it.
	/// </summary>
	private void ShowHimDone()
	{
		this.GetComponent<Popup>().SM_ClosePopup();
	}

	/// <summary>
	/// Releases the textures loaded in UpdateView when the view goes away.
	/// </summary>
	private void OnDestroy()
	{
		ResourcesHelper.Unload(this.teacher.mainTexture);
		ResourcesHelper.Unload(this.icon.mainTexture);
	}
}
