/*
 * Shows a card for a moment after a swap. Start sets the card face, which is a random team card
 * back, or a given texture, description key and team tint when special info is used. It then
 * scales the card up from near zero and fades the label in. When the scale tween ends, a coroutine
 * waits stayDuration and fades the label, title and card out. The card's fade then calls
 * OnFadedOut, which resets the special-info fields, invokes Finished and destroys the object.
 */
using System.Collections;
using System.Collections.Generic;
using Audio;
using UnityEngine;

public class CardSwappedController : MonoBehaviour
{
		public float stayDuration = 0.8f;
		public UITexture cardTexture;
		public UILabel label;
		public UILabel title;
		public bool useTeamColor;
		bool useSpecialInfo = false;
		public Callback Finished;

		/// <summary>
		/// Path to card background texture in Resources folder
		/// </summary>
		string pathTexture;

		/// <summary>
		/// Localization key, that leads to text under card, which
		/// described to player some of card's features
		/// </summary>
		string descriptionKey;

		public string PathTexture
		{
				set { pathTexture = value; }
				get { return pathTexture; }
		}

		public string DescriptionKey
		{
				set { descriptionKey = value; }
				get { return descriptionKey; }
		}

		/// <summary>
		/// Read once in Start, so it and PathTexture and DescriptionKey must be set before Start
		/// runs to take effect.
		/// </summary>
		public bool UseSpecialInfo
		{
				get { return useSpecialInfo; }
				set { useSpecialInfo = value; }
		}

		void Start()
		{
				transform.position = Vector3.zero;
				if (!UseSpecialInfo)
				{
						TeamConfig teamConfig = TeamsConfig.Instance.getTeamById(TeamHelper.GetTeamIdFromTeam(GameController.Instance.CurrentTeam));
						cardTexture.material.mainTexture = ResourcesHelper.Load(teamConfig.RandomCardBackPath, typeof(Texture)) as Texture;
				} else
				{
						// A texture with no material yet gets one before its texture is set.
						if (cardTexture.material == null)
						{
								Material mtl = new Material(cardTexture.shader);
								mtl.mainTexture = cardTexture.mainTexture;
								cardTexture.material = mtl;
						}
						cardTexture.material.mainTexture = ResourcesHelper.Load(PathTexture, typeof(Texture)) as Texture;
						label.GetComponent<UILocalize>().key = DescriptionKey;

						cardTexture.material.SetColor("_Color", TeamHelper.GetTeamColor(GameController.Instance.CurrentTeam));
				}
				// The texture's authored scale is the tween target, so the card grows from 0.01
				// back to its own size in 0.25 s.
				Vector3 originalScale = cardTexture.transform.localScale;
				cardTexture.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);

				Hashtable hash = new Hashtable();
				hash.Add("scale", originalScale);
				hash.Add("easetype", iTween.EaseType.easeOutExpo);
				hash.Add("time", 0.25f);
				// iTween calls OnPlacingFinished by name on this object; renaming that method
				// stops the wait-and-fade sequence.
				hash.Add("oncomplete", "OnPlacingFinished");
				hash.Add("oncompletetarget", gameObject);
				iTween.ScaleTo(cardTexture.gameObject, hash);

				// The label's current colour is the target; its alpha is zeroed first so it fades
				// in from transparent over 0.2 s.
				Color cc = label.color;
				Color finalColor = cc;
				cc.a = 0f;
				label.color = cc;
				TweenColor.Begin(label.gameObject, 0.2f, finalColor);
		}

		void OnPlacingFinished()
		{
				StartCoroutine(WipeCard());
		}

		IEnumerator WipeCard()
		{
				// A stayDuration of zero or less fades out at once, with no wait.
				if (stayDuration > 0f)
				{
						yield return new WaitForSeconds(stayDuration);
				}
				Color cc = label.color;
				cc.a = 0f;
				TweenColor.Begin(label.gameObject, 0.2f, cc);
				if (title != null)
				{
						cc = title.color;
						cc.a = 0f;
						TweenColor.Begin(title.gameObject, 0.2f, cc);
				}
				cc = cardTexture.color;
				cc.a = 0f;
				TweenColor tween = TweenColor.Begin(cardTexture.gameObject, 0.2f, cc);
				tween.method = UITweener.Method.EaseOut;
				tween.eventReceiver = gameObject;
				// Only the card texture's fade reports completion; the label and title fades call
				// nothing when done.
				tween.callWhenFinished = "OnFadedOut";
				tween.Play(true);
		}

		void LateUpdate()
		{
				// Checked every frame, so a skipped replay ends the display without waiting for
				// any tween.
				if (GameController.Instance.SkipReplay)
				{
						OnFadedOut();
				}
		}

		void SM_OnFadedOut()
		{
				OnFadedOut();
		}

		public void OnFadedOut()
		{
				CleanUp();

				if (Finished != null)
				{
						Finished();
				}
				Destroy(gameObject);
		}

		void CleanUp()
		{
				UseSpecialInfo = false;
				PathTexture = string.Empty;
				DescriptionKey = string.Empty;
		}
}
