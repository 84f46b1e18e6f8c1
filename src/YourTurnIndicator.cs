/*
 * Shows a badge with one of three counts kept by the network controller, your-turn games, friend
 * requests or notifications, as chosen by typeOfIbdicator. The count refreshes on enable, on games
 * updates and on login. The badge is hidden while not authenticated and on ResponseYourTurnGames.
 * A non-zero count starts a loop that pulses the badge to 1.5 scale and back every 3.2 seconds.
 */
using System.Collections;
using UnityEngine;

public class YourTurnIndicator : MonoBehaviour
{
  public Indicator Indicator;

  public YourTurnIndicator.TypeOfIndicator typeOfIbdicator;

  private void OnEnable()
  {
    OnGamesList();
    N.AddListener<GameReference[]>("NET_GAMES_UPDATE", OnGamesList);
    N.AddListener("ResponseYourTurnGames", ResponseYourTurnGames);
    N.AddListener("NET_LOGGED_IN", OnGamesList);
  }

  private void OnDisable()
  {
    N.RemoveListener<GameReference[]>("NET_GAMES_UPDATE", OnGamesList);
    N.RemoveListener("ResponseYourTurnGames", ResponseYourTurnGames);
    N.RemoveListener("NET_LOGGED_IN", OnGamesList);
  }

  private void OnGamesList(GameReference[] arg0)
  {
    OnGamesList();
  }

  private void ResponseYourTurnGames()
  {
    Indicator.gameObject.SetActive(false);
  }

  private void OnGamesList()
  {
    Indicator.gameObject.SetActive(NetworkController.IsAuthenticated);
    if (NetworkController.IsAuthenticated)
    {
      if (typeOfIbdicator == TypeOfIndicator.games)
      {
        Indicator.LablelValue = NetworkController.Instance.TotalCountYourTurnGames;
      }

      if (typeOfIbdicator == TypeOfIndicator.friends)
      {
        Indicator.LablelValue = NetworkController.Instance.TotalCountYourFriendRequests;
      }

      if (typeOfIbdicator == TypeOfIndicator.notifications)
      {
        Indicator.LablelValue = NetworkController.Instance.TotalCountYourNotifications;
      }

      // Stopping the pulse first keeps repeated refreshes from stacking loops; the string-based
      // start and stop pair up by method name.
      StopCoroutine("SC_WarningFromNewMessages");
      if (Indicator.LablelValue != 0)
      {
        StartCoroutine("SC_WarningFromNewMessages");
      }
    }
  }

  private IEnumerator SC_WarningFromNewMessages()
  {
    while (true)
    {
      // With no UILabel under this object, the pulse is skipped but the loop keeps waiting.
      if (gameObject.GetComponentInChildren<UILabel>() != null)
      {
        TweenScale.Begin(Indicator.gameObject, 0.2f, new Vector3(1.5f, 1.5f, 1.5f));
        yield return new WaitForSeconds(0.2f);
        TweenScale.Begin(Indicator.gameObject, 0.2f, new Vector3(1f, 1f, 1f));
      }

      yield return new WaitForSeconds(3f);
    }
  }

  public enum TypeOfIndicator
  {
    games,

    friends,

    notifications
  }
}
