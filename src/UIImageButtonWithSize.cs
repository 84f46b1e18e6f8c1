/*
 * Cross-fades between a normal sprite and a hover sprite. Hovering or dragging over tweens the
 * hover sprite to full alpha and the normal sprite to zero over 0.2 seconds, and hovering off or
 * dragging out reverses that. Awake and OnEnable reset both alphas so the normal sprite shows, and
 * each transition is skipped while the component is disabled.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Image Button")]
public class UIImageButtonWithSize : MonoBehaviour 
{
	public UISprite normalSprite;
	public UISprite hoverSprite;

	void Awake() 
	{
		if (hoverSprite != null)
		{
			hoverSprite.alpha = 0f;
		}
	}
	
	void OnEnable() 
	{
		if (normalSprite != null)
		{
			normalSprite.alpha = 1f;
		}
		
		if (hoverSprite != null)
		{
			hoverSprite.alpha = 0f;
		}
	}

	void OnHover (bool isOver) 
	{ 
		// Unlike this handler, the drag handlers below do not check the sprites for null, so they
		// expect both sprites to be assigned.
		if (enabled && hoverSprite != null && normalSprite != null)
		{
			Color color = hoverSprite.color;
			color.a = isOver ? 1f : 0f;
			TweenColor.Begin(hoverSprite.gameObject, 0.2f, color);
			color = normalSprite.color;
			color.a = isOver ? 0f : 1f;
			TweenColor.Begin(normalSprite.gameObject, 0.2f, color);
		}
	}

	protected virtual void OnDragOver ()
	{
		if (enabled)
		{
			Color color = hoverSprite.color;
			color.a = 1f;
			TweenColor.Begin(hoverSprite.gameObject, 0.2f, color);
			color = normalSprite.color;
			color.a = 0f;
			TweenColor.Begin(normalSprite.gameObject, 0.2f, color);
		}
	}

	protected virtual void OnDragOut ()
	{
		if (enabled)
		{
			Color color = hoverSprite.color;
			color.a = 0f;
			TweenColor.Begin(hoverSprite.gameObject, 0.2f, color);
			color = normalSprite.color;
			color.a = 1f;
			TweenColor.Begin(normalSprite.gameObject, 0.2f, color);
		}
	}
}
