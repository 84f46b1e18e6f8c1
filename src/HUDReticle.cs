using UnityEngine;

// Handles HUD attack and skill indications for given units
	public class HUDReticle : MonoBehaviour {
		
		// Attack and skill reticle objects in Inspector
		public GameObject reticleAttack, reticleSpecial;


		// Hides the reticles
		public void Hide()
		{
			// Both reticles must be assigned here; only show() checks for null.
			reticleAttack.SetActive(false);
			reticleSpecial.SetActive(false);
		}

		public void ShowReticles()
		{
			reticleAttack.SetActive(true);
			reticleSpecial.SetActive(true);
		}

		/// <summary>
		/// Hiding first leaves at most the matching reticle visible; other ability types show none.
		/// </summary>
		public void Show(AbilityType a)
		{
			// Always reset the reticle
			Hide();
			
			// Show the reticle for the given ability
			switch (a)
			{
				case AbilityType.Attack:
					show(reticleAttack);
					break;
 
				case AbilityType.Special:
					show(reticleSpecial);
					break;
			}
		}

		// Shows a given reticle if the passed variable points to an actual object
		private void show(GameObject obj)
		{
			if (obj != null)
				obj.SetActive(true);
		}
		
	}
