/*
 * Schedules and shows the rate-us popup. On enable it opens the popup automatically when the
 * player has at least one level counted, is connected, and the stored next-prompt time has passed.
 * Declining an automatic popup pushes the next prompt back by a configured delay. Accepting resets
 * the decline count, pushes the prompt a year out and opens the rating URL.
 */
using System;
using P31.NetKit;
using UnityEngine;

public class RateUsController : MonoBehaviour {
    public GameObject rateUsPopup;

	public void OnEnable() {
	    // Listeners are added before the early returns, so closes and accepts are still handled
	    // when no popup opens here.
	    EventBus.AddListener<bool>(EM.OnClosePopup, ScheduleNextPrompt);
	    EventBus.AddListener(EM.OnRateUs, OnRateUsAccepted);

        if (!IsUnlocked()) {
            return;
        }
        if (!NetworkController.IsConnected) {
            return;
        }
        string str = PlayerPrefsExt.GetString(PrefsKeys.RateUsNextPopup);
        DateTime dateTime;
        if (string.IsNullOrEmpty(str)) {
            // With nothing stored, the prompt time is MinValue, so the first eligible enable
            // always shows the popup.
            dateTime = DateTime.MinValue;
        }
        else {
            dateTime = DateTime.Parse(PlayerPrefsExt.GetString(PrefsKeys.RateUsNextPopup));
        }
        if (DateTime.Now > dateTime) {
            GameObject gameObject = (GameObject) Instantiate(rateUsPopup);
            PopupStack.Instance.AddPopUp(gameObject);
            // Marked automatic so that cancelling it reschedules the next prompt.
            gameObject.GetComponent<RateUsPopup>().isAuto = true;
        }
    }

    public void OnDisable() {
	    EventBus.RemoveListener<bool>(EM.OnClosePopup, ScheduleNextPrompt);
	    EventBus.RemoveListener(EM.OnRateUs, OnRateUsAccepted);
	}

    public bool IsUnlocked() {
        return PlayerPrefsExt.GetEncryptedInt(PrefsKeys.LevelCount) >= 1;
    }

	public void OnRateUsAccepted() {
        PlayerPrefsExt.SetInt(PrefsKeys.RateUsCount, 0);
        PlayerPrefsExt.SetString(PrefsKeys.RateUsNextPopup, DateTime.Now.AddDays(365.0).ToString(P31TimeUtils.ServerFormat));
        PlayerPrefsExt.Save();
        GameSettings.Instance.OpenRateUsURL();
    }

	public void ScheduleNextPrompt(bool isAuto) {
	   if (!isAuto) return; 

		int rateCount = PlayerPrefsExt.GetInt(PrefsKeys.RateUsCount);
        float[] widthDelay = GameSettings.Instance.rateUsDelayDays;
        int reducedDelayDaysLength = GameSettings.Instance.rateUsDelayDays.Length;
        DateTime now;
        // The delay index is the number of earlier declines, held at the last entry. With delays
        // {1, 3, 7}, the first decline waits 1 day and the fifth waits 7.
        if (rateCount < reducedDelayDaysLength) {
            now = DateTime.Now.AddDays((double) widthDelay[rateCount]);
        }
        else {
            now = DateTime.Now.AddDays((double) widthDelay[reducedDelayDaysLength - 1]);
        }

        rateCount++;
        PlayerPrefsExt.SetInt(PrefsKeys.RateUsCount, rateCount);
        PlayerPrefsExt.SetString(PrefsKeys.RateUsNextPopup, now.ToString(P31TimeUtils.ServerFormat));
        PlayerPrefsExt.Save();
	}

    public void OnClick() {
        GameObject popup = (GameObject) Instantiate(rateUsPopup);
        PopupStack.Instance.AddPopUp(popup);
    }

}
