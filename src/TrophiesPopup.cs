/*
 * Fills a grid with one prefab instance per trophy and, after each grid layout, centers the row
 * horizontally inside its scroll panel. Both PreloadTrophies overloads hook OnTrophiesChanged to
 * the grid's reposition event and then start a layout.
 */
using UnityEngine;


public partial class TrophiesPopup : Popup
{
    public UIGrid trophiesList;

    public GameObject trophiePrefab;

    /// <summary>
    /// Every instance created by PreloadTrophies; each call adds to this list and to the grid
    /// without removing earlier ones.
    /// </summary>
    BetterList<GameObject> instances = new BetterList<GameObject>();

    Vector3 trophiesListOrigin;
    bool trophiesListOriginSet;
    
    /// <summary>
    /// The top popup closes before onCancel runs.
    /// </summary>
    void SM_ClosePopup() {
        PopupStack.Instance.ClosePopUp();

        if (onCancel != null)
        {
            onCancel();
        }
    }

    void OnEnable()
    {
        EnsureSortingLayer();
    }

    void OnDisable()
    {
    }

    public void PreloadTrophies () {
        // Reads the trophy list of the current game; the overload below takes the list from the
        // caller instead.
        TrophyDetails[] trophiesDetails = NetworkController.Instance.currentGame.trophiesDetails;
        

        for( int i = 0; i < trophiesDetails.Length; i++ )
        {
            GameObject instance = (GameObject)Instantiate(this.trophiePrefab);
            instance.transform.parent = this.trophiesList.transform;
            instance.transform.localPosition = Vector3.zero;

            ProfileTrophy trophy = instance.GetComponent<ProfileTrophy>();
            trophy.SetData(trophiesDetails[i]);
            this.instances.Add( instance );
        }

        this.trophiesList.GetComponent<UIGrid>().onReposition = this.OnTrophiesChanged;
        this.trophiesList.GetComponent<UIGrid>().Reposition();
    }

    public void OnTrophiesChanged()
    {
        Transform parentContainer = this.trophiesList.transform.parent;

        Bounds trophyBounds = NGUIMath.CalculateRelativeWidgetBounds(parentContainer, trophiesList.transform );
        Vector3 panelViewSize = UIPanel.Find(trophiesList.transform).GetViewSize();
        
        // center trophies in scroll
        if (!trophiesListOriginSet)
        {
            // The first call records the grid's position, so later calls offset from it instead of
            // adding up.
            trophiesListOrigin = this.trophiesList.transform.localPosition;
            trophiesListOriginSet = true;
        }
        // The offset is half the unused view width minus 5. For example, a 600-wide view with
        // 400-wide trophies moves the grid 95 to the right.
        this.trophiesList.transform.localPosition = trophiesListOrigin + new Vector3( (panelViewSize.x - trophyBounds.size.x)/2 - 5, 0, 0 );
    }

    public void IM_Reposition()
    {
        trophiesList.Reposition();
        // After the grid is laid out again, puts the scroll view back at its start and the scroll
        // container at its parent's origin.
        this.trophiesList.transform.parent.GetComponent<UIScrollView>().ResetPosition();
        this.trophiesList.transform.parent.localPosition = Vector3.zero;
    }

    public void PreloadTrophies(TrophyDetails[] trophiesDetails)
    {
        for (int i = 0; i < trophiesDetails.Length; i++)
        {
            GameObject instance = (GameObject)Instantiate(this.trophiePrefab);
            instance.transform.parent = this.trophiesList.transform;
            instance.transform.localPosition = Vector3.zero;

            ProfileTrophy trophy = instance.GetComponent<ProfileTrophy>();
            trophy.SetData(trophiesDetails[i]);
            this.instances.Add(instance);
        }

        this.trophiesList.GetComponent<UIGrid>().onReposition = this.OnTrophiesChanged;
        this.trophiesList.GetComponent<UIGrid>().Reposition();
    }
}
