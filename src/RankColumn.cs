/*
 * Drives one column of the rank ladder through a reveal sequence. OnEnable resets the column to a
 * hidden state: progress bar at zero, rank icon and effect inactive, and name, amount and avatar
 * at zero alpha. RanksForm then calls PlayProgressAnimation, FadeInLabels and ShowCurrentAvatar in
 * that order to reveal it. RefreshAmountLabel fills in the threshold text whenever rank data
 * arrives.
 */
using UnityEngine;

public class RankColumn : MonoBehaviour {
    /// <summary>
    /// Index into the rank thresholds array, and the suffix for the icon resource and the
    /// localization key.
    /// </summary>
    public int rankID;
    public GameObject icon;     
    public GameObject effect;   
    public GameObject labelName;
    public GameObject labelAmount;   
    public GameObject avatar;

    private int downBorder;
    private int upBorder;

    private void OnEnable() {
        if (this.gameObject.GetComponentInChildren<UIProgressBar>() != null) {
            this.gameObject.GetComponentInChildren<UIProgressBar>().value = 0;
        }

        icon.GetComponent<UITexture>().mainTexture = (ResourcesHelper.Load("Rank_icon_" + rankID.ToString()) as Texture2D);
        // A material is built from the widget's shader and texture only when the widget has none,
        // so later enables reuse it.
        if ((icon.GetComponent<UITexture>().material == null)) {
            Material createMaterial = new Material(icon.GetComponent<UITexture>().shader);
            createMaterial.mainTexture = icon.GetComponent<UITexture>().mainTexture;
            icon.GetComponent<UITexture>().material = createMaterial;
        }

        icon.SetActive(false);

        if (effect != null) {
            effect.SetActive(false);
        }

        labelName.GetComponent<UILabel>().text = Localization.Localize("Rank_" + rankID.ToString());
        labelName.GetComponent<UILabel>().alpha = 0;
        labelAmount.GetComponent<UILabel>().alpha = 0;
        // The avatar is refreshed here but stays invisible until ShowCurrentAvatar sets its alpha
        // to 1.
        UpdateAvatar();
        avatar.GetComponent<UIWidget>().alpha = 0;
    }

    public void UpdateAvatar() {
        UITexture currentAvatar = avatar.GetComponentInChildren<UITexture>();
        currentAvatar.mainTexture = AvatarsConfig.Instance.GetCurrentAvatar().IconTexture;
        if (currentAvatar.material == null) {
            Material createMaterial = new Material(currentAvatar.shader);
            createMaterial.mainTexture = currentAvatar.mainTexture;
            currentAvatar.material = createMaterial;
        }

        // The border is tinted with the team 1 color, and then the owning panel is refreshed after
        // the material change.
        currentAvatar.material.SetColor(UniformKeys.BorderColor, TeamHelper.GetTeamColor(Team.TEAM_1));
        UIPanel.Find(currentAvatar.transform).Refresh();
        avatar.GetComponentInChildren<UILabel>().text = NicknamesController.GetPlayerNickname();
    }

    public void PlayProgressAnimation()
    {
        if (this.gameObject.GetComponentInChildren<UIProgressBar>() != null) {
            // Tweens from 0 to 1 over 0.1 s and writes each step into the bar through
            // FillValue(float). The one-shot finished callback calls the parameterless FillValue,
            // which pops the icon in. Without a bar the icon appears at once.
            TweenFloat t = TweenFloat.Begin(this.gameObject, 0.1f, 0, 1, FillValue);
            EventDelegate.Add(t.onFinished, FillValue, true);
            return;
        }

        ShowIcon();
    }

	public void RefreshAmountLabel()
	{
	    int[] ranks = NetworkController.Instance.currentRanks.Ranks;
        // Each column spans from the previous threshold to its own. With Ranks {0, 10, 50}, rankID
        // 1 gives down 0 and up 10, so the text is "< 10", and rankID 2 gives "10 - 49". rankID 3
        // has no upper entry, so up is 0 and the text is "> 50". Any border of 1 or less counts as
        // absent, and when both are absent the label is empty.
        downBorder = (rankID - 1 >= 0) && (rankID - 1 < ranks.Length)?ranks[rankID-1]: 0;
        upBorder = (rankID < ranks.Length) ? ranks[rankID] : 0;
        string amount = string.Empty;
        if (downBorder <= 1) {
            if (upBorder <= 1) {
                amount = string.Empty;
            } else {
                amount = string.Format("< {0}", upBorder);
            }
        } else if (upBorder <= 1) {
            amount = string.Format("> {0}", downBorder);
        } else {
            amount = string.Format("{0} - {1}", downBorder, upBorder - 1);
        }
        labelAmount.GetComponent<UILabel>().text = amount;
	}

	private void FillValue(float value)
    {
        this.gameObject.GetComponentInChildren<UIProgressBar>().value = value;
    }

    private void FillValue() {
        ShowIcon();
    }

    public void ShowIcon() {
        icon.SetActive(true);
        // The icon starts at near-zero scale and grows to full size over 0.2 s with ease-out. The
        // effect does the same when it is assigned.
        icon.transform.localScale = new Vector3(0.0001f, 0.0001f, 0.0001f);
        TweenScale.Begin(icon, 0.2f, Vector3.one).method = UITweener.Method.EaseOut;

        if (effect != null) {
            effect.SetActive(true);
            effect.transform.localScale = new Vector3(0.0001f, 0.0001f, 0.0001f);
            TweenScale.Begin(effect, 0.2f, Vector3.one).method = UITweener.Method.EaseOut;
        }
    }

    public void FadeInLabels() {
        TweenAlpha.Begin(labelName, 0.1f, 1);
        TweenAlpha.Begin(labelAmount, 0.1f, 1);
    }

    public void ShowCurrentAvatar() {
        // Only the column whose rankID matches the stored user rank reveals the avatar, popping it
        // in from near-zero scale over 0.08 s.
        if (PlayerPrefsExt.GetEncryptedInt(PrefsKeys.CurrentUserRank) == this.rankID) {
            avatar.transform.localScale = new Vector3(0.0001f, 0.0001f, 0.0001f);
            avatar.GetComponent<UIWidget>().alpha = 1;
            TweenScale.Begin(avatar, 0.08f, Vector3.one).method = UITweener.Method.EaseOut;
        }
    }
}
