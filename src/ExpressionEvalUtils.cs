/*
 * Supplies named facts about units, tiles and the current match to an ExpressionEval, and also
 * holds ExcludeAbility, a flag-and-note setting read from and written to a Hashtable. Symbol keys
 * come from StringResolver, and many keys that AddUnitFacts, AddTileFacts and AddRelationFacts set
 * also appear in DefaultValues with a starting value. ApplyDefaults hands DefaultValues to the
 * evaluation and, in Challenge or Tutorial mode, lets the game data append more. AddTileFacts sets
 * tile and team facts, then runs AddUnitFacts for each unit on the tile against the given target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ExcludeAbility : JsonInterface
{
    public bool IsEnabled;
    public string Note = string.Empty;

    public ExcludeAbility() { }

    /// <summary>
    /// Shared instance that ToJsonObject compares against; changing its fields would change which
    /// values get written.
    /// </summary>
    public static readonly ExcludeAbility DEFAULT = new ExcludeAbility();

    /// <summary>
    /// Copies both fields into a fresh instance; Note is an immutable string, so sharing the
    /// reference is enough.
    /// </summary>
    public ExcludeAbility Clone()
    {
        ExcludeAbility clone = new ExcludeAbility();

        clone.IsEnabled = IsEnabled;
        clone.Note = Note;

        return clone;
    }

    /// <summary>
    /// A key absent from the table leaves the field as it is, so reading into a new instance keeps
    /// false and an empty note. A present key whose value is not a boxed bool or a string makes the
    /// cast throw InvalidCastException.
    /// </summary>
    public override void FromJson(Hashtable input)
    {
        if (input.Contains(StringResolver.Resolve(1168675225)))
        {
            IsEnabled = (bool)input[StringResolver.Resolve(1168675225)];
        }
        if (input.Contains(StringResolver.Resolve(1168675292)))
        {
            Note = (string)input[StringResolver.Resolve(1168675292)];
        }
    }

    /// <summary>
    /// Writes only fields that differ from DEFAULT, so a default instance adds nothing to the
    /// table. For example, IsEnabled true with an empty Note writes just the flag. Read back by
    /// FromJson into a new instance, the omitted keys come back as the defaults.
    /// </summary>
    public override void ToJsonObject(Hashtable input)
    {
        if (IsEnabled != DEFAULT.IsEnabled)
        {
            input[StringResolver.Resolve(1168675225)] = IsEnabled;
        }
        if (Note != DEFAULT.Note)
        {
            input[StringResolver.Resolve(1168675292)] = Note;
        }
    }
}

public static partial class ExpressionEvalUtils
{
    /// <summary>
    /// The expression that always holds; a blank condition is given this.
    /// </summary>
    public const string SYMBOL_TRUE = "true";

    /// <summary>
    /// Symbol names with their starting values: mostly false, with some ints (0, -1, 1) and empty
    /// strings. Filled once by the static constructor; the field is readonly, but the dictionary
    /// itself can still be changed through it.
    /// </summary>
    public readonly static Dictionary<string, object> DefaultValues;

    static ExpressionEvalUtils()
    {
        // Dictionary.Add throws on a duplicate key, so every resolved string below must be
        // distinct. Otherwise the static constructor fails and any use of the class raises
        // TypeInitializationException.
        Dictionary<string, object> dict = new Dictionary<string, object>();

        dict.Add(StringResolver.Resolve(1168687053), false);
        dict.Add(StringResolver.Resolve(1168687066), false);
        dict.Add(StringResolver.Resolve(1168687014), false);
        dict.Add(StringResolver.Resolve(1168687028), false);
        dict.Add(StringResolver.Resolve(1168686976), false);
        dict.Add(StringResolver.Resolve(1168686995), false);
        dict.Add(StringResolver.Resolve(1168687004), false);
        dict.Add(StringResolver.Resolve(1168679021), 0);
        dict.Add(StringResolver.Resolve(1168679030), false);
        dict.Add(StringResolver.Resolve(1168678982), false);
        dict.Add(StringResolver.Resolve(1168679002), false);
        dict.Add(StringResolver.Resolve(1168686897), false);
        dict.Add(StringResolver.Resolve(1168686854), false);
        dict.Add(StringResolver.Resolve(1168686874), false);
        dict.Add(StringResolver.Resolve(1168678955), false);
        dict.Add(StringResolver.Resolve(1168678970), false);
        dict.Add(StringResolver.Resolve(1168678924), false);
        dict.Add(StringResolver.Resolve(1168678939), false);
        dict.Add(StringResolver.Resolve(1168679144), false);
        dict.Add(StringResolver.Resolve(1168679156), false);
        dict.Add(StringResolver.Resolve(1168679104), false);
        dict.Add(StringResolver.Resolve(1168679124), false);
        dict.Add(StringResolver.Resolve(1168679075), false);
        dict.Add(StringResolver.Resolve(1168679094), false);
        dict.Add(StringResolver.Resolve(1168679048), -1);
        dict.Add(StringResolver.Resolve(1168679060), -1);
        dict.Add(StringResolver.Resolve(1168679264), 1);
        dict.Add(StringResolver.Resolve(1168679279), 1);
        dict.Add(StringResolver.Resolve(1168679290), false);
        dict.Add(StringResolver.Resolve(1168679247), false);
        dict.Add(StringResolver.Resolve(1168679258), false);
        dict.Add(StringResolver.Resolve(1168679213), string.Empty);
        dict.Add(StringResolver.Resolve(1168679228), string.Empty);
        dict.Add(StringResolver.Resolve(1168679189), false);
        dict.Add(StringResolver.Resolve(1168679394), false);
        dict.Add(StringResolver.Resolve(1168679413), -1);
        dict.Add(StringResolver.Resolve(1168687082), false);
        dict.Add(StringResolver.Resolve(1168687101), false);
        dict.Add(StringResolver.Resolve(1168679362), false);

        DefaultValues = dict;
    }

    public static void ApplyDefaults(this ExpressionEvaluation.ExpressionEval evaluation)
    {
        // Defaults are handed over first, so the mode-specific step below runs on an evaluation
        // that already has them.
        evaluation.FillMissingSymbols(DefaultValues);

        if(GameController.gameMode == GameMode.Challenge || GameController.gameMode == GameMode.Tutorial)
            GameController.Instance.gameData2.AppendAdditionalData(evaluation);
    }

    /// <summary>
    /// Target may be null: the target's alive flag and identifier are then not written, and target
    /// == unit gives false for a non-null unit.
    /// </summary>
    public static void AddUnitFacts(this ExpressionEvaluation.ExpressionEval evaluation, BaseUnit unit, BaseUnit target)
    {
        evaluation.SetSymbol(StringResolver.Resolve(1168687053), unit.IsTargetedBy(target));
        evaluation.SetSymbol(StringResolver.Resolve(1168687066), unit.IsTargeting(target));
        evaluation.SetSymbol(StringResolver.Resolve(1168687014), unit.IsNeutral);
        evaluation.SetSymbol(StringResolver.Resolve(1168687028), unit.IsAlive);

        if(target != null){
            evaluation.SetSymbol(StringResolver.Resolve(1168686976), target.IsAlive);
        }
        
        evaluation.SetSymbol(StringResolver.Resolve(1168686995), unit.IsDead);
        evaluation.SetSymbol(StringResolver.Resolve(1168687004), unit.IsImmortal);
        evaluation.SetSymbol(StringResolver.Resolve(1168679021), unit.CurrentHealthPercents);
        evaluation.SetSymbol(StringResolver.Resolve(1168679030), unit is Character);
        evaluation.SetSymbol(StringResolver.Resolve(1168678982), unit is BaseCharacter);
        evaluation.SetSymbol(StringResolver.Resolve(1168678955), unit is Teleporter);
        evaluation.SetSymbol(StringResolver.Resolve(1168679002), unit is EntrancePoint);
        evaluation.SetSymbol(StringResolver.Resolve(1168678970), unit is VictoryUnit);
        evaluation.SetSymbol(StringResolver.Resolve(1168678924), unit is Portal);
        evaluation.SetSymbol(StringResolver.Resolve(1168679156), target == unit);
        evaluation.SetSymbol(StringResolver.Resolve(1168679104), unit.isKnockbackable);
        evaluation.SetSymbol(StringResolver.Resolve(1168679362), unit.canBeUpgraded);
        // Each object in the chain is null-checked, so a missing target or tile gives false rather
        // than an exception. Otherwise the fact holds when the absolute tile distance is a
        // multiple of 60. For example, 0 (the same tile) or 120 give true, and 90 gives false.
        if(target != null && unit != null && unit.GetTile() != null && target.GetTile() != null && Mathf.Abs(unit.GetTile().GetDistance(target.GetTile())) % 60 == 0){
            evaluation.SetSymbol(StringResolver.Resolve(1168679394), true);
        } else {
            evaluation.SetSymbol(StringResolver.Resolve(1168679394), false);
        }

        evaluation.SetSymbol(StringResolver.Resolve(1168679258), unit.IsSelected);
        evaluation.SetSymbol(StringResolver.Resolve(1168679213), unit.identifier);
        if(target != null){
            evaluation.SetSymbol(StringResolver.Resolve(1168679228), target.identifier);
        }
    }

    public static void AddTileFacts(this ExpressionEvaluation.ExpressionEval evaluation, Tile tile, BaseUnit target, int aggrCount)
    {
        // The context carries target and evaluation, so the tile's units can be passed to
        // InspectUnit as a one-argument method group in ForEach.
        EvalContext context = new EvalContext();
        context.Unit = target;
        context.Evaluation = evaluation;

        // Negated: the symbol is true when the tile is not dirty.
        context.Evaluation.SetSymbol(StringResolver.Resolve(1168678939), !tile.IsDirty);
        context.Evaluation.SetSymbol(StringResolver.Resolve(1168679382), tile.IsBottomLeft);
        // True only when no unit on the tile passes BaseUnit.FilterByObstacles.
        context.Evaluation.SetSymbol(StringResolver.Resolve(1168679144), tile.GetUnits(BaseUnit.FilterByObstacles).Count == 0);
        context.Evaluation.SetSymbol(StringResolver.Resolve(1168679336), aggrCount);
        // X and Y go under keys whose default is -1, and width and height under keys whose default
        // is 1.
        context.Evaluation.SetSymbol(StringResolver.Resolve(1168679048), tile.X);
        context.Evaluation.SetSymbol(StringResolver.Resolve(1168679060), tile.Y);
        context.Evaluation.SetSymbol(StringResolver.Resolve(1168679264), tile.GetArea().Width);
        context.Evaluation.SetSymbol(StringResolver.Resolve(1168679279), tile.GetArea().Height);
        context.Evaluation.SetSymbol(StringResolver.Resolve(1168679290), tile.GetArea().Has(tile.Y));
        context.Evaluation.SetSymbol(StringResolver.Resolve(1168679247), GameController.Instance.CurrentTeam == Team.TEAM_1);
        // With a target, the symbol tells whether its team equals GameController's current team.
        // Without one, the entrance team of the current network game is set under another key
        // instead. With neither, no team symbol is written here.
        if (context.Unit != null)
        {
            context.Evaluation.SetSymbol(StringResolver.Resolve(1168679189), context.Unit.team == GameController.Instance.CurrentTeam);
        }
        else if (NetworkController.Instance.currentGame != null)
        {
            context.Evaluation.SetSymbol(StringResolver.Resolve(1168679413), NetworkController.Instance.currentGame.entranceTeam);  
        }
        // Runs after the tile facts. Each occupant takes the unit role and the target the other
        // role, so facts such as target == unit compare the occupant with the target.
        tile.GetUnits().ForEach(context.InspectUnit);
    }

    /// <summary>
    /// Sets three facts about the pair; unit is dereferenced, so it must not be null.
    /// </summary>
    public static void AddRelationFacts(this ExpressionEvaluation.ExpressionEval evaluation, BaseUnit unit, BaseUnit target)
    {
        evaluation.SetSymbol(StringResolver.Resolve(1168679124), unit == target);
        evaluation.SetSymbol(StringResolver.Resolve(1168679075), unit.IsTargetedBy(target));
        evaluation.SetSymbol(StringResolver.Resolve(1168679094), unit.IsTargeting(target));
    }

    private sealed partial class EvalContext
    {
        /// <summary>
        /// Target fixed for the whole tile scan; it is the same for every inspected unit.
        /// </summary>
        internal BaseUnit Unit;
        internal ExpressionEvaluation.ExpressionEval Evaluation;

        public EvalContext() { }

        /// <summary>
        /// Adds the facts of one unit standing on the tile, seen from the context's unit. With
        /// several units on the tile, the one inspected last decides each fact.
        /// </summary>
        internal void InspectUnit(BaseUnit unit)
        {
            // The inspected tile unit takes the unit role and the stored Unit the target role.
            Evaluation.AddUnitFacts(unit, Unit);
        }
    }
}
