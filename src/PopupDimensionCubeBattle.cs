/*
 * Party selection popup for a dimension cube battle against one monster, covering both the normal
 * cube and the event cube mode picked by the _isDimensionEventCube flag. InitPopup restores a
 * saved party from options into _selectList, shows the enemy's spine model and skills, and builds
 * the selected-card grid plus a bottom character list whose callback is SelectCard. _selectList is
 * the shared state: SelectCard, UnSelectCard and AddFriendsObject change it, and each of them
 * rebuilds the grid through UpdateCharacterList. The Occupy button checks cube reset state,
 * inventory space and party size, then stores a battle request on Global and loads the Battle
 * scene.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// PopupDimensionCubeBattle 팝업 클래스
/// <para>- 케릭터 선택 팝업 구현</para>
/// </summary>
public class PopupDimensionCubeBattle : PopupBase
{
	//!< 내돈
	UILabel _money;

	//!< 지원케릭터 숫자
	UILabel _friendCount;

	//!< 카드 프리팹
	protected GameObject _prefabCard;

	//!< 내 케릭터 폼
	protected Transform _myForm;

	//!< 상대 그리드
	protected Transform _enemyForm;

	//!< 그리드 게임오브젝트
	protected UIGrid _myCharacterGrid;

	//!< ObjectListBottom 클래스
	protected ObjectListBottom _characterList;

	//!< 케릭터 카드 툴팁 클래스
	protected CharacterCardToolTip _characterToolTip;

	//!< 스킬 카드 토팁 클래스
	protected SkillCardToolTip _skillToolTip;

	//!< 몬스터 속성 스탯 툴팁 클래스
	protected MonsterAttributeStatToolTip _monsterAttributeStatToolTip;

	//!< 배틀 요일
	public DayOfWeek _dayOfWeek;

	/// <summary>
	/// Monster being fought; used for the enemy display, the agit buff lookup, the stat tooltip and
	/// the event cube scenario check.
	/// </summary>
	public int _monsterID;

	//!< 선택 리스트
	protected List<BaseObject> _selectList = new List<BaseObject>();

	/// <summary>
	/// Selection capacity handed to the bottom character list in InitList.
	/// </summary>
	public int _battleCharacterCount = 8;
	/// <summary>
	/// Denominator of the friend counter shown by UpdateFriendsBattleCount.
	/// </summary>
	public int _battleFriendCount = 2;
	public short _level = 1;
	/// <summary>
	/// Set when a battle request is sent, here and in OnBattle, so repeated taps cannot queue a
	/// second request.
	/// </summary>
	public bool _isBattleStart = false;

	public PopupDimensionCubeBattle() : base() {
	}

	/// <summary>
	/// 팝업 초기화.
	/// </summary>
	public void InitPopup(DayOfWeek dayOfWeek, short level, int monsterID)
	{
		// Clearing the friend battle list first keeps support characters picked for an earlier
		// battle from being counted here.
		Global.Instance._friendsManager.ClearFriendsBattleList();

		_dayOfWeek = dayOfWeek;
		_level = level;
		_monsterID = monsterID;

		// The tooltips are created before the lists are built because UpdateEnemyList,
		// UpdateCharacterList and InitList hand them to every card.
		_characterToolTip = gameObject.AddComponent<CharacterCardToolTip>();

		_skillToolTip = gameObject.AddComponent<SkillCardToolTip>();
		// Adds this popup's panel depth to each tooltip's own depth, with two more for the
		// attribute tooltip, layering them relative to this popup.
		_skillToolTip._panelDepth += gameObject.GetComponent<UIPanel>().depth;

		_monsterAttributeStatToolTip = gameObject.AddComponent<MonsterAttributeStatToolTip>();
		_monsterAttributeStatToolTip._panelDepth += gameObject.GetComponent<UIPanel>().depth + 2;

		// Must run before UpdateCharacterList and InitList so the restored party appears in the
		// grid and is marked as selected in the bottom list.
		LoadBattleOption();

		_money = transform.Find("Money").Find("Count").GetComponent<UILabel>();
		_friendCount = transform.Find("FriendJoinBtn").Find("FriendJoin").Find("Count").GetComponent<UILabel>();

		_prefabCard = ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard");

		//단순 표시용.
		_myForm = transform.Find("Character");
		_myCharacterGrid = _myForm.Find("CharacterCard").GetComponent<UIGrid>();

		_enemyForm = transform.Find("Monster");

		UpdateEnemyList();
		UpdateCharacterList();

		InitList();
		UpdateMoney();
		UpdateAgitSkillBuff();

		// In event cube mode a pre-battle scenario plays when the table row for this level names
		// one, that is, an id above 0.
		if( Global.Instance._GameData._isDimensionEventCube )
		{
			DesignEventCube designEventCube = TableManager.Instance.GetEventCubeLevel(_level);
			if( null != designEventCube && designEventCube._scenarioBefore > 0 )
			{
				Scenario.CheckScenario(designEventCube._scenarioBefore, _monsterID, null);
			}
		}
	}

	public void UpdateMoney()
	{
		// {0:N0} adds group separators with no decimals, e.g. 1234567 gold shows as "1,234,567"
		// under an English culture.
		_money.text = string.Format("{0:N0}", Global.Instance._GameData._gold);
	}

	/// <summary>
	/// 리스트 초기화.
	/// </summary>
	void InitList()
	{
		// Instantiates the bottom list under ObjectList, limits it to _battleCharacterCount picks
		// sorted by attack, and routes picks to SelectCard.
		GameObject listObject = NGUITools.AddChild(transform.Find("ObjectList").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ObjectListBottom"));
		_characterList = listObject.GetComponent<ObjectListBottom>();
		_characterList._toolTipScript = _characterToolTip;

		_characterList.init(BaseCard.CardType.Character_Battle_SelectItem, _battleCharacterCount, new ObjectListBottom.selectDelegate(SelectCard), Inventory.CharacterListSort.Attack);

		// Only the Button container is shown; its Character and Monster toggles are hidden and its
		// clicks go to Message.
		_characterList.transform.Find("Button").gameObject.SetActive(true);
		_characterList.transform.Find("Button").Find("Character").gameObject.SetActive(false);
		_characterList.transform.Find("Button").Find("Monster").gameObject.SetActive(false);
		SceneDirector.BuildButtonMessage(_characterList.transform.Find("Button").gameObject, this, "Message");

		// Marks the restored party as selected in the list; only Character entries are marked.
		foreach(BaseObject obj in _selectList)
		{
			if( obj is Character )
			{
				_characterList.Select(obj._idx);
			}
		}

        // The list is drawn one depth above this popup's panel.
        int panelDepth = transform.GetComponent<UIPanel>().depth;
        _characterList.ChangeDepth(panelDepth + 1);
    }

	/// <summary>
	/// Restores the saved party, stored as comma-separated character indices. Event cube mode reads
	/// its own option; normal mode reads a per-day key such as BattleDemensionCubeCharList_3 for
	/// Wednesday, since DayOfWeek.Wednesday is 3. An empty result falls back to the generic
	/// BattleDemensionCubeCharList option.
	/// </summary>
	void LoadBattleOption()
	{
		string musterList = string.Empty;

		if( Global.Instance._GameData._isDimensionEventCube )
		{
			musterList = Option.GetOption(Option.OptionType.BattleDemensionEventCubeCharList, string.Empty);
		}
		else
		{
			string key = string.Format("{0}_{1}", Option.OptionType.BattleDemensionCubeCharList.ToString(), (int)_dayOfWeek);
			musterList = Option.GetOption(key, string.Empty);
		}

		if( string.IsNullOrEmpty( musterList ) )
		{
			musterList = Option.GetOption(Option.OptionType.BattleDemensionCubeCharList, string.Empty);
		}

		List<long> idxList = new List<long>();
		if( false == string.IsNullOrEmpty( musterList ) )
		{
			// Empty entries are dropped, so "101,,202" yields 101 and 202; long.Parse throws on
			// any entry that is not a whole number.
			string[] splitValue = musterList.Split(new string[]{","}, StringSplitOptions.RemoveEmptyEntries);
			foreach(string value in splitValue)
			{
				idxList.Add(long.Parse(value));
			}
		}

		if( 0 < idxList.Count )
		{
			// Walking backward keeps removals from shifting entries not yet visited; characters
			// currently deployed or exploring are dropped from the party.
			for(int i = idxList.Count - 1; i >= 0; --i)
			{
				long idx = idxList[i];

				if( Global.Instance._GameData._inventory.isCharacterDeploy(idx) )
				{
					idxList.Remove(idx);
				}
				else if( Global.Instance._GameData._inventory.isCharacterExplore(idx) )
				{
					idxList.Remove(idx);
				}
			}

			foreach(long charIdx in idxList)
			{
				// Only characters the player owns resolve; others are skipped, so the restored
				// party can be shorter than the saved one.
				Character character = Global.Instance._GameData._inventory.GetCharacterDataOnlyOwner(charIdx);
				if( null != character )
				{
					_selectList.Add(character);
				}
			}
		}
	}

	/// <summary>
	/// 현재 선택된 캐릭터 리스트를 반환한다.
	/// </summary>
	/// <returns>리스트</returns>
	public List<BaseObject> getSelectList()
	{
		// Returns the field itself, so callers read and can change the popup's live selection.
		return _selectList;
	}

	void UpdateAgitSkillBuff()
	{
		List<int> monsterIdList = new List<int>();
		monsterIdList.Add(_monsterID);

		Transform agitBuff = transform.Find("AgitBuff");
		// Counts agit skills active for this battle type and monster; the button shows the count
		// and is hidden when there are none.
		List<DesignSkill> skillList = Global.Instance._GameData._agit.GetActiveSkillList(Battle.BattleType.Battle_DimensionCube, monsterIdList);
		if( 0 < skillList.Count )
		{
			agitBuff.gameObject.SetActive(true);
			UILabel skillCount = agitBuff.Find("Count").GetComponent<UILabel>();
			skillCount.text = skillList.Count.ToString();
		}
		else
		{
			agitBuff.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Message the specified btn.
	/// </summary>
	/// <param name="btn">Button.</param>
	public override void Message(UIButton btn)
	{
		// Dispatches on the clicked button's GameObject name; names not matched here do nothing.
		if( btn.gameObject.name.Equals("Close") )
		{
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if( btn.gameObject.name.Equals("FriendJoin") )
		{
			// Ignored without any message when the friend battle list is already full.
			if( Global.Instance._friendsManager.isFriendsBattleFull() )
			{
				return;
			}

			PopupFriends popup = PopupManager.Instance.Show< PopupFriends >( PopupManager.PopupType.Friends, Define.PopupAnimation.Open, true );
			popup.InitPopup( PopupFriends.Tab.TabJoinBattle );
		}
		else if( btn.gameObject.name.Equals("Occupy") )
		{
			Global.Instance._GameData._isBattleSkip = false;

			// The reset checks below take the current time as UTC plus nine hours.
			DateTime now = DateTime.UtcNow.AddHours(9);

			// In event cube mode, if the table reports no event cube the player is sent back to
			// World through OnResetCubeWorld; otherwise, in either mode, a true reset check
			// refreshes cube data through OnResetCube instead of starting the battle.
			if( Global.Instance._GameData._isDimensionEventCube )
			{
				//첫번째 진입
				if( false == TableManager.Instance.CheckEventCube() )
				{
					MsgBox.Instance.Show( MsgBox.MSGBOXTYPE.MsgBox_One, 64518, new MsgBox.PopupMessage( OnResetCubeWorld ) );
					return;
				}
				else if( Global.Instance._GameData.CheckGetDimentionEventCube(now) )
				{
					MsgBox.Instance.Show( MsgBox.MSGBOXTYPE.MsgBox_One, 64518, new MsgBox.PopupMessage( OnResetCube ) );
					return;
				}
			}
			else
			{
				if( Global.Instance._GameData.CheckGetDimentionCube(now) )
				{
					MsgBox.Instance.Show( MsgBox.MSGBOXTYPE.MsgBox_One, 64518, new MsgBox.PopupMessage( OnResetCube ) );
					return;
				}
			}

            // A full item inventory blocks the battle with a toast.
            if (Global.Instance._GameData.isItemFull(0))
            {
                InstanceMsg.Instance.AddMsg( TableManager.String(55702), InstanceMsg.Position.Center, 1.0f);
				return;
			}

			// Party size decides the path: 0 shows a toast, 1 to 7 asks for confirmation with the
			// count and continues in OnBattle, and 8 or more starts at once; the threshold is the
			// literal 8.
			if( 1 > _selectList.Count )
			{
				InstanceMsg.Instance.AddMsg( TableManager.String(53618), InstanceMsg.Position.Top, 1.0f );
			}
			else if( 8 > _selectList.Count )
			{
				MsgBox.Instance.Show( MsgBox.MSGBOXTYPE.MsgBox_Two, string.Format( TableManager.String(53617), _selectList.Count ), new MsgBox.PopupMessage( OnBattle ) );
			}
			else
			{
				if( _isBattleStart )
					return;

				_isBattleStart = true;

				// Only Character entries in _selectList go into the request by _idx; event mode
				// sends the level, and normal mode also sends the day of week. The PVE flag and
				// the request are stored on the Global instance before ChangeScene.
				if( Global.Instance._GameData._isDimensionEventCube )
				{
					WWWBattleDimensionEventCube www = WebConnector.Instance.Add<WWWBattleDimensionEventCube>();
					www._inputParam._level = _level;
					foreach(BaseObject obj in _selectList)
					{
						if( obj is Character )
						{
							www._inputParam._charIdxList.Add( obj._idx );
						}
					}

					Global.Instance._GameData._isBattlePVE = true;
					Global.Instance._battleWWWData = www;
				}
				else
				{
					WWWBattleDimensionCube www = WebConnector.Instance.Add<WWWBattleDimensionCube>();
					www._inputParam._dayOfWeek = _dayOfWeek;
					www._inputParam._level = _level;
					foreach(BaseObject obj in _selectList)
					{
						if( obj is Character )
						{
							www._inputParam._charIdxList.Add( obj._idx );
						}
					}

					Global.Instance._GameData._isBattlePVE = true;
					Global.Instance._battleWWWData = www;
				}

				SceneDirector.ChangeScene( "Battle", SceneDirector.LoadingType.Normal );
			}
		}
		else if( btn.gameObject.name.Equals("AgitBuff") )
		{
			List<int> monsterIdList = new List<int>();
			monsterIdList.Add(_monsterID);

			PopupGuildAgitBuffList popup = PopupManager.Instance.Show< PopupGuildAgitBuffList >( PopupManager.PopupType.GuildAgitBuffList, Define.PopupAnimation.Open, true );
			popup.InitPopup( Battle.BattleType.Battle_DimensionCube, monsterIdList );
		}
		else if( btn.gameObject.name.Equals("On") && btn.transform.parent.name.Equals("StatDetail") )
		{
			// The stat tooltip is fed a temporary Monster built from table data; the enchant level
			// is copied only when positive, and one skill level is applied to all five skills.
			DesignMonster designMonster = TableManager.Instance.GetMonster(_monsterID);
			if(designMonster != null)
			{
				Monster monster = new Monster();
				monster._designId = designMonster._index;
				monster._isCondition = true;

				if(designMonster._enchantLevel > 0)
					monster._enchantLevel = designMonster._enchantLevel;

				if (designMonster._skillLevel > 0)
				{
					monster._skill1EnchantLevel = designMonster._skillLevel;
					monster._skill2EnchantLevel = designMonster._skillLevel;
					monster._skill3EnchantLevel = designMonster._skillLevel;
					monster._skill4EnchantLevel = designMonster._skillLevel;
					monster._skill5EnchantLevel = designMonster._skillLevel;
				}

				_monsterAttributeStatToolTip.show(monster);
			}
		}
	}

    /// <summary>
    /// 전투를 시작한다.
    /// </summary>
    public void OnBattle(GameObject popupObj, UIButton btn)
	{
		// Only "Yes" starts the battle, with the same request building as Occupy's direct path;
		// the message box is closed whichever button was pressed.
		if(btn.gameObject.name.Equals("Yes"))
		{
			if( _isBattleStart )
				return;

			_isBattleStart = true;

			if( Global.Instance._GameData._isDimensionEventCube )
			{
				WWWBattleDimensionEventCube www = WebConnector.Instance.Add<WWWBattleDimensionEventCube>();
				www._inputParam._level = _level;
				foreach(BaseObject obj in _selectList)
				{
					if( obj is Character )
					{
						www._inputParam._charIdxList.Add( obj._idx );
					}
				}

				Global.Instance._GameData._isBattlePVE = true;
				Global.Instance._battleWWWData = www;
			}
			else
			{
				WWWBattleDimensionCube www = WebConnector.Instance.Add<WWWBattleDimensionCube>();
				www._inputParam._dayOfWeek = _dayOfWeek;
				www._inputParam._level = _level;
				foreach(BaseObject obj in _selectList)
				{
					if( obj is Character )
					{
						www._inputParam._charIdxList.Add( obj._idx );
					}
				}

				Global.Instance._GameData._isBattlePVE = true;
				Global.Instance._battleWWWData = www;
			}

			SceneDirector.ChangeScene( "Battle", SceneDirector.LoadingType.Normal );
		}

		MsgBox.Instance.Close(popupObj);
	}

	/// <summary>
	/// 상대방 표시될 케릭터 목록 업데이트.
	/// </summary>
	void UpdateEnemyList()
	{
		// Returns early when the monster has no table row, leaving the enemy area empty.
		DesignMonster designMonster = TableManager.Instance.GetMonster(_monsterID);
		if(designMonster == null)
			return;

		UISprite background = transform.Find("Background").GetComponent<UISprite>();

		GameObject skelObject = ResManager.GetObject("SpineData/", "Prefab_ObjectSpine");
		ObjectSpine objSkel = null;
		objSkel = NGUITools.AddChild(_enemyForm.Find("SpinePosition").gameObject, skelObject).GetComponent<ObjectSpine>();
		// The enemy is shown playing its victory animation, with the popup background passed to
		// the spine object.
		objSkel.Init(designMonster._spineFolder, designMonster._spineData, ObjectSpine.Animation.victory, background);

		//스킬 셋팅!
		UIGrid grid = _enemyForm.Find("SkillSet").GetComponent<UIGrid>();
		// Old skill cards are removed first so repeated calls do not stack cards.
		Util.RemoveChild(grid.transform, true);

		GameObject prefab = ResManager.GetObject("Prefab/Object/", "Prefab_SkillCard");

		List<int> skillIDList = new List<int>();
		skillIDList.Add(designMonster._skill1);
		skillIDList.Add(designMonster._skill2);
		skillIDList.Add(designMonster._skill3);
		skillIDList.Add(designMonster._skill4);
		skillIDList.Add(designMonster._skill5);

		// Five skill slots are read; ids that do not resolve to a level-1 skill, such as an empty
		// slot, are skipped, so the grid can show fewer than five cards.
		foreach(int id in skillIDList)
		{
			DesignSkill designSkill = TableManager.Instance.GetLevel1Skill(id);
			if(designSkill == null)
				continue;

			GameObject newCard =  NGUITools.AddChild(grid.gameObject, prefab);
			SkillCard card = newCard.GetComponent<SkillCard>();
			card.setCard(designSkill, BaseCard.CardType.Skill_Normal, false, _skillToolTip);
		}
		grid.Reposition();
	}

	/// <summary>
	/// 표시될 케릭터 목록 업데이트.
	/// </summary>
	void UpdateCharacterList()
	{
		if( null == _prefabCard )
			return;
		if( null == _myForm )
			return;

		Util.RemoveChild(_myCharacterGrid.transform, true);

		// Sorting strongest-first happens before the slots are built, and each card is named with
		// its slot index after the sort; UnSelectCard relies on that name matching the list
		// position.
		_selectList.Sort(SortByAvgStatA);

		// Eight slots are walked; entries that are not Character get no card but still hold their
		// index.
		for( int i = 0; i < 8; ++i )
		{
			BaseObject obj = _selectList.Count > i ? _selectList[i] : null;

			if( obj is Character )
			{
				GameObject card = NGUITools.AddChild(_myCharacterGrid.gameObject, _prefabCard);
				card.name = i.ToString();
				CharacterCard cardScript = card.GetComponent<CharacterCard>();
				cardScript.setCard(obj, BaseCard.CardType.Character_Battle_Selected, false, _characterToolTip);
				SceneDirector.BuildButtonMessage(card, this, "UnSelectCard");

			}
		}
		_myCharacterGrid.Reposition();

		UpdateFriendsBattleCount();
	}

	/// <summary>
	/// 캐릭터를 선택한다.
	/// </summary>
	void SelectCard(BaseObject data, bool isSelect)
	{
		// Callback from the bottom list. With eight already chosen a new pick is refused with a
		// toast and undone in the list; a deselect removes the object. The grid is rebuilt in
		// every case.
		if(isSelect)
		{
			if(_selectList.Count >= 8)
			{
				InstanceMsg.Instance.AddMsg(TableManager.String(53526), InstanceMsg.Position.Center, 1.0f);
				_characterList.UnSelect(data._idx);
			}
			else
			{
				_selectList.Add(data);
			}
		}
		else
		{
			_selectList.Remove(data);
		}

		UpdateCharacterList();
	}

	/// <summary>
	/// 선택한 케릭터를 제외 합니다.
	/// </summary>
	/// <param name="btn">Button.</param>
	void UnSelectCard(UIButton btn)
	{
		// Clicks are ignored while the bottom list is animating a card.
		if( _characterList.IsCardAnimation() )
			return;

		// The card name is the slot index into the sorted _selectList; an index past its end is
		// ignored.
		int idx = int.Parse(btn.gameObject.name);
		if(idx >= _selectList.Count)
			return;

		BaseObject obj = _selectList[idx];
		// Removes the entry from the friend battle list by its _friendsUserId before the character
		// leaves the selection.
		Global.Instance._friendsManager.DeleteFriendsBattleList((obj as AliveObject)._friendsUserId);

		// Deselects the card in the bottom list, then SelectCard with false removes the object and
		// rebuilds the grid.
		_characterList.UnSelect(_selectList[idx]._idx);
		SelectCard(obj, false);
	}

	int SortByAvgStatA(BaseObject a, BaseObject b)
	{
		// Comparing b to a sorts descending by average stat, e.g. 120 is placed before 90.
		int cmp = (b as AliveObject).getAvgStatA().CompareTo((a as AliveObject).getAvgStatA());
		return cmp;
	}

	public void OnResetCube(GameObject popupObj, UIButton btn)
	{
		// A wait popup shows while fresh cube data is requested; the request type follows the
		// event cube flag.
		PopupManager.Instance.Show< PopupInteractionWait >( PopupManager.PopupType.InteractionWait, Define.PopupAnimation.None, false );

		if( Global.Instance._GameData._isDimensionEventCube )
		{
			WWWGetDimensionEventCube www = WebConnector.Instance.Add<WWWGetDimensionEventCube>();
			www.Req();
		}
		else
		{
			WWWGetDimensionCube www = WebConnector.Instance.Add<WWWGetDimensionCube>();
			www.Req();
		}

		MsgBox.Instance.Close(popupObj);
	}

	public void OnResetCubeWorld(GameObject popupObj, UIButton btn)
	{
		// Returns to the World scene and closes the message box.
		SceneDirector.ChangeScene("World", SceneDirector.LoadingType.Fade);
		MsgBox.Instance.Close(popupObj);
	}

	public void UpdateFriendsBattleCount()
	{
		if( null != _friendCount )
		{
			// Shows, for example, "(1/2)" when one of two friend slots is used.
			_friendCount.text = string.Format("({0}/{1})", Global.Instance._friendsManager.GetFriendsBattleCount(), _battleFriendCount);
		}
	}

	/// <summary>
	/// 친구케릭터를 추가 한다.
	/// </summary>
	/// <param name="obj">친구케릭터 LeaderObject</param>
	public void AddFriendsObject(LeaderObject obj)
	{
    	// The friend's data joins _selectList and is sorted in with the player's own characters
    	// when the grid is rebuilt.
    	_selectList.Add(obj._data);
    	UpdateCharacterList();
	}
}
