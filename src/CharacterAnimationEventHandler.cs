/*
 * Turns animation events fired by a character's animation clips into actions on the linked
 * character: toggling hitboxes and actions, playing sounds, starting and stopping effects,
 * launching projectiles, shaking the camera and switching trails. Handlers look up named data in
 * the assigned containers and pass it to the character's effect manager, the projectile factory or
 * the animation controller. Per-state dictionaries, keyed by animation state name and holding the
 * event's string parameter, record which immortal effects, trails and weapon trails each state has
 * started or stopped. Sound events are deduplicated by clip time until ResetAnimationEventsFlags
 * clears that record.
 */
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class CharacterAnimationEventHandler : MonoBehaviour
{
    public BaseCharacter character;
    public EffectsContainer effectsContainer;
    public ProjectileContainer projectileContainer;
    public WeaponTrailsContainer weaponTrailsContainer;

    /// <summary>
    /// Trail names started during each animation state; StartTrail adds to it and StopTrail removes
    /// from it.
    /// </summary>
    private readonly Dictionary<string, BetterList<string>> activeTrails = new Dictionary<string, BetterList<string>>();
    /// <summary>
    /// Trail stops that arrived for a state with no activeTrails entry; a later StartTrail for that
    /// state removes the name here instead of adding it to activeTrails.
    /// </summary>
    private readonly Dictionary<string, BetterList<string>> stoppedTrails = new Dictionary<string, BetterList<string>>();
    /// <summary>
    /// Weapon trails attached during each animation state; DetachTrail and ReturnTrail remove names
    /// from it.
    /// </summary>
    private readonly Dictionary<string, BetterList<string>> activeWeaponTrails = new Dictionary<string, BetterList<string>>();
    /// <summary>
    /// Only effects whose data is marked immortal are recorded here, per state name; StopEffect
    /// removes them again.
    /// </summary>
    private readonly Dictionary<string, BetterList<string>> activeImmortalEffects = new Dictionary<string, BetterList<string>>();
    /// <summary>
    /// Starts at -1 so it cannot match a clip time, letting the first sound event always play.
    /// </summary>
    private float lastPlayedSoundTime = -1.0f;

    private void DoStrikeStart()
    {
        character.DoStrikeStart();
    }

    private void EnableHitbox()
    {
        character.EnableHitbox(true);
    }

    private void DisableHitbox()
    {
        character.EnableHitbox(false);
    }

    /// <summary>
    /// Expects the character to be a Captain and sets its moveHook flag.
    /// </summary>
    private void MoveHook()
    {
        (character as Captain).moveHook = true;
    }

    public void ResetAnimationEventsFlags()
    {
        // Clearing the stored time lets a sound event at the same clip time play again, for
        // example when the clip restarts.
        lastPlayedSoundTime = -1;
    }

    private void PlaySound(AnimationEvent a)
    {
        // Two sound events at the same time play once: an event at 0.5 after one at 0.5 is
        // skipped, while an event at 0.5 after one at 0.3 plays.
        if (lastPlayedSoundTime == a.time)
        {
            return;
        }
        lastPlayedSoundTime = a.time;
        Audio.SoundManager.Instance.TryPlay(a.stringParameter);
    }

    private void StartEffect(AnimationEvent a)
    {
        // Returns quietly without a character; the error messages below need its name.
        if (character == null)
        {
            return;
        }

        if (effectsContainer != null)
        {
            var effectData = effectsContainer.FindDataByName(a.stringParameter);

            if (effectData != null)
            {
                // Activation is skipped by the effect manager when the effect already exists, so
                // repeated events do not stack it.
                character.EffectManager.ActivateEffectIfNotExist(effectData);

                if (effectData.immortal)
                {
                    if (activeImmortalEffects.ContainsKey(a.animationState.name))
                    {
                        activeImmortalEffects[a.animationState.name].Add(a.stringParameter);
                    }
                    else
                    {
                        // The dictionary indexer creates the list for a state seen for the first
                        // time.
                        activeImmortalEffects[a.animationState.name] = new BetterList<string>();
                        activeImmortalEffects[a.animationState.name].Add(a.stringParameter);
                    }
                }
            }
            else
            {
                DebugUtils.LogError("On character " + character.gameObject.name + " effect " + a + " not found!");
            }
        }
        else
        {
            DebugUtils.LogError("On character " + character.gameObject.name + " effects container not found, event: " + a + ".");
        }
    }

    private void StopEffect(AnimationEvent a)
    {
        // The tracked list is updated first, but the effect is removed from the effect manager
        // whether or not it was recorded as immortal.
        if (activeImmortalEffects.ContainsKey(a.animationState.name))
        {
            activeImmortalEffects[a.animationState.name].Remove(a.stringParameter);
        }

        character.EffectManager.Remove(a.stringParameter);
    }


    /// <summary>
    /// Receives the event's string as the projectile name. Only when the current state is an
    /// ApplicableState is the projectile wired to that state; otherwise it launches with whatever
    /// points the container entry already holds.
    /// </summary>
    private void StartProjectile(string name)
    {
        
        if (projectileContainer != null)
        {
            var tempProjectile = projectileContainer.GetByName(name);
            if (tempProjectile != null)
            {
                if (character.CurrentState != null && character.CurrentState is ApplicableState)
                {
                    var state = (ApplicableState)character.CurrentState;
                    // A projectile that applies the action on hit holds the state until it lands. The
                    // hit callback reads killAfterHit from the projectile.
                    state.isHeld = tempProjectile.applyActionOnHit;
                    // The delegate captures both the state and the projectile; on a hit with
                    // killAfterHit set it reports the hit first and then lets the state try to
                    // finish.
                    tempProjectile.hitCallback = delegate
                    {
                        if (tempProjectile.killAfterHit)
                        {
                            state.OnHitApplicable();
                            state.TryFinish();
                        }
                    };
                    // A named socket on a character with a socket system gives both position and
                    // rotation; the fallback sets only the start point from the character's AP
                    // sensor.
                    if (character.ObjectSocketSystem != null && !string.IsNullOrEmpty(tempProjectile.socket))
                    {
                        tempProjectile.startPoint = character.ObjectSocketSystem.GetSocketPosition(tempProjectile.socket);
                        tempProjectile.startRotation = character.ObjectSocketSystem.GetSocketRotation(tempProjectile.socket);
                    }
                    else
                    {
                        tempProjectile.startPoint = character.GetAPSensor();
                    }
                    // Aims above the state's current tile: a tile at (2, 0, 3) with heightOfTarget
                    // 1.5 gives a target of (2, 1.5, 3).
                    tempProjectile.targetPoint = state.CurrentTile.GetPosition() + Vector3.up * tempProjectile.heightOfTarget;

                }

                // Passed by ref, so the factory can replace the reference held here.
                ProjectileFactory.instance.LaunchProjectile(ref tempProjectile);

            }
            else
            {
                DebugUtils.LogError("On character " + character.gameObject.name + " projectile " + name + " not found!");
            }
        }
        else
        {
            DebugUtils.LogError("On character " + character.gameObject.name + " projectiles container not found, projectile: " + name + "!");
        }

    }

    private void StartTrail(AnimationEvent a)
    {
        character.TurnOnTrail(a.stringParameter, false);

        // A state that already has a stoppedTrails entry never records the start in activeTrails.
        // Example: StopTrail "A" on a fresh state S stores S -> [A]; a following StartTrail "A" on
        // S removes A from that list.
        if (stoppedTrails.ContainsKey(a.animationState.name))
        {
            stoppedTrails[a.animationState.name].Remove(a.stringParameter);
        }
        else if (activeTrails.ContainsKey(a.animationState.name))
        {
            activeTrails[a.animationState.name].Add(a.stringParameter);
        }
        else
        {
            activeTrails[a.animationState.name] = new BetterList<string>();
            activeTrails[a.animationState.name].Add(a.stringParameter);
        }
    }

    private void StopTrail(AnimationEvent a)
    {
        character.TurnOffTrail(a.stringParameter, false);

        // Mirror of StartTrail: a stop cancels a recorded start, and otherwise is itself recorded
        // for the state.
        if (activeTrails.ContainsKey(a.animationState.name))
        {
            activeTrails[a.animationState.name].Remove(a.stringParameter);
        }
        else if (stoppedTrails.ContainsKey(a.animationState.name))
        {
            stoppedTrails[a.animationState.name].Add(a.stringParameter);
        }
        else
        {
            stoppedTrails[a.animationState.name] = new BetterList<string>();
            stoppedTrails[a.animationState.name].Add(a.stringParameter);
        }
    }

    private void EnableAction()
    {
        character.EnableAction(true);
    }

    /// <summary>
    /// Spawns the named effect at the current tile, facing the way the character faces; does
    /// nothing, without logging, unless the state is an ApplicableState and the name resolves.
    /// </summary>
    private void CasterEffect(string a)
    {
        if (character.CurrentState != null && character.CurrentState is ApplicableState)
        {
            var state = (ApplicableState)character.CurrentState;
            EffectData tempEffect = null;
            if (effectsContainer != null)
            {
                tempEffect = effectsContainer.FindDataByName(a);
            }

            if (tempEffect != null)
            {
                // The custom transform is written to the copy returned by MakeCopy, not to the
                // looked-up entry.
                var effect = tempEffect.MakeCopy();
                effect.customTransform = true;
                effect.customPosition = state.CurrentTile.GetPosition();
                effect.customRotation = character.transform.rotation;
                character.EffectManager.ActivateEffectIfNotExist(effect);
            }
        }

    }

    private void ApplyCameraShake(string a)
    {
        InGameCamera.PlayShakeAnimation(a);
    }

    private void AttachTrail(AnimationEvent a)
    {
        if (weaponTrailsContainer == null)
        {
            DebugUtils.LogWarning("AttachTrail: trail " + a.stringParameter + ", weapon trails container not found!");
            return;
        }

        // Attach, detach and return all resolve the trail by name and log a warning, not an error,
        // when it or the container is missing.
        var trail = weaponTrailsContainer.GetByName(a.stringParameter);

        if (trail == null)
        {
            DebugUtils.LogWarning("AttachTrail: trail " + a.stringParameter + " not found!");
            return;
        }

        character.animationController.activateTrail(trail);

        if (activeWeaponTrails.ContainsKey(a.animationState.name))
        {
            activeWeaponTrails[a.animationState.name].Add(a.stringParameter);
        }
        else
        {
            activeWeaponTrails[a.animationState.name] = new BetterList<string>();
            activeWeaponTrails[a.animationState.name].Add(a.stringParameter);
        }
    }

    private void DetachTrail(AnimationEvent a)
    {
        if (weaponTrailsContainer == null)
        {
            DebugUtils.LogWarning("DetachTrail: trail " + a.stringParameter + ", weapon trails container not found!");
            return;
        }

        var trail = weaponTrailsContainer.GetByName(a.stringParameter);

        if (trail == null)
        {
            DebugUtils.LogWarning("DetachTrail: trail " + a.stringParameter + " not found!");
            return;
        }

        // Detaching deactivates the trail and drops it from the state's record if present.
        character.animationController.deactivateTail(trail);

        if (activeWeaponTrails.ContainsKey(a.animationState.name))
        {
            activeWeaponTrails[a.animationState.name].Remove(a.stringParameter);
        }
    }

    private void ReturnTrail(AnimationEvent a)
    {
        if (weaponTrailsContainer == null)
        {
            DebugUtils.LogWarning("ReturnTrail: trail " + a.stringParameter + ", weapon trails container not found!");
            return;
        }

        var trail = weaponTrailsContainer.GetByName(a.stringParameter);

        if (trail == null)
        {
            DebugUtils.LogWarning("ReturnTrail: trail " + a.stringParameter + " not found!");
            return;
        }

        // Returning clears all tails of this trail through the animation controller and drops it
        // from the state's record.
        character.animationController.clearAllTails(trail);

        if (activeWeaponTrails.ContainsKey(a.animationState.name))
        {
            activeWeaponTrails[a.animationState.name].Remove(a.stringParameter);
        }
    }
}
