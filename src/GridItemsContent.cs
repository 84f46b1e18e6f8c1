using UnityEngine;

/// <summary>
/// ЁХОР СЊЯРОР ДНКФМ ВЕЬЮРЯЪ МЮ ХЦПНБНИ НАЗЕЙР, ЪБКЪЧЫХИЯЪ ПНДХРЕКЕЛ БЯЕЛ НЯРЮКЭМШЛ ХЦПНБШЛ НАЗЕЙРЮЛ, ЙНРНПШЕ АСДСР НАПЮААРШБЮРЭЯЪ
/// Scrollling
/// </summary>


public class GridItemsContent : MonoBehaviour
{

    public GridItems grid;

    

    void Start()
    {

        if (grid == null)
        {
            grid = NGUITools.FindInParents<GridItems>(gameObject);

        }
    }

    void OnClick()
    {

        // The coroutine runs on the grid, so it continues if this card is disabled; grid must be
        // set by Start or the inspector.
        grid.StartCoroutine(grid._LetterEvent(gameObject.transform));

    }

    /// <summary>
    /// Double Klick
    /// </summary>
    void OnDoubleClick()
    {

    }

    /// <summary>
    /// Drag
    /// </summary>
    /// <param name="selectionSwipe">The direction of the drag movement</param>
    void OnDrag(Vector2 selectionSwipe)
    {
        // A drag reaching before Start or with no GridItems parent is ignored here, unlike
        // OnClick.
        if (grid != null)
            grid.OnSwipe(selectionSwipe);
    }


}
