/*
 * Draws a UISprite as a hexagon instead of a rectangle, sampling the atlas sprite's outer UV
 * rectangle. OnFill looks up the sprite and converts its pixel rectangle to texture coordinates.
 * It then emits eight vertices from a static unit-sized cache, scaled by the widget's width and
 * height. GetSize reports the scaled footprint of that hexagon.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu ("NGUI/UI/Hex/Hex Sprite")]
public class UIHexSprite : UISprite {
	// Hexagon vertices, shared by all instances.
	protected static Vector2[] vertsCache;

	public override void OnFill (BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols) {
		Texture tex = mainTexture;

		if (tex != null)
		{
			// The sprite is looked up by name once and kept in mSprite, and if no sprite has that
			// name, nothing is emitted.
			if (mSprite == null) mSprite = atlas.GetSprite(spriteName);
			if (mSprite == null) return;

			mOuterUV.Set(mSprite.x, mSprite.y, mSprite.width, mSprite.height);
			mInnerUV.Set(mSprite.x + mSprite.borderLeft, mSprite.y + mSprite.borderTop,
				mSprite.width - mSprite.borderLeft - mSprite.borderRight,
				mSprite.height - mSprite.borderBottom - mSprite.borderTop);

			mOuterUV = NGUIMath.ConvertToTexCoords(mOuterUV, tex.width, tex.height);
			mInnerUV = NGUIMath.ConvertToTexCoords(mInnerUV, tex.width, tex.height);
		}

		// Choose a fixed size.
		float size = 0.5f;

		// 0.5235988 radians is 30 degrees.

		if (vertsCache == null || vertsCache.Length < 8) {
			// With size 0.5 this gives apothem 0.25, side about 0.433, x -0.25 and y about -0.433,
			// so the points span -0.5 to 0.5 horizontally and about -0.433 to 0.433 vertically
			// around the origin.
			float apothem = Mathf.Sin (0.5235988f) * size;
			float side = Mathf.Cos (0.5235988f) * size;
			float x = -size / 2;
			float y = -(side + apothem - size / 2);

			vertsCache = new Vector2[8];
			vertsCache [0] = new Vector2 (x, y);
			vertsCache [1] = new Vector2 (x-apothem, y+side);
			vertsCache [2] = new Vector2 (x, y+side+side);

			vertsCache [3] = new Vector2 (x+size, y);
			// Entries 4 and 5 repeat 3 and 2, so the second group of four begins on the edge
			// shared with the first.
			vertsCache [4] = vertsCache [3];
			vertsCache [5] = vertsCache [2];
			vertsCache [6] = new Vector2 (x+size, y+side+side);
			vertsCache [7] = new Vector2 (x+size+apothem, y+side);
		}

		Color32 col = color;

		for (int tri = 0; tri < 8; ++ tri)
		{
			
			verts.Add (new Vector3 (vertsCache [tri].x * mWidth, vertsCache [tri].y * mHeight));
			// Adding size shifts the -0.5 to 0.5 local range onto 0 to 1 of the outer rectangle,
			// so x -0.5 samples mOuterUV.x and 0.5 samples its right edge.
			uvs.Add (new Vector2 (mOuterUV.x + (size + vertsCache [tri].x) * mOuterUV.width,
				mOuterUV.y + (size + vertsCache [tri].y) * mOuterUV.height));
			
			cols.Add (col);
		}
	}
	public Vector3 GetSize()
	{
		Vector3 hexsize = Vector3.one;
		
		// With height 100 and scale 1, x is about 86.6, the hexagon's height, and z is its width.
		hexsize.x = Mathf.Cos (0.5235988f) * mHeight * cachedTransform.localScale.y;
		
		hexsize.y = 0;
		
		hexsize.z = mWidth * cachedTransform.localScale.x;
		
		return hexsize;
	}
}
