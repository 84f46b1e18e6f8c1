/*
 * Shows one trophy's icon and title, drawn from the current user's copy of the trophy data, and
 * can open an info popup with that data.
 */
using UnityEngine;

public class ProfileTrophy : MonoBehaviour {

    public UITexture iconTexture;

    public Shader normalShader;

    public Shader grayScaleShader;

    public UILabel titleLabel;

    public GameObject infoPopupPrefab;

    public Material grayScaleMeterial;
    private int state;

    private TrophyDetails details;
    public TrophyDetails Tropy
    {
        get 
        {
            return this.details;
        }
    }
    string secretTitle = "QuestSecret_Title";
    public void SetData(TrophyDetails details)
    {
        this.details = details;
        UpdateTrophyInfo();
        UpdateState();
    }

    public void UpdateLocalizingText()
    {
        // State 2 hides the real title behind a generic secret one.
        if (details.state == 2)
        {
            titleLabel.text = Localization.Localize(secretTitle);
        }
        else
        {
            titleLabel.text = Localization.Localize(details.title);
        }
    }

    public void UpdateState() {
        // The object passed to SetData is used only for its trophyCode. The row then shows
        // UserController's current record for that code.
        details = UserController.Instance.GetUserTrophyWithTag (details.trophyCode);
        state = details.state;
        // State 0 shows the trophy's own icon in grayscale, 1 shows it in full colour, and 2 shows
        // a shared secret icon in grayscale. Any other state leaves the icon as it was.
        switch (state)
        {
            case 0:
                    ResourcesHelper.UpdateTexture(iconTexture, details.icon);
                    iconTexture.shader =  grayScaleShader;
                break;
            case 1:
                    ResourcesHelper.UpdateTexture(iconTexture, details.icon);
                    iconTexture.shader =  normalShader;
                break;
            case 2:
                    ResourcesHelper.UpdateTexture(iconTexture, UserController.trophy_secret_locked);
                    iconTexture.shader =  grayScaleShader;
                break;
        }
        UpdateLocalizingText ();
    }

    private void UpdateTrophyInfo()
    {
    }

    void ShowInfoPopup()
    {
        GameObject infoPopupGO =(GameObject)Instantiate(infoPopupPrefab);
        infoPopupGO.GetComponentInChildren<ProfileTrophyInfo> ().SetData (details);

        PopupStack.Instance.AddPopUp(infoPopupGO);
    }
}
