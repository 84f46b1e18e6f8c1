/*
 * Team card in a centering list used for account creation. A click centers the card through the
 * parent UICenterOnChild, and when centering finishes, the card that ended up in the center checks
 * its toggle and sends SelectedTeam with its TeamConfig. The centering reference comes from
 * SetCenterOnChildReference or is looked up in parents on the first click, and the finished
 * handler is attached then and on each enable. SetTeam hides the card when the shop has no product
 * for the team, or when the product is unlocked but not selected.
 */
using Audio;
using UnityEngine;

public class TeamCreateAccount : MonoBehaviour
{
	public TeamConfig team;

	public UISprite icon;

	public UISprite glow;

	private bool IsSelected;

	public AudioClip cardSelected;

	private UICenterOnChild centerOnChildScript;

	public void SetTeam(TeamConfig team)
	{
		this.team = team;
		this.icon.spriteName = this.team.icon;
		this.CheckIfEnabled();
	}

	public void OnEnable()
	{
		MessageController.AddListener("ResetToBaseState", new Callback(this.OnResetToBaseState));
		if (this.centerOnChildScript != null)
		{
			this.centerOnChildScript.onFinished += new SpringPanel.OnFinished(this.SM_ChangeSelectedTeam);
		}
	}

	public void OnDisable()
	{
		MessageController.RemoveListener("ResetToBaseState", new Callback(this.OnResetToBaseState));
		if (this.centerOnChildScript != null)
		{
			this.centerOnChildScript.onFinished -= new SpringPanel.OnFinished(this.SM_ChangeSelectedTeam);
		}
	}

	public void SM_ChangeSelectedTeam()
	{
		// onFinished reaches every subscribed card, so only the one now centered reacts.
		if (this.centerOnChildScript != null && base.gameObject == this.centerOnChildScript.centeredObject)
		{
			base.gameObject.GetComponent<UIToggle>().value = true;
			MessageController.SendMessage("SelectedTeam", this.team);
		}
	}

	public void OnResetToBaseState()
	{
		if (this.IsSelected)
		{
			this.IsSelected = false;
			TweenScale.Begin(base.gameObject, 0.05f, new Vector3(1f, 1f, 1f));
		}
	}

	private void OnClick()
	{
		if (this.centerOnChildScript == null)
		{
			this.centerOnChildScript = NGUITools.FindInParents<UICenterOnChild>(base.gameObject);
			if (this.centerOnChildScript != null)
			{
				this.centerOnChildScript.onFinished += new SpringPanel.OnFinished(this.SM_ChangeSelectedTeam);
			}
		}
		if (this.centerOnChildScript != null)
		{
			this.centerOnChildScript.CenterOn(base.transform);
			SoundManager.Instance.PlaySound(new Sound(this.cardSelected));
		}
	}

	public void CheckIfEnabled()
	{
		// The team id is cast directly to a shop product id, so each team id must equal its
		// product id.
		Product product = ShopController.Instance.GetProduct((ShopController.ProductIDs)this.team.id);
		if (product == null || (product.unlocked == 1 && product.selected == 0))
		{
			base.gameObject.SetActive(false);
		}
	}

	public void SetCenterOnChildReference(UICenterOnChild centerOn)
	{
		this.centerOnChildScript = centerOn;
		if (this.centerOnChildScript != null)
		{
			this.centerOnChildScript.onFinished += new SpringPanel.OnFinished(this.SM_ChangeSelectedTeam);
		}
	}
}
