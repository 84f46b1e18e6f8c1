/*
 * Fades a glow sprite in while the button is hovered or pressed and out otherwise, and dims a
 * background sprite when the button is disabled. The enabled state lives entirely in the
 * GameObject's collider: isEnabled reads it, setting it toggles the collider and retints the
 * background, and hover and press events are ignored while it is off.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Glow Button")]
public class UIGlowButton : MonoBehaviour 
{
	public UISprite glowSprite;
	public UISprite background;
	
	public bool isEnabled
	{
		get
		{
			Collider c = collider;
			return c && c.enabled;			
		}
		set
		{
			Collider c = collider;
			// With no collider the setter does nothing and the getter reports false.
			if (!c) return;

			if (c.enabled != value) 
			{
				c.enabled = value;
				UpdateColor(value, false);
			}
		}
	}


	void Awake() 
	{	
		if(glowSprite != null)
		{
			// The glow starts invisible, so only the tweens below ever show it.
			glowSprite.alpha = 0f;
		}
	}

	void OnHover (bool isOver)
	{
		if(glowSprite != null && isEnabled)
		{
			Color color = glowSprite.color;
			color.a = isOver ? 1f : 0f;
			TweenColor.Begin(glowSprite.gameObject, 0.2f, color);
		}
	}
	void OnPress (bool isPressed)
	{
		if(glowSprite != null && isEnabled)
		{
			Color color = glowSprite.color;
			color.a = isPressed ? 1f : 0f;
			TweenColor.Begin(glowSprite.gameObject, 0.2f, color);
		}
	}
	
	public void UpdateColor (bool shouldBeEnabled, bool immediate) 
	{
		if (background)
		{
			Color color = background.color;
			// A disabled button keeps its background at half alpha, so alpha 1 tweens to 0.5 over
			// 0.15 seconds.
			color.a = shouldBeEnabled ? 1f : 0.5f;
			TweenColor.Begin(background.gameObject, 0.15f, color);
		}
	}
}
