/*
 * Lays out child objects on the upper half of a circle and turns them like a carousel. Each item's
 * angle in degrees is stored on its RoundItemController. RotateCarousel adds an angle to every
 * item, then sets its position, scale, tilt, sprite depth and fade from that angle, and wraps the
 * angle. Items are registered with AddNewObject and then spread around 90 degrees by
 * UpdateCarouselSettings. Holding a button turns the carousel each frame, while releasing it or a
 * one-card event starts a damped slide in FixedUpdate that brings one chosen item to 90 degrees
 * and then fires its next callback.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

// ReSharper disable once CheckNamespace;
public class Carousel : MonoBehaviour
{
    private float fullCircle = 360f;

    private float centerX;
    private float centerY;
    private float diameter;
    private float radius;
    private float alphaFactor = 0.375f;
    private float maxScale = 1f;
    private float minScale = 0.7f;
    private float maxTilt = 15f;
    public int objectsCount = 2;
    
    /// <summary>
    /// Angle in degrees between neighbouring items, used both for the initial spread and as the
    /// wrap step.
    /// </summary>
    private int itemSpacing = 15;

    private float offset ;

    private List<GameObject> items = new List<GameObject>();

    private float nextCounter;

    private RoundItemController focusItem;
    private float smoothTime = 0.01f;
    private float slideVelocity;

    private bool leftPressed;
    private bool rightPressed;
    private bool isSliding;
    private float activeItem = 90;

    /// <summary>
    /// Angle of the focused item during a slide, tracked separately from the item's own counter so
    /// wrapping does not disturb the damping.
    /// </summary>
    private float slideCounter = 90;

    public void OnEnable()
    {
        // With centerX at its default 0, the diameter is 500 and the radius is 250.
        diameter = 500 - (centerX / 2);
        radius = diameter / 2;
    }

    #region public methods
    #region public Action methods
    public void AddNewObject(GameObject item)
    {
        if (item.GetComponent<RoundItemController>() == null)
        {
            item.AddComponent<RoundItemController>();
        }

        item.GetComponent<RoundItemController>().carousel = this;
        item.transform.parent = (gameObject.transform);
        items.Add(item);
    }
    public void UpdateCarouselSettings()
    {
        // Integer arithmetic centres the group on 90 degrees. For example, 3 items start at
        // (180-30)/2=75, giving 75, 90 and 105. With 2 items it is 165/2=82, truncated, giving 82
        // and 97. From 14 items upward the value goes negative and is clamped to 0.
        nextCounter = (180 - (items.Count - 1) * itemSpacing) / 2;
        
        if (nextCounter < 0)
        {
            nextCounter = 0;
        }
        for (int i = 0; i < items.Count; i++)
        {
            RoundItemController component = items[i].GetComponent<RoundItemController>();
            component.counter = nextCounter;
            nextCounter += itemSpacing;
        }
        
        // Rotating by zero applies the layout to the new angles without moving anything.
        RotateCarousel(0);
        
    }
    public void SortObjectsArray()
    {
        // Items are ordered by height, highest first.
        items.Sort((left, right) => right.transform.position.y.CompareTo(left.transform.position.y));
    }
    public void RotateCarousel(float amount)
    {
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i] == null)
            {
                // ReSharper disable once ContinueStatementInsteadOfReturn
                continue;
            }
            RoundItemController roundItemController = items[i].GetComponent<RoundItemController>();
            float counter = roundItemController.counter;
            counter += amount;
            // The factor converts degrees to radians. Angle 90 puts the item at x=centerX, angle 0
            // at the right edge and angle 180 at the left.
            float x = radius*Mathf.Cos((counter*0.0174532924f))+centerX;
            float y = radius*Mathf.Sin((counter*0.0174532924f))+centerY;
            // Only x is applied. y feeds scale and tilt, so all items stay on one horizontal line.
            roundItemController.transform.localPosition = new Vector3(x, 0, 0);
            float scaleRange = maxScale - minScale;
            // With centerY at 0 this is sin(angle). At 90 degrees the scale is 1 and the tilt is
            // 0. At 0 or 180 degrees the scale drops to minScale, 0.7, and the tilt reaches 15
            // degrees.
            float heightRatio = y/(centerY + radius);
            roundItemController.transform.localScale = new Vector3(Mathf.Abs(minScale + heightRatio*scaleRange), Mathf.Abs(minScale + heightRatio*scaleRange), 1f);
            if (counter <= 180f && counter >= 0f)
            {
                // The cast truncates, so an item at 75.9 degrees gets distance 15 and depth 75.
                // The centred item gets 90, drawing it on top of its neighbours.
                int distanceFromCenter = Mathf.Abs(90 - (int) (counter));
                // Inactive children are included here, so hidden sprites also get the right depth
                // when they are shown.
                UIWidget[] componentsInChildren = items[i].GetComponentsInChildren<UIWidget>(true);
                foreach (UIWidget uiwidget in componentsInChildren)
                {
                    if (uiwidget is UISprite)
                    {
                        uiwidget.depth = 90 - distanceFromCenter;
                        if (uiwidget.name == "botao_fundo")
                        {
                            uiwidget.depth++;
                        }
                    }
                }
                print("depth");
            }
            // Items past 90 degrees lean one way and the rest lean the other, so each side tilts
            // away from the centre.
            int tiltSign = ((counter > 90f)) ? 1 : -1;
            roundItemController.transform.localEulerAngles = new Vector3(0, 0, tiltSign * (1 - heightRatio) * maxTilt);
            HelpController help = null;
            // Within 7.5 degrees of either end, every active widget is made fully transparent and
            // its help balloon is disabled. Everywhere else, alpha and the balloon are restored.
            if (counter >= 172.5 || counter <= 7.5)
            {
                UIWidget[] componentsInChildren2 = items[i].GetComponentsInChildren<UIWidget>();
                foreach (UIWidget UIWidget in componentsInChildren2)
                {
                    UIWidget.color = new Color(UIWidget.color.r, UIWidget.color.g, UIWidget.color.b, 0);
					
                    help = UIWidget.gameObject.GetComponentInParent<HelpController>();
                    if (help != null)
                    {
                        help.CanActiveteBalloon = false;
                    }
                }
				
            }
            else
            {
                UIWidget[] componentsInChildren2 = items[i].GetComponentsInChildren<UIWidget>();
                foreach (UIWidget UIWidget in componentsInChildren2)
                {
                    UIWidget.color = new Color(UIWidget.color.r, UIWidget.color.g, UIWidget.color.b, 1f);
                    
                    help = UIWidget.gameObject.GetComponentInParent<HelpController>();
                    if (help != null)
                    {
                        help.CanActiveteBalloon = true;
                    }
                }
				
            }
            // If all items fit in less than 172.5 degrees, they wrap at 172.5. Otherwise they wrap
            // at the full span. For example, with 3 items the span is 45, so an item reaching 173
            // wraps to 128. With 13 items the limit is 195.
            float wrapLimit = ((float) itemSpacing*(float) items.Count < (180 - 7.5)) ? 180f - 7.5f : itemSpacing*items.Count;
            if (counter >= wrapLimit)
            {
                counter -= itemSpacing*items.Count;
            }
            else if (counter < 7.5)
            {
                counter = itemSpacing*items.Count + counter;
            }
            // The wrapped angle is stored only after the item was drawn at the unwrapped one, so
            // the jump shows on the next call.
            items[i].GetComponent<RoundItemController>().counter = counter;
        }
    }
    #endregion
    #region public void methods
	public void SetActiveITem(int cityID)
        {
            activeItem = cityID;
        }
    public void Clear()
    {
        foreach (GameObject current in items)
        {
            if (current != null)
            {
                // Detaching first takes the object out of the hierarchy at once, since Unity's
                // Destroy only takes effect at the end of the frame.
                current.transform.parent = null;
                Destroy(current);
            }
        }
        items = new List<GameObject>();
    }
    public void SlideCarousel(float amount)
    {
        // Drag input is scaled down and reversed. An amount of 50 turns every item by -5 degrees.
        RotateCarousel(-1f*amount*0.1f);
    }
    /// <summary>
    /// Only arms the slide; FixedUpdate performs it.
    /// </summary>
    public void SlideCarousel(RoundItemController focus)
    {
        focusItem = focus;
        slideCounter = focus.counter;
        isSliding = true;
    }

    private void FixedUpdate()
    {
        if (!isSliding)
        {
            return;
        }
        // Damps the focus angle toward 90 degrees at up to 330 degrees per second. The same step
        // is applied to every item, so spacing between items is kept.
        float num = Mathf.SmoothDamp(slideCounter, 90f, ref slideVelocity, smoothTime, 330f);
        float amount = num - slideCounter;
        RotateCarousel(amount);
        slideCounter = num;
        // The slide ends only once the damped value equals 90. At that point the focused item's
        // next callback is invoked.
        if (slideCounter == 90f)
        {
            isSliding = false;
            focusItem.InvokeNextCallback();
        }
    }
    #endregion
    #region public event methods
    /// <summary>
    /// Any card selection is cleared before the carousel starts turning.
    /// </summary>
    public void OnLeftButtonPressedEvent()
    {
        if (GameController.Instance.SelectedCard != null)
        {
            GameController.Instance.SelectedCard = null;
        }
        if (CardViewExtraController.GetSelectedCard() != null)
        {
            CardViewExtraController.GetSelectedCard().viewObj.GetComponent<CardViewExtraController>().SelectedCard = null;
        }
        leftPressed = true;
        print("pressed");
    }

    public void OnLeftButtonReleasedEvent()
    {
        leftPressed = false;
        // On release, the carousel slides to the nearest item left of centre instead of stopping
        // between items.
        RoundItemController itemToLeft = GetItemToLeft();
        if (itemToLeft != null)
        {
            itemToLeft.CallNextCallback = false;
            SlideCarousel(itemToLeft);
        }
        print("released");
    }

    public void OnRightButtonPressedEvent()
    {
        if (GameController.Instance.SelectedCard != null)
        {
            GameController.Instance.SelectedCard = null;
        }
        if (CardViewExtraController.GetSelectedCard() != null)
        {
            CardViewExtraController.GetSelectedCard().viewObj.GetComponent<CardViewExtraController>().SelectedCard = null;
        }
        rightPressed = true;
        print("pressed");
    }

    public void OnRightButtonReleasedEvent()
    {
        rightPressed = false;
        RoundItemController itemToRight = GetItemToRight();
        if (itemToRight != null)
        {
            itemToRight.CallNextCallback = false;
            SlideCarousel(itemToRight);
        }
        print("released");
    }

    public void Update()
    {
        // Right takes priority when both are held. It lowers every angle by 70 degrees per second,
        // carrying items toward angle 0.
        if (rightPressed)
        {
            RotateCarousel(-Time.deltaTime*70);
        }
        else if (leftPressed)
        {
			
            RotateCarousel(Time.deltaTime*70);
			
        }
    }

    /// <summary>
    /// Returns the item whose angle is closest to 90. The strict comparison means the earlier item
    /// in the list wins a tie.
    /// </summary>
    public RoundItemController GetCenteredObject()
    {
        if (items.Count == 0)
        {
            return null;
        }
        RoundItemController roundItemController = null;
        if (items[0] != null)
        {
            roundItemController = items[0].GetComponent<RoundItemController>();
        }
        for (int i = 0; i < items.Count; i++)
        {
            RoundItemController component = null;
            if (items[i] != null)
            {
                component = items[i].GetComponent<RoundItemController>();
            }
            if (component != null && (roundItemController == null || Math.Abs(component.counter - 90f) < Math.Abs(roundItemController.counter - 90f)))
            {
                roundItemController = component;
            }
        }
        return roundItemController;
    }

    /// <summary>
    /// Picks, among items with angle above 90, the one nearest 90. On a tie the later item wins. If
    /// no item is above 90, the controller of items[0] is returned unchanged.
    /// </summary>
    public RoundItemController GetItemToRight()
    {
        if (items.Count == 0)
        {
            return null;
        }
        var firstRight = items.Find(delegate(GameObject item) { return item != null && item.GetComponent<RoundItemController>().counter > 90f; });
        RoundItemController roundItemController = null;
        if (items[0] != null)
        {
            roundItemController = items[0].GetComponent<RoundItemController>();
        }
        if (firstRight != null)
        {
            roundItemController = firstRight.GetComponent<RoundItemController>();
        }
        for (int i = 0; i < items.Count; i++)
        {
            RoundItemController component = null;
            if (items[i] != null)
            {
                component = items[i].GetComponent<RoundItemController>();
            }
            if (component != null && (roundItemController == null || Math.Abs(component.counter - 90f) <= Math.Abs(roundItemController.counter - 90f)) && component.counter > 90f)
            {
                roundItemController = component;
            }
        }
        return roundItemController;
    }

    /// <summary>
    /// Mirror of GetItemToRight for angles below 90. If none is below 90, the controller of
    /// items[0] is returned.
    /// </summary>
    public RoundItemController GetItemToLeft()
    {
        if (items.Count == 0)
        {
            return null;
        }
        var firstLeft = items.Find(delegate(GameObject item) { return item != null && item.GetComponent<RoundItemController>().counter < 90f; });
        RoundItemController roundItemController = null;
        if (items[0] != null)
        {
            roundItemController = items[0].GetComponent<RoundItemController>();
        }
        if (firstLeft != null)
        {
            roundItemController = firstLeft.GetComponent<RoundItemController>();
        }
        for (int i = 0; i < items.Count; i++)
        {
            RoundItemController component = null;
            if (items[i] != null)
            {
                component = items[i].GetComponent<RoundItemController>();
            }
            if (component != null && (roundItemController == null || Math.Abs(component.counter - 90f) <= Math.Abs(roundItemController.counter - 90f)) && component.counter < 90f)
            {
                roundItemController = component;
            }
        }
        return roundItemController;
    }

    /// <summary>
    /// Does the same as a left-button release, but leaves card selection and the held state
    /// untouched.
    /// </summary>
    public void OnSlideOneCardLeftEvent()
    {
        RoundItemController itemToLeft = GetItemToLeft();
        if (itemToLeft != null)
        {
            itemToLeft.CallNextCallback = false;
            SlideCarousel(itemToLeft);
        }
    }

    public void OnSlideOneCardRightEvent()
    {
        RoundItemController itemToRight = GetItemToRight();
        if (itemToRight != null)
        {
            itemToRight.CallNextCallback = false;
            SlideCarousel(itemToRight);
        }
    }

    /// <summary>
    /// Returns the first item, in list order, whose angle lies strictly within 2 degrees of amount,
    /// or null if none does.
    /// </summary>
    public RoundItemController GetItemAtCenter(float amount)
    {
        RoundItemController result = null;
        foreach (GameObject current in items)
        {
            float counter = current.GetComponent<RoundItemController>().counter;
            if (amount - 2f < counter && counter < amount + 2f)
            {
                result = current.GetComponent<RoundItemController>();
                break;
            }
        }
        return result;
    }
    #endregion
    #endregion

}
