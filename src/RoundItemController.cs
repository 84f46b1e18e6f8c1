/*
 * Handles clicks and drags on one carousel item that holds an extra card. A left-button release
 * clears a selection that is not this item's card, may send blitz events, and slides the carousel
 * to this item; any other click shows the card's info. Dragging drops the selection and slides the
 * carousel by the horizontal delta. InvokeNextCallback fires onReposition unless CallNextCallback
 * was cleared.
 */
using UnityEngine;

public class RoundItemController : MonoBehaviour
{
    public RoundItemController.OnReposition onReposition;
    public float counter;
    public Carousel carousel;
    public CardViewExtraController cardController;

    public bool CallNextCallback { get; set; }

    private void Awake()
    {
        this.CallNextCallback = true;
    }

    public void OnItemClickEvent()
    {
        if (Input.GetMouseButtonUp(0))
        {
            // In the tutorial, clicks on any card other than the one the scripted action expects
            // are ignored.
            if ((GameController.gameMode == GameMode.Tutorial && (UnityEngine.Object)this.cardController != (UnityEngine.Object)null && this.cardController.card.uid != TutorialAI.Instance.CurrentAction.cardUID))
                return;
            
            if ((UnityEngine.Object)GameController.Instance.SelectedCard != (UnityEngine.Object)this.gameObject.GetComponentInChildren<CardViewExtraController>().card)
            {
                GameController.Instance.SelectedCard = null;

                // In online blitz, the unselect event carries this item's counter while
                // countUsedExtraCard is below the match's extra-card limit.
                if (GameController.IsInOnlineMode() && GameController.onlineGameMode == OnlineGameMode.Blitz && GameController.Instance.countUsedExtraCard < NetworkController.Instance.currentGame.maxExtraCardsCount)
                    RestKit.SendEvent<float>("BlitzUnselectCardEvent", this.counter);
            }
            
            // This check runs after the reset above, so it matches when this item's card was
            // already the selected one.
            if ((UnityEngine.Object)GameController.Instance.SelectedCard == (UnityEngine.Object)this.gameObject.GetComponentInChildren<CardViewExtraController>().card)
                RestKit.SendEvent("BlitzRotateStartEvent");
            
            this.carousel.SlideCarousel(this);
        }
        else
            HUD.ActivateCardInfo(this.cardController.card);
    }

    private void OnDrag(Vector2 delta)
    {
        if (GameController.gameMode == GameMode.Tutorial)
            return;
        
        this.gameObject.GetComponentInChildren<CardViewExtraController>().SM_OnCardMouseOut();
        GameController.Instance.SelectedCard = null;
        this.gameObject.GetComponentInChildren<CardViewExtraController>().SelectedCard = null;
        this.carousel.SlideCarousel(delta.x);
    }

    public void InvokeNextCallback()
    {
        if (this.onReposition != null && this.CallNextCallback)
            this.onReposition();
        // The flag is reset even when the call was skipped, so clearing CallNextCallback
        // suppresses just one callback.
        this.CallNextCallback = true;
    }

    public delegate void OnReposition();
}
