/*
 * Fills a post-challenge victory panel with the player's avatar, team colour, nickname and the
 * challenge's picture and description, then runs a timed reveal. After one second the experience
 * counts up, then the stars light one by one, then the gold counts up, and each step starts the
 * next only while the object is active in the hierarchy.
 */
using UnityEngine;
using System.Collections;

public class VictoryScreenChallenges : MonoBehaviour {

	public UITexture myAvatar;
	public UILabel myNickname;	
	public UISprite myColorSprite;
	
	public GameObject myCrow;
	
	public UISprite[] stars;
	public UITexture challengePicture;
	public UILabel challengeDescription;
	public UILabel coins;
	public UILabel expirience;
	
	public UILabel labelCompleteInOneTurn;
	
	private Challenge challenge;
	
	/// <summary>
	/// Must run before UpdateView, which reads the challenge and later its reward.
	/// </summary>
	public void Show( int challengeUid ) {
		challenge = ChallengesConfigCacheManager.Instance.GetChallengeByUID( challengeUid );
		UpdateView();
	}
	
	public void UpdateView()
	{
		myAvatar.mainTexture = AvatarsConfig.Instance.GetCurrentAvatar().IconTexture;
		
		// The material is built only when the avatar has none, so later calls reuse it.
		if( myAvatar.material == null )
		{	
			Material mat = new Material( myAvatar.shader );
			mat.mainTexture = myAvatar.mainTexture;
			myAvatar.material = mat;
		}
		myAvatar.material.SetColor( "_PlayerColor", TeamHelper.GetTeamColor( GameController.Instance.OwnTeam ) );
		myColorSprite.color = TeamHelper.GetTeamColor( GameController.Instance.OwnTeam );
		var nick = PlayerPrefsExt.GetString( "nickname" );
		myNickname.text = string.IsNullOrEmpty( nick ) ? Localization.Localize( "Player" ) : nick;
		
		challengePicture.mainTexture = ResourcesHelper.Load( challenge.icon ,typeof( Texture )  ) as Texture;
		challengeDescription.text = Localization.Localize( challenge.description );
		
		// The labels start at zero and the stars are dimmed to alpha 0.1 so that the reveal below
		// can fill them in.
		coins.text = "0";
		expirience.text = "0";
		
		foreach( var s in stars )
		{
			Color col = s.color;
			col.a = 0.1f;
			s.color = col;
		}
		
		Invoke( "IM_PlayEffect", 1f );
	}
	
	public void IM_PlayEffect()
	{
		if( gameObject.activeInHierarchy )
			StartCoroutine( AnimateExp() );
	}
	
	IEnumerator AnimateExp()
	{
		int count = challenge.challengeReward.challengeExtraReward.tput;
		int increment = 1;
		if( count != 0 )
		{
			// Each step is count times the frame time, so the count-up lasts about one second
			// whatever the reward. With 100 experience at 60 frames per second, each frame adds
			// about 1.67.
			for( float i = 0 ; i <= count; i += ( increment * count * Time.deltaTime ) )
			{
				expirience.text = ((int)i).ToString();
				
				yield return null;
			}
			
			// The truncated loop value can stop short of count, so the exact total is written
			// last.
			expirience.text = count.ToString();
		}
	
		if( gameObject.activeInHierarchy )
			StartCoroutine( PlayStarAnimation() );
	}
	
	IEnumerator AnimateCoins()
	{
		int count = challenge.challengeReward.challengeExtraReward.gold;
		int increment = 1;
		if( count != 0 )
		{
			for( float i = 0 ; i <= count; i += ( increment * count * Time.deltaTime ) )
			{
				coins.text = ((int)i).ToString();
				
				yield return null;
			}
			
			coins.text = count.ToString();	
		}
	}
	
	IEnumerator PlayStarAnimation()
	{
		int star = GameController.Instance.GetStarsCount();
		
		if( star < 3 )
		{
			TweenAlpha.Begin( labelCompleteInOneTurn.gameObject, 0.1f, 1f );	
		}
		
		// Lights and scales the first star sprites half a second apart, so the stars array needs
		// at least that many entries.
		for( int i = 0; i < star; i++ )
		{
			var col = stars[i].color;
			col.a = 1;
			stars[i].color = col;
			
			var tw = TweenScale.Begin( stars[i].gameObject, 0.23f, new Vector3( 2.54f, 2.54f, 2.54f ) );
			EventDelegate.Add ( tw.onFinished, delegate() {
				
			}, true );
			
			yield return new WaitForSeconds( 0.5f );
		}
		
		if( gameObject.activeInHierarchy )
			StartCoroutine( AnimateCoins() );
	}
}
