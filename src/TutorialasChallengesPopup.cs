/*
 * When enabled, picks the child texture by game mode and sizes it to the texture's pixel size.
 */
using UnityEngine;

public class TutorialasChallengesPopup : MonoBehaviour
{
    /// <summary>
    /// Because this is static, any other mode reuses the last loaded texture, or null if none was
    /// loaded.
    /// </summary>
    public static Texture texture;

    public void OnEnable()
    {
        UITexture image = GetComponentInChildren<UITexture>();
        if (GameController.gameMode == GameMode.Tutorial)
        {
            texture = ResourcesHelper.Load("MENU_EVENT_TUTOR.png", typeof(Texture)) as Texture;
        }
        else if (GameController.gameMode == GameMode.Challenge)
        {
            texture = ResourcesHelper.Load("MENU_EVENT_CHAL.png", typeof(Texture)) as Texture;
        }
        image.mainTexture = texture;
        image.MakePixelPerfect();
    }
}
