/*
 * Base for actions run by unit events: Execute picks the owner, the target or both by actionTarget
 * and calls the virtual per-unit Execute, which subclasses override. The initiator and target can
 * be read from currentInitiator and currentTarget only during that call.
 */
using System.Collections;

public class UnitEventAction : JsonInterface {
    public ActionTarget actionTarget;

    protected BaseUnit currentInitiator;

    protected BaseUnit currentTarget;

    public void Execute(BaseUnit initiator, BaseUnit target) {
        currentInitiator = initiator;
        currentTarget = target;
        if (actionTarget == ActionTarget.Both || actionTarget == ActionTarget.Owner) {
            Execute(initiator);
        }
        if (actionTarget == ActionTarget.Both || actionTarget == ActionTarget.Target) {
            Execute(target);
        }
        currentInitiator = null;
        currentTarget = null;
    }

    protected virtual void Execute(BaseUnit unit) {

    }

    public override void FromJson(Hashtable data) {
        if (data.Contains(ac.lk(1168676518))) {
            actionTarget = (ActionTarget)(int)data[ac.lk(1168676518)];
        }
    }

    public override void ToJsonObject(Hashtable data) {
        // The type name is stored so UnitEventHandler.FromJson can recreate the right subclass.
        data[ac.lk(1168650227)] = GetType().ToString();
        data[ac.lk(1168676518)] = actionTarget;
    }
}
