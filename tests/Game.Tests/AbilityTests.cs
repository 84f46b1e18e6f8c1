/*
 * Checks units' abilities and ExpressionEval on boards from BoardTest. Abilities are parsed from
 * single-quoted JSON and resolved by running frames until their callback fires, and the closing
 * theories hold the evaluator to its grammar, its symbols and its failures at compile and at run
 * time.
 */
using System.Collections.Generic;
using ExpressionEvaluation;
using UnityEngine;
using Xunit;

public class AbilityTests : BoardTest
{
	/// <summary>
	/// A fragment pasted into a unit's JSON right after its HP, hence the leading comma, so the
	/// unit starts below full health.
	/// </summary>
	static string Health(int health) { return ",\"savedCurrentHealth\":" + health; }

	static Ability AbilityFrom(string json)
	{
		// Every apostrophe turns into a double quote, so no value in this JSON can hold one.
		return json.Replace('\'', '"').hashtableFromJson().toObject<Ability>();
	}

	// The frames an ability's effects take to play out, with the callback its resolution ends on.
	static void Resolve(Ability ability, Tile from, Tile to)
	{
		bool done = false;
		ability.Resolve(from, to, () => done = true);
		for (int i = 0; i < 300 && !done; i++)
			PlayerLoop.RunFrame();
		Assert.True(done);
	}

	[Fact]
	public void AnAbilityFromTheUnitsDataHoldsItsCheckOnTheTileOfAWoundedUnitAndNotOnAnUnhurtOnes()
	{
		// The unit below names ability 501 by UID only; the check compares a symbol looked up from
		// StringTable with 100.
		AbilityCacheManager.Instance.CacheAbility(AbilityFrom("{'KEY_ABILITY_UID':501,'KEY_ABILITY_NAME':'mend','KEY_ABILITY_TYPE':2,'KEY_ABILITY_RANGEMAX':3,"
			+ "'KEY_ABILITY_CHECK':'" + StringTable.Get(1168679021) + " < 100','KEY_ABILITY_EFFECTS':[{'type':2,'value':{'baseValue':50}}]}"));
		Board(Unit(1, 1, Team.TEAM_1, 30, ",\"abilities\":[{\"KEY_ABILITY_UID\":501}]") + "," + Unit(2, 1, Team.TEAM_1, 20, Health(8)) + "," + Unit(1, 3, Team.TEAM_1, 20));
		var ability = UnitAt(1, 1).GetAbilityByUID(501);

		Assert.NotSame(AbilityCacheManager.Instance.GetAbility(501), ability);
		Assert.True(ability.IsAbilityValidForDest(At(2, 1)));
		Assert.False(ability.IsAbilityValidForDest(At(1, 3)));
	}

	[Fact]
	public void AHealingEffectHealsTheWoundedInItsAreaAndLeavesTheOneOutsideIt()
	{
		// (4,3) neighbours the target (3,3) and (5,5) lies beyond the one-hex area; each starts at
		// 4 of 20.
		Board(Unit(1, 1, Team.TEAM_1, 30) + "," + Unit(3, 3, Team.TEAM_1, 20, Health(4)) + "," + Unit(4, 3, Team.TEAM_1, 20, Health(4)) + "," + Unit(5, 5, Team.TEAM_1, 20, Health(4)));
		var healer = UnitAt(1, 1);
		healer.AddAbilityForUnit(AbilityFrom("{'KEY_ABILITY_UID':502,'KEY_ABILITY_NAME':'rain','KEY_ABILITY_TYPE':2,'KEY_ABILITY_RANGEMAX':4,"
			+ "'KEY_ABILITY_EFFECTS':[{'type':2,'value':{'baseValue':50},'targetArea':2,'targetAreaRange':1}]}"));

		Resolve(healer.GetAbilityByIdentifier("rain"), healer.GetTile(), At(3, 3));

		// Fits a heal of baseValue percent of maximum health: 50% of 20 is 10, so 4 rises to 14.
		Assert.Equal(14, UnitAt(3, 3).CurrentHealth);
		Assert.Equal(14, UnitAt(4, 3).CurrentHealth);
		Assert.Equal(4, UnitAt(5, 5).CurrentHealth);
	}

	[Fact]
	public void AnAbilityOfTwoUsesIsGoneAfterItsSecondResolutionOnly()
	{
		// Duration type 2 with value 2 gives two uses; each heals 10% of 20, so 4 goes to 6 and
		// then to 8.
		Board(Unit(1, 1, Team.TEAM_1, 30) + "," + Unit(2, 1, Team.TEAM_1, 20, Health(4)));
		var healer = UnitAt(1, 1);
		healer.AddAbilityForUnit(AbilityFrom("{'KEY_ABILITY_UID':506,'KEY_ABILITY_NAME':'salve','KEY_ABILITY_TYPE':2,'KEY_ABILITY_RANGEMAX':2,"
			+ "'KEY_ABILITY_DURATIONTYPE':2,'KEY_ABILITY_DURATION':2,'KEY_ABILITY_EFFECTS':[{'type':2,'value':{'baseValue':10}}]}"));
		var salve = healer.GetAbilityByIdentifier("salve");

		Resolve(salve, healer.GetTile(), At(2, 1));
		Assert.Same(salve, healer.GetAbilityByIdentifier("salve"));
		Assert.Equal(6, UnitAt(2, 1).CurrentHealth);

		Resolve(salve, healer.GetTile(), At(2, 1));
		Assert.Null(healer.GetAbilityByIdentifier("salve"));
		Assert.Equal(8, UnitAt(2, 1).CurrentHealth);
	}

	[Fact]
	public void AnEffectWhoseFilterIsAnAECachePredicateStrikesTheEnemiesInItsAreaAndSparesTheAlly()
	{
		// The enemy target (3,3) and the ally (4,3) are both inside the one-hex area, so only the
		// effect's executeString filter spares the ally.
		Board(Unit(1, 1, Team.TEAM_1, 30) + "," + Unit(3, 3, Team.TEAM_2, 20) + "," + Unit(4, 3, Team.TEAM_1, 20));
		var striker = UnitAt(1, 1);
		striker.AddAbilityForUnit(AbilityFrom("{'KEY_ABILITY_UID':503,'KEY_ABILITY_NAME':'quake','KEY_ABILITY_TYPE':1,'KEY_ABILITY_RANGEMAX':4,"
			+ "'KEY_ABILITY_EFFECTS':[{'type':0,'value':{'baseValue':5},'targetArea':2,'targetAreaRange':1,'executeString':'cb4c20ac177df1ecbaa6b8e8b7cd5f3d3'}]}"));

		Resolve(striker.GetAbilityByIdentifier("quake"), striker.GetTile(), At(3, 3));

		Assert.True(UnitAt(3, 3).CurrentHealth < 20);
		Assert.Equal(20, UnitAt(4, 3).CurrentHealth);
	}

	[Fact]
	public void AUnitEventInTheUnitsDataRunsItsActionWhenTheUnitIsSelectedAndItsConditionHolds()
	{
		// Handler keys come from StringTable: on unitSelectChanged, if a looked-up symbol is below
		// 50, a UnitSelection action turns selection off with the identifier 'scout'.
		string handler = ",'eventHandlers':[{'" + StringTable.Get(1168675314) + "':'unitSelectChanged','" + StringTable.Get(1168675298) + "':'" + StringTable.Get(1168679021) + " < 50','"
			+ StringTable.Get(1168675090) + "':[{'" + StringTable.Get(1168650227) + "':'UnitSelection','AllowSelection':false,'unitIdentifiers':['scout']}]}]";
		// Unit pastes extra text verbatim, so the quotes are swapped here; only (3,3) starts
		// wounded.
		Board(Unit(1, 1, Team.TEAM_1, 20, handler.Replace('\'', '"')) + "," + Unit(3, 3, Team.TEAM_1, 20, Health(8) + handler.Replace('\'', '"')));
		var game = GameController.Instance;

		UnitAt(1, 1).IsSelected = true;
		Assert.True(game.AllowUnitSelection);

		UnitAt(3, 3).IsSelected = true;
		Assert.False(game.AllowUnitSelection);
		Assert.Equal(new[] { "scout" }, game.unitSelectionIdentifiers);
	}

	[Fact]
	public void UndoingTheActionThatGaveAUnitAnAbilityTakesTheAbilityAway()
	{
		Board(Unit(1, 1, Team.TEAM_1, 30) + "," + Unit(2, 1, Team.TEAM_1, 20));
		var priest = UnitAt(1, 1);
		var knight = UnitAt(2, 1);
		priest.AddAbilityForUnit(AbilityFrom("{'KEY_ABILITY_UID':504,'KEY_ABILITY_NAME':'bless','KEY_ABILITY_TYPE':2,'KEY_ABILITY_RANGEMAX':2,"
			+ "'KEY_ABILITY_EFFECTS':[{'type':41,'ability':{'KEY_ABILITY_UID':505,'KEY_ABILITY_NAME':'shield','KEY_ABILITY_TYPE':3}}]}"));
		var game = GameController.Instance;

		// AddAction registers the action with the game before Execute runs it; ten frames let the
		// grant play out.
		game.AddAction(new ApplyUnitAbilitiesAction(priest.GetTile(), knight.GetTile())).Execute();
		for (int i = 0; i < 10; i++)
			PlayerLoop.RunFrame();
		Assert.NotNull(knight.GetAbilityByIdentifier("shield"));

		// Undo takes back the grant only: the knight loses 'shield', the priest keeps 'bless'.
		game.CurrentTurn.UndoLastAction();

		Assert.Null(knight.GetAbilityByIdentifier("shield"));
		Assert.NotNull(priest.GetAbilityByIdentifier("bless"));
	}

	/// <summary>
	/// Each line must be true: / truncates between integers, a single = also compares, and binds
	/// tighter than or, &amp;&amp; and || stop before 1 / 0 would throw, strings join with numbers,
	/// &lt;&gt; means unequal, and an unknown symbol equals null and counts as false.
	/// </summary>
	[Theory]
	[InlineData("1 + 2 * 3 == 7")]
	[InlineData("(1 + 2) * 3 == 9")]
	[InlineData("7 / 2 == 3 and 7.0 / 2 == 3.5 and 7 % 4 = 3")]
	[InlineData("-2 * -3 == 6")]
	[InlineData("not 1 > 2 && !false")]
	[InlineData("true or false and false")]
	[InlineData("false && 1 / 0 == 0 || true || 1 / 0 == 0")]
	[InlineData("2 == 2.0 and 'ab' == \"ab\" and 'a' + 1 == 'a1' and 'b' > 'a' and 1 <> 2")]
	[InlineData("true == 1 and null == missing and not missing")]
	public void TheEvaluatorHoldsToItsGrammar(string text)
	{
		Assert.True(new ExpressionEval(text).EvaluateBool());
	}

	[Fact]
	public void SymbolsAreSetBeforeEvaluationAndHiddenNamesAreSymbolsToo()
	{
		string hp = StringTable.Get(1168679021);
		var eval = new ExpressionEval(hp + " < 50 and unit.tag == 'scout'");
		eval.SetSymbol(hp, 40);
		// Only unset symbols are filled: the one set to 40 stays 40, not 90, so 40 < 50 holds.
		eval.FillMissingSymbols(new Dictionary<string, object> { { hp, 90 }, { "unit.tag", "scout" } });
		Assert.True(eval.EvaluateBool());

		eval.SetSymbol(hp, 60);
		Assert.False(eval.EvaluateBool());

		// A new Expression keeps the symbols, so 60 doubles to 120.
		eval.Expression = hp + " * 2";
		Assert.Equal(120, eval.Evaluate());
	}

	[Theory]
	[InlineData("1 +")]
	[InlineData("(1 < 2")]
	[InlineData("1 < 2 < 3")]
	[InlineData("a == == b")]
	[InlineData("'open")]
	[InlineData("1 # 2")]
	[InlineData("1.2.3 > 0")]
	[InlineData("and true")]
	public void MalformedTextIsRefusedWhenCompiled(string text)
	{
		Assert.Throws<ExpressionException>(() => new ExpressionEval(text).GenerateBlocks());
	}

	[Theory]
	[InlineData("1 / 0 == 0")]
	[InlineData("5 % 0 == 0")]
	[InlineData("'a' < 1")]
	[InlineData("-'a' == 0")]
	[InlineData("missing * 2 == 0")]
	public void OperationsTheValuesDoNotAllowFailWhenEvaluated(string text)
	{
		// Compiling succeeds; only evaluating throws, on a zero divisor, a string against a
		// number, a negated string, or arithmetic on an unknown symbol.
		var eval = new ExpressionEval(text);
		eval.GenerateBlocks();
		Assert.Throws<ExpressionException>(() => eval.EvaluateBool());
	}
}
