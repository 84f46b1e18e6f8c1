/*
 * Plays the opening of a bought booster pack. SetPack names the pack, loads its icon, adds one
 * empty slot per card UID that resolves to a card config, and then unpacks. Unpacking puts a card
 * view in each slot, starting on top of the icon, while _MoveIcon drains the icon's fill and
 * slides an effect down. Once the fill drops below 0.75 the cards fly to their slots one after
 * another, and after a delay IM_UnpackFinished swaps the pack tab for the unpack tab and may slide
 * in the bottom panel. OnDisable undoes all of this so the next pack starts fresh.
 */
using UnityEngine;
using System.Collections;

public class BoosterPurchased : MonoBehaviour
{
	public GameObject packTab;
	public GameObject unpackTab;
	public UILabel namePack;
	public GameObject cardSlotPrefab;
	public UITable tableForSlots;
	public UIFilledTexture boosterIcon;
	public GameObject cardViewObject;
	public GameObject spin;
	public Texture2D defaultTexture;
	public GameObject bottomPanel;
	public GameObject bottomButton;
	public GUIController guiController;
	public AudioClip soundUnpacking;
	
	void OnEnable()
	{
		ResetBottomLayout();
	}
	
	void OnDisable()
	{
		// Destroying the slots also removes the card views, which are parented under them.
		for (int i = tableForSlots.transform.childCount - 1; i >= 0; i--)
		{
			Destroy(tableForSlots.transform.GetChild(i).gameObject);
		}
		
		// Cancelling the pending finish keeps the tab swap from firing after the popup is closed.
		CancelInvoke("IM_UnpackFinished");		
		
		packTab.SetActive(true);
		var tweenAlphaPack = packTab.GetComponent<TweenAlpha>();
		if(tweenAlphaPack != null)
		{
			tweenAlphaPack.enabled = false;
			tweenAlphaPack.alpha = 1;
		}
		unpackTab.SetActive(false);
		
		boosterIcon.FillAmount = 1;
		
		var tweenIcon = boosterIcon.gameObject.GetComponent<TweenAlpha>();
		tweenIcon.ResetToBeginning();
		tweenIcon.enabled = true;
		boosterIcon.mainTexture = defaultTexture;
		
		boosterIcon.transform.parent.gameObject.SetActive(false);
		
		spin.GetComponent<TweenAlpha>().ResetToBeginning();
		
		spin.SetActive(true);
		
		if(flewTween != null) Destroy(flewTween);
		
		// Cleared here so a new SetPack can unpack again, because _UnpackPack returns at once
		// while this flag is set.
		_isUnpack = false;
	}
	bool _isUnpack = false;
	private BetterList<GameObject> _cardViews = new BetterList<GameObject>();
	private void _UnpackPack()
	{
		// Stops a second unpack of the same pack until OnDisable resets the flag.
		if(_isUnpack) return;
		_isUnpack = true;
		_cardViews.ClearAndFree();
		
		// index counts only cards that have a config, the same cards SetPack made slots for, so it
		// picks the matching slot; i still selects the UID and sets the depth offset.
		int index = 0;
		for(int i = 0; i < _boosterConfig.cardsUIDs.Length; i++) 
		{
			ExtraCardConfig cardConfig = ExtraCardsConfig.Instance.GetConfigBySKU(_boosterConfig.cardsUIDs[i]);
			if(cardConfig == null) continue;
			
			GameObject card = Instantiate(cardViewObject) as GameObject;
			
			card.transform.parent = tableForSlots.transform.GetChild(index);
			// Converting the icon's world position into the slot's space makes each card start on
			// top of the icon; z grows by 0.1 per UID, giving 1.0, 1.1, 1.2.
			card.transform.localPosition = card.transform.parent.InverseTransformPoint(boosterIcon.transform.position) +
				new Vector3(0, 0, 1+0.1f*i);
			
			card.GetComponent<CardPrefab>().SetCardGroup(_boosterConfig.cardsUIDs[i]);
			
			// Only the first card starts visible; each of the others is turned on by
			// _StartMoveCardToTable when the previous card's flight ends.
			if(index > 0)
			{
				card.SetActive(false);
			}
			
			_cardViews.Add(card);
			
			index++;
		}
		
		StartCoroutine(_MoveIcon());
	}
	
	void _AnimCardToUp()
	{
		for(int i = 0; i < _cardViews.size; i++)
		{
			Vector3 finalPos = _cardViews[i].transform.localPosition;
			
			// The flight passes through a midpoint at half the x and 200 units higher, then ends
			// at zero, the slot's center.
			Vector3 cl = new Vector3(finalPos.x/2,_cardViews[i].transform.localPosition.y+200,_cardViews[i].transform.localPosition.z);
			
			
			var v = new Hashtable();
			
			v.Add("ignoretimescale", true);
			v.Add("islocal", false);
			v.Add("path", new Vector3[]{_cardViews[i].transform.localPosition, cl, Vector3.zero});
			v.Add("speed", 3500.0f);
			v.Add("delay", 0.1f);
			v.Add("easetype", "linear");
			
			// The last card has no card after it, so it gets no completion callback.
			if(i < _cardViews.size - 1)
			{
				v.Add("oncomplete", "_StartMoveCardToTable");
				v.Add("oncompletetarget", gameObject);
				v.Add("oncompleteparams", _cardViews[i + 1]);
			}
			iTween.MoveTo(_cardViews[i], v);
		}
		Audio.SoundManager.Instance.PlaySound(new Audio.Sound(soundUnpacking));
		// The finish delay is at least 1.3 s: 5 cards give max(0.5, 1) + 0.3 = 1.3 s, and 15 cards
		// give 1.5 + 0.3 = 1.8 s.
		Invoke("IM_UnpackFinished", Mathf.Max(0.1f*_cardViews.size, 1) + 0.3f);
	}
	void _StartMoveCardToTable(GameObject card)
	{
		card.SetActive(true);
	}
	
	GameObject flewTween;
	[System.Diagnostics.DebuggerHidden]
	IEnumerator _MoveIcon()
	{
		// The effect starts offset above the icon and moves down 2 × offset per second while the
		// fill drops by 1 per second. From a full icon it therefore ends about offset below after
		// one second: with offset 100 it starts 100 above and ends near 100 below.
		float offset = Mathf.Abs(boosterIcon.drawingDimensions.y);
		flewTween = (Instantiate(ResourcesHelper.Load("_boosterFlewTweenPrefab")) as GameObject);
		flewTween.transform.parent = this.gameObject.transform;
		flewTween.transform.position = boosterIcon.transform.position + new Vector3 (0, offset, -1);
		offset *= 2;
		
		bool isUnpackFinished = false;
		while(boosterIcon.FillAmount > 0)
		{
			// The flag starts the card flight only once, about a quarter second in from a full
			// icon.
			if( boosterIcon.FillAmount < 0.75f && !isUnpackFinished )
			{
				isUnpackFinished = true;
				_AnimCardToUp();
			}
			Vector3 pos = flewTween.transform.position;
			pos.y -= Time.deltaTime*offset;
			flewTween.transform.position =  pos;
			boosterIcon.FillAmount -= Time.deltaTime;
			yield return null;
		}
	}
	
	void IM_UnpackFinished()
	{
		var tweenAlphaPack = packTab.GetComponent<TweenAlpha>();
		if(tweenAlphaPack != null)
		{
			tweenAlphaPack.enabled = true;
			tweenAlphaPack.ResetToBeginning();
			tweenAlphaPack.from = 1;
			tweenAlphaPack.to = 0;
			
			EventDelegate.Add(tweenAlphaPack.onFinished, () =>
			{
			}, true);
		}
		
		// The unpack tab appears only while this object is still active in the hierarchy.
		unpackTab.SetActive(gameObject.activeInHierarchy);
		var tweenAlphaUnpack = unpackTab.GetComponent<TweenAlpha>();
		if(tweenAlphaUnpack != null)
		{
			tweenAlphaUnpack.enabled = true;
			tweenAlphaUnpack.ResetToBeginning();
			EventDelegate.Add(tweenAlphaUnpack.onFinished, () =>
			{
				
			}, true);
		}
		
		// The bottom panel is shown only when the controller flags a boost setup, and clearing the
		// flag limits it to one showing.
		if (guiController.boostIsSetup)
		{
			guiController.boostIsSetup = false;
			
			ShowBottomPanel();
		}
	}
	
	public void SetPack(BoosterPackConfig confg)
	{
		_boosterConfig = confg;
		namePack.text = confg.name;
		
		
		
		BundleManager.Instance.LoadAssetFromBundle(confg.bundleUID, confg.bundleURL, typeof(Texture2D), (t, f) => 
		                                                                  {
			if(t is Texture2D)
			{
				boosterIcon.mainTexture = (Texture2D) t;
			}
			
			// A true flag shows the icon at full alpha and hides the spinner at once; otherwise
			// the icon fades in and the spinner hides when its own one-shot fade ends.
			if(f)
			{
				var tweenAlpha = boosterIcon.gameObject.GetComponent<TweenAlpha>();
				tweenAlpha.enabled = false;
				tweenAlpha.alpha = 1;
				boosterIcon.transform.parent.gameObject.SetActive(true);
				spin.SetActive(false);
			}
			else
			{
				boosterIcon.gameObject.GetComponent<TweenAlpha>().enabled = true;
				boosterIcon.transform.parent.gameObject.SetActive(true);
				var tween = spin.GetComponent<TweenAlpha>();
				if(tween != null)
				{
					tween.enabled = true;
					EventDelegate.Add(tween.onFinished, () =>
					{
						spin.SetActive(false);
					}, true);
				}
				
			}
		});
		
		for(int i = 0; i < confg.cardsUIDs.Length; i++) 
		{
			ExtraCardConfig cardConfig = ExtraCardsConfig.Instance.GetConfigBySKU(confg.cardsUIDs[i]);
			if(cardConfig == null) continue;
			
			GameObject cardSlot = Instantiate(cardSlotPrefab) as GameObject;
			
			cardSlot.transform.parent = tableForSlots.transform;
			cardSlot.transform.localPosition = Vector3.zero;
		}
		tableForSlots.repositionNow = true;

		// The bought pack opens at once: unpacking starts the chain that ends in IM_UnpackFinished.
		_UnpackPack();
	}
	
	private BoosterPackConfig _boosterConfig;
	public void ShowBottomPanel()
	{
		if(bottomPanel != null)
		{
			TweenPosition.Begin(bottomPanel, 0.2f, Vector3.zero);
		}
		// The button follows the panel 0.1 s later and starts pulsing once its slide ends.
		Invoke ("IM_ShowButton",0.1f);
	}
	
	public void IM_ShowButton()
	{
		if(bottomButton != null)
		{
			var tween = TweenPosition.Begin(bottomButton, 0.2f, Vector3.zero);
			EventDelegate.Add(tween.onFinished, ButtonBlick);
		}
	}
	
	public void ResetBottomLayout()
	{
		if(bottomPanel != null)
		{
			// These offsets hold the panel and the button below their shown position at local
			// zero, which ShowBottomPanel slides them back to.
			bottomPanel.transform.localPosition = new Vector3 (0, -90, 0);
		}
		
		if(bottomButton != null)
		{
			bottomButton.transform.localPosition = new Vector3 (0, -120, 0);
			bottomButton.transform.parent.localScale = Vector3.one;
			
			if (bottomButton.transform.parent.gameObject.GetComponent<TweenScale>() != null)
			{
				// Removing the pulse tween left by ButtonBlick stops it from scaling the restored
				// parent.
				Destroy(bottomButton.transform.parent.gameObject.GetComponent<TweenScale>());
			}
		}
	}
	
	public void OnContinueGameSetupEvent()
	{
		guiController.ShowExtraCardsForm();
	}
	
	void ButtonBlick()
	{
		// Pulses the button's parent back and forth between its current scale and 1.05.
		TweenScale tween = TweenScale.Begin(bottomButton.transform.parent.gameObject, 0.5f, new Vector3 (1.05f, 1.05f, 1.05f));
		tween.style = UITweener.Style.PingPong;
	}
}
