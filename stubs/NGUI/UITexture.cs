// Stand-in for NGUI's UITexture: a widget showing a whole texture; keeps texture, material, shader and UV rectangle.
using UnityEngine;

public class UITexture : UIWidget
{
	[SerializeField] Texture mTexture;
	[SerializeField] Shader mShader;
	[SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);

	/// <summary>The texture set on the widget, else its material's.</summary>
	public override Texture mainTexture
	{
		get { return mTexture != null ? mTexture : base.mainTexture; }
		set
		{
			if (mTexture != value)
			{
				mTexture = value;
				mChanged = true;
			}
		}
	}

	/// <summary>The material's shader when there is a material, else the one set on the widget.</summary>
	public Shader shader
	{
		get
		{
			Material mat = material;
			return mat != null ? mat.shader : mShader;
		}
		set
		{
			if (mShader != value)
			{
				mShader = value;
				mChanged = true;
			}
		}
	}

	/// <summary>The part of the texture shown, in texture coordinates.</summary>
	public Rect uvRect
	{
		get { return mRect; }
		set
		{
			if (mRect != value)
			{
				mRect = value;
				mChanged = true;
			}
		}
	}

	/// <summary>True when the shader expects colours with premultiplied alpha.</summary>
	public bool premultipliedAlpha
	{
		get
		{
			Shader sh = shader;
			return sh != null && sh.name.Contains("Premultiplied");
		}
	}

	/// <summary>Also sizes the widget to the shown part of the texture.</summary>
	public override void MakePixelPerfect ()
	{
		base.MakePixelPerfect();
		Texture tex = mainTexture;
		if (tex == null) return;
		width = Mathf.RoundToInt(tex.width * mRect.width);
		height = Mathf.RoundToInt(tex.height * mRect.height);
	}
}
