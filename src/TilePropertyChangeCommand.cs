/*
 * Binds the generic property-change command to Tile, adding no behaviour.
 */
using UnityEngine;
using ExpressionEvaluation;

public class TilePropertyChangeCommand:PropertyChangeCommand<Tile> 
{

    
    public TilePropertyChangeCommand()
    {

    }
}
