/*
 * Runs the hot-seat setup, where two players on one device each pick a team, name and cards before
 * a match starts. GoToHotSeatSetup sets the game mode, clears the data and then loads any stored
 * hot-seat data. The setters write into player one's or player two's slots of the shared GameData,
 * chosen by currentHotSeatUserCounter. AddCardsToTeam closes each player's turn. After the second
 * call, GoToFight fills in the map and avatars, saves the data and loads the game scene.
 */
using System.Collections.Generic;
using UnityEngine;

public class HotSeatController : MonoBehaviour
{
    /// <summary>
    /// The static initializer creates a new GameObject carrying this component the first time the
    /// class is used, so Instance exists without any scene setup.
    /// </summary>
    static HotSeatController instance = new GameObject("HotSeatController").AddComponent<HotSeatController>();
    public static HotSeatController Instance { get { return instance; } }

    /// <summary>
    /// Stays 0 while player one sets up and 1 while player two does. Reaching 2 in AddCardsToTeam
    /// starts the match, and GoToFight resets it to 0.
    /// </summary>
    public int currentHotSeatUserCounter;

    public int extraCardsAmount = 99;

    public GameData currentHotSeatData = new GameData();

    public void InitData()
    {
        currentHotSeatData = new GameData();
        currentHotSeatUserCounter = 0;
    }

    /**
     * Add the cards to the corresponding team
     */
    public void AddCardsToTeam(List<Card> cards)
    {
        // NewDeckHand reads the team id, so SetTeamID must run before this for the same player.
        if (currentHotSeatUserCounter == 0)
        {
            currentHotSeatData.SaveDeck1 = GameController.NewDeckHand(currentHotSeatData.team1Id, cards);
        }
        else if (currentHotSeatUserCounter >= 1)
        {
            currentHotSeatData.SaveDeck2 = GameController.NewDeckHand(currentHotSeatData.team2Id, cards);
        }

        currentHotSeatUserCounter++;

        // With the counter starting at 0, the first call stores deck 1, the counter becomes 1 and
        // the setup event fires for player two. The second call stores deck 2, the counter becomes
        // 2 and the match starts.
        if (currentHotSeatUserCounter >= 2)
        {
            GoToFight();
        }
        else
        {
            EventManager.TriggerEvent(EventManager.SETUP_TEAM_CREATION);
        }
    }

    void GoToFight()
    {
        // Only team 1's config is used to generate the map.
        TeamConfig cfg = TeamsConfig.Instance.getTeamById(currentHotSeatData.team1Id);

        // The counter is reset so that a later setup starts again at player one.
        currentHotSeatUserCounter = 0;
        currentHotSeatData.CurrentMap = MapHelper.GenerateRandomMapForTeam(cfg);
        currentHotSeatData.team1AvatarId = AvatarsConfig.Instance.GetRandomAvatarItem().uid;
        currentHotSeatData.team2AvatarId = AvatarsConfig.Instance.GetRandomAvatarItem().uid;

        // The match loads the hot-seat game from the saved game data.
        GameController.SaveGame(currentHotSeatData);

        SceneLoader.LoadGame();
    }




    public void SetTeamID(int teamId)
    {
        if (currentHotSeatUserCounter == 0)
        {
            currentHotSeatData.team1Id = teamId;
        }
        else if (currentHotSeatUserCounter >= 1)
        {
            currentHotSeatData.team2Id = teamId;
        }
    }

    public void SetUserNameToPlayer(string userName)
    {
        if (currentHotSeatUserCounter >= 1)
        {
            currentHotSeatData.storagePlayerName2 = userName;
        }
        else
        {
            currentHotSeatData.storagePlayerName1 = userName;
        }
    }

    public string GetStoragePlayerName()
    {
        if (currentHotSeatUserCounter >= 1)
        {
            return currentHotSeatData.storagePlayerName2;
        }

        return currentHotSeatData.storagePlayerName1;
    }

    public void GoToHotSeatSetup()
    {
        GameController.gameMode = GameMode.HotSeat;

        InitData();

        // Stored data replaces the fresh data from InitData only when the string is non-empty;
        // otherwise the defaults set just above remain.
        string hotseatJSON = PlayerPrefsExt.GetString("HotSeatData", null);

        if (!string.IsNullOrEmpty(hotseatJSON))
        {
            currentHotSeatData = hotseatJSON.toObject<GameData>();
        }
    }
}
