using UnityEngine;
using Behave.Runtime;
using ExpressionEvaluation;
using ExpressionEvaluation.ExpressionVariables;
using ExpressionEvaluation.ExpressionExpressions;
using ExpressionEvaluation.ExpressionValues;
using ExpressionEvaluation.CustomVariableExtensions;
using ExpressionEvaluation.CustomValueExtensions;
using ExpressionEvaluation.CustomExpressionExtensions;
using ExpressionEvaluation.CustomConditionExtensions;

/// <summary>
/// This carries no members of its own; all behaviour comes from PropertyChangeCommand with Tile as
/// the target type.
/// </summary>
public class TilePropertyChangeCommand:PropertyChangeCommand<Tile> 
{

    
    public TilePropertyChangeCommand()
    {

    }
}
