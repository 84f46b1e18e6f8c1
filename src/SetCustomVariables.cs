/*
 * A unit event action that acts only in challenge and tutorial modes. There it pushes each
 * configured custom expression variable to the game-over evaluator as an undoable command; in
 * other modes it does nothing beyond the base action. Each command holds the evaluator's current
 * value for undo and the variable's configured value for execute. The variable list round-trips
 * through JSON under the key "CustomVariables".
 */
using UnityEngine;
using System.Collections;
using System;
using ExpressionEvaluation;


public class SetCustomVariables : UnitEventAction
{
    public ExpressionVariable[] customVariables;

    protected override void Execute(BaseUnit source)
    {
        base.Execute(source);

        if (customVariables == null || customVariables.Length <= 0)
            return;

        for (int i = 0; i < customVariables.Length; i++)
        {
            ExpressionVariable var = customVariables[i];

            if (GameController.gameMode == GameMode.Challenge || GameController.gameMode == GameMode.Tutorial)
            {
                //setting the variables on the client
                ExpressionEval evaluator = GameController.Instance.gameData2.gameOverEquation;
                SetCustomVariable setCustomVariable = new SetCustomVariable();
                setCustomVariable.variable = var.name;
                // The value read before the change is what undo later hands back to the evaluator.
                setCustomVariable.value = evaluator.EvaluateClientVariable(var.name);
                setCustomVariable.newValue = var.GetValue();
                setCustomVariable.SetOnVariableSetCallback(evaluator.OnSetCustomVariable);

                // Sending this through ExecuteCommand rather than writing the variable directly puts
                // the change on the command pipeline, which can queue it and undo it.
                GameController.Instance.ExecuteCommand(setCustomVariable);
            }
        }
    }

    public override void FromJson(System.Collections.Hashtable item)
    {
        base.FromJson(item);
        if (item.Contains("CustomVariables"))
        {
            customVariables = MiniJsonExtensions.toArray<ExpressionVariable>((ArrayList)item["CustomVariables"]);
        }
    }

    public override void ToJsonObject(System.Collections.Hashtable item)
    {
        base.ToJsonObject(item);

        // Writes the array itself, null included, under the same key that FromJson reads.
        item["CustomVariables"] = customVariables;
    }
}
