using UnityEngine;
using Xunit;

public class BusTests : PlayerTest
{
	static readonly Color HostMain = new Color32(40, 90, 200, 255);
	static readonly Color HostGreen = new Color32(50, 170, 70, 255);
	static readonly Color GuestMain = new Color32(200, 50, 40, 255);

	[Fact]
	public void AColourPickedOnAProfileButtonReachesTheColourPopupAndIsKeptOnAccept()
	{
		var popup = OpenColourPopup();
		Assert.Same(popup.gameObject, PopupStack.CurrentPopup);

		popup.hostColorSprites[1].SM_OnActivate(true);
		popup.mainGuestColorSprite.SM_OnActivate(true);
		popup.OnAcceptChangesEvent();
		PlayerLoop.RunFrame();

		Assert.Equal(HostGreen, TeamHelper.GetTeamColor(Team.TEAM_1));
		Assert.Equal(GuestMain, TeamHelper.GetTeamColor(Team.TEAM_2));
		Assert.False(PopupStack.popupsOpen);
		Assert.True(popup == null);
	}

	[Fact]
	public void AHiddenColourPopupNoLongerHearsThePicks()
	{
		var popup = OpenColourPopup();
		popup.hostColorSprites[1].SM_OnActivate(true);
		popup.mainGuestColorSprite.SM_OnActivate(true);

		popup.gameObject.SetActive(false);
		popup.mainHostColorSprite.SM_OnActivate(true);
		popup.gameObject.SetActive(true);
		popup.OnAcceptChangesEvent();

		Assert.Equal(HostGreen, TeamHelper.GetTeamColor(Team.TEAM_1));
	}

	[Fact]
	public void ASendReachesTheListenersWhoseParametersTakeItsArguments()
	{
		const string key = "BusTests.typed";
		BaseProductConfig bought = null;
		int counts = 0, bare = 0, pairs = 0;
		Callback<BaseProductConfig> onConfig = c => bought = c;
		Callback<int> onCount = n => counts++;
		Callback onBare = () => bare++;
		Callback<GameSettings.Options, object> onOption = (o, v) => pairs += (bool)v ? 1 : 0;
		Messenger.AddListener(key, onConfig);
		EventManager.AddListener(key, onCount);
		N.AddListener(key, onBare);
		EventBus.AddEvent(key, onOption);
		try
		{
			TeamConfig team = TeamsConfig.Instance.getTeamById(2);
			MAFE.Dispatch(key, team);
			Assert.Same(team, bought);
			Assert.Equal(0, counts);
			Assert.Equal(0, bare);

			EventManager.SendEvent<TeamConfig>(key, null);
			Assert.Null(bought);
			Assert.Equal(0, counts);

			EventMessenger.TriggerEvent(key, GameSettings.Options.SOUND_MUTE, true);
			Assert.Equal(1, pairs);
			N.Emit(key);
			Assert.Equal(1, bare);
			Assert.Equal(0, counts);
		}
		finally
		{
			Messenger.RemoveListener(key, onConfig);
			EventManager.RemoveListener(key, onCount);
			N.RemoveListener(key, onBare);
			EventBus.RemoveListener(key, onOption);
		}
		Assert.False(EventBus.Listeners.ContainsKey(key));
	}

	/// <summary>The profile's colour popup, pushed on the popup stack the way ProfileForm opens it.</summary>
	static ChangeColorPopup OpenColourPopup()
	{
		var stackObject = PlayerLoop.CreateSceneObject("PopupStack", typeof(PopupStack));
		stackObject.GetComponent<PopupStack>().shaderSimple.AddComponent<UIButtonMessage>();
		stackObject.SetActive(true);

		var prefab = PlayerLoop.CreateSceneObject("ChangeColorPopup", typeof(Popup), typeof(ChangeColorPopup));
		var template = prefab.GetComponent<ChangeColorPopup>();
		template.mainHostColorSprite = ColourButton(prefab, "mainHost");
		template.mainGuestColorSprite = ColourButton(prefab, "mainGuest");
		template.hostColorSprites.Add(ColourButton(prefab, "host0"));
		template.hostColorSprites.Add(ColourButton(prefab, "host1"));

		var go = (GameObject)Object.Instantiate(prefab);
		PopupStack.Instance.AddPopUp(go);
		PlayerLoop.RunFrame();
		return go.GetComponent<ChangeColorPopup>();
	}

	static TeamColorProfileButton ColourButton(GameObject popup, string name)
	{
		var button = PlayerLoop.CreateSceneObject(name, typeof(TeamColorProfileButton), typeof(UIToggle));
		button.transform.parent = popup.transform;
		button.SetActive(true);
		return button.GetComponent<TeamColorProfileButton>();
	}
}
