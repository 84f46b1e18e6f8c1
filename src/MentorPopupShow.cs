/*
 * Plays a three-step intro. The content slides in from x = -1200, then the mentor's speech scales
 * up from near zero, then the bottom panel, if set, moves to its origin. Each step starts from the
 * previous tween's onFinished.
 */
using UnityEngine;

public class MentorPopupShow : MonoBehaviour {
    public GameObject content;
    public GameObject speechOfMentor;
    public GameObject bottomPanel;
    public float movingTime = 0.3F;
	
	// Use this for initialization
	void Start () {
        speechOfMentor.SetActive(false);
        content.transform.localPosition = new Vector3(-1200, 0, 0);
        TweenPosition.Begin(content, movingTime, Vector3.zero);
        TweenPosition panelPos = content.GetComponent<TweenPosition>();
        panelPos.method = UITweener.Method.EaseIn;
        // The true argument adds the callback as one-shot, so it runs once, not on later finishes
        // of this tween.
        EventDelegate.Add(content.GetComponent<TweenPosition>().onFinished, speechOfMentorShow, true);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    private void speechOfMentorShow()
    {
        speechOfMentor.transform.localScale = new Vector3(0.0001F, 0.0001F, 0.0001F);
        speechOfMentor.SetActive(true);
        TweenScale.Begin(speechOfMentor, 0.2F, Vector3.one);
        TweenScale speachMentorScal = speechOfMentor.GetComponent<TweenScale>();
        speachMentorScal.method = UITweener.Method.EaseIn;
        EventDelegate.Add(speachMentorScal.onFinished, speechOfMentorPanelShow, true);
    }

    private void speechOfMentorPanelShow()
    {
        if(bottomPanel != null)
            TweenPosition.Begin(bottomPanel, 0.2F, Vector3.zero);
    }
}
