/*
 * Fills the battle result damage meter popup. Each ally gets a card in the left grid. Enemies
 * either get cards in the right grid or, in a boss battle, share the single Boss panel. Both
 * InitPopup and InitPopupFix read the scene's BattleDamageMeter, call CalcMaxValue and decide
 * whether the fight counts as a boss battle. Then, for each starting unit, they spawn a Spine idle
 * model and set three sliders with number labels from the meter's per-slot data, where each
 * slider's fill is the unit's value divided by a side maximum held on the meter. Message closes
 * the popup on the Close button.
 */
using UnityEngine;

public class PopupBattleResultDamageMeter : PopupBase
{
	/// <summary>
	/// Scene passed to the last init call; the init methods read its battle data and its live enemy
	/// object list.
	/// </summary>
	private BattleScene _battleScene = null;

	//------------------------------------------------------------------------------
	public void InitPopup( BattleScene battleScene )
	{
		_battleScene = battleScene;

		BattleDamageMeter meter = _battleScene._battleData._battleDamageMeter;
		// With no meter recorded for the battle, the popup is left as the prefab built it: no
		// cards are added and nothing is hidden or shown.
		if( meter == null )
			return;

		// Runs before any slider is filled, since every fill below divides by _userMaxValue or
		// _enemyMaxValue on this meter.
		meter.CalcMaxValue();

		// Allies are built from the _L card prefab and enemies from the _R one; spinePrefab is the
		// Spine model placed inside each card or the Boss panel.
		GameObject player1Prefab = ResManager.GetObject("Prefab/Object/", "Prefab_BattleResult_DamageMeter_L");
		GameObject player2Prefab = ResManager.GetObject("Prefab/Object/", "Prefab_BattleResult_DamageMeter_R");
		GameObject spinePrefab = ResManager.GetObject( "SpineData/", "Prefab_ObjectSpine" );
		// Passed to every ObjectSpine.Init call below as the background sprite for the models.
		UISprite backgroundSpine = transform.Find( "Background" ).GetComponent<UISprite>();
		bool bIsBossBattle = false;
		// These three battle types count as boss battles outright, without looking at the enemies.
		if( meter._battleType == Battle.BattleType.Battle_NewBossMonster ||
			meter._battleType == Battle.BattleType.Battle_DimensionCube ||
			meter._battleType == Battle.BattleType.Battle_Other_Fortress_Boss ) // 보스 / 차원큐브 / 요새 보스
		{
			bIsBossBattle = true;
		}
		else if( meter._battleType == Battle.BattleType.Battle_Other_Open_Region ) //다른 세계
		{
			// In the open region, only a monster whose design marks it OtherWorldBoss makes this a
			// boss battle; other boss types do not count here.
			foreach( BattleGameObject battleObj in _battleScene._player2ObjectList )
			{
				if( battleObj._battleObj._data is Monster )
				{
					DesignMonster designMonster = (battleObj._battleObj._data as Monster).getDesignData();
					if( designMonster._isBoss == DesignMonster.BossType.OtherWorldBoss ) // 다른 세계 보스인 경우
					{
						bIsBossBattle = true;
						break;
					}
				} //if( battleObj._battleObj._data is Monster )
			} //foreach( BattleGameObject battleObj in _battleScene._player2ObjectList )
		}
		else // 보스 아님
		{
			// For every other battle type, any enemy monster with a boss type other than None is
			// enough, and enemy Characters never count. For example, with three enemy monsters
			// where the second is a boss, the flag is set on the second and the scan stops.
			foreach( BattleGameObject battleObj in _battleScene._player2ObjectList )
			{
				if( battleObj._battleObj._data is Monster )
				{
					DesignMonster designMonster = (battleObj._battleObj._data as Monster).getDesignData();
					if( designMonster._isBoss != DesignMonster.BossType.None ) // 보스인 경우
					{
						bIsBossBattle = true;
						break;
					}
				} //if( battleObj._battleObj._data is Monster )
			} //foreach( BattleGameObject battleObj in _battleScene._player2ObjectList )
		}

		// Scratch variables shared and reassigned by the three card loops below.
		GameObject newPrefab = null;
		BattleDamageMeterData damageMeterData = null;
		string spineFolderName = string.Empty;
		string spineDataName = string.Empty;
		UISlider battleSlider = null;
		UILabel valueLabel = null;

		// 아군
		UIScrollView player1ScrollView = transform.Find( "LeftScrollView" ).GetComponent<UIScrollView>();
		UIGrid player1Grid = player1ScrollView.transform.Find( "Grid" ).GetComponent<UIGrid>();
		// One card per unit the ally side started with, in list order. Each card is named after
		// the unit's _idx.
		foreach( BattleObject battleObj in _battleScene._battleData._initPlayer1ObjectList )
		{
			newPrefab = NGUITools.AddChild( player1Grid.gameObject, player1Prefab );
			newPrefab.name = battleObj._data._idx.ToString();

			// Spine folder and data names come from the design table of a Character or a Monster,
			// whichever the unit is.
			if( battleObj._data is Character )
			{
				DesignCharacter designCharacter = (battleObj._data as Character).getDesignData();
				spineFolderName = designCharacter._spineFolder;
				spineDataName = designCharacter._spineData;
			}
			else if( battleObj._data is Monster )
			{
				DesignMonster designMonster = (battleObj._data as Monster).getDesignData();
				spineFolderName = designMonster._spineFolder;
				spineDataName = designMonster._spineData;
			}

			// The model goes under the card's SpinePosition child and starts in the idle
			// animation.
			GameObject spineObj = NGUITools.AddChild( newPrefab.transform.Find( "SpinePosition" ).gameObject, spinePrefab );
			ObjectSpine objSpine = spineObj.GetComponent<ObjectSpine>();
			// Only ally models are flipped; enemy models keep their default facing.
			objSpine.SetFlipX( true ); //좌우 반전 시키기
			objSpine.Init( spineFolderName, spineDataName, ObjectSpine.Animation.idle, backgroundSpine );

			// 데미지 미터기
			damageMeterData = meter.GetData( true, battleObj._slot );
			// Meter data is looked up by side (true for allies) and slot. A unit with no entry
			// keeps its card and model, but its sliders and labels stay as the prefab set them.
			if( damageMeterData == null )
				continue;

			// Slider1, Slider2 and Slider3 show _attack, _damage and _healNotOver, each scaled
			// against the same ally maximum. For example, _attack 250 with _userMaxValue 1000
			// gives a fill of 0.25.
			battleSlider = newPrefab.transform.Find( "Slider1" ).GetComponent<UISlider>();
			battleSlider.value = damageMeterData._attack / (float)meter._userMaxValue;
			valueLabel = battleSlider.transform.Find( "Thumb" ).Find( "Label" ).GetComponent<UILabel>();
			// N0 prints the whole number with group separators and no decimals, for example 12,345
			// for 12345 under an English culture.
			valueLabel.text = string.Format( "{0:N0}", damageMeterData._attack );

			battleSlider = newPrefab.transform.Find( "Slider2" ).GetComponent<UISlider>();
			battleSlider.value = damageMeterData._damage / (float)meter._userMaxValue;
			valueLabel = battleSlider.transform.Find( "Thumb" ).Find( "Label" ).GetComponent<UILabel>();
			valueLabel.text = string.Format( "{0:N0}", damageMeterData._damage );

			battleSlider = newPrefab.transform.Find( "Slider3" ).GetComponent<UISlider>();
			battleSlider.value = damageMeterData._healNotOver / (float)meter._userMaxValue;
			valueLabel = battleSlider.transform.Find( "Thumb" ).Find( "Label" ).GetComponent<UILabel>();
			valueLabel.text = string.Format( "{0:N0}", damageMeterData._healNotOver );
		}
		// Lays out the newly added cards, then moves the scroll view back to its start.
		player1Grid.Reposition();
		player1ScrollView.ResetPosition();

		// 적
		UIScrollView player2ScrollView = transform.Find( "RightScrollView" ).GetComponent<UIScrollView>();
		UIGrid player2Grid = player2ScrollView.transform.Find( "Grid" ).GetComponent<UIGrid>();

		// In a boss battle, the right scroll view is hidden and the fixed Boss panel shows one
		// enemy instead of a card list.
		if( bIsBossBattle ) // 보스면
		{
			player2ScrollView.gameObject.SetActive( false );
			Transform player2BossTran = transform.Find( "Boss" );
			player2BossTran.gameObject.SetActive( true );
			foreach( BattleObject battleObj in _battleScene._battleData._initPlayer2ObjectList )
			{
				// The Boss panel itself is renamed after the enemy's _idx, since no new card is
				// created for it.
				player2BossTran.gameObject.name = battleObj._data._idx.ToString();

				if( battleObj._data is Character )
				{
					DesignCharacter designCharacter = (battleObj._data as Character).getDesignData();
					spineFolderName = designCharacter._spineFolder;
					spineDataName = designCharacter._spineData;
				}
				else if( battleObj._data is Monster )
				{
					DesignMonster designMonster = (battleObj._data as Monster).getDesignData();
					spineFolderName = designMonster._spineFolder;
					spineDataName = designMonster._spineData;
				}

				GameObject spineObj = NGUITools.AddChild( player2BossTran.Find( "SpinePosition" ).gameObject, spinePrefab );
				ObjectSpine objSpine = spineObj.GetComponent<ObjectSpine>();
				objSpine.Init( spineFolderName, spineDataName, ObjectSpine.Animation.idle, backgroundSpine );

				// 데미지 미터기
				damageMeterData = meter.GetData( false, battleObj._slot );
				// An enemy with no meter entry is passed over, and the next enemy is tried on the
				// same panel.
				if( damageMeterData == null )
					continue;

				battleSlider = player2BossTran.Find( "Slider1" ).GetComponent<UISlider>();
				// Enemy bars are scaled by _enemyMaxValue rather than the ally maximum.
				battleSlider.value = damageMeterData._attack / (float)meter._enemyMaxValue;
				valueLabel = battleSlider.transform.Find( "Thumb" ).Find( "Label" ).GetComponent<UILabel>();
				valueLabel.text = string.Format( "{0:N0}", damageMeterData._attack );

				battleSlider = player2BossTran.Find( "Slider2" ).GetComponent<UISlider>();
				battleSlider.value = damageMeterData._damage / (float)meter._enemyMaxValue;
				valueLabel = battleSlider.transform.Find( "Thumb" ).Find( "Label" ).GetComponent<UILabel>();
				valueLabel.text = string.Format( "{0:N0}", damageMeterData._damage );

				battleSlider = player2BossTran.Find( "Slider3" ).GetComponent<UISlider>();
				battleSlider.value = damageMeterData._healNotOver / (float)meter._enemyMaxValue;
				valueLabel = battleSlider.transform.Find( "Thumb" ).Find( "Label" ).GetComponent<UILabel>();
				valueLabel.text = string.Format( "{0:N0}", damageMeterData._healNotOver );
				// Stops after the first enemy whose meter data was found, so the panel shows that
				// one enemy's values.
				break;
			}
		}
		else
		{
			// Without a boss, every starting enemy gets its own unflipped card in the right grid,
			// filled like the ally cards but scaled by _enemyMaxValue.
			foreach( BattleObject battleObj in _battleScene._battleData._initPlayer2ObjectList )
			{
				newPrefab = NGUITools.AddChild( player2Grid.gameObject, player2Prefab );
				newPrefab.name = battleObj._data._idx.ToString();

				if( battleObj._data is Character )
				{
					DesignCharacter designCharacter = (battleObj._data as Character).getDesignData();
					spineFolderName = designCharacter._spineFolder;
					spineDataName = designCharacter._spineData;
				}
				else if( battleObj._data is Monster )
				{
					DesignMonster designMonster = (battleObj._data as Monster).getDesignData();
					spineFolderName = designMonster._spineFolder;
					spineDataName = designMonster._spineData;
				}

				GameObject spineObj = NGUITools.AddChild( newPrefab.transform.Find( "SpinePosition" ).gameObject, spinePrefab );
				ObjectSpine objSpine = spineObj.GetComponent<ObjectSpine>();
				objSpine.Init( spineFolderName, spineDataName, ObjectSpine.Animation.idle, backgroundSpine );

				// 데미지 미터기
				damageMeterData = meter.GetData( false, battleObj._slot );
				if( damageMeterData == null )
					continue;

				battleSlider = newPrefab.transform.Find( "Slider1" ).GetComponent<UISlider>();
				battleSlider.value = damageMeterData._attack / (float)meter._enemyMaxValue;
				valueLabel = battleSlider.transform.Find( "Thumb" ).Find( "Label" ).GetComponent<UILabel>();
				valueLabel.text = string.Format( "{0:N0}", damageMeterData._attack );

				battleSlider = newPrefab.transform.Find( "Slider2" ).GetComponent<UISlider>();
				battleSlider.value = damageMeterData._damage / (float)meter._enemyMaxValue;
				valueLabel = battleSlider.transform.Find( "Thumb" ).Find( "Label" ).GetComponent<UILabel>();
				valueLabel.text = string.Format( "{0:N0}", damageMeterData._damage );

				battleSlider = newPrefab.transform.Find( "Slider3" ).GetComponent<UISlider>();
				battleSlider.value = damageMeterData._healNotOver / (float)meter._enemyMaxValue;
				valueLabel = battleSlider.transform.Find( "Thumb" ).Find( "Label" ).GetComponent<UILabel>();
				valueLabel.text = string.Format( "{0:N0}", damageMeterData._healNotOver );
			}
			player2Grid.Reposition();
			player2ScrollView.ResetPosition();
		}
	}

	/// <summary>
	/// Same flow as InitPopup, with three differences in what is read. The model background is the
	/// BG2 sprite under Background, Slider3 shows _heal instead of _healNotOver, and every slider,
	/// ally or enemy, is divided by _userMaxValue.
	/// </summary>
	public void InitPopupFix( BattleScene battleScene )
	{
		_battleScene = battleScene;

		BattleDamageMeter meter = _battleScene._battleData._battleDamageMeter;
		if( meter == null )
			return;

		meter.CalcMaxValue();

		GameObject player1Prefab = ResManager.GetObject("Prefab/Object/", "Prefab_BattleResult_DamageMeter_L");
		GameObject player2Prefab = ResManager.GetObject("Prefab/Object/", "Prefab_BattleResult_DamageMeter_R");
		GameObject spinePrefab = ResManager.GetObject( "SpineData/", "Prefab_ObjectSpine" );
		// Background sprite is taken one level deeper than in InitPopup.
		UISprite backgroundSpine = transform.Find( "Background" ).Find( "BG2" ).GetComponent<UISprite>();
		bool bIsBossBattle = false;
		if( meter._battleType == Battle.BattleType.Battle_NewBossMonster ||
			meter._battleType == Battle.BattleType.Battle_DimensionCube ||
			meter._battleType == Battle.BattleType.Battle_Other_Fortress_Boss ) // 보스 / 차원큐브 / 요새 보스
		{
			bIsBossBattle = true;
		}
		else if( meter._battleType == Battle.BattleType.Battle_Other_Open_Region ) //다른 세계
		{
			foreach( BattleGameObject battleObj in _battleScene._player2ObjectList )
			{
				if( battleObj._battleObj._data is Monster )
				{
					DesignMonster designMonster = (battleObj._battleObj._data as Monster).getDesignData();
					if( designMonster._isBoss == DesignMonster.BossType.OtherWorldBoss ) // 다른 세계 보스인 경우
					{
						bIsBossBattle = true;
						break;
					}
				} //if( battleObj._battleObj._data is Monster )
			} //foreach( BattleGameObject battleObj in _battleScene._player2ObjectList )
		}
		else // 보스 아님
		{
			foreach( BattleGameObject battleObj in _battleScene._player2ObjectList )
			{
				if( battleObj._battleObj._data is Monster )
				{
					DesignMonster designMonster = (battleObj._battleObj._data as Monster).getDesignData();
					if( designMonster._isBoss != DesignMonster.BossType.None ) // 보스인 경우
					{
						bIsBossBattle = true;
						break;
					}
				} //if( battleObj._battleObj._data is Monster )
			} //foreach( BattleGameObject battleObj in _battleScene._player2ObjectList )
		}

		GameObject newPrefab = null;
		BattleDamageMeterData damageMeterData = null;
		string spineFolderName = string.Empty;
		string spineDataName = string.Empty;
		UISlider battleSlider = null;
		UILabel valueLabel = null;

		// 아군
		UIScrollView player1ScrollView = transform.Find( "LeftScrollView" ).GetComponent<UIScrollView>();
		UIGrid player1Grid = player1ScrollView.transform.Find( "Grid" ).GetComponent<UIGrid>();
		foreach( BattleObject battleObj in _battleScene._battleData._initPlayer1ObjectList )
		{
			newPrefab = NGUITools.AddChild( player1Grid.gameObject, player1Prefab );
			newPrefab.name = battleObj._data._idx.ToString();

			if( battleObj._data is Character )
			{
				DesignCharacter designCharacter = (battleObj._data as Character).getDesignData();
				spineFolderName = designCharacter._spineFolder;
				spineDataName = designCharacter._spineData;
			}
			else if( battleObj._data is Monster )
			{
				DesignMonster designMonster = (battleObj._data as Monster).getDesignData();
				spineFolderName = designMonster._spineFolder;
				spineDataName = designMonster._spineData;
			}

			GameObject spineObj = NGUITools.AddChild( newPrefab.transform.Find( "SpinePosition" ).gameObject, spinePrefab );
			ObjectSpine objSpine = spineObj.GetComponent<ObjectSpine>();
			objSpine.SetFlipX( true ); //좌우 반전 시키기
			objSpine.Init( spineFolderName, spineDataName, ObjectSpine.Animation.idle, backgroundSpine );

			// 데미지 미터기
			damageMeterData = meter.GetData( true, battleObj._slot );
			if( damageMeterData == null )
				continue;

			battleSlider = newPrefab.transform.Find( "Slider1" ).GetComponent<UISlider>();
			battleSlider.value = damageMeterData._attack / (float)meter._userMaxValue;
			valueLabel = battleSlider.transform.Find( "Thumb" ).Find( "Label" ).GetComponent<UILabel>();
			valueLabel.text = string.Format( "{0:N0}", damageMeterData._attack );

			battleSlider = newPrefab.transform.Find( "Slider2" ).GetComponent<UISlider>();
			battleSlider.value = damageMeterData._damage / (float)meter._userMaxValue;
			valueLabel = battleSlider.transform.Find( "Thumb" ).Find( "Label" ).GetComponent<UILabel>();
			valueLabel.text = string.Format( "{0:N0}", damageMeterData._damage );

			battleSlider = newPrefab.transform.Find( "Slider3" ).GetComponent<UISlider>();
			// Slider3 here shows the full _heal value rather than _healNotOver.
			battleSlider.value = damageMeterData._heal / (float)meter._userMaxValue;
			valueLabel = battleSlider.transform.Find( "Thumb" ).Find( "Label" ).GetComponent<UILabel>();
			valueLabel.text = string.Format( "{0:N0}", damageMeterData._heal );
		}
		player1Grid.Reposition();
		player1ScrollView.ResetPosition();

		// 적
		UIScrollView player2ScrollView = transform.Find( "RightScrollView" ).GetComponent<UIScrollView>();
		UIGrid player2Grid = player2ScrollView.transform.Find( "Grid" ).GetComponent<UIGrid>();

		if( bIsBossBattle ) // 보스면
		{
			player2ScrollView.gameObject.SetActive( false );
			Transform player2BossTran = transform.Find( "Boss" );
			player2BossTran.gameObject.SetActive( true );
			foreach( BattleObject battleObj in _battleScene._battleData._initPlayer2ObjectList )
			{
				player2BossTran.gameObject.name = battleObj._data._idx.ToString();

				if( battleObj._data is Character )
				{
					DesignCharacter designCharacter = (battleObj._data as Character).getDesignData();
					spineFolderName = designCharacter._spineFolder;
					spineDataName = designCharacter._spineData;
				}
				else if( battleObj._data is Monster )
				{
					DesignMonster designMonster = (battleObj._data as Monster).getDesignData();
					spineFolderName = designMonster._spineFolder;
					spineDataName = designMonster._spineData;
				}

				GameObject spineObj = NGUITools.AddChild( player2BossTran.Find( "SpinePosition" ).gameObject, spinePrefab );
				ObjectSpine objSpine = spineObj.GetComponent<ObjectSpine>();
				objSpine.Init( spineFolderName, spineDataName, ObjectSpine.Animation.idle, backgroundSpine );

				// 데미지 미터기
				damageMeterData = meter.GetData( false, battleObj._slot );
				if( damageMeterData == null )
					continue;

				battleSlider = player2BossTran.Find( "Slider1" ).GetComponent<UISlider>();
				// Enemy bars in this method divide by _userMaxValue, so ally and enemy bars share
				// one scale.
				battleSlider.value = damageMeterData._attack / (float)meter._userMaxValue;
				valueLabel = battleSlider.transform.Find( "Thumb" ).Find( "Label" ).GetComponent<UILabel>();
				valueLabel.text = string.Format( "{0:N0}", damageMeterData._attack );

				battleSlider = player2BossTran.Find( "Slider2" ).GetComponent<UISlider>();
				battleSlider.value = damageMeterData._damage / (float)meter._userMaxValue;
				valueLabel = battleSlider.transform.Find( "Thumb" ).Find( "Label" ).GetComponent<UILabel>();
				valueLabel.text = string.Format( "{0:N0}", damageMeterData._damage );

				battleSlider = player2BossTran.Find( "Slider3" ).GetComponent<UISlider>();
				battleSlider.value = damageMeterData._heal / (float)meter._userMaxValue;
				valueLabel = battleSlider.transform.Find( "Thumb" ).Find( "Label" ).GetComponent<UILabel>();
				valueLabel.text = string.Format( "{0:N0}", damageMeterData._heal );
				// As in InitPopup, only the first enemy with meter data fills the Boss panel.
				break;
			}
		}
		else
		{
			foreach( BattleObject battleObj in _battleScene._battleData._initPlayer2ObjectList )
			{
				newPrefab = NGUITools.AddChild( player2Grid.gameObject, player2Prefab );
				newPrefab.name = battleObj._data._idx.ToString();

				if( battleObj._data is Character )
				{
					DesignCharacter designCharacter = (battleObj._data as Character).getDesignData();
					spineFolderName = designCharacter._spineFolder;
					spineDataName = designCharacter._spineData;
				}
				else if( battleObj._data is Monster )
				{
					DesignMonster designMonster = (battleObj._data as Monster).getDesignData();
					spineFolderName = designMonster._spineFolder;
					spineDataName = designMonster._spineData;
				}

				GameObject spineObj = NGUITools.AddChild( newPrefab.transform.Find( "SpinePosition" ).gameObject, spinePrefab );
				ObjectSpine objSpine = spineObj.GetComponent<ObjectSpine>();
				objSpine.Init( spineFolderName, spineDataName, ObjectSpine.Animation.idle, backgroundSpine );

				// 데미지 미터기
				damageMeterData = meter.GetData( false, battleObj._slot );
				if( damageMeterData == null )
					continue;

				battleSlider = newPrefab.transform.Find( "Slider1" ).GetComponent<UISlider>();
				battleSlider.value = damageMeterData._attack / (float)meter._userMaxValue;
				valueLabel = battleSlider.transform.Find( "Thumb" ).Find( "Label" ).GetComponent<UILabel>();
				valueLabel.text = string.Format( "{0:N0}", damageMeterData._attack );

				battleSlider = newPrefab.transform.Find( "Slider2" ).GetComponent<UISlider>();
				battleSlider.value = damageMeterData._damage / (float)meter._userMaxValue;
				valueLabel = battleSlider.transform.Find( "Thumb" ).Find( "Label" ).GetComponent<UILabel>();
				valueLabel.text = string.Format( "{0:N0}", damageMeterData._damage );

				battleSlider = newPrefab.transform.Find( "Slider3" ).GetComponent<UISlider>();
				battleSlider.value = damageMeterData._heal / (float)meter._userMaxValue;
				valueLabel = battleSlider.transform.Find( "Thumb" ).Find( "Label" ).GetComponent<UILabel>();
				valueLabel.text = string.Format( "{0:N0}", damageMeterData._heal );
			}
		}
		// Runs after either enemy branch, including the boss branch where the right scroll view
		// was hidden.
		player2Grid.Reposition();
		player2ScrollView.ResetPosition();
	}

	//------------------------------------------------------------------------------
	public override void Message( UIButton btn )
	{
		// Only the Close button is handled; it closes this popup with no animation.
		if( btn.gameObject.name.Equals( "Close" ) )
		{
			PopupManager.Instance.Close( gameObject, Define.PopupAnimation.None );
		}
	}
}
