using System.Collections;

/// <summary>
/// Keeps the notifications the pending poll reports and the count of what is unread.
/// </summary>
public class News
{
    private static News instance;

    private ArrayList notifycations = new ArrayList();

    public static News Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new News();
            }
            return instance;
        }
    }

    /// <summary>
    /// The unread count: the news not yet read plus every notification waiting.
    /// </summary>
    public int UpdateNotifycationsCount(int news, ArrayList notifycations)
    {
        return news + (notifycations != null ? notifycations.Count : 0);
    }

    public void SetNotifycations(ArrayList notifycations)
    {
        this.notifycations = notifycations != null ? notifycations : new ArrayList();
    }
}
