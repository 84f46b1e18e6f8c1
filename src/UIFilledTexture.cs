/*
 * Draws a texture widget as one quad that can be cropped along one axis by a fill amount kept
 * between 0 and 1. Setting FillAmount flags the widget as changed so OnFill rebuilds its four
 * vertices, UVs and colours. The moving edge shifts in both position and UV by the same fraction,
 * so the image is cropped rather than squashed. AdjustRadial and Rotate edit a quad's corner
 * arrays in place.
 */
using UnityEngine;

public class UIFilledTexture : UITexture {

    public bool invert;

    [HideInInspector]
    [SerializeField]
    [Range(0.0f, 1f)]
    private float fillAmount = 1.0f;

    public UISprite.FillDirection fillDirection = UISprite.FillDirection.Vertical;

    protected Rect mOuterUV = new Rect();

    public float FillAmount {
        get {
            return fillAmount;
        }
        set {
            // mChanged is set only when the clamped value differs, so assigning the current value
            // causes no rebuild.
            float num = Mathf.Clamp01(value);

            if (this.fillAmount != num) {
                this.fillAmount = num;
                this.mChanged = true;
            }
        }
    }

    public override void OnFill(BetterList<UnityEngine.Vector3> verts, BetterList<UnityEngine.Vector2> uvs, BetterList<UnityEngine.Color32> cols) {
        // Below 0.001 no vertices are emitted, so nothing is drawn.
        if (fillAmount < 0.001f) {
            return;
        }
        float uMin;
        float vMin;
        float uMax;
        float vMax;
        Vector3[] positions;
        Vector2[] coords;
        int i;

        var color = this.color;
        color.a = base.finalAlpha;
        // Alpha comes from finalAlpha, and premultiplication is applied only when
        // premultipliedAlpha is set.
        UnityEngine.Color32 col = !premultipliedAlpha ? color : NGUITools.ApplyPMA(color);
        var dimension = this.drawingDimensions;
        var uvRect = this.uvRect;
        uMin = uvRect.xMin;
        vMin = uvRect.yMin;
        uMax = uvRect.xMax;
        vMax = uvRect.yMax;
        // Any other direction skips cropping and draws the full quad.
        if (fillDirection == UISprite.FillDirection.Horizontal || fillDirection == UISprite.FillDirection.Vertical) {
            if (fillDirection == UISprite.FillDirection.Horizontal) {
                // Example: x=0, z=100, UV 0..1, fill 0.25 gives z=25 and uMax=0.25; with invert,
                // x=75 and uMin=0.75, so the right edge stays fixed.
                float uFill = (uMax - uMin) * fillAmount;
                if (invert) {
                    dimension.x = dimension.z - (dimension.z - dimension.x) * fillAmount;
                    uMin = uMax - uFill;
                } else {
                    dimension.z = dimension.x + (dimension.z - dimension.x) * fillAmount;
                    uMax = uMin + uFill;
                }
            } else if (fillDirection == UISprite.FillDirection.Vertical) {
                float vFill = (vMax - vMin) * fillAmount;
                // Invert keeps the w edge fixed and moves the y edge toward it.
                if (invert) {
                    dimension.y = dimension.w - (dimension.w - dimension.y) * fillAmount;
                    vMin = vMax - vFill;
                } else {
                    dimension.w = dimension.y + (dimension.w - dimension.y) * fillAmount;
                    vMax = vMin + vFill;
                }
            }
        }
        positions = new Vector3[4];
        coords = new Vector2[4];
        // Position and UV corners share the order (x,y), (x,w), (z,w), (z,y), so each index pairs
        // a position with its UV.
        positions[0] = new Vector2(dimension.x, dimension.y);
        positions[1] = new Vector2(dimension.x, dimension.w);
        positions[2] = new Vector2(dimension.z, dimension.w);
        positions[3] = new Vector2(dimension.z, dimension.y);
        coords[0] = new Vector2(uMin, vMin);
        coords[1] = new Vector2(uMin, vMax);
        coords[2] = new Vector2(uMax, vMax);
        coords[3] = new Vector2(uMax, vMin);
        for (i = 0; i < 4; i++) {
            verts.Add(positions[i]);
            uvs.Add(coords[i]);
            cols.Add(col);
        }
    }

    /// <summary>
    /// Returns false when fill is under 0.001. Otherwise it trims corners in place for a
    /// quarter-circle cut and returns true.
    /// </summary>
    protected bool AdjustRadial(Vector2[] xy, Vector2[] uv, float fill, bool invert) {
        if (fill < 0.001f) {
            return false;
        }
        // A full fill without invert leaves the arrays untouched.
        if (!invert && fill > 0.999f) {
            return true;
        }
        float angle = Mathf.Clamp01(fill);
        if (!invert) {
            angle = 1f - angle;
        }
        // Angle is fill, or 1 minus fill when not inverted, times a quarter turn. Dividing by the
        // larger of sin and cos sets that one to 1, and the other becomes the lerp factor from
        // corner 2 toward corner 0. Example: fill 0.75, not inverted, gives an angle of π/8, sin
        // 0.414 and cos 1, so xy[3].x moves 41% of the way toward xy[0].x.
        angle *= 1.5707964f;
        float sin = Mathf.Sin(angle);
        float cos = Mathf.Cos(angle);
        if (sin > cos) {
            cos *= 1f / sin;
            sin = 1f;
            if (!invert) {
                xy[0].y = Mathf.Lerp(xy[2].y, xy[0].y, cos);
                xy[3].y = xy[0].y;
                uv[0].y = Mathf.Lerp(uv[2].y, uv[0].y, cos);
                uv[3].y = uv[0].y;
            }
        } else if (cos > sin) {
            sin *= 1f / cos;
            cos = 1f;
            if (invert) {
                xy[0].x = Mathf.Lerp(xy[2].x, xy[0].x, sin);
                xy[1].x = xy[0].x;
                uv[0].x = Mathf.Lerp(uv[2].x, uv[0].x, sin);
                uv[1].x = uv[0].x;
            }
        } else {
            sin = 1f;
            cos = 1f;
        }
        if (invert) {
            xy[1].y = Mathf.Lerp(xy[2].y, xy[0].y, cos);
            uv[1].y = Mathf.Lerp(uv[2].y, uv[0].y, cos);
        } else {
            xy[3].x = Mathf.Lerp(xy[2].x, xy[0].x, sin);
            uv[3].x = Mathf.Lerp(uv[2].x, uv[0].x, sin);
        }
        return true;
    }

    /// <summary>
    /// Each pass moves every corner one index forward, with index 3 wrapping to 0, and swaps its x
    /// and y. This runs count times.
    /// </summary>
    protected void Rotate(Vector2[] arr, int count) {
        for (int i = 0; i < count; i++) {
            Vector2 p = new Vector2(arr[3].x, arr[3].y);
            arr[3].x = arr[2].y;
            arr[3].y = arr[2].x;
            arr[2].x = arr[1].y;
            arr[2].y = arr[1].x;
            arr[1].x = arr[0].y;
            arr[1].y = arr[0].x;
            arr[0].x = p.y;
            arr[0].y = p.x;
        }
    }
}
