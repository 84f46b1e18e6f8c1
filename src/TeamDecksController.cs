/*
 * Cycles through deck images every 3 seconds by cross-fading two UITexture widgets. Awake shows
 * the first image and starts the repeating call. Each call loads the next name into the hidden
 * widget and fades it in over 0.5 seconds while the current one fades out. It then swaps the two
 * references, so the widgets take turns.
 */
using UnityEngine;

public class TeamDecksController : MonoBehaviour
{
	public string[] textureNames;

	public UITexture textureCurrent;

	public UITexture textureNew;

	private Texture2D textureCurrentCache;

	private int currentPath;

	private void Awake()
	{
		this.textureCurrentCache = (Texture2D)ResourcesHelper.Load("Images/NewDecks/Public/" + this.textureNames[this.currentPath], typeof(Texture2D));
		this.textureCurrent.mainTexture = this.textureCurrentCache;
		base.InvokeRepeating("IM_ChangeTexture", 3f, 3f);
	}

	private void IM_ChangeTexture()
	{
		this.textureCurrentCache = (Texture2D)ResourcesHelper.Load("Images/NewDecks/Public/" + this.textureNames[this.NextPath()], typeof(Texture2D));
		this.textureNew.mainTexture = this.textureCurrentCache;
		TweenAlpha.Begin(this.textureCurrent.gameObject, 0.5f, 0f);
		TweenAlpha.Begin(this.textureNew.gameObject, 0.5f, 1f);
		UITexture uITexture = this.textureCurrent;
		this.textureCurrent = this.textureNew;
		this.textureNew = uITexture;
	}

	private int NextPath()
	{
		this.currentPath++;
		// Wraps to 0 after the last name; with 3 names the order runs 0, 1, 2, 0.
		if (this.currentPath >= this.textureNames.Length)
		{
			this.currentPath = 0;
		}
		return this.currentPath;
	}

	private void OnDestroy()
	{
		ResourcesHelper.UnloadUnusedAssets();
	}
}
