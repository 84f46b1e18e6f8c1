public class PerTurnAction : GameAction
{
    bool _WaitOnAllUnits;
    public PerTurnAction(bool WaitOnAll)
    {
        _WaitOnAllUnits = WaitOnAll;
    }

    /// <summary>
    /// When waiting, the turn advances only after a callback per unit counted at start; with no
    /// units, nothing calls back and isFinish stays false.
    /// </summary>
    public override void Start()
    {
        if (!_WaitOnAllUnits)
        {
            BaseUnit.NextTurn();
        }
        else
        {
            related_to_json_parsing = true;
            var count = BaseUnit.GetUnits().Count;

            Callback cb = delegate(){
                // Count is captured once, so units added or removed while waiting skew the
                // countdown.
                if (--count <= 0)
                {
                    BaseUnit.NextTurn();
                    isFinish = true;
                }
            };

            BaseUnit.WaitAllUnits(cb);
        }
    }

    public override GameActionData GetGameActionData(){ return null;}
    public override void InitializeFromGameActionData(GameActionData gameActionData){}
}
