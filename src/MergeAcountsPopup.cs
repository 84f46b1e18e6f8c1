/*
 * On Start it puts the Steam name on Steam builds, otherwise the Facebook name, into the account
 * label, and puts the merge email into the email label, each through a localized format string.
 */
using UnityEngine;

public class MergeAcountsPopup : MonoBehaviour
{
    public UILabel facebookLabel;

	public int MaxUsernameLength = 25;

    public UILabel emailLabel;

    void Start()
    {
        string fullName = NetworkController.Instance.FacebookName;
        
        if (Platform.IsSteamApp())
        {
            string steamName = SteamManager.Instance().GetSteamName();
            facebookLabel.text = string.Format(Localization.Localize("UI"), steamName);
        }
        else
        {
            // A full name longer than MaxUsernameLength (25) is replaced by the first name alone.
            string currentName = fullName.Length > MaxUsernameLength ? NetworkController.Instance.FacebookFirst : fullName;
            facebookLabel.text = string.Format(Localization.Localize("UI"), currentName);
           
        }
        emailLabel.text = string.Format(Localization.Localize("UI"), NetworkController.Instance.MergeEmail);
    }
}
