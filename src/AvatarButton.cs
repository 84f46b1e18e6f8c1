/*
 * Shows an avatar's icon in a texture widget, looked up by uid in the avatars config, and tints
 * the widget's outline with the first team's color.
 */
using UnityEngine;

public class AvatarButton : MonoBehaviour
{
    public UITexture avatarSprite;
    public UISprite frameSprite;
    public UISprite okSprite;

    Avatar avatar;

    public Avatar Avatar
    {
        get
        {
            return avatar;
        }
        // Assigning an avatar here always shows the small icon; use Init to choose the big one.
        set
        {
            avatar = value;
            avatarSprite.mainTexture = AvatarsConfig.Instance.GetAvatarByUID(avatar.uid).IconTexture;
            // A material is made from the widget's shader only when none exists. An existing one
            // is reused and only gets the outline color.
            if (avatarSprite.material == null)
            {
                Material mat = new Material(avatarSprite.shader);
                mat.mainTexture = avatarSprite.mainTexture;
                avatarSprite.material = mat;
            }            
            
            avatarSprite.material.SetColor("_OutlineColor", TeamHelper.GetTeamColor(Team.TEAM_1));
        }
    }

    public void Init(Avatar avatar, bool small)
    {
        this.avatar = avatar;
        // When small is true, the small texture is used, else the big one.
        if (small)
        {
            avatarSprite.mainTexture = AvatarsConfig.Instance.GetAvatarByUID(avatar.uid).IconTexture;
        }
        else
        {
            avatarSprite.mainTexture = AvatarsConfig.Instance.GetAvatarByUID(avatar.uid).BigIconTexture;
        }
        if (avatarSprite.material == null)
        {
            Material mat = new Material(avatarSprite.shader);
            mat.mainTexture = avatarSprite.mainTexture;
            avatarSprite.material = mat;
        }

        avatarSprite.material.SetColor("_OutlineColor", TeamHelper.GetTeamColor(Team.TEAM_1));
    }
}
