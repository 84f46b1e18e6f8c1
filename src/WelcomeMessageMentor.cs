/*
 * Fills a two-page welcome popup from a challenge's introduction texts and sets the mentor
 * picture, then steps through the pages on continue. InitWelcomeMessage must run first, since it
 * stores the cyclic flag and the listener that SM_Continue relies on. When cyclic, continue hides
 * the first message and scales the second one in; once the second is at full scale, continue calls
 * the listener. When not cyclic, the first continue calls the listener right away.
 */
using UnityEngine;

public class WelcomeMessageMentor : MonoBehaviour
{
  public GameObject msg1;

  public GameObject msg2;

  public UILabel title1;

  public UILabel title2;

  public UILabel description1;

  public UILabel description2;

  public UITexture mentor;

  private bool _cyclic;

  private Callback triggerListener;

  public void InitWelcomeMessage(GameData2 challenge, bool cyclic, Callback listener)
  {
    _cyclic = cyclic;
    // A null or empty key leaves the label's existing text in place rather than blanking it.
    if (!string.IsNullOrEmpty(challenge.ChallengeIntroduction1_Title))
    {
      title1.text = Localization.Localize(challenge.ChallengeIntroduction1_Title);
    }

    if (!string.IsNullOrEmpty(challenge.ChallengeIntroduction2_Title))
    {
      title2.text = Localization.Localize(challenge.ChallengeIntroduction2_Title);
    }

    if (!string.IsNullOrEmpty(challenge.ChallengeIntroduction1_Text))
    {
      description1.text = Localization.Localize(challenge.ChallengeIntroduction1_Text);
    }

    if (!string.IsNullOrEmpty(challenge.ChallengeIntroduction2_Text))
    {
      description2.text = Localization.Localize(challenge.ChallengeIntroduction2_Text);
    }

    // The mentor image comes from the challenge for the current map UID, not from the challenge
    // argument passed in; a tutorial of the tutorials config has no challenge, and its mentor keeps
    // its picture.
    Challenge mission = ChallengesConfigCacheManager.Instance.GetChallengeByUID(GameController.MapUID);
    if (mission != null)
    {
      mentor.mainTexture = ResourcesHelper.Load(mission.teacher, typeof(Texture)) as Texture;
    }
    triggerListener = listener;
  }

  private void SM_Continue()
  {
    if ((_cyclic) && (msg2.transform.localScale != Vector3.one))
    {
      // The first page vanishes at once; only the second page animates, over 0.2 seconds.
      msg1.transform.localScale = Vector3.zero;
      TweenScale.Begin(msg2, 0.2f, Vector3.one);
    }
    else
    {
      RunTriggerListener();
    }
  }

  private void RunTriggerListener()
  {
    if (triggerListener != null)
    {
      triggerListener();
    }
  }
}
