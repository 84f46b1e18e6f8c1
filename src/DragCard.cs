/*
 * Drives a draggable copy of an extra card. On press the copy claims the touch and grows its
 * collider. On release it either stays on an ExtraCardSlot or tweens back to its view and is
 * handed to the view for removal. A slot that accepts it calls SM_DragCardSelected. DestoryFX
 * plays a glow-and-effect blink on it.
 */
using UnityEngine;
using System.Collections;

public class DragCard : MonoBehaviour
{
    public ExtraCardViewPrefab view;
    public UISprite icon;
    public bool CanBeDropped = true;
    public GameObject effect;
    public GameObject glow;
    private GameObject Effect;

    public void Init(ExtraCardConfig card, ExtraCardViewPrefab view)
    {
        this.view = view;
        // The sprite name is the part after the first ':' in iconName, e.g. "atlas:card" gives
        // "card"; a name with no ':' throws here.
        icon.spriteName = card.iconName.Split(':')[1];
        // The icon material is tinted with team 1's color.
        icon.material.SetColor("_TeamColor", TeamHelper.GetTeamColor(Team.TEAM_1));
    }

    public void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            // Claiming the touch as pressed, current and dragged makes NGUI send the following
            // drag and release events to this card.
            UICamera.currentTouch.pressed = this.gameObject;
            UICamera.currentTouch.current = this.gameObject;
            UICamera.currentTouch.dragged = this.gameObject;
            // While held, the collider is set to 148 by 198 by 5.
            gameObject.collider.GetComponent<BoxCollider>().size = new Vector3(148, 198, 5);
            // Steps the card 1 unit along local z on each press.
            transform.localPosition += new Vector3(0, 0, -1);
        }
        else
        {
            // lastHit is the collider under the touch at release, or null over empty space.
            Collider release = UICamera.lastHit.collider;
            // The card flies back when nothing was hit, when the hit object has no ExtraCardSlot,
            // or when dropping is disallowed. A slot hit with CanBeDropped true skips the tween.
            if((release != null && !release.gameObject.GetComponent<ExtraCardSlot>()) || release == null || !CanBeDropped)
            {
                // iTween moves the card to the view's position at speed 1300, then calls
                // SM_DeleteObject on this object.
                Hashtable action = new Hashtable();
                action.Add("position", view.transform.position);
                action.Add("easeType", iTween.EaseType.easeOutQuad);
                action.Add("speed", 1300);
                action.Add("oncomplete", "SM_DeleteObject");
                action.Add("oncompletetarget", this.gameObject);
                iTween.MoveTo(this.gameObject, action);
            }
            // A refused drop also raises NotEnoughWood with the card's config.
            if (!CanBeDropped)
            {
                EventManager.SendEvent<ExtraCardConfig>(EventId.NotEnoughWood, view.config);
            }
        }
    }

    /// <summary>
    /// Runs when the return tween completes and hands the card back to its view.
    /// </summary>
    public void SM_DeleteObject()
    {
        view.OnDragErrorFlySomewhere(gameObject);
    }

    /// <summary>
    /// Acts only when the card is parented under an ExtraCardSlot. It tells the view, lowers the
    /// view's in-slot count by one and destroys the card.
    /// </summary>
    public void SM_DragCardSelected()
    {
        if (transform.parent != null)
        {
            if (transform.parent.GetComponent<ExtraCardSlot>() != null)
            {
                view.DragCardSelected();
                view.cardsInSlotsCount--;
                Destroy(this.gameObject);
            }
        }
    }

    public void DestoryFX()

    {
        StartCoroutine(Blink());
    }

    /// <summary>
    /// The glow fades to full alpha over 0.5s, and the effect spawns at the card's centre. The glow
    /// fades out, then after 0.8s back in. After another 0.8s the effect is destroyed and the glow
    /// fades out. That is about 2.6s in all.
    /// </summary>
    IEnumerator  Blink()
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
}
