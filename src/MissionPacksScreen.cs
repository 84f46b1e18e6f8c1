/*
 * Builds one row from missionPackPrefab for each eligible mission pack every time the screen is
 * enabled, and destroys all rows when it is disabled, so rows never pile up across openings. While
 * enabled, each START_MISSION_PACK event stores the pack as the current one and opens the
 * sub-challenges form.
 */
using UnityEngine;

public class MissionPacksScreen : MonoBehaviour
{
    public UITablePositioned missionContainer;
    public GameObject missionPackPrefab;

    void OnEnable()
    {
        // The listener is paired with the removal in OnDisable, so packs are only handled while
        // the screen is shown.
        EventBus.AddListener<ChallengePack>(EventBus.START_MISSION_PACK, OnPackSelected);
        
        Reset();
    }

    void OnDisable()
    {
        // Removes every child that Reset added, so the next OnEnable rebuilds the list from an
        // empty container.
        for (int i = missionContainer.transform.childCount - 1; i >= 0; i--)
        {
            Destroy(missionContainer.transform.GetChild(i).gameObject);
        }
        EventBus.RemoveListener<ChallengePack>(EventBus.START_MISSION_PACK, OnPackSelected);
    }

    public void OnPackSelected(ChallengePack packUid)
    {
        ChallengesForm.currentChallengePack = packUid;
        GUIController.Instance.SM_ShowSubChallengesForm();
    }

    void Reset()
    {
        // Tutorial stars are loaded before any row is initialized.
        ChallengesConfigCacheManager.Instance.LoadTutorialStars();
        
        int packCount = ChallengesConfigCacheManager.Instance.GetPacksCount();
        var packs = ChallengesConfigCacheManager.Instance.GetAllPacks();
        // The scroll view is taken from the container's parent; each row gets a UIDragScrollView
        // pointing at it, so dragging a row scrolls the list.
        UIScrollView scroll = missionContainer.transform.parent.gameObject.GetComponent<UIScrollView>();
        
        for (int i = 0; i < packCount; i++)
        {
            if(TeamsConfig.Instance.GetTeamSetup(packs[i].teamIndex) !=null)
            {
                var prod = ShopController.Instance.GetProduct(TeamsConfig.Instance.GetTeamSetup(packs[i].teamIndex).sku);
            
                // A row is added only when the team setup and its product both exist and the
                // product's quantity is 0. Other packs are skipped.
                if(prod!=null && prod.quantity==0)
                {
                    GameObject go = NGUITools.AddChild (missionContainer.gameObject, missionPackPrefab);
                    go.GetComponent<ChallengePackPrefab>().Initialize(packs [i]);
                    go.AddComponent<UIDragScrollView>().scrollView = scroll;
                }
            }
        }
        missionContainer.Reposition();
        // Hooks scroll.UpdatePosition to the table's reposition callback, so the scroll view
        // follows changes in the layout.
        missionContainer.onReposition = delegate () { scroll.UpdatePosition(); };
    }
}
