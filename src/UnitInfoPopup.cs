/*
 * Fills a unit info popup from a live unit, a card, or bare unit data. Each entry point first runs
 * ShowInfo, which loads the portrait, gives the texture widget a material when it has none, and
 * writes the name, type and description. The live-unit path then writes current stats, with colors
 * that mark reductions and positive defence. The card path tints the portrait by the deck's team
 * and fills base stats only for UnitWarden cards. Range and speed are drawn as rows of cloned
 * hexagon sprites, and OnEnable redraws whatever Show(BaseUnit) or ShowCard last stored.
 */
using UnityEngine;

public partial class UnitInfoPopup : MonoBehaviour {

	/// <summary>
	/// Set by Show(BaseUnit); OnEnable redraws it, and ShowUnitSpecAbilityDescription reads its
	/// abilities and ability key.
	/// </summary>
	private BaseUnit unit;
	/// <summary>
	/// Set by ShowCard and cleared by Show(BaseUnit); Show(Card) does not store it, so OnEnable
	/// does not redraw that path.
	/// </summary>
	private Card card;

    public UILabel labelName;
	public UILabel labelType;
	public UILabel labelHealth;
	public UILabel labelRange;
	public UILabel labelSpeed;
	public UILabel labelDamage;
	public UILabel labelDefPhysical;
	public UILabel labelDefMagical;
    public UILabel labelDescription;
	
	public GameObject upgradesConteiner;
    public UILabel labelNoUpgrades;
	public UISlider sliderHealth;
	public UISprite hexagonSprite;
	public UITexture imageTexture;
    public GameObject rangeHex;
    public GameObject speedHex;

    /// <summary>
    /// Color given to the speed hexes.
    /// </summary>
    public Color blue;
    public UISprite magDamage;
    public UISprite phyDamage;

    public int horisontalSpacing = 10;

    public int maxCellWidth = 58;

    public int upgradesContainerWidth = 600;
    /// <summary>
    /// Portrait loaded by ShowInfo, kept so OnDestroy can unload it through ResourcesHelper.
    /// </summary>
    Texture imageTextureMain;

    /// <summary>
    /// Zero gives an empty string; other values get an NGUI color tag, red for negatives and green
    /// with a plus sign for positives, so format "{0}" with 2 gives "[00ff00]+2".
    /// </summary>
    private string GetSignedNumberString(string format, float value)
    {
        if (value == 0.0f)
            return string.Empty;

        return (value < 0.0f ? "[ff0000]" : "[00ff00]+") + string.Format(format, value);
    }

    /// <summary>
    /// Re-renders whichever unit or card was shown last when the popup is re-enabled.
    /// </summary>
    private void OnEnable()
    {
        if (unit != null)
            Show(unit);
        if (card != null)
            ShowCard(card);
    }

    void OnDestroy()
    {
        // The field is cleared after unloading, so the texture is not unloaded twice.
        if (imageTextureMain)
        {
            ResourcesHelper.Unload(imageTextureMain);
            imageTextureMain = null;
            Debug.Log("Unloading unit param texture");
        }
    }

    private void ShowInfo(UnitInfo info)
    {
        imageTextureMain = ResourcesHelper.Load(info.imagePath) as Texture;
        imageTexture.mainTexture = imageTextureMain;

        // The new material is built from the widget's shader with the portrait as its texture;
        // every later "_Color" call in this class tints this material.
        if (imageTexture.material == null)
        {
            Material newMaterial = new Material(imageTexture.shader);
            newMaterial.mainTexture = imageTexture.mainTexture;
            imageTexture.material = newMaterial;
        }

        labelName.text = Localization.Localize(info.displayName);
        labelType.text = Localization.Localize(info.unitType);
        // Cleanup runs on the key before localizing: escaped "\\n" becomes a real newline, then
        // every newline becomes a space, and "!image!" is removed, so "a\\nb" becomes "a b".
        labelDescription.text = Localization.Localize(info.description.Replace("\\n", "\n").Replace('\n', ' ').Replace("!image!", ""));
    }

    /// <summary>
    /// When the two teams differ, the portrait takes the color of the team that owns the card's
    /// deck. When OwnTeam equals OpponentsTeam, an own card gets the other of TEAM_1 and TEAM_2,
    /// and an opponent card gets OwnTeam's color, so the two sides still look different.
    /// </summary>
    public void UpdateTextureMaterialColor(Card card)
    {
        if(GameController.Instance.OpponentsTeam != GameController.Instance.OwnTeam)
        {
            if(card.deck == GameController.Instance.OpponentsDeck)
                imageTexture.material.SetColor("_Color", TeamHelper.GetTeamColor(GameController.Instance.OpponentsTeam));
            else
                imageTexture.material.SetColor("_Color", TeamHelper.GetTeamColor(GameController.Instance.OwnTeam));
        }
        else
        {
            // OwnTeam TEAM_1 gives TEAM_2; any other value gives TEAM_1.
            Team team = (GameController.Instance.OwnTeam == Team.TEAM_1) ? Team.TEAM_2 : Team.TEAM_1;
            if (card.deck != GameController.Instance.OpponentsDeck)
                imageTexture.material.SetColor("_Color", TeamHelper.GetTeamColor(team));
            else
                imageTexture.material.SetColor("_Color", TeamHelper.GetTeamColor(GameController.Instance.OwnTeam));
        }
    }


    /// <summary>
    /// Unlike ShowCard, this does not store the card, hide the hexagon template or fill any stats.
    /// </summary>
    public void Show(Card card)
    {
        ShowInfo(card.info);
        UpdateTextureMaterialColor(card);
    }

    /// <summary>
    /// Only the portrait and texts change; stat labels keep their earlier values.
    /// </summary>
    public void Show(UnitInfo info)
    {
        ShowInfo(info);
    }

    public void Show(BaseUnit unit)
    {
        this.unit = unit;
        this.card = null;

		// The template stays hidden so that only its clones show; Show(GameObject, ...) activates
		// each clone.
		hexagonSprite.gameObject.SetActive (false);

        ShowInfo(unit.info);
        ShowUnit(unit);
    }

    /// <summary>
    /// With zero damage, the label shows "0" with the physical icon. With nonzero damage, the icon
    /// follows damageType and the number always comes from attack.
    /// </summary>
    private void ShowBaseStats(UnitInfo info)
    {
        if (info.attack != 0)
        {
            // Any type other than MAGIC is named physical in the text, but each icon turns on only
            // for its exact type.
            string damageType = (info.damageType == UnitInfo.MAGIC) ? Localization.Localize("ui.magic") : Localization.Localize("ui.physics");

            labelDamage.text = string.Format("{0} {1}", info.attack, damageType);

            magDamage.gameObject.SetActive((info.damageType == UnitInfo.MAGIC) ? true : false);
            phyDamage.gameObject.SetActive((info.damageType == UnitInfo.PHYSICAL) ? true : false);


        }
        else
        {
            labelDamage.text = string.Format("{0}", info.attack);
            magDamage.gameObject.SetActive(false);
            phyDamage.gameObject.SetActive(true);

        }



        // The defence labels turn defenceColor only when positive; zero keeps the label's earlier
        // color.
        Show(labelDefMagical, info.magicalDefence);
        Show(labelDefPhysical, info.armor);
        Show(rangeHex, info.attackRangeMin, info.range, labelRange, GameSettings.Instance.specSkyllColor);
        // Speed passes the same value as min and max, so every speed hex gets the given color.
        Show(speedHex, info.speed, info.speed, labelSpeed, blue);
        // Base data has no current health, so the bar shows full.
        Show(info.health, info.health);
    }

    /// <summary>
    /// Writes a live unit's current values. Reduced modifiers (isLessThanBase) use specSkyllColor,
    /// and positive defences use defenceColor.
    /// </summary>
    private void ShowUnit(BaseUnit unit)
    {
       
        // The tint follows the unit's own team, not a deck.
        imageTexture.material.SetColor("_Color", TeamHelper.GetTeamColor(unit.team));


        // Only the larger damage is shown, and a tie counts as magic: physical 5 and magical 5
        // shows "5" with the magic text and icon.
        int damage = (unit.PhysicalDamage > unit.MagicalDamage) ? unit.PhysicalDamage : unit.MagicalDamage;
        labelDamage.text = string.Format("{0}", damage) + string.Format(" {0}", (unit.PhysicalDamage > unit.MagicalDamage) ? Localization.Localize("ui.physics") : Localization.Localize("ui.magic"));

        // A reduction of either damage type colors the whole label, even when the shown type is
        // not the reduced one.
        if (unit.PhysicalDamageModifier.isLessThanBase || unit.MagicalDamageModifier.isLessThanBase)
            labelDamage.color = GameSettings.Instance.specSkyllColor;

        magDamage.gameObject.SetActive((unit.PhysicalDamage > unit.MagicalDamage) ? false : true);
        phyDamage.gameObject.SetActive((unit.PhysicalDamage > unit.MagicalDamage) ? true : false);

        // With no damage the text is empty but the physical icon stays, unlike ShowBaseStats,
        // which writes "0".
        if (unit.PhysicalDamage == 0 && unit.MagicalDamage == 0)
        {
            labelDamage.text = "";
            magDamage.gameObject.SetActive(false);
            phyDamage.gameObject.SetActive(true);
        }

        // Three checks run in order: positive and not reduced gives defenceColor, reduced gives
        // specSkyllColor, and zero and not reduced gives white. A negative value that is not
        // reduced keeps its earlier color.
        labelDefMagical.text = string.Format("{0}", unit.MagicalDefenceModifier.number);
        if (!unit.MagicalDefenceModifier.isLessThanBase && unit.MagicalDefenceModifier.number > 0)
            labelDefMagical.color = GameSettings.Instance.defenceColor;

        if (unit.MagicalDefenceModifier.isLessThanBase)
            labelDefMagical.color = GameSettings.Instance.specSkyllColor;

        if (!unit.MagicalDefenceModifier.isLessThanBase && unit.MagicalDefenceModifier.number == 0)
            labelDefMagical.color = Color.white;

        // Same color rules as magical defence.
        labelDefPhysical.text = string.Format("{0}", unit.PhysicalDefenceModifier.number);
        if (!unit.PhysicalDefenceModifier.isLessThanBase && unit.PhysicalDefenceModifier.number > 0)
            labelDefPhysical.color = GameSettings.Instance.defenceColor;

        if (unit.PhysicalDefenceModifier.isLessThanBase)
            labelDefPhysical.color = GameSettings.Instance.specSkyllColor;

        if (!unit.PhysicalDefenceModifier.isLessThanBase && unit.PhysicalDefenceModifier.number == 0)
            labelDefPhysical.color = Color.white;


        Show(rangeHex, unit.AttackRangeMin, unit.AttackRange, labelRange, GameSettings.Instance.specSkyllColor);
        Show(speedHex, unit.Speed, unit.Speed, labelSpeed, blue);
        Show(unit.CurrentHealth, unit.MaxHealth);

        // Must run after ShowInfo has written the description, since it appends to it.
        ShowUnitSpecAbilityDescription();



    }

    public void ShowCard(Card card)
    {
        this.card = card;
        // Unlike Show(BaseUnit), this checks the template for null before hiding it.
        if (hexagonSprite)
		    hexagonSprite.gameObject.SetActive (false);
        ShowInfo(card.info);
        UpdateTextureMaterialColor(card);
        // Other card classes show only texts and the team tint, so stat labels keep their earlier
        // values.
        if(card.info.unitClass == "UnitWarden")
            ShowBaseStats(card.info);
    }

    private void Show(int current, int max)
    {
        labelHealth.text = string.Format("{0}/{1}", current, max);

        // Example: 30 of 40 gives 0.75, which falls in the mediumHealthColor band. At or below 0.5
        // the bar uses specSkyllColor, and a fraction above 1 leaves the color unchanged.
        float fraction = (float)current / (float) max;
        sliderHealth.value = fraction;
        if(fraction <= 0.5)
            sliderHealth.foregroundWidget.color = GameSettings.Instance.specSkyllColor;
        else if(fraction <= 0.75)
            sliderHealth.foregroundWidget.color = GameSettings.Instance.mediumHealthColor;
        else if(fraction <= 1)
            sliderHealth.foregroundWidget.color = GameSettings.Instance.defenceColor;
    }

    private void Show(UILabel label, int val)
    {
        // Only a positive value sets a color; zero or negative keeps the label's previous color.
        label.text = string.Format("{0}", (int)val);

        if (val > 0)
        {
            label.color = GameSettings.Instance.defenceColor;
        }
    }

    /// <summary>
    /// Draws at most 4 hexes, one per unit of zerro, laid out left to right with 3 px gaps, and
    /// puts the label just after the last hex. Hexes come before min-1 when min and max differ:
    /// with val 3 and zerro 4, hexes 0 and 1 use the reduced-range color and hexes 2 and 3 use the
    /// given color. Each call replaces the hexes added by earlier calls.
    /// </summary>
    public void Show(GameObject obj, int val, int zerro, UILabel label, Color color)
    {
        GameObject hex;
        float xPos = 0f;
        int count;
        // Both counts are capped at 4, so range 6 draws four hexes while the label still reads 6.
        int valCount = (val < 4) ? val : 4;
        int zerroCount = (zerro < 4) ? zerro : 4;

        xPos = 0;
        float yPos = 0;
        float zPos = 0;

        float spacing = 3;
        // Clones are found by the "(Clone)" suffix that Instantiate adds; Destroy takes effect
        // after the current frame.
        foreach (Transform child in obj.transform)
            if (child.name == hexagonSprite.gameObject.name + "(Clone)")
                Destroy(child.gameObject);
        for (count = 0; count < zerroCount; count++)
        {
            hex = (GameObject)Instantiate(hexagonSprite.gameObject);
            hex.transform.parent = obj.transform;
            hex.GetComponent<UISprite>().MakePixelPerfect();
            hex.transform.localPosition = new Vector3(xPos, yPos,zPos);
            // Each hex moves the next one right by its pixel-perfect width plus the 3 px gap, and
            // the final xPos is where the label goes.
            xPos += hex.GetComponent<UISprite>().localSize.x + spacing;
            hex.SetActive(true);

            if (count + 1 < valCount && zerroCount != valCount)
            {
                hex.GetComponent<UISprite>().color = GameSettings.Instance.reducedRangeColor;
            }
            else
            {
                hex.GetComponent<UISprite>().color = color;
            }
        }

        label.transform.localPosition = new Vector3(xPos, label.transform.localPosition.y, zPos);
        // The label shows the max value, not val.
        label.text = string.Format("{0}", zerro);
    }

    /// <summary>
    /// Adds the localized text of the shown unit's special ability after its description, when the
    /// unit has a special ability.
    /// </summary>
    private void ShowUnitSpecAbilityDescription()
    {
        if (unit == null || string.IsNullOrEmpty(unit.info.AbilityKey))
            return;

        // An ability key alone is not enough; the unit must also have an ability of type Special.
        if (unit.abilities.Exists(ability => ability.type == AbilityType.Special))
            labelDescription.text += " " + Localization.Localize(unit.info.AbilityKey);
    }
}
