using UnityEngine;

/// <summary>
/// Changes the render queue on the first materialof the rendered UIwidget.
/// </summary>

public class SetRenderQueue : MonoBehaviour {

	public int offset = 0;
	public RenderQueue renderQueue = RenderQueue.Transparent;

	/// <summary>
	/// Perform the operation.
	/// </summary>

	protected void Start () {
		// The render queue is the chosen base plus offset; Transparent with offset 5 gives the
		// base value plus 5.
		int queue = (int) renderQueue + offset;

		UITexture widget = GetComponent<UITexture>();
		if (widget != null) {
			// Only the first matching component is used; a UITexture takes precedence and the hex
			// sprite is then ignored.
			widget.material.renderQueue = queue;
			return ;
		}

		UIHexSprite hexSprite = GetComponent<UIHexSprite>();
		if (hexSprite != null) {
			// This changes the material shared by the whole atlas, so every sprite drawn from it
			// moves to this queue.
			hexSprite.atlas.spriteMaterial.renderQueue = queue;
			return;
		}
	}
}
