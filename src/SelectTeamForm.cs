/*
 * Builds a centred grid with one entry for each configured team that the shop has a product for.
 * It opens a team description popup when a deck is clicked. Init runs on every enable but builds
 * the grid only once. While the form is enabled, its two event handlers route challenge and deck
 * requests to the GUI controller.
 */
using UnityEngine;

public class SelectTeamForm : MonoBehaviour
{
    public UIGrid grid;
    public GameObject freeTeamPrefab;
    public SlidingPopup slidingPopup;
    public GameObject infoHolder;

    private GameObject _teamDescriptionPopup;
    private BetterList<GameObject> teamList = new BetterList<GameObject>();

    public void OnEnable()
    {
        Init();
        GameEventManager.AddHandler<TeamConfig>(GameEvent.FreeTeamPopUp_ShowChallenge, OnFreeTeamPopUpShowChallenge);
        GameEventManager.AddHandler<TeamConfig>(GameEvent.FreeTeamPopUp_ShowDeck, OnFreeTeamPopUpShowDeck);
    }

    public void OnDisable()
    {
        GameEventManager.RemoveHandler<TeamConfig>(GameEvent.FreeTeamPopUp_ShowChallenge, OnFreeTeamPopUpShowChallenge);
        GameEventManager.RemoveHandler<TeamConfig>(GameEvent.FreeTeamPopUp_ShowDeck, OnFreeTeamPopUpShowDeck);
    }

    public void Init()
    {
        // Once the list is built it is kept, so re-enabling the form does not duplicate the
        // entries.
        if (teamList.size > 0)
            return;

        teamList = new BetterList<GameObject>();

        int teamsCount = TeamsConfig.Instance.Teams.Count;
        GameObject freeTeam;
        int existsTeams = 0;
        for (int i = 0; i < teamsCount; i++)
        {
            // Teams with no shop product for their sku get no entry.
            if (!(ShopController.Instance.GetProduct(TeamsConfig.Instance.Teams[i].sku) != null))
                continue;

            freeTeam = (GameObject)Instantiate(freeTeamPrefab);

            freeTeam.transform.parent = grid.transform;
            freeTeam.transform.localPosition = Vector3.zero;
            freeTeam.GetComponent<FreeTeamPrefab>().SetFreeTeamConfig(TeamsConfig.Instance.Teams[i]);
            freeTeam.GetComponent<FreeTeamPrefab>().stf = this;
            teamList.Add(freeTeam);
            // This repeats the check above, so existsTeams always equals the number of entries
            // created.
            if ((ShopController.Instance.GetProduct(TeamsConfig.Instance.Teams[i].sku) != null))
                existsTeams++;

        }
        // Shifts the grid left by half the distance between the first and last cell centres, which
        // centres the row. For example, three entries with a cell width of 200 give x = -1 * 200 /
        // 2 * 2 = -200.
        grid.transform.localPosition = new Vector3(-1 * grid.GetComponent<UIGrid>().cellWidth / 2 * (existsTeams - 1), 0, 0);
        grid.Reposition();
    }

    public void OnTeamDeckClicked(TeamConfig team)
    {
        if (slidingPopup)
        {
            slidingPopup.width = 850;
        }

        // Destroying any previous popup first keeps only one description open at a time.
        if (_teamDescriptionPopup != null)
        {
            Destroy(_teamDescriptionPopup);
        }

        _teamDescriptionPopup = (GameObject)Instantiate(ResourcesHelper.Load("UI/Windows/TeamDescriptionPopup", typeof(GameObject)) as GameObject);
        _teamDescriptionPopup.GetComponent<TeamDescriptionPopup>().Initialize(team, false);
        _teamDescriptionPopup.transform.parent = infoHolder.transform;
        _teamDescriptionPopup.transform.localPosition = new Vector3(350, 0, 0);

        slidingPopup.OpenPopup();
    }

    public void OnFreeTeamPopUpShowChallenge(TeamConfig team)
    {
        GUIController.Instance.ShowTeamChallenges(team.id);
    }

    public void OnFreeTeamPopUpShowDeck(TeamConfig team)
    {
        GUIController.Instance.SetCurrentTeamId(team.id);
        GUIController.Instance.SetCurrentDeckType(GUIController.DeckType.InChallenge);
        GUIController.Instance.ShowExtraCardsForm();
    }
}
