/*
 * Builds a scrollable list of expedition dungeons from the expedition info. Each card shows grade,
 * attribute, name, the size, style, resource and relic values, and a suitability figure worked out
 * from the dungeon's three monster slots. InitPopup must run first: it caches the child objects,
 * the three monster cards and the tooltip, then calls InitDungeonList, which selects the first
 * card. Clicking a card under the grid goes through Message and SelectDungeon to
 * UpdateDungeonInfo, which fills the detail panel and, through UpdateDungeonRewardInfo, the reward
 * items. A running dungeon event replaces the panel with a timer. MoveDungeon sends a request for
 * the selected dungeon unless an event is running, then closes the popup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PopupExpeditionDungeonList : PopupBase
{
	GameObject			_prefab;
	UIScrollView		_scrollView;
	UIGrid				_grid;
	Transform			_dungeonInfoForm;
	GameObject			_moveDungeon;
	/// <summary>
	/// Index of the selected dungeon, where 0 means none. Message treats any value below 1 as no
	/// selection. SelectDungeon and UpdateDungeonInfo return early when the index is unchanged, so
	/// clicking the selected card again does nothing.
	/// </summary>
	long				_selectDungeonIdx = 0;
	/// <summary>
	/// Three detail-panel monster views in slot order, so entry 0 shows _monSlot1 through entry 2
	/// showing _monSlot3.
	/// </summary>
	List<MonsterCard>	_monsterCard = new List<MonsterCard>();

	ItemCardToolTip		_itemToolTip;

	/// <summary>
	/// Format string taken from the first card's Demand label the first time it is empty. Its
	/// arguments are {0} total stat, {1} dungeon size and {2} state name.
	/// </summary>
	string				_formatDemand = string.Empty;
	/// <summary>
	/// The "Sellect" highlight child of the selected card. It is kept so the next selection can
	/// hide it.
	/// </summary>
	GameObject			_prevDungeon;
	public void InitPopup()
	{
		// The tooltip is handed to every reward item card, so it must exist before InitDungeonList
		// selects a dungeon.
		_itemToolTip = gameObject.AddComponent<ItemCardToolTip>();

		_prefab				= transform.Find("Prefab_Dungeon").gameObject;
		_scrollView			= transform.Find("ScrollView").GetComponent<UIScrollView>();
		_grid				= _scrollView.transform.Find("Grid").GetComponent<UIGrid>();
		_dungeonInfoForm	= transform.Find("DungeonInfo");
		_moveDungeon		= transform.Find("MoveDungeon").gameObject;
		_moveDungeon.SetActive(false);

		// Expects MonsterInfo to hold children Monster1 to Monster3, each with a Card holding a
		// MonsterCard. These must be cached before InitDungeonList, because its auto-selection
		// fills them.
		for( int i = 0; i < 3; ++i )
			_monsterCard.Add(_dungeonInfoForm.Find("MonsterInfo").Find("Monster" + (i+1)).Find("Card").GetComponentInChildren<MonsterCard>());

		InitDungeonList();

		// Adds the scroll view panel's depth to the tooltip's panel depth, so the tooltip depth is
		// offset from the list's panel.
		_itemToolTip._panelDepth += _scrollView.panel.depth;
	}

	public void InitDungeonList()
	{
		// Removes cards from an earlier build, so the list can be rebuilt by calling this again.
		Util.RemoveChild(_grid.transform, true);

		UISprite		icon = null;
		UILabel			label = null;

		GameObject		newCard = null;

		// The order of this list sets the card order and decides which dungeon is selected by
		// default.
		List<Dungeon> list		= Global.Instance._GameData._expeditionInfo.getDungeonList();
		DesignDungeon	ddInfo	= null;

		List<long>		arrLongTemp = new List<long>();

		int				totalStat = 0;
		Monster			monster = null;
		DesignMonster	dmInfo = null;
		DesignMonsterConditionPenalty	dmcInfo = null;

		UIButton		firstBtn = null;

		foreach( Dungeon info in list )
		{
			ddInfo = info.GetDesignDungeon();

			DesignDungeonGrade	ddgInfo	= ddInfo.GetDesignDungeonGrade();

			// 카드.
			newCard = NGUITools.AddChild(_grid.gameObject, _prefab);
			newCard.SetActive(true);
			// The card name is the dungeon index. SelectDungeon reads it back with long.Parse, so
			// it must stay numeric.
			newCard.name = info._idx.ToString();

			if (firstBtn == null)
			{
				firstBtn = newCard.GetComponent<UIButton>();
			}

			// 던젼등급
			label		= newCard.transform.Find("Grade").GetComponent<UILabel>();
			label.text	= TableManager.String(ddgInfo._name);

			// 속성
			icon			= newCard.transform.Find("Attribute").GetComponent<UISprite>();
			icon.spriteName	= ddInfo.GetAttributeSpriteName();

			// 던젼이름
			label		= newCard.transform.Find("Name").GetComponent<UILabel>();
			label.text	= TableManager.String(ddInfo._name);

			// 필수조건    
			label		= newCard.transform.Find("Size").GetComponent<UILabel>();
			label.text	= info.GetSize().ToString();
			label		= newCard.transform.Find("Style").GetComponent<UILabel>();
			label.text	= info.GetStyle().ToString();
			label		= newCard.transform.Find("Resource").GetComponent<UILabel>();
			label.text  = info.GetResource().ToString();
			label		= newCard.transform.Find("Relic").GetComponent<UILabel>();
			label.text  = info.GetRelic().ToString();
			
			// 던젼적합도
			arrLongTemp.Clear();
			arrLongTemp.Add(info._monSlot1);
			arrLongTemp.Add(info._monSlot2);
			arrLongTemp.Add(info._monSlot3);

			totalStat = 0;
			for( int i = 0; i < arrLongTemp.Count; ++i )
			{
				monster = Global.Instance._GameData._expeditionInfo.GetMonsterData(arrLongTemp[i]);
				// Slots with no monster data add nothing to the total.
				if (monster == null) continue;
				dmcInfo = monster.GetDesignMonsterConditionPenalty(info);

				dmInfo = monster.getDesignData();

				// 몬스터 공격력(기본) + (양속성 적합함이면 : 인기보너스 )
				int tempStat = dmInfo._maxAdventurerValue;
				// The popular bonus is added only when the inventory reports this monster design
				// as popular.
				if (Global.Instance._GameData._inventory.isPopularMonster(dmInfo._index)) tempStat += dmInfo._maxAdventurerPopularValue;

				
				// 저장 공격력 = (몬스터 공격력 + 인기보너스) x 던젼보너스
				totalStat += ( int )( Math.Truncate((double) tempStat * dmcInfo._penalty / 10000 + 0.005 ) );

			}
			totalStat += info.GetStyle();
			
			int size = info.GetSize();
			// Percent of the dungeon size the total reaches, truncated after adding 0.005 to
			// absorb floating error. Example: total 150, size 200 gives 75.
			int percent = ( int )( Math.Truncate(totalStat / ( double ) size * 100 + 0.005 ) );
			
			// The state row for this percent supplies the name shown in the Demand label and, in
			// the detail view, how many reward items are allowed.
			DesignDungeonState stateInfo = TableManager.Instance.GetDungeonState( percent );

			label		= newCard.transform.Find("Demand").GetComponent<UILabel>();
			if (string.IsNullOrEmpty(_formatDemand))	_formatDemand = label.text;
			label.text	= string.Format(_formatDemand, totalStat, size, TableManager.String(stateInfo._name));


			// While the dungeon's event is active, the Demand label is hidden and the matching
			// Attacked, Collapse or Strike marker is shown on the card.
			if (Global.Instance._GameData._expeditionInfo._dicDungeonEvent.ContainsKey(info._idx))
			{
				DungeonEvent de = Global.Instance._GameData._expeditionInfo._dicDungeonEvent[ info._idx ];
				if (de.isEventTime(true))
				{
					newCard.transform.Find("Demand").gameObject.SetActive(false);

					if (de is DungeonEventAttacked)
						newCard.transform.Find("Attacked").gameObject.SetActive(true);
					else if (de is DungeonEventCollapse) 
						newCard.transform.Find("Collapse").gameObject.SetActive(true);
					else if (de is DungeonEventStrike)	 
						newCard.transform.Find("Strike").gameObject.SetActive(true);

				}
			}
		}
		
		// Reposition lays out the new cards, and ResetPosition then moves the view back to the
		// start of the list.
		_grid.Reposition();
		_scrollView.ResetPosition();
		
		// Scrolling is turned on only with 12 or more dungeons. For example, 11 dungeons leave the
		// scroll view disabled.
		if( 12 > list.Count )
			_scrollView.enabled = false;
		else
			_scrollView.enabled = true;

		// Selects the first card. With no dungeons, the detail panel's reward label is hidden
		// instead.
		if (null != firstBtn)
		{
			SelectDungeon(firstBtn);
		}
		else
		{
			{
				UILabel rewardLabel = _dungeonInfoForm.Find("Reward").Find("Label").GetComponent<UILabel>();

				rewardLabel.gameObject.SetActive(false);

			}
		}
	}
	
	void SelectDungeon(UIButton btn) 
	{
		// Reads the dungeon index back from the card name set in InitDungeonList.
		var idx = long.Parse( btn.gameObject.name );

		if( _selectDungeonIdx == idx ) return;
		if( null != _prevDungeon )
			_prevDungeon.SetActive(false);

		// Moves the highlight to the clicked card's "Sellect" child.
		_prevDungeon = btn.transform.Find("Sellect").gameObject;
		_prevDungeon.SetActive(true);

		// The move button is shown before UpdateDungeonInfo runs, so that method can hide it again
		// when the dungeon has an active event.
		_moveDungeon.SetActive(true);
		UpdateDungeonInfo(idx);
	}

	public void UpdateDungeonInfo(long dungeonIdx)
	{
		// The index is stored before the lookup. If the dungeon is not found, the index still
		// counts as selected and the panel keeps its old contents.
		if (_selectDungeonIdx == dungeonIdx) return;
		_selectDungeonIdx = dungeonIdx;

		Dungeon dungeon = Global.Instance._GameData._expeditionInfo.GetDungeon(_selectDungeonIdx);

		if (dungeon == null) return;

		Transform monInfo = _dungeonInfoForm.Find("MonsterInfo");

		List<long>	arrLongTemp = new List<long>();
		arrLongTemp.Add(dungeon._monSlot1);
		arrLongTemp.Add(dungeon._monSlot2);
		arrLongTemp.Add(dungeon._monSlot3);
		int battlePoint		= 0;
		Monster monster		= null;
		// All three slots are passed to setCard, including slots with no monster. Only monsters
		// that are present add getAvgStatA to the battle point.
		for( int i = 0; i < arrLongTemp.Count; ++i )
		{
			monster = Global.Instance._GameData._expeditionInfo.GetMonsterData(arrLongTemp[i]);
			
			_monsterCard[i].setCard(monster, BaseCard.CardType.Monster_Expedition_Duegon);

			if( null != monster )
				battlePoint	+= monster.getAvgStatA();
		}

		UILabel battlePointLabel = monInfo.Find("TopLabel").Find("BattlePoint").GetComponent<UILabel>();
		battlePointLabel.text	 = string.Format("{0}", battlePoint);

		UpdateDungeonRewardInfo(dungeon);

		// The panel is shown and all three event panels are hidden first, so an event panel left
		// from an earlier selection does not stay visible.
		_dungeonInfoForm.gameObject.SetActive(true);

		transform.Find("Attacked").gameObject.SetActive(false);
		transform.Find("Collapse").gameObject.SetActive(false);
		transform.Find("Strike").gameObject.SetActive(false);
		if (Global.Instance._GameData._expeditionInfo._dicDungeonEvent.ContainsKey(dungeonIdx))
		{
			DungeonEvent de = Global.Instance._GameData._expeditionInfo._dicDungeonEvent[ dungeonIdx ];
			if (de.isEventTime(true))
			{
				_dungeonInfoForm.gameObject.SetActive(false);
				_moveDungeon.SetActive(false);

				Transform parent = null;
				UILabel timeLabel = null;
				if (de is DungeonEventAttacked)
				{
					parent = transform.Find("Attacked");

					timeLabel = parent.Find("TimeLabel").GetComponent<UILabel>();
					// With at least one hour in the span's Hours field, the hour text is used.
					// Otherwise minutes are shown, clamped at 0. Example: 0 h 40 m shows 40 with
					// the minutes string.
					if (de.getSpanTime().Hours > 0)
					{
						timeLabel.text = string.Format(TableManager.String(60704), de.getSpanTime().Hours);
					}
					else
					{
						timeLabel.text = string.Format(TableManager.String(60705), Math.Max(0, de.getSpanTime().Minutes));
					}
				}
				else if (de is DungeonEventCollapse)
				{
					parent = transform.Find("Collapse");

					timeLabel = parent.Find("TimeLabel").GetComponent<UILabel>();
					if (de.getSpanTime().Hours > 0)
					{
						timeLabel.text = string.Format(TableManager.String(60724), de.getSpanTime().Hours);
					}
					else
					{
						timeLabel.text = string.Format(TableManager.String(60725), Math.Max(0, de.getSpanTime().Minutes));
					}
				}
				else if (de is DungeonEventStrike)
				{
					parent = transform.Find("Strike");

					timeLabel = parent.Find("TimeLabel").GetComponent<UILabel>();
					if (de.getSpanTime().Hours > 0)
					{
						timeLabel.text = string.Format(TableManager.String(60745), de.getSpanTime().Hours);
					}
					else
					{
						timeLabel.text = string.Format(TableManager.String(60746), Math.Max(0, de.getSpanTime().Minutes));
					}
				}

				parent.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Works out the same suitability state as InitDungeonList, counting only slots with an id
	/// above 0. It then rebuilds the reward item list and marks items past the state's allowed
	/// count as prohibited.
	/// </summary>
	void UpdateDungeonRewardInfo( Dungeon dungeon )
	{
		// 1. 탐험 던전에서 획들할 수 있는 정보 보기
		UIGrid rewardIconGrid	 = _dungeonInfoForm.Find("Reward").Find("ItemCard").Find("Grid").GetComponent<UIGrid>();
		GameObject prefab		 = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");

		DesignDungeon ddInfo = dungeon.GetDesignDungeon();
		// Clears reward icons from the previous selection before new ones are added.
		Util.RemoveChild(rewardIconGrid.transform, true);

		List<long>	arrLongTemp = new List<long>();
		if (dungeon._monSlot1 > 0) arrLongTemp.Add(dungeon._monSlot1);
		if (dungeon._monSlot2 > 0) arrLongTemp.Add(dungeon._monSlot2);
		if (dungeon._monSlot3 > 0) arrLongTemp.Add(dungeon._monSlot3);

		int totalStat = 0;
		int[] tempStatArr = new int[arrLongTemp.Count];
		int maxStat = 0;
		Monster monster	 = null;
		DesignMonster dmInfo = null;
		DesignMonsterConditionPenalty[]	dmcInfo = new DesignMonsterConditionPenalty[arrLongTemp.Count];
		for (int i = 0; i < arrLongTemp.Count; ++i)
		{
			tempStatArr[i] = 0;
			monster = Global.Instance._GameData._expeditionInfo.GetMonsterData(arrLongTemp[i]);
			if (monster == null) continue;

			dmcInfo[i] = monster.GetDesignMonsterConditionPenalty(dungeon);

			dmInfo = monster.getDesignData();

			tempStatArr[i] = dmInfo._maxAdventurerValue;
			if (Global.Instance._GameData._inventory.isPopularMonster(dmInfo._index)) tempStatArr[i] += dmInfo._maxAdventurerPopularValue;

			tempStatArr[i] = (int)Math.Truncate((double)tempStatArr[i] * dmcInfo[i]._penalty / 10000 + 0.005);

			totalStat += tempStatArr[i];

			if (maxStat < tempStatArr[i]) maxStat = tempStatArr[i];
		}

		int tempStat = dungeon.GetStyle();
		totalStat += tempStat;
		if (maxStat < tempStat) maxStat = tempStat;

		maxStat = (int)(maxStat * 1.3);

		int size = dungeon.GetSize();
		int percent = ( int )( Math.Truncate(totalStat / ( double ) size * 100 + 0.005 ) );
		
		DesignDungeonState stateInfo = TableManager.Instance.GetDungeonState( percent );

		UILabel rewardLabel = _dungeonInfoForm.Find("Reward").Find("Label").GetComponent<UILabel>();
		// The reward heading names the suitability state, for example the state reached at 75
		// percent.
		rewardLabel.text	 = string.Format(TableManager.String(62109),TableManager.String(stateInfo._name));
		rewardLabel.gameObject.SetActive(true);

		// _visitItemTypeList and _visitItemValue are parallel lists read by the same index. A
		// skipped item still uses its position when the prohibition threshold is checked.
		for( int i = 0; i < ddInfo._visitItemTypeList.Count; ++i )
		{
			int type	= ddInfo._visitItemTypeList[i];
			int count	= ddInfo._visitItemValue[i];
			
			DesignItem info		 = TableManager.Instance.GetDesignItem(type);
			if( null == info ) continue;

			GameObject newObject = NGUITools.AddChild(rewardIconGrid.gameObject, prefab);
			ItemCard itemIcon	 = newObject.GetComponent<ItemCard>();

			// A local Item is built only to feed the card display. It is not taken from the
			// inventory.
			Item item	 = new Item();
			item._designId	 = type;
			item._count	 = count;
			item._isCondition = true;
			itemIcon.setCard(item, BaseCard.CardType.Item_Expedition_Reward, false, _itemToolTip);

			int index = i + 1;
			// Positions are 1-based. Example: with _visitItemCount 2, the first two items stay
			// normal and the third and later are marked prohibited.
			if (index > stateInfo._visitItemCount)
			{
				itemIcon.setProhibition(true);
			}
		}			

		rewardIconGrid.Reposition();
	}

	/// <summary>
	/// Handles clicks by button name. Close closes the popup, MoveDungeon starts a visit, and any
	/// button whose parent is named "Grid" is a dungeon card.
	/// </summary>
	public override void Message( UIButton btn )
	{
		if( btn.gameObject.name.Equals("Close") )
		{
			PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
		}
		else if( btn.gameObject.name.Equals("MoveDungeon") )
		{
			if( 1 > _selectDungeonIdx )
			{
				InstanceMsg.Instance.AddMsg("Select Dungeon!!!", InstanceMsg.Position.Center, 1f);
			}
			else
			{
				// A running event on the selected dungeon shows that event's top message and
				// blocks the request.
				bool visitWarning = false;
				if (Global.Instance._GameData._expeditionInfo._dicDungeonEvent.ContainsKey(_selectDungeonIdx))
				{
					DungeonEvent de = Global.Instance._GameData._expeditionInfo._dicDungeonEvent[ _selectDungeonIdx ];
					if (de != null && de.isEventTime(true))
					{
						if (de is DungeonEventAttacked)
							InstanceMsg.Instance.AddMsg(60702, InstanceMsg.Position.Top, 1f);
						else if (de is DungeonEventCollapse)
							InstanceMsg.Instance.AddMsg(60722, InstanceMsg.Position.Top, 1f);
						else if (de is DungeonEventStrike)
							InstanceMsg.Instance.AddMsg(60742, InstanceMsg.Position.Top, 1f);

						visitWarning = true;
					}
				}

				if (false == visitWarning)
				{
					WWWExpeditionGetDungeon www = WebConnector.Instance.Add<WWWExpeditionGetDungeon>();
					www._inputParam._dungeonIdx = _selectDungeonIdx;
					www.Req();
				}

				// The popup closes whether or not the request was sent.
				PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
			}
		}
		else if( btn.transform.parent.gameObject.name.Equals("Grid") )
		{
			SelectDungeon(btn);	
		}
	}
}
