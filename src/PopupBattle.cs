/*
 * Runs the pre-battle screen. It fills an enemy lineup from design tables or from a contested
 * essence's defenders, and lets the player build a party of up to five of their own characters and
 * monsters. It restores and saves numbered party slots through Option, checks costs and dimension
 * start conditions, then hands a battle request to the web connector and changes scene. Setup
 * follows the same order in each of the three Init methods: resolve UI children, add the tooltips,
 * call InitPartySlot, then LoadBattleOption, which runs UpdatePartySlot, then UpdateBattleOption,
 * then UpdateCharacterList and InitList, and finally UpdateEnemyList. _selectList (own party),
 * _monIdList (enemies) and _battleType are shared by almost every method, and Message dispatches
 * every button tap by the tapped GameObject's name.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Popup component that owns both sides of the lineup plus party-slot persistence; most branching
/// is keyed on _battleType, so adding a battle type means checking each if/else chain below.
/// </summary>
public class PopupBattle : PopupBase 
{
	/// <summary>
	/// Selects branches in init, option keys, start requests and tooltip/friend rules; set by
	/// whichever Init method ran.
	/// </summary>
	public Battle.BattleType _battleType;
	public Essence _essence;

	private UILabel _money;
	private UILabel _ticket;
	private UILabel _ticketTime;
	private UILabel _friendCount;
	private UILabel _friendTowerCount;

	/// <summary>
	/// The player's current party, mixing Character and Monster objects; SelectCard and
	/// SelectMonsterCard refuse to grow it past five, and UpdateCharacterList sorts it in place, so
	/// list indexes change after each redraw.
	/// </summary>
	public List<BaseObject> _selectList = new List<BaseObject>();

	protected GameObject _prefabCard;
	protected GameObject _prefabMonsterCard;

	protected Transform _myForm;
	protected Transform _enemyForm;

	protected ObjectListBottom _characterList;
	protected ObjectListBottom _monsterList;
	protected CharacterCardToolTip _characterToolTip;
	protected MonsterCardToolTip _monsterToolTip;
	protected CheckConsume _checkConsumeScript;
	protected SkillCardToolTip _skillToolTip;

	/// <summary>
	/// Five selectable party slots followed by the save button; max (6) sizes the On/Off arrays, so
	/// index max-1 always means the save button.
	/// </summary>
	protected enum ePartySlot
	{
		slot1 = 0,
		slot2,
		slot3,
		slot4,
		slot5,
		save,
		max
	}
	/// <summary>
	/// Per-slot "On"/"Off" child objects filled by InitPartySlot; UpdatePartySlot and
	/// OnPartySlotModify toggle them, so InitPartySlot must run first.
	/// </summary>
	protected GameObject [] _partyOn = new GameObject [(int)ePartySlot.max];
	protected GameObject[] _partyOff = new GameObject[(int)ePartySlot.max];
	/// <summary>
	/// Saved party per slot as comma-separated inventory _idx values; an empty string means nothing
	/// was stored, while "0" means an empty party was saved on purpose (see UpdatePartySlot).
	/// </summary>
	protected string[] _strPartyCharSlot = new string[5];
	protected string[] _strPartyMonSlot = new string[5];
	/// <summary>
	/// True when the on-screen party no longer matches the stored slot; drives the save button's
	/// On/Off state and lets SaveParty skip writing when false.
	/// </summary>
	protected bool _isPartySlotModify;
	/// <summary>
	/// Slot whose stored party is shown; restored from Option in LoadBattleOption and used as the
	/// key suffix in SaveParty.
	/// </summary>
	protected ePartySlot _lastPartySlot;
	
	//
	public int _worldId;
	public long _dungeonIdx;
	public int _monsterId;
	public int _dimensionId;
	/// <summary>
	/// Filled in InitPopup from the world's event monster record and sent with catch-monster
	/// requests; _monsterEventId &gt; 0 also turns on event marking in UpdateEnemyList.
	/// </summary>
	long _monsterEventIdx;
	int _monsterEventId;

	public long _eventEssenceIdx;

	public int _fragmentId;

	/// <summary>
	/// Capacities of the two bottom lists; start at 5 characters, 1 monster and 1 friend, and
	/// dimension MonsterCount/FriendsCount conditions override them in InitPopup before InitList
	/// reads them.
	/// </summary>
	public int _battleCharacterCount = 5;
	public int _battleMonsterCount = 1;
	public int _battleFriendCount = 1;

	/// <summary>
	/// Enemy lineup; holds Monster objects for most types and may hold Character objects for an
	/// owned essence.
	/// </summary>
	public List<AliveObject> _monIdList = new List<AliveObject>();

	/// <summary>
	/// Copies of the buff skill ids last passed to UpdateAdditionSkill, including ids with no
	/// level-1 skill row.
	/// </summary>
	public List<int> _player1AdditionSkillList = new List<int>();
	public List<int> _player2AdditionSkillList = new List<int>();

	private Transform _dimensionTower = null;

	/// <summary>
	/// Seconds between UpdateMoney refreshes in Update.
	/// </summary>
	private float _refreshTime = 1f;

	public GameObject _autoPlayCheck = null;
	protected Transform _partySave;
	private float _time;

	private GameObject _battleSkip;
	private bool _isBattleSkip;

	/// <summary>
	/// Set only for dimension tower or fragment battles; several methods test them for null to
	/// decide whether dimension conditions apply.
	/// </summary>
	private DesignDimensionEvent _designDimensionEvent;
	private DesignFragment _designFragment;
	private DesignFragmentEvent _designFragmentEvent;

	/// <summary>
	/// Gate for Update so the label refresh never runs before an Init method has resolved _money
	/// and _dimensionTower.
	/// </summary>
	bool _init = false;

	/// <summary>
	/// Double-start guard; start paths set it before sending a request and return early once it is
	/// true.
	/// </summary>
	public bool _isBattleStart = false;

	/// <summary>
	/// Binds the party-slot buttons. PartySave is hidden for dimension battles, where only slot1 is
	/// used. Children are looked up as "1".."5" plus "Save", and the save button starts in its On
	/// state.
	/// </summary>
	void InitPartySlot()
	{
		_partySave = this.transform.Find("PartySave");
		if (Battle.BattleType.Battle_DimensionTower == _battleType ||
		    Battle.BattleType.Battle_DimensionFragment == _battleType)
		{
			_partySave.gameObject.SetActive(false);
		}
		else
		{
			_partySave.gameObject.SetActive(true);
		}

		for(int i = 0; i < (int)ePartySlot.max; ++i)
		{
			ePartySlot p = (ePartySlot)i;
			if (ePartySlot.save == p)
			{
				Transform t = _partySave.Find("Save");
				_partyOn [i] = t.Find ("On").gameObject;
				_partyOff [i] = t.Find ("Off").gameObject;
				_partyOn [i].SetActive (true);
				_partyOff [i].SetActive(false);
			}
			else
			{
				// Slot index i maps to child name i+1, e.g. slot3 (i = 2) finds "3"; the Off
				// handler in Message parses the same names back.
				Transform t = _partySave.Find(string.Format("{0}", i + 1));
				_partyOn [i] = t.Find ("On").gameObject;
				_partyOff [i] = t.Find ("Off").gameObject;
				// i > slot3 picks slot4 and slot5, which exist only for boss and PVP battles;
				// other types keep three slots, matching the 0..2 range LoadBattleOption accepts
				// for them.
				if(p != ePartySlot.save && i > (int)ePartySlot.slot3)
				{
					if(Battle.BattleType.Battle_NewBossMonster == _battleType ||
					   Battle.BattleType.Battle_PVP == _battleType)
					{
						t.gameObject.SetActive(true);
					}
					else
					{
						t.gameObject.SetActive(false);
					}

				}
			}
		}
	}
	
	/// <summary>
	/// Main setup for most battle types. worldId is read as a dimension id or fragment id for the
	/// dimension types and as a world id otherwise. It builds enemy Monster objects from monIdList,
	/// restores the party, draws both sides and sets up the start button. Occupy_Essence is refused
	/// here and must use InitOccupyEssencePopup.
	/// </summary>
	public void InitPopup(int worldId, List<int> monIdList, 
	                      Battle.BattleType type, 
	                      long dungeonIdx = 0, int monsterId = 0, 
	                      List<int> player1AdditionSkillList = null, 
	                      List< int> player2AdditionSkillList = null
	                      )
	{
		Global.Instance._friendsManager.ClearFriendsBattleList();
		// Occupy_Essence needs the essence's defender data, which this signature cannot carry, so
		// the popup closes right away.
		if( type == Battle.BattleType.Battle_Occupy_Essence )
		{
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
			return;
		}

		_battleType = type;

		_dimensionTower = transform.Find("DimensionTower");
		_ticket = _dimensionTower.Find("DimensionTowerTicket").Find("Count").GetComponent<UILabel>();
		_ticketTime = _dimensionTower.Find("DimensionTowerTicket").Find("Time").GetComponent<UILabel>();
		// The dimension start button always shows a cost of 1.
		_dimensionTower.Find("DimensionTowerStart").Find("Cost").GetComponent<UILabel>().text = "1";
		_friendCount = transform.Find("FriendJoinBtn").Find("FriendJoin").Find("Count").GetComponent<UILabel>();
		_friendTowerCount = _dimensionTower.Find("FriendJoin").Find("Count").GetComponent<UILabel>();
		_autoPlayCheck = _dimensionTower.Find("AutoPlay").Find("CheckOn").gameObject;
		// The auto-play check mark mirrors a global flag that ChangeAutoPlay flips, so the choice
		// carries over between popups.
		_autoPlayCheck.SetActive(Global.Instance._GameData._isCheckDimensionPlay);
		_money = transform.Find("Money").Find("Count").GetComponent<UILabel>();
		
		_prefabCard = ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard");
		_prefabMonsterCard = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");
		
		_myForm = transform.Find("Character");
		_enemyForm = transform.Find("Monster");

		_battleSkip = transform.Find("BattleSkip").gameObject;

		// Must precede LoadBattleOption, which toggles the _partyOn/_partyOff objects found here.
		InitPartySlot();

		// Dimension tower setup reads the dimension's event row, if any, for the ticket icon and
		// for MonsterCount/FriendsCount start conditions that resize the party.
		if (type == Battle.BattleType.Battle_DimensionTower)
		{
			_dimensionId = worldId;
			_dimensionTower.gameObject.SetActive(true);
			transform.Find("Occupy").gameObject.SetActive(false);

			DesignDimension designDimension = TableManager.Instance.GetDimension(_dimensionId);
			_designDimensionEvent = designDimension.GetDimensionEvent();
			if (_designDimensionEvent != null)
			{
				DesignItem itemData = _designDimensionEvent.GetNeedItem();
				UISprite targetSprite = null;
				targetSprite = _dimensionTower.Find("DimensionTowerTicket").GetComponent<UISprite>();
				targetSprite.atlas = ResManager.GetAtlas(itemData._roundFolder, itemData._roundAtlas);
				targetSprite.spriteName = itemData._roundImage;
				targetSprite = _dimensionTower.Find("DimensionTowerStart").Find("ButtonImg").Find("Icon").GetComponent<UISprite>();
				targetSprite.atlas = ResManager.GetAtlas(itemData._roundFolder, itemData._roundAtlas);
				targetSprite.spriteName = itemData._roundImage;

				// Only the first value of each condition list is used. Example: MonsterCount [2]
				// gives _battleMonsterCount 2 and _battleCharacterCount 3.
				int value = 0;
				List<int> valueList = null;
				if (_designDimensionEvent._startCondition.TryGetValue(DesignDimensionEvent.StartConditionType.MonsterCount, out valueList))
				{
					value = valueList[0];
				}
				// A missing or zero MonsterCount keeps the 5/1 defaults.
				if (0 < value)
				{
					_battleMonsterCount = value;
					_battleCharacterCount = 5 - _battleMonsterCount;
				}

				//
				if (_designDimensionEvent._startCondition.TryGetValue(DesignDimensionEvent.StartConditionType.FriendsCount, out valueList))
				{
					// FriendsCount replaces the friend cap even when its value is zero.
					_battleFriendCount = valueList[0];
				}
			}
		}
		else if (type == Battle.BattleType.Battle_DimensionFragment)
		{
			// Fragment setup mirrors the tower branch, but the conditions are read from the
			// fragment row itself, and only when the fragment has an event row.
			_fragmentId = worldId;

			_dimensionTower.gameObject.SetActive(true);
			transform.Find("Occupy").gameObject.SetActive(false);
			_dimensionTower.Find("AutoPlay").gameObject.SetActive(false);

			_designFragment = TableManager.Instance.GetFragment(_fragmentId);
			_designFragmentEvent = _designFragment.GetFragmentEvent();
			if (_designFragmentEvent != null)
			{
				DesignItem itemData = _designFragmentEvent.GetNeedItem();
				UISprite targetSprite = null;
				targetSprite = _dimensionTower.Find("DimensionTowerTicket").GetComponent<UISprite>();
				targetSprite.atlas = ResManager.GetAtlas(itemData._roundFolder, itemData._roundAtlas);
				targetSprite.spriteName = itemData._roundImage;
				targetSprite = _dimensionTower.Find("DimensionTowerStart").Find("ButtonImg").Find("Icon").GetComponent<UISprite>();
				targetSprite.atlas = ResManager.GetAtlas(itemData._roundFolder, itemData._roundAtlas);
				targetSprite.spriteName = itemData._roundImage;

				int value = 0;
				List<int> valueList = null;
				if (_designFragment._startCondition.TryGetValue(DesignDimensionEvent.StartConditionType.MonsterCount, out valueList))
				{
					value = valueList[0];
				}
				if (0 < value)
				{
					_battleMonsterCount = value;
					_battleCharacterCount = 5 - _battleMonsterCount;
				}

				if (_designFragment._startCondition.TryGetValue(DesignDimensionEvent.StartConditionType.FriendsCount, out valueList))
				{
					_battleFriendCount = valueList[0];
				}
			}

			// Fills the FragmentCondition icon grid that UpdateDimensionCondition later updates.
			InitDimensionCondition();
		}
		else
		{
			// All other types keep worldId as a world id, hide the dimension panel and show the
			// normal Occupy button.
			_worldId = worldId;

			_dimensionTower.gameObject.SetActive(false);
			transform.Find("Occupy").gameObject.SetActive(true);
		}

		_dungeonIdx = dungeonIdx;
		_monsterId = monsterId;
		_characterToolTip = gameObject.AddComponent<CharacterCardToolTip>();
		_monsterToolTip = gameObject.AddComponent<MonsterCardToolTip>();
		_skillToolTip = gameObject.AddComponent<SkillCardToolTip>();

		// Rebuilt on every init, so a reused popup does not keep old enemies.
		_monIdList.Clear();

		// Expedition enemies come from live expedition data rather than design ids; ids the
		// expedition info has no monster for are skipped.
		if( type == Battle.BattleType.Battle_Expedition )
		{
			foreach(int expeditionMonId in monIdList)
			{
				// The returned object is marked _isCondition and added as is; it is not a fresh
				// copy made here.
				Monster monster = Global.Instance._GameData._expeditionInfo.GetMonsterData(expeditionMonId);
				if(monster != null)
				{
					monster._isCondition = true;
					_monIdList.Add(monster);
				}
			}
		}
		else
		{
			// When the world has an event monster, its idx and event id are stored for the catch
			// request and for card marking.
			MonsterEventData monsterEventData = null;
			DesignMonsterEventGroup designMonsterEventGroup = null;
			if(Global.Instance._GameData.GetEventMonsterData(worldId, out monsterEventData) == true)
			{
				_monsterEventIdx = monsterEventData._idx;
				_monsterEventId = monsterEventData._eventId;
				TableManager.Instance.GetMonsterEventGroup(monsterEventData._eventId, ref designMonsterEventGroup);
			}

			// For most types the row of _monsterId supplies the enchant and skill levels for every
			// enemy; the types listed below switch to each enemy's own row.
			DesignMonster elite = TableManager.Instance.GetMonster(_monsterId);

			foreach (int monId in monIdList)
			{
				Monster monster = new Monster();
				monster._designId = monId;
				monster._enchantLevel = 0;
				monster._isCondition = true;

				// Occupy, coercion cancel, both dimension types and event essence use per-enemy
				// design rows.
				if(type == Battle.BattleType.Battle_Occupy_Dungeon ||
				   type == Battle.BattleType.Battle_CoercionCancelOccupyDungeon ||
				   type == Battle.BattleType.Battle_DimensionTower ||
				   type == Battle.BattleType.Battle_DimensionFragment ||
				   type == Battle.BattleType.Battle_Occupy_EventEssence)
				{
					elite = TableManager.Instance.GetMonster(monId);
				}

				// Only positive table values replace the zero defaults; a missing row leaves
				// enchant and skill levels at zero.
				if (elite != null && 0 < elite._enchantLevel)
					monster._enchantLevel = elite._enchantLevel;

				if (elite != null && 0 < elite._skillLevel)
				{
					monster._skill1EnchantLevel = elite._skillLevel;
					monster._skill2EnchantLevel = elite._skillLevel;
					monster._skill3EnchantLevel = elite._skillLevel;
					monster._skill4EnchantLevel = elite._skillLevel;
					monster._skill5EnchantLevel = elite._skillLevel;
				}
				
				_monIdList.Add(monster);
			}
		}

		// LoadBattleOption needs _prefabCard, _myForm, the tooltips and the list capacities set
		// above, because its chain ends in UpdateCharacterList and InitList.
		LoadBattleOption();
		LoadBattleSkip();

		// Shows MonsterSlot1..5 up to the monster capacity. Example: _battleMonsterCount 2 shows
		// MonsterSlot1 and MonsterSlot2 and hides 3 to 5.
		Transform battleSelect = _myForm.Find("Select");
		for (int i = 0; i < 5; i++)
		{
			battleSelect.Find("MonsterSlot" + (i + 1)).gameObject.SetActive(i < _battleMonsterCount ? true : false);
		}

		UpdateEnemyList();

		// These types have no resource cost panel, so _checkConsumeScript stays null and Message
		// skips the consume check.
		if(_battleType == Battle.BattleType.Battle_DungeonEventAttacked)
		{
			transform.Find("Resource").gameObject.SetActive(false);
		}
		else if(_battleType == Battle.BattleType.Battle_Expedition)
		{
			transform.Find("Resource").gameObject.SetActive(false);
			transform.Find("Occupy").gameObject.SetActive(false);
			transform.Find("ExpeditionStart").gameObject.SetActive(true);

			UILabel text =transform.Find("ExpeditionStart").Find("Cost").GetComponent<UILabel>();

			// The ticket cost comes from game config and is shown with thousands separators; the
			// label turns red when action points are below it.
			text.text = string.Format("{0:N0}", Convert.ToInt32(TableManager.Instance.GetGameConfig("EXPLOREWORLD_NEEDTICKET")));

			if (Global.Instance._GameData._actionPoint < Convert.ToInt32(TableManager.Instance.GetGameConfig("EXPLOREWORLD_NEEDTICKET")))
				text.color = Color.red;
			else
				text.color = Color.white;
		}
		else if (_battleType == Battle.BattleType.Battle_NewBossMonster)
		{
			transform.Find("Resource").gameObject.SetActive(false);
		}
		else if (_battleType == Battle.BattleType.Battle_Occupy_EventEssence)
		{
			transform.Find("Resource").gameObject.SetActive(false);
		}
		else
		{
			// The default path binds a consume checker; Message calls check() on it and refuses to
			// start unless the result is result_Completed.
			_checkConsumeScript = transform.Find("Resource").Find("ConsumeCondition").GetComponent<CheckConsumeBattle>();
			(_checkConsumeScript as CheckConsumeBattle).init(_battleType, _worldId, _monsterId, this);
			transform.Find("Resource").Find("ConsumeCondition").gameObject.SetActive(true);
		}		
		
		UpdateMoney();

		UpdateAdditionSkill(player1AdditionSkillList, player2AdditionSkillList);
		
		// Adds the popup panel's depth to the tooltip's own offset so skill tooltips draw relative
		// to this panel.
		_skillToolTip._panelDepth += gameObject.GetComponent<UIPanel>().depth;
		if (type == Battle.BattleType.Battle_Catch_Monster)
		{
			// Walks the scenarios tied to the monster and runs CheckScenario for those whose last
			// step is MonsterFind, stopping at the first that returns true.
			var scenarioList = TableManager.Instance.getScenarioListFromMonsterID (monsterId);
			if (scenarioList != null)
			{
				DesignScenario lastStepData = null;

				foreach(var itor in scenarioList)
				{
					lastStepData = TableManager.Instance.getScenarioLastStep (itor);
					if (lastStepData == null)
						continue;
				
					if (lastStepData._type != DesignScenario.Type.MonsterFind)
						continue;
				
					//
					// ScenarioType.MonsterFind == Done.
					if (Scenario.CheckScenario (itor, monsterId, null) == true)
					{
						break; // end loop for progress scenario data
					}
				} // for
			} // Find Monster Scenario Data.
		}
		else
		{
			// Same walk for the world's scenarios, keyed on MonsterDefense last steps.
			var scenarioList = TableManager.Instance.getScenarioListFromWorldID (0, _worldId);
			if (scenarioList != null)
			{
				DesignScenario lastStepData = null;
			
				foreach(var itor in scenarioList)
				{
					//
					// Define loop data
					lastStepData = TableManager.Instance.getScenarioLastStep (itor);
					if (lastStepData == null)
						continue;
				
					if (lastStepData._type != DesignScenario.Type.MonsterDefense)
						continue;
				
					if (Scenario.CheckScenario (itor, _worldId, null) == true)
					{
						break; // end loop for progress scenario data
					}
				} // for
			} // Find Monster Scenario Data.
		}
		
		// Runs after _monIdList is complete because the buff lookup uses the enemy design ids.
		UpdateAgitSkillBuff();

		// dungeonId stays 0 when _dungeonIdx matches no owned dungeon; isFriendsJoin then decides
		// from that 0.
		int dungeonId = 0;
		Dungeon dungeon = Global.Instance.GetInventory().GetDungeon(_dungeonIdx);
		if (dungeon != null)
		{
			DesignDungeon designDungeon = dungeon.GetDesignDungeon();
			dungeonId = designDungeon._index;
		}
		

		UpdateBattleStartButton(dungeonId, _monsterId);

		// From here Update starts refreshing the money and ticket labels.
		_init = true;
		// If the dimension auto-play popup is present, its CallReady method is invoked two seconds
		// later through Unity's Invoke.
		PopupDimensionTowerAuto auto = PopupManager.Instance.GetPopupScript<PopupDimensionTowerAuto>(PopupManager.PopupType.DimensionTowerAuto);
		if (auto != null)
		{
			auto.Invoke ("CallReady", 2f);
		}
	} // InitPopup

	/// <summary>
	/// Setup for event-essence battles. The type is fixed to Battle_Occupy_EventEssence, every
	/// enemy takes levels from its own design row, and only the player-side buff list is shown. The
	/// cost panel is always hidden, so no consume check applies.
	/// </summary>
	public void InitPopupEventEssence(long eventEssenceIdx, List<int> monIdList, List<int> player1AdditionSkillList = null)
	{
		Global.Instance._friendsManager.ClearFriendsBattleList();
		_battleType = Battle.BattleType.Battle_Occupy_EventEssence;

		_dimensionTower = transform.Find("DimensionTower");
		_ticket = _dimensionTower.Find("DimensionTowerTicket").Find("Count").GetComponent<UILabel>();
		_ticketTime = _dimensionTower.Find("DimensionTowerTicket").Find("Time").GetComponent<UILabel>();
		_dimensionTower.Find("DimensionTowerStart").Find("Cost").GetComponent<UILabel>().text = "1";
		_friendCount = transform.Find("FriendJoinBtn").Find("FriendJoin").Find("Count").GetComponent<UILabel>();
		_friendTowerCount = _dimensionTower.Find("FriendJoin").Find("Count").GetComponent<UILabel>();
		_autoPlayCheck = _dimensionTower.Find("AutoPlay").Find("CheckOn").gameObject;
		_autoPlayCheck.SetActive(Global.Instance._GameData._isCheckDimensionPlay);

		// Party slot objects are bound before LoadBattleOption runs below; card prefabs and forms
		// are loaded further down but still before that call.
		InitPartySlot();

		// Sent as the only target id in the event-essence request.
		_eventEssenceIdx = eventEssenceIdx;

		_dimensionTower.gameObject.SetActive(false);
		transform.Find("Occupy").gameObject.SetActive(true);

		_characterToolTip = gameObject.AddComponent<CharacterCardToolTip>();
		_monsterToolTip = gameObject.AddComponent<MonsterCardToolTip>();
		_skillToolTip = gameObject.AddComponent<SkillCardToolTip>();

		_monIdList.Clear();
	
		// Same per-enemy enchant and skill copy as the InitPopup branch for listed types.
		foreach (int monId in monIdList)
		{
			Monster monster = new Monster();
			monster._designId = monId;
			monster._enchantLevel = 0;
			monster._isCondition = true;
			
			DesignMonster elite = TableManager.Instance.GetMonster(monId);

			if (elite != null && 0 < elite._enchantLevel)
				monster._enchantLevel = elite._enchantLevel;

			if (elite != null && 0 < elite._skillLevel)
			{
				monster._skill1EnchantLevel = elite._skillLevel;
				monster._skill2EnchantLevel = elite._skillLevel;
				monster._skill3EnchantLevel = elite._skillLevel;
				monster._skill4EnchantLevel = elite._skillLevel;
				monster._skill5EnchantLevel = elite._skillLevel;
			}
			
			_monIdList.Add(monster);
		}
		
		_money = transform.Find("Money").Find("Count").GetComponent<UILabel>();

		_prefabCard = ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard");
		_prefabMonsterCard = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");
		
		_myForm = transform.Find("Character");
		_enemyForm = transform.Find("Monster");

		_battleSkip = transform.Find("BattleSkip").gameObject;

		LoadBattleOption();
		LoadBattleSkip();

		UpdateEnemyList();

		transform.Find("Resource").gameObject.SetActive(false);

		UpdateMoney();

		UpdateAdditionSkill(player1AdditionSkillList, null);

		_skillToolTip._panelDepth += gameObject.GetComponent<UIPanel>().depth;
		// The scenario walk uses whatever _worldId already holds; this method does not set it.
		var scenarioList = TableManager.Instance.getScenarioListFromWorldID(0, _worldId);
		if ( scenarioList != null)
		{
			DesignScenario lastStepData = null;
			
			foreach(var itor in scenarioList)
			{
				//
				// Define loop data
				lastStepData = TableManager.Instance.getScenarioLastStep(itor);
				if (lastStepData == null)
					continue;
				
				if (lastStepData._type != DesignScenario.Type.MonsterDefense )
					continue;
				
				if ( Scenario.CheckScenario(itor, _worldId, null) == true )
				{
					break; // end loop for progress scenario data
				}
			} // for
		} // Find Monster Scenario Data.

		UpdateAgitSkillBuff();

		_init = true;
		PopupDimensionTowerAuto auto = PopupManager.Instance.GetPopupScript<PopupDimensionTowerAuto>(PopupManager.PopupType.DimensionTowerAuto);
		if (auto != null)
		{
			auto.Invoke ("CallReady", 2f);
		}
	}
		

	/// <summary>
	/// Setup for attacking an essence. Enemies come from the essence design's default monsters when
	/// no user owns it (_userId 0), otherwise from the owner's five defender records. Note that the
	/// unowned branch writes defaults back into the passed essence object.
	/// </summary>
	public void InitOccupyEssencePopup(Essence essence)
	{
		Global.Instance._friendsManager.ClearFriendsBattleList();
		_battleType = Battle.BattleType.Battle_Occupy_Essence;

		_dimensionTower = transform.Find("DimensionTower");
		_ticket = _dimensionTower.Find("DimensionTowerTicket").Find("Count").GetComponent<UILabel>();
		_ticketTime = _dimensionTower.Find("DimensionTowerTicket").Find("Time").GetComponent<UILabel>();
		_dimensionTower.Find("DimensionTowerStart").Find("Cost").GetComponent<UILabel>().text = "1";
		_friendCount = transform.Find("FriendJoinBtn").Find("FriendJoin").Find("Count").GetComponent<UILabel>();
		_friendTowerCount = _dimensionTower.Find("FriendJoin").Find("Count").GetComponent<UILabel>();
		_autoPlayCheck = _dimensionTower.Find("AutoPlay").Find("CheckOn").gameObject;
		_autoPlayCheck.SetActive(Global.Instance._GameData._isCheckDimensionPlay);

		_dimensionTower.gameObject.SetActive(false);
		transform.Find("Occupy").gameObject.SetActive(true);

		InitPartySlot();

		DesignEssenceProduction designEssenceProduction = essence.GetDesignEssenceProduction();

		// Unowned essences get their owner record filled from the design: the first buff skill
		// becomes the defence skill and the five defender slots are rebuilt.
		if(essence._owner._userId == 0)
		{
			essence._owner._defSkill = designEssenceProduction._buffSkillList[0];

			for (int i = 0; i < 5; i++)
			{
				int monster = 0;
				// i + 1 <= Count means index i exists. Example: with three default monsters, slots
				// 0..2 get those ids and slots 3..4 get 0.
				if (i + 1 <= designEssenceProduction._defenseMonsterList.Count)
					monster = designEssenceProduction._defenseMonsterList[i];

				essence._owner._defencer[i]._defSlot = 0;
				// _isMon is set false when a monster id is present and true when the slot holds 0.
				essence._owner._defencer[i]._isMon = (0 < monster) ? false : true;
				essence._owner._defencer[i]._isBlind = false;
				essence._owner._defencer[i]._charId = monster;
				essence._owner._defencer[i]._charGrade = 0;
				essence._owner._defencer[i]._charLv = 0;
				essence._owner._defencer[i]._charEnchantLv = 0;
			}
		}
		
		_essence = essence;
		
		_characterToolTip = gameObject.AddComponent<CharacterCardToolTip>();
		_monsterToolTip = gameObject.AddComponent<MonsterCardToolTip>();
		_skillToolTip = gameObject.AddComponent<SkillCardToolTip>();

		_money = transform.Find("Money").Find("Count").GetComponent<UILabel>();

		_prefabCard = ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard");
		_prefabMonsterCard = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");

		_myForm = transform.Find("Character");
		_enemyForm = transform.Find("Monster");

		List<AliveObject> defenceList = new List<AliveObject>();
		
		// Owned defenders are split by _charGrade: grade 0 with a positive id becomes a Monster, a
		// positive id with a grade becomes a Character carrying level, enchant and honor values,
		// and id 0 slots are skipped.
		if (essence._owner._userId == 0)
		{
			foreach (int monId in designEssenceProduction._defenseMonsterList)
			{
				Monster monster = new Monster();
				monster._designId = monId;
				monster._enchantLevel = 0;
				monster._isCondition = true;
				defenceList.Add(monster);
			}
		}
		else
		{
			for (int i = 0; i < 5; ++i)
			{
				EssenceDefencer defencer = _essence._owner._defencer[i];
				if (defencer._charGrade == 0 && defencer._charId > 0)
				{
					Monster monster = new Monster();
					monster._designId = defencer._charId;
					monster._enchantLevel = defencer._charEnchantLv;
					monster._isCondition = true;
					monster._isBlind = defencer._isBlind;
					defenceList.Add(monster);
				}
				else  if (defencer._charId > 0)
				{
					Character character = new Character();
					character._designId = defencer._charId;
					character._grade = defencer._charGrade;
					character._level = defencer._charLv;
					character._enchantLevel = defencer._charEnchantLv;
					character._isCondition = true;
					character._isBlind = defencer._isBlind;

					character._honorVestiture0 = defencer._honorVestiture0;
					character._honorVestiture1 = defencer._honorVestiture1;
					character._honorVestiture2 = defencer._honorVestiture2;
					character._honorVestiture3 = defencer._honorVestiture3;
					character._honorVestiture4 = defencer._honorVestiture4;
					character._honorVestiture5 = defencer._honorVestiture5;

					defenceList.Add(character);
				}
			}
		}
		
		// Appends to whatever _monIdList already holds; this method does not clear it first.
		foreach (var defence in defenceList)
			_monIdList.Add(defence);

		LoadBattleOption();
		UpdateEnemyList();
		
		// The cost panel and its checker appear only when the design names a positive item type
		// and a positive amount; otherwise Message skips the consume check.
		if (0 < designEssenceProduction._needItemType && 0 < designEssenceProduction._needItemValue)
		{
			_checkConsumeScript = transform.Find("Resource").Find("ConsumeCondition").GetComponent<CheckConsumeEssenceOccupy>();
			(_checkConsumeScript as CheckConsumeEssenceOccupy).init(this, _essence._essenceId);
			transform.Find("Resource").Find("ConsumeCondition").gameObject.SetActive(true);
			transform.Find("Resource").gameObject.SetActive(true);
		}
		else
		{
			transform.Find("Resource").gameObject.SetActive(false);
		}

		UpdateMoney();

		// The defence skill is shown on the enemy side; the player side gets an empty list, which
		// hides its buff panel.
		List<int> characterSkillList = new List<int>();
		characterSkillList.Add(_essence._owner._defSkill);
		UpdateAdditionSkill(new List<int>(), characterSkillList);

		_skillToolTip._panelDepth += gameObject.GetComponent<UIPanel>().depth;

		UpdateAgitSkillBuff();

		_init = true;
	} // InitOccupyEssencePopup


	/// <summary>
	/// Rebuilds the player (Character/DungeonBuff) and enemy (Monster/DungeonBuff) buff grids from
	/// skill ids. Each id is stored in the matching field before lookup, so ids without a level-1
	/// skill row are kept there but get no card.
	/// </summary>
	void UpdateAdditionSkill(List<int> player1AdditionSkillList, List<int> player2AdditionSkillList)
	{
		GameObject skillPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_SkillCard");

		Transform dungeonBuff = transform.Find("Character").Find("DungeonBuff");
		Transform monsterBuff = transform.Find("Monster").Find("DungeonBuff");

		UIGrid buffSkillGrid = dungeonBuff.Find("SkillCardPosition").Find("Grid").GetComponent<UIGrid>();
		UIGrid monsterBuffSkillGrid = monsterBuff.Find("SkillCardPosition").Find("Grid").GetComponent<UIGrid>();
		Util.RemoveChild(buffSkillGrid.transform, true);
		Util.RemoveChild(monsterBuffSkillGrid.transform, true);

		// Null means no player buffs; the list is still cleared so old ids do not remain.
		_player1AdditionSkillList.Clear();
		if (player1AdditionSkillList != null)
		{
			foreach (int skillId in player1AdditionSkillList)
			{
				_player1AdditionSkillList.Add(skillId);

				DesignSkill designSkill = TableManager.Instance.GetLevel1Skill(skillId);
				if (designSkill == null)
					continue;

				GameObject skillObject = NGUITools.AddChild(buffSkillGrid.gameObject, skillPrefab);
				SkillCard skillCard = skillObject.GetComponent<SkillCard>();
				skillCard.setCard(designSkill, BaseCard.CardType.Skill_Normal, false, _skillToolTip);
			}
		}
		
		// An empty grid hides its panel; this method never shows a panel again, so once hidden it
		// stays hidden on later calls.
		if (buffSkillGrid.transform.childCount < 1)
		{
			dungeonBuff.gameObject.SetActive(false);
		}
		else
		{
			buffSkillGrid.Reposition();
		}


		//
		_player2AdditionSkillList.Clear();
		if (player2AdditionSkillList != null)
		{
			foreach (int skillId in player2AdditionSkillList)
			{
				_player2AdditionSkillList.Add(skillId);
				
				DesignSkill designSkill = TableManager.Instance.GetLevel1Skill(skillId);
				if (designSkill == null)
					continue;
				
				GameObject skillObject = NGUITools.AddChild(monsterBuffSkillGrid.gameObject, skillPrefab);
				SkillCard skillCard = skillObject.GetComponent<SkillCard>();
				skillCard.setCard(designSkill, BaseCard.CardType.Skill_Normal, false, _skillToolTip);
			}
		}
		
		if (monsterBuffSkillGrid.transform.childCount < 1)
		{
			monsterBuff.gameObject.SetActive(false);
		}
		else
		{
			monsterBuffSkillGrid.Reposition();
		}
	} // Update Addition Skills
	
	/// <summary>
	/// Shows how many guild agit buff skills apply to this battle type against the current enemy
	/// design ids; the AgitBuff button in Message opens the full list.
	/// </summary>
	void UpdateAgitSkillBuff()
	{
		List<int> monsterIdxList = new List<int>();
		foreach( AliveObject obj in _monIdList )
		{
			monsterIdxList.Add(obj._designId);
		}

		Transform agitBuff = transform.Find("AgitBuff");
		// The agit decides which skills apply from the battle type and enemy ids; an empty result
		// hides the indicator.
		List<DesignSkill> buffSkillList 
			= Global.Instance._GameData._agit.GetActiveSkillList(_battleType, monsterIdxList);
		if( 0 < buffSkillList.Count )
		{
			agitBuff.gameObject.SetActive(true);
			UILabel count = agitBuff.Find("Count").GetComponent<UILabel>();
			count.text = buffSkillList.Count.ToString();
		}
		else
		{
			agitBuff.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Frame tick that redraws gold and tickets about once a second after init.
	/// </summary>
	void Update()
	{
		if (!_init)
			return;

		// The accumulator resets to zero rather than subtracting the interval, so each refresh
		// lands a little more than one second after the previous one.
		_time += Time.deltaTime;
		if (_time > _refreshTime)
		{
			UpdateMoney();
			_time = 0.0f;
		}
	}

	/// <summary>
	/// Gold is always refreshed; ticket text is only touched while the dimension panel is active,
	/// so other battle types exit after the gold label.
	/// </summary>
	public void UpdateMoney()
	{
		_money.text = string.Format("{0:N0}", Global.Instance._GameData._gold);

		// activeSelf checks this object's own flag, so the panel stays hidden for non-dimension
		// types even if its parent is active.
		if (!_dimensionTower.gameObject.activeSelf)
			return;

		if (_battleType == Battle.BattleType.Battle_DimensionTower)
		{
			int ticket = Global.Instance._GameData._dimensionAP;
			int ticketMax = Global.Instance._GameData._dimensionAPMax;

			// Below the cap the label shows the count before an NGUI color tag and a mm:ss
			// countdown. Example: 3 of 5 with 4 min 7 s left gives a "3 …/ 5" count and "04:07".
			if (ticket < ticketMax)
			{
				_ticket.text = string.Format("{0} [519BFFFF]/ {1}", ticket, ticketMax);
				_ticketTime.text = string.Format("{0:00}:{1:00}", 
				                                 Global.Instance._GameData._dimensionAPRemainTime.Minutes, 
				                                 Global.Instance._GameData._dimensionAPRemainTime.Seconds);
			}
			else
			{
				// At the cap the whole count is colored and the timer label shows a fixed
				// string-table entry.
				_ticket.text = string.Format("[519BFFFF] {0} / {1}", ticket, ticketMax);
				_ticketTime.text = TableManager.String(64317); // "시간없음"
			}
		}
		else if (_battleType == Battle.BattleType.Battle_DimensionFragment)
		{
			int ticket = Global.Instance._GameData._dimensionFragmentAPCount;
			int ticketMax = Global.Instance._GameData._dimensionFragmentAPMax;
			
			if (ticket < ticketMax)
			{
				_ticket.text = string.Format("{0} [519BFFFF]/ {1}", ticket, ticketMax);
				_ticketTime.text = string.Format("{0:00}:{1:00}", 
				                                 Global.Instance._GameData._dimensionFragmentAPRemainTime.Minutes, 
				                                 Global.Instance._GameData._dimensionFragmentAPRemainTime.Seconds);
			}
			else
			{
				_ticket.text = string.Format("[519BFFFF] {0} / {1}", ticket, ticketMax);
				_ticketTime.text = TableManager.String(64317); // "시간없음"
			}
		}
	}
	
	/// <summary>
	/// Recreates the two bottom selection lists under ObjectList: characters shown, monsters
	/// hidden, each with a toggle button bound to Message. Then it re-marks every member of
	/// _selectList so the lists agree with the drawn party.
	/// </summary>
	protected void InitList()
	{
		Transform list = transform.Find("ObjectList");
		Util.RemoveChild(list, true);
		
		GameObject card = NGUITools.AddChild(list.gameObject , ResManager.GetObject("Prefab/Object/", "Prefab_ObjectListBottom"));
		_characterList = card.GetComponent<ObjectListBottom>();
		_characterList._toolTipScript = _characterToolTip;
		_characterList._designDimensionEvent = _designDimensionEvent;
		_characterList._designFragment = _designFragment;

		// Capacity comes from _battleCharacterCount; the last argument is false only for PVP.
		// Picks call back into SelectCard.
		_characterList.init(BaseCard.CardType.Character_Battle_SelectItem, _battleCharacterCount,
		                    new ObjectListBottom.selectDelegate(SelectCard), Inventory.CharacterListSort.Attack, 
		                    (_battleType == Battle.BattleType.Battle_PVP) ? false : true);
		// The character list's toggle shows the "Monster" label and the monster list's shows
		// "Character"; Message handles both names as one toggle.
		_characterList.transform.Find("Button").gameObject.SetActive(true);
		_characterList.transform.Find("Button").Find("Character").gameObject.SetActive(false);
		_characterList.transform.Find("Button").Find("Monster").gameObject.SetActive(true);
		// 버튼 이벤트 바인딩 (팝업에서는 SceneDirector.BuildButtonMessage로 바인딩 해야함)
		SceneDirector.BuildButtonMessage(_characterList.transform.Find("Button").gameObject, this, "Message");

		card = NGUITools.AddChild(list.gameObject , ResManager.GetObject("Prefab/Object/", "Prefab_ObjectListBottom"));
		_monsterList = card.GetComponent<ObjectListBottom>();
		_monsterList._toolTipScript = _monsterToolTip;
		_monsterList._designDimensionEvent = _designDimensionEvent;
		_monsterList._designFragment = _designFragment;
		_monsterList.init(BaseCard.CardType.Monster_Battle_Ready, _battleMonsterCount,
		                  new ObjectListBottom.selectDelegate(SelectMonsterCard), Inventory.CharacterListSort.Attack, 
		                  (_battleType == Battle.BattleType.Battle_PVP) ? false : true);
		_monsterList.gameObject.SetActive(false);
		_monsterList.transform.Find("Button").gameObject.SetActive(true);
		_monsterList.transform.Find("Button").Find("Monster").gameObject.SetActive(false);
		_monsterList.transform.Find("Button").Find("Character").gameObject.SetActive(true);
		// 버튼 이벤트 바인딩 (팝업에서는 SceneDirector.BuildButtonMessage로 바인딩 해야함)
		SceneDirector.BuildButtonMessage(_monsterList.transform.Find("Button").gameObject, this, "Message");

		// Runs after both lists exist; each selected object is matched by inventory _idx in the
		// list of its own kind.
		foreach (BaseObject data in _selectList)
		{
			if (data is Character)
				_characterList.Select(data._idx);
			else if (data is Monster)
				_monsterList.Select(data._idx);
		}
		
		// 목록 depth를 팝업 depth 기준으로 변경해준다.
		_characterList.ChangeDepth(GetComponent<UIPanel>().depth + 1);
		// Both lists sit one depth above the popup panel so they draw over it.
		_monsterList.ChangeDepth(GetComponent<UIPanel>().depth + 1);
	}

	/// <summary>
	/// Marks the on-screen party as differing from the stored slot by lighting the save button's
	/// Off state; dimension battles return first because their party is not slot-based.
	/// </summary>
	protected void OnPartySlotModify()
	{
		// 변하는게 원래 정책이었는데 컨텐츠 쪽에서 변하지 않게 바꿔달라 함.
		if (_battleType == Battle.BattleType.Battle_DimensionTower ||
		    _battleType == Battle.BattleType.Battle_DimensionFragment)
		{
			return;
		}
		//
		// Last Slot modify.
		_isPartySlotModify = true;
		// Index max-1 is the save button in both arrays.
		_partyOn [(int)ePartySlot.max - 1].SetActive(!_isPartySlotModify);
		_partyOff [(int)ePartySlot.max - 1].SetActive(_isPartySlotModify);
	}

	/// <summary>
	/// Switches to a stored party slot, lights its button and reloads the party from the slot's
	/// strings. The save button and max are ignored.
	/// </summary>
	protected void UpdatePartySlot(ePartySlot partySlot)
	{
		// Any value from save upward is ignored, so only slot1..slot5 switch.
		if ((int)partySlot >= (int)ePartySlot.max - 1)
			return;
		
		_lastPartySlot = partySlot;

		// Dimension types keep slot1 but skip the highlight because their slot buttons are hidden.
		if (_battleType != Battle.BattleType.Battle_DimensionTower &&
		    _battleType != Battle.BattleType.Battle_DimensionFragment)
		{
			for(int i = 0; i < (int)ePartySlot.max; ++i)
			{
				ePartySlot p = (ePartySlot)i;
				if (ePartySlot.save == p)
				{
					_partyOn [i].SetActive (true);
					_partyOff [i].SetActive (false);
				}
				else
				{
					_partyOn [i].SetActive (_lastPartySlot == p);
					_partyOff [i].SetActive (!(_lastPartySlot == p));
				}
			}
		}

		// Both strings empty means nothing was ever saved in this slot, so UpdateBattleOption
		// falls back to the last-used party options instead.
		string strLastPartyChar = _strPartyCharSlot [(int)_lastPartySlot];
		string strLastPartyMon = _strPartyMonSlot [(int)_lastPartySlot];
		bool isFirstChar = false;
		if ( string.IsNullOrEmpty(strLastPartyChar) && string.IsNullOrEmpty(strLastPartyMon))
			isFirstChar = true; // 캐릭터와 몬스터의 파티슬롯 데이터 로드값이 존재하지 않으면 이전 파티값을 무조건 사용한다.

		// "0" is SaveParty's marker for an empty saved side. Example: a slot saved as "0" and "0"
		// is not empty before this point, so no fallback happens, and the party loads empty.
		if(strLastPartyChar.Equals("0"))
			strLastPartyChar = string.Empty;
		if(strLastPartyMon.Equals("0"))
			strLastPartyMon = string.Empty;

		UpdateBattleOption(strLastPartyChar, strLastPartyMon, isFirstChar);
	}

	/// <summary>
	/// Rebuilds _selectList from comma-separated _idx lists, or from the last-used options when
	/// isPrevPartyUse is set. Units that are busy are filtered out, then the player side and bottom
	/// lists are redrawn. Coming from the fallback marks the party as modified.
	/// </summary>
	protected void UpdateBattleOption(string strCharIdxList, string strMonIdxList, bool isPrevPartyUse)
	{
		// Cleared first, so the party is rebuilt entirely from the strings and never merged with
		// the previous selection.
		_selectList.Clear();

		bool isUseBefore = false;
		// PVP and boss battles never fall back, so a never-saved slot for them loads empty.
		if(isPrevPartyUse)
		{
			if(_battleType != Battle.BattleType.Battle_PVP &&
			   _battleType != Battle.BattleType.Battle_NewBossMonster)
			{
				strCharIdxList = Option.GetOption(Option.OptionType.BattleCharList, string.Empty);
				if (string.IsNullOrEmpty(strCharIdxList) == false)
				{
					isUseBefore = true;
				}
			}
		}

		List<long> lCharIdx = new List<long>();
		if (!string.IsNullOrEmpty(strCharIdxList))
		{
			// Empty entries are dropped, e.g. "12,,40" gives 12 and 40; long.Parse throws
			// FormatException on any non-numeric entry.
			string[] cidx = strCharIdxList.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
			foreach (string c in cidx)
			{
				lCharIdx.Add(long.Parse(c));
			}
		}

		if(isPrevPartyUse)
		{
			if(_battleType != Battle.BattleType.Battle_PVP &&
			   _battleType != Battle.BattleType.Battle_NewBossMonster)
			{
				strMonIdxList = Option.GetOption(Option.OptionType.BattleMonList, string.Empty);
				if (string.IsNullOrEmpty(strMonIdxList) == false)
				{
					isUseBefore = true;
				}
			}
		}

		List<long> lMonIdx = new List<long>();
		if (!string.IsNullOrEmpty(strMonIdxList))
		{
			string[] midx = strMonIdxList.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
			foreach (string m in midx)
			{
				lMonIdx.Add(long.Parse(m));
			}
		}

		// For types other than PVP and boss, characters already deployed or on exploration are
		// dropped before lookup.
		if (0 < lCharIdx.Count)
		{
			if(_battleType != Battle.BattleType.Battle_PVP &&
			   _battleType != Battle.BattleType.Battle_NewBossMonster)
			{
				// Iterates backwards so List.Remove does not shift entries not yet visited; Remove
				// takes the first entry equal to idx.
				for (int i = lCharIdx.Count - 1; i >= 0; i--)
				{
					long idx = lCharIdx[i];
					if (Global.Instance._GameData._inventory.isCharacterDeploy(idx, 0, 0, 0, 0, false))
						lCharIdx.Remove(idx);
					else if (Global.Instance._GameData._inventory.isCharacterExplore(idx) == true)
						lCharIdx.Remove(idx);
				}
			}

			foreach (long idx in lCharIdx)
			{
				Character character = Global.Instance._GameData._inventory.GetCharacterDataOnlyOwner(idx);
				if (character != null)
				{
					_selectList.Add(character);
				}
			}
		}

		// Deployed monsters are filtered for every type except PVP, boss battles included.
		if (0 < lMonIdx.Count)
		{
			if (_battleType != Battle.BattleType.Battle_PVP)
			{
				for (int i = lMonIdx.Count - 1; i >= 0; i--)
				{
					long idx = lMonIdx[i];
					if (Global.Instance._GameData._inventory.isMonsterDeploy(idx, 0, 0))
						lMonIdx.Remove(idx);
				}
			}

			foreach (long idx in lMonIdx)
			{
				Monster monster = Global.Instance._GameData._inventory.GetMonsterDataOnlyOwner(idx);
				if (monster != null)
				{
					_selectList.Add(monster);
				}
			}
		}
		else if (Tutorial.IsTutorialComplete(DesignTutorial.Group.BattleMonster) == false)
		{
			// With no saved monsters and the BattleMonster tutorial unfinished, the first monster
			// of grade 4 or higher in the returned list triggers the tutorial check once.
			List<BaseObject> monsterList = new List<BaseObject>();
			monsterList.AddRange(Global.Instance._GameData._inventory.getMonsterList(Inventory.MonsterListSort.Attack, 1, 1));
			foreach (var monster in monsterList)
			{
				DesignMonster designData = (monster as Monster).getDesignData();
				if (designData._grade >= 4)
				{
					Tutorial.CheckTutorial(DesignTutorial.Group.BattleMonster);
					break;
				}
			}
		}

		// Draws the party before InitList recreates the bottom lists, which then re-select each
		// party member.
		UpdateCharacterList();
		InitList();

		// A party taken from the last-used options differs from the slot, so the save button shows
		// the modified state.
		if(isUseBefore)
		{
			OnPartySlotModify();
		}
	}

	/// <summary>
	/// Clears all five slot strings, then reads the strings and last slot from Option under keys
	/// that depend on _battleType, and finally shows that slot. Keys built with string.Format use
	/// the OptionType enum name, e.g. "BattlePvpAttackCharList_2" for PVP slot index 2.
	/// </summary>
	protected void LoadBattleOption()
	{
		for (int i = 0; i <= (int)ePartySlot.slot5; ++i)
		{
			_strPartyCharSlot [i] = string.Empty;
			_strPartyMonSlot [i] = string.Empty;
		}

		// Dimension types store a single party, kept in slot1.
		if ( _battleType == Battle.BattleType.Battle_DimensionFragment)
		{
			_strPartyCharSlot [(int)ePartySlot.slot1] = Option.GetOption(Option.OptionType.BattleDimensionFragmentCharList, string.Empty);
			_strPartyMonSlot [(int)ePartySlot.slot1] = Option.GetOption(Option.OptionType.BattleDimensionFragmentMonList, string.Empty);
		}
		else if( _battleType == Battle.BattleType.Battle_DimensionTower)
		{
			_strPartyCharSlot [(int)ePartySlot.slot1] = Option.GetOption(Option.OptionType.BattleDimensionCharList, string.Empty);
			_strPartyMonSlot [(int)ePartySlot.slot1] = Option.GetOption(Option.OptionType.BattleDimensionMonList, string.Empty);
		}
		else if( _battleType == Battle.BattleType.Battle_NewBossMonster)
		{
			// 이전 파티 슬롯값을 저장함.
			int partyIdx = Option.GetOption(Option.OptionType.BattleBossLastSlot, 0);
			// A stored index outside 0..4 leaves _lastPartySlot unchanged.
			if(0 <= partyIdx && 4 >= partyIdx)
			{
				_lastPartySlot = (ePartySlot)partyIdx;
			}

			//
			int designIndex = _monsterId;
			// Boss keys group by design index = _monsterId minus the boss level. Example: monster
			// 1003 at level 3 gives 1000, so all levels of that boss share one key set such as
			// "BattleBossCharList_1000_2".
			DesignBossMonster bossMonster  = TableManager.Instance.getBossMonster(_monsterId);
			if(bossMonster != null)
				designIndex = _monsterId - bossMonster._level;

			//
			for (int i = 0; i <= (int)ePartySlot.slot5; ++i)
			{
				// Same key format as SaveParty, so stored parties load back into the slot they
				// were saved from.
				_strPartyCharSlot [i] = Option.GetOption(string.Format("{0}_{1}_{2}", Option.OptionType.BattleBossCharList, designIndex, i), string.Empty);
				_strPartyMonSlot [i] = Option.GetOption(string.Format("{0}_{1}_{2}", Option.OptionType.BattleBossMonList, designIndex, i), string.Empty);
			}
		}
		else if( _battleType == Battle.BattleType.Battle_PVP)
		{
			// 이전 파티 슬롯값을 저장함.
			int partyIdx = Option.GetOption(Option.OptionType.BattlePvpAttackLastSlot, 0);
			if(0 <= partyIdx && 4 >= partyIdx)
			{
				_lastPartySlot = (ePartySlot)partyIdx;
			}

			//
			for (int i = 0; i <= (int)ePartySlot.slot5; ++i)
			{
				_strPartyCharSlot [i] = Option.GetOption(string.Format("{0}_{1}", Option.OptionType.BattlePvpAttackCharList, i), string.Empty);
				_strPartyMonSlot [i] = Option.GetOption(string.Format("{0}_{1}", Option.OptionType.BattlePvpAttackMonList, i), string.Empty);
			}
		}
		else
		{
			// 이전 파티 슬롯값을 저장함.
			int partyIdx = Option.GetOption(Option.OptionType.BattleBaseLastSlot, 0);
			// Other battle types have three slots, so only stored indexes 0..2 are accepted and
			// only three slots are read.
			if(0 <= partyIdx && 2 >= partyIdx)
			{
				_lastPartySlot = (ePartySlot)partyIdx;
			}

			//
			for (int i = 0; i <= (int)ePartySlot.slot3; ++i)
			{
				// Slots 3 and 4 stay empty strings for these types.
				_strPartyCharSlot [i] = Option.GetOption(string.Format("{0}_{1}", Option.OptionType.BattleBaseCharList, i), string.Empty);
				_strPartyMonSlot [i] = Option.GetOption(string.Format("{0}_{1}", Option.OptionType.BattleBaseMonList, i), string.Empty);
			}
		}

		//
		UpdatePartySlot (_lastPartySlot);
	}

	/// <summary>
	/// Stores the current party in the active slot under the type's keys and clears the modified
	/// state. Dimension types only reset the save button here.
	/// </summary>
	public void SaveParty()
	{
		// Dimension parties are not written by this method; only the save button is reset.
		if (_battleType == Battle.BattleType.Battle_DimensionTower ||
		    _battleType == Battle.BattleType.Battle_DimensionFragment)
		{
			_isPartySlotModify = false;
			_partyOn [(int)ePartySlot.max - 1].SetActive(!_isPartySlotModify);
			_partyOff [(int)ePartySlot.max - 1].SetActive(_isPartySlotModify);
			return; // Prev.
		}

		//
		// 저장 최종데이타 변경은 대부분 Message에서 처리되므로 이 문구 위치에서 처리하는 것이 안전함.
		//
		if (_battleType == Battle.BattleType.Battle_NewBossMonster)
		{
			// The active slot index is saved even when the party itself is unchanged.
			Option.SetOption (Option.OptionType.BattleBossLastSlot, (int)_lastPartySlot);
		}
		else if (_battleType == Battle.BattleType.Battle_PVP)
		{
			Option.SetOption (Option.OptionType.BattlePvpAttackLastSlot, (int)_lastPartySlot);
		}
		else
		{
			Option.SetOption (Option.OptionType.BattleBaseLastSlot, (int)_lastPartySlot);
		}


		//
		//
		if (false == _isPartySlotModify)
		{
			// Nothing changed, so no party strings are written.
			_isPartySlotModify = false;
			_partyOn [(int)ePartySlot.max - 1].SetActive(!_isPartySlotModify);
			_partyOff [(int)ePartySlot.max - 1].SetActive(_isPartySlotModify);
			return;
		}

		// Builds the comma lists by kind. Example: characters with _idx 12 and 40 and a monster
		// with _idx 7 give "12,40" and "7".
		string strCharIdxList = string.Empty;
		string strMonIdxList = string.Empty;
		foreach (BaseObject data in _selectList)
		{
			// Objects with _idx below 1 are left out of the saved lists.
			if (data._idx < 1)
				continue;
			
			if (data is Character)
			{
				if (string.IsNullOrEmpty(strCharIdxList))
					strCharIdxList = string.Format("{0}", data._idx);
				else
					strCharIdxList = string.Format("{0},{1}", strCharIdxList, data._idx);
			} 
			else if (data is Monster)
			{
				if (string.IsNullOrEmpty(strMonIdxList))
					strMonIdxList = string.Format("{0}", data._idx);
				else 
					strMonIdxList = string.Format("{0},{1}", strMonIdxList, data._idx);
			}
		}

		// An empty side is stored as "0" so UpdatePartySlot can tell "saved empty" from "never
		// saved".
		if(string.IsNullOrEmpty(strCharIdxList))
		{
			strCharIdxList = string.Format("{0}", 0);
		}
		if(string.IsNullOrEmpty(strMonIdxList))
		{
			strMonIdxList = string.Format("{0}", 0);
		}

		//

		_strPartyCharSlot [(int)_lastPartySlot] = strCharIdxList;
		// The in-memory slot strings are updated too, so switching back to this slot shows the
		// saved party without reloading Option.
		_strPartyMonSlot [(int)_lastPartySlot] = strMonIdxList;

		if (_battleType == Battle.BattleType.Battle_NewBossMonster)
		{
			// Same design-index rule as LoadBattleOption, keeping save and load keys aligned.
			int designIndex = _monsterId;
			DesignBossMonster bossMonster  = TableManager.Instance.getBossMonster(_monsterId);
			if(bossMonster != null)
				designIndex = _monsterId - bossMonster._level;

			Option.SetOption(string.Format("{0}_{1}_{2}", Option.OptionType.BattleBossCharList.ToString(), designIndex, (int)_lastPartySlot), strCharIdxList);
			Option.SetOption(string.Format("{0}_{1}_{2}", Option.OptionType.BattleBossMonList.ToString(), designIndex, (int)_lastPartySlot), strMonIdxList);

			// for prev version.
			Option.SetOption(Option.OptionType.BattleLastCharList, strCharIdxList);
			Option.SetOption(Option.OptionType.BattleLastMonList, strMonIdxList);
		}
		else if (_battleType == Battle.BattleType.Battle_PVP)
		{
			Option.SetOption(string.Format("{0}_{1}", Option.OptionType.BattlePvpAttackCharList.ToString(), (int)_lastPartySlot), strCharIdxList);
			Option.SetOption(string.Format("{0}_{1}", Option.OptionType.BattlePvpAttackMonList.ToString(), (int)_lastPartySlot), strMonIdxList);

			// for prev version.
			Option.SetOption(Option.OptionType.BattleLastCharList, strCharIdxList);
			Option.SetOption(Option.OptionType.BattleLastMonList, strMonIdxList);
		}
		else
		{
			Option.SetOption(string.Format("{0}_{1}", Option.OptionType.BattleBaseCharList.ToString(), (int)_lastPartySlot), strCharIdxList);
			Option.SetOption(string.Format("{0}_{1}", Option.OptionType.BattleBaseMonList.ToString(), (int)_lastPartySlot), strMonIdxList);
			
			// for prev version.
			Option.SetOption(Option.OptionType.BattleLastCharList, strCharIdxList);
			Option.SetOption(Option.OptionType.BattleLastMonList, strMonIdxList);
		}

		//
		//
		_isPartySlotModify = false;
		_partyOn [(int)ePartySlot.max - 1].SetActive(!_isPartySlotModify);
		_partyOff [(int)ePartySlot.max - 1].SetActive(_isPartySlotModify);
	}


	/// <summary>
	/// Flips the global dimension auto-play flag and its check mark; Message reads the flag when
	/// the tower start button is pressed.
	/// </summary>
	void ChangeAutoPlay()
	{
		Global.Instance._GameData._isCheckDimensionPlay = !Global.Instance._GameData._isCheckDimensionPlay;
		_autoPlayCheck.SetActive(Global.Instance._GameData._isCheckDimensionPlay);
	}
	#region battle skip

	/// <summary>
	/// Only new-boss battles show the skip checkbox; its state is stored as "1" or "0" under
	/// BattleSkip_BossMonster and is loaded as off for every other type.
	/// </summary>
	private void LoadBattleSkip()
	{
		_isBattleSkip = false;
		if (Battle.BattleType.Battle_NewBossMonster == _battleType )
		{
			_battleSkip.SetActive(true);
			_isBattleSkip = (Option.GetOption(Option.OptionType.BattleSkip_BossMonster, "0") == "1") ? true : false;
		}
		else
		{
			_battleSkip.SetActive(false);
		}

		UpdateBattleSkip();
	}

	/// <summary>
	/// Shows the check mark only while the skip control is visible; InitOccupyEssencePopup never
	/// assigns _battleSkip, so that path returns at the null test.
	/// </summary>
	private void UpdateBattleSkip()
	{
		if (null == _battleSkip)
			return;

		if (false == _battleSkip.activeInHierarchy)
			return;

		_battleSkip.transform.Find("CheckOn").gameObject.SetActive(_isBattleSkip);
	}

	/// <summary>
	/// Called when a start button is pressed; it persists the choice and copies it into the global
	/// flag only while the control is visible.
	/// </summary>
	private void SaveBattleSkip()
	{
		if (null ==_battleSkip)
			return;
		
		if (false == _battleSkip.activeInHierarchy)
			return;

		// Non-boss types clear the global skip flag.
		if (Battle.BattleType.Battle_NewBossMonster == _battleType)
		{
			Option.SetOption (Option.OptionType.BattleSkip_BossMonster, (_isBattleSkip == true)?"1":"0");
			Global.Instance._GameData._isBattleSkip = _isBattleSkip;
		}
		else // other mode no use
		{
			Global.Instance._GameData._isBattleSkip = false;
		}
	}
	#endregion

	#region - event - callback - button. -
	/// <summary>
	/// Exposes the live party list itself, so callers see later changes and can modify it.
	/// </summary>
	public List<BaseObject> getSelectList()
	{
		return _selectList;
	}

	public int getBossId()
	{
		return _monsterId;
	}

	/// <summary>
	/// Button dispatcher for the popup and its child lists, keyed on the tapped GameObject's name.
	/// The three start buttons run a shared gate (skip save, non-empty party, consume check,
	/// tutorial) and then a per-type branch. Branches that return skip the final SaveParty and
	/// close; the rest reach them.
	/// </summary>
	public override void Message(UIButton btn)
	{
		// Closing from a world scene also calls the world manager's OpenEffect after 0.4 s.
		if (btn.gameObject.name.Equals("Close"))
		{
			WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
			if (worldScene != null)
			{
				// Invoke looks the method up by name, so renaming OpenEffect on the world manager
				// breaks this call without a compile error.
				worldScene.GetWorldManager().Invoke("OpenEffect", 0.4f);
			}
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if (btn.gameObject.name.Equals("FriendJoin"))
		{
			// A full friend roster makes the button do nothing.
			if (Global.Instance._friendsManager.isFriendsBattleFull())
			{
				return;
			}

			PopupFriends popupFriends = PopupManager.Instance.Show<PopupFriends>(PopupManager.PopupType.Friends, Define.PopupAnimation.Open, true);
			if (popupFriends != null)
			{
				popupFriends.InitPopup(PopupFriends.Tab.TabJoinBattle);
			}
		}
		else if (btn.gameObject.name.Equals("Character") ||
		         btn.gameObject.name.Equals("Monster"))
		{
			// One toggle for both buttons: whichever list is visible is swapped for the other, and
			// its cards animate in.
			if (_monsterList.gameObject.activeInHierarchy)
			{
				_monsterList.gameObject.SetActive(false);
				_characterList.gameObject.SetActive(true);
				_characterList.StartCardAnimation();
			}
			else
			{
				_characterList.gameObject.SetActive(false);
				_monsterList.gameObject.SetActive(true);
				_monsterList.StartCardAnimation();
			}
		}
		else if (btn.gameObject.name.Equals("Occupy") 
			|| btn.gameObject.name.Equals("ExpeditionStart")
			|| btn.gameObject.name.Equals("DimensionTowerStart"))
		{
			// Runs before any check, so the skip choice is stored even when the start is refused.
			SaveBattleSkip ();

			// 전투 시작.
			if (1 > _selectList.Count)
			{
				// An empty party is refused with a string-table message.
				InstanceMsg.Instance.AddMsg(TableManager.String(53515), InstanceMsg.Position.Center, 1f);
				return;
			}

			// Only types that bound a checker in init reach this check; a result other than
			// result_Completed blocks the start.
			if (null != _checkConsumeScript)
			{
				CheckConsume.eResult result = _checkConsumeScript.check();
				if (CheckConsume.eResult.result_Completed != result)
				{
					MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(53503));
					return;
				}
			}

			// The first start with any monster in the party reports the BattleMonster tutorial
			// step.
			if (Tutorial.IsTutorialComplete(DesignTutorial.Group.BattleMonster) == false)
			{
				foreach (var obj in _selectList)
				{
					if (obj is Monster)
					{
						Tutorial.SendTutorial(DesignTutorial.Group.BattleMonster);
						break;
					}
				}
			}

			// Occupy dungeon: world idx falls back to 0 when the world is not owned, and the
			// ad-closing flag is read from _dungeonAdsList by world id.
			if (_battleType == Battle.BattleType.Battle_Occupy_Dungeon)
			{
				World world = Global.Instance._GameData._inventory.GetWorld(_worldId);

				WWWBattleOccupyDungeon occupyDungeon = WebConnector.Instance.Add<WWWBattleOccupyDungeon>();
				// Every request below splits _selectList into character and monster _idx lists the
				// same way.
				occupyDungeon._inputParam._worldIdx = (world == null) ? 0 : world._idx;
				occupyDungeon._inputParam._worldId = _worldId;
				occupyDungeon._inputParam._findDungeonId = (int)_dungeonIdx;
				Global.Instance._GameData._dungeonAdsList.TryGetValue(_worldId, out occupyDungeon._inputParam._closeAds);

				foreach (BaseObject data in _selectList)
				{
					if (data is Character)
						occupyDungeon._inputParam._charIdxList.Add(data._idx);
					else if (data is Monster)
						occupyDungeon._inputParam._monIdxList.Add(data._idx);
				}

				// Closes the dungeon popups that led here before switching to the Battle scene.
				PopupManager.Instance.Close(PopupManager.PopupType.DungeonOccupy, Define.PopupAnimation.Close);
				PopupManager.Instance.Close(PopupManager.PopupType.DungeonFortressOccupy, Define.PopupAnimation.Close);

				// The request is parked in Global and the Battle scene picks it up; it is not sent
				// from here.
				Global.Instance._GameData._isBattlePVE = true;
				Global.Instance._battleWWWData = occupyDungeon;
				SceneDirector.ChangeScene("Battle", SceneDirector.LoadingType.Normal);

				
			}
			else if (_battleType == Battle.BattleType.Battle_CoercionCancelOccupyDungeon)
			{
				World world = Global.Instance._GameData._inventory.GetWorld(_worldId);

				WWWBattleCoercionCancelOccupyDungeon occupyDungeon = WebConnector.Instance.Add<WWWBattleCoercionCancelOccupyDungeon>();
				occupyDungeon._inputParam._worldIdx = (world == null) ? 0 : world._idx;
				occupyDungeon._inputParam._worldId = _worldId;
				occupyDungeon._inputParam._findDungeonId = (int)_dungeonIdx;
				Global.Instance._GameData._dungeonAdsList.TryGetValue(_worldId, out occupyDungeon._inputParam._closeAds);

				foreach (BaseObject data in _selectList)
				{
					if (data is Character)
						occupyDungeon._inputParam._charIdxList.Add(data._idx);
					else if (data is Monster)
						occupyDungeon._inputParam._monIdxList.Add(data._idx);
				}

				PopupManager.Instance.Close(PopupManager.PopupType.DungeonOccupy, Define.PopupAnimation.Close);
				PopupManager.Instance.Close(PopupManager.PopupType.DungeonFortressOccupy, Define.PopupAnimation.Close);
				PopupManager.Instance.Close(PopupManager.PopupType.DungeonDestroy, Define.PopupAnimation.Close);

				Global.Instance._GameData._isBattlePVE = true;
				Global.Instance._battleWWWData = occupyDungeon;
				SceneDirector.ChangeScene("Battle", SceneDirector.LoadingType.Normal);
			}
			else if (_battleType == Battle.BattleType.Battle_Catch_Monster)
			{
				// Catching a normal monster needs free monster space and sends a catch request; a
				// boss goes through the field-boss money check.
				DesignMonster designMonster = TableManager.Instance.GetMonster(_monsterId);				
				World world = Global.Instance._GameData._inventory.GetWorld(_worldId);

				// Only non-boss catches check the monster-full state; bosses skip it.
				if (DesignMonster.BossType.None == designMonster._isBoss && Global.Instance._GameData.isMonsterFull(0) == true)
				{
					// 메시지 변경
					InstanceMsg.Instance.AddMsg(TableManager.String(53522), InstanceMsg.Position.Center, 1f); // Monster list is full!
					return;
				}

				if (DesignMonster.BossType.None == designMonster._isBoss)
				{
					WWWBattleCatchMonster catchMonster = WebConnector.Instance.Add<WWWBattleCatchMonster>();
					catchMonster._inputParam._worldIdx = (world == null) ? 0 : world._idx;
					catchMonster._inputParam._worldId = _worldId;
					catchMonster._inputParam._monsterId = _monsterId;
					catchMonster._inputParam._monsterEventIdx = _monsterEventIdx;
					catchMonster._inputParam._monsterEventId = _monsterEventId;

					foreach (BaseObject data in _selectList)
					{
						if (data is Character)
							catchMonster._inputParam._charIdxList.Add(data._idx);
						else if (data is Monster)
							catchMonster._inputParam._monIdxList.Add(data._idx);
					}
				
					PopupManager.Instance.Close(PopupManager.PopupType.FindMonster, Define.PopupAnimation.Close);

					Global.Instance._GameData._isBattlePVE = true;
					Global.Instance._battleWWWData = catchMonster;
					SceneDirector.ChangeScene("Battle", SceneDirector.LoadingType.Normal);
				}
				else
				{
					// A positive field-boss money value opens the buy/sell popup and returns;
					// otherwise the catch request is built at once by OnBattleFieldBoss.
					int maxDrop = world.GetFieldBossBattleMoney();

					if (maxDrop > 0)
					{
						PopupBuySell popupBuySell = PopupManager.Instance.Show<PopupBuySell>(PopupManager.PopupType.BuySell, Define.PopupAnimation.Open, true);
						if (popupBuySell != null)
							popupBuySell.InitPopup(PopupBuySell.eType.Field_Boss, maxDrop, 1);
						return;
					}
					else
					{
						OnBattleFieldBoss();
					}
				}
			}
			else if (_battleType == Battle.BattleType.Battle_Open_Region)
			{
				World world = Global.Instance._GameData._inventory.GetWorld(_worldId);

				// Open region sends only world ids and the party.
				WWWBattleOpenRegion openRegion = WebConnector.Instance.Add<WWWBattleOpenRegion>();
				openRegion._inputParam._worldIdx = (world == null) ? 0 : world._idx;
				openRegion._inputParam._worldId = _worldId;

				foreach (BaseObject data in _selectList)
				{
					if (data is Character)
						openRegion._inputParam._charIdxList.Add(data._idx);
					else if (data is Monster)
						openRegion._inputParam._monIdxList.Add(data._idx);
				}

				PopupManager.Instance.Close(PopupManager.PopupType.Search, Define.PopupAnimation.Close);

				Global.Instance._GameData._isBattlePVE = true;
				Global.Instance._battleWWWData = openRegion;
				SceneDirector.ChangeScene("Battle", SceneDirector.LoadingType.Normal);
			}
			else if( _battleType == Battle.BattleType.Battle_DungeonEventAttacked)
			{
				// If the dungeon event has ended, the popup closes, a notice is shown, and the
				// dungeon popup reopens on its State tab (normal/special or fortress) instead of
				// starting.
				if(Global.Instance._GameData._inventory._dicDungeonEvent.ContainsKey(_dungeonIdx))
				{
					DungeonEvent dungeonEvent = Global.Instance._GameData._inventory._dicDungeonEvent[_dungeonIdx];
					if(dungeonEvent.isEventTime(true) == false)
					{
						PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
						InstanceMsg.Instance.AddMsg(60708/*이벤트 종료*/, InstanceMsg.Position.Top, 1f);

						DesignDungeon designDungeon = TableManager.Instance.GetDungeon(dungeonEvent._dungeonId);
						if(designDungeon._type == DesignDungeon.Type.Normal ||
						   designDungeon._type == DesignDungeon.Type.Special)
						{
							PopupDungeon popupDungeon = PopupManager.Instance.Show<PopupDungeon>(PopupManager.PopupType.Dungeon, Define.PopupAnimation.Open, true);
							if(popupDungeon != null)
								popupDungeon.InitPopup(_dungeonIdx, false, PopupDungeon.Tab.State);
						}
						else if (designDungeon._type == DesignDungeon.Type.Fortress)
						{
							PopupDungeonFortress popupDungeon = PopupManager.Instance.Show<PopupDungeonFortress>(PopupManager.PopupType.DungeonFortress, Define.PopupAnimation.Open, true);
							if(popupDungeon != null)
								popupDungeon.InitPopup(_dungeonIdx, false, PopupDungeonFortress.Tab.State);
						}
						return;
					}
				}

				// The event-attack request lists enemy design indexes taken from _monIdList.
				WWWBattleDungeonEventAttacked occupyDungeonEvent = WebConnector.Instance.Add<WWWBattleDungeonEventAttacked>();
				occupyDungeonEvent._inputParam._dungeonIdx = _dungeonIdx;
				
				// The loop variable is typed Monster, so each entry is cast; this path expects
				// _monIdList to hold only monsters.
				foreach(Monster monster in _monIdList)
				{
					occupyDungeonEvent._inputParam._enemyMonsterIDList.Add(monster.getDesignData()._index);
				}
				foreach(BaseObject data in _selectList)
				{
					if(data is Character)
						occupyDungeonEvent._inputParam._charIdxList.Add(data._idx);
					else if (data is Monster)
						occupyDungeonEvent._inputParam._monIdxList.Add(data._idx);
				}
				
				PopupManager.Instance.Close(PopupManager.PopupType.Search, Define.PopupAnimation.Close);

				Global.Instance._GameData._isBattlePVE = true;
				Global.Instance._battleWWWData = occupyDungeonEvent;
				SceneDirector.ChangeScene("Battle", SceneDirector.LoadingType.Normal);
			}
			else if( _battleType == Battle.BattleType.Battle_Expedition)
			{
				// Without an active expedition nothing happens and the popup stays open.
				if( Global.Instance._GameData._expeditionInfo._isExpedition == false )
				{
					return;
				}
				WWWBattleExpedition occupyDungeonEvent = WebConnector.Instance.Add<WWWBattleExpedition>();
				occupyDungeonEvent._inputParam._dungeonIdx = _dungeonIdx;
				occupyDungeonEvent._inputParam._dungeonId = Global.Instance._GameData._expeditionInfo.GetDungeon(_dungeonIdx)._dungeonId;
				
				// Expedition enemies are sent by their instance _idx, not by design index as in
				// the event-attack branch.
				foreach(Monster monster in _monIdList)
				{
					occupyDungeonEvent._inputParam._enemyMonsterIDList.Add(monster._idx);
				}
				foreach(BaseObject data in _selectList)
				{
					if(data is Character)
						occupyDungeonEvent._inputParam._charIdxList.Add(data._idx);
					else if (data is Monster)
						occupyDungeonEvent._inputParam._monIdxList.Add(data._idx);
				}
				
				PopupManager.Instance.Close(PopupManager.PopupType.Search, Define.PopupAnimation.Close);

				Global.Instance._GameData._isBattlePVE = true;
				Global.Instance._battleWWWData = occupyDungeonEvent;
				SceneDirector.ChangeScene("Battle", SceneDirector.LoadingType.Normal);
			}
			else if( _battleType == Battle.BattleType.Battle_NewBossMonster)
			{
				// New boss: after the guard and a full-inventory check, a two-button box quoting
				// _newBossAP appears; OnBattleBossMonster does the actual start, and the return
				// here skips SaveParty and close.
				if( _isBattleStart )
					return;

				// A full item inventory blocks the boss start.
				if (Global.Instance._GameData.isItemFull(0) == true)
				{
					InstanceMsg.Instance.AddMsg(TableManager.String(55702), InstanceMsg.Position.Center, 1f);
					return;
				}

				string text = string.Format(TableManager.String(60270), Global.Instance._GameData._newBossAP);

				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, text, new MsgBox.PopupMessage(OnBattleBossMonster));
				return;
			}
			else if (_battleType == Battle.BattleType.Battle_Occupy_Essence)
			{
				// Also BattlePvpAttack
				if (_isBattleStart)
					return;
				
				// Set before the world lookup, so a missing world still leaves the popup marked as
				// started until OnUpdateEssence closes it.
				_isBattleStart = true;
				// A missing world shows message 102307, whose handler closes the battle and
				// supplier popups.
				World world = Global.Instance.GetInventory().GetWorldByEssenceIdx(_essence._idx);
				if (world == null)
				{
					MsgBox.Instance.Show (MsgBox.MSGBOXTYPE.MsgBox_One, 102307, new MsgBox.PopupMessage(OnUpdateEssence));
					return;
				}
				
				WWWBattleOccupyEssence occupyEssence = WebConnector.Instance.Add<WWWBattleOccupyEssence>();
				occupyEssence._inputParam._essenceUserId = _essence._owner._userId;
				occupyEssence._inputParam._worldIdx = world._idx;
				occupyEssence._inputParam._worldId = world._worldId;
				
				foreach (BaseObject data in _selectList)
				{
					if (data is Character)
						occupyEssence._inputParam._charIdxList.Add(data._idx);
					else if (data is Monster)
						occupyEssence._inputParam._monIdxList.Add(data._idx);
				}
				
				// Essence requests are sent here with Req() rather than through a scene change;
				// the shared tail then saves the party and closes this popup.
				occupyEssence.Req();

			} // Battle_Occupy_Essence
			else if (_battleType == Battle.BattleType.Battle_DimensionTower)
			{
				// Tower start runs checks in order: event ended, already started, inventory full,
				// no tickets, auto-play count, start conditions, item cost, short party. Any
				// failure returns before the request.
				DimensionTowerScene scene = SceneDirector.GetCurScene() as DimensionTowerScene;
				if (scene != null && scene.CheckEndEventTower() == true)
					return;
				
				// Also BattlePvpAttack
				if (_isBattleStart)
					return;

				// A full item inventory blocks the tower start.
				if (Global.Instance._GameData.isItemFull(0) == true)
				{
					MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 62203);
					return;
				}

				// 0 개 이하일 때
				if (1 > Global.Instance._GameData._dimensionAP)
				{
					// With zero tickets the box shows the minutes and seconds until the next one.
					MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, string.Format(TableManager.String(64311), Global.Instance._GameData._dimensionAPRemainTime.Minutes, Global.Instance._GameData._dimensionAPRemainTime.Seconds)); // 남은 시간까지 얼마만큼 남았는지 출력	
					return;
				}

				// Auto
				if (false == Global.Instance._GameData._isAutoDimensionPlay &&
				    Global.Instance._GameData._isCheckDimensionPlay)
				{
					// Auto
					// 횟수 증가.
					PopupDimensionTowerAutoCount update = PopupManager.Instance.Show<PopupDimensionTowerAutoCount>(
							PopupManager.PopupType.DimensionTower_AutoCount, Define.PopupAnimation.Open, true);
					// Auto-play checked but not yet running opens the repeat-count popup instead
					// of starting.
					if (update != null)
						update.InitPopup(_dimensionId, PopupDimensionTowerAutoCount.Type.Auto);
					return;
				}

				// Runs before the cost popup; CheckBattleDimensionCondition already blocks when
				// any CostItem amount is short, so the popup below opens only when every item is
				// covered.
				if (CheckBattleDimensionCondition() == true)
				{
					InstanceMsg.Instance.AddMsg(53776/*이벤트 조건 메시지*/, InstanceMsg.Position.Top, 1f);
					return;

				}
				// start condition check

				List<int> valueList = null;
				// A CostItem condition hands off to the cost confirmation popup;
				// ContinueDimensionStartConditionCost is the public entry that finishes the start
				// afterwards.
				if (_designDimensionEvent != null && _designDimensionEvent._startCondition.TryGetValue(DesignDimensionEvent.StartConditionType.CostItem, out valueList))
				{
					Dictionary<int, int> costList = new Dictionary<int, int>();
					// Values come in id/amount pairs. Example: [501, 3, 502, 1] becomes {501: 3,
					// 502: 1}; Dictionary.Add throws if an id appears twice.
					for (int i = 0; i < valueList.Count; i += 2)
					{
						costList.Add(valueList[i], valueList[i + 1]);
					}

					PopupDimensionFragmentCost popup = PopupManager.Instance.Show<PopupDimensionFragmentCost>(
					                                                     PopupManager.PopupType.DimensionFragmentCost, 
					                                                     Define.PopupAnimation.Open, 
					                                                     true);
					popup.InitPopup(costList);
					return;
				}

				// Fewer than five units asks for confirmation showing the count; OnBattleDimension
				// starts on "Yes".
				if (_selectList.Count < 5)
				{
					MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, string.Format(TableManager.String(58504), _selectList.Count), new MsgBox.PopupMessage(OnBattleDimension));
					return;
				}

				// Full party: start at once. The shared tail then skips SaveParty for dimension
				// types but still closes the popup.
				_isBattleStart = true;
				WWWBattleDimension battleDimension = WebConnector.Instance.Add<WWWBattleDimension>();
				battleDimension._inputParam._dimensionId = _dimensionId;
				foreach (BaseObject data in _selectList)
				{
					if (data is Character)
						battleDimension._inputParam._charIdxList.Add(data._idx);
					else if (data is Monster)
						battleDimension._inputParam._monIdxList.Add(data._idx);
				}
				
				// The stage is recorded as the last floor played.
				DesignDimension designDimension = TableManager.Instance.GetDimension(_dimensionId);
				Global.Instance._GameData._lastDimensionFloor = designDimension._stage;
				
				Global.Instance._GameData._isBattlePVE = true;
				Global.Instance._battleWWWData = battleDimension;
				SceneDirector.ChangeScene("Battle", SceneDirector.LoadingType.Normal);
			} // Battle_DimensionTower
			else if (_battleType == Battle.BattleType.Battle_DimensionFragment)
			{
				// Fragment start follows the tower order without the auto-play step, using
				// fragment tickets and the fragment's own conditions.
				DimensionFragmentScene scene = SceneDirector.GetCurScene() as DimensionFragmentScene;
				if (scene != null && scene.CheckEndEventTower() == true)
					return;
				
				// Also BattlePvpAttack
				if (_isBattleStart)
					return;
				
				if (Global.Instance._GameData.isItemFull(0) == true)
				{
					MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 62203);
					return;
				}
				
				// 0 개 이하일 때
				if (1 > Global.Instance._GameData._dimensionFragmentAPCount)
				{
					// Same zero-ticket notice using the fragment timer.
					var time = Global.Instance._GameData._dimensionFragmentAPRemainTime;
					MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, string.Format(TableManager.String(64311), time.Minutes, time.Seconds)); // 남은 시간까지 얼마만큼 남았는지 출력	
					return;
				}

				if (CheckBattleDimensionCondition() == true)
				{
					InstanceMsg.Instance.AddMsg(53776/*이벤트 조건 메시지*/, InstanceMsg.Position.Top, 1f);
					return;
					
				}
				// start condition check
				
				List<int> valueList = null;
				// Unlike the tower branch, _designFragment is used without a null test here.
				if (_designFragment._startCondition.TryGetValue(DesignDimensionEvent.StartConditionType.CostItem, out valueList))
				{
					Dictionary<int, int> costList = new Dictionary<int, int>();
					for (int i = 0; i < valueList.Count; i += 2)
					{
						costList.Add(valueList[i], valueList[i + 1]);
					}
					
					PopupDimensionFragmentCost popup = PopupManager.Instance.Show<PopupDimensionFragmentCost>(
					                                                                                         PopupManager.PopupType.DimensionFragmentCost, 
					                                                                                         Define.PopupAnimation.Open, 
					                                                                                         true);
					popup.InitPopup(costList);
					return;
				}
				
				// Short parties confirm through OnBattleDimensionFragment.
				if (_selectList.Count < 5)
				{
					MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, string.Format(TableManager.String(58504), _selectList.Count), new MsgBox.PopupMessage(OnBattleDimensionFragment));
					return;
				}
				
				_isBattleStart = true;
				WWWBattleDimensionFragment battleDimensionFragment = WebConnector.Instance.Add<WWWBattleDimensionFragment>();
				battleDimensionFragment._inputParam._fragmentEventID = _designFragment._eventID;
				battleDimensionFragment._inputParam._stage = _designFragment._stage;

				//
				for(int i = 0; i < _designFragment._buffSkill.Count; ++i)
				{
					// One purchased-buff entry is sent per buff skill on the fragment, by matching
					// index. Example: three buff skills send purchase entries 0, 1 and 2.
					battleDimensionFragment._inputParam._activeBuff.Add(Global.Instance._GameData._dimensionFragmentPurchaseBuff[i]);
				}
				
				foreach (BaseObject data in _selectList)
				{
					if (data is Character)
						battleDimensionFragment._inputParam._charIdxList.Add(data._idx);
					else if (data is Monster)
						battleDimensionFragment._inputParam._monIdxList.Add(data._idx);
				}
				
				Global.Instance._GameData._isBattlePVE = true;
				Global.Instance._battleWWWData = battleDimensionFragment;
				SceneDirector.ChangeScene("Battle", SceneDirector.LoadingType.Normal);
			} // Battle_DimensionFragment
			else if( _battleType == Battle.BattleType.Battle_Occupy_EventEssence)
			{
				// Also BattlePvpAttack
				if (_isBattleStart)
					return;
				
				// Event essence has only the double-start guard before sending.
				_isBattleStart = true;
			
				WWWBattleOccupyEventEssence eventEssence = WebConnector.Instance.Add<WWWBattleOccupyEventEssence>();
				eventEssence._inputParam._eventEssenceIdx = _eventEssenceIdx;
				
				foreach(BaseObject data in _selectList)
				{
					if(data is Character)
						eventEssence._inputParam._charIdxList.Add(data._idx);
					else if (data is Monster)
						eventEssence._inputParam._monIdxList.Add(data._idx);
				}
				// Sent directly like the essence request; the shared tail then saves the party and
				// closes the popup.
				eventEssence.Req();
			}
			// Reached by every start branch that did not return; dimension types never save their
			// party here.
			if( _battleType != Battle.BattleType.Battle_DimensionTower &&
				_battleType != Battle.BattleType.Battle_DimensionFragment)
			{
				SaveParty();	
			}
			// Closes this popup after any start path that did not return.
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if (btn.gameObject.name.Equals("AutoPlay"))
		{
			ChangeAutoPlay();
		}
		else if (btn.gameObject.name.Equals("Off"))
		{
			// Slot and save buttons are named "Off"; which one was tapped is read from the
			// parent's name ("Save" or "1".."5"). Dimension types ignore them.
			if (_battleType == Battle.BattleType.Battle_DimensionTower ||
			    _battleType == Battle.BattleType.Battle_DimensionFragment)
			{
				return;
			}

			// Saving writes the current party into the slot that is already active; choosing a
			// slot loads that slot's stored party.
			string name = btn.transform.parent.name;
			if (name.Equals("Save"))
			{
				SaveParty();
			}
			else 
			{
				// Parent "3" gives index 2 (slot3); int.Parse throws if the parent name is not
				// numeric.
				int idx = int.Parse(name) - 1;
				if(0 <= idx && idx <= (int)ePartySlot.slot5)
				{
					UpdatePartySlot((ePartySlot)idx);
				}
			}
		}
		else if (btn.gameObject.name.Equals("CheckBox"))
		{
			// on, off
			_isBattleSkip = !_isBattleSkip;
			// The skip choice is only written to Option when a start button runs SaveBattleSkip.
			UpdateBattleSkip();
		}
		else if (btn.gameObject.name.Equals("AgitBuff"))
		{
			// 해당 전투에 발동되는 시설 버프 적용.
			List<int> enemyList = new List<int>();
			// The agit list popup gets the battle type and enemy design ids, the same inputs
			// UpdateAgitSkillBuff uses for its count.
			foreach( AliveObject data in _monIdList )
			{
				enemyList.Add(data._designId);
			}

			// Popup Agit Buff List
			PopupGuildAgitBuffList	popup = PopupManager.Instance.Show<PopupGuildAgitBuffList>(PopupManager.PopupType.GuildAgitBuffList, Define.PopupAnimation.Open, true);
			popup.InitPopup(_battleType, enemyList);
		}
	}

	/// <summary>
	/// Presses the dimension start button in code, so auto-play goes through the same checks as a
	/// tap.
	/// </summary>
	void OnAutoPlayDimension()
	{
		UIButton button = _dimensionTower.Find("DimensionTowerStart").GetComponent<UIButton>();
		if (button != null)
		{
			Message(button);
		}
	}


	/// <summary>
	/// Sends a field-boss catch with the same parameters as a normal catch and switches to the
	/// Battle scene. Message calls it when the boss has no money value; as a public method it can
	/// also be called after the buy/sell step.
	/// </summary>
	public void OnBattleFieldBoss()
	{
		World world = Global.Instance._GameData._inventory.GetWorld(_worldId);
		WWWBattleCatchMonster catchMonster = WebConnector.Instance.Add<WWWBattleCatchMonster>();
		catchMonster._inputParam._worldIdx = (world == null) ? 0 : world._idx;
		catchMonster._inputParam._worldId = _worldId;
		catchMonster._inputParam._monsterId = _monsterId;
		catchMonster._inputParam._monsterEventIdx = _monsterEventIdx;
		catchMonster._inputParam._monsterEventId = _monsterEventId;
		
		foreach (BaseObject data in _selectList)
		{
			if (data is Character)
				catchMonster._inputParam._charIdxList.Add(data._idx);
			else if (data is Monster)
				catchMonster._inputParam._monIdxList.Add(data._idx);
		}
		
		PopupManager.Instance.Close(PopupManager.PopupType.FindMonster, Define.PopupAnimation.Close);
		
		Global.Instance._GameData._isBattlePVE = true;
		Global.Instance._battleWWWData = catchMonster;
		SceneDirector.ChangeScene("Battle", SceneDirector.LoadingType.Normal);
	} // OnBattleFieldBoss

	/// <summary>
	/// Confirmation handler for the new-boss box. On "Yes" it checks that the battle popup is still
	/// open and not already started, saves the party, closes the popup and sends the boss request.
	/// Every other path just closes the box.
	/// </summary>
	public void OnBattleBossMonster(GameObject popupObj, UIButton btn)
	{
		if (btn.gameObject.name.Equals("Yes"))
		{
			// The box can outlive the battle popup, so a closed popup cancels the start.
			if (! PopupManager.Instance.IsOpenPopup (PopupManager.PopupType.Battle)) {
				MsgBox.Instance.Close (popupObj);
				return;
			}

			if (_isBattleStart) {
				MsgBox.Instance.Close (popupObj);
				return;
			}
			_isBattleStart = true;

			// Saved here because Message returned before its shared SaveParty call for boss
			// battles.
			SaveParty();

			PopupManager.Instance.Close(PopupManager.PopupType.Battle, Define.PopupAnimation.Close);			

			WWWBattleNewBossMonster battleBoss = WebConnector.Instance.Add<WWWBattleNewBossMonster>();
			// The request always carries 0 as its party slot; schedule, cycle and level come from
			// the global boss schedule.
			battleBoss._inputParam._lastPartySlot = 0;
			battleBoss._inputParam._schedule = Global.Instance._GameData._newBossSchedule._schedule;
			battleBoss._inputParam._cycle = Global.Instance._GameData._newBossSchedule._cycle;
			battleBoss._inputParam._lv = Global.Instance._GameData._newBossSchedule._lv;	
			foreach (BaseObject data in _selectList)
			{
				if (data is Character)
					battleBoss._inputParam._charIdxList.Add(data._idx);
				else if (data is Monster)
					battleBoss._inputParam._monIdxList.Add(data._idx);
			}
			
			battleBoss.Req();
		}
		
		MsgBox.Instance.Close (popupObj);
	}

	/// <summary>
	/// Finishes a tower start after the cost popup, repeating the short-party confirmation and the
	/// request from Message; it does not test _isBattleStart.
	/// </summary>
	public void ContinueDimensionStartConditionCost()
	{
		if (_selectList.Count < 5)
		{
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, string.Format(TableManager.String(58504), _selectList.Count), new MsgBox.PopupMessage(OnBattleDimension));
			return;
		}
		
		_isBattleStart = true;
		WWWBattleDimension battleDimension = WebConnector.Instance.Add<WWWBattleDimension>();
		battleDimension._inputParam._dimensionId = _dimensionId;
		foreach (BaseObject data in _selectList)
		{
			if (data is Character)
				battleDimension._inputParam._charIdxList.Add(data._idx);
			else if (data is Monster)
				battleDimension._inputParam._monIdxList.Add(data._idx);
		}
		
		DesignDimension designDimension = TableManager.Instance.GetDimension(_dimensionId);
		Global.Instance._GameData._lastDimensionFloor = designDimension._stage;
		
		Global.Instance._GameData._isBattlePVE = true;
		Global.Instance._battleWWWData = battleDimension;
		SceneDirector.ChangeScene("Battle", SceneDirector.LoadingType.Normal);
	} // Battle_DimensionTower

	/// <summary>
	/// Short-party confirmation for the tower; "Yes" sends the same request as the full-party path.
	/// </summary>
	public void OnBattleDimension(GameObject popupObj, UIButton btn)
	{
		if (btn.gameObject.name.Equals("Yes"))
		{
			// Also BattlePvpAttack
			if (_isBattleStart)
				return;
			
			_isBattleStart = true;
			WWWBattleDimension battleDimension = WebConnector.Instance.Add<WWWBattleDimension>();
			battleDimension._inputParam._dimensionId = _dimensionId;
			foreach (BaseObject data in _selectList)
			{
				if (data is Character)
					battleDimension._inputParam._charIdxList.Add(data._idx);
				else if (data is Monster)
					battleDimension._inputParam._monIdxList.Add(data._idx);
			}
			
			DesignDimension designDimension = TableManager.Instance.GetDimension(_dimensionId);
			Global.Instance._GameData._lastDimensionFloor = designDimension._stage;
			
			Global.Instance._GameData._isBattlePVE = true;
			Global.Instance._battleWWWData = battleDimension;
			SceneDirector.ChangeScene("Battle", SceneDirector.LoadingType.Normal);
		}
		
		MsgBox.Instance.Close (popupObj);
	} // OnBattleDimension

	/// <summary>
	/// Fragment counterpart of ContinueDimensionStartConditionCost, with the same buff-by-index
	/// rule.
	/// </summary>
	public void ContinueDimensionFragmentStartConditionCost()
	{
		if (_selectList.Count < 5)
		{
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, string.Format(TableManager.String(58504), _selectList.Count), new MsgBox.PopupMessage(OnBattleDimensionFragment));
			return;
		}
		
		_isBattleStart = true;
		WWWBattleDimensionFragment battleDimensionFragment = WebConnector.Instance.Add<WWWBattleDimensionFragment>();
		battleDimensionFragment._inputParam._fragmentEventID = _designFragment._eventID;
		battleDimensionFragment._inputParam._stage = _designFragment._stage;

		//
		for(int i = 0; i < _designFragment._buffSkill.Count; ++i)
		{
			battleDimensionFragment._inputParam._activeBuff.Add(Global.Instance._GameData._dimensionFragmentPurchaseBuff[i]);
		}

		foreach (BaseObject data in _selectList)
		{
			if (data is Character)
				battleDimensionFragment._inputParam._charIdxList.Add(data._idx);
			else if (data is Monster)
				battleDimensionFragment._inputParam._monIdxList.Add(data._idx);
		}
		
		Global.Instance._GameData._isBattlePVE = true;
		Global.Instance._battleWWWData = battleDimensionFragment;
		SceneDirector.ChangeScene("Battle", SceneDirector.LoadingType.Normal);
	}

	/// <summary>
	/// Short-party confirmation for fragments; "Yes" sends the fragment request.
	/// </summary>
	public void OnBattleDimensionFragment(GameObject popupObj, UIButton btn)
	{
		if (btn.gameObject.name.Equals("Yes"))
		{
			// Also BattlePvpAttack
			if (_isBattleStart)
				return;
			
			_isBattleStart = true;
			WWWBattleDimensionFragment battleDimensionFragment = WebConnector.Instance.Add<WWWBattleDimensionFragment>();
			battleDimensionFragment._inputParam._fragmentEventID = _designFragment._eventID;
			battleDimensionFragment._inputParam._stage = _designFragment._stage;

			//
			for(int i = 0; i < _designFragment._buffSkill.Count; ++i)
			{
				battleDimensionFragment._inputParam._activeBuff.Add(Global.Instance._GameData._dimensionFragmentPurchaseBuff[i]);
			}

			foreach (BaseObject data in _selectList)
			{
				if (data is Character)
					battleDimensionFragment._inputParam._charIdxList.Add(data._idx);
				else if (data is Monster)
					battleDimensionFragment._inputParam._monIdxList.Add(data._idx);
			}
			
			Global.Instance._GameData._isBattlePVE = true;
			Global.Instance._battleWWWData = battleDimensionFragment;
			SceneDirector.ChangeScene("Battle", SceneDirector.LoadingType.Normal);
		}
		
		MsgBox.Instance.Close (popupObj);
	} // OnBattleDimensionFragment

	/// <summary>
	/// Handler for the missing-world notice: closes the battle and supplier popups together with
	/// the box.
	/// </summary>
	public void OnUpdateEssence(GameObject popupObj, UIButton btn)
	{
		PopupManager.Instance.Close(PopupManager.PopupType.Battle, Define.PopupAnimation.Close);
		PopupManager.Instance.Close(PopupManager.PopupType.SupplierOccupy, Define.PopupAnimation.Close);
		PopupManager.Instance.Close(PopupManager.PopupType.SupplierOld, Define.PopupAnimation.Close);
		MsgBox.Instance.Close(popupObj);
	}

	/// <summary>
	/// UpdateEnemyList
	/// </summary>
	/// 
	/// 
	protected virtual void UpdateEnemyList()
	{
		// Draws the enemy side. One visible monster enemy gets the large boss view (spine model,
		// skills, HP bar for some types); otherwise five card slots are filled. Tooltips are off
		// for essence, expedition and both PVP types, which also keeps them out of the boss view.
		BaseCard baseCard = null;
		GameObject card = null;

		// Sorted with the same comparer as the party: characters before monsters, then higher
		// average stat first.
		_monIdList.Sort(SortByAvgStatA);

		bool isTooltip = true;
		// Without tooltips the boss view below is never used, even for a single monster.
		if ((_battleType == Battle.BattleType.Battle_Occupy_Essence) ||
			(_battleType == Battle.BattleType.Battle_Expedition) ||
			(_battleType == Battle.BattleType.Battle_PVP) ||
			(_battleType == Battle.BattleType.Battle_PVP_FriendShip))
		{
			isTooltip = false;
		}

		bool isBoss = false;
		// The boss view requires exactly one enemy and that it be a Monster.
		if (_monIdList.Count == 1 && isTooltip)
		{
			object obj = _monIdList[0];
			if (obj is Monster)
			{
				isBoss = true;
			}
		}

		if (isBoss)
		{
			// 보스 몬스터
			_enemyForm.Find("Select").gameObject.SetActive(false);

			// The large view draws the monster's spine model in its victory animation over the
			// form background.
			AliveObject obj = _monIdList[0];
			DesignMonster monster = TableManager.Instance.GetMonster(obj._designId);

			UISprite sprite = _enemyForm.Find("Background").GetComponent<UISprite>();

			// Spine render queue is set to 3 for the added model.
			GameObject spinePrefab = ResManager.GetObject("SpineData/", "Prefab_ObjectSpine");
			ObjectSpine spine = null;
			spine = NGUITools.AddChild(_enemyForm.Find("SpinePosition").gameObject, spinePrefab).GetComponent<ObjectSpine>();
			spine.Init(monster._spineFolder, monster._spineData, ObjectSpine.Animation.victory, sprite);
			spine.SetRenderQValue(3);

			// 스킬 표시
			UIGrid skillSet = _enemyForm.Find("SkillSet").GetComponent<UIGrid>();
			Util.RemoveChild(skillSet.transform, true);
			
			GameObject skillPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_SkillCard");
			
			// All five skill slots are tried; ids without a level-1 skill row get no card.
			List<int> skillList = new List<int>();
			skillList.Add(monster._skill1);
			skillList.Add(monster._skill2);
			skillList.Add(monster._skill3);
			skillList.Add(monster._skill4);
			skillList.Add(monster._skill5);
			
			foreach( int skillId in skillList )
			{
				DesignSkill designSkill = TableManager.Instance.GetLevel1Skill(skillId);
				if (designSkill == null)
					continue;
				
				GameObject skillObject = NGUITools.AddChild(skillSet.gameObject, skillPrefab);
				SkillCard skillCard = skillObject.GetComponent<SkillCard>();
				skillCard.setCard(designSkill, BaseCard.CardType.Skill_Normal, false, _skillToolTip);
			}
			skillSet.Reposition();


			// New-boss HP bar: remaining HP over table HP times the HP_BALANCE config. Example:
			// 30000 left, table 10000, balance 6 gives 0.5.
			if(_battleType == Battle.BattleType.Battle_NewBossMonster)
			{
				// 신보스 체력
				Transform hp = _enemyForm.Find("HP");
				hp.gameObject.SetActive(true);

				// Zero or negative remaining HP shows an empty bar.
				long lastHp = Global.Instance._GameData._newBossSchedule._hp;
				long maxHp = TableManager.Instance.GetGuildBossHp(Global.Instance._GameData._newBossSchedule._schedule, Global.Instance._GameData._newBossSchedule._lv) * Convert.ToInt32(TableManager.Instance.GetGameConfig("HP_BALANCE")) ;

				UISlider guage = hp.Find("Guage").GetComponent<UISlider>();
				if (0 < lastHp)
				{
					float ratio = lastHp / (float)maxHp;
					guage.value = ratio;
				}
				else
				{
					guage.value = 0.0f;
				}
			}
			else if (_battleType == Battle.BattleType.Battle_Catch_Monster)
			{
				// Caught field bosses read remaining HP from the world record against the design
				// HP times HP_BALANCE.
				if (DesignMonster.BossType.None != monster._isBoss)
				{
					World world = Global.Instance.GetInventory().GetWorld(_worldId);

					Transform hp = _enemyForm.Find("HP");
					hp.gameObject.SetActive(true);
					
					long lastHp = world._findMonsterHp;
					
					UISlider guage = hp.Find("Guage").GetComponent<UISlider>();
					if (0 == lastHp)
					{
						guage.value = 0.0f;
					}
					else
					{
						// Example: design HP 8000, balance 5, world HP 10000 gives a ratio of
						// 0.25.
						float ratio = lastHp / (float)(monster._hp * Convert.ToInt32(TableManager.Instance.GetGameConfig("HP_BALANCE")));
						guage.value = ratio;
					}
				}
			}
		}
		else
		{
			// Five fixed slots; indexes past the enemy count get empty cards.
			for (int i = 0; i < 5; ++i)
			{
				AliveObject obj = (_monIdList.Count > i) ? (_monIdList[i]) : null;
				// Monsters get monster cards; characters and empty slots get character cards, with
				// null shown empty and blind entries hidden.
				if (obj is Monster)
				{
					card = NGUITools.AddChild(_enemyForm.Find("Select").GetChild(i).gameObject, _prefabMonsterCard);
					baseCard = card.GetComponent<MonsterCard>();

					if (obj == null)
						((MonsterCard)baseCard).setCard(null, BaseCard.CardType.Monster_Battle_EnemyMonster, false);
					else if (((Monster)obj)._isBlind)
					{
						((MonsterCard)baseCard).setCard(null, BaseCard.CardType.Monster_Battle_EnemyMonster, false);
						((MonsterCard)baseCard).Hide(true);
					}
					else
					{
						((MonsterCard)baseCard).setCard((Monster)obj, BaseCard.CardType.Monster_Battle_EnemyMonster, false, isTooltip ? _monsterToolTip : null);

						// EventMonster 관련 처리
						if(_monsterEventId > 0)
						{
							// Event groups mark the card whose design id equals the group's
							// monster.
							DesignMonsterEventGroup designMonsterEventGroup = null;
							if(TableManager.Instance.GetMonsterEventGroup(_monsterEventId, ref designMonsterEventGroup))
							{
								((MonsterCard)baseCard).SetMonsterEvent(designMonsterEventGroup, (designMonsterEventGroup._monsterId == obj._designId) ? true : false);
							}
						}
					}
				}
				else
				{
					// Enemy characters use the character prefab and the selected-card style.
					card = NGUITools.AddChild(_enemyForm.Find("Select").GetChild(i).gameObject, _prefabCard);
					baseCard = card.GetComponent<CharacterCard>();

					if (obj == null)
						((CharacterCard)baseCard).setCard(null, BaseCard.CardType.Character_Battle_Selected, false);
					else if (((Character)obj)._isBlind)
					{
						((CharacterCard)baseCard).setCard(null, BaseCard.CardType.Character_Battle_Selected, false);
						((CharacterCard)baseCard).Hide(true);
					}
					else
					{
						((CharacterCard)baseCard).setCard((Character)obj, BaseCard.CardType.Character_Battle_Selected, false, isTooltip ? _characterToolTip : null);
					}
				}
			}
		}
	} // UpdateEnemyList()

	/// <summary>
	/// Redraws the five party slots from _selectList: characters fill from the left, monsters from
	/// the right. Then it refreshes the friend count and the dimension condition marks. It returns
	/// early until _prefabCard and _myForm are set.
	/// </summary>
	protected virtual void UpdateCharacterList()
	{
		if (null == _prefabCard)
			return;

		if (null == _myForm)
			return;

		// Old cards are removed first so redraws do not stack.
		Transform selectCard = _myForm.Find("Select");
		for (int i = 0; i < 5; i++)
			Util.RemoveChild(selectCard.GetChild(i), true);
		
		// Sorting puts characters first, so after this _selectList index i matches card name i.
		_selectList.Sort(SortByAvgStatA);

		GameObject card = null;
		BaseCard baseCard = null;

		int monsterCount = 0;

		for (int i = 0; i < 5; i++)
		{
			// Slots past the party size get empty character cards.
			BaseObject data = (_selectList.Count > i) ? (_selectList[i]) : null;
			if (data == null)
			{
				card = NGUITools.AddChild(selectCard.GetChild(i).gameObject, _prefabCard);
				baseCard = card.GetComponent<CharacterCard>();
				((CharacterCard)baseCard).setCard(null, BaseCard.CardType.Character_Battle_Selected, false);
			}
			else if (data is Character)
			{
				card = NGUITools.AddChild(selectCard.GetChild(i).gameObject, _prefabCard);
				// The card name holds the _selectList index that UnSelectCard parses back.
				card.name = i.ToString();
				baseCard = card.GetComponent<CharacterCard>();
				((CharacterCard)baseCard).setCard(data, BaseCard.CardType.Character_Battle_Selected, false, _characterToolTip);
				// 친구 조건 검사
				if(_designDimensionEvent != null)
				{
					((CharacterCard)baseCard).setChildProhibitionCondition(_designDimensionEvent._startCondition);
				}
				else if (_designFragment != null)
				{
					((CharacterCard)baseCard).setChildProhibitionCondition(_designFragment._startCondition);
				}
				SceneDirector.BuildButtonMessage(card, this, "UnSelectCard");
			}
			else if (data is Monster)
			{
				// With fewer than five selected, an empty character card is also placed at the
				// monster's own index.
				if (_selectList.Count < 5)
				{
					card = NGUITools.AddChild(selectCard.GetChild(i).gameObject, _prefabCard);
					baseCard = card.GetComponent<CharacterCard>();
					((CharacterCard)baseCard).setCard(null, BaseCard.CardType.Character_Battle_Selected, false);
				}
				// Monsters fill from slot 4 down. Example: three characters and two monsters put
				// characters in 0..2 and monsters in 4 then 3.
				card = NGUITools.AddChild(selectCard.GetChild(4 - monsterCount).gameObject, _prefabMonsterCard);
				card.name = i.ToString();
				baseCard = card.GetComponent<MonsterCard>();
				((MonsterCard)baseCard).setCard(data, BaseCard.CardType.Monster_BattleScene, false, _monsterToolTip);
				// 친구 조건 검사
				if(_designDimensionEvent != null)
				{
					((MonsterCard)baseCard).setChildProhibitionCondition(_designDimensionEvent._startCondition);
				}
				else if (_designFragment != null)
				{
					((MonsterCard)baseCard).setChildProhibitionCondition(_designFragment._startCondition);
				}
				monsterCount++;
				// Monsters past the capacity are marked prohibited. Example: capacity 1 marks the
				// second monster.
				if (monsterCount > _battleMonsterCount)
					((MonsterCard)baseCard).setChildProhibitionCondition(true);
				SceneDirector.BuildButtonMessage(card, this, "UnSelectMonsterCard");				
			}
		}

		// 친구 인원 수정,
		UpdateFriendsBattleCount();
		// Condition marks need the updated party, so this runs after the cards.
		UpdateDimensionCondition();
	}

	/// <summary>
	/// Pick callback from the character list. Adds or removes the object, refusing a sixth unit and
	/// undoing the pick in the list; then redraws and marks the slot modified unless the pick was
	/// refused.
	/// </summary>
	protected void SelectCard(BaseObject data, bool isSelect)
	{
		bool isUpdatePartySlot = true;

		if (isSelect)
		{
			// The cap counts characters and monsters together.
			if (_selectList.Count >= 5)
			{
				// 5개가 이미 등록 되어 있음
				InstanceMsg.Instance.AddMsg(TableManager.String(53526), InstanceMsg.Position.Center, 1f);// 등록가능한 유닛수를 초과하였습니다.
				_characterList.UnSelect(data._idx);
				isUpdatePartySlot = false;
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

		// The redraw re-sorts _selectList, so old card indexes stop being valid.
		UpdateCharacterList();

		// A refused pick leaves the slot's modified state unchanged.
		if (isUpdatePartySlot)
		{
			OnPartySlotModify();
		}
	}

	/// <summary>
	/// Tap on a party character card. The card name gives the _selectList index; the unit's friend
	/// entry is dropped, then the bottom list and the party are updated.
	/// </summary>
	protected void UnSelectCard(UIButton btn)
	{
		if (_characterList.IsCardAnimation() == true)
			return;

		// Taps during the list animation are ignored; an index past the list end does nothing.
		int idx = int.Parse(btn.gameObject.name);
		if (idx >= _selectList.Count)
			return;

		BaseObject data = _selectList[idx];
		// 친구 여부 확인
		Global.Instance._friendsManager.DeleteFriendsBattleList((data as AliveObject)._friendsUserId);

		// Unselects in the bottom list before SelectCard removes the object, while the index still
		// points at it.
		_characterList.UnSelect(_selectList[idx]._idx);
		SelectCard(data, false);

		OnPartySlotModify();
	}

	/// <summary>
	/// Monster-list counterpart of SelectCard with the same five-unit cap.
	/// </summary>
	protected void SelectMonsterCard(BaseObject data, bool isSelect)
	{
		bool isUpdatePartySlot = true;

		if (isSelect)
		{
			if (_selectList.Count >= 5)
			{
				// 5개가 이미 등록 되어 있음
				InstanceMsg.Instance.AddMsg(TableManager.String(53526), InstanceMsg.Position.Center, 1f);// 등록가능한 유닛수를 초과하였습니다.
				_monsterList.UnSelect(data._idx);
				isUpdatePartySlot = false;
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

		if (isUpdatePartySlot)
		{
			OnPartySlotModify();
		}
	}

	/// <summary>
	/// Monster-card counterpart of UnSelectCard, using the card-name index set by
	/// UpdateCharacterList.
	/// </summary>
	protected void UnSelectMonsterCard(UIButton btn)
	{
		if (_monsterList.IsCardAnimation() == true)
			return;

		int idx = int.Parse(btn.gameObject.name);
		if (idx >= _selectList.Count)
			return;
		
		BaseObject data = _selectList[idx];
		// 친구 여부 확인
		Global.Instance._friendsManager.DeleteFriendsBattleList((data as AliveObject)._friendsUserId);

		_monsterList.UnSelect(_selectList[idx]._idx);
		SelectMonsterCard(data, false);

		OnPartySlotModify();
	}

	#endregion

	#region - sort -

	/// <summary>
	/// List comparer for both sides: non-monsters sort before monsters, then by getAvgStatA from
	/// high to low.
	/// </summary>
	protected int SortByAvgStatA(BaseObject a, BaseObject b)
	{
		int diff = 0;
		// bool.CompareTo puts false before true, so Characters come first.
		diff = (a is Monster).CompareTo(b is Monster);
		if ( 0 == diff )
		{
			// b is compared to a for descending order. Example: averages 120 and 90 sort 120
			// first.
			diff = (b as AliveObject).getAvgStatA().CompareTo((a as AliveObject).getAvgStatA());
		}
		return diff;
	}

	#endregion

	/// <summary>
	/// When friends may join, the normal start buttons are swapped for the friend button or, for
	/// dimension types, the dimension start button. When they may not, the buttons set in init
	/// stay.
	/// </summary>
	private void UpdateBattleStartButton(int dungeonId, int monsterId)
	{
		// 친구 참가 버튼 유/무
		if (isFriendsJoin(_battleType, dungeonId, monsterId))
		{
			transform.Find("Occupy").gameObject.SetActive(false);
			transform.Find("ExpeditionStart").gameObject.SetActive(false);
			if (_battleType != Battle.BattleType.Battle_DimensionTower &&
			    _battleType != Battle.BattleType.Battle_DimensionFragment)
			{
				_dimensionTower.Find("DimensionTowerStart").gameObject.SetActive(false);
				transform.Find("FriendJoinBtn").gameObject.SetActive(true);
			}
			else
			{
				transform.Find("FriendJoinBtn").gameObject.SetActive(false);
				_dimensionTower.Find("DimensionTowerStart").gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Decides from the battle type whether friends may join. Listed types always say no and the
	/// dimension types always say yes. Catch and dungeon occupy depend on the matching fallen-event
	/// table check, returning false when the design row is missing; any other type says yes.
	/// </summary>
	static bool isFriendsJoin(Battle.BattleType battleType, int dungeonId, int monsterId)
	{
		// 친구 버튼이 출력되지 않는 조건
		switch (battleType)
		{
			case Battle.BattleType.Battle_PVP:
			case Battle.BattleType.Battle_Occupy_Essence:
			case Battle.BattleType.NOT_USE_Battle_BossMonster:
			case Battle.BattleType.Battle_PVP_FriendShip:
			case Battle.BattleType.Battle_Other_TEST:
			case Battle.BattleType.Battle_Open_Region:
			case Battle.BattleType.Battle_DungeonEventAttacked:
			case Battle.BattleType.Battle_Expedition:
			case Battle.BattleType.Battle_Other_Open_Region:
			case Battle.BattleType.Battle_Other_Fortress:
			case Battle.BattleType.Battle_Other_Fortress_Boss:
			case Battle.BattleType.Battle_Occupy_EventEssence:
			case Battle.BattleType.Battle_NewBossMonster:
			{
				return false;
			}
			case Battle.BattleType.Battle_DimensionCube:
			case Battle.BattleType.Battle_DimensionTower:
			case Battle.BattleType.Battle_DimensionFragment:
			{
				return true;
			}
			// Catch battles allow friends only for monsters in a fallen event.
			case Battle.BattleType.Battle_Catch_Monster:
			{
				DesignMonster designMonsterData = TableManager.Instance.GetMonster(monsterId);
				if (designMonsterData == null)
					return false;

				return TableManager.Instance.CheckMonsterFallenEvent(designMonsterData._index);
			}
		}

		// Occupy and coercion-cancel depend on the dungeon's fallen-event check, using the id
		// InitPopup resolved (0 when no dungeon matched).
		if (battleType == Battle.BattleType.Battle_Occupy_Dungeon ||
			battleType == Battle.BattleType.Battle_CoercionCancelOccupyDungeon)
		{
			DesignDungeon designDungeonData = TableManager.Instance.GetDungeon(dungeonId);
			if (designDungeonData == null)
				return false;
			
			return TableManager.Instance.CheckDungeonFallenEvent(designDungeonData._index);
		}

		// 친구 버튼이 출력되는 조건
		return true;
	}


	/// <summary>
	/// Both friend labels show "(joined/cap)". Example: one friend with a cap of 2 gives "(1/2)".
	/// </summary>
	public void UpdateFriendsBattleCount()
	{
		if (null != _friendCount)
		{
			_friendCount.text = string.Format("({0}/{1})", Global.Instance._friendsManager.GetFriendsBattleCount(), _battleFriendCount);
		}
		if (null != _friendTowerCount)
		{
			_friendTowerCount.text = string.Format("({0}/{1})", Global.Instance._friendsManager.GetFriendsBattleCount(), _battleFriendCount);
		}
	}

	/// <summary>
	/// Adds a friend unit straight to _selectList and redraws; it goes through neither SelectCard
	/// nor the bottom lists.
	/// </summary>
	public void AddFriendsObject(LeaderObject obj)
	{
		_selectList.Add(obj._data);
		UpdateCharacterList();
	}

	/// <summary>
	/// Shows the FragmentCondition grid and lets the event or fragment row fill its icons; other
	/// types leave it as it is.
	/// </summary>
	void InitDimensionCondition()
	{
		Transform condition = this.transform.Find("FragmentCondition");
		UIGrid grid = condition.Find("Grid").GetComponent<UIGrid>();

		if (Battle.BattleType.Battle_DimensionTower == _battleType)
		{
			condition.gameObject.SetActive(true);
			_designDimensionEvent.SetConditionIcon(grid);
		}
		else if (Battle.BattleType.Battle_DimensionFragment == _battleType)
		{
			condition.gameObject.SetActive(true);
			_designFragment.SetConditionIcon(grid);
		}

	}

	/// <summary>
	/// Updates condition icons against the current party; it returns while the grid is missing or
	/// inactive, so it does nothing for non-dimension battles.
	/// </summary>
	void UpdateDimensionCondition()
	{
		Transform condition = this.transform.Find("FragmentCondition");
		if (condition == null)
			return;

		Transform grid = condition.Find("Grid");
		if (grid == null)
			return;

		// activeInHierarchy also respects inactive parents.
		if (grid.gameObject.activeInHierarchy == false)
			return;

		Transform child = null;
		ItemCharacterCard itemCharacterCard = null;
		DimensionStartCondition conditionCard = null;
		UILabel count = null; // for count.
		for (int i = 0; i < grid.childCount; ++i)
		{
			child = grid.GetChild(i);
			conditionCard = child.GetComponent<DimensionStartCondition>();
			// Each child is read by its condition type; types other than the four below are left
			// as they are.
			if (conditionCard._conditionType == DesignDimensionEvent.StartConditionType.MonsterCount)
			{
				int monsterCount = 0;
				foreach(BaseObject data in _selectList)
				{
					if( data is Monster)
						monsterCount++;
				}
				count = child.Find("MonsterCount").Find("Label").GetComponent<UILabel>();
				count.text = string.Format("{0} / {1}", monsterCount, conditionCard._value);

				// NeedUse stays visible until the count reaches the target. Example: 1 of 2
				// monsters keeps it shown.
				child.Find("NeedUse").gameObject.SetActive((monsterCount >= conditionCard._value) ? false : true);
			}
			else if (conditionCard._conditionType == DesignDimensionEvent.StartConditionType.FriendsCount)
			{
				int friendCount = Global.Instance._friendsManager.GetFriendsBattleCount();
				count = child.Find("FriendsCount").Find("Label").GetComponent<UILabel>();
				count.text = string.Format("{0} / {1}", friendCount, conditionCard._value);
				
				child.Find("NeedUse").gameObject.SetActive((friendCount >= conditionCard._value) ? false : true);
			}
			else if (conditionCard._conditionType == DesignDimensionEvent.StartConditionType.NeedCharacterID)
			{
				// Need-ID icons clear once any selected unit of the right kind has the item's
				// use-function value as its design id.
				itemCharacterCard = grid.GetChild(i).GetComponent<ItemCharacterCard>();
				bool isNeedTrue = false;
				foreach(BaseObject data in _selectList)
				{
					if( (data is Character) && (itemCharacterCard._designItem._useFunctionValue == data._designId) )
					{
						isNeedTrue = true;
						break;
					}
				}
				itemCharacterCard.setNeedUse(!isNeedTrue);
			}
			else if (conditionCard._conditionType == DesignDimensionEvent.StartConditionType.NeedMonsterID)
			{
				itemCharacterCard = grid.GetChild(i).GetComponent<ItemCharacterCard>();
				bool isNeedTrue = false;
				foreach(BaseObject data in _selectList)
				{
					if( (data is Monster) && (itemCharacterCard._designItem._useFunctionValue == data._designId) )
					{
						isNeedTrue = true;
						break;
					}
				}
				itemCharacterCard.setNeedUse(!isNeedTrue);
			}
		}
	}

	/// <summary>
	/// Returns true when the party breaks a dimension start rule. Conditions come from the tower
	/// event, which may be absent and then lets everything pass, or from the fragment row. Fixed
	/// caps apply when a count is not itself a condition, then every condition is tested in turn;
	/// Message blocks the start on true.
	/// </summary>
	bool CheckBattleDimensionCondition()
	{
		Dictionary<DesignDimensionEvent.StartConditionType, List<int>> conditionList = null;
		if( Battle.BattleType.Battle_DimensionTower == _battleType)
		{
			if (_designDimensionEvent != null)
				conditionList = _designDimensionEvent._startCondition;
		}
		else if (Battle.BattleType.Battle_DimensionFragment == _battleType)
		{
			conditionList = _designFragment._startCondition;
		}
		
		// No condition table means nothing blocks.
		if (conditionList == null)
			return false;

		//

		int monsterCount = 0;
		foreach (BaseObject data in _selectList)
		{
			if (data is Monster)
				monsterCount++;
		}
		
		// Without a MonsterCount condition the monster cap is the default; more monsters than that
		// block.
		if (!conditionList.ContainsKey(DesignDimensionEvent.StartConditionType.MonsterCount))
		{
			if (monsterCount > _battleMonsterCount)
				return true; // impossible
		}
		
		int friendCount = Global.Instance._friendsManager.GetFriendsBattleCount();
		// The friend cap is checked the same way, using the manager's current friend count.
		if (!conditionList.ContainsKey(DesignDimensionEvent.StartConditionType.FriendsCount))
		{
			if (friendCount > _battleFriendCount)
				return true; // impossible
		}
		
		foreach (KeyValuePair<DesignDimensionEvent.StartConditionType, List<int>> itor in conditionList)
		{
			if (itor.Key == DesignDimensionEvent.StartConditionType.MonsterCount)
			{
				// Count conditions are minimums. Example: MonsterCount [2] with one monster
				// blocks.
				if (monsterCount < itor.Value[0])
					return true;
			}
			else if (itor.Key == DesignDimensionEvent.StartConditionType.FriendsCount)
			{
				if (friendCount < itor.Value[0])
					return true;
			}
			else if (itor.Key == DesignDimensionEvent.StartConditionType.GradeProhibition)
			{
				// Prohibitions block when any selected unit matches: job grade for characters,
				// fight type for both kinds, or a design id.
				foreach (BaseObject data in _selectList)
				{
					if (data is Character)
					{
						DesignCharacterJob designJobData = (data as Character).getDesignCharacterJob();
						if (itor.Value.Contains(designJobData._jobGrade))
							return true;
					}
				}
			}
			else if (itor.Key == DesignDimensionEvent.StartConditionType.FightTypeProhibition)
			{
				foreach (BaseObject data in _selectList)
				{
					if (data is Character)
					{
						if (itor.Value.Contains(((Character)data).getFightType()))
							return true;
					}
					else if (data is Monster)
					{
						if (itor.Value.Contains(((Monster)data).getFightType()))
							return true;
					}
				}
			}
			else if (itor.Key == DesignDimensionEvent.StartConditionType.CharacterID)
			{
				foreach (BaseObject data in _selectList)
				{
					if (data is Character)
					{
						if (itor.Value.Contains(data._designId))
							return true;
					}
				}
			} // DesignDimensionEvent.StartConditionType.CharacterID
			else if (itor.Key == DesignDimensionEvent.StartConditionType.MonsterID)
			{
				foreach (BaseObject data in _selectList)
				{
					if (data is Monster)
					{
						if (itor.Value.Contains(data._designId))
							return true;
					}
				}
			} // DesignDimensionEvent.StartConditionType.MonsterID
			else if (itor.Key == DesignDimensionEvent.StartConditionType.NeedCharacterID)
			{
				// Need-ID conditions count down once per matching unit. Example: need [10, 11]
				// with only character 10 leaves 1 and blocks.
				int totalNeed = itor.Value.Count;
				foreach (BaseObject data in _selectList)
				{
					if (data is Character)
					{
						if (itor.Value.Contains(data._designId))
							totalNeed--;
					}
				}
				
				if (totalNeed > 0)
					return true;
			} // DesignDimensionEvent.StartConditionType.NeedCharacterID
			else if (itor.Key == DesignDimensionEvent.StartConditionType.NeedMonsterID)
			{
				int totalNeed = itor.Value.Count;
				foreach (BaseObject data in _selectList)
				{
					if (data is Monster)
					{
						if (itor.Value.Contains(data._designId))
							totalNeed--;
					}
				}
				
				if (totalNeed > 0)
					return true;
			} // DesignDimensionEvent.StartConditionType.NeedMonsterID
			else if (itor.Key == DesignDimensionEvent.StartConditionType.CostItem)
			{
				
				// Cost pairs become item id to amount, as in Message; a duplicate id makes
				// Dictionary.Add throw.
				Dictionary<int, int> valueList = new Dictionary<int, int>();
				for (int i = 0; i < itor.Value.Count; i += 2)
				{
					valueList.Add(itor.Value[i], itor.Value[i + 1]);
				}
				
				// Each item whose owned count covers the amount is ticked off. Example: {501: 3}
				// with 2 owned leaves 1 and blocks.
				long need = valueList.Count;
				foreach(KeyValuePair<int, int> v in valueList)
				{
					if (Global.Instance.GetInventory().GetItemCount(v.Key) >= v.Value)
					{
						need--;
					}
				}
				
				if (need > 0)
					return true;
			} // DesignDimensionEvent.StartConditionType.CostItem
		}

		return false;
	}
}
