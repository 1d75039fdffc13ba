/*
 * Runs the pre-battle popup for an other-world tile. InitPopup builds the enemy roster, restores
 * the player's saved picks for the tile's world, and fills the skill, agit-buff, money and
 * battle-skip widgets. The enemy roster comes from the tile's defense monsters in an open region,
 * or from the fortress's monsters with their current HP. The player's picks live in _selectList,
 * which holds at most four entries. SelectCard and UnSelectCard keep it in step with the bottom
 * card list, and a fifth slot shows a lord card built from the town's lord data. On BattleStart
 * the popup saves the skip flag, checks the picks, stores a filled web request on Global and loads
 * the Battle scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupOtherWorldBattle : PopupBase
{
	/// <summary>
	/// Picks which enemy roster InitPopup builds and which request BattleStart sends; only the
	/// open-region, fortress and fortress-boss types have branches here.
	/// </summary>
	public Battle.BattleType _battleType;
	private UILabel _money;

	protected GameObject _prefabCard;
	protected GameObject _prefabMonsterCard;

	protected Transform _myForm;
	protected Transform _enemyForm;

	/// <summary>
	/// Holds the player's picks, four at most, and is re-sorted on every UpdateCharacterList; each
	/// slot card is named after its index in this list, so UnSelectCard depends on that order.
	/// </summary>
	public List<BaseObject> _selectList = new List<BaseObject>();
	protected ObjectListBottom _characterList;
	protected CharacterCardToolTip _characterToolTip;
	protected MonsterCardToolTip _monsterToolTip;
	protected LordCardToolTip _lordToolTip;
	protected SkillCardToolTip _skillToolTip;
	/// <summary>
	/// Holds the enemy roster as Monster objects built from table data; UpdateEnemyList shows it
	/// and the agit-buff code reads its design ids.
	/// </summary>
	public List<AliveObject> _monIdList = new List<AliveObject>();

	/// <summary>
	/// Key of the other-world tile; every inventory lookup casts it to int.
	/// </summary>
	public long _infoID;

	private GameObject _battleSkip;
	private bool _isBattleSkip = false;

	private OtherWorldTile _otherWorldTile;
	private DesignOtherWorldTile _designOtherWorldTile;
	private DesignCity _designCity;
	private LordData _lordData;
	private RegistrationParam _registrationInfo;
	private FortressData _fort;
	/// <summary>
	/// Keeps the StageLabel's first text as a format template, so later InitPopup calls format that
	/// template and not text already filled in.
	/// </summary>
	private string _stageLabelFormat = string.Empty;

	public bool _isBattleStart;
	/// <summary>
	/// Lord card in slot 4; it is created once and survives redraws because UpdateCharacterList
	/// clears only slots 0 to 3.
	/// </summary>
	private GameObject _lord;

	public List<int> _player1AdditionSkillList = new List<int>();
	public List<int> _player2AdditionSkillList = new List<int>();

	#region init
	/// <summary>
	/// Steps here run in a set order: the tooltips must exist before LoadBattleOption hands them to
	/// the list, and _prefabCard and _myForm must be set first too, or UpdateCharacterList returns
	/// early and draws nothing.
	/// </summary>
	public void InitPopup(Battle.BattleType type, long infoID, List<int> player1AdditionSkillList = null, List<int> player2AdditionSkillList = null)
	{
		Global.Instance._friendsManager.ClearFriendsBattleList();

		_battleType = type;
		_infoID = infoID;

		_characterToolTip = gameObject.AddComponent<CharacterCardToolTip>();
		_monsterToolTip = gameObject.AddComponent<MonsterCardToolTip>();
		_skillToolTip = gameObject.AddComponent<SkillCardToolTip>();
		// The lord tooltip is added as a child object, not a component, and its depth is raised
		// five above the popup panel so it draws over the cards.
		_lordToolTip = NGUITools.AddChild<LordCardToolTip>(gameObject);
		_lordToolTip._panelDepth += gameObject.GetComponent<UIPanel>().depth + 5;

		_monIdList.Clear();
		_otherWorldTile = Global.Instance.GetInventory().GetOtherWorldTile((int)_infoID);
		_designOtherWorldTile = _otherWorldTile.GetDesignOtherWorldTile();
		_designCity = _otherWorldTile.GetDesignCity();
		_lordData = Global.Instance.GetInventory().GetOtherTownParam()._lordData;
		_registrationInfo = Global.Instance.GetInventory().GetRegistration(_otherWorldTile._worldId);
		// In an open region every defense monster gets its table enchant level, and all five of
		// its skill levels take the single table skill level; the stage label is hidden.
		if (type == Battle.BattleType.Battle_Other_Open_Region)
		{
			foreach(int monID in _designOtherWorldTile._defenseMonsterList)
			{
				DesignMonster designMon = TableManager.Instance.GetMonster( monID );
				Monster m = new Monster();
				m._designId = monID;
				m._enchantLevel = designMon._enchantLevel;
				m._isCondition = true;
				m._skill1EnchantLevel = designMon._skillLevel;
				m._skill2EnchantLevel = designMon._skillLevel;
				m._skill3EnchantLevel = designMon._skillLevel;
				m._skill4EnchantLevel = designMon._skillLevel;
				m._skill5EnchantLevel = designMon._skillLevel;
				_monIdList.Add( m );
			}
			
			transform.Find("StageLabel").gameObject.SetActive(false);
		}
		else if (type == Battle.BattleType.Battle_Other_Fortress || type == Battle.BattleType.Battle_Other_Fortress_Boss)
		{
			// In a fortress each monster also takes its remaining HP from the fortress data, so
			// the HP card type in UpdateEnemyList can show it.
			_fort = Global.Instance.GetInventory().GetFortress(_otherWorldTile._fortIdx);
			foreach(FortressMonsterData fortressMon in _fort._fortressMonsterList)
			{
				DesignMonster designMon = TableManager.Instance.GetMonster( fortressMon._monsterId );
				Monster m = new Monster();
				m._designId = fortressMon._monsterId;
				m._isCondition = true;
				m._isBlind = false;
				m._enchantLevel = designMon._enchantLevel;
				m._hp = fortressMon._monsterHp;
				m._skill1EnchantLevel = designMon._skillLevel;
				m._skill2EnchantLevel = designMon._skillLevel;
				m._skill3EnchantLevel = designMon._skillLevel;
				m._skill4EnchantLevel = designMon._skillLevel;
				m._skill5EnchantLevel = designMon._skillLevel;
				_monIdList.Add( m );
			}

			UILabel stageLabel = transform.Find("StageLabel").GetComponent<UILabel>();
			if(string.IsNullOrEmpty(_stageLabelFormat)){
				_stageLabelFormat = stageLabel.text;
			}
			// With a template such as "Lv.{0}" and a _stageLevel of 12, the label reads "Lv.12".
			stageLabel.text = string.Format(_stageLabelFormat, _fort._stageLevel);
			stageLabel.gameObject.SetActive(true);
		}

		_money = transform.Find("Money").Find("Count").GetComponent<UILabel>();

		_prefabCard = ResManager.GetObject("Prefab/Object/","Prefab_CharacterCard");
		_prefabMonsterCard = ResManager.GetObject("Prefab/Object/","Prefab_MonsterCard");

		_myForm = transform.Find("Character");
		_enemyForm = transform.Find("Monster");

		_battleSkip = transform.Find("BattleSkip").gameObject;

		// LoadBattleOption also builds the bottom list through InitList, which needs
		// _registrationInfo from above.
		LoadBattleOption();
		LoadBattleSkip();

		UpdateEnemyList();
		UpdateMoney();

		UpdateAdditionSkill(player1AdditionSkillList, player2AdditionSkillList);

		// Tool Tip Depth Setting
		_skillToolTip._panelDepth += this.gameObject.GetComponent<UIPanel>().depth;

		// 시나리오방어전 Intro 넣어 주기
		if( type == Battle.BattleType.Battle_Other_Open_Region )
		{
			// Goes through the tile's scenarios and skips any whose last step is missing or is not
			// a MonsterDefense step; it stops at the first one that Scenario.CheckScenario
			// accepts.
			OtherWorldTile tile = Global.Instance.GetInventory().GetOtherWorldTile((int)_infoID);
			List<int> scenarioList = TableManager.Instance.getScenarioListFromWorldID(tile._worldId, tile._tileId);
			if (scenarioList != null)
			{
				DesignScenario lastStep = null;
				foreach(int scenarioId in scenarioList)
				{
					lastStep = TableManager.Instance.getScenarioLastStep(scenarioId);
					if (lastStep == null)
						continue;
					if (lastStep._type != DesignScenario.Type.MonsterDefense)
						continue;
					if (Scenario.CheckScenario(scenarioId, tile._tileId, null))
						break;
				}
			}
		}
		UpdateAgitSkillBuff();
	}

	/// <summary>
	/// Empties both skill grids and rebuilds one card per id that has a level-1 skill entry; the
	/// member lists keep every id given, including ids with no table entry.
	/// </summary>
	void UpdateAdditionSkill(List<int> player1AdditionSkillList, List<int> player2AdditionSkillList)
	{
		GameObject prefabSkillCard = ResManager.GetObject("Prefab/Object/", "Prefab_SkillCard");
		Transform player1SkillTransform = transform.Find("Character").Find("DungeonBuff");
		Transform player2SkillTransform = transform.Find("Monster").Find("DungeonBuff");

		UIGrid player1Grid = player1SkillTransform.Find("SkillCardPosition").Find("Grid").GetComponent<UIGrid>();
		UIGrid player2Grid = player2SkillTransform.Find("SkillCardPosition").Find("Grid").GetComponent<UIGrid>();
		
		Util.RemoveChild(player1Grid.transform, true);
		Util.RemoveChild(player2Grid.transform, true);
		
		_player1AdditionSkillList.Clear();
		if (player1AdditionSkillList != null)
		{
			foreach( int skillID in player1AdditionSkillList)
			{
				_player1AdditionSkillList.Add( skillID );

				DesignSkill tableSlill = TableManager.Instance.GetLevel1Skill(skillID);
				if (tableSlill == null)
					continue;
				GameObject objSkillCard = NGUITools.AddChild(player1Grid.gameObject, prefabSkillCard);
				SkillCard skillCard = objSkillCard.GetComponent<SkillCard>();
				skillCard.setCard(tableSlill, BaseCard.CardType.Skill_Normal, false, _skillToolTip);
			}
		}
		
		// A grid left with no cards hides its whole buff section; otherwise Reposition lays out
		// the new children.
		if (player1Grid.transform.childCount < 1)
			player1SkillTransform.gameObject.SetActive(false);
		else
			player1Grid.Reposition();
		
		_player2AdditionSkillList.Clear();
		if (player2AdditionSkillList != null)
		{
			foreach(int skillID in player2AdditionSkillList)
			{
				_player2AdditionSkillList.Add( skillID );

				DesignSkill tableSlill = TableManager.Instance.GetLevel1Skill(skillID);
				if (tableSlill == null)
					continue;
				GameObject objSkillCard = NGUITools.AddChild(player2Grid.gameObject, prefabSkillCard);
				SkillCard skillCard = objSkillCard.GetComponent<SkillCard>();
				skillCard.setCard(tableSlill, BaseCard.CardType.Skill_Normal, false, _skillToolTip);
			}
		}
		
		
		if (player2Grid.transform.childCount < 1)
			player2SkillTransform.gameObject.SetActive(false);
		else
			player2Grid.Reposition();
	}

	/// <summary>
	/// Asks the agit for the skills active in this battle type against these enemy design ids, and
	/// shows the count as a badge; for example, three skills show "3", and none hides the badge.
	/// </summary>
	void UpdateAgitSkillBuff()
	{
		List<int> monster = new List<int>();
		foreach( AliveObject mon in _monIdList ) {
			monster.Add( mon._designId );
		}
		Transform agitBuffTransform = transform.Find("AgitBuff");
		List<DesignSkill> skillList = Global.Instance._GameData._agit.GetActiveSkillList(_battleType, monster);
		if( skillList.Count > 0 ) {
			agitBuffTransform.gameObject.SetActive(true);
			UILabel label = agitBuffTransform.Find("Count").GetComponent<UILabel>();
			label.text = skillList.Count.ToString();
		} else {
			agitBuffTransform.gameObject.SetActive(false);
		}
	}
	#endregion

	// Update is called once per frame
	void Update () 
	{
		
	}

	public void UpdateMoney()
	{
		// "{0:N0}" adds group separators and no decimals; for example, 1234567 gold shows as
		// "1,234,567" under an en-US culture.
		_money.text = string.Format("{0:N0}", Global.Instance._GameData._gold);
	}

	#region card list

	/// <summary>
	/// Replaces the bottom character list with a fresh one; SelectCard is the callback it calls
	/// when the player toggles a card.
	/// </summary>
	protected void InitList()
	{
		Transform form = transform.Find("ObjectList");
		Util.RemoveChild(form, true);

		// 캐릭터 리스트 초기화
		GameObject newObject = NGUITools.AddChild(form.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ObjectListBottom"));

		_characterList = newObject.GetComponent< ObjectListBottom >();
		_characterList._toolTipScript = _characterToolTip;
		_characterList.init( BaseCard.CardType.Character_Registration_BattleSelectItem, 4, SelectCard, _registrationInfo, Inventory.CharacterListSort.Attack );

		_characterList.transform.Find("Button").gameObject.SetActive(true);
		_characterList.transform.Find("Button").Find("Character").gameObject.SetActive(false);
		_characterList.transform.Find("Button").Find("Monster").gameObject.SetActive(false);

		// This adds to the tooltip's current depth, so each InitList call raises it again.
		_monsterToolTip._panelDepth += this.gameObject.GetComponent<UIPanel>().depth + 5;

		SceneDirector.BuildButtonMessage(_characterList.transform.Find("Button").gameObject, this, "Message");

		// Marks restored picks as selected in the new list, so the list agrees with _selectList.
		foreach( BaseObject obj in _selectList )
		{
			if (obj is Character)
			{
				_characterList.Select(obj._idx);
			}
		}

		_characterList.ChangeDepth(transform.GetComponent<UIPanel>().depth + 1);
	}

	/// <summary>
	/// Restores the picks saved under a per-world option key, keeping only characters that are
	/// still registered to this world and not waiting on a battle timer.
	/// </summary>
	protected void LoadBattleOption()
	{
		int worldId = _otherWorldTile._worldId;

		string b = Option.GetOption("BattleOtherWorldCharList" + worldId, "");
		_selectList.Clear();
		List<long> selectCharList = new List<long>();

		if(string.IsNullOrEmpty(b) == false)
		{
			// For example, "12,34," splits to "12" and "34", because empty entries are dropped; an
			// entry that is not a number makes long.Parse throw.
			string[] idx = b.Split(new string[]{","}, System.StringSplitOptions.RemoveEmptyEntries);
			foreach(string idxs in idx)
			{
				selectCharList.Add(long.Parse(idxs));
			}
		}

		if(0 < selectCharList.Count)
		{
			// Walking backwards means a removal never shifts entries that are still to be checked.
			for(int i = selectCharList.Count-1; 0 <= i; i--)
			{
				long targetIdx = selectCharList[i];

				if(!_registrationInfo._registrationData._characterList.Contains(targetIdx))
					selectCharList.Remove(targetIdx);

				if(Global.Instance.GetInventory().GetWaitBattleTime(targetIdx) != null)
					selectCharList.Remove(targetIdx);
			}
			
			foreach(long idx in selectCharList)
			{
				// An index the inventory no longer holds as an owned character returns null and is
				// left out.
				Character tempChar = Global.Instance._GameData._inventory.GetCharacterDataOnlyOwner(idx);
				if (tempChar != null)
					_selectList.Add(tempChar);
			}
		}
		
		// Slot cards are drawn before InitList, which then marks the same picks in the bottom
		// list.
		UpdateCharacterList();
		InitList();
	}

	void LoadBattleSkip()
	{
		_isBattleSkip = false;

		if (_battleType == Battle.BattleType.Battle_Other_Fortress || _battleType == Battle.BattleType.Battle_Other_Fortress_Boss)
		{
			_battleSkip.SetActive(true);
			// Only the stored string "1" turns skipping on; a missing or any other value leaves it
			// off.
			_isBattleSkip = Option.GetOption(Option.OptionType.BattleSkip_Fortress, "0")=="1"?true:false;
		}
		else
		{
			_battleSkip.SetActive(false);
		}

		UpdateBattleSkip();
	}

	/// <summary>
	/// Shows or hides the CheckOn mark to match _isBattleSkip; it does nothing while the skip
	/// widget is hidden.
	/// </summary>
	void UpdateBattleSkip()
	{
		if (null == _battleSkip)
			return;

		if (!_battleSkip.activeInHierarchy)
			return;

		_battleSkip.transform.Find("CheckOn").gameObject.SetActive(_isBattleSkip);
	}

	/// <summary>
	/// It writes nothing while the widget is hidden, so Global's skip flag keeps its old value
	/// then. For the fortress types the choice is stored as "1" or "0" and copied to Global; any
	/// other type clears Global's flag.
	/// </summary>
	void SaveBattleSkip()
	{
		if (null == _battleSkip)
			return;
		
		if (!_battleSkip.activeInHierarchy)
			return;

		if (_battleType == Battle.BattleType.Battle_Other_Fortress || _battleType == Battle.BattleType.Battle_Other_Fortress_Boss)
		{
			Option.SetOption(Option.OptionType.BattleSkip_Fortress, _isBattleSkip?"1":"0");
			Global.Instance._GameData._isBattleSkip = _isBattleSkip;
		}
		else
			Global.Instance._GameData._isBattleSkip = false;
	}

	public List<BaseObject> getSelectList()
	{
		return _selectList;
	}

	/// <summary>
	/// Buttons are told apart by their GameObject name.
	/// </summary>
	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
		}
		else if (btn.gameObject.name.Equals("BattleStart"))
		{
			// The skip choice is saved before the checks below, so it is kept even when the start
			// is refused.
			SaveBattleSkip();

			if (_isBattleStart == true) return;

			// Starting with no picks shows a message and leaves the popup open.
			if (_selectList.Count < 1)
			{
				InstanceMsg.Instance.AddMsg(TableManager.String(53515), InstanceMsg.Position.Center, 1f);
				return;
			}
			
			if(_battleType == Battle.BattleType.Battle_Other_Open_Region)
			{
				OtherWorldTile otherTile = Global.Instance.GetInventory().GetOtherWorldTile((int)_infoID);
				CityInfoData cityInfo = Global.Instance.GetInventory().GetCityInfo(otherTile._cityId);

				WWWBattleOtherOpenRegion web = WebConnector.Instance.Add< WWWBattleOtherOpenRegion >();
				web._inputParam._worldIdx = cityInfo._worldIdx;
				web._inputParam._worldId = otherTile._worldId;
				web._inputParam._cityIdx = cityInfo._worldIdx;
				web._inputParam._cityId = otherTile._cityId;
				web._inputParam._tileIdx = otherTile._idx;
				web._inputParam._tileId = otherTile._tileId;

				// Selected objects are split by runtime type into character and monster index
				// lists.
				foreach( BaseObject obj in _selectList )
				{
					if( obj is Character )
					{
						web._inputParam._charIdxList.Add( obj._idx );
					}
					else if( obj is Monster )
					{
						web._inputParam._monIdxList.Add( obj._idx );
					}
				}
				web._inputParam._lordIdx = _lordData._lordIdx;
				// The Battle scene reads the request object stored on Global.
				Global.Instance._GameData._isBattlePVE = true;
				Global.Instance._battleWWWData = web;
				SceneDirector.ChangeScene("Battle", SceneDirector.LoadingType.Normal);
			}
			else if((_battleType == Battle.BattleType.Battle_Other_Fortress || _battleType == Battle.BattleType.Battle_Other_Fortress_Boss))
			{
				// A full item or monster inventory blocks a fortress start.
				if(Global.Instance._GameData.isItemFull())
				{
					InstanceMsg.Instance.AddMsg(62203, InstanceMsg.Position.Center, 1f);
					return;				
				}

				if(Global.Instance._GameData.isMonsterFull())
				{
					InstanceMsg.Instance.AddMsg(53522, InstanceMsg.Position.Center, 1f);
					return;				
				}

				OtherWorldTile otherTile = Global.Instance.GetInventory().GetOtherWorldTile((int)_infoID);
				CityInfoData cityInfo = Global.Instance.GetInventory().GetCityInfo(otherTile._cityId);

				WWWBattleFortress web = WebConnector.Instance.Add< WWWBattleFortress >();
				web._inputParam._worldIdx = cityInfo._worldIdx;
				web._inputParam._worldId = otherTile._worldId;
				web._inputParam._cityIdx = cityInfo._worldIdx;
				web._inputParam._cityId = otherTile._cityId;
				web._inputParam._tileIdx = otherTile._idx;
				web._inputParam._tileId = otherTile._tileId;
				web._inputParam._fortressIdx = otherTile._fortIdx;
				web._inputParam._fortressId = otherTile._fortId;
				
				// _isboss is set false just above, so the check below sends Battle_Other_Fortress
				// even when the popup was opened as Fortress_Boss.
				web._inputParam._isboss = false;

				foreach( BaseObject obj in _selectList )
				{
					if( obj is Character )
					{
						web._inputParam._charIdxList.Add( obj._idx );
					}
					else if( obj is Monster )
					{
						web._inputParam._monIdxList.Add( obj._idx );
					}
				}
				web._inputParam._lordIdx = _lordData._lordIdx;

				if (web._inputParam._isboss == true)
					web._inputParam._battleType = Battle.BattleType.Battle_Other_Fortress_Boss;
				else
					web._inputParam._battleType = Battle.BattleType.Battle_Other_Fortress;

				Global.Instance._GameData._isBattlePVE = true;
				Global.Instance._battleWWWData = web;
				SceneDirector.ChangeScene("Battle", SceneDirector.LoadingType.Normal);
			}
			// The popup closes after the scene change is requested, and also when the type matched
			// neither branch.
			PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
		}
		else if(btn.gameObject.name.Equals("CheckBox"))
		{
			// The toggle only changes the in-memory flag; BattleStart is what saves it.
			_isBattleSkip = !_isBattleSkip;
			UpdateBattleSkip();
		}
		else if(btn.gameObject.name.Equals("AgitBuff"))
		{
			// The buff-list popup gets the same battle type and enemy design ids that
			// UpdateAgitSkillBuff uses.
			List<int> monsters = new List<int> ();
			foreach( AliveObject mon in _monIdList ) {
				monsters.Add( mon._designId );
			}
			PopupGuildAgitBuffList popup = PopupManager.Instance.Show< PopupGuildAgitBuffList > (PopupManager.PopupType.GuildAgitBuffList, Define.PopupAnimation.Open, true);
			popup.InitPopup( _battleType, monsters );
		}
	}

	#region enemyCardList

	/// <summary>
	/// Fills five enemy slots in sorted order and puts a new card under each slot object.
	/// </summary>
	protected virtual void UpdateEnemyList()
	{
		BaseCard card = null;
		GameObject newObject = null;

		_monIdList.Sort(SortByAvgStatA);
		bool enableToolTip = true;
		for (int i = 0; i < 5; ++i)
		{
			// Slots past the end of the roster get null.
			AliveObject info = _monIdList.Count > i ? _monIdList[i] : null;
			
			// A null entry is not a Monster, so empty slots take the character-card branch and
			// show a blank character card.
			if( info is Monster )
			{
				newObject = NGUITools.AddChild(_enemyForm.Find("Select").GetChild(i).gameObject, _prefabMonsterCard);
				card = newObject.GetComponent<MonsterCard>();
				if( info == null )
				{
					( card as MonsterCard ).setCard( null, BaseCard.CardType.Monster_Battle_EnemyMonster, false, null);
				}
				else if( ( info as Monster )._isBlind == true ) {
					( card as MonsterCard ).setCard( null, BaseCard.CardType.Monster_Battle_EnemyMonster, false, null);
					( card as MonsterCard ).Hide(true);
				}
				else
				{ 
					// Open-region enemies use the plain enemy card; fortress enemies use the HP
					// card type.
					if(_battleType == Battle.BattleType.Battle_Other_Open_Region)
						( card as MonsterCard ).setCard( info as Monster, BaseCard.CardType.Monster_Battle_EnemyMonster, false, enableToolTip ? _monsterToolTip : null);
					else
						( card as MonsterCard ).setCard( info as Monster, BaseCard.CardType.Monster_Battle_HpMonster, false, enableToolTip ? _monsterToolTip : null);
				}
			}
			else
			{
				newObject = NGUITools.AddChild(_enemyForm.Find("Select").GetChild(i).gameObject, _prefabCard);
				card = newObject.GetComponent< CharacterCard >();
				if( info == null )
				{
					( card as CharacterCard ).setCard( null, BaseCard.CardType.Character_Battle_Selected, false, null);
				}
				else if( ( info as Character )._isBlind == true )
				{
					( card as CharacterCard ).setCard( null, BaseCard.CardType.Character_Battle_Selected, false, null);
					( card as CharacterCard ).Hide(true);
				}
				else
				{
					( card as CharacterCard ).setCard( info as Character, BaseCard.CardType.Character_Battle_Selected,false, enableToolTip ? _characterToolTip : null);
				}
			}
		}
	}

	/// <summary>
	/// Redraws the four pick slots from _selectList and adds the lord card to slot 4 if it is
	/// missing.
	/// </summary>
	protected virtual void UpdateCharacterList()
	{
		if(null == _prefabCard)
			return;

		if(null == _myForm)
			return;
		
		Transform selectEmp = _myForm.Find("Select");
		for (int i = 0; i <4; ++i)
		{
			Util.RemoveChild(selectEmp.GetChild(i), true);			
		}

		_selectList.Sort(SortByAvgStatA);

		GameObject newObject = null;
		BaseCard card = null;
		for (int i = 0; i < 4; ++i)
		{
			BaseObject info = _selectList.Count > i ? _selectList[i] : null;

			newObject = NGUITools.AddChild(selectEmp.GetChild(i).gameObject, _prefabCard);
			card = newObject.GetComponent< CharacterCard >();
			// Every slot first gets a blank card; slots that hold a Character swap it for a filled
			// one below.
			card.setCard(null, BaseCard.CardType.Character_Battle_Selected, false);

			if (info is Character)
			{
				GameObject.Destroy(newObject);
				newObject = NGUITools.AddChild(selectEmp.GetChild(i).gameObject, _prefabCard);
				// UnSelectCard parses this name to find the entry's index in _selectList.
				newObject.name = i.ToString();
				card = newObject.GetComponent< CharacterCard >();
				card.setCard(info, BaseCard.CardType.Character_Battle_Selected, false, _characterToolTip);
				
				SceneDirector.BuildButtonMessage(newObject, this, "UnSelectCard");
			}
		}

		if(null == _lord)
		{
			_lord = NGUITools.AddChild(selectEmp.GetChild(4).gameObject, _prefabCard);
			_lord.name = 4.ToString();
			card = _lord.GetComponent< CharacterCard >();
			Character lord = new Character();
			lord._designId = _designCity._lordId;
			// The lord card's grade is fixed at 7, and its skill levels are cast to byte.
			lord._grade = 7;
			lord._level = _lordData._level;
			lord._isCondition = true;
			lord._skill1EnchantLevel = (byte)_lordData._skillLevel1;
			lord._skill2EnchantLevel = (byte)_lordData._skillLevel2;
			lord._skill3EnchantLevel = (byte)_lordData._skillLevel3;
			lord._skill4EnchantLevel = (byte)_lordData._skillLevel4;
			lord._skill5EnchantLevel = (byte)_lordData._skillLevel5;
			lord._skill6EnchantLevel = (byte)_lordData._skillLevel6;
			lord._skill7EnchantLevel = (byte)_lordData._skillLevel7;
			lord._skill8EnchantLevel = (byte)_lordData._skillLevel8;
			lord._skill9EnchantLevel = (byte)_lordData._skillLevel9;
			lord._skill10EnchantLevel = (byte)_lordData._skillLevel10;
			List<int> activeList = new List<int>();
			activeList.Add(_lordData._activeSkillId1);
			activeList.Add(_lordData._activeSkillId2);
			activeList.Add(_lordData._activeSkillId3);
			activeList.Add(_lordData._activeSkillId4);
			activeList.Add(_lordData._activeSkillId5);
			lord.SetActiveSkillList(activeList);
			
			card.setCard(lord, BaseCard.CardType.Character_Battle_Selected, false, _lordToolTip);
		}
	}

	/// <summary>
	/// Called back by the bottom list when a card is toggled; it adds or removes the entry and then
	/// redraws the slots.
	/// </summary>
	protected void SelectCard( BaseObject data, bool isSelect )
	{
		if(isSelect)
		{
			// Once four entries are held, a further pick is undone in the bottom list as well, so
			// the list's marks stay in step with _selectList.
			if(_selectList.Count >= 4)
			{
				InstanceMsg.Instance.AddMsg(TableManager.String(53526), InstanceMsg.Position.Center, 1f);
				// Once four entries are held, the extra pick is also undone in the bottom list, so
				// its marks match _selectList.
				_characterList.UnSelect(data._idx);
			}
			else
				_selectList.Add(data);
		}
		else
		{
			_selectList.Remove(data);
		}
		
		UpdateCharacterList();
	}

	/// <summary>
	/// Called when a slot card is clicked; it clears the mark in the bottom list and then removes
	/// the entry through SelectCard.
	/// </summary>
	protected void UnSelectCard( UIButton btn )
	{
		// Clicks are ignored while the bottom list is playing a card animation.
		if (_characterList.IsCardAnimation())
			return;

		int index = int.Parse(btn.gameObject.name);
		// A slot name past the end of _selectList means that slot holds no pick.
		if( index >= _selectList.Count )
			return;
		BaseObject info = _selectList[index];
		
		_characterList.UnSelect(_selectList[index]._idx);
		SelectCard(info, false);
	}

	/// <summary>
	/// Non-monsters come first, because false sorts before true; ties are then ordered by average
	/// stat A, highest first.
	/// </summary>
	protected int SortByAvgStatA( BaseObject a, BaseObject b )
	{
		int ret = 0;
		ret = (a is Monster).CompareTo(b is Monster);
		if( ret == 0 ) {
			// For example, a with 120 and b with 90 gives 90.CompareTo(120) = -1, so a sorts
			// first.
			ret = (b as AliveObject).getAvgStatA().CompareTo((a as AliveObject).getAvgStatA());
		}
		return ret;
	}

	/// <summary>
	/// Reloads the lord data and rewrites the first lord card found among the slot cards, then
	/// re-sets that card so it shows the new values.
	/// </summary>
	public void UpdateLordCard()
	{
		Transform selectEmp = _myForm.Find("Select");
		
		_lordData = Global.Instance.GetInventory().GetOtherTownParam()._lordData;
		
		CharacterCard[] cards = selectEmp.GetComponentsInChildren<CharacterCard>();
		foreach (CharacterCard card in cards)
		{
			if (!( card._data is Character))
				continue;
			
			Character lord = card._data as Character;
			if (lord.isLord())
			{
				lord._designId = _designCity._lordId;
				lord._grade = 7;
				lord._level = _lordData._level;
				lord._isCondition = true;
				lord._skill1EnchantLevel = (byte)_lordData._skillLevel1;
				lord._skill2EnchantLevel = (byte)_lordData._skillLevel2;
				lord._skill3EnchantLevel = (byte)_lordData._skillLevel3;
				lord._skill4EnchantLevel = (byte)_lordData._skillLevel4;
				lord._skill5EnchantLevel = (byte)_lordData._skillLevel5;
				lord._skill6EnchantLevel = (byte)_lordData._skillLevel6;
				lord._skill7EnchantLevel = (byte)_lordData._skillLevel7;
				lord._skill8EnchantLevel = (byte)_lordData._skillLevel8;
				lord._skill9EnchantLevel = (byte)_lordData._skillLevel9;
				lord._skill10EnchantLevel = (byte)_lordData._skillLevel10;
				List<int> activeList = new List<int>();
				activeList.Add(_lordData._activeSkillId1);
				activeList.Add(_lordData._activeSkillId2);
				activeList.Add(_lordData._activeSkillId3);
				activeList.Add(_lordData._activeSkillId4);
				activeList.Add(_lordData._activeSkillId5);
				lord.SetActiveSkillList(activeList);
				
				card.setCard(lord, BaseCard.CardType.Character_Battle_Selected, false, _lordToolTip);
				break;
			}
		}
	}

	#endregion
	#endregion
}
