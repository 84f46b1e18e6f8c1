/*
 * Fills a scrollable grid with one tile for each card profile the shop holds, and drives the start
 * and cancel buttons of the screen shown before a match. While enabled it listens on the
 * Messenger: a shop-cards request asks GUIController for cards, and the received event rebuilds
 * the grid from ShopController.currentCards. Starting a match locks the start button until the
 * next enable, and the static IsStartedSetup flag reports that locked state to other code. Cancel
 * sends the player back along a route chosen by game mode.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections.Generic;

public partial class ExtraCardsScreen : MonoBehaviour
{
    public UIGrid grid;
    private Card card;
    private ExtraCardConfig config;
    private ExtraCardViewPrefab extraViewPrefab;

    public GUIController guiController;
    public UIScrollView panel;
    public GameObject cardPrefab;
    public GameObject enoughCardsObject;
    public GameObject notEnoughCardsObject;
    public GameObject buttonStartGame;
    public UILabel descriptionLabel;

    /// <summary>
    /// True between IM_LockInterface and the next IM_UnlockInterface; being static, it is shared by
    /// every instance and outlives the screen.
    /// </summary>
    private static bool isSetup = false;

    public static bool IsStartedSetup
    {
        get
        {
            return isSetup;
        }
    }

    private static void SetStartedSetup(bool isSetup)
    {
        ExtraCardsScreen.isSetup = isSetup;
    }

    private BetterList<GameObject> cardList = new BetterList<GameObject>();

    /// <summary>
    /// Takes every tile out of the grid and destroys it. Each leaves the grid first, because
    /// Destroy waits for the end of the frame and Reposition would still count it.
    /// </summary>
    private void ClearCardList()
    {
        for (int i = 0; i < cardList.size; i++)
        {
            if (cardList[i] != null)
            {
                cardList[i].transform.parent = null;
                Destroy(cardList[i]);
            }
        }
        cardList.Clear();
    }
    private string descriptionKey = "ExtraCardsDescription";
    /// <summary>
    /// Alpha of the start button's tween target, saved when locking; -1 means nothing is saved, so
    /// unlocking leaves that widget as it is.
    /// </summary>
    private float tweenTargetAlpha = -1f;

    public void OnEnable()
    {
        // Asks GUIController for fresh cards, then builds the grid at once from whatever the shop
        // holds now; the received event rebuilds it when the answer arrives.
        SetStartedSetup();
        Messenger.AddListener(Events.SM_GetShopCards, new Callback(SetStartedSetup));
        Messenger.AddListener(Hash.ON_SHOP_CARDS_RECEIVED, new Callback(shop_OnCardsInfoUpdated));
        Messenger.AddListener<bool>(Events.SM_BroadcastBlitzAnowser, new Callback<bool>(Messenger_OnNetworkStatus));
        Messenger.AddListener<int>(Events.SM_BroadcastBlitzAnowserProgress, new Callback<int>(Messenger_OnDescriptionUpdate));
        shop_OnCardsInfoUpdated();
        IM_UnlockInterface();
        // The count shown comes from the stored ExtrasAmount preference until a progress message
        // brings a new one.
        descriptionLabel.text = string.Format(Localization.Localize(descriptionKey), PlayerPrefsExt.GetInt("ExtrasAmount").ToString());
        Messenger.AddListener(Events.SM_RequestServerCallback, new Callback(IM_RequestServerCallback));
    }

    public void OnDisable()
    {
        // New delegates over the same instance method compare equal, so each removal finds the one
        // added in OnEnable.
        Messenger.RemoveListener(Events.SM_GetShopCards, new Callback(SetStartedSetup));
        Messenger.RemoveListener(Hash.ON_SHOP_CARDS_RECEIVED, new Callback(shop_OnCardsInfoUpdated));
        Messenger.RemoveListener(Events.SM_BroadcastBlitzAnowser, new Callback<bool>(Messenger_OnNetworkStatus));
        Messenger.RemoveListener(Events.SM_RequestServerCallback, new Callback(IM_RequestServerCallback));
        Messenger.RemoveListener(Events.SM_BroadcastBlitzAnowserProgress, new Callback<int>(Messenger_OnDescriptionUpdate));
    }

    private void Messenger_OnNetworkStatus(bool isConnected)
    {
        if (!isConnected)
        {
            guiController.ShowSplash();
        }
    }

    public void shop_OnCardsInfoUpdated()
    {
        SetupCards();
    }

    public void Messenger_OnDescriptionUpdate(int extrasAmount)
    {
        descriptionLabel.text = string.Format(Localization.Localize(descriptionKey), extrasAmount.ToString());
    }

    private void SetStartedSetup()
    {
        guiController.GetCards();
    }

    /// <summary>
    /// Old tiles are destroyed before new ones are built, so a second call replaces the grid
    /// instead of appending; each tile is parented to the grid at its origin and Reposition then
    /// lays them out.
    /// </summary>
    private void SetStartedSetup(CardProfile[] extras)
    {
        ClearCardList();

        int extrasCount = extras.Length;

        for (int i = 0; i < extrasCount; i++)
        {
            var cardViewInstance = (GameObject)Instantiate(cardPrefab);

            cardViewInstance.transform.parent = grid.transform;
            cardViewInstance.transform.localPosition = Vector3.zero;

            ExtraCardViewPrefab prefab = cardViewInstance.GetComponent<ExtraCardViewPrefab>();
            prefab.SetupCard(extras[i]);

            cardViewInstance.GetComponent<UIDragScrollView>().scrollView = panel;
            cardList.Add(cardViewInstance);

        }
        grid.Reposition();
        panel.ResetPosition();
    }

    public void SetupCards()
    {
        // A null card array counts as empty, which shows the not-enough object and builds nothing.
        CardProfile[] results = ShopController.Instance.currentCards;
        if (results == null)
        {
            results = new CardProfile[0];
        }

        int resCount = results.Length;

        if (resCount > 0)
        {
            enoughCardsObject.SetActive(true);
            notEnoughCardsObject.SetActive(false);

            SetStartedSetup(results);
        }
        else
        {
            enoughCardsObject.SetActive(false);
            notEnoughCardsObject.SetActive(true);
        }
    }

    public void SM_PlayGame()
    {
        IM_LockInterface();

        // The match starts with an empty card list; hot seat hands it to HotSeatController, and
        // other modes broadcast it.
        List<Card> extra = new List<Card>();

        if (GameController.gameMode == GameMode.HotSeat)
        {
            HotSeatController.Instance.AddCardsToTeam(extra);
        }
        else
        {
            Messenger.SendMessage<List<Card>>(Events.SM_BroadcastStartMatch, extra);
        }
    }

    public void SM_ButtonCancelClicked()
    {
        if (GameController.gameMode == GameMode.HotSeat)
        {
            guiController.ShowSplash();
        }
        else
        {
            // Only online modes reach here; an accepted Blitz game with a known opponent is
            // cancelled on the server, otherwise the player goes back to the Blitz screen.
            guiController.challengedUser = null;

            if (GUIController.onlineGameMode == OnlineGameMode.Blitz)
            {
                if (guiController.accepted != null && guiController.accepted.OpponentUID != 0)
                {
                    NetworkController.Instance.CancelGame(guiController.accepted);
                }
                else
                {
                    guiController.SM_ShowBlitz();
                }
            }
            else
            {
                guiController.SM_ShowLobby();
            }
        }
    }

    //Locks and dims the start button after it is pressed
    private void IM_LockInterface()
    {
        SetStartedSetup(true);
        //Lock Start button
        UIWidget[] buttonWidgets = buttonStartGame.GetComponentsInChildren<UIWidget>();
        // Every widget except the button's tween target is dimmed to half alpha; the tween target
        // is hidden at alpha 0 after its alpha is saved.
        foreach (var wdg in buttonWidgets)
        {
            var color = wdg.color;
            //check necessary to just remove once from button. after button script is now gone
            if (wdg.gameObject == buttonStartGame.GetComponent<UIButton>().tweenTarget)
            {
                // With its TweenColor removed, no colour tween on that widget can bring the colour
                // back while locked.
                Destroy(wdg.gameObject.GetComponent<TweenColor>());
                tweenTargetAlpha = color.a;
            }
            color.a = wdg.gameObject != buttonStartGame.GetComponent<UIButton>().tweenTarget ? .5f : 0f;
            wdg.color = color;
        }
        // With the collider off, the button gets no clicks until it is unlocked.
        buttonStartGame.collider.enabled = false;
    }

    //allows user to interact with the start button again
    private void IM_UnlockInterface()
    {
        SetStartedSetup(false);
        UIWidget[] buttonWidgets = buttonStartGame.GetComponentsInChildren<UIWidget>();
        // Other widgets return to full alpha; the tween target gets its saved alpha back only if a
        // lock stored one, so an unlock without an earlier lock leaves it untouched.
        foreach (var wdg in buttonWidgets)
        {
            //check necessary to avoid that the buttons alpha remains 0
            if (wdg.gameObject != buttonStartGame.GetComponent<UIButton>().tweenTarget)
            {
                var color = wdg.color;
                color.a = 1f;
                wdg.color = color;
            }
            else if (tweenTargetAlpha >= 0f)
            {
                var color = wdg.color;
                color.a = tweenTargetAlpha;
                wdg.color = color;
            }
        }
        tweenTargetAlpha = -1f;
        buttonStartGame.collider.enabled = true;
    }

    public void SM_ShowShopBooster()
    {
        guiController.SM_ShowShopCards();
        guiController.boostIsSetup = true;
    }

    public void IM_RequestServerCallback()
    {
        NetworkController.Instance.GetBlitzIndex();
    }
}
