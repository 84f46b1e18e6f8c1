/*
 * Drives a setup screen: a grid of team cards plus two pairs of toggles, casual or ranked and
 * quick or standard. OnEnable rebuilds the team cards from TeamsConfig and restores the last
 * choices from PlayerPrefsExt. It then calls SetupInfo and IM_SetCurrentUserInfo to fill in the
 * toggles and both players' panels, and OnDisable writes the choices back. The fields
 * selectedConfig, type and deck carry the current picks between the toggle callbacks and
 * SM_NextGame, which hands them to HotSeatController or GUIController. When GuiController.accepted
 * holds a challenge with a nonzero Id, its settings override the saved ones and the other options
 * are dimmed and made unclickable.
 */
using System.Collections.Generic;
using UnityEngine;

public class SetupForm : MonoBehaviour
{
    public UIGrid grid;
    public UIToggle casualToggle;
    public GameObject casualBackground;
    public UILabel casualLabel;
    public UIToggle rankedToggle;
    public GameObject rankedBackground;
    public UILabel rankedLabel;
    public UIToggle quickToggle;
    public UIToggle standardToggle;
    public GameObject quickBackground;
    public GameObject standardBackground;
    public UILabel quickLabel;
    public UILabel standardLabel;
    public UILabel currentTeamNameLabel;
    /// <summary>
    /// One instantiated card per team, in the same order as TeamsConfig.Instance.Teams, so a card's
    /// index is also its team's index in Toggled.
    /// </summary>
    private List<GameObject> displayedPrefabs = new List<GameObject>();
    /// <summary>
    /// Game mode pick: 0 casual, 1 ranked. OnDisable saves it under the key that OnEnable and
    /// SetupInfo read back as _deck.
    /// </summary>
    private int type = 0;
    /// <summary>
    /// Deck pick: 1 quick, 0 standard. It is saved under the key read back as _game, whose default
    /// of 1 makes quick the first-run choice.
    /// </summary>
    private int deck = 0;
    public GameObject tooltipCasual;
    public GameObject tooltipRanked;
    public GameObject tooltipStandard;
    public GameObject tooltipQuick;
    /// <summary>
    /// Team that SM_NextGame will use. It is only ever assigned a team that ShopController reports
    /// as in inventory.
    /// </summary>
    private TeamConfig selectedConfig;
    public GUIController GuiController;
    public SlidingPopup slidingPopup;
    public UIInput nickName;
    public GameObject radioButtonsContainerRanked;
    public GameObject radioButtonsContainerQuick;
    public GameObject rankedSelected;
    public GameObject casualSelected;
    public GameObject quickSelected;
    public GameObject standardSelected;
    public UILabel nicknameMine;
    public UILabel winsMine;
    public UILabel losesMine;
    public UITexture avatarMine;
    public UISprite rankMine;

    public UILabel nicknameOpponent;
    public UILabel winsOpponent;
    public UILabel losesOpponent;
    public UITexture avatarOpponent;
    public UISprite rankOpponent;

    public GameObject opponentStatsContainer;

    /// <summary>
    /// Team toggle of the last owned pick; Toggled switches back to it when a locked team is
    /// clicked.
    /// </summary>
    private UIToggle current;

    public void OnEnable()
    {
        // Listeners are added here and removed in OnDisable, so they only fire while the form is
        // active.
        Messenger.AddListener(MessageId.ForceDisconnectClient, ForceDisconnect);

        Messenger.AddListener(MessageId.PopulateWithUserPreferences, SetupInfo);

        // Coming back from the extra cards view with cards already built keeps the existing cards
        // and selection. Each card is only handed the centering component again before the early
        // return.
        if(GuiController.ViewBeforeBack != null && GuiController.ViewBeforeBack.type == ViewType.ExtraCards)
        {
            if(displayedPrefabs.Count > 0)
            {
                foreach(GameObject go in displayedPrefabs)
                {
                    TeamSetupPrefab setup = go.GetComponent<TeamSetupPrefab>();
                    setup.SetCenterOnChild(grid.GetComponent<UICenterOnChild>());
                }
                return;
            }
        }

        // Otherwise all old cards are dropped. Detaching first takes each card out of the grid at
        // once, because Destroy only removes it at the end of the frame and Reposition below would
        // still lay it out.
        foreach(GameObject x in displayedPrefabs)
        {
            x.transform.parent = null;
            Destroy(x);
        }

        displayedPrefabs = new List<GameObject>();

        int teamsLength = TeamsConfig.Instance.GetCount();

        List<TeamConfig> teams = TeamsConfig.Instance.Teams;

        TeamsConfig.Instance.CheckGlory();

        bool set = false;

        // Saved team id; the default of -1 means no saved team, so the first owned team gets
        // selected.
        int _type = PlayerPrefsExt.GetInt(AppConst.scf07f93dfe97be26ad81bb73439ab7cd9, -1);
        int _deck = PlayerPrefsExt.GetInt(AppConst.sdcdba56413f5ac9ffd15674122dbea97, 0);
        int _game = PlayerPrefsExt.GetInt(AppConst.scc5166c70b34f426de13ef287f8402115, 1);
        // The toggle groups are allowed to be all off while values are set directly, then the rule
        // is restored so the user cannot clear a group.
        casualToggle.optionCanBeNone = true;
        rankedToggle.optionCanBeNone = true;
        quickToggle.optionCanBeNone = true;
        standardToggle.optionCanBeNone = true;
        // Example: with no saved prefs _deck is 0 and _game is 1, so casual and quick start on.
        casualToggle.value = (_deck == 0);
        rankedToggle.value = (_deck == 1);
        quickToggle.value = (_game == 1);
        standardToggle.value = (_game == 0);
        casualToggle.optionCanBeNone = false;
        rankedToggle.optionCanBeNone = false;
        quickToggle.optionCanBeNone = false;
        standardToggle.optionCanBeNone = false;

        GameObject selected = null;
        int gloryTeam = 0;
        for (int i = 0; i < teamsLength; i++)
        {
            // Builds one card per team from the same resource and parents it to the grid. Each
            // card gets a UIToggle in group 1, so the team cards act as one radio group with
            // Toggled as their change handler.
            GameObject prefab = (GameObject)(Instantiate(ResourcesHelper.Load(AppConst.sf9103bdb0a464469cab9311ee14c5545, typeof(GameObject)) as GameObject));
            prefab.transform.parent = grid.transform;
            prefab.transform.localPosition = Vector3.zero;
            prefab.GetComponent<TeamSetupPrefab>().Initialize(teams[i]);
            UIToggle toggle = prefab.AddComponent<UIToggle>();
            toggle.activeSprite = prefab.transform.FindChild(AppConst.s4a5830ddc89eb77865ee671f0caeab9c).GetComponent<UISprite>();
            toggle.group = 1;
            EventDelegate.Add(toggle.onChange, Toggled);

            // Only the first team that is owned and matches the saved id is selected. If the saved
            // team is not owned, or no team is owned, no card is selected here and selectedConfig
            // keeps its earlier value.
            if (!set && ShopController.Instance.IsProductInInventory(teams[i].sku) && (_type == -1 || _type == teams[i].id))
            {
                selectedConfig = teams[i];
                current = toggle;
                toggle.value = true;
                set = true;
                selected = prefab;
            }
            else
            {
                toggle.value = false;
            }
            displayedPrefabs.Add(prefab);
            if(TeamsConfig.Instance.IsTeamNew(teams[i].sku))
                gloryTeam++;
        }

        // Centering waits for the grid's reposition callback, so it uses the selected card's
        // laid-out position rather than the origin each card was placed at.
        if (selected != null)
            grid.onReposition = delegate()
            {
                grid.GetComponent<UICenterOnChild>().CenterOn(selected.transform);
            };

        grid.Reposition();

        // SetupInfo runs after the saved toggles are applied above, so an accepted challenge can
        // override them.
        SetupInfo();
        IM_SetCurrentUserInfo();
    }

    void Start()
    {

    }

    /// <summary>
    /// Sets the mode and deck toggles either from an accepted challenge or from saved prefs. It is
    /// also the handler for the PopulateWithUserPreferences message.
    /// </summary>
    void SetupInfo()
    {
        // A challenge with a nonzero Id fixes both choices: its IsRanked and type are applied,
        // only the matching toggles stay clickable, and the other labels drop to 0.3 alpha.
        // Example: a ranked challenge of type 2 gives ranked and standard, so type = 1 and deck =
        // 0.
        if(GuiController.accepted != null && GuiController.accepted.Id != 0)
        {
            casualToggle.value = !GuiController.accepted.IsRanked;
            rankedToggle.value = GuiController.accepted.IsRanked;

            quickToggle.value = GuiController.accepted.type == 1;
            standardToggle.value = GuiController.accepted.type != 1;

            TypeCollider(quickToggle.transform, GuiController.accepted.type == 1);
            TypeCollider(standardToggle.transform, GuiController.accepted.type != 1);

            TypeCollider(casualToggle.transform, !GuiController.accepted.IsRanked);
            TypeCollider(rankedToggle.transform, GuiController.accepted.IsRanked);

            rankedToggle.transform.FindChild(AppConst.scd451652d2ea232bf051e6048271815f6).gameObject.SetActive(GuiController.accepted.IsRanked);
            casualToggle.transform.FindChild(AppConst.scd451652d2ea232bf051e6048271815f6).gameObject.SetActive(!GuiController.accepted.IsRanked);

            quickToggle.transform.FindChild(AppConst.scd451652d2ea232bf051e6048271815f6).gameObject.SetActive(GuiController.accepted.type == 1);
            standardToggle.transform.FindChild(AppConst.scd451652d2ea232bf051e6048271815f6).gameObject.SetActive(GuiController.accepted.type != 1);

            rankedLabel.color = GuiController.accepted.IsRanked == false ? new Color(1f, 1f, 1f, 0.3f) : new Color(1f, 0.934f, 0.738f);
            casualLabel.color = GuiController.accepted.IsRanked == true ? new Color(1f, 1f, 1f, 0.3f) : new Color(1f, 0.934f, 0.738f);

            quickLabel.color = GuiController.accepted.type != 1 ? new Color(1f, 1f, 1f, 0.3f) : new Color(1f, 0.934f, 0.738f);
            standardLabel.color = GuiController.accepted.type == 1 ? new Color(1f, 1f, 1f, 0.3f) : new Color(1f, 0.934f, 0.738f);

            deck = GuiController.accepted.type == 1 ? 1 : 0;
            type = GuiController.accepted.IsRanked == true ? 1 : 0;
        }
        else
        {
            // Without a challenge every option is clickable. The saved values only choose which
            // labels get the highlight colour, and the rest stay plain white.
            int _deck = PlayerPrefsExt.GetInt(AppConst.sdcdba56413f5ac9ffd15674122dbea97, 0);
            int _game = PlayerPrefsExt.GetInt(AppConst.scc5166c70b34f426de13ef287f8402115, 1);

            casualToggle.value = (_deck == 0);
            rankedToggle.value = (_deck == 1);
            quickToggle.value = (_game == 1);
            standardToggle.value = (_game == 0);

            TypeCollider(quickToggle.transform, true);
            TypeCollider(standardToggle.transform, true);
            TypeCollider(casualToggle.transform, true);
            TypeCollider(rankedToggle.transform, true);

            rankedLabel.color = _deck != 1 ? new Color(1f, 1f, 1f) : new Color(1f, 0.934f, 0.738f);
            casualLabel.color = _deck != 0 ? new Color(1f, 1f, 1f) : new Color(1f, 0.934f, 0.738f);

            quickLabel.color = _game != 1 ? new Color(1f, 1f, 1f) : new Color(1f, 0.934f, 0.738f);
            standardLabel.color = _game != 0 ? new Color(1f, 1f, 1f) : new Color(1f, 0.934f, 0.738f);
        }
    }

    /// <summary>
    /// Makes an option clickable or not by enabling its collider, and shows which by setting a
    /// named child sprite to full or 0.3 alpha. The transform needs both a collider and that child,
    /// or this throws.
    /// </summary>
    public void TypeCollider(Transform transform, bool isOn)
    {
        transform.collider.enabled = isOn;
        transform.FindChild(AppConst.sfb4167cb0f9b1824626beedd2480520a).GetComponent<UISprite>().alpha = isOn ? 1 : 0.3f;
    }

    void OnDisable()
    {
        Messenger.RemoveListener(MessageId.ForceDisconnectClient, ForceDisconnect);

        Messenger.RemoveListener(MessageId.PopulateWithUserPreferences, SetupInfo);

        // Stores the current picks for the next OnEnable: the team id under the key read as _type,
        // type under the key read as _deck, and deck under the key read as _game.
        PlayerPrefsExt.SetInt(AppConst.scf07f93dfe97be26ad81bb73439ab7cd9, selectedConfig.id);
        PlayerPrefsExt.SetInt(AppConst.sdcdba56413f5ac9ffd15674122dbea97, type);
        PlayerPrefsExt.SetInt(AppConst.scc5166c70b34f426de13ef287f8402115, deck);
        PlayerPrefsExt.Save();
    }

    /// <summary>
    /// Change handler for every team card toggle. It looks for the card that is now on rather than
    /// for the sender, so it behaves the same whichever card raised the change.
    /// </summary>
    void Toggled()
    {
        // FindIndex gives -1 when no card is on.
        int index = displayedPrefabs.FindIndex(IsToggleOn);
        if(Utils.IsBetween(index, 0, displayedPrefabs.Count - 1))
        {
            // An owned team becomes the selection and its localized name is shown.
            if(ShopController.Instance.IsProductInInventory(TeamsConfig.Instance.Teams[index].sku))
            {
                currentTeamNameLabel.text = Localization.Localize(TeamsConfig.Instance.Teams[index].name);
                current = displayedPrefabs[index].GetComponent<UIToggle>();
                selectedConfig = TeamsConfig.Instance.Teams[index];
            }
            else
            {
                // current holds the last unlocked pick, and is null while no unlocked team has
                // been picked.
                if(current != null)
                    current.value = true;
                // A locked team is never stored in selectedConfig; its product info is broadcast
                // so it can be shown instead.
                SM_ShowTeamInfo(TeamsConfig.Instance.Teams[index]);
            }
        }
    }

    /// <summary>
    /// Handler for the casual/ranked pair: it updates the labels, the marker child and type from
    /// whichever toggle is on. If neither is on nothing changes. With an accepted challenge the
    /// other label is dimmed to 0.3 alpha instead of plain white.
    /// </summary>
    public void SM_TypeGameChanged()
    {
        if(rankedToggle.value)
        {
            rankedLabel.color = new Color(1f, 0.934f, 0.738f);
            if(GuiController.accepted != null && GuiController.accepted.Id != 0)
                casualLabel.color = new Color(1f, 1f, 1f, 0.3f);
            else
                casualLabel.color = new Color(1f, 1f, 1f);
            rankedToggle.transform.FindChild(AppConst.scd451652d2ea232bf051e6048271815f6).gameObject.SetActive(true);
            casualToggle.transform.FindChild(AppConst.scd451652d2ea232bf051e6048271815f6).gameObject.SetActive(false);
            type = 1;
        }
        if(casualToggle.value)
        {
            casualLabel.color = new Color(1f, 0.934f, 0.738f);
            if(GuiController.accepted != null && GuiController.accepted.Id != 0)
                rankedLabel.color = new Color(1f, 1f, 1f, 0.3f);
            else
                rankedLabel.color = new Color(1f, 1f, 1f);
            rankedToggle.transform.FindChild(AppConst.scd451652d2ea232bf051e6048271815f6).gameObject.SetActive(false);
            casualToggle.transform.FindChild(AppConst.scd451652d2ea232bf051e6048271815f6).gameObject.SetActive(true);
            type = 0;
        }
    }

    /// <summary>
    /// Same pattern for the quick/standard pair, setting deck to 1 for quick and 0 for standard.
    /// </summary>
    public void SM_TypeDeckChanged()
    {
        if(quickToggle.value)
        {
            quickLabel.color = new Color(1f, 0.934f, 0.738f);
            if(GuiController.accepted != null && GuiController.accepted.Id != 0)
                standardLabel.color = new Color(1f, 1f, 1f, 0.3f);
            else
                standardLabel.color = new Color(1f, 1f, 1f);
            quickToggle.transform.FindChild(AppConst.scd451652d2ea232bf051e6048271815f6).gameObject.SetActive(true);
            standardToggle.transform.FindChild(AppConst.scd451652d2ea232bf051e6048271815f6).gameObject.SetActive(false);
            deck = 1;
        }
        if(standardToggle.value)
        {
            standardLabel.color = new Color(1f, 0.934f, 0.738f);
            if(GuiController.accepted != null && GuiController.accepted.Id != 0)
                quickLabel.color = new Color(1f, 1f, 1f, 0.3f);
            else
                quickLabel.color = new Color(1f, 1f, 1f);
            quickToggle.transform.FindChild(AppConst.scd451652d2ea232bf051e6048271815f6).gameObject.SetActive(false);
            standardToggle.transform.FindChild(AppConst.scd451652d2ea232bf051e6048271815f6).gameObject.SetActive(true);
            deck = 0;
        }
    }

    /// <summary>
    /// Shows one tooltip. All four pending timed callbacks are cancelled, the other three tooltips
    /// shrink, this one grows to full scale over 0.1 seconds, and one named callback is scheduled
    /// for 3 seconds later. Cancelling all four first leaves at most one pending.
    /// </summary>
    private void ShowCasualTooltip()
    {
        CancelInvoke(AppConst.sa4e4f36f8f409b96dc348f37c5c5e0ba);
        CancelInvoke(AppConst.sd2d70779fc0c1d08a0aa52cc2774f0aa);
        CancelInvoke(AppConst.s92639f432332e81b12470f7f7a208bf4);
        CancelInvoke(AppConst.s0a006d9b475a0dc632684fdb7029f0fa);
        IM_DeactivateRankedTooltip();
        IM_DeactivateQuickTooltip();
        IM_DeactivateStandardTooltip();
        TweenScale.Begin(tooltipCasual, 0.1f, Vector3.one);
        Invoke(AppConst.sd2d70779fc0c1d08a0aa52cc2774f0aa, 3);
    }

    /// <summary>
    /// Same sequence as ShowCasualTooltip for the ranked tooltip; each Show method schedules its
    /// own callback name.
    /// </summary>
    private void ShowRankedTooltip()
    {
        CancelInvoke(AppConst.sd2d70779fc0c1d08a0aa52cc2774f0aa);
        CancelInvoke(AppConst.sa4e4f36f8f409b96dc348f37c5c5e0ba);
        CancelInvoke(AppConst.s92639f432332e81b12470f7f7a208bf4);
        CancelInvoke(AppConst.s0a006d9b475a0dc632684fdb7029f0fa);
        IM_DeactivateCasualTooltip();
        IM_DeactivateQuickTooltip();
        IM_DeactivateStandardTooltip();
        TweenScale.Begin(tooltipRanked, 0.1f, Vector3.one);
        Invoke(AppConst.sa4e4f36f8f409b96dc348f37c5c5e0ba, 3);
    }

    private void ShowStandardTooltip()
    {
        CancelInvoke(AppConst.s92639f432332e81b12470f7f7a208bf4);
        CancelInvoke(AppConst.sd2d70779fc0c1d08a0aa52cc2774f0aa);
        CancelInvoke(AppConst.sa4e4f36f8f409b96dc348f37c5c5e0ba);
        CancelInvoke(AppConst.s0a006d9b475a0dc632684fdb7029f0fa);
        IM_DeactivateRankedTooltip();
        IM_DeactivateQuickTooltip();
        IM_DeactivateCasualTooltip();
        TweenScale.Begin(tooltipStandard, 0.1f, Vector3.one);
        Invoke(AppConst.s0a006d9b475a0dc632684fdb7029f0fa, 3);
    }

    private void ShowQuickTooltip()
    {
        CancelInvoke(AppConst.s0a006d9b475a0dc632684fdb7029f0fa);
        CancelInvoke(AppConst.sd2d70779fc0c1d08a0aa52cc2774f0aa);
        CancelInvoke(AppConst.sa4e4f36f8f409b96dc348f37c5c5e0ba);
        CancelInvoke(AppConst.s92639f432332e81b12470f7f7a208bf4);
        IM_DeactivateRankedTooltip();
        IM_DeactivateCasualTooltip();
        IM_DeactivateStandardTooltip();
        TweenScale.Begin(tooltipQuick, 0.1f, Vector3.one);
        Invoke(AppConst.s92639f432332e81b12470f7f7a208bf4, 3);
    }

    /// <summary>
    /// Clicking a tooltip logs a warning, cancels every pending timed callback and shrinks only
    /// that tooltip.
    /// </summary>
    public void OnCasualTooltipClickEvent()
    {
        Debug.LogWarning(AppConst.sf420de0cc25c42c5e6ef4e363b9bfcbc);
        CancelInvoke(AppConst.sd2d70779fc0c1d08a0aa52cc2774f0aa);
        CancelInvoke(AppConst.sa4e4f36f8f409b96dc348f37c5c5e0ba);
        CancelInvoke(AppConst.s92639f432332e81b12470f7f7a208bf4);
        CancelInvoke(AppConst.s0a006d9b475a0dc632684fdb7029f0fa);
        IM_DeactivateCasualTooltip();
    }

    public void OnRankedTooltipClickEvent()
    {
        Debug.LogWarning(AppConst.scaf229b5c02ffd833c5942259325848d);
        CancelInvoke(AppConst.sd2d70779fc0c1d08a0aa52cc2774f0aa);
        CancelInvoke(AppConst.sa4e4f36f8f409b96dc348f37c5c5e0ba);
        CancelInvoke(AppConst.s92639f432332e81b12470f7f7a208bf4);
        CancelInvoke(AppConst.s0a006d9b475a0dc632684fdb7029f0fa);
        IM_DeactivateRankedTooltip();
    }

    public void OnQuickTooltipClickEvent()
    {
        Debug.LogWarning(AppConst.s6ccb77251ac301c84526005cfec5161c);
        CancelInvoke(AppConst.sd2d70779fc0c1d08a0aa52cc2774f0aa);
        CancelInvoke(AppConst.sa4e4f36f8f409b96dc348f37c5c5e0ba);
        CancelInvoke(AppConst.s92639f432332e81b12470f7f7a208bf4);
        CancelInvoke(AppConst.s0a006d9b475a0dc632684fdb7029f0fa);
        IM_DeactivateQuickTooltip();
    }

    public void OnStandardTooltipClickEvent()
    {
        Debug.LogWarning(AppConst.s3933173fd59b526bbd22a82d0d7e42ed);
        CancelInvoke(AppConst.sd2d70779fc0c1d08a0aa52cc2774f0aa);
        CancelInvoke(AppConst.sa4e4f36f8f409b96dc348f37c5c5e0ba);
        CancelInvoke(AppConst.s92639f432332e81b12470f7f7a208bf4);
        CancelInvoke(AppConst.s0a006d9b475a0dc632684fdb7029f0fa);
        IM_DeactivateStandardTooltip();
    }

    /// <summary>
    /// Tooltips are hidden by tweening to a near-zero scale over 0.1 seconds rather than by
    /// deactivating them, so the show tweens can grow the same objects back.
    /// </summary>
    private void IM_DeactivateRankedTooltip()
    {
        TweenScale.Begin(tooltipRanked, 0.1f, new Vector3(0.0001f, 0.0001f, 0.0001f));
    }

    private void IM_DeactivateCasualTooltip()
    {
        TweenScale.Begin(tooltipCasual, 0.1f, new Vector3(0.0001f, 0.0001f, 0.0001f));
    }

    private void IM_DeactivateQuickTooltip()
    {
        TweenScale.Begin(tooltipQuick, 0.1f, new Vector3(0.0001f, 0.0001f, 0.0001f));
    }

    private void IM_DeactivateStandardTooltip()
    {
        TweenScale.Begin(tooltipStandard, 0.1f, new Vector3(0.0001f, 0.0001f, 0.0001f));
    }

    /// <summary>
    /// Fills both player panels. The local player's values come from the current avatar, nickname
    /// and stored win, loss and rank counts. The rank sprite name is a fixed prefix followed by the
    /// rank number, so rank 3 gives the prefix followed by 3.
    /// </summary>
    void IM_SetCurrentUserInfo()
    {
        avatarMine.mainTexture = AvatarsConfig.Instance.GetCurrentAvatar().IconTexture;
        // A material is created from the widget's shader when none is set, so the tint below has a
        // material to go on.
        if(avatarMine.material == null)
        {
            Material material = new Material(avatarMine.shader);
            material.mainTexture = avatarMine.mainTexture;
            avatarMine.material = material;
        }
        avatarMine.material.SetColor(AppConst.s9068b9c8491c496328fcce3f975e7340, TeamHelper.GetTeamColor(Team.TEAM_1));
        nicknameMine.text = NicknamesController.GetPlayerNickname();
        winsMine.text = PlayerPrefsExt.GetInt(AppConst.scf8903787fffc153c80184adacda0b47).ToString();
        losesMine.text = PlayerPrefsExt.GetInt(AppConst.sce14bb98a6fb405ad7d2e087126c3667).ToString();
        rankMine.spriteName = AppConst.s1491c3fb7c2a8fc94b76380f489f40eb + PlayerPrefsExt.GetInt(AppConst.sb618f167929a0b0ae013c7420e36b2d0).ToString();
        PreferencesResponse opponent = GuiController.challengedUser;
        // With no challenged user, a hot seat game shows the local avatar tinted in the second
        // team's colour, and other modes show the avatar for UID -1. The opponent's name, stats
        // and rank get fixed placeholder values and the stats container is hidden.
        if(opponent == null)
        {
            if(GameController.gameMode == GameMode.HotSeat)
            {
                avatarOpponent.mainTexture = AvatarsConfig.Instance.GetCurrentAvatar().IconTexture;
                avatarOpponent.material.SetColor(AppConst.s9068b9c8491c496328fcce3f975e7340, TeamHelper.GetTeamColor(Team.TEAM_2));
            }
            else
            {
                avatarOpponent.mainTexture = AvatarsConfig.Instance.GetAvatarByUID(-1).IconTexture;
            }
            nicknameOpponent.text = Localization.Localize(AppConst.s34e5f0ae0e39c4234fccefaa72db426c);
            winsOpponent.text = AppConst.scad66f2ee3a18169f4c11809d63c2b6d;
            losesOpponent.text = AppConst.scad66f2ee3a18169f4c11809d63c2b6d;
            rankOpponent.spriteName = AppConst.sc20dd23aed45f3d734e9f6cfac7e3ff6;
            opponentStatsContainer.SetActive(false);
        }
        else
        {
            avatarOpponent.mainTexture = AvatarsConfig.Instance.GetAvatarByUID(opponent.avatarUID).IconTexture;

            Color color = TeamColorsConfig.Instance.GetTeamColorByUID(opponent.teamColorUID);
            if(avatarOpponent.material == null)
            {
                Material material = new Material(avatarOpponent.shader);
                material.mainTexture = avatarOpponent.mainTexture;
                avatarOpponent.material = material;
            }
            // White counts as no chosen colour, so the second team's main colour is used instead.
            if(color != Color.white)
            {
                avatarOpponent.material.SetColor(AppConst.s9068b9c8491c496328fcce3f975e7340, color);
            }
            else
            {
                avatarOpponent.material.SetColor(AppConst.s9068b9c8491c496328fcce3f975e7340, TeamColorsConfig.Instance.GetMainTeamColorData(Team.TEAM_2).color);
            }

            opponentStatsContainer.SetActive(true);

            nicknameOpponent.text = opponent.nickname;
            winsOpponent.text = opponent.wins.ToString();
            losesOpponent.text = opponent.losses.ToString();
            rankOpponent.spriteName = AppConst.s1491c3fb7c2a8fc94b76380f489f40eb + opponent.rank.ToString();
        }
    }

    public void SM_ShowCurrentTeamInfo()
    {
        SM_ShowTeamInfo(selectedConfig);
    }

    public void SM_ShowTeamInfo(TeamConfig config)
    {
        Messenger.Broadcast<BaseProductConfig>(AppConst.s95f89449a07c864fc584c6e5b8ec4c8f, config);
    }

    /// <summary>
    /// Moves on only with an owned team; otherwise the selected team's product info is broadcast.
    /// Hot seat games pass the team id and the typed nickname to HotSeatController, and other modes
    /// pass team, type and deck to GUIController. Both paths then open the extra cards form.
    /// </summary>
    public void SM_NextGame()
    {
        if(ShopController.Instance.IsProductInInventory(selectedConfig.sku))
        {
            if(GameController.gameMode == GameMode.HotSeat)
            {
                HotSeatController.Instance.SetTeamID(selectedConfig.id);
                HotSeatController.Instance.SetUserNameToPlayer(nickName.value);
            }
            else
            {
                GuiController.SetCurrentTeamId(selectedConfig.id);
                GuiController.SetCurrentGameType(type);
                GuiController.SetCurrentDeckType(deck);
            }
            GuiController.ShowExtraCardsForm();
        }
        else
        {
            SM_ShowCurrentTeamInfo();
        }
    }

    /// <summary>
    /// Back navigation: hot seat returns to the splash screen. Otherwise the challenged user is
    /// cleared. In Blitz mode an accepted challenge is cancelled over the network, or the Blitz
    /// screen is shown when there is none, and any other online mode goes back to the lobby.
    /// </summary>
    public void SM_ButtonCancelClicked()
    {
        if(GameController.gameMode == GameMode.HotSeat)
        {
            GuiController.ShowSplash();
        }
        else
        {
            GuiController.challengedUser = null;
            if(GUIController.onlineGameMode == OnlineGameMode.Blitz)
            {

                if(GuiController.accepted != null && GuiController.accepted.Id != 0)
                {
                    NetworkController.Instance.CancelGame(GuiController.accepted);
                }
                else
                {
                    GuiController.SM_ShowBlitz();
                }
            }
            else
            {
                GuiController.SM_ShowLobby();
            }
        }
    }

    /// <summary>
    /// Hovering shows this tooltip after a 0.3 second delay and hides its pair's tooltip at once;
    /// the hover-out handlers hide it again.
    /// </summary>
    public void OnCasualHoverEvent()
    {
        IM_DeactivateRankedTooltip();
        TweenScale.Begin(tooltipCasual, 0.1f, Vector3.one).delay = 0.3f;
    }

    public void OnRankedHoverEvent()
    {
        IM_DeactivateCasualTooltip();
        TweenScale.Begin(tooltipRanked, 0.1f, Vector3.one).delay = 0.3f;
    }

    public void OnCasualHoverOutEvent()
    {
        IM_DeactivateCasualTooltip();
    }

    public void OnRankedHoverOutEvent()
    {
        IM_DeactivateRankedTooltip();
    }

    public void OnStandardHoverEvent()
    {
        IM_DeactivateQuickTooltip();
        TweenScale.Begin(tooltipStandard, 0.1f, Vector3.one).delay = 0.3f;
    }

    public void OnQuickHoverEvent()
    {
        IM_DeactivateStandardTooltip();
        TweenScale.Begin(tooltipQuick, 0.1f, Vector3.one).delay = 0.3f;
    }

    public void OnStandardHoverOutEvent()
    {
        IM_DeactivateStandardTooltip();
    }

    public void OnQuickHoverOutEvent()
    {
        IM_DeactivateQuickTooltip();
    }

    /// <summary>
    /// Handler for the ForceDisconnectClient message; it only clears the shared connection flag.
    /// </summary>
    public void ForceDisconnect()
    {
        NetworkController.IsConnected = false;
    }

    /// <summary>
    /// Predicate for FindIndex in Toggled. Every card gets its UIToggle in OnEnable, so
    /// GetComponent finds one.
    /// </summary>
    static bool IsToggleOn(GameObject g)
    {
        return g.GetComponent<UIToggle>().value;
    }
}
