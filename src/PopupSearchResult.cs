/*
 * Shows the outcome of one explore run for a world and character, and decides what follows when
 * the popup closes. InitPopup stores the ids and the "before" discovery values, then fills the
 * character card, turns, success count, monster and dungeon rates, the first-explore reward, the
 * reward item slots and an inventory-full warning. ClosePopup compares the stored before-values
 * with the world's current find fields and reacts to the first new discovery, in the order
 * dungeon, monster, essence, event essence. When nothing was newly found, it plays the world open
 * effect instead. With Retry it runs several checks and, if they pass, sends a new explore request
 * for the same world and character.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PopupSearchResult : PopupBase
{
	/// <summary>
	/// Kept from InitPopup so ClosePopup can spot new discoveries and a retry can resend for the
	/// same world and character.
	/// </summary>
	int _worldID = 0;
	long _characterIdx = 0;
	int _characterID = 0;
	int _beforeFindDungeonId = 0;
	int _beforeFindMonsterId = 0;
	long _beforeFindEssenceIdx = 0;
	/// <summary>
	/// Discovery state as it stood before this explore. Zero means nothing had been found, which is
	/// the condition ClosePopup tests.
	/// </summary>
	long _beforeFindEventEssenceIdx = 0;

	/// <summary>
	/// Passed to the monster and dungeon rate queries.
	/// </summary>
	World _prevWorld = null;

	World _world = null;	

	public PopupSearchResult()
	{
	
	}
   
	public void InitPopup( int worldID, long charIdx, int charID, List<ItemReportTownPramOutPutData> itemList, int beforeFindDungeonId, int beforeFindMonsterId, long beforeFindEssenceIdx, long beforeFindEventEssenceIdx, bool isFirstExplore, World prevWorld )
	{
		_worldID = worldID;
		_characterIdx = charIdx;
		_characterID = charID;
		_beforeFindDungeonId = beforeFindDungeonId;
		_beforeFindMonsterId = beforeFindMonsterId;
		_beforeFindEssenceIdx = beforeFindEssenceIdx;
		_beforeFindEventEssenceIdx = beforeFindEventEssenceIdx;
		_prevWorld = prevWorld;

		_world = Global.Instance.GetInventory().GetWorld(worldID);

		// With no world or no character the popup stays blank, but ClosePopup still reads _world,
		// so it checks for a null world before the discovery checks.
		if ( _world == null ) {
			return;
		}

		// With no character the popup shows no content, but the ids are already stored for
		// ClosePopup.
		if ( charIdx == 0 ) {
			return;
		}

		UILabel label = null;
		//캐릭터
		GameObject prefabCharacter = ResManager.GetObject( "Prefab/Object/", "Prefab_CharacterCard" );
    	GameObject goCharacter = NGUITools.AddChild( this.transform.Find("Character").gameObject, prefabCharacter );
		Character chara = Global.Instance.GetInventory().GetCharacterData( charIdx );
		CharacterCard card = goCharacter.GetComponent< CharacterCard >();
		card.setCard(chara, BaseCard.CardType.Character_Search_Result, false, null);

		//탐색 턴수
		int value = Global.Instance.GetInventory().GetExploreTurn( worldID, charIdx );
		label = this.transform.Find("SearchTurn").GetComponent<UILabel>();
		// The label's own text serves as the format string and is replaced by the result.
		label.text = string.Format( label.text, value );

		//탐색에 의한 자원획득 개수
		int expValue = Global.Instance.GetInventory().GetExploreSuccessCount( worldID, charIdx );
		label = this.transform.Find("SearchItem").GetComponent<UILabel>();
		label.text = string.Format( TableManager.String( 51268 ), expValue );

		//탐색에 의한 몬스터 찾을 확률
		int monsterRate = Global.Instance.GetInventory().GetExploreMonsterRate( worldID, charIdx, _prevWorld );
		label = this.transform.Find("SearchChance").GetComponent<UILabel>();
		// Rates come as integers in hundredths, so 2550 shows as 25.5.
		label.text = string.Format( label.text, monsterRate / 100.0f );
		
		//탐색에 의한 던젼 발견 확률
		int dugenRate = Global.Instance.GetInventory().GetExploreDungeonRate( worldID, charIdx, _prevWorld );
		label = this.transform.Find("SearchDangerous").GetComponent<UILabel>();
		label.text = string.Format( label.text, dugenRate / 100.0f );

		//기본 보상 칭호 이펙트
		int reward = 0;
		// The Reputation reward stays 0 when the world design has no such key, and then the
		// first-explore reward is not shown.
		if( true == _world.GetDesignWorld()._rewardItemList.ContainsKey( (int)DesignWorld.RewardType.Reputation ) )
		{
			_world.GetDesignWorld()._rewardItemList.TryGetValue( (int)DesignWorld.RewardType.Reputation, out reward );
		}

		if( true == isFirstExplore && 0 < reward )
		{
			GameObject firstReward = this.transform.Find("FirstSearchReward").gameObject;
			firstReward.SetActive( true );
			label = firstReward.transform.Find("Label").GetComponent<UILabel>();
			label.text = string.Format( label.text, reward );
		}
		
		// Ten fixed slots. Each reward item takes the next slot in list order.
		Transform rewardSet = this.transform.Find("RewardItem").Find("ItemSet");
		List<Transform> transList = new List<Transform>();
		transList.Add( rewardSet.Find("Position1") );
		transList.Add( rewardSet.Find("Position2") );
		transList.Add( rewardSet.Find("Position3") );
		transList.Add( rewardSet.Find("Position4") );
		transList.Add( rewardSet.Find("Position5") );
		transList.Add( rewardSet.Find("Position6") );
		transList.Add( rewardSet.Find("Position7") );
		transList.Add( rewardSet.Find("Position8") );
		transList.Add( rewardSet.Find("Position9") );
		transList.Add( rewardSet.Find("Position10") );

		int listCount = 0;

		GameObject prefabITemCard = ResManager.GetObject( "Prefab/Object/", "Prefab_ItemCard" );
		foreach( ItemReportTownPramOutPutData res in itemList )
		{
			GameObject cardObj = NGUITools.AddChild( transList[ listCount++ ].gameObject, prefabITemCard );
			ItemCard itemCard = cardObj.GetComponent< ItemCard >();
			Item item = new Item();
			item._designId = res._designId;
	        item._count = res._count;
			item._isCondition = true;
            item._isRumor = res._isRumor;
	        itemCard.setCard(item, BaseCard.CardType.Item_Explore, false, null);
		}
		
		int max = Global.Instance._GameData.getItemInventoryMax();
		int curCount = Global.Instance._GameData._inventory.GetItemCount();
		// When the inventory is full, Close and Retry are hidden and the warning shows the current
		// count and the maximum. Otherwise the warning is hidden.
		if( max <= curCount )
		{
			this.transform.Find("Close").gameObject.SetActive( false );
			this.transform.Find("Retry").gameObject.SetActive( false );
			label = this.transform.Find("Warning").Find("Label").GetComponent< UILabel >();
			label.text = string.Format( TableManager.String( 52540 ), curCount, max ); 
			this.transform.Find("Warning").gameObject.SetActive( true );
		}
		else
		{
			this.transform.Find("Warning").gameObject.SetActive( false );
		}

		SoundManager.Instance.PlaySE( Sound.SE___UI_Reward );
	}

	private void ClosePopup( bool isRetry )
	{
		// Discovery popups open only when the current scene is a WorldScene.
		bool isMovePopup = ( SceneDirector.GetCurScene() as WorldScene ) != null;
		bool closeEffect = false;

		//신규발견 던젼이면 팝업
		if( null == _world )
		{
			closeEffect = true;
		}
		else if( 0 == _beforeFindDungeonId && 0 < _world._findDungeonId )
		{
			// WorldScene으로 들어가는 방법에 따라 
			// WWWGetMyWorldTown에서 뷰를 열수도 있는데, 플래그로 여기서 바로 열지를 나눔

			//서버 10초 딜레이 때문에 찾은 시간은 서버 시간으로 비교

			TimeSpan gap = _world._findDungeonLimit - DateTime.UtcNow.AddHours( 9 );
			// Popups and progress happen only while the find limit is still ahead. An expired find
			// does nothing here and leaves closeEffect false.
			if( 0 < gap.TotalMilliseconds )
			{
				if( true == isMovePopup )
				{
					DesignDungeon design = TableManager.Instance.GetDungeon( _world._findDungeonId );
					// Normal and Special dungeons open the occupy popup. Special ones also open
					// the fallen or the special effect popup, depending on
					// CheckDungeonFallenEvent. Fortress dungeons get their own occupy popup.
					if( DesignDungeon.Type.Normal == design._type || DesignDungeon.Type.Special == design._type )
					{
						PopupDungeonOccupy popup = PopupManager.Instance.Show<PopupDungeonOccupy>(  PopupManager.PopupType.DungeonOccupy, Define.PopupAnimation.Open, true );
						popup.InitPopup( _world._worldId, _world._findDungeonId );

						if( DesignDungeon.Type.Special == design._type )
						{
							if( true == TableManager.Instance.CheckDungeonFallenEvent( _world._findDungeonId ) )
							{
								PopupFXFallenDungeon fallenPopup = PopupManager.Instance.Show< PopupFXFallenDungeon >( PopupManager.PopupType.FX_Fallen_Dungeon, Define.PopupAnimation.Open, true );
								fallenPopup.InitPopup( _world._findDungeonId );	
							}
							else
							{
								PopupFXSpecialDungeon fallenPopup = PopupManager.Instance.Show< PopupFXSpecialDungeon >( PopupManager.PopupType.FX_Special_Dungeon, Define.PopupAnimation.Open, true );
								fallenPopup.InitPopup( _world._findDungeonId );
							}
						}
					}
					else if( DesignDungeon.Type.Fortress == design._type )
					{
						PopupDungeonFortressOccupy popup = PopupManager.Instance.Show<PopupDungeonFortressOccupy>(  PopupManager.PopupType.DungeonFortressOccupy, Define.PopupAnimation.Open, true );
						popup.InitPopup( _world._worldId, _world._findDungeonId );
					}
				}

				//미션 진행
				WWWMissionProgress.SendProgress( DesignMission.Condition.Find_Dungeon, 1, false, 0 );
				UnionManager.Instance.SendProgress( DesignUnion.Condition.Find_Dungeon, 0, 1, false );
}
		}//신규발견 몬스터면 팝업
		else if( 0 == _beforeFindMonsterId && 0 < _world._findMonsterId )
		{
			TimeSpan gap = _world._findMonsterLimit - DateTime.UtcNow.AddHours( 9 );
			if( 0 < gap.TotalMilliseconds )
			{
				DesignMonster design = TableManager.Instance.GetMonster( _world._findMonsterId );
				if( null != design && true == isMovePopup )
				{
					// A zero _isBoss opens the find-monster popup. Any other value opens the boss
					// encounter popup.
					if( 0 == design._isBoss )
					{
						PopupFindMonster popup = PopupManager.Instance.Show< PopupFindMonster >( PopupManager.PopupType.FindMonster, Define.PopupAnimation.Open, true );	
						popup.InitPopup( _world );
					}
					else
					{
						PopupBossEncounter popup = PopupManager.Instance.Show< PopupBossEncounter >( PopupManager.PopupType.BossEncounter, Define.PopupAnimation.Open, true );	
						popup.InitPopup( _worldID, false );
					}
				}
			}
		}
		else if( 0 == _beforeFindEssenceIdx && 0 < _world._findEssenceIdx )
		{
			// The essence is fetched through a request flagged to open its own popup and show an
			// indicator.
			WWWGetEssence www = WebConnector.Instance.Add<WWWGetEssence>();
			www._inputParam._idxList.Add( _world._findEssenceIdx );
			www._inputParam._openPopup = true;
			www.isCreateIndicator = true;
			www.Req();
			
			//미션 진행
			WWWMissionProgress.SendProgress( DesignMission.Condition.Find_Essence, 1, false, 0 );
		}
		else if( 0 == _beforeFindEventEssenceIdx && 0 < _world._eventEssenceIdx )
		{
			WWWGetEventEssenceDetail www = WebConnector.Instance.Add<WWWGetEventEssenceDetail>();
			www._inputParam._eventEssenceIdx = _world._eventEssenceIdx;
			www.isCreateIndicator = true;
			www.Req();
		}
		else
		{
			closeEffect = true;
		}
		
		// Runs only for a null world or when nothing new was found. The effect method is invoked
		// by name after 0.2 seconds.
		if( true == closeEffect )
		{
			WorldScene wScene = SceneDirector.GetCurScene() as WorldScene;
			if( null != wScene ){
				wScene.GetWorldManager().Invoke("OpenEffect", 0.2f );
			}
		}

		
		if( true == isRetry )
		{
			//재탐색
			if(Global.Instance._GameData.isItemFull(0))
			{
				InstanceMsg.Instance.AddMsg(TableManager.String(52740), InstanceMsg.Position.Top, 1.0f);
				return;
			}
			else
			{
				int worldCount = Global.Instance.GetInventory().GetSearchWorldCount();
				int worldMaxCount = Global.Instance.GetInventory().GetMaxSearchWorldCount();
				if( worldCount >= worldMaxCount )
				{
					InstanceMsg.Instance.AddMsg( TableManager.String( 53541 ), InstanceMsg.Position.Top, 1.0f );
					PopupManager.Instance.Close( this.gameObject, Define.PopupAnimation.None );
					return;
				}
				World selectWorld = Global.Instance.GetInventory().GetWorld(_worldID);
				if( null == selectWorld )
				{
					PopupManager.Instance.Close( this.gameObject, Define.PopupAnimation.None );
					return;
				}
				DesignWorld design = selectWorld.GetDesignWorld();
				Character chara = Global.Instance.GetInventory().GetCharacterData( _characterIdx );

				if( design._needMobilityStat > chara.getMobility() )
				{
					InstanceMsg.Instance.AddMsg( TableManager.String( 53542 ), InstanceMsg.Position.Top, 1.0f );
					return;
				}

				// While a previous explore is flagged, only a message is shown, and the popup then
				// closes without sending a request.
				if( true == WWWExploreWorld._prevExplore )
				{
					InstanceMsg.Instance.AddMsg( 53586, InstanceMsg.Position.Top, 1.0f );
				}				
				else
				{
					// 중복탐색 빨라짐 디비 부하 방지
					if(selectWorld._charIdx > 0)
					{
						InstanceMsg.Instance.AddMsg( 53506, InstanceMsg.Position.Top, 1.0f );
						return;
					}
					WWWExploreWorld www = WebConnector.Instance.Add<WWWExploreWorld>();
					// _world may be null if the world was missing at init, and then idx 0 is sent.
					www._inputParam._worldIdx = _world != null ? _world._idx : 0;
					www._inputParam._worldId = _worldID;
					www._inputParam._charIdx = _characterIdx;
					www._inputParam._charId = _characterID;
					www.Req();
				}
			}
		}

		// Reached after a plain close or after a retry request was sent or skipped. The popup
		// closes without animation.
		PopupManager.Instance.Close( this.gameObject, Define.PopupAnimation.None );
	}
	
	public override void Message( UIButton btn )
	{
		if( btn.gameObject.name.Equals( "Close" ) )
		{
			ClosePopup( false );
		}
		else if( btn.gameObject.name.Equals( "Retry" ) )
		{
			ClosePopup( true );
		}
		else if( btn.gameObject.name.Equals( "GoInvenBtn" ) )
		{
			// The item info popup opens first, then ClosePopup(false) still runs the discovery
			// checks.
			PopupItemInfo popup = PopupManager.Instance.Show<PopupItemInfo>( PopupManager.PopupType.ItemInfo,Define.PopupAnimation.Open, true );
			popup.InitPopup(false);

			ClosePopup( false );
		}
	}
}
