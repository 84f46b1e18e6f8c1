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
	/// Control stays locked until StopAction runs.
	/// </summary>
	public override void Execute()
	{
		lockControl = true;
		allyTiles.ClearAndFree();
		showDeadBody = false;
		GameController.Instance.needLimitingMinHelth = true;

		int minHelth = NetworkController.Instance.currentGame.minHealth;
		// Game state 0 marks every ally above minHealth. Otherwise only the single healthiest ally
		// above minHealth is marked, and on a tie the first one found wins.
		bool isFinishGame = NetworkController.Instance.currentGame.gameState == 0;
		BaseUnit ally;
		int maxHealth = 0;
		Tile maxHealthTile = null;

		foreach (var unit in BaseUnit.getManagedObjects())
		{
			ally = unit as VictoryUnit;

			if (ally != null && ally.isAlly(null))
			{
				if(!isFinishGame)
				{
					if(ally.CurrentHealth > maxHealth && ally.CurrentHealth > minHelth)
					{
						maxHealth = ally.CurrentHealth;
						maxHealthTile = ally.getCachedTile();
					}
				}

				if(isFinishGame && ally.CurrentHealth > minHelth)
				{
					allyTiles.Add(ally.getCachedTile());
				}
			}
		}

		if (!isFinishGame && maxHealthTile != null)
		{
			allyTiles.Add(maxHealthTile);
		}

		// With no tile to mark, the action ends at once.
		if (allyTiles.size > 0)
		{
			if (!GameController.Instance.SkipReplay && !GameController.Instance.isReplayGame() && NetworkController.Instance.currentGame.needDeadArtifacts > 0)
			{
				GameObject confirmOb = (GameObject) UnityEngine.Object.Instantiate((ResourcesHelper.getResource("Prefabs/Popups/ConfirmPopup", typeof(GameObject)) as GameObject));
				ConfirmPopup popup = confirmOb.GetComponent<ConfirmPopup>();

				// Timeout, confirm and cancel all lead to ShowDeadBody. The showDeadBody flag
				// makes sure the figures are created only once.
				popup.onTimeOut = ShowDeadBody;
				popup.onChoice1 = ShowDeadBody;
				popup.onCancel = ShowDeadBody;
				popup.timerText = Localization.Localize("YOU_DEAD");
				popup.Lifetime = 7f;

				PopupStack.Instance.showPopup(confirmOb);
			}
			else
			{
				ShowDeadBody();
			}
		}
		else
		{
			StopAction();
		}
	}

	private void ShowDeadBody()
	{
		if (showDeadBody)
		{
			return;
		}

		for (int i = 0; i < allyTiles.size; i++)
		{
			DebugUtils.Log("Creating " + i + " of " + allyTiles.size);
			CreateUnitCommand createUnitCommand = new CreateUnitCommand();
			createUnitCommand.PrefabName = "DeadKing";
			createUnitCommand.tile = allyTiles[i];
			createUnitCommand.updateNetworkOrder = false;

			// StopAction is attached only to the last command's callback, so control unlocks after
			// the final figure exists.
			if (i == allyTiles.size - 1)
			{
				Completed += StopAction;
				createUnitCommand.callback = Completed;
			}

			GameController.Instance.executeCommand(createUnitCommand);
		}

		showDeadBody = true;
	}

	private void StopAction()
	{
		GameController.Instance.IsTurnTimerPaused = false;
		GameController.Instance.needLimitingMinHelth = false;
		lockControl = false;
	}

	public override GameActionData CreateData()
	{
		GameActionData res = new GameActionData();
		res.gameActionUid = UID;
		return res;
	}

	public override void ApplyData(GameActionData data)
	{

	}
}
