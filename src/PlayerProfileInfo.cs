/*
 * Fills profile UI labels and textures from a preferences response: name, rating, level, rank,
 * wins, losses and an avatar tinted by team colour. The rank label and big rank texture are
 * optional and skipped when unassigned; the other widgets are used without a null check.
 */
using UnityEngine;

public class PlayerProfileInfo : MonoBehaviour 
{
    public UILabel username;
    public UILabel elo;
    public UILabel level;
    public UILabel rankName;
    public UITexture rankBigSprite;
    public UILabel wins;
    public UILabel looses;

    public UITexture avatar;

    private PreferencesResponse response;

    public PlayerProfileInfo()
    {
    }

    public void SetInfo(PreferencesResponse response)
    {
        this.response = response;

        // A null nickname shows as empty text.
        username.text = this.response.nickname != null ? this.response.nickname : string.Empty;
        elo.text = this.response.elo.ToString();
        level.text = this.response.level.ToString();
        if (rankName != null)
        {
            rankName.text = Localization.Localize("RANKS_" + this.response.rank.ToString());
        }

        if (rankBigSprite != null)
        {
            // The texture path ends in the rank number, e.g. rank 3 loads Perf/Ranks/rank3.
            rankBigSprite.mainTexture = ResourcesHelper.Load("Perf/Ranks/rank" + this.response.rank.ToString()) as Texture2D;
            // A material is made only when the widget has none, so a reused widget keeps its first
            // one.
            if (rankBigSprite.material == null)
            {
                Material mtrial = new Material(rankBigSprite.shader);
                mtrial.mainTexture = rankBigSprite.mainTexture;
                rankBigSprite.material = mtrial;
            }
        }

        wins.text = this.response.wins.ToString();
        looses.text = this.response.losses.ToString();

        avatar.mainTexture = AvatarsConfig.Instance.GetAvatarByUID(this.response.avatarUID).IconTexture;
        
        if (avatar.material == null)
        {
            Material mtrial = new Material(avatar.shader);
            mtrial.mainTexture = avatar.mainTexture;
            avatar.material = mtrial;
        }
        // A team colour UID of 0 falls back to the main colour of TEAM_1.
        if (this.response.teamColorUID != 0)
        {
            avatar.material.SetColor("_Color", TeamColorsConfig.Instance.GetTeamColorByUID(this.response.teamColorUID));
        }
        else
        {
            avatar.material.SetColor("_Color",TeamColorsConfig.Instance.GetMainTeamColorData(Team.TEAM_1).color);
        }
    }
}
