/*
 * Turns the owning character by the rotation amount, then hands control to nextState. OnStart
 * records the starting angle and plays the rotate animation, and Run drives the angle from the
 * animation's normalized time. Once OnUpdate sees the animation stop, unless the replay is
 * skipped, it switches to the selected idle pose and Run turns the character a little more each
 * frame. Run then commits the final angle through a property-change command, and RunExitCallback
 * clears the amount and tween state.
 */
using UnityEngine;

public class RotateState : ApplicableState
{
    public float rotation;
    public float rotationSpeed = 270f;
    private float srcRot;
    private bool rotationTweenStart;
    private float rotationProgress;

    public override string GetName()
    {
        return this.ToString();
    }

    public override void OnStart(FiniteStateAutomaton fsm)
    {
        base.OnStart(fsm);

        this.srcRot = ((BaseCharacter) fsm.Owner).Rotation;
        ((BaseCharacter) fsm.Owner).animationController.playAnim(AnimationType.ROTATE);
    }

    public override void OnUpdate(FiniteStateAutomaton fsm)
    {
        base.OnUpdate(fsm);

        BaseCharacter owner = (BaseCharacter) fsm.Owner;

        if (!owner.animationController.IsPlaying(AnimationType.ROTATE) && !GameController.Instance.SkipReplay)
        {
            ((BaseCharacter) fsm.Owner).animationController.playAnim(AnimationType.IDLE_SELECTED);
            this.rotationTweenStart = true;
            this.rotationProgress = 0.0f;
        }
    }

    public override StateResult Run(FiniteStateAutomaton fsm)
    {
        BaseCharacter owner = (BaseCharacter) fsm.Owner;

        // A zero rotation skips every phase and goes straight to nextState without a command.
        if ((double) Mathf.Abs(this.rotation) > 0.0)
        {
            // The body always returns, so this acts as an if: with rotation 90 and normalized time
            // 0.5, the angle is srcRot plus 45.
            while (owner.animationController.IsPlaying(AnimationType.ROTATE))
            {
                owner.Rotation = owner.animationController.GetNormalizedTime() * this.rotation + this.srcRot;
                return StateResult.KeepCurrentStateResult;
            }

            if (this.rotationTweenStart)
            {
                // Turns rotationSpeed units per second in the direction of rotation's sign, and
                // progress counts the distance covered: at speed 270, a rotation of 90 finishes
                // after about a third of a second.
                this.rotationProgress += Time.deltaTime * this.rotationSpeed;
                BaseCharacter baseCharacter = owner;

                baseCharacter.Rotation = baseCharacter.Rotation + ((double) this.rotation <= 0.0 
                    ? Time.deltaTime * this.rotationSpeed * -1.0f
                    : Time.deltaTime * this.rotationSpeed);

                if (this.rotationProgress >= Mathf.Abs(this.rotation) - float.Epsilon)
                {
                    this.rotationTweenStart = false;
                }

                return StateResult.KeepCurrentStateResult;
            }

            // Commits the change as a command from srcRot to srcRot plus rotation, as Enter also
            // does.
            FloatPropertyChangeCommand changeCommand = new FloatPropertyChangeCommand();

            changeCommand.Previous = this.srcRot;
            changeCommand.Current = this.srcRot + this.rotation;

            changeCommand.Setter(new Callback<float>(owner.BaseUnit_SetRotation));
            GameController.Instance.ExecuteCommand(changeCommand);
        }

        return new StateResult(StateResult.Code.RunNewState, nextState);
    }

    public override void RunExitCallback(FiniteStateAutomaton fsm)
    {
        base.RunExitCallback(fsm);

        // Resets the fields so a reused state does not repeat the last turn or resume a
        // half-finished tween.
        this.rotation = 0.0f;
        this.rotationTweenStart = false;
        this.rotationProgress = 0.0f;
    }

    public override void Enter(FiniteStateAutomaton fsm)
    {
        BaseCharacter owner = (BaseCharacter) fsm.Owner;

        FloatPropertyChangeCommand changeCommand = new FloatPropertyChangeCommand();

        changeCommand.Previous = this.srcRot;
        changeCommand.Current = this.srcRot + this.rotation;

        changeCommand.Setter(new Callback<float>(owner.BaseUnit_SetRotation));
        GameController.Instance.ExecuteCommand(changeCommand);

        base.Enter(fsm);
    }
}
