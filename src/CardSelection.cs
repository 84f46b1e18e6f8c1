/*
 * A unit event action that, when executed, copies its card-selection flag and UID list onto the
 * game controller, and reads and writes both as JSON. FromJson leaves a field untouched when its
 * key is absent, so defaults survive partial data.
 */
using System;
using System.Collections;
using UnityEngine;

public class CardSelection : UnitEventAction
{
		public int[] cardSelectionUIDs = null;
		public bool allowCardSelection = true;

		protected override void Execute(BaseUnit a)
		{
				base.Execute(a);
				GameController.Instance.AllowCardSelection = allowCardSelection;
				// Arrays are references, so the controller receives this same array instance, or
				// null when no list was ever loaded.
				GameController.Instance.cardSelectionUIDs = cardSelectionUIDs;
		}

		public override void FromJson(System.Collections.Hashtable json)
		{
				base.FromJson(json);
				if (json.Contains("allowCardSelection"))
				{
						allowCardSelection = (bool)json["allowCardSelection"];
				}
				if (json.Contains("cardSelectionUIDs"))
				{
						cardSelectionUIDs = MiniJsonExtensions.asArray<int>((ArrayList)json["cardSelectionUIDs"]);
				}
		}

		public override void ToJsonObject(System.Collections.Hashtable json)
		{
				base.ToJsonObject(json);
				json["allowCardSelection"] = allowCardSelection;
				json["cardSelectionUIDs"] = cardSelectionUIDs;
		}
}
