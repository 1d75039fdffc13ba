/*
 * Shows one expedition dungeon's details and starts its battle. InitPopup looks up the Dungeon
 * with its design and grade data, fills the header, then runs four builders whose order matters.
 * UpdateDungeonState computes a fitness percentage from the assigned monsters and stores the
 * matching DesignDungeonState in _designDungeonState, which UpdateRewardInfo later reads to mark
 * rewards out of reach. UpdateDungeonInfo fills the stat gauges and buff skill cards, and
 * UpdateMonsterInfo fills the monster cards. Message either closes, optionally reopening the
 * dungeon list, or closes and opens a battle popup with the same slot monsters and buff skills.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupExpeditionDungeon : PopupBase
{
	// Data
	Dungeon _dungeon = null;
	DesignDungeon _designDungeon = null;
	DesignDungeonGrade _designDungeonGrade = null;
	/// <summary>
	/// Null until UpdateDungeonState sets it, so UpdateRewardInfo must run after that method.
	/// </summary>
	DesignDungeonState _designDungeonState = null;
	/// <summary>
	/// When true, closing this popup reopens the dungeon list popup.
	/// </summary>
	public bool _isOpenDungeonList = false;

	ItemCardToolTip _itemToolTip;
	SkillCardToolTip _skillToolTip;

	public void InitPopup( long dungeonIdx, bool isOpenDungeonList = false )
	{
		// These tooltip components live on this popup and are handed to the item and skill cards
		// built below.
		_itemToolTip = base.gameObject.AddComponent<ItemCardToolTip>( );
		_skillToolTip = base.gameObject.AddComponent<SkillCardToolTip>( );

		_dungeon = Global.Instance._GameData._expeditionInfo.GetDungeon( dungeonIdx );
		_designDungeon = _dungeon.GetDesignDungeon();
		_designDungeonGrade = _designDungeon.GetDesignDungeonGrade();

		// 이미지
		UISprite dungeonImage = base.transform.Find ("DungeonIcon").GetComponent<UISprite>();
		_designDungeon.SetDungeonIcon( dungeonImage );

		_isOpenDungeonList = isOpenDungeonList;

		// Ticket
		UILabel ticketCountLabel = base.transform.Find ("Ticket").Find ("Count").GetComponent<UILabel>();
		ticketCountLabel.text = string.Format("{0:N0}", Global.Instance._GameData._actionPoint);

		// Title
		UILabel nameLabel = base.transform.Find ("Name").GetComponent<UILabel> ();
		nameLabel.text = TableManager.String(_designDungeon._name);

		UILabel gradeLabel = base.transform.Find ("Grade").GetComponent<UILabel> ();
		gradeLabel.text = TableManager.String(_designDungeonGrade._name);

		UILabel typeLabel = base.transform.Find ("Type").GetComponent<UILabel> ();
		typeLabel.text = _designDungeon._dungeonType.ToString ();

		UISprite attributeIcon = base.transform.Find ("Attribute").Find ("Icon").GetComponent<UISprite> ();
		attributeIcon.spriteName = _designDungeon.GetAttributeSpriteName ();

		// 던전 상태
		UpdateDungeonState ();

		// 던전정보
		UpdateDungeonInfo ();

		// 몬스터정보
		UpdateMonsterInfo ();

		// 보상
		UpdateRewardInfo ();

		// Tooltip depths are offset by this panel's depth, and the offset is applied after all
		// cards have been created.
		_itemToolTip._panelDepth += this.gameObject.GetComponent<UIPanel>().depth;
		_skillToolTip._panelDepth += this.gameObject.GetComponent<UIPanel>().depth;
	}

	void UpdateRewardInfo()
	{
		Transform StateTrans = base.transform.Find ("State").Find ("State");

		// 보상
		UIGrid rewardGrid = StateTrans.Find ("Item").Find ("Grid").GetComponent<UIGrid>();
		GameObject itemCardPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");

		// _visitItemTypeList and _visitItemValue are read at the same index, so the value list
		// must have at least as many entries as the type list.
		for(int i = 0; i < _designDungeon._visitItemTypeList.Count; ++i)
		{
			int itemTypeId = _designDungeon._visitItemTypeList[i];
			int itemCount = _designDungeon._visitItemValue[i];

			DesignItem cDesignItem = TableManager.Instance.GetDesignItem( itemTypeId );
			if(cDesignItem == null)			
				continue;

			GameObject itemCardObj = NGUITools.AddChild(rewardGrid.gameObject, itemCardPrefab);

			ItemCard itemCard = itemCardObj.GetComponent<ItemCard>();

			Item item = new Item();

			item._designId = itemTypeId;
			item._count = itemCount;
			item._isCondition = true;

			itemCard.setCard(item, BaseCard.CardType.Item_Expedition_Reward, false, _itemToolTip);

			// Rewards at or past the state's _visitItemCount get a prohibition mark; for example,
			// a count of 2 with four rewards marks the third and fourth.
			if( i >= _designDungeonState._visitItemCount )
			{
				itemCard.setProhibition( true );
			}
		}

		rewardGrid.Reposition ();
	}

	void UpdateMonsterInfo()
	{
		Transform StateTrans = base.transform.Find ("State").Find ("MonsterState");

		// 몬스터
		UIGrid monsterGrid = StateTrans.Find ("Monster").Find ("Grid").GetComponent<UIGrid>();

		// 영웅 평가
		UILabel battlePoint = StateTrans.Find ("BattlePoint").GetComponent<UILabel> ();

		GameObject monsterCardPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");

		// Only positive slot ids are kept, in slot order, so filled slots move forward: an empty
		// slot 1 and a filled slot 2 put slot 2's monster on the first card.
		List<long> monsterDataList = new List<long>();

		if( _dungeon._monSlot1 > 0 ) monsterDataList.Add( _dungeon._monSlot1 );
		if( _dungeon._monSlot2 > 0 ) monsterDataList.Add( _dungeon._monSlot2 );
		if( _dungeon._monSlot3 > 0 ) monsterDataList.Add( _dungeon._monSlot3 );

		int avgScore = 0;

		// Three cards are always built, and positions past the filled slots get a null card so the
		// grid keeps three places.
		for(int i = 0; i < 3; ++i)
		{
			GameObject monsterCardObj = NGUITools.AddChild(monsterGrid.gameObject, monsterCardPrefab);
			
			MonsterCard monsterCard = monsterCardObj.GetComponent<MonsterCard>();

			if(i >= monsterDataList.Count)
			{
				monsterCard.setCard(null, BaseCard.CardType.Monster_Expedition_Duegon);
			}
			else
			{
				Monster cMonster = Global.Instance._GameData._expeditionInfo.GetMonsterData(monsterDataList[i]);

				// A slot whose monster is not found still gets a card but adds nothing to the
				// summed score shown in BattlePoint.
				if( cMonster != null )
				{
					avgScore += cMonster.getAvgStatA();
				}

				monsterCard.setCard(cMonster, BaseCard.CardType.Monster_Expedition_Duegon);
			}
		}

		battlePoint.text = string.Format("{0}", avgScore );

		monsterGrid.Reposition();
	}

	void UpdateDungeonInfo()
	{
		// 사용 주의
		UILabel levelLabel = null;

		GameObject skillCardPrefab = ResManager.GetObject( "Prefab/Object/", "Prefab_SkillCard" );
		Transform DungeonBuffTrans = base.transform.Find ("State").Find ("MonsterState").Find ("DungeonBuff");
		UIGrid skillCardGrid = DungeonBuffTrans.Find ("SkillCardPosition").Find ("Grid").GetComponent<UIGrid>(); // 스킬카드 위치 Fix
		Util.RemoveChild( skillCardGrid.transform, true ); // 일부러 즉시 지움, 밑에 .gameObject.SetActive(false); 를 해야하기에.

		// 레벨 (스타레벨)
		levelLabel = base.transform.Find ("Level").GetComponent<UILabel>();
		// Dungeons with a positive extend item type show their extend level against the grade
		// maximum, for example "2 / 5"; others show a fixed string.
		if( _designDungeon._needExtendItemType > 0 )
		{
			levelLabel.text = string.Format("{0} / {1}", _dungeon._extend, _designDungeonGrade._maxExtend);
		}
		else
		{
			levelLabel.text = TableManager.String( 52093 );
		}

		// 크기
		StarGauge sizeStarGauge = base.transform.Find ("Size").Find ("Gauge").GetComponent<StarGauge>();
		// Each of the four gauges gets the same extend level and maximum with its own base and
		// growth value; the one variable is reused for all four.
		sizeStarGauge.SetGauge( DesignDungeonStat.StatType.Size, _dungeon._extend, _designDungeonGrade._maxExtend, _designDungeon._size, _designDungeon._growSize );
		// 감각
		sizeStarGauge = base.transform.Find ("Style").Find ("Gauge").GetComponent<StarGauge>();
		sizeStarGauge.SetGauge( DesignDungeonStat.StatType.Style, _dungeon._extend, _designDungeonGrade._maxExtend, _designDungeon._style, _designDungeon._growStyle );
		// 재화
		sizeStarGauge = base.transform.Find ("Resource").Find ("Gauge").GetComponent<StarGauge>();
		sizeStarGauge.SetGauge( DesignDungeonStat.StatType.Resource, _dungeon._extend, _designDungeonGrade._maxExtend, _designDungeon._resource, _designDungeon._growResource );
		// 유물
		sizeStarGauge = base.transform.Find ("Relic").Find ("Gauge").GetComponent<StarGauge>();
		sizeStarGauge.SetGauge( DesignDungeonStat.StatType.Relic, _dungeon._extend, _designDungeonGrade._maxExtend, _designDungeon._relic, _designDungeon._growRelic );

		// 던전 버프스킬
		foreach (int id in _designDungeon._buffSkillList ) 
		{
			DesignSkill cDesignSkill = TableManager.Instance.GetLevel1Skill( id );
			if( null == cDesignSkill ) continue;

			GameObject skillCardObj = NGUITools.AddChild( skillCardGrid.gameObject, skillCardPrefab );
			
			SkillCard skillCard = skillCardObj.GetComponent<SkillCard>( );
			skillCard.setCard( cDesignSkill, BaseCard.CardType.Skill_Normal, false, _skillToolTip );
		}

		// When no buff id resolves to a skill, the grid has no children and the whole buff section
		// is hidden instead of repositioned.
		if( skillCardGrid.transform.childCount < 1 )
		{
			DungeonBuffTrans.gameObject.SetActive (false);
		}
		else
		{
			skillCardGrid.Reposition( );
		}
	}

	void UpdateDungeonState()
	{
		Transform StateTrans = base.transform.Find ("State").Find ("State");
		
		UILabel stateLabel = StateTrans.Find ("State").GetComponent<UILabel>();

		// 용사들 정보 
		List<long> monsters = new List<long>();
		if(_dungeon._monSlot1 > 0) monsters.Add(_dungeon._monSlot1);
		if(_dungeon._monSlot2 > 0) monsters.Add(_dungeon._monSlot2);
		if(_dungeon._monSlot3 > 0) monsters.Add(_dungeon._monSlot3);
		
		int monsterStatTotalValue = 0;
		int[] monsterStatValues = new int[monsters.Count];
		int empathiMaxValue = 0;
		
		Monster cMonster = null;
		DesignMonster cDesignMonster = null;
		DesignMonsterConditionPenalty[] penaltys = new DesignMonsterConditionPenalty[monsters.Count];
		
		// Each monster's value is its design maximum adventurer value, plus the popular bonus when
		// the inventory marks it popular, scaled by its condition penalty in ten-thousandths and
		// truncated after adding 0.005. Example: 200 with penalty 8500 gives 170.005, truncated to
		// 170. A monster that isn't found stays at 0.
		for(int i = 0; i < monsters.Count; ++i)
		{
			monsterStatValues[i] = 0;
			
			cMonster = Global.Instance._GameData._expeditionInfo.GetMonsterData(monsters[i]);
			
			if(cMonster == null) continue;
			
			penaltys[i] = cMonster.GetDesignMonsterConditionPenalty(_dungeon);
			
			cDesignMonster = cMonster.getDesignData();
			
			monsterStatValues[i] = cDesignMonster._maxAdventurerValue;
			
			if( Global.Instance._GameData._inventory.isPopularMonster( cDesignMonster._index ) )
				monsterStatValues[i] += cDesignMonster._maxAdventurerPopularValue; // 인기몬스터 정보 합하기
			
			monsterStatValues[i] = (int)System.Math.Truncate( monsterStatValues[i] * penaltys[i]._penalty / 10000.0 + 0.005 );
			
			monsterStatTotalValue += monsterStatValues[i];
			
			if(empathiMaxValue < monsterStatValues[i]) empathiMaxValue = monsterStatValues[i];
		}
		
		int dungeonStatValue = _dungeon.GetStyle(); // 던전의 감각 스탯을 얻어와서..
		monsterStatTotalValue += dungeonStatValue;
		
		if(empathiMaxValue < dungeonStatValue) empathiMaxValue = dungeonStatValue;
		
		empathiMaxValue = (int)(empathiMaxValue * 1.3);

		int dungeonSizeValue = _dungeon.GetSize();
		// The total, including the dungeon's style stat, is taken as a percent of dungeon size.
		// Example: 170 + 30 = 200 against size 400 gives 50.005, truncated to 50, which selects
		// the DesignDungeonState.
		int returnPercent = (int)System.Math.Truncate(monsterStatTotalValue / (double)dungeonSizeValue * 100.0 + 0.005);
		
		_designDungeonState = TableManager.Instance.GetDungeonState( returnPercent );
		
		// 난이도 
		stateLabel.text = string.Format(TableManager.String(62109), TableManager.String( _designDungeonState._name ) );
	}

	//=============================================================================
	// Override
	//=============================================================================
	
	public override void Message( UIButton btn )
	{
		if (btn.gameObject.name.Equals ("Close")) 
		{
			PopupManager.Instance.Close (this.gameObject, Define.PopupAnimation.Close);

			// The list is reopened only after this popup's close has been requested.
			if(_isOpenDungeonList)
			{
				PopupExpeditionDungeonList popup = PopupManager.Instance.Show<PopupExpeditionDungeonList>(PopupManager.PopupType.ExpeditionDungeonList);
				popup.InitPopup();
			}
		}
		else if (btn.gameObject.name.Equals ("Ready"))
		{
			PopupManager.Instance.Close (this.gameObject, Define.PopupAnimation.Close);

			PopupBattle popup =	PopupManager.Instance.Show<PopupBattle>(PopupManager.PopupType.Battle);

			List<int> monsterIdxList = new List<int>();

			// Slot ids are cast from long to int and filtered like the monster cards, so the
			// battle receives the same monsters in the same order.
			if( _dungeon._monSlot1 > 0 ) monsterIdxList.Add( (int)_dungeon._monSlot1 );
			if( _dungeon._monSlot2 > 0 ) monsterIdxList.Add( (int)_dungeon._monSlot2 );
			if( _dungeon._monSlot3 > 0 ) monsterIdxList.Add( (int)_dungeon._monSlot3 );

			// The battle gets the expedition type, this dungeon's idx and the design buff skill
			// list shown in the buff section.
			popup.InitPopup(0, monsterIdxList, Battle.BattleType.Battle_Expedition, _dungeon._idx, 0, null, _designDungeon._buffSkillList);
		}
	}
}
