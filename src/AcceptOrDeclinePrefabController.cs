using UnityEngine;

public class AcceptOrDeclinePrefabController : MonoBehaviour {

    public UILabel NickName;
    Callback OnAccepted;
    Callback OnDecline;

    GameReference gameRef;
	
	public void SetCallbacks(Callback onAccepted, GameReference gameRefer)
    {
        OnAccepted = onAccepted;
        gameRef = gameRefer;
    }
    public void SetCallbacks(GameReference gameRefer)
    {
        gameRef = gameRefer;
    }

    /// <summary>
    /// OnAccepted is only set by the two-argument SetCallbacks, so it must be called before this
    /// runs.
    /// </summary>
    public void SM_OnAccepted()
    {
        SendMessage("RemoveWindow");
        OnAccepted();
    }

    /// <summary>
    /// A game request (state 2: another player asked) gets an answer; otherwise the challenge
    /// request is sent again for the same game.
    /// </summary>
    public void SM_OnDecline()
    {

        SendMessage("RemoveWindow");
        if (gameRef.state == 2)
        {
            NetworkController.Instance.RejectGame(gameRef);
        }
        else
        {
            NetworkController.Instance.CancelGame(gameRef);
        }

    }

    /// <summary>
    /// Same steps as SM_OnDecline: the window is removed first, then the reply picked by
    /// gameRef.state is sent.
    /// </summary>
    public void SM_UnChalengeGame()
    {
        SendMessage("RemoveWindow");
        if (gameRef.state == 2)
        {
            NetworkController.Instance.RejectGame(gameRef);
        }
        else
        {
            NetworkController.Instance.CancelGame(gameRef);
        }
    }
}
