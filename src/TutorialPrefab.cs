/*
 * Shows one tutorial entry with its localized name and a completed marker, and raises
 * tutorial.clicked with its config when pressed.
 */
using UnityEngine;

public class TutorialPrefab : MonoBehaviour
{
    public UILabel name;

    public TutorialConfig config;

    public UISprite tutorialWon;

    public void SetConfig(TutorialConfig config)
    {
        this.config = config;
        Refresh();
    }

    public void Refresh()
    {
        // Needs config to be set, which SetConfig does before calling this.
        tutorialWon.gameObject.SetActive(TutorialsConfigCacheManager.Instance.IsCompleted(config.Uid));
        name.gameObject.GetComponentInChildren<UILocalize>().key = config.LocalizationKey;
        name.gameObject.GetComponentInChildren<UILocalize>().Localize();
    }
    
    public void SM_ButtonClicked()
    {
        EventBus.dispatch<TutorialConfig>("tutorial.clicked", config);
    }
}
