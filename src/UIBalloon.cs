/*
 * Draws an NGUI sliced sprite with a tail along its bottom border. The middle and top rows of the
 * nine-slice grid are built as usual. The bottom row is split so that a fixed-width strip, taken
 * from the horizontal middle of the sprite, is drawn at the widget's centre while the border
 * strips on either side stretch. OnFill reads the atlas sprite and its borders, fills the
 * protected rects, then appends quads to the parallel vertex, uv and colour lists. Setting
 * widthTail marks the widget changed so OnFill runs again, and a sprite with no border falls back
 * to the base fill.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIBalloon : UISprite
{

    /// <summary>
    /// Pixel rect in the atlas for the tail strip: centred horizontally on the sprite, widthTail
    /// wide, starting at the inner rect's yMin and one pixel tall. For a sprite at x 10 with width
    /// 40 and widthTail 8, it spans x 26 to 34.
    /// </summary>
    protected Rect mOuterTail;

    /// <summary>
    /// The tail rect converted to texture coordinates; OnFill reads only its xMin and xMax.
    /// </summary>
    protected Rect mOuterTailUV;

    /// <summary>
    /// Stored value behind widthTail. It is serialized but hidden, so edits go through the
    /// property, which triggers a rebuild.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    private int mWidthTail = 1;

    /// <summary>
    /// Width of the balloon's tail.
    /// </summary>
    public int widthTail
    {
        get
        {
            return this.mWidthTail;
        }
        set
        {
            // Only a real change marks the widget dirty, so assigning the same width does not
            // force OnFill to run again.
            if (this.mWidthTail != value)
            {
                this.mWidthTail = value;
                this.MarkAsChanged();
            }
        }
    }

    /// <summary>
    /// Sprite's dimensions used for we resizing. X = left, Y = bottom, Z = right, W = top.
    /// </summary>
    public override Vector4 border
    {
        get
        {
            UISpriteData atlasSprite = this.GetAtlasSprite();
            // Without an atlas sprite the border is zero on all four sides; the Vector2 converts
            // to a Vector4 with zero z and w.
            if (atlasSprite == null)
            {
                return Vector2.zero;
            }
            return new Vector4((float)atlasSprite.borderLeft, (float)atlasSprite.borderBottom, (float)atlasSprite.borderRight, (float)atlasSprite.borderTop);
        }
    }

    /// <summary>
    /// Adjust the scale of the widget to make it pixel-perfect.
    /// </summary>

    public override void MakePixelPerfect()
    {
        // Local position is rounded to whole units on all three axes.
        Vector3 localPosition = this.cachedTransform.localPosition;
        localPosition.x = (float)Mathf.RoundToInt(localPosition.x);
        localPosition.y = (float)Mathf.RoundToInt(localPosition.y);
        localPosition.z = (float)Mathf.RoundToInt(localPosition.z);
        this.cachedTransform.localPosition = localPosition;
        Vector3 localScale = this.cachedTransform.localScale;
        // Halving, rounding and shifting left by one snaps x and y scale to an even integer. For
        // example, 11.2 becomes 5.6, rounds to 6 and gives 12. Z scale is forced to 1.
        localScale.x = (float)(Mathf.RoundToInt(localScale.x * 0.5f) << 1);
        localScale.y = (float)(Mathf.RoundToInt(localScale.y * 0.5f) << 1);
        localScale.z = 1f;
        this.cachedTransform.localScale = localScale;
    }

    /// <summary>
    /// Appends the balloon geometry to the three parallel lists. Every quad adds four entries to
    /// each list, so their counts stay equal.
    /// </summary>
    public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {

        Texture texture = this.mainTexture;

        if (!(texture == null))
        {
            // Sprite data is looked up in the atlas by name only when not already cached. If no
            // sprite matches, nothing is added.
            if (this.mSprite == null)
            {
                this.mSprite = this.atlas.GetSprite(this.spriteName);
            }
            if (this.mSprite == null)
            {
                return;
            }
            // The outer rect is the sprite's full pixel rect. The inner rect is that rect shrunk
            // by the four borders and offset from the top by borderTop.
            this.mOuterUV.Set((float)this.mSprite.x, (float)this.mSprite.y, (float)this.mSprite.width, (float)this.mSprite.height);
            this.mInnerUV.Set((float)(this.mSprite.x + this.mSprite.borderLeft), (float)(this.mSprite.y + this.mSprite.borderTop), (float)(this.mSprite.width - this.mSprite.borderLeft - this.mSprite.borderRight), (float)(this.mSprite.height - this.mSprite.borderBottom - this.mSprite.borderTop));
            // The tail's x is computed from the outer rect while it is still in pixels, so this
            // must run before the rects are converted to texture coordinates below.
            this.mOuterTail = new Rect((mOuterUV.xMax + mOuterUV.xMin) / 2.0f - ((float)this.widthTail / 2.0f), mInnerUV.yMin, (float)this.widthTail, 1f);
            this.mOuterTailUV = this.mOuterTail;

            this.mOuterUV = NGUIMath.ConvertToTexCoords(this.mOuterUV, texture.width, texture.height);
            this.mInnerUV = NGUIMath.ConvertToTexCoords(this.mInnerUV, texture.width, texture.height);
            this.mOuterTailUV = NGUIMath.ConvertToTexCoords(this.mOuterTailUV, texture.width, texture.height);
        }
        // Identical outer and inner rects mean the sprite has no border, so the base sprite fill
        // draws it instead.
        if (this.mOuterUV == this.mInnerUV)
        {
            base.OnFill(verts, uvs, cols);
            return;
        }

        Vector2[] positions = new Vector2[6];
        Vector2[] texCoords = new Vector2[6];
        Vector4 drawingDimensions = this.drawingDimensions;
        // Multiplying the border in pixels by the atlas pixelSize gives the border thickness in
        // widget units.
        Vector4 scaledBorder = this.border * this.atlas.pixelSize;
        // Indices 0 and 3 hold the outer corners of the drawing area, and 1 and 2 the inner
        // corners inset by the border. These are the grid lines used by every quad below.
        positions[0].x = drawingDimensions.x;
        positions[0].y = drawingDimensions.y;
        positions[3].x = drawingDimensions.z;
        positions[3].y = drawingDimensions.w;
        positions[1].x = positions[0].x + scaledBorder.x;
        positions[1].y = positions[0].y + scaledBorder.y;
        positions[2].x = positions[3].x - scaledBorder.z;
        positions[2].y = positions[3].y - scaledBorder.w;
        texCoords[0] = new Vector2(this.mOuterUV.xMin, this.mOuterUV.yMin);
        texCoords[1] = new Vector2(this.mInnerUV.xMin, this.mInnerUV.yMin);
        texCoords[2] = new Vector2(this.mInnerUV.xMax, this.mInnerUV.yMax);
        texCoords[3] = new Vector2(this.mOuterUV.xMax, this.mOuterUV.yMax);
        // Indices 4 and 5 hold the left and right texture x of the tail strip.
        texCoords[4] = new Vector2(this.mOuterTailUV.xMin, this.mInnerUV.yMin);
        texCoords[5] = new Vector2(this.mOuterTailUV.xMax, this.mOuterUV.yMin);

        if (!(texture == null))
        {
            // Tail edges are placed half of widthTail on either side of the widget's centre.
            // widthTail / 2 is integer division, so a width of 9 gives an offset of 4 on each
            // side.
            positions[4].x = (drawingDimensions.x + drawingDimensions.z) / 2f - this.widthTail / 2;
            positions[5].x = (drawingDimensions.x + drawingDimensions.z) / 2f + this.widthTail / 2;
            positions[4].y = positions[2].y;
            positions[5].y = positions[3].y;
        }
        else
        {
            // With no texture, the four grid texture coordinates are zeroed.
            for (int j = 0; j < 4; j++)
            {
                texCoords[j] = Vector2.zero;
            }
        }
        Color color = this.color;
        color.a = this.finalAlpha;
        // The colour uses the widget's final alpha and is premultiplied when the atlas expects
        // premultiplied alpha.
        Color32 vertexColor = (!this.atlas.premultipliedAlpha) ? color : NGUITools.ApplyPMA(color);
        // k walks the three columns and l only rows 1 and 2, so this loop builds the middle and
        // top rows of the nine-slice grid. The bottom row is built separately in the tail region.
        for (int k = 0; k < 3; k++)
        {
            int nextK = k + 1;
            for (int l = 1; l < 3; l++)
            {
                // The centre cell (k 1, l 1) is skipped when fillCenter is off, giving five quads
                // instead of six.
                if (this.fillCenter || k != 1 || l != 1)
                {
                    int nextL = l + 1;
                    // Vertices go right-bottom, right-top, left-top, left-bottom; uvs and every
                    // tail quad use the same order.
                    verts.Add(new Vector3(positions[nextK].x, positions[l].y, 0f));
                    verts.Add(new Vector3(positions[nextK].x, positions[nextL].y, 0f));
                    verts.Add(new Vector3(positions[k].x, positions[nextL].y, 0f));
                    verts.Add(new Vector3(positions[k].x, positions[l].y, 0f));
                    uvs.Add(new Vector2(texCoords[nextK].x, texCoords[l].y));
                    uvs.Add(new Vector2(texCoords[nextK].x, texCoords[nextL].y));
                    uvs.Add(new Vector2(texCoords[k].x, texCoords[nextL].y));
                    uvs.Add(new Vector2(texCoords[k].x, texCoords[l].y));
                    cols.Add(vertexColor);
                    cols.Add(vertexColor);
                    cols.Add(vertexColor);
                    cols.Add(vertexColor);
                }
            }
        }

        #region tail


        int left1 = 0;
        int right1 = left1 + 1;
        int bottom1 = 0;
        int top1 = 1;
        verts.Add(new Vector3(positions[right1].x, positions[bottom1].y, 0f));
        verts.Add(new Vector3(positions[right1].x, positions[top1].y, 0f));
        verts.Add(new Vector3(positions[left1].x, positions[top1].y, 0f));
        verts.Add(new Vector3(positions[left1].x, positions[bottom1].y, 0f));
        uvs.Add(new Vector2(texCoords[right1].x, texCoords[bottom1].y));
        uvs.Add(new Vector2(texCoords[right1].x, texCoords[top1].y));
        uvs.Add(new Vector2(texCoords[left1].x, texCoords[top1].y));
        uvs.Add(new Vector2(texCoords[left1].x, texCoords[bottom1].y));
        cols.Add(vertexColor);
        cols.Add(vertexColor);
        cols.Add(vertexColor);
        cols.Add(vertexColor);


        // The second quad spans from the inner left line to the tail's left edge, stretching the
        // bottom border strip to fill the gap.
        int left2 = 1;
        int right2 = 4;
        int bottom2 = 0;
        int top2 = 1;
        verts.Add(new Vector3(positions[right2].x, positions[bottom2].y, 0f));
        verts.Add(new Vector3(positions[right2].x, positions[top2].y, 0f));
        verts.Add(new Vector3(positions[left2].x, positions[top2].y, 0f));
        verts.Add(new Vector3(positions[left2].x, positions[bottom2].y, 0f));
        uvs.Add(new Vector2(texCoords[right2].x, texCoords[bottom2].y));
        uvs.Add(new Vector2(texCoords[right2].x, texCoords[top2].y));
        uvs.Add(new Vector2(texCoords[left2].x, texCoords[top2].y));
        uvs.Add(new Vector2(texCoords[left2].x, texCoords[bottom2].y));
        cols.Add(vertexColor);
        cols.Add(vertexColor);
        cols.Add(vertexColor);
        cols.Add(vertexColor);
        // The third quad mirrors the second, running from the tail's right edge to the inner right
        // line.
        int left3 = 5;
        int right3 = 2;
        int bottom3 = 0;
        int top3 = 1;
        verts.Add(new Vector3(positions[right3].x, positions[bottom3].y, 0f));
        verts.Add(new Vector3(positions[right3].x, positions[top3].y, 0f));
        verts.Add(new Vector3(positions[left3].x, positions[top3].y, 0f));
        verts.Add(new Vector3(positions[left3].x, positions[bottom3].y, 0f));
        uvs.Add(new Vector2(texCoords[right3].x, texCoords[bottom3].y));
        uvs.Add(new Vector2(texCoords[right3].x, texCoords[top3].y));
        uvs.Add(new Vector2(texCoords[left3].x, texCoords[top3].y));
        uvs.Add(new Vector2(texCoords[left3].x, texCoords[bottom3].y));
        cols.Add(vertexColor);
        cols.Add(vertexColor);
        cols.Add(vertexColor);
        cols.Add(vertexColor);

        // The fourth quad is the bottom-right corner.
        int left4 = 2;
        int right4 = 3;
        int bottom4 = 0;
        int top4 = 1;
        verts.Add(new Vector3(positions[right4].x, positions[bottom4].y, 0f));
        verts.Add(new Vector3(positions[right4].x, positions[top4].y, 0f));
        verts.Add(new Vector3(positions[left4].x, positions[top4].y, 0f));
        verts.Add(new Vector3(positions[left4].x, positions[bottom4].y, 0f));
        uvs.Add(new Vector2(texCoords[right4].x, texCoords[bottom4].y));
        uvs.Add(new Vector2(texCoords[right4].x, texCoords[top4].y));
        uvs.Add(new Vector2(texCoords[left4].x, texCoords[top4].y));
        uvs.Add(new Vector2(texCoords[left4].x, texCoords[bottom4].y));
        cols.Add(vertexColor);
        cols.Add(vertexColor);
        cols.Add(vertexColor);
        cols.Add(vertexColor);

        // The fifth quad is the tail itself: widthTail wide at the widget's centre and sampling
        // the strip from the sprite's horizontal middle. The tail keeps its width while the strips
        // beside it stretch.
        int left5 = 4;
        int right5 = 5;
        int bottom5 = 0;
        int top5 = 1;
        verts.Add(new Vector3(positions[right5].x, positions[bottom5].y, 0f));
        verts.Add(new Vector3(positions[right5].x, positions[top5].y, 0f));
        verts.Add(new Vector3(positions[left5].x, positions[top5].y, 0f));
        verts.Add(new Vector3(positions[left5].x, positions[bottom5].y, 0f));
        uvs.Add(new Vector2(texCoords[right5].x, texCoords[bottom5].y));
        uvs.Add(new Vector2(texCoords[right5].x, texCoords[top5].y));
        uvs.Add(new Vector2(texCoords[left5].x, texCoords[top5].y));
        uvs.Add(new Vector2(texCoords[left5].x, texCoords[bottom5].y));
        cols.Add(vertexColor);
        cols.Add(vertexColor);
        cols.Add(vertexColor);
        cols.Add(vertexColor);

        #endregion tail
    }

}
