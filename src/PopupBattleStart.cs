/*
 * Plays the versus intro before a battle. Both team emblems and names are set, and the VS Spine
 * animation plays its in clip. When that clip completes, the scene's BattleStart runs and the
 * popup closes. A Spine event named out hides both team panels while the animation runs, and
 * InitPopup must be called first because EndBattleStart uses the stored scene.
 */
using UnityEngine;
using AnimationState = Spine.AnimationState;

public class PopupBattleStart : PopupBase
{
	private BattleScene _battleScene = null;

	//------------------------------------------------------------------------------
	public void InitPopup( BattleScene battleScene )
	{
		_battleScene = battleScene;

		UISprite emblem = null;
		UILabel label = null;

		// The player's own grade comes from _prevHonorPoint. In PVE, the same honor record also
		// supplies the monster icon for the enemy emblem.
		DesignHonor designHonor = TableManager.Instance.GetDesignHonorByPoint( Global.Instance._GameData._prevHonorPoint );

		//아군쪽
		emblem = transform.Find( "MyTeam" ).Find( "Emblem" ).GetComponent<UISprite>();
		designHonor.AddGradeIcon( emblem );
		label = transform.Find( "MyTeam" ).Find( "Name" ).GetComponent<UILabel>();
		label.text = battleScene._battleData._player1Name;

		//적군쪽
		emblem = transform.Find( "EnemyTeam" ).Find( "Emblem" ).GetComponent<UISprite>();
		if( Global.Instance._GameData._isBattlePVE == true )
		{
			designHonor.AddMonsterIcon( emblem );
		}
		else
		{
			// In PVP, the enemy emblem uses the grade for the opponent's current honor point, and
			// it is left unset when no grade matches.
			DesignHonor enemyHonor = TableManager.Instance.GetDesignHonorByPoint( _battleScene._battleData._player2Obj._curHonorPoint );
			if( enemyHonor != null )
			{
				enemyHonor.AddGradeIcon( emblem );
			}
		}
		label = transform.Find( "EnemyTeam" ).Find( "Name" ).GetComponent<UILabel>();
		label.text = battleScene._battleData._player2Name;

		// Battle
		GameObject vs = transform.Find( "VS" ).Find( "Prefab_Battle_VS" ).gameObject;
		Spine.Unity.SkeletonAnimation skeletonAni = vs.GetComponent<Spine.Unity.SkeletonAnimation>();
		// Subscribes to the VS skeleton's events so EventCallBack receives the out event.
		skeletonAni.state.Event += EventCallBack;

		SpineAnimationSequence ani = vs.AddComponent<SpineAnimationSequence>();
		// SpineAnimationSequence is added at runtime to play the in clip and call
		// callbackAniComplete when it finishes.
		ani.Play( "in", callbackAniComplete );
	}

	private void callbackAniComplete( GameObject obj )
	{
		EndBattleStart();
	}

	public void EndBattleStart()
	{
		// Called by name through Unity's Invoke with zero delay, so BattleScene must keep a method
		// named exactly BattleStart.
		_battleScene.Invoke( "BattleStart", 0 );
		PopupManager.Instance.Close( gameObject, Define.PopupAnimation.None );
	}

	//------------------------------------------------------------------------------
	public override void Message( UIButton btn )
	{

	}

	//------------------------------------------------------------------------------
	private void EventCallBack( Spine.TrackEntry trackEntry, Spine.Event e )
	{
		// Event names are compared exactly; every other event is ignored.
		if( e.Data.Name.Equals( "out" ) == true )
		{
			transform.Find( "MyTeam" ).gameObject.SetActive( false );
			transform.Find( "EnemyTeam" ).gameObject.SetActive( false );
		}
	}
}
