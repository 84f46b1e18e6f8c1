using UnityEngine;

/// <summary>
/// The card the row has settled on.
/// </summary>
public partial class GridItems
{
    /// <summary>
    /// Called once the row has come to rest: the card marked before is let go, and the card
    /// nearest the centre (X 0) becomes the current card; with no cards there is none.
    /// </summary>
    private void ClearDedicatedObjects()
    {
        curentCard = null;
        float nearest = float.MaxValue;
        for (int i = 0; i < lineItems.size; i++)
        {
            float distance = Mathf.Abs(lineItems[i].localPosition.x);
            if (lineItems[i] != null && distance < nearest)
            {
                nearest = distance;
                curentCard = lineItems[i].gameObject;
            }
        }
    }
}
