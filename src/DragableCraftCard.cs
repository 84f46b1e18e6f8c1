/*
 * Drives a draggable craft card that a CraftCardPrefab view spawns. Init takes the icon from the
 * view's product SKU, or from a SKU given directly. On press the card claims the touch, grows its
 * collider and moves above other panels. On release anywhere but a CraftCardSlot it tweens back to
 * the view, which takes it back through ReturnDroppedCard. A slot that accepts it calls
 * SM_DragCardSelected. DestoryFX blinks the glow with a spawned effect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DragableCraftCard : MonoBehaviour
{
    public Product Card;
    public UISprite icon;
    public GameObject effect;
    public bool CanBeDropped = true;
    public GameObject glow;
    public CraftCardPrefab view;
    GameObject Effect;

    public void DestoryFX()
    
    {
        StartCoroutine(Blink());
    }

    IEnumerator Blink()
    {
        UIWidget w = glow.GetComponent<UIWidget>();
        Color color = w.color;
        color.a = 1;
        TweenColor.Begin(glow, 0.5f, color);
        yield return new WaitForSeconds(0.5f);
        Effect = (UnityEngine.GameObject)GameObject.Instantiate(effect);
        Effect.transform.parent = transform;
        Effect.transform.localPosition = Vector3.zero;
        color.a = 0;
        TweenColor.Begin(glow, 0.5f, color);

        yield return new WaitForSeconds(0.8f);
        color.a = 1;
        TweenColor.Begin(glow, 0.5f, color);
        yield return new WaitForSeconds(.8f);
        Destroy(Effect);
        color.a = 0;
        TweenColor.Begin(glow, 0.5f, color);
    }

    public void Init(CraftCardPrefab view)
    {
        // Card is taken from the view's product and then resolved to its extra-card config by SKU.
        this.Card = view.GetProduct();
        this.view = view;
        ExtraCardConfig card = ExtraCardsConfig.Instance.GetConfigBySKU(Card.sku);
        icon.spriteName = card.iconName.Split(':')[1];
    }

    /// <summary>
    /// The SKU-only overload sets the icon alone; Card and view stay unset, so OnPress and
    /// SM_DeleteObject need the other overload first.
    /// </summary>
    public void Init(string TAG)
    {
        ExtraCardConfig card = ExtraCardsConfig.Instance.GetConfigBySKU(TAG);
        icon.spriteName = card.iconName.Split(':')[1];
    }

    public void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            UICamera.currentTouch.pressed = this.gameObject;
            UICamera.currentTouch.current = this.gameObject;
            UICamera.currentTouch.dragged = this.gameObject;
            // While held, the collider is 138 by 182 by 5.
            gameObject.collider.GetComponent<BoxCollider>().size = new Vector3(138, 182, 5);
            transform.localPosition += new Vector3(0, 0, -1);
            // Each press adds 1 to the panel depth and steps 1 unit along z; nothing here restores
            // either on release.
            gameObject.GetComponent<UIPanel>().depth += 1;
        }
        else
        {
            Collider release = UICamera.lastHit.collider;
            // Release outside a CraftCardSlot, or with dropping disallowed, tweens the card to the
            // view at speed 1300, then calls SM_DeleteObject.
            if ((release != null && !release.gameObject.GetComponent<CraftCardSlot>()) || release == null || !CanBeDropped)
            {
                Hashtable action = new Hashtable();
                action.Add("position", view.transform.position);
                action.Add("easeType", iTween.EaseType.easeOutQuad);
                action.Add("speed", 1300);
                action.Add("oncomplete", "SM_DeleteObject");
                action.Add("oncompletetarget", this.gameObject);
                iTween.MoveTo(this.gameObject, action);
            }
        }
    }

    /// <summary>
    /// The copy a tile's drag made takes the touch over, as if pressed, and is dragged on to a slot.
    /// </summary>
    public void CardIsMovingToSlot(bool isMoving)
    {
        OnPress(isMoving);
    }

    public void SM_DeleteObject()
    {
        view.ReturnDroppedCard(gameObject);
    }

    /// <summary>
    /// Acts only under a CraftCardSlot: the view plays its move sound and gets the card back
    /// through the same path as a refused drop.
    /// </summary>
    public void SM_DragCardSelected()
    {
        if (transform.parent != null)
        {
            if (transform.parent.GetComponent<CraftCardSlot>() != null)
            {
                view.PlayMoveSound();
                SM_DeleteObject();
            }
        }
    }

    /// <summary>
    /// Destroys the card outright, bypassing the view.
    /// </summary>
    public void SM_Clean()
    {
        Destroy(gameObject);
    }
}
