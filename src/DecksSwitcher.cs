/*
 * Drives two overlapping card-pile buttons, normal and extra, and a row of indicator cards showing
 * how many extra cards remain usable. activeButton records which pile is in front. A switch tweens
 * both buttons, swaps their panel depths, broadcasts the change and slides the usage row in or
 * out. OnEnable resets to the normal pile and subscribes to card selection; OnDisable
 * unsubscribes.
 */
using UnityEngine;

public class DecksSwitcher : MonoBehaviour {
	
	public GameObject cardsButton;
	public GameObject extraCardsButton;
	
	public GameObject card;
	public GameObject cardsUsageObject;
	
	public GameObject cardsGlow;
	
	public BalloonResizer resizer;
	
	public UIGrid grid;
	
	public GameObject leftArrow;
	public GameObject rightArrow;
	
	public bool IsExtraActive{
		get{
			return activeButton == extraCardsButton;
		}
	}
	
	GameObject activeButton;
	
	/// <summary>
	/// Holds the indicator objects: the template card first, then its copies parented under grid.
	/// AdjustCards fills it only once.
	/// </summary>
	private BetterList<GameObject> cardGOList = new BetterList<GameObject>();
	public void ReloadCardImages(TeamConfig config)
	{
		// Puts the texture at RandomCardBackPath on the first UITexture found under the normal
		// pile button.
		cardsButton.GetComponentInChildren<UITexture>().mainTexture = (Texture2D) ResourcesHelper.Load(config.RandomCardBackPath, typeof (Texture2D));
	}
	
	public void UpdateCardExtraState(){
		int extraCardsCount = 0;
		// With no current deck the count stays 0, so every indicator shows as unavailable.
		if (GameController.Instance.CurrentDeck != null){
			// Available extra cards = total minus hidden enemy ones minus the count already used;
			// for example 5 - 1 - 0 lights the first 4 indicators.
			extraCardsCount = NetworkController.Instance.currentGame.extraCardsCount - NetworkController.Instance.currentGame.hiddenEnemyExtraCardsCount - GameController.Instance.countUsedExtraCard;
		}
		
		// Indicators below the count fade in 0.2s to available, the rest to unavailable. A
		// negative count marks all of them unavailable.
		for (int i = 0; i < cardGOList.size; i++){
			if (i < extraCardsCount){
				TweenAlpha.Begin(cardGOList[i].transform.Find(GameTag.CARD_UNAVAILABLE).gameObject, 0.2f, 0f);
				TweenAlpha.Begin(cardGOList[i].transform.Find(GameTag.CARD_AVAILABLE).gameObject, 0.2f, 1f);
			}else{
				TweenAlpha.Begin(cardGOList[i].transform.Find(GameTag.CARD_UNAVAILABLE).gameObject, 0.2f, 1f);
				TweenAlpha.Begin(cardGOList[i].transform.Find(GameTag.CARD_AVAILABLE).gameObject, 0.2f, 0f);
			}
		}
		
	}
	
	public void OnEnable(){
		
		// Indicators are built before the normal pile is brought to the front, at depth 3 over 1,
		// the same values DoSwitchDecks uses.
		AdjustCards();
		activeButton = cardsButton;
		
        cardsButton.GetComponent<UIPanel>().depth = 3;
		extraCardsButton.GetComponent<UIPanel>().depth = 1;

        CloseGlowExtraEffect();

        Messenger.AddListener<Card>(MessageType.OnCardSelected, OnCardSelected);
		
		CheckExtraArrowEnable();
	}
	
	public void OnDisable(){
    	Messenger.RemoveListener<Card>(MessageType.OnCardSelected, OnCardSelected);
	}
	
	public void CheckExtraArrowEnable(){
		if (!GameController.IsExtraCardUsageGlowEnabled()){
			HideExtraArrow();
		}
	}
	
	public void HideExtraArrow(){
		if (leftArrow == null || rightArrow == null){
			return;
		}
		
		leftArrow.SetActive(false);
		rightArrow.SetActive(false);
	}
	
	public void ShowExtraArrow(){
		if (leftArrow == null || rightArrow == null){
			return;
		}
		
		leftArrow.SetActive(true);
		rightArrow.SetActive(true);
	}
	
	public void OnCardSelected(Card card){
		// The glow follows selection only while the normal pile is in front; a null card hides it.
		if (activeButton != cardsButton || cardsGlow == null){
			return;
		}
		
		if (card != null){
			cardsGlow.SetActive(true);
		}else{
			cardsGlow.SetActive(false);		
		}
	}
	
	public void SwitchToNormalDeck(){
		if (GameController.gameMode == GameMode.Tutorial && !TutorialAI.Instance.CanSwitchCards){
			return;
		}
		if (activeButton != cardsButton){
			activeButton = cardsButton;
			Messenger.Broadcast(MessageType.OnSwitchToNormalCardDeck);
			DoSwitchDecks(extraCardsButton, cardsButton);
			CloseGlowExtraEffect();
			// Leaving the extra pile clears the selected card and the extra view's selection.
			GameController.Instance.SelectedCard = null;
			if (CardViewExtraController.GetSelectedCard() != null){
				CardViewExtraController.GetSelectedCard().viewObj.GetComponent<CardViewExtraController>().SelectedCard = null;
			}
		} // else ignore
	}
	
	
	
	public void SwitchToExtraDeck(){
		if (GameController.gameMode == GameMode.Tutorial && !TutorialAI.Instance.CanSwitchCards){
			return;
		}
		if (activeButton != extraCardsButton){
			activeButton = extraCardsButton;
			Messenger.Broadcast(MessageType.OnSwitchToExtraCardDeck);
			DoSwitchDecks(cardsButton, extraCardsButton);
			OpenGlowExtraEffect();
        }
    }
	
	public void SM_SwitchDeck(){
		// After game over nothing switches. On the player's turn, going to the extra pile is
		// refused while a card is selected, and a message is broadcast instead.
		if (GameController.Instance.IsGameOver()){
			return;
		}
		
		if (activeButton == extraCardsButton){
			SwitchToNormalDeck();
		}else{
			if (GameController.IsPlayerTurn() && GameController.Instance.SelectedCard != null){
				Messenger.Broadcast("Real Card was selected, can't switch decks");
				return;
			}
			SwitchToExtraDeck();
		}
	}
	
	public void DoSwitchDecks(GameObject from, GameObject to){
		//Move Positions
		TweenPosition.Begin(from, 0.1f, new Vector3(-13,30,0));
		TweenPosition.Begin(to, 0.1f, new Vector3(8,7,0));
		
		//Change Depths
		from.GetComponent<UIPanel>().depth = 1;
		to.GetComponent<UIPanel>().depth = 3;
	}
	
	public void OpenGlowExtraEffect(){
		if (cardsUsageObject == null){
			return;
		}
		
		if (!GameController.IsExtraCardUsageGlowEnabled()){
			cardsUsageObject.SetActive(false);
			return;
		}
		
		// The row slides to the origin when the extra pile opens and to y -90 when it closes; with
		// the glow disabled it is hidden instead.
		TweenPosition.Begin(cardsUsageObject, 0.1f, Vector3.zero);
	}
	
    public void CloseGlowExtraEffect()
    {
        if (cardsUsageObject == null)
        {
            return;
        }

        if (!GameController.IsExtraCardUsageGlowEnabled())
        {
            cardsUsageObject.SetActive(false);
            return;
        }

        TweenPosition.Begin(cardsUsageObject, 0.1f, new Vector3(0, -90, 0));
    }

	public void AdjustCards() {
		
		// Returns early without a template, with the glow disabled, or once the list is filled.
		// With a count of 4, the template plus 3 copies are placed.
		if (card == null){
			return;
		}
		
        if (!GameController.IsExtraCardUsageGlowEnabled()){
            cardsUsageObject.SetActive(false);
            return;
        }

		if (cardGOList.size > 0){
			return;
		}
		
		cardGOList = new BetterList<GameObject>();
		
		int count = NetworkController.Instance.currentGame.extraCardsCount;
		// With no extra cards the template itself is hidden and the list stays empty.
		if (count == 0){
			card.SetActive(false);
			return;
		}
		cardGOList.Add(card);
		
		for (int i = 0; i < count - 1; i++){
			GameObject obj = (GameObject) GameObject.Instantiate(card);
			cardGOList.Add(obj);
			obj.transform.parent = grid.transform;
		}
		
		// Adjust runs after the grid lays out the indicators.
		grid.GetComponent<UIGrid>().onReposition = Adjust;
		grid.GetComponent<UIGrid>().Reposition ();
	}
	
	public void Adjust(){	
		resizer.AdjustBallon();
		// Shifts the grid left by half the balloon width minus half offset.x; for example, width
		// 200 and offset.x 20 shift it by 90.
		grid.transform.localPosition -= new Vector3(resizer.gameObject.GetComponent<UIBalloon>().width / 2 - resizer.offset.x/2 , 0, 0);
	}

	/// <summary>
	/// The extra deck button takes clicks only while extra cards may be played.
	/// </summary>
	public void EnableExtraButton(){
		SetExtraButtonEnabled(true);
	}

	public void DisableExtraButton(){
		SetExtraButtonEnabled(false);
	}

	private void SetExtraButtonEnabled(bool enabled){
		// Without a BoxCollider on the extra button nothing changes.
		BoxCollider collider = extraCardsButton.GetComponent<BoxCollider>();
		if (collider != null){
			collider.enabled = enabled;
		}
	}
}
