/*
 * Subscribes a unit to a list of named events and, when one fires, runs its actions if the
 * optional condition expression holds. Fields are set directly or by FromJson, then SubscribeAll
 * attaches the handlers to the owning unit and detaches them from any previous one. Fixed names
 * are routed to ar with their own payload types, names with a set prefix carry an initiator and a
 * target, and any other name carries one unit. A single compiled condition is shared by every
 * event and has ExpressionEvalUtils.ApplyDefaults reapplied before each evaluation.
 */
using ExpressionEvaluation;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UnitEventHandler : JsonInterface {

    public List<UnitEventAction> actions = new List<UnitEventAction>();

    /// <summary>
    /// Names are separated by ';' and each is trimmed before use, so "a; b" subscribes "a" and "b".
    /// </summary>
    public string eventNames;

    /// <summary>
    /// Affects only names that match no fixed key or prefix: false listens on the owner unit, true
    /// on ar.
    /// </summary>
    public bool listenGlobally;

    /// <summary>
    /// Empty or null means the actions run on every matching event.
    /// </summary>
    public string condition;

    private BaseUnit owner;

    /// <summary>
    /// Compiled in SubscribeAll when a new non-null owner is set and condition is non-empty, then
    /// reused by every event.
    /// </summary>
    private ExpressionEval conditionEval;

    private string[] eventNameList;

    /// <summary>
    /// Without event names it only warns and keeps any existing subscriptions. Passing the current
    /// unit again subscribes nothing new; passing null detaches from the previous owner and leaves
    /// the handler unattached.
    /// </summary>
    public void SubscribeAll(BaseUnit unit) {
        if (string.IsNullOrEmpty(eventNames)) {
            DebugUtils.LogWarning(ac.lk(1168650234));
            return;
        }
        eventNameList = eventNames.Split(';');
        if (owner != unit) {
            RemoveListeners();
            owner = unit;
            if (owner != null) {
                AddListeners();
                if (!string.IsNullOrEmpty(condition)) {
                    conditionEval = new ExpressionEval(condition);
                    ExpressionEvalUtils.ApplyDefaults(conditionEval);
                    // The -1 seeded here stays until OnValueEvent overwrites the symbol with the
                    // event's int, so a value event of 3 makes it 3.
                    conditionEval.SetSymbol(ac.lk(1168650149), -1);
                    conditionEval.GenerateBlocks();
                }
            }
        }
    }

    /// <summary>
    /// Must mirror AddListeners, so that each handler is removed from the same source with the same
    /// payload type it was added with. Does nothing while no owner is set.
    /// </summary>
    private void RemoveListeners() {
        if (owner == null) {
            return;
        }
        for (int i = 0, count = eventNameList.Length; i < count; i++) {
            string eventName = eventNameList[i].Trim();
            if (eventName == ac.lk(1168673619)) {
                ar.RemoveTypedListener<Card>(ac.lk(1168673619), OnCardEvent);
            } else if (eventName == ac.lk(1168673574)) {
                ar.RemoveTypedListener<Card>(ac.lk(1168673574), OnOtherCardEvent);
            } else if (eventName == ac.lk(1168690412)) {
                ar.RemoveListener(ac.lk(1168690412), OnNoArgEventC);
            } else if (eventName == ac.lk(1168696263)) {
                ar.RemoveListener(ac.lk(1168696263), OnNoArgEventD);
            } else if (eventName == ac.lk(1168689156)) {
                ar.RemoveTypedListener<int>(ac.lk(1168689156), OnValueEvent);
            } else if (eventName == ac.lk(1168675029)) {
                ar.RemoveTypedListener<GameAction>(ac.lk(1168675029), OnGameAction);
            } else if (eventName == ac.lk(1168650164)) {
                ar.RemoveListener(ac.lk(1168650164), OnNoArgEventA);
            } else if (eventName == ac.lk(1168689994)) {
                ar.RemoveListener(ac.lk(1168689994), OnNoArgEventB);
            } else if (eventName.StartsWith(ac.lk(1168672256))) {
                ar.RemoveTypedListener<BaseUnit, BaseUnit>(eventName, OnUnitPairEvent);
            } else if (!listenGlobally) {
                owner.RemoveListener<BaseUnit>(eventName, OnUnitEvent);
            } else {
                ar.RemoveTypedListener<BaseUnit>(eventName, OnUnitEvent);
            }
        }
    }

    private void AddListeners() {
        for (int i = 0, count = eventNameList.Length; i < count; i++) {
            string eventName = eventNameList[i].Trim();
            if (eventName == ac.lk(1168673619)) {
                ar.AddTypedListener<Card>(ac.lk(1168673619), OnCardEvent);
            } else if (eventName == ac.lk(1168673574)) {
                ar.AddTypedListener<Card>(ac.lk(1168673574), OnOtherCardEvent);
            } else if (eventName == ac.lk(1168690412)) {
                ar.AddListener(ac.lk(1168690412), OnNoArgEventC);
            } else if (eventName == ac.lk(1168696263)) {
                ar.AddListener(ac.lk(1168696263), OnNoArgEventD);
            } else if (eventName == ac.lk(1168689156)) {
                ar.AddTypedListener<int>(ac.lk(1168689156), OnValueEvent);
            } else if (eventName == ac.lk(1168675029)) {
                ar.AddTypedListener<GameAction>(ac.lk(1168675029), OnGameAction);
            } else if (eventName == ac.lk(1168689994)) {
                ar.AddListener(ac.lk(1168689994), OnNoArgEventB);
            } else if (eventName.StartsWith(ac.lk(1168672256))) {
                ar.AddTypedListener<BaseUnit, BaseUnit>(eventName, OnUnitPairEvent);
            } else if (eventName == ac.lk(1168650164)) {
                ar.AddListener(ac.lk(1168650164), OnNoArgEventA);
            } else if (!listenGlobally) {
                owner.AddListener<BaseUnit>(eventName, OnUnitEvent);
            } else {
                ar.AddTypedListener<BaseUnit>(eventName, OnUnitEvent);
            }
        }
    }

    /// <summary>
    /// Serves the events that have no unit payload: actions get null for both initiator and target,
    /// so an action targeting Owner or Target receives a null unit.
    /// </summary>
    private void TriggerActions() {
        if (!string.IsNullOrEmpty(condition) && conditionEval != null) {
            ExpressionEvalUtils.ApplyDefaults(conditionEval);
            if (!conditionEval.EvaluateBool()) {
                return;
            }
        }
        for (int i = 0; i < actions.Count; i++) {
            actions[i].Execute(null, null);
        }
    }

    private void OnNoArgEventA() {
        TriggerActions();
    }

    private void OnGameAction(GameAction gameAction) {
        TriggerActions();
    }

    private void OnNoArgEventB() {
        TriggerActions();
    }

    private void OnCardEvent(Card card) {
        TriggerActions();
    }

    private void OnOtherCardEvent(Card card) {
        TriggerActions();
    }

    private void OnNoArgEventC() {
        TriggerActions();
    }

    private void OnNoArgEventD() {
        TriggerActions();
    }

    private void OnValueEvent(int value) {
        if (conditionEval != null) {
            conditionEval.SetSymbol(ac.lk(1168650149), value);
        }
        TriggerActions();
    }

    /// <summary>
    /// The event's unit is the target and the owner is the initiator, both for the facts and for
    /// the actions. The units are rebuilt only after the condition passes.
    /// </summary>
    private void OnUnitEvent(BaseUnit unit) {
        if (!string.IsNullOrEmpty(condition) && conditionEval != null) {
            ExpressionEvalUtils.ApplyDefaults(conditionEval);
            ExpressionEvalUtils.AddTileFacts(conditionEval, unit.GetTile(), owner, 0);
            ExpressionEvalUtils.AddUnitFacts(conditionEval, unit, owner);
            if (!conditionEval.EvaluateBool()) {
                return;
            }
        }
        for (int i = 0; i < actions.Count; i++) {
            actions[i].Execute(owner, unit);
        }
        RefreshUnits(owner, unit);
    }

    /// <summary>
    /// Like OnUnitEvent, but the initiator comes from the event instead of the owner.
    /// </summary>
    private void OnUnitPairEvent(BaseUnit initiator, BaseUnit target) {
        if (!string.IsNullOrEmpty(condition) && conditionEval != null) {
            ExpressionEvalUtils.ApplyDefaults(conditionEval);
            ExpressionEvalUtils.AddTileFacts(conditionEval, target.GetTile(), initiator, 0);
            ExpressionEvalUtils.AddUnitFacts(conditionEval, target, initiator);
            if (!conditionEval.EvaluateBool()) {
                return;
            }
        }
        for (int i = 0; i < actions.Count; i++) {
            actions[i].Execute(initiator, target);
        }
        RefreshUnits(initiator, target);
    }

    private void RefreshUnits(BaseUnit initiator, BaseUnit target) {
        BaseUnit.RebuildSubMeshes(initiator);
        BaseUnit.RebuildSubMeshes(target);
    }

    /// <summary>
    /// Only keys that are present overwrite fields. A present action list replaces the current one,
    /// and each entry is recreated from its stored type name through its parameterless constructor.
    /// Listeners are not touched, so call SubscribeAll afterwards.
    /// </summary>
    public override void FromJson(Hashtable data) {
        if (data.Contains(ac.lk(1168675314))) {
            eventNames = (string)data[ac.lk(1168675314)];
        }
        if (data.Contains(ac.lk(1168675276))) {
            listenGlobally = (bool)data[ac.lk(1168675276)];
        }
        if (data.Contains(ac.lk(1168675298))) {
            condition = (string)data[ac.lk(1168675298)];
        }
        if (data.Contains(ac.lk(1168675090))) {
            actions.Clear();
            ArrayList actionList = (ArrayList)data[ac.lk(1168675090)];
            for (int i = 0; i < actionList.Count; i++) {
                Hashtable hashtable = (Hashtable)actionList[i];
                var actionType = System.Type.GetType((string)hashtable[ac.lk(1168650227)]);
                UnitEventAction action = System.Activator.CreateInstance(actionType) as UnitEventAction;
                if (action != null) {
                    action.FromJson(hashtable);
                }
                actions.Add(action);
            }
        }
    }

    public override void ToJsonObject(Hashtable data) {
        data[ac.lk(1168675314)] = eventNames;
        data[ac.lk(1168675276)] = listenGlobally;
        data[ac.lk(1168675298)] = condition;
        data[ac.lk(1168675090)] = actions;
    }

    /// <summary>
    /// Shallow copy: the actions list and the compiled condition are the same objects as the
    /// original's, so changes made through either show in both. Because owner is copied, calling
    /// SubscribeAll on the clone with that same unit adds no listeners.
    /// </summary>
    public UnitEventHandler Clone() {
        UnitEventHandler u = new UnitEventHandler();
        u.actions = actions;
        u.condition = condition;
        u.eventNames = eventNames;
        u.eventNameList = eventNameList;
        u.conditionEval = conditionEval;
        u.listenGlobally = listenGlobally;
        u.owner = owner;
        return u;
    }
}
