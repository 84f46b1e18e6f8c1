/*
 * Spawns a "DeadKing" unit through CreateUnitCommand on chosen tiles of current-team allies. If no
 * tile is chosen, Execute calls Stop at once. Otherwise it either adds a confirm popup whose
 * timeout, choice and cancel callbacks all call ShowDeadBody, or calls ShowDeadBody directly when
 * replay is skipped, a replay is running or needDeadArtifacts is not above 0. Stop clears the
 * turn-timer pause and the min-health limit and ends execution.
 */
using System;
using UnityEngine;

public class ArtifactsDamagingAction : GameAction
{
	public const int UID = 4;

	public Callback Completed;
	public int deadAllliesCount = 0;
	private bool showDeadBody;
	private BetterList<Tile> allyTiles = new BetterList<Tile>();

	public ArtifactsDamagingAction()
	{
	}

	/// <summary>
	/// Control stays locked until Stop runs.
	/// </summary>
	public override void Execute()
	{
		IsExecuting = true;
		allyTiles.ClearAndFree();
		showDeadBody = false;
		GameController.Instance.needLimitingMinHelth = true;

		int minHelth = NetworkController.Instance.currentGame.minHealth;
		// When gameState is 0, every current-team ally above minHealth gets a tile. Otherwise only
		// the single healthiest such ally does, and because the comparison is strict the first
		// ally found wins a tie.
		bool isFinishGame = NetworkController.Instance.currentGame.gameState == 0;
		BaseUnit ally;
		int maxHealth = 0;
		Tile maxHealthTile = null;

		foreach (var unit in BaseUnit.GetAllUnits())
		{
			ally = unit as VictoryUnit;

			if (ally != null && ally.team == GameController.Instance.CurrentTeam)
			{
				if(!isFinishGame)
				{
					if(ally.CurrentHealth > maxHealth && ally.CurrentHealth > minHelth)
					{
						maxHealth = ally.CurrentHealth;
						maxHealthTile = ally.GetTile();
					}
				}

				if(isFinishGame && ally.CurrentHealth > minHelth)
				{
					allyTiles.Add(ally.GetTile());
				}
			}
		}

		if (!isFinishGame && maxHealthTile != null)
		{
			allyTiles.Add(maxHealthTile);
		}

		if (allyTiles.size > 0)
		{
			if (!GameController.Instance.SkipReplay && !GameController.Instance.IsReplaying() && NetworkController.Instance.currentGame.needDeadArtifacts > 0)
			{
				GameObject confirmOb = (GameObject) UnityEngine.Object.Instantiate((ResourcesHelper.Load("Prefabs/Popups/ConfirmPopup", typeof(GameObject)) as GameObject));
				ConfirmPopup popup = confirmOb.GetComponent<ConfirmPopup>();

				popup.onTimeOut = ShowDeadBody;
				popup.onChoice1 = ShowDeadBody;
				popup.onCancel = ShowDeadBody;
				popup.timerText = Localization.Localize("YOU_DEAD");
				popup.Lifetime = 7f;

				PopupStack.Instance.AddPopUp(confirmOb);
			}
			else
			{
				ShowDeadBody();
			}
		}
		else
		{
			Stop();
		}
	}

	private void ShowDeadBody()
	{
		// All three popup callbacks point here; the flag makes every call after the first do
		// nothing until the next Execute.
		if (showDeadBody)
		{
			return;
		}

		for (int i = 0; i < allyTiles.size; i++)
		{
			DebugUtils.Log("Creating " + i + " of " + allyTiles.size);
			CreateUnitCommand createUnitCommand = new CreateUnitCommand();
			createUnitCommand.unitName = "DeadKing";
			createUnitCommand.tile = allyTiles[i];
			createUnitCommand.updateNetworkOrder = false;

			// Stop is attached only to the last command's callback, so control unlocks after
			// the final figure exists.
			if (i == allyTiles.size - 1)
			{
				Completed += Stop;
				createUnitCommand.onStarted = Completed;
			}

			GameController.Instance.ExecuteCommand(createUnitCommand);
		}

		showDeadBody = true;
	}

	public override void Stop()
	{
		GameController.Instance.IsTurnTimerPaused = false;
		GameController.Instance.needLimitingMinHelth = false;
		IsExecuting = false;
	}

	public override GameActionData ToData()
	{
		GameActionData res = new GameActionData();
		res.actionUID = UID;
		return res;
	}

	public override void FromData(GameActionData data)
	{

	}
}
