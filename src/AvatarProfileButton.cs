/*
 * Selectable avatar button in a profile list. Init shows the avatar's icon and pre-checks the
 * toggle when it is the current avatar. Block and Unblock dim or restore the button and switch its
 * input components. A toggle turning on sends the avatar's uid out as a select notification.
 */
using UnityEngine;

public class AvatarProfileButton : MonoBehaviour
{
    public UITexture avatarSprite;
    public UISprite frameSprite;
    public UISprite okSprite;
    Avatar avatar;
    public void Init(Avatar avatar, bool small)
    {
        this.avatar = avatar;
        if (small)
        {
            avatarSprite.mainTexture = AvatarsConfig.Instance.GetAvatarByUID(this.avatar.uid).IconTexture;         
        }
        else
        {
            avatarSprite.mainTexture = AvatarsConfig.Instance.GetAvatarByUID(this.avatar.uid).BigIconTexture;
        }
        if (avatarSprite.material == null)
        {
            Material mat = new Material(avatarSprite.shader);
            mat.mainTexture = avatarSprite.mainTexture;
            avatarSprite.material = mat;
        }
        avatarSprite.material.SetColor("_OutlineColor", TeamHelper.GetTeamColor(Team.TEAM_1));
        gameObject.GetComponent<UIToggle>().value = this.avatar.uid == AvatarsConfig.Instance.GetCurrentAvatar().uid;
    }

    public void Block()
    {
        UIWidget[] widgets = gameObject.GetComponentsInChildren<UIWidget>();
        foreach (UIWidget item in widgets)
        {
            // Fully transparent widgets are skipped so they stay hidden; the rest drop to 0.4
            // alpha.
            if (item.color.a != 0)
            {
                Color c = item.color;
                c.a = 0.4f;
                item.color = c;
            }
        }
        gameObject.GetComponent<UIButtonScale>().enabled = false;
        gameObject.GetComponent<UIButton>().enabled = false;
        gameObject.GetComponent<UIToggle>().enabled = false;
    }

    public void Unblock()
    {
        UIWidget[] widgets = gameObject.GetComponentsInChildren<UIWidget>();
        foreach (UIWidget item in widgets)
        {
            // Visible widgets return to alpha 1, not to whatever alpha they had before Block.
            if (item.color.a != 0)
            {
                Color c = item.color;
                c.a = 1;
                item.color = c;
            }
        }
        gameObject.GetComponent<UIButtonScale>().enabled = true;
        gameObject.GetComponent<UIButton>().enabled = true;
        gameObject.GetComponent<UIToggle>().enabled = true;
    }

    public void SM_OnActivate()
    {
        // UIToggle.current names the toggle that fired. The check ignores other toggles and the
        // switch-off case, so only selecting this avatar sends the event.
        if (UIToggle.current.gameObject == gameObject && UIToggle.current.value)
        {
            EventManager.SendEvent("NotifySelectAvatar", avatar.uid);
        }
    }        
} 
