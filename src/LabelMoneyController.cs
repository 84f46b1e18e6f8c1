/*
 * Drives the HUD's player panel: coins, level and experience bar, rank, avatar and the
 * unread-notification badge. It refreshes on Awake and again on each event it subscribes to while
 * enabled, reading most values from PlayerPrefsExt. Coin gains the user should see are counted up
 * in a coroutine. A level-up shows a popup that closes itself after three seconds and is held back
 * while a first-online-match popup is open.
 */
using UnityEngine;
using System.Collections;
using System;
using Audio;

public class LabelMoneyController : MonoBehaviour {

	public UILabel labelOffLine;
	public GameObject content;

    public UILabel labelCoins;
    /// <summary>
    /// Last coin value shown or targeted; OnCoinsChanged animates only when the new value is above
    /// it.
    /// </summary>
    private int prevCoins = 0;

    public AudioClip changeSound;

	public UITexture avatar;

	public UILabel messages;
	
	public UISlider progress;
	
	public UILabel level;
	
	public GameObject indicatorNotMessages;
	
	public UISprite ballonMessages;
	
	public UISprite rank;
	public UISprite rankBackground;
	public Texture2D avatarUnkown;

    public GameObject levelUpPopup;

    void Awake ()
    {
        OnAuthenticated(NetworkController.IsAuthenticated);
        OnGamesList();
    }

	void OnEnable () {
        // Shows the stored coin count without animation, so the label holds a number before any
        // animated change reads it.
        OnCoinsChanged(PlayerPrefsExt.GetInt("coins"), false);
		if (NetworkController.IsAuthenticated)
			NetworkController.Instance.UpdatePreferences();
		Events.OnCoinsChanged.AddListener (OnCoinsChanged);

        Events.OnAuthenticated.AddListener(OnAuthenticated);
        Events.OnPreferences.AddListener (OnPreferences);
		Events.OnAvatarChanged.AddListener (OnAvatarChanged);
		Events.OnGamesList.AddListener(OnGamesList);
		Events.OnProfileLoaded.AddListener (OnProfileLoaded);
		
		Events.OnSignIn.AddListener(OnSignIn);
		// Sign-out only refreshes the badge here, through the same handler as the games list.
		Events.OnSignOut.AddListener(OnGamesList);
		Events.OnLevelUp.AddListener(OnLevelUp);

	}
	void OnDisable () {
        Events.OnCoinsChanged.RemoveListener (OnCoinsChanged);
        Events.OnAuthenticated.RemoveListener(OnAuthenticated);
        Events.OnPreferences.RemoveListener (OnPreferences);
		Events.OnAvatarChanged.RemoveListener (OnAvatarChanged);
		
		Events.OnGamesList.RemoveListener(OnGamesList);
		Events.OnProfileLoaded.RemoveListener (OnProfileLoaded);
		Events.OnSignIn.RemoveListener(OnSignIn);
		Events.OnSignOut.RemoveListener(OnGamesList);
		Events.OnLevelUp.RemoveListener(OnLevelUp);
	}
	
	void OnGamesList (GameReference[] arr) { OnGamesList(); }
	void OnGamesList () {
		int total = NetworkController.Instance.TotalCountYourNotifications;
		
		if (total > 0)
		{
			messages.gameObject.SetActive(true);
			indicatorNotMessages.SetActive(false);
			ballonMessages.color = new Color32(255, 0, 0, 255);
			// Anything above nine is shown as "+9": 12 gives "+9", while 3 gives "3".
			messages.text = (total >= 10)?"+9":total.ToString();

		}
		else
		{
			messages.gameObject.SetActive(false);
			indicatorNotMessages.SetActive(true);
			ballonMessages.color = new Color32(74, 171, 207, 255);
		}
	}

	
	void OnSignIn () { OnAuthenticated(NetworkController.IsAuthenticated); }
	void OnPreferences () { OnAuthenticated(NetworkController.IsAuthenticated); }
	void OnAvatarChanged () { 
		avatar.mainTexture = AvatarsConfig.Instance.GetCurrentAvatar().IconTexture;
		if (avatar.material == null) {
			Material mat = new Material(avatar.shader);
			mat.mainTexture = avatar.mainTexture;
			avatar.material = mat;
		}
		avatar.material.SetColor ("_TintColor", TeamHelper.GetTeamColor (Team.TEAM_1));
		UIPanel.Find (avatar.transform).Refresh ();
	}
    
	void OnAuthenticated (bool status) {
		// While signed in but not yet complete, the panel is left alone; OnProfileLoaded refreshes
		// it later.
		if(status && !NetworkController.IsComplete) return;
		
        OnAuthenticatedChanged(status);
    }

	void OnProfileLoaded (bool status) {
		OnAuthenticatedChanged(status);
	}
    
    void OnAuthenticatedChanged (bool status) {
		
		OnGamesList();
		
		level.gameObject.SetActive(status);
		progress.gameObject.SetActive(status);
		labelOffLine.gameObject.SetActive(!status);
		
		content.SetActive(status);
		
		rank.gameObject.SetActive (status);
		rankBackground.gameObject.SetActive (status);

		level.text = PlayerPrefsExt.GetInt("level").ToString();
		
		if(PlayerPrefsExt.GetInt("nextLevel") == 0)
			progress.value = 0;
		else
			progress.value = ((float)PlayerPrefsExt.GetInt("experience") - (float)PlayerPrefsExt.GetInt("thisLevel")) / ((float)PlayerPrefsExt.GetInt("nextLevel") - (float)PlayerPrefsExt.GetInt("thisLevel"));

		avatar.mainTexture = (!status)? avatarUnkown : AvatarsConfig.Instance.GetCurrentAvatar().IconTexture;

		// A material is made once from the widget's shader so that _TintColor can be set on this
		// widget.
		if (avatar.material == null) {
			Material mat = new Material(avatar.shader);
			mat.mainTexture = avatar.mainTexture;
			avatar.material = mat;
		}
		avatar.material.SetColor ("_TintColor", TeamHelper.GetTeamColor (Team.TEAM_1));
		// Picks the sprite by number, so rank 3 selects "rank_3".
		rank.spriteName = "rank_" + PlayerPrefsExt.GetInt("rank").ToString();
	}
	
	void OnCoinsChanged (int coins, bool userVisualAct) {
        // Only a visible gain is animated; losses and silent updates write the label at once.
        if (userVisualAct) {
            if (prevCoins < coins) {
                StartCoroutine(changecoins(coins));
            } else {
                if (labelCoins) {
                    labelCoins.text = coins.ToString();

                    prevCoins = coins;
                }
            }
        } else {
            if (labelCoins) {
                labelCoins.text = coins.ToString();

                prevCoins = coins;
            }
        }
	}

    private IEnumerator changecoins(int newCoins) {
        SoundManager.Instance.PlaySound(new Sound(changeSound));
        // The count starts from the number currently on the label, not from prevCoins.
        int oldCoins = System.Convert.ToInt32(labelCoins.text);
        int changeCount = newCoins - oldCoins;
        prevCoins = newCoins;
        if (changeCount != 0) {
            float currCoinValue = oldCoins;
            while (currCoinValue <= newCoins) {
                labelCoins.text = ((int)currCoinValue).ToString();
                yield return null;
                // Advances by the whole difference per second, so counting takes about a second:
                // going from 100 to 150 adds 50 × deltaTime each frame.
                currCoinValue += changeCount * Time.deltaTime;
            }

            // The loop stops once it passes the target, so the exact value is written before the
            // label's parent pulses to 1.5 and back.
            labelCoins.text = newCoins.ToString();
            TweenScale.Begin(labelCoins.transform.parent.gameObject, 0.2f, new Vector3(1.5f, 1.5f, 1.5f));
            yield return new WaitForSeconds(0.2f);
            TweenScale.Begin(labelCoins.transform.parent.gameObject, 0.2f, new Vector3(1.0f, 1.0f, 1.0f));
        }
    }

	void OnLevelUp (int level) {
		
		if (FirstOnlineMatchPopup.Instance != null) {
			// The level-up popup waits until the first-match popup is cancelled; this assignment
			// replaces any OnCancel already set.
			FirstOnlineMatchPopup.Instance.OnCancel = delegate {
				StartCoroutine( LevelUp (level));	
			};	
		} else {
			StartCoroutine( LevelUp (level));
		}
		
	}

    private IEnumerator LevelUp (int level) {
        GameObject currLevelUpPopup = (GameObject)GameObject.Instantiate(levelUpPopup);
        currLevelUpPopup.transform.parent = transform;
        LevelUpPopup levelUpPop = currLevelUpPopup.GetComponent<LevelUpPopup>();
        levelUpPop.Setup(level);
        
        yield return new WaitForSeconds(3f);
        // Unity's null check is true once the popup is destroyed, so closing is skipped if it
        // already closed.
        if (currLevelUpPopup != null)
        	levelUpPop.SM_OnClose();
	}
}
