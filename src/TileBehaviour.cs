/*
 * Shows a tile's highlight by swapping the hex sprite's atlas, sprite name and colour among four
 * inspector-set groups (default, move, select, attack), and can show a reticle child for attack or
 * special abilities. Awake sets the render queue of all four atlas materials; Start then resets to
 * the default group and spawns the reticle hidden. State is read back only through the atlas.
 */
using UnityEngine;

public class TileBehaviour : MonoBehaviour
{
    public Tile tile;
    public UIHexSprite sprite;

    public UIAtlas defaultAtlas;
    public string defaultSprite;
    public Color defaultColor;
    public UIAtlas moveAtlas;
    public string moveSprite;
    public Color moveColor;
    public UIAtlas selectAtlas;
    public string selectSprite;
    public Color selectColor;
    public UIAtlas attackAtlas;
    public string attackSprite;
    public Color attackColor;

    public GameObject reticlePrefab;
    public HUDReticle reticle;

    public Vector3 Size
    {
        get { return sprite.GetSize(); }
    }

    void Awake()
    {
        // Awake dereferences all four atlases, so each must be assigned or it throws.
        defaultAtlas.spriteMaterial.renderQueue = 2997;
        moveAtlas.spriteMaterial.renderQueue = 2997;
        selectAtlas.spriteMaterial.renderQueue = 2997;
        attackAtlas.spriteMaterial.renderQueue = 2997;
    }

    void Start()
    {
        ResetState();

        if (reticlePrefab != null)
        {
            // Parenting the reticle to the tile makes it follow the tile; without a prefab, the
            // Show methods do nothing.
            var ret = NGUITools.AddChild(this.gameObject, reticlePrefab);
            reticle = ret.GetComponent<HUDReticle>();
            reticle.Hide();
        }
    }

    public void SetMoveSprite()
    {
        sprite.atlas = this.moveAtlas;
        sprite.spriteName = moveSprite;
        sprite.color = moveColor;
    }

    public void ShowAttackReticle()
    {
        if (reticle != null)
        {
            reticle.Show(AbilityType.Attack);
        }
    }

    public void ShowSpecialReticle()
    {
        if (reticle != null)
        {
            reticle.Show(AbilityType.Special);
        }
    }

    /// <summary>
    /// Applies the same group as SetMoveSprite, so IsMoveSprite cannot tell the two apart.
    /// </summary>
    public void SetMoveRangeSprite()
    {
        sprite.atlas = this.moveAtlas;
        sprite.spriteName = moveSprite;
        sprite.color = moveColor;
    }

    /// <summary>
    /// Unlike SetDefaultSprite, this also hides the reticle.
    /// </summary>
    public void ResetState()
    {
        sprite.atlas = this.defaultAtlas;
        sprite.spriteName = defaultSprite;
        sprite.color = defaultColor;

        if (reticle != null)
        {
            reticle.Hide();
        }
    }

    public void SetDefaultSprite()
    {
        sprite.atlas = this.defaultAtlas;
        sprite.spriteName = defaultSprite;
        sprite.color = defaultColor;
    }

    public void SetSelectSprite()
    {
        sprite.atlas = this.selectAtlas;
        sprite.spriteName = this.selectSprite;
        sprite.color = this.selectColor;
    }


    public void SetAttackSprite()
    {
        sprite.atlas = this.attackAtlas;
        sprite.spriteName = this.attackSprite;
        sprite.color = this.attackColor;
    }

    /// <summary>
    /// If another group shares moveAtlas, that group also reads as move.
    /// </summary>
    public bool IsMoveSprite()
    {
        return sprite.atlas == this.moveAtlas;
    }
}
