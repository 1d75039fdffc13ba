/*
 * Shows the player's owned dungeons as a scrolling list of cards and a detail panel for the
 * selected one, and routes button presses to other popups. InitPopup must run first: it finds the
 * UI objects, fills the count label and builds the list. Building the list selects the first card,
 * and selection fills the detail panel and production slots. The selected dungeon index in
 * _selectDungeonIdx is shared by the button handlers, the detail view and the production tabs.
 * Active dungeon events replace the normal card text and detail panel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PopupDungeonManage : PopupBase
{
	/// <summary>
	/// Tabs for the production area; Size is not a real tab and marks that none has been chosen
	/// yet.
	/// </summary>
	public enum Production : int
	{
		Resource = 0,
		Relic,
		Size
	}

	/// <summary>
	/// The three monster slot cards in the detail panel, in slot order; index i matches child
	/// "Monster{i+1}" and dungeon._monSlot{i+1}.
	/// </summary>
	List<MonsterCard> _monsterCard = new List<MonsterCard>();				
	/// <summary>
	/// Hidden template cloned once per dungeon into _grid.
	/// </summary>
	GameObject		_prefab				= null;
	UIScrollView	_scrollView			= null;
	UIGrid			_grid				= null;
	Transform		_dungeonInfoForm	= null;
	GameObject		_moveDungeon		= null;

	/// <summary>
	/// Dungeon index of the selected card; 0 until a card is selected, which the MoveDungeon
	/// handler treats as nothing selected.
	/// </summary>
	long					_selectDungeonIdx		= 0;
	CharacterCard 			_characterCard			= null;
	UILabel					_dungeonCountLabel		= null;
	
	/// <summary>
	/// Starts as Size so the first detail view falls back to the Resource tab; after that the
	/// chosen tab is kept across selections.
	/// </summary>
	Production				_curProduction			= Production.Size;

	/// <summary>
	/// Format text of the Demand label, taken from the first card ever built and reused for every
	/// later card and rebuild.
	/// </summary>
	string					_formatDemand			= string.Empty;
	
	/// <summary>
	/// The "Sellect" highlight object of the selected card, kept so it can be hidden when another
	/// card is chosen.
	/// </summary>
	GameObject				_prevDungeon			= null;
	
	/// <summary>
	/// Must be called before any other method here, since every UI field is null until it runs.
	/// </summary>
	public void InitPopup()
	{
		// NGUI
		_prefab					= transform.Find( "Prefab_Dungeon" ).gameObject;
		_scrollView				= transform.Find( "ScrollView" ).GetComponent< UIScrollView >();
		_grid					= _scrollView.transform.Find( "Grid" ).GetComponent< UIGrid >();
		_dungeonInfoForm		= transform.Find( "DungeonInfo" );
		_moveDungeon			= transform.Find( "MoveDungeon" ).gameObject;
		// The move button stays hidden until a dungeon is selected.
		_moveDungeon.SetActive( false );

		// 몬스터 카드 정보를 들여온다.
		for(int i = 0; i < 3; i++)
		{
			// Each card's GameObject also gets a button message below, so onMonster receives the
			// button on the card itself.
			MonsterCard card = _dungeonInfoForm.Find( "MonsterInfo" ).Find( "Monster" + (i+1) ).Find( "Card" ).GetComponentInChildren< MonsterCard >();
			_monsterCard.Add( card );

			SceneDirector.BuildButtonMessage( card.gameObject, this, "onMonster" );
		}
		
		// 캐릭터 카드
		_characterCard = _dungeonInfoForm.Find("CharacterInfo").Find("Card").GetChild(0).GetComponent< CharacterCard >();
		// Clicking the character card routes to onCharacter.
		SceneDirector.BuildButtonMessage( _characterCard.gameObject, this, "onCharacter" );

		// 던전 수
		_dungeonCountLabel = transform.Find( "MaxDungeonCount" ).GetComponent< UILabel >();
		
		// 던전 수설정
		UpdateDungeonCount();

		// 던전 리스트 설정
		InitDungeonList();
	}

	/// <summary>
	/// Opens the monster popup for the selected dungeon; it does nothing if the pressed object has
	/// no MonsterCard or the owner lookup finds no dungeon for _selectDungeonIdx.
	/// </summary>
	void onMonster( UIButton btn )
	{
		MonsterCard Monster =btn.gameObject.GetComponent< MonsterCard >();
		Dungeon dungeon = Global.Instance.GetInventory().GetDungeonOnlyOwner( _selectDungeonIdx );

		if( null == Monster )
			return;
		
		if( dungeon == null )
			return;
		
		PopupDungeonMonster popup = PopupManager.Instance.Show< PopupDungeonMonster >( PopupManager.PopupType.DungeonMonster, Define.PopupAnimation.Open, true );
		popup.InitPopup( dungeon, true );
	}

	/// <summary>
	/// Same pattern as onMonster, but opens the character popup.
	/// </summary>
	void onCharacter( UIButton btn )
	{
		CharacterCard card =btn.gameObject.GetComponent< CharacterCard >();
		Dungeon dungeon = Global.Instance.GetInventory().GetDungeonOnlyOwner( _selectDungeonIdx );
		
		if( null == card )
			return;
		
		if( dungeon == null )
			return;
		
		PopupDungeonCharacter popup = PopupManager.Instance.Show< PopupDungeonCharacter >( PopupManager.PopupType.DungeonCharacter, Define.PopupAnimation.Open, true );
		popup.InitPopup( dungeon, true );
	}

	/// <summary>
	/// Returns without work if InitPopup has not yet found the label.
	/// </summary>
	public void UpdateDungeonCount()
	{
		if( null == _dungeonCountLabel )
			return;

		int dungeonCount = Global.Instance.GetInventory().GetDungeonCount();
		int maxDungeonCount = Global.Instance.GetInventory().GetMaxDungeonCount();

		// A full inventory (count at or above max) uses a different table string than one with
		// room left; both get count and max as arguments.
		if( dungeonCount >= maxDungeonCount )
		{
			_dungeonCountLabel.text = string.Format( TableManager.String( 52078 ), dungeonCount, maxDungeonCount );
		}
		else
		{
			_dungeonCountLabel.text = string.Format( TableManager.String( 52077 ), dungeonCount, maxDungeonCount );
		}
	}
	
	/// <summary>
	/// Rebuilds every card from the inventory, sets per-card badges and then selects the first
	/// card.
	/// </summary>
	public void InitDungeonList()
	{
		// Old cards are removed first so repeated calls do not stack duplicates.
		Util.RemoveChild( _grid.transform, true );
		
		List< Dungeon > dungeonList = Global.Instance.GetInventory().getDungeonList();
		
		// With no dungeons, the detail panel and move button are hidden and only the NoDungeon
		// object is shown.
		if( dungeonList.Count == 0 )
		{
			_dungeonInfoForm.gameObject.SetActive( false );
			_moveDungeon.gameObject.SetActive( false );

			transform.Find( "NoDungeon" ).gameObject.SetActive( true );
			return;
		}
		
		transform.Find( "NoDungeon" ).gameObject.SetActive( false );
		
		// NGUI
		UISprite attributeSprite	= null;
		UILabel	gradeLabel			= null;
		GameObject cardObject		= null;
		
		// Etc
		DesignDungeon		dungeonDesign		= null;

		// Reused for each dungeon: the three monster slot indexes in slot order.
		List< long > 	listMonsterIdx	= new List< long >();
		int 			monsterStyleSum	= 0;
		Monster			monster			= null;
		DesignMonster	monsterDesign	= null;
		DesignMonsterConditionPenalty monsterConditionDesign = null;

		// The first card's button, selected once the list is built.
		UIButton firstButton = null;
		foreach( Dungeon dungeon in dungeonList)
		{
			dungeonDesign = dungeon.GetDesignDungeon();
			DesignDungeonGrade gradeDesign = dungeonDesign.GetDesignDungeonGrade();
			cardObject = NGUITools.AddChild( _grid.gameObject, _prefab );
			cardObject.SetActive( true );
			// The card is named by the dungeon index; SelectDungeon parses it back with
			// long.Parse.
			cardObject.name = dungeon._idx.ToString();
			if(firstButton == null)
			{
				firstButton = cardObject.GetComponent<UIButton>();
			}
			
			// gradeLabel is reused for every label on the card, not only the grade.
			gradeLabel = cardObject.transform.Find( "Grade" ).GetComponent< UILabel >();
			gradeLabel.text = TableManager.String(gradeDesign._name);
			attributeSprite = cardObject.transform.Find( "Attribute" ).GetComponent< UISprite >();
			attributeSprite.spriteName = dungeonDesign.GetAttributeSpriteName();
			
			gradeLabel = cardObject.transform.Find( "Name" ).GetComponent< UILabel >();
			gradeLabel.text = TableManager.String(dungeonDesign._name);
			
			// Each fresh clone still holds the prefab's format text, so these labels format their
			// own text with the dungeon's value.
			gradeLabel = cardObject.transform.Find( "Size" ).GetComponent< UILabel >();
			gradeLabel.text = string.Format( gradeLabel.text, dungeon.GetSize().ToString());
			gradeLabel = cardObject.transform.Find( "Style" ).GetComponent< UILabel >();
			gradeLabel.text = string.Format( gradeLabel.text, dungeon.GetStyle().ToString());
			gradeLabel = cardObject.transform.Find( "Resource" ).GetComponent< UILabel >();
			gradeLabel.text = string.Format( gradeLabel.text, dungeon.GetResource().ToString() );
			gradeLabel = cardObject.transform.Find( "Relic" ).GetComponent< UILabel >();
			gradeLabel.text = string.Format( gradeLabel.text, dungeon.GetRelic().ToString() );
			
			gradeLabel = cardObject.transform.Find( "Extend" ).GetComponent< UILabel >();
			// Dungeons with no extend item type show a fixed table string; others show current
			// extend against the grade's max extend.
			if( dungeonDesign._needExtendItemType <= 0 )
			{
				gradeLabel.text = TableManager.String( 52093 );
			}
			else
			{
				gradeLabel.text = string.Format( gradeLabel.text, dungeon._extend, gradeDesign._maxExtend );
			}
			
			listMonsterIdx.Clear();
			listMonsterIdx.Add( dungeon._monSlot1 );
			listMonsterIdx.Add( dungeon._monSlot2 );
			listMonsterIdx.Add( dungeon._monSlot3 );

			// Sums the style each assigned monster brings, scaled by its condition penalty; empty
			// or unknown slots add nothing.
			monsterStyleSum = 0;
			for(int i = 0; i < listMonsterIdx.Count; i++)
			{
				monster = Global.Instance.GetInventory().GetMonsterData( listMonsterIdx[i] );
				if( null == monster )
					continue;
				
				monsterConditionDesign = monster.GetDesignMonsterConditionPenalty( dungeon );
				monsterDesign = monster.getDesignData();
				int monsterStyleMax = monsterDesign._maxAdventurerValue;
				// A monster counted as popular adds its popular bonus to its maximum.
				if(Global.Instance._GameData._inventory.isPopularMonster(monsterDesign._index))
				{
					monsterStyleMax += monsterDesign._maxAdventurerPopularValue;
				}
				// The penalty is in ten-thousandths: a maximum of 30 with penalty 8000 gives
				// 30*8000/10000+0.005 = 24.005, truncated to 24.
				monsterStyleSum += (int)System.Math.Truncate(monsterStyleMax * monsterConditionDesign._penalty/10000d+0.005);
			}
			// The dungeon's own style is added after the monster total.
			monsterStyleSum += dungeon.GetStyle();

			int sizeValue = dungeon.GetSize();
			// The level is the style sum as a percentage of size: sum 45 over size 60 gives
			// 75.005, truncated to 75, which picks the dungeon state row.
			int level = (int)System.Math.Truncate(((double)monsterStyleSum/sizeValue*100)+0.005);
			DesignDungeonState dungeonState = TableManager.Instance.GetDungeonState( level );

			gradeLabel = cardObject.transform.Find( "Demand" ).GetComponent< UILabel >();
			// Only the first card's Demand text is captured; every later card formats from that
			// cached text.
			if( string.IsNullOrEmpty( _formatDemand ) )
			{
				_formatDemand = gradeLabel.text;
			}

			// The arguments are the style sum, the size and the state name.
			gradeLabel.text = string.Format( _formatDemand, monsterStyleSum, sizeValue, TableManager.String( dungeonState._name ) );


			// Event markers and the extend, remodel, warning and special badges are set only when
			// no expedition is running; otherwise the clone keeps the prefab's state.
			if( Global.Instance._GameData._expeditionInfo._isExpedition == false )
			{
				// 이벤트
				if( Global.Instance._GameData._inventory._dicDungeonEvent.ContainsKey( dungeon._idx ) == true )
				{
					DungeonEvent _dungeonEvent = Global.Instance._GameData._inventory._dicDungeonEvent[ dungeon._idx ];
					// An active event hides the Demand label and shows the marker for its event
					// type.
					if( _dungeonEvent.isEventTime( true ) == true )
					{
						// Demand 감추기
						cardObject.transform.Find( "Demand" ).gameObject.SetActive( false );

						if( _dungeonEvent is DungeonEventAttacked == true )
						{
							cardObject.transform.Find( "Attacked" ).gameObject.SetActive( true );
						}
						else if( _dungeonEvent is DungeonEventCollapse == true )
						{
							cardObject.transform.Find( "Collapse" ).gameObject.SetActive( true );
						}
						else if( _dungeonEvent is DungeonEventStrike == true )
						{
							cardObject.transform.Find( "Strike" ).gameObject.SetActive( true );
						}
					}
				}
				
				// 확장에 필요한 재료
				bool isEnableExtend = true;
				// Extend is possible only if a design exists for the next extend level and every
				// required item is held in enough quantity; no next level means false.
				DesignDungeonExtend designDungeonExtend = dungeonDesign.GetDesignDungeonExtend(dungeon._extend+1);
				if( designDungeonExtend != null)
				{
					foreach(KeyValuePair< int, int > pairItem in designDungeonExtend._needItemList)
					{
						// Any single item short ends the check with false.
						if(pairItem.Value > Global.Instance.GetInventory().GetItemCount(pairItem.Key))
						{
							isEnableExtend = false;
							break;
						}
					}
				}
				else
				{
					isEnableExtend = false;
				}
				
				// 개축에 필요한 재료
				bool isEnableRemodeling = false;
				// Remodel is flagged if a listed target dungeon design meets its honor, industry
				// and item requirements.
				foreach(int getDungeonIdx in dungeonDesign._canRemodelingDungeonIdList)
				{
					DesignDungeon getDungeonDesign = TableManager.Instance.GetDungeon(getDungeonIdx);
					// Target ids with no design are skipped and do not affect the flag.
					if(getDungeonDesign == null)
						continue;
					
					// The flag is set for this candidate and cleared by the first failed check.
					isEnableRemodeling = true;
					
					if(0 < getDungeonDesign._needHonor)
					{
						// Honor is compared by the index of the honor row matched to the player's
						// honor point.
						DesignHonor designHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
						// A failed honor check ends the whole candidate search with false.
						if(designHonor._index < getDungeonDesign._needHonor)
						{
							isEnableRemodeling = false;
							break;
						}
					}
					
					if(0 < getDungeonDesign._needIndustryType)
					{
						Industry industry = Global.Instance.GetInventory().GetIndustry(getDungeonDesign._needIndustryType);
						// A missing, disabled or too low industry also ends the search with false.
						if(industry == null || industry._isEnable == false || getDungeonDesign._needIndustryValue > industry._level)
						{
							isEnableRemodeling = false;
							break;
						}
					}
					
					// A missing item clears the flag and only leaves this inner loop, so the next
					// candidate is still tried.
					foreach(KeyValuePair< int, int > pairItem in getDungeonDesign._needRemodelingItemList)
					{
						if(pairItem.Value > Global.Instance.GetInventory().GetItemCount(pairItem.Key))
						{
							isEnableRemodeling = false;
							break;
						}
					}
					
					// The first candidate that passes every check stops the search with true.
					if(isEnableRemodeling)
					{
						break;
					}
				}
				
				// New marks a possible extend and New2 a possible remodel.
				cardObject.transform.Find( "New" ).gameObject.SetActive( isEnableExtend );
				cardObject.transform.Find( "New2" ).gameObject.SetActive( isEnableRemodeling );
				
				// 던전 신분증의 필요 보유량이 1이상인 경우에는 창고에 신분증의 보유량 체크해서 경고 표시해줌
				if( dungeonDesign._reserves > 0 )
				{
					// The warning is only considered when the design requires reserves, and then
					// shows whether the dungeon's reserves are empty.
					cardObject.transform.Find( "WarningIcon" ).gameObject.SetActive( dungeon.EmptyReserves() );
				}
				else
				{
					cardObject.transform.Find( "WarningIcon" ).gameObject.SetActive( false );
				}
				
				cardObject.transform.Find( "SpecialDungeon" ).gameObject.SetActive( dungeonDesign._type == DesignDungeon.Type.Special ? true : false );
			}
		}

		// Layout is recomputed after all cards are added, then the scroll view resets to its
		// start.
		_grid.Reposition();
		_scrollView.ResetPosition();

		// With fewer than 12 entries the scroll view component is turned off; 12 or more turns it
		// on.
		if(12 > dungeonList.Count)
		{
			_scrollView.enabled = false;
		}
		else
		{
			_scrollView.enabled = true;
			
		}

		// Auto-selects the first card so the detail panel is filled after each rebuild.
		if(firstButton != null)
		{
			SelectDungeon(firstButton);
		}
	}

	/// <summary>
	/// Handles a click on a list card: moves the highlight, shows the move button and fills the
	/// detail panel.
	/// </summary>
	private void SelectDungeon(UIButton btn)
	{
		long dungeonIdx = long.Parse(btn.gameObject.name);
		// Clicking the already selected dungeon does nothing, so the panel is not redrawn.
		if( _selectDungeonIdx == dungeonIdx)
			return;

		if(null != _prevDungeon)
		{
			_prevDungeon.SetActive(false);
		}

		// Each card is expected to have a child named "Sellect" used as its highlight.
		_prevDungeon = btn.transform.Find("Sellect").gameObject;
		_prevDungeon.SetActive(true);

		_moveDungeon.SetActive(true);
		
		UpdateDungeonInfo(dungeonIdx);
	}

	/// <summary>
	/// Fills the detail panel for a dungeon index and, when an event is active, replaces the panel
	/// with that event's form.
	/// </summary>
	public void UpdateDungeonInfo( long dungeonIdx )
	{
		// The index is stored before the lookup, so it stays set even when no dungeon is found and
		// the method returns.
		_selectDungeonIdx = dungeonIdx;
		
		Dungeon dungeon = Global.Instance.GetInventory().GetDungeon( _selectDungeonIdx );
		if( dungeon == null)
			return;

		// 몬스터 카드와 조건을 들여온다.
		UISprite	tempSprite			= null;
		UILabel		tempLabel			= null;
		Transform	monsterInfoForm		= _dungeonInfoForm.Find( "MonsterInfo" );

		List< long >	listMonsterIdx = new List< long >();
		listMonsterIdx.Add(dungeon._monSlot1);
		listMonsterIdx.Add(dungeon._monSlot2);
		listMonsterIdx.Add(dungeon._monSlot3);
		
		Monster	monster	= null;
		DesignMonsterConditionPenalty monsterCondition = null;
		// Relies on InitPopup having filled _monsterCard with exactly three cards, one per slot.
		for(int i = 0; i < listMonsterIdx.Count; ++i)
		{
			// A null monster still goes to setCard, and its condition icon, text, background and
			// tab are hidden or cleared below.
			monster = Global.Instance.GetInventory().GetMonsterData( listMonsterIdx[i] );
			
			// 몬스터 카드
			_monsterCard[ i ].setCard( monster, BaseCard.CardType.Monster_DungeonList_Selected );

			// 몬스터 정보 업데이트
			if( null != monster )
			{
				// Shown monsters get the condition's icon, name, card background and tab image.
				monsterCondition = monster.GetDesignMonsterConditionPenalty(dungeon);
				
				// 조건 이미지
				tempSprite = monsterInfoForm.Find( "Monster" + (i+1) ).Find( "ConditionIcon" ).GetComponent<UISprite>();
				tempSprite.enabled = true;
				tempSprite.spriteName = monsterCondition._image;
				
				// 조건 텍스트
				tempLabel = monsterInfoForm.Find( "Monster" + (i+1) ).Find( "Condition" ).GetComponent<UILabel>();
				tempLabel.text = TableManager.String(monsterCondition._name);
				
				// 몬스터 배경
				tempSprite = monsterInfoForm.Find( "Monster" + (i+1) ).Find( "Background" ).GetComponent<UISprite>();
				tempSprite.enabled = true;
				tempSprite.spriteName = monsterCondition.getCard();
				
				// 몬스터 배경 머리
				tempSprite = monsterInfoForm.Find( "Monster" + (i+1) ).Find( "Background" ).Find( "Tap" ).GetComponent<UISprite>();
				tempSprite.enabled = true;
				tempSprite.spriteName = monsterCondition._tabImage;
			}
			else
			{
				// 조건 이미지
				tempSprite = monsterInfoForm.Find( "Monster" + (i+1) ).Find( "ConditionIcon" ).GetComponent<UISprite>();
				tempSprite.enabled = false;
				
				// 조건 텍스트
				tempLabel = monsterInfoForm.Find( "Monster" + (i+1) ).Find( "Condition" ).GetComponent<UILabel>();
				tempLabel.text = string.Empty;
				
				// 몬스터 배경
				tempSprite = monsterInfoForm.Find( "Monster" + (i+1) ).Find( "Background" ).GetComponent<UISprite>();
				tempSprite.enabled = false;
				
				// 몬스터 배경 머리
				tempSprite = monsterInfoForm.Find( "Monster" + (i+1) ).Find( "Background" ).Find( "Tap" ).GetComponent<UISprite>();
				tempSprite.enabled = false;
			}
		}

		// 캐릭터 카드를 들여온다.
		Character character = Global.Instance.GetInventory().GetCharacterData( dungeon._charSlot1 );
		// The character card is set even when the slot holds no character; then the production tab
		// is redrawn, falling back to Resource while _curProduction is still Size.
		_characterCard.setCard( character, BaseCard.CardType.Character_Dungeon_Selected );

		// 생산품 업데이트
		ChangeProduction( _curProduction == Production.Size ? Production.Resource : _curProduction );

		// 드디어 정보를 띄워준다.
		_dungeonInfoForm.gameObject.SetActive( true );

		// 던전 이벤트를 위한 정보창
		transform.Find( "Attacked" ).gameObject.SetActive( false );
		// All three event forms are hidden first so a form from a previously selected dungeon does
		// not stay visible.
		transform.Find( "Collapse" ).gameObject.SetActive( false );
		transform.Find( "Strike" ).gameObject.SetActive( false );
		if( Global.Instance._GameData._expeditionInfo._isExpedition == false )
		{
			// 이벤트
			if( Global.Instance._GameData._inventory._dicDungeonEvent.ContainsKey( dungeonIdx ) == true )
			{
				DungeonEvent _dungeonEvent = Global.Instance._GameData._inventory._dicDungeonEvent[ dungeonIdx ];
				// An active event hides the detail panel and shows only the matching event form
				// with its remaining time.
				if( _dungeonEvent.isEventTime( true ) == true )
				{
					// Informaion 감추기
					_dungeonInfoForm.gameObject.SetActive( false );
					
					Transform _eventForm = null;
					UILabel _eventLabel = null;
					if( _dungeonEvent is DungeonEventAttacked == true )
					{
						// 습격당함
						_eventForm = transform.Find( "Attacked" );
						_eventLabel = _eventForm.Find( "TimeLabel" ).GetComponent< UILabel >();
												
						// The hours component is shown when above zero; otherwise minutes are
						// shown, clamped at 0 so a passed time never prints negative.
						if( _dungeonEvent.getSpanTime().Hours > 0 )
						{
							_eventLabel.text = string.Format( TableManager.String( 60704 ), _dungeonEvent.getSpanTime().Hours );
						}
						else
						{
							_eventLabel.text = string.Format( TableManager.String( 60705 ), System.Math.Max( 0, _dungeonEvent.getSpanTime().Minutes ) );
						}
					}
					else if( _dungeonEvent is DungeonEventCollapse == true )
					{
						// 붕괴 위험
						_eventForm = transform.Find( "Collapse" );
						_eventLabel = _eventForm.Find( "TimeLabel" ).GetComponent< UILabel >();
						
						if( _dungeonEvent.getSpanTime().Hours > 0 )
						{
							_eventLabel.text = string.Format( TableManager.String( 60724 ), _dungeonEvent.getSpanTime().Hours );
						}
						else
						{
							_eventLabel.text = string.Format( TableManager.String( 60725 ), System.Math.Max( 0, _dungeonEvent.getSpanTime().Minutes ) );
						}
					}
					else if( _dungeonEvent is DungeonEventStrike == true )
					{
						// 파업
						_eventForm = transform.Find( "Strike" );
						_eventLabel = _eventForm.Find( "TimeLabel" ).GetComponent< UILabel >();
						
						if( _dungeonEvent.getSpanTime().Hours > 0 )
						{
							_eventLabel.text = string.Format( TableManager.String( 60745 ), _dungeonEvent.getSpanTime().Hours );
						}
						else
						{
							_eventLabel.text = string.Format( TableManager.String( 60746 ), System.Math.Max( 0, _dungeonEvent.getSpanTime().Minutes ) );
						}
					}					
					// Only the three event types above set _eventForm before it is shown.
					_eventForm.gameObject.SetActive ( true );
				}
			}
		}
	}

	/// <summary>
	/// Redraws the production slots for the selected dungeon, as items from the Resource or Relic
	/// table of its design.
	/// </summary>
	private void ChangeProduction( Production production )
	{
		// The tab is remembered even if no dungeon is found, so the next detail view reopens it.
		_curProduction = production;

		Dungeon		dungeon		= Global.Instance.GetInventory().GetDungeon( _selectDungeonIdx );
		if( dungeon == null)
			return;

		Character		chreacterData	= Global.Instance.GetInventory().GetCharacterData( dungeon._charSlot1 );
		Transform 		productionForm	= _dungeonInfoForm.Find( "CharacterInfo" ).Find( "Production" );

		// Every slot's children are destroyed first so cards from the other tab or dungeon do not
		// remain.
		for(int i = 0; i < productionForm.childCount; i++)
		{
			Util.RemoveChild( productionForm.GetChild( i ), true );
		}
		
		DesignDungeon dungeonDesign = dungeon.GetDesignDungeon();
		
		int dungeonValue		= 0;
		int dungeonMaxValue		= 0;
		// A missing character gives -1, so any entry with stat 0 or more exceeds it and the card
		// is marked prohibited.
		int characterValue		= -1;
		
		Transform 		slot			= null;
		UIButton 		changeButton	= null;
		
		GameObject 		prefab			= ResManager.GetObject( "Prefab/Object/", "Prefab_ItemCard" );
		// The active tab button gets the yellow sprite and the other the gray one.
		if( Production.Resource == _curProduction )
		{
			changeButton = _dungeonInfoForm.Find("CharacterInfo").Find("Resource").GetComponent<UIButton>();
			changeButton.normalSprite = "smalltab-yellow";
			changeButton = _dungeonInfoForm.Find("CharacterInfo").Find("Relic").GetComponent<UIButton>();
			changeButton.normalSprite = "smalltab-gray";
			
			// Resource
			DesignResourceType	resourceDesign	= TableManager.Instance.GetResourceType( dungeonDesign._resourceType );
			dungeonValue		= dungeon.GetResource();
			dungeonMaxValue		= dungeon.GetMaxResource();
			characterValue		= chreacterData == null ? -1 : chreacterData.getProduce();
			
			// Entry i goes into child "Slot{i+1}"; the form needs as many slots as the list has
			// entries.
			for( int i = 0; i < resourceDesign._resourceList.Count; i++ )
			{
				slot = productionForm.Find( "Slot" + ( i + 1 ));
				GameObject obj = NGUITools.AddChild( slot.gameObject, prefab );
				ItemCard card = obj.GetComponent<ItemCard>();
				// A display-only Item built from the table row's id and count.
				Item item = new Item();
				item._designId = resourceDesign._resourceList[i]._itemId;
				item._count = resourceDesign._resourceList[i]._itemCount;
				item._isCondition = true;

				
				// Entries whose stat is above the dungeon's maximum get an empty card; others show
				// the item.
				if( resourceDesign._resourceList[i]._stat <= dungeonMaxValue)
				{
					card.setCard( item, BaseCard.CardType.Item_Dungeon );
					
					// Example: stat 20 with dungeon value 15 is prohibited and flagged for a
					// dungeon level-up; stat 10 with dungeon value 15 and character value 8 is
					// prohibited and flagged for character produce with 10.
					if( resourceDesign._resourceList[i]._stat > dungeonValue
					   || resourceDesign._resourceList[i]._stat > characterValue)
					{
						card.setProhibition( true );

						// A dungeon shortfall takes precedence; the character flag is only set
						// when the dungeon value is enough.
						if(resourceDesign._resourceList[i]._stat > dungeonValue)
						{
							card.setDungeonLevelUp(true);
						}
						else
						{
							card.setDungeonLevelUp(false);
							
							if(resourceDesign._resourceList[i]._stat > characterValue)
							{
								// The first argument is true on the Resource tab and false on the
								// Relic tab.
								card.setCharacterProduce( true, resourceDesign._resourceList[i]._stat );
							}
							else
							{
								card.setCharacterProduce( true );
							}
						}
					}
				}
				else
				{
					card.setCard( null, BaseCard.CardType.Item_Dungeon );
				}
			}
			
		}
		else if( _curProduction == Production.Relic )
		{
			// Mirrors the Resource branch using relic values and the character's excavate value.
			changeButton = _dungeonInfoForm.Find("CharacterInfo").Find("Resource").GetComponent<UIButton>();
			changeButton.normalSprite = "smalltab-gray";
			changeButton = _dungeonInfoForm.Find("CharacterInfo").Find("Relic").GetComponent<UIButton>();
			changeButton.normalSprite = "smalltab-yellow";
			
			// Relic
			DesignRelicType	relicDesign		= TableManager.Instance.GetRelicType( dungeonDesign._relicType );
			dungeonValue			= dungeon.GetRelic();
			dungeonMaxValue			= dungeon.GetMaxRelic();
			characterValue			= chreacterData == null ? -1 : chreacterData.getExcavate();
			
			for( int i = 0; i < relicDesign._relicList.Count; i++ )
			{
				slot = productionForm.Find( "Slot" + ( i + 1 ));
				GameObject obj = NGUITools.AddChild( slot.gameObject, prefab );
				ItemCard card = obj.GetComponent<ItemCard>();
				Item item = new Item();
				item._designId = relicDesign._relicList[i]._itemId;
				item._count = relicDesign._relicList[i]._itemCount;
				item._isCondition = true;
				
				// Same rules as the Resource branch: above max shows an empty card, above current
				// value or character value is prohibited.
				if( relicDesign._relicList[i]._stat <= dungeonMaxValue)
				{
					card.setCard( item, BaseCard.CardType.Item_Dungeon );
					
					if( relicDesign._relicList[i]._stat > dungeonValue
					   || relicDesign._relicList[i]._stat > characterValue)
					{

						card.setProhibition( true );
						
						if(relicDesign._relicList[i]._stat > dungeonValue)
						{
							card.setDungeonLevelUp(true);
						}
						else
						{
							card.setDungeonLevelUp(false);
							
							if(relicDesign._relicList[i]._stat > characterValue)
							{
								card.setCharacterProduce( false, relicDesign._relicList[i]._stat );
							}
							else
							{
								card.setCharacterProduce( false );
							}
						}
					}
				}
				else
				{
					card.setCard( null, BaseCard.CardType.Item_Dungeon );
				}
			}
		}
	}
	
	// Message
	public override void Message( UIButton btn )
	{
		// Routes a button press by the pressed object's name; Close and Exit both close this
		// popup.
		if( btn.gameObject.name.Equals( "Close" ) )
		{
			PopupManager.Instance.Close( gameObject, Define.PopupAnimation.Close );
		}

		else if( btn.gameObject.name.Equals( "Exit" ) )
		{
			PopupManager.Instance.Close( gameObject, Define.PopupAnimation.Close );
		}

		else if( btn.gameObject.name.Equals( "MoveDungeon" ) )
		{
			// An index below 1 means no dungeon has been selected yet.
			if( 1 > _selectDungeonIdx )
			{
				InstanceMsg.Instance.AddMsg( "Select Dungeon!!!", InstanceMsg.Position.Center, 1.0f );
				return;
			}

			// 던전 이벤트
			if( Global.Instance._GameData._inventory._dicDungeonEvent.ContainsKey( _selectDungeonIdx ) == true )
			{
				// An active event opens the popup for its event type and stops, so the dungeon
				// popup is not opened.
				DungeonEvent _dungeonEvent = Global.Instance._GameData._inventory._dicDungeonEvent[ _selectDungeonIdx ];
				if( _dungeonEvent.isEventTime( true ) == true )
				{
					Dungeon designData = Global.Instance.GetInventory().GetDungeon( _selectDungeonIdx );

					if( _dungeonEvent is DungeonEventAttacked == true )
					{
						// 습격당함
						PopupDungeonEventAttacked popup = PopupManager.Instance.Show< PopupDungeonEventAttacked >( PopupManager.PopupType.DungeonEvent_Attacked, Define.PopupAnimation.Open, true );
						popup.InitPopup( designData );
					}
					else if( _dungeonEvent is DungeonEventCollapse == true )
					{
						// 붕괴 위험
						PopupDungeonEventCollapse popup = PopupManager.Instance.Show< PopupDungeonEventCollapse >( PopupManager.PopupType.DungeonEvent_Collapse, Define.PopupAnimation.Open, true );
						popup.InitPopup( designData );
					}
					else if( _dungeonEvent is DungeonEventStrike == true )
					{
						// 파업
						PopupDungeonEventStrike popup = PopupManager.Instance.Show< PopupDungeonEventStrike >( PopupManager.PopupType.DungeonEvent_Strike, Define.PopupAnimation.Open, true );
						popup.InitPopup( designData );
					}
					
					return;
				}
			}
			
			{
				// The index is copied to a local before this popup closes, and all later steps use
				// that local.
				long tempDungeonIdx = _selectDungeonIdx;
				PopupManager.Instance.Close( gameObject, Define.PopupAnimation.Close );
				Dungeon dungeon = Global.Instance.GetInventory().GetDungeon( tempDungeonIdx );

				DesignDungeon dungeonDesign = dungeon.GetDesignDungeon();
				// Normal and Special dungeons open PopupDungeon, Fortress opens
				// PopupDungeonFortress, both on the State tab; any other type only closes this
				// popup.
				if(dungeonDesign._type == DesignDungeon.Type.Normal || dungeonDesign._type == DesignDungeon.Type.Special)
				{
					PopupDungeon popup = PopupManager.Instance.Show< PopupDungeon >( PopupManager.PopupType.Dungeon, Define.PopupAnimation.Open, true );
					popup.InitPopup( tempDungeonIdx, true, PopupDungeon.Tab.State );
				}
				else if(dungeonDesign._type == DesignDungeon.Type.Fortress)
				{
					PopupDungeonFortress popup = PopupManager.Instance.Show< PopupDungeonFortress >( PopupManager.PopupType.DungeonFortress, Define.PopupAnimation.Open, true );
					popup.InitPopup( tempDungeonIdx, true, PopupDungeonFortress.Tab.State );
				}
			}
		}

		// 선택
		else if( btn.gameObject.name.Equals( Production.Resource.ToString() ) )
		{
			// Production tab buttons are matched by the enum names Resource and Relic.
			ChangeProduction( Production.Resource );
		}
		else if( btn.gameObject.name.Equals( Production.Relic.ToString() ) )
		{
			ChangeProduction( Production.Relic );
		}
		else if( btn.gameObject.transform.parent.gameObject.name.Equals( "Grid" ) )
		{
			// Any other button whose parent is named "Grid" is a dungeon card in the list.
			SelectDungeon(btn);
		}
	}
}
