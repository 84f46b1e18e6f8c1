/*
 * Fills a popup from one TutorialMessage and resizes its background to fit. ApplyMessage shows or
 * hides the title, text and image and moves the text into the slot of whichever part is missing.
 * It also loads the teacher texture, optionally instantiates a content prefab, and then calls
 * UpdateLayouts. UpdateLayouts measures the active widgets under content through GetElementBounds
 * and sizes the background from them, minSize and the borders.
 */
using UnityEngine;

public class TutorialTeacherPopup : MonoBehaviour
{
    public UILabel title;
    public UILabel message;
    public UITexture image;
    public UITexture teacher;
    public GameObject content;
    public UISprite background;
    public Vector2 minSize;
    public Vector2 verticalBorder = Vector2.zero;
    public Vector2 horizontalBorder = Vector2.zero;

    public void ApplyMessage(TutorialMessage msg, string teacher)
    {
        // The text is anchored through its parent, so that parent is what gets moved and
        // re-anchored below.
        UIAnchor messageAnchor = message.transform.parent.gameObject.GetComponent<UIAnchor>();
        UIAnchor titleAnchor = title.gameObject.GetComponent<UIAnchor>();
        UIAnchor imageAnchor = image.gameObject.GetComponent<UIAnchor>();

        if (!string.IsNullOrEmpty(msg.MessageText))
        {
            this.message.gameObject.SetActive(true);
            this.message.text = Localization.Localize(msg.MessageText);
        }
        else
        {
            this.message.gameObject.SetActive(false);
        }
        if (!string.IsNullOrEmpty(msg.ImagePath))
        {
            this.image.gameObject.SetActive(true);
            this.image.mainTexture = ResourcesHelper.Load(msg.ImagePath, typeof(Texture)) as Texture;
        }
        else
        {
            // Without an image, the text takes over the image's container and position and adds
            // the image's pixel offset to its own.
            messageAnchor.container = imageAnchor.container;
            messageAnchor.pixelOffset = messageAnchor.pixelOffset + imageAnchor.pixelOffset;
            this.message.transform.parent.localPosition = new Vector3(this.message.transform.parent.localPosition.x, this.image.transform.localPosition.y, 0f);
            this.image.gameObject.SetActive(false);
        }
        if (!string.IsNullOrEmpty(msg.TitleText))
        {
            this.title.gameObject.SetActive(true);
            this.title.text = Localization.Localize(msg.TitleText);
        }
        else
        {
            // This block runs after the image block. With neither a title nor an image, it
            // overrides the container and offset set there, so the text ends up in the title's
            // slot.
            messageAnchor.container = titleAnchor.container;
            // minSize lives on the component, so this reduction carries over into later calls.
            this.minSize.y -= 78;
            messageAnchor.pixelOffset = new Vector2(this.horizontalBorder.x, titleAnchor.pixelOffset.y);
            messageAnchor.side = UIAnchor.Side.TopLeft;
            this.message.transform.parent.localPosition = new Vector3(this.message.transform.parent.localPosition.x, this.title.transform.localPosition.y, 0f);
            this.title.gameObject.SetActive(false);
        }

        if (!string.IsNullOrEmpty(teacher))
        {
            this.teacher.mainTexture = ResourcesHelper.Load(teacher, typeof(Texture)) as Texture;
        }
        if (!string.IsNullOrEmpty(msg.ContentPrefabPath))
        {
            // The labels are disabled, not deactivated, so GetElementBounds still counts their
            // corners when sizing.
            this.title.enabled = false;
            this.message.enabled = false;
            var stage = (GameObject)ResourcesHelper.Load(msg.ContentPrefabPath);
            stage = (GameObject)Object.Instantiate(stage);
            stage.transform.parent = this.content.transform;
            stage.transform.localPosition = Vector3.zero;
            stage.transform.localScale = Vector3.one;
            var anchor = stage.GetComponent<UIAnchor>();
            if (anchor != null)
            {
                anchor.container = background.gameObject;
            }
        }

        UpdateLayouts();
    }
    
    void UpdateLayouts()
    {
        var bounds = GetElementBounds(content.transform);
        // World-space bounds are divided by the background's lossy scale to get its local size.
        // For example, bounds of 300 by 100 at scale 0.5 give 600 by 200. With minSize 400 by 250,
        // horizontalBorder 20 and 20, and verticalBorder 10 and 30, the background becomes 640 by
        // 290.
        var size = new Vector2(bounds.size.x / background.transform.lossyScale.x, bounds.size.y / background.transform.lossyScale.y);
        size.x = Mathf.Max(size.x, minSize.x);
        size.y = Mathf.Max(size.y, minSize.y);
        background.width = (int)(size.x + horizontalBorder.x + horizontalBorder.y);
        background.height = (int)(size.y + verticalBorder.x + verticalBorder.y);   
    }
    
    Bounds GetElementBounds(Transform parent)
    {
        if (parent != null)
        {
            UIWidget[] widgets = parent.GetComponentsInChildren<UIWidget>(true);

            if (widgets.Length == 0)
            {
                return new Bounds(parent.position, Vector3.zero);
            }
            else
            {
                Vector3 vMax = new Vector3(float.MinValue, float.MinValue, float.MinValue);
                Vector3 vMin = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);

                foreach (UIWidget widget in widgets)
                {
                    // Only the widget's own active flag is checked, and the search above also
                    // returns inactive objects.
                    if (!widget.gameObject.activeSelf)
                        continue;

                    Vector3[] corners = widget.worldCorners;

                    for (int j = 0; j < 4; ++j)
                    {
                        vMax = Vector3.Max(corners[j], vMax);
                        vMin = Vector3.Min(corners[j], vMin);
                    }
                }

                Bounds bound = new Bounds(vMin, Vector3.zero);
                bound.Encapsulate(vMax);
                return bound;
            }
        }

        return new Bounds(Vector3.zero, Vector3.zero);
    }
}
