/*
 * Animates a level-up popup: Setup shrinks the background and effect to almost nothing, grows the
 * background to 1.22 and then settles it at 1, fades the labels in after 0.16 s and bursts the
 * effect to 1.7 after 0.4 s. SM_OnClose shrinks the whole popup to zero and destroys it when the
 * tween ends.
 */
using UnityEngine;

public class LevelUpPopup : MonoBehaviour {
	public UILabel[] text;
	public GameObject effect;
	public UILabel levelLabel;
	public UISprite background;

	public void Setup (int level) {
		levelLabel.text = level.ToString();
		background.transform.localScale = new Vector3 (0.001f,0.001f,0.001f);
		effect.transform.localScale     = new Vector3 (0.001f,0.001f,0.001f);
		
		TweenScale ts = TweenScale.Begin(background.gameObject, 0.26f, new Vector3(1.22f, 1.22f, 1.22f));
		 
		EventDelegate.Add(ts.onFinished, OnScaleFinished, true);
		Invoke("IM_Effect", 0.4f);
		Invoke("IM_FadeText", 0.16f);
	}
	
	public void IM_FadeText () {
		foreach (UILabel item in text){
			TweenAlpha.Begin(item.gameObject, 0.13f, 1f);
		}
	}
	
	public void IM_Effect () {
		TweenScale ts = TweenScale.Begin(effect, 0.2f, new Vector3(1.7f, 1.7f, 1.7f));
		EventDelegate.Add(ts.onFinished, OnEffectFinished, true);		
	}
	public void SM_OnClose () {
		TweenScale ts = TweenScale.Begin(gameObject, 0.2f, Vector3.zero);
		
		EventDelegate.Add(ts.onFinished, OnClose, true);
	}
	private void OnScaleFinished () {
		TweenScale.Begin(background.gameObject, 0.06f, Vector3.one);
	}
	
	private void OnEffectFinished () {
		TweenScale.Begin(effect, 0.1f, Vector3.one);
	}
	private void OnClose () {
		Destroy(gameObject);
	}
}
