/*
 * Counts Seconds down in real time while StartTimer is set and shows the rest on a label. At zero
 * it closes the top popup and then runs timeoutCallback.
 */
using UnityEngine;

public class Timer : MonoBehaviour {
	public float Seconds;
	public bool StartTimer;
	public UILabel timer;

	private float lastFrame;

    public Callback timeoutCallback;

	void Start() {
		lastFrame = Time.realtimeSinceStartup;
	}
	
	void Update() {
		if(StartTimer){
            if(Seconds <= 0) {
                PopupStack.Instance.ClosePopUp();
                if (timeoutCallback != null)
                {
                    timeoutCallback.Invoke();
                }
            }

			else
                Seconds -= Time.realtimeSinceStartup - lastFrame;

			if(timer != null){
                // Values that round to 9 or less get a leading zero, so 7.4 shows as "07".
                if (Mathf.Round(Seconds) <= 9)
                {
                    timer.text = "0" + Seconds.ToString("#;");
                }
                else
                {
                    timer.text = Seconds.ToString("#;");
                }
            }

		    lastFrame = Time.realtimeSinceStartup;
		}
		else {
			// Keeps paused time from being subtracted when the timer restarts.
			lastFrame = Time.realtimeSinceStartup;
		}
	}
}
