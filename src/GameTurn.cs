using System.Linq;
using System.Collections.Generic;
using UnityEngine;
	
/// <summary>
/// Holds one turn's actions on a stack so they can be undone newest first, and a separate queue of
/// received actions waiting to be replayed.
/// </summary>
public class GameTurn {
	
	public GameTurn() {
	}
	
// stacks
	Stack<GameAction> actions = new Stack<GameAction>();
	
	public void AddAction( GameAction a) {
       actions.Push(a);
    }
	
	public void UndoLastAction() {
		// A null on top is left in place, so Undo would loop forever if a null action
		// were ever pushed.
		if (actions.Count>0 &&  actions.Peek()!=null ) {
			actions.Pop().submit();
		}
	}
	
	/// <summary>
	/// Swaps the top two actions, so the one just below the top becomes the next to undo.
	/// </summary>
	public void UndoMoveAction() {
		// ActionsCount skips per-turn and artifact damage actions, so the raw stack is checked for
		// two entries as well.
		if(ActionsCount>0 && actions.Count>1) {
			GameAction m = actions.Pop();
			GameAction k = actions.Pop();	
			actions.Push(m);
			actions.Push(k);
		}
	}
	
	//извлечь действие из очереди, и выполнить его
	public bool HasPendingActions() {
		if (actionsQueue.Count>0) {
			GameAction a = actionsQueue.Dequeue();
			// Pushed before Execute so a replayed action is already on the stack to be undone or
			// sent on.
			actions.Push(a);
        	a.Execute();
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Stops the action now being done, if any.
	/// </summary>
	public void StopCurrentAction() {
		if (ActionToDo != null) {
			ActionToDo.Stop();
		}
	}

	public void Undo() {
		while (actions.Count>0) {
			UndoLastAction();
		}
	}

	public GameAction ActionToDo {
		get {
			return (actions.Count==0)?null:actions.Peek();
		}
	}

	public int ActionsCount {
		get {
			// Per-turn and artifact damage actions are left out of the count of player moves.
			return actions.ToList().FindAll(a=>!(a is PerTurnAction) && !(a is ArtifactsDamagingAction)).Count;
		}
	}
	
	public List<GameActionData> GetActionsData() 
	{
		List<GameActionData> result = new List<GameActionData>();
		var arr = actions.ToArray();
		// Stack arrays run newest first, so walking backwards yields the oldest action first, the
		// order they were played.
		for (int i=arr.Length-1;i>=0;i--) {
			var t = arr[i].ToData();
			// Actions whose ToData returns null are not sent.
			if (t!=null) result.Add(t); 
		}
		return result;			
	}	
	
	Queue<GameAction> actionsQueue = new Queue<GameAction>();

	/// <summary>
	///  Десериализуем запросы, превращая их в очередь GameAction
	/// </summary>
	public void ApplyTurnActionDataList(List<GameActionData> queue) {
		// Replaces any actions still waiting; unknown type codes are logged and dropped.
		actionsQueue.Clear();
		for (int i=0;i<queue.Count;i++) {
			GameAction a = null;
			switch (queue[i].actionUID) {
				// Type codes here must match the numbers given by ExtraActionIDByText: 1, 2 and 3.
				case 1: a = new ApplyUnitAbilitiesAction(null, null);break;
				case 2: a = new MoveCardToDeckAction(null); break;
				case 3: a = new UseCardAction(null, null); break;
				case 4: a = new ArtifactsDamagingAction(); break;
				default: DebugUtils.Log("unknown action " + queue[i].actionUID);break;
			}
			if (a!=null) {
				a.FromData(queue[i]);
				actionsQueue.Enqueue(a);
			}			
		}
	}
	
	/// <summary>
	/// Returns the SKUs of extra cards used this turn, oldest first.
	/// </summary>
	public List<string> extraIDscasted() {
		List<string> actualSC = new List<string>();
		var arr = actions.ToArray();
		for (int i=arr.Length-1;i>=0;i--) {
			if (arr[i] is UseCardAction) {
				var card = (arr[i] as UseCardAction).card;
				if (card.IsExtra) actualSC.Add( ExtraCardsConfig.Instance.GetSKUByUID(card.GetUID()) );
			}
		}					
		return actualSC;
	}
	
	public bool HaveExtraInCast(int uid) {
		var arr = actions.ToArray();
		for (int i=arr.Length-1;i>=0;i--) {
			if (arr[i] is UseCardAction) {
				Card card = (arr[i] as UseCardAction).card; 
				if (card.IsExtra && card.uid == uid) return true;
			}
		}					
		return false;
	}
	
	public static int ExtraActionIDByText(string actionId) {
		if (actionId==ApplyUnitAbilitiesAction.ACTION_ID) return 1;
		if (actionId==MoveCardToDeckAction.ACTION_ID) return 2;
		if (actionId==UseCardAction.ACTION_ID) return 3;
		if (actionId==UnitAPI.API_PREFIX) return GameActionData.UNDO_ACTION_UID;
		if (actionId==Name.PREFIX) return GameActionData.SUBMIT_MESSAGE_UID;
		if (actionId==UnitInfo.API_PREFIX) return GameActionData.UNITINFO_ACTION_UID;
		// Unmatched text gives 0, which FromNetworkQueue treats as unknown.
		return 0;
	}

	/// <summary>
	/// A turn has ended once the timeout damage has been dealt in it.
	/// </summary>
	public bool IsEnded() {		
		var list = actions.ToList();
		return list.Find(e=>e is ArtifactsDamagingAction)!=null;
	}
}
