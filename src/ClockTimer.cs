using System;
using UnityEngine;
using System.Collections;

public class ClockTimer : MonoBehaviour 
{
	private int startTime;

	public UILabel label;

	public Callback timeoutCallback;
	public int StartTime {
		set {
			startTime = value;
			label.text = GetFormattedTime(startTime);
			// Each assignment stops any running tick coroutine and starts a new one.
			StopCoroutine("SC_TickTimer");
			StartCoroutine("SC_TickTimer");
		}
	}
	
	private void Awake() {
		label.text = GetFormattedTime(startTime);
	}

	IEnumerator SC_TickTimer ()
	{
		while(startTime > 0)
		{
			yield return new WaitForSeconds(1);
			startTime --;
			label.text = GetFormattedTime(startTime);
			// Fires once as the count reaches zero; a start of 0 or less never ticks or calls
			// back.
			if (startTime <= 0 && timeoutCallback != null) {
				timeoutCallback.Invoke();
			}
		}
		StopCoroutine("SC_TickTimer");
	}

	/// <summary>
	/// Time in seconds to "HH:MM:SS" format.
	/// </summary>
	/// <returns>The formatted time string</returns>
	/// <param name="time">Time</param>
	string GetFormattedTime(int time) {
		// Hours wrap each day: 90061 seconds shows "01:01:01".
		TimeSpan timeSpan = TimeSpan.FromSeconds(time);
		return string.Format("{0:00}:{1:00}:{2:00}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
	}
}
