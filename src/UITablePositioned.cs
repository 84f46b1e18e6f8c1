using UnityEngine;

/// <summary>
/// The table the game lays its lists out with (rows of columns sized by the children's widgets).
/// Set repositionNow to lay the children out on the next frame, or call Reposition.
/// </summary>
[AddComponentMenu("NGUI/Interaction/Table Positioned")]
public class UITablePositioned : UITable
{
}
