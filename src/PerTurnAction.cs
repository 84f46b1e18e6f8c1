public class PerTurnAction : GameAction
{
    bool _WaitOnAllUnits;
    public PerTurnAction(bool WaitOnAll)
    {
        _WaitOnAllUnits = WaitOnAll;
    }

    /// <summary>
    /// When waiting, the turn advances only after a callback per unit counted at start; with no
    /// units nothing would call back, so the turn advances at once.
    /// </summary>
    public override void Execute()
    {
        if (!_WaitOnAllUnits || BaseUnit.GetAllUnits().Count == 0)
        {
            // Started and finished at once, so its listeners hear it applied as in the waiting case.
            IsExecuting = true;
            BaseUnit.NextTurn();
            IsExecuting = false;
        }
        else
        {
            IsExecuting = true;
            var count = BaseUnit.GetAllUnits().Count;

            Callback cb = delegate(){
                // Count is captured once, so units added or removed while waiting skew the
                // countdown.
                if (--count <= 0)
                {
                    BaseUnit.NextTurn();
                    IsExecuting = false;
                }
            };

            BaseUnit.WaitAllUnits(cb);
        }
    }

    public override GameActionData ToData(){ return null;}
    public override void FromData(GameActionData gameActionData){}
}
