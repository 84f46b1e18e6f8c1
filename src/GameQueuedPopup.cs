/*
 * Fills the popup shown while a player waits for an opponent, all in one call to Init with the
 * game's GameReference. It tints both avatars with team colours and sets both nicknames. It picks
 * the title and description by whether the opponent's name is empty.
 */
using U = UnityEngine;

public class GameQueuedPopup : U.MonoBehaviour
{
    private GameReference reference;
    public UITexture avatarMy;
    public UITexture avatarOpponent;
    public UILabel nicknameMy;
    public UILabel nicknameOpponent;
    public UILabel title;
    public UILabel description;
    public VersusIconsSwitcher versusIconsSwitcher;

    /// <summary>
    /// Localization keys. Init passes each one through Localization.Localize; only the invite
    /// description is also used as a format string.
    /// </summary>
    private string UNIDENTIFIED = "Loc_UNIDENTIFIED_0";
    private string PANEL_TITLE_WITHOUT_INVITE = "Loc_WAIT_OPPONENT_TITLE_0";
    private string PANEL_DESCRIPTION_WITHOUT_INVITE = "Loc_WAIT_OPPONENT_DESCRIPTION_0";
    private string PANEL_DESCRIPTION_WITH_INVITE = "Loc_WAIT_OPPONENT_INVITE_DESCRIPTION_0";
    private string PANEL_TITLE_WITH_INVITE = "Loc_WAIT_OPPONENT_BY_INVITE_TITLE_0";

    public void Init(GameReference _reference)
    {
        reference = _reference;
        avatarMy.mainTexture = AvatarsConfig.Instance.GetCurrentAvatar().IconTexture;
        // A UITexture with no material gets its own, built from its shader and texture, so the
        // SetColor call below has a material to write to.
        if (avatarMy.material == null)
        {
            U.Material m = new U.Material(avatarMy.shader);
            m.mainTexture = avatarMy.mainTexture;
            avatarMy.material = m;
        }

        // The player's own avatar always gets the TEAM_1 colour.
        avatarMy.material.SetColor(ShaderProperties._Color, TeamHelper.GetTeamColor(Team.TEAM_1));

        avatarOpponent.mainTexture = AvatarsConfig.Instance.GetAvatarByUID(reference.AvatarUID).IconTexture;
        if (avatarOpponent.material == null)
        {
            U.Material m = new U.Material(avatarOpponent.shader);
            m.mainTexture = avatarOpponent.mainTexture;
            avatarOpponent.material = m;
        }
        // When the colour config gives white for the opponent's team UID, the main colour of
        // TEAM_2 is used instead. Any other colour is applied as it is.
        U.Color opponentTeamColor = TeamColorsConfig.Instance.GetTeamColorByUID(reference.OpponentTeamUID);
        if (opponentTeamColor != U.Color.white)
            avatarOpponent.material.SetColor(ShaderProperties._Color, opponentTeamColor);
        else
            avatarOpponent.material.SetColor(ShaderProperties._Color, TeamColorsConfig.Instance.GetMainTeamColorData(Team.TEAM_2).color);

        // An empty name shows the localized placeholder in place of a blank label.
        nicknameOpponent.text = reference.OpponentName == string.Empty ? Localization.Localize(UNIDENTIFIED) : reference.OpponentName;
        nicknameMy.text = PlayerPrefsExt.GetString(PrefKeys.NICK);
        // With an empty name the generic waiting texts are shown. With a name, the invite texts
        // are shown and the name fills the first placeholder of the description.
        if (reference.OpponentName == string.Empty)
        {
            title.text = Localization.Localize(PANEL_TITLE_WITHOUT_INVITE);
            description.text = Localization.Localize(PANEL_DESCRIPTION_WITHOUT_INVITE);
        }
        else
        {
            title.text = Localization.Localize(PANEL_TITLE_WITH_INVITE);
            description.text = string.Format(Localization.Localize(PANEL_DESCRIPTION_WITH_INVITE), reference.OpponentName);
        }
        // The ranked flag goes to the versus icons as it is.
        versusIconsSwitcher.IsRanked = reference.IsRanked;
    }
}
