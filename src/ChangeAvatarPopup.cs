/*
 * Shows a scrollable grid of avatars and lets the player pick one, then saves and syncs the
 * choice. Each enable clears and rebuilds the grid from the avatar config, then subscribes to a
 * select notification that is dropped again on disable. Only packs the shop knows are shown, and
 * owned packs come first. The notification updates the large preview and records the pick in
 * selectedAvatarUID. The accept handler writes that pick to player prefs, flags the profile dirty
 * and pushes it to the network.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChangeAvatarPopup : MonoBehaviour
{
	public UITexture currentAvatar;

	public GameObject smallAvatar;

	public UIGrid grid;

	private GUIController guiController;

	private int selectedAvatarUID;

	public void OnEnable()
	{
		// Children are walked backwards and detached before Destroy because Destroy is deferred to
		// the end of the frame, so the rebuilt grid would otherwise still hold the old entries.
		for (int j = grid.transform.childCount - 1; j >= 0; j--)
		{
			Transform child = grid.transform.GetChild(j);
			child.parent = null;
			UnityEngine.Object.Destroy(child.gameObject);
		}
		GetAvatarsData();
		Sollavia.RPCHandlersController.AddReaction<int>("NotifySelectAvatar", OnNotifySelectAvatar);
	}

	public void OnDisable()
	{
		Sollavia.RPCHandlersController.RemoveReaction<int>("NotifySelectAvatar", OnNotifySelectAvatar);
	}

	public void OnNotifySelectAvatar(int avatarUID)
	{
		currentAvatar.mainTexture = AvatarsConfig.Instance.GetAvatarByUID(avatarUID).BigIconTexture;
		// The material is created only on first use, so the tint below has a material to be set
		// on, and later calls reuse it.
		if (currentAvatar.material == null)
		{
			Material material = new Material(currentAvatar.shader);
			material.mainTexture = currentAvatar.mainTexture;
			currentAvatar.material = material;
		}
		currentAvatar.material.SetColor("_TintColorTeam1", TeamHelper.GetTeamColor(Team.TEAM_1));
		selectedAvatarUID = avatarUID;
	}

	private void GetAvatarsData()
	{
		AvatarsConfig.Instance.SaveAvatarToParties();
		GameObject gameObject;
		int i;
		AvatarPack avatarPack = default(AvatarPack);
		int num = AvatarsConfig.Instance.GetCurrentAvatar().uid;
		List<AvatarPack> avatarPacks = AvatarsConfig.Instance.avatarPacks;
		List<AvatarPack> list = avatarPacks.FindAll((AvatarPack pack) => ShopController.Instance.GetProduct(pack.sku) != null);
		// Comparing second against first sorts descending on ownership, so packs in the inventory
		// (true) come before packs that are not.
		list.Sort((AvatarPack first, AvatarPack second) => ShopController.Instance.IsProductInInventory(second.sku).CompareTo(ShopController.Instance.IsProductInInventory(first.sku)));
		for (i = 0; i < list.Count; i++)
		{
			avatarPack = list[i];
			foreach (Avatar item in avatarPack.avatars)
			{
				gameObject = (GameObject)UnityEngine.Object.Instantiate(smallAvatar);
				gameObject.transform.parent = grid.transform;
				// Using the grid's instance ID as the toggle group makes all avatar entries
				// mutually exclusive.
				gameObject.GetComponent<UIToggle>().group = grid.transform.GetInstanceID();
				gameObject.GetComponent<AvatarProfileButton>().Init(item, true);
				gameObject.GetComponent<UIDragScrollView>().scrollView = grid.transform.parent.GetComponent<UIScrollView>();
				if (num == item.uid)
				{
					gameObject.GetComponent<UIToggle>().startsActive = true;
				}
				if (ShopController.Instance.IsProductInInventory(avatarPack.sku))
				{
					gameObject.GetComponent<AvatarProfileButton>().Unblock();
				}
				else
				{
					gameObject.GetComponent<AvatarProfileButton>().Block();
				}
			}
		}
		// The preview is filled directly here only when the current avatar is the default one.
		if (num == AvatarsConfig.Instance.GetDefaultAvatarUID())
		{
			OnNotifySelectAvatar(num);
		}
		grid.Reposition();
	}

	public void OnAcceptChangesEvent()
	{
		PlayerPrefsExt.SetInt(Constants.KeySelectedAvatarID, selectedAvatarUID);
		PlayerPrefsExt.Save();
		NetworkController.IsProfileDirty = true;
		EventManager.Instance.DispatchEvent(Constants.EventAvatarChanged);
		NetworkController.Instance.UpdateProfile();
		PopupStack.Instance.ClosePopUp();
	}

	public void OnBuyAvatarsEvent()
	{
		PopupStack.Instance.ClosePopUp();
		Sollavia.RPCHandlersController.ExecuteReaction(Consts.GO_TO_SHOP);
	}
}
