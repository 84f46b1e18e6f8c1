/*
 * Polls for pending games while authenticated. On enable and on each NET_AUTHENTICATED change, it
 * cancels any running poll. It then starts a repeating UpdatePending call after two seconds at the
 * configured delay, or, when signed out, emits ResponseYourTurnGames so the indicators hide.
 */
using UnityEngine;

public class YourTurnIndicatorController : MonoBehaviour
{
  private void OnEnable()
  {
    OnAuthenticated(NetworkController.IsAuthenticated);
    N.AddListener<bool>("NET_AUTHENTICATED", OnAuthenticated);
  }

  private void OnDisable()
  {
    N.RemoveListener<bool>("NET_AUTHENTICATED", OnAuthenticated);
    if (IsInvoking("IM_CheckGamesCount"))
    {
      CancelInvoke("IM_CheckGamesCount");
    }
  }

  public void IM_CheckGamesCount()
  {
    SM_CheckGamesNumber();
  }

  public void OnAuthenticated(bool isAuthenticated)
  {
    // Cancelling first keeps repeated authentication events from running overlapping polls.
    if (IsInvoking("IM_CheckGamesCount"))
    {
      CancelInvoke("IM_CheckGamesCount");
    }

    if (isAuthenticated)
    {
      InvokeRepeating("IM_CheckGamesCount", 2f, GameSettings.Instance.CheckGamesDelay);
    }
    else
    {
      N.Emit("ResponseYourTurnGames");
    }
  }

  public void SM_GameChanges(string Value)
  {
    NetworkController.Instance.IM_Lobby(true);
  }

  public void SM_CheckGamesNumber()
  {
    NetworkController.Instance.UpdatePending();
  }
}
