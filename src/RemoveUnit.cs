using UnityEngine;

/// <summary>
/// Command that hides a unit and, on undo, restores it to the tile it stood on.
/// </summary>
public class RemoveUnit : GameCommand {
	public BaseUnit unit;
	Tile tile;

	protected override void executeCommand(Callback onEndCallback) {
		Event.TriggerEvent("DESTROYED", unit);
		unit.IsMarkedAsRemoved = true;
		
		// The tile is saved here so that undoCommand can put the unit back on it.
		tile = unit.GetTile();
		
		if(!GameController.Instance.SkipReplay &&
		unit is BaseCharacter && 
		(unit as BaseCharacter).removeTweenTime > 0
		) {
			var targetCharacter = unit as BaseCharacter;
			
			if(targetCharacter.useRemoveScaleEffect) {		
				BaseUnitScaleTweener.Begin( targetCharacter, targetCharacter.removeTweenTime, targetCharacter.removeDelay, false );
				var tw = targetCharacter.GetComponent<BaseUnitScaleTweener>();			
				// The end callback waits for the tween to finish. The last argument makes it a
				// one-shot handler.
				EventDelegate.Add(tw.onFinished, () => RemoveFromTiles(onEndCallback), true );
			} else {
				BaseUnitTweener.Begin( targetCharacter, targetCharacter.removeTweenTime, targetCharacter.removeDelay, false );
				var tw = targetCharacter.GetComponent<BaseUnitTweener>();			
				EventDelegate.Add(tw.onFinished, () => RemoveFromTiles(onEndCallback), true );
			}		
		} else {
			RemoveFromTiles(onEndCallback);
		}
	}
	
	void RemoveFromTiles(Callback onEndCallback) {
		// remove unit from scene
		unit.gameObject.SetActive(false);
		// Reinforcement summons are destroyed, not just hidden, so undoCommand cannot restore
		// them after this.
		if (unit.identifier == GameUnits.REINFORCE_SUMMON) {
			GameObject.Destroy(unit.gameObject);
		}
		onEndCallback();
	}
	
	protected override void undoCommand(Callback onBeginCallback) {
		if(unit != null) {
			unit.IsMarkedAsRemoved = false;
			unit.gameObject.SetActive(true);
			unit.SetTile(tile);
		}
		onBeginCallback();
	}
}
