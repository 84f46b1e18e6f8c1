/*
 * Lays out the children of this object in a horizontal row spaced stepX apart and scrolls them by
 * drag. Drag events from cards arrive through OnSwipe, which sets an offset that LateUpdate adds
 * to every item each frame and then eases toward zero. With more than minCountCard cards the row
 * wraps cards from one end to the other; otherwise it is tweened back so it cannot leave x = 0.
 * Releasing the mouse starts Reverse or ReverseOutMouse to snap cards to slots, and clicking a
 * card runs _LetterEvent to slide that card to x = 0. lineItems is kept in left-to-right order,
 * and the wrapping and snapping code depends on that order.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Ётот скрипт должен вешатьс€ на игровой объект, €вл€ющийс€ родителем всем остальным игровым объектам, которые будут обрабатыватьс€
/// Scrollling
/// </summary>
public partial class GridItems : MonoBehaviour
{
    public enum Arrangement
{
    Horizontal,
    Vertical,
}

    /// Ўирина одной €чейки      
    public int stepX = 150;

    /// <summary>
    /// Update checks this every frame; setting it rebuilds the layout once and then clears the
    /// flag.
    /// </summary>
    public bool repositionNow = false;

    public float stepZ = 50;

    /// „исло элементов в €чейке        
    private int countItemsX = 0;          

    /// <summary>
    /// Left scroll bound, set by ArrangementNotInsScene to -(childCount / 2) * stepX using integer
    /// division.
    /// </summary>
    private float minX = 0;

    /// <summary>
    /// Right scroll bound; in a wrapping row, a card is wrapped once its x exceeds this value.
    /// </summary>
    private float maxX = 0;

    public string function;

    public GameObject CurentCard
    {
        get { return curentCard; }
        set { curentCard = value; }
    }

    private Transform pressTransform;

    /// <summary>
    /// True when there are more than minCountCard children, so the row wraps endlessly; when false,
    /// the row is clamped around x = 0.
    /// </summary>
    private bool boundScroll = true;

    public int minCountCard = 5;

    //ссылки на все €чейки
    private BetterList<Transform> lineItems = new BetterList<Transform>();

    // јктуальный индекс активной €чейки
    private int indexActiveTransform = 3;

    /// <summary>
    /// Starts at minX and moves by stepX on each wrap, together with indexActiveTransform.
    /// </summary>
    private float resets = -600;

    /// <summary>
    /// Set while the tap animation in _LetterEvent runs, so LateUpdate stops applying the drag
    /// offset and wrapping.
    /// </summary>
    private bool isDrag = false;

    /// <summary>
    /// Set by OnSwipe and cleared by Reverse and ReverseOutMouse; LateUpdate moves the row only
    /// while this is set.
    /// </summary>
    private bool isDragV = false;

    /// <summary>
    /// Horizontal offset added to every card each frame: the latest drag delta, which is then eased
    /// toward 0.
    /// </summary>
    private float dragxx;

    private Vector3 fromSwipe;

    private float flocalPosX;

    private GameObject curentCard;

    void Start()
    {
        ArrangementNotInsScene();
    }

    // ‘ункци€ дл€ редактировани€ игрового эдитора в рантайме
    void Update()
    {
        if (repositionNow)
        {
            repositionNow = false;
            ArrangementNotInsScene();
        }
    }


    void LateUpdate()
    {
        // Runs only after a swipe and only while no tap animation is playing.
        if (isDrag == false & isDragV)
        {

            // Lerp with factor deltaTime * 10 shrinks the offset each frame, so the row coasts and
            // slows down; at 60 fps about a sixth of the offset is removed per frame.
            dragxx = Mathf.Lerp(dragxx, 0, Time.deltaTime * 10);

            for(int i = 0; i < lineItems.size; i++)
            lineItems[i].localPosition += new Vector3(dragxx, 0, 0);

            for (int i = 0; i < lineItems.size; i++)
                lineItems[i].localPosition = (new Vector3(lineItems[i].localPosition.x, lineItems[i].localPosition.y, lineItems[i].localPosition.z));



            if (boundScroll)
            {
                // Scans the left half: a card past minX is moved one stepX after the last card and
                // appended, so list order still matches x order.
                for (int e = 0; e < lineItems.size / 2; e++)
                {
                    Vector3 at = lineItems[e].localPosition;

                    if (at.x < minX)
                    {
                        Transform t = lineItems[e];

                        lineItems.RemoveAt(e);

                        t.localPosition = lineItems[lineItems.size - 1].localPosition + new Vector3((float)stepX, 0, 0);
                        lineItems.Add(t);



                        indexActiveTransform--;
                        resets = resets + stepX;

                        // RemoveAt shifted the next card into index e, so e is stepped back and
                        // that slot is tested again.
                        e--;
                    }

                }




                // Scans the right half from the end: a card past maxX is placed one stepX before
                // the first card with y set to 0, and inserted at index 0.
                for (int e = lineItems.size - 1; e >= lineItems.size / 2; e--)
                {
                    Vector3 at = lineItems[e].localPosition;

                    if (at.x > maxX)
                    {
                        lineItems[e].localPosition = (new Vector3(lineItems[0].localPosition.x - stepX, 0, lineItems[0].localPosition.z));
                        Transform t = lineItems[e];

                        lineItems.RemoveAt(e);
                        lineItems.Insert(0, t);

                        indexActiveTransform++;
                        resets = resets - stepX;



                        // After the removal and the insert at 0, the card that was at e - 1 now
                        // sits at e; e++ cancels the loop's e-- so that card is tested next.
                        e++;
                    }

                }

                // Releasing the mouse snaps the wrapping row back to its slots.
                if (Input.GetMouseButtonUp(0)) StartCoroutine(Reverse());

            }
            else
            {


                // In a short row, releasing the mouse snaps each card to the next slot in the drag
                // direction.
                if (Input.GetMouseButtonUp(0)) { StartCoroutine(ReverseOutMouse()); }

                // If the last card has moved left of 0, the row is tweened so card e lands at (e -
                // (n - 1)) * stepX; for n = 4 and stepX = 150 that gives -450, -300, -150 and 0.
                // This expects at least one child.
                if (lineItems[countItemsX - 1].localPosition.x < 0)
                {
                    for (int e = 0; e < countItemsX; e++)
                    {
                        TweenPosition.Begin(lineItems[e].gameObject, 0.1f, new Vector3((e * stepX) - ((countItemsX - 1) * stepX), lineItems[e].localPosition.y, lineItems[e].localPosition.z)
                        );

                    }

                }
                // Mirror case: if the first card has moved right of 0, card e is tweened to e *
                // stepX so the first card rests at 0.
                if (lineItems[0].localPosition.x > 0)
                {
                    for (int e = 0; e < countItemsX; e++)
                    {

                        TweenPosition.Begin(lineItems[e].gameObject, 0.1f, new Vector3((e * stepX), lineItems[e].localPosition.y, lineItems[e].localPosition.z));


                    }


                }

            }
        }
    }



    // ==================  ќЅ–јЅќ“ ¿ —ќЅџ“»… ==================

    public IEnumerator Reverse()
    {
        // Ends the coasting, then tweens each card by its list position to a slot counted from
        // minX. Card i goes to minX + i * stepX after a leftward drag, or one slot further right
        // otherwise. With 7 cards and stepX 150, a leftward drag gives -450 through 450; y and z
        // are set to 0.
        isDragV = false;
        var fromInt = (int)minX;
        int i = 0;

        while (i < lineItems.size)
        {


            if (dragxx < 0)
            {

                TweenPosition.Begin(lineItems[i].gameObject, 0.1f, new Vector3(fromInt, 0, 0));


            }
            else
            {


                TweenPosition.Begin(lineItems[i].gameObject, 0.1f, new Vector3(fromInt + stepX, 0, 0));

            }

            fromInt = fromInt + stepX;
            i++;
        }

        // Waits until the 0.1 s tweens have finished before ClearDedicatedObjects runs and the
        // offset is zeroed.
        yield return new WaitForSeconds(0.2f);

        ClearDedicatedObjects();
        dragxx = 0f;
    }

    public IEnumerator ReverseOutMouse()
    {
        // Snaps each card to a multiple of stepX in the drag direction, using C#'s % operator,
        // whose result takes the sign of x.
        isDragV = false;
        var fromInt = (int)minX;

        for (int i = 0; i < lineItems.size; i++)
        {
            // Leftward with stepX 150: x = 170 has remainder 20 and goes to 150 if the last card's
            // truncated x is not negative, otherwise to 0; x = -170 has remainder -20 and goes to
            // -300.
            if (dragxx < 0)
            {

                if ((lineItems[i].localPosition.x % stepX > 0) && (lineItems[countItemsX - 1].localPosition.x - lineItems[countItemsX - 1].localPosition.x % stepX >= 0))
                {

                    TweenPosition.Begin(lineItems[i].gameObject, 0.2f, new Vector3(lineItems[i].localPosition.x - (lineItems[i].localPosition.x % stepX), lineItems[i].localPosition.y, lineItems[i].localPosition.z)
                    );

                }
                else
                {
                    TweenPosition.Begin(lineItems[i].gameObject, 0.2f, new Vector3(lineItems[i].localPosition.x - (stepX + (lineItems[i].localPosition.x % stepX)), lineItems[i].localPosition.y, lineItems[i].localPosition.z)
                    );


                }

            }
            else
            {
                // Rightward with stepX 150: x = 170 goes up to 300, and x = -170, with remainder
                // -20, goes to -150.
                if ((lineItems[i].localPosition.x % stepX > 0))
                {
                    TweenPosition.Begin(lineItems[i].gameObject, 0.2f, new Vector3(lineItems[i].localPosition.x - ((lineItems[i].localPosition.x % stepX) - stepX), lineItems[i].localPosition.y, lineItems[i].localPosition.z)
                            );

                }
                else
                {
                    TweenPosition.Begin(lineItems[i].gameObject, 0.2f, new Vector3(lineItems[i].localPosition.x - (lineItems[i].localPosition.x % stepX), lineItems[i].localPosition.y, lineItems[i].localPosition.z)
                    );


                }
            }

            fromInt = fromInt + stepX;

        }

        // Waits until the 0.2 s tweens have finished before clearing and zeroing the offset.
        yield return new WaitForSeconds(0.3f);

        ClearDedicatedObjects();
        dragxx = 0f;
    }


    public void OnSwipe(Vector2 selectionSwipe)
    {
        // Each drag event replaces the offset with its horizontal delta and starts the motion
        // applied in LateUpdate.
        isDragV = true;
        dragxx = selectionSwipe.x;

    }

    //  ласс сортировщик €чеек
    public static int CompareToCustomComparer(Transform first, Transform second)
    {
        // Orders transforms by name using string.Compare, which compares by the current culture.
        return string.Compare(first.name, second.name);
    }

    // ‘ункци€ располагающа€ €чейки в рантайме
    public void ArrangementNotInsScene()
    {

        // Rebuilds lineItems from the current children in child order. Child i gets x = i * stepX
        // - (n / 2) * stepX, so 7 children at stepX 150 sit at -450 through 450 with the middle
        // one at 0.
        lineItems.Clear();

        pressTransform = transform;
        countItemsX = pressTransform.childCount;
        // Short rows get maxX one step lower: n = 4 gives minX -300 and maxX 150, while n = 7
        // gives minX -450 and maxX 600.
        if (countItemsX <= minCountCard)
        {
            boundScroll = false;
            minX = countItemsX / 2 * stepX * -1f;
            maxX = ((countItemsX - (countItemsX / 2))) * stepX - stepX;
        }


        else
        {
            boundScroll = true;
            minX = countItemsX / 2 * stepX * -1f;
            maxX = ((countItemsX - (countItemsX / 2))) * stepX;
        }



        // The middle child starts as the active index.
        indexActiveTransform = countItemsX / 2;
        resets = minX;
        for (int i = 0; i < countItemsX; i++)
        {
            Transform pressItem = pressTransform.GetChild(i);
            pressItem.localPosition = new Vector3((float)(stepX * i - countItemsX / 2 * stepX), 0f, 0f);
            if (pressItem)
            {
                lineItems.Add(pressItem);

            }


        }
        ClearDedicatedObjects();
    }

    // ‘ункци€ возвращает полложение
    public float GetAveragePos(float a, float b)
    {
        // Returns a - b, but a result left of minX is replaced by maxX - b; with minX -450, maxX
        // 600, a = -300 and b = 200, the result is 400.
        if (a - b < minX)
        {
            return (maxX - b);
        }
        return a - b;

    }

    // Moves cards that a tap scroll pushed past the limits to the other end, keeping list order matching X.
    private void WrapAfterTap()
    {
        // Short rows never wrap; LateUpdate clamps them instead.
        if (!boundScroll) return;

        // Uses while loops because a multi-step tap can push several cards past a bound at once;
        // the counters change just as they do in LateUpdate.
        while (lineItems[0].localPosition.x < minX)
        {
            Transform t = lineItems[0];
            lineItems.RemoveAt(0);
            t.localPosition = lineItems[lineItems.size - 1].localPosition + new Vector3((float)stepX, 0, 0);
            lineItems.Add(t);
            indexActiveTransform--;
            resets = resets + stepX;
        }

        while (lineItems[lineItems.size - 1].localPosition.x > maxX)
        {
            Transform t = lineItems[lineItems.size - 1];
            lineItems.RemoveAt(lineItems.size - 1);
            t.localPosition = lineItems[0].localPosition - new Vector3((float)stepX, 0, 0);
            lineItems.Insert(0, t);
            indexActiveTransform++;
            resets = resets - stepX;
        }
    }

    // ‘ункци€ во врем€ отпускани€ петаскиемой €чейки
    public IEnumerator _LetterEvent(Transform trans)
    {

        // Called when a card is clicked; it slides the whole row so that card ends up at x = 0.
        var fromPosOX = trans.localPosition.x;

        var index = 0;

        // Ignored while the row is still coasting from a swipe.
        if (!isDragV)
        {
            var posMap = trans.localPosition;

            // Cards within stepX - 10 of the centre are treated as already centred.
            if ((Mathf.Abs(posMap.x) > (stepX - 10)))
            {
                var t = new BetterList<float>();

                // Target positions start as the current ones; only the first countItemsX entries
                // are copied.
                for (int i = 0; i < countItemsX; i++)
                {
                    t.Add(lineItems[i].localPosition.x);
                }

                int steps = 0;
                // Shifts every target by round(x / stepX) slots away from the card's side; a card
                // at 300 with stepX 150 gives 2 steps, and every target drops by 300.
                for (steps = 0; steps < Mathf.Abs(Mathf.RoundToInt(fromPosOX / stepX)); steps++)
                {
                    if (fromPosOX > 0)
                    {
                        index = 1;
                    }
                    else
                    {
                        index = -1;
                    }



                    for (int j = 0; j < countItemsX; j++)
                    {

                        t[j] = t[j] - (stepX * index);


                    }
                    isDrag = true;
                }

                for (int i = 0; i < lineItems.size; i++)
                {



                    // The tween lasts 0.2 s per slot moved.
                    TweenPosition.Begin(lineItems[i].gameObject, 0.2f * steps, new Vector3(t[i], lineItems[i].localPosition.y, lineItems[i].localPosition.z)
                        );

                }


                // Waits 0.25 s per slot, past the end of the tween, before wrapping cards that
                // left the bounds.
                yield return new WaitForSeconds(0.25f * steps);

                WrapAfterTap();

                // By now the clicked card is near 0, so this wait is usually short.
                yield return new WaitForSeconds(0.2f * Mathf.Abs(trans.localPosition.x / stepX));

                ClearDedicatedObjects();
                isDrag = false;
            }







        }
    }



}
