/*
 * A clickable checkbox that cross-fades a checked and an unchecked sprite over 0.2 seconds, sends
 * its new state to a receiver by message and plays an optional animation forward or in reverse.
 */
using UnityEngine;

public class ToggleCheckbox : MonoBehaviour
{
    /// <summary>
    /// The checkbox whose change is being reported, set just before the message goes out so
    /// receivers can tell which one fired.
    /// </summary>
    public static ToggleCheckbox current;

    public UISprite checkSprite;
    public UISprite uncheckSprite;

    public string functionName = "OnToggle";

    public Animation checkAnimation;

    private bool hasStarted = false;

    bool _isChecked = true;

    public GameObject eventReceiver;

    public bool startsChecked = true;

    public bool isChecked
    {
        get { return _isChecked; }
        set { Set(value);  }
    }

    private void Awake()
    {
        if (checkSprite != null)
        {
            checkSprite.alpha = startsChecked ? 1 : 0;
        }

        if (uncheckSprite != null)
        {
            uncheckSprite.alpha = startsChecked ? 0 : 1;
        }
    }

    void Start()
    {
        if (eventReceiver == null)
        {
            eventReceiver = this.gameObject;
        }

        // Seeding the opposite value makes the following Set see a change, so the tween, message
        // and animation all run for the starting state.
        _isChecked = !startsChecked;
        hasStarted = true;

        Set(startsChecked);
    }

    void OnClick()
    {
        if (enabled)
        {
            isChecked = !isChecked;
        }
    }

    void Set(bool state)
    {
        // Before Start, only the value and the sprite alphas change; no tween, message or
        // animation runs.
        if (!hasStarted)
        {
            _isChecked = state;
            // Storing the value in startsChecked makes Start apply it as the initial state.
            startsChecked = state;
            if (checkSprite != null)
            {
                checkSprite.alpha = state ? 1 : 0;
            }

            if (uncheckSprite != null)
            {
                uncheckSprite.alpha = state ? 0 : 1;
            }
        }
        else if (_isChecked != state)
        {
            _isChecked = state;

            if (checkSprite != null)
            {
                Color color = checkSprite.color;
                color.a = _isChecked ? 1 : 0;
                TweenColor.Begin(checkSprite.gameObject, 0.2f, color);
                // The unchecked sprite only fades when a checked sprite is also assigned.
                if (uncheckSprite != null)
                {
                    color = uncheckSprite.color;
                    color.a = _isChecked ? 0 : 1;
                    TweenColor.Begin(uncheckSprite.gameObject, 0.2f, color);
                }
            }

            // Send a notification to the listener
            if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
            {
                current = this;
                eventReceiver.SendMessage(functionName, _isChecked, SendMessageOptions.DontRequireReceiver);
            }

            // Play the animation
            if (checkAnimation != null)
            {
                ActiveAnimation.Play(checkAnimation, state ? AnimationOrTween.Direction.Forward : AnimationOrTween.Direction.Reverse);
            }
        }
    }
}
