/*
 * Builds a developer test screen where two sides each pick characters and monsters from bottom
 * lists, the first side also sets a lord, and Start packs both sides' picks into a battle request
 * and loads the Battle scene. Each side's lists, slot root and picks live in its own
 * DevelopPlayer, and the properties forward to whichever one _isPlayer1 points at, so every method
 * works on the active side unless it sets that flag itself. InitPopup must run first: it loads
 * saved picks from option strings, builds both sides' lists by toggling the flag, and draws the
 * slots. After that, list callbacks and slot clicks change the picks, and each redraw through
 * UpdateCharacterList writes both sides' picks back to the options so the next opening restores
 * them.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// 세계2 Battle 팝업 테스트 시 로딩처리
/// </summary>
public class PopupDevelopOtherWorldBattle : PopupBase
{
	/// <summary>
	/// Card prefabs loaded once in InitPopup and instantiated on every slot redraw; m_PrefabCard
	/// serves empty placeholders, character cards and the lord card, m_PrefabMonsterCard only
	/// filled monster slots.
	/// </summary>
	GameObject m_PrefabCard;
	GameObject m_PrefabMonsterCard;

	// lord 정보
	LordData m_LordData;

	/// <summary>
	/// Tooltip components added to this GameObject in InitPopup and shared by both sides, one for
	/// the character lists and one for the monster lists.
	/// </summary>
	CharacterCardToolTip m_characterToolTip;
	MonsterCardToolTip	m_monsterToolTip;

	/// <summary>
	/// Per-side state: the two bottom lists, the slot root under Player1 or Player2, and the picks,
	/// which hold characters and monsters together in one list.
	/// </summary>
	public class DevelopPlayer
	{
		public ObjectListBottom _characterList;
		public ObjectListBottom _monsterList;
		public Transform _character;
		/// 선택된 Card
		public List<BaseObject> _selectList		= new List<BaseObject>();
		/// 전체몬스터
		public List<Monster> _monIdList = new List<Monster>();
	}

	/// <summary>
	/// Selects which DevelopPlayer the properties below read and write. Message's Change branch
	/// toggles it; InitPopup, UnSelectCard and UnSelectMonsterCard set it for a while and then
	/// restore it.
	/// </summary>
	private bool _isPlayer1 = true;
	DevelopPlayer _player1 = new DevelopPlayer();
	DevelopPlayer _player2 = new DevelopPlayer();

	/// <summary>
	/// Each property below forwards both get and set to the active side's field, so assigning
	/// through it while _isPlayer1 is false changes _player2, which InitPopup relies on when
	/// building the second side.
	/// </summary>
	private List<Monster> _monIdList										// 몬스터
	{
		get
		{
			if (_isPlayer1)
				return _player1._monIdList;
			else
				return _player2._monIdList;
		}
		set
		{
			if (_isPlayer1)
				_player1._monIdList = value;
			else
				_player2._monIdList = value;
		}
	}
	private List<BaseObject> _selectList										// 선택된 카드
	{
		get
		{
			if (_isPlayer1)
				return _player1._selectList;
			else
				return _player2._selectList;
		}
		set
		{
			if (_isPlayer1)
				_player1._selectList = value;
			else
				_player2._selectList = value;
		}
	}
	public ObjectListBottom _characterList									// 전체 캐릭 리스트
	{
		get
		{
			if (_isPlayer1)
				return _player1._characterList;
			else
				return _player2._characterList;
		}
		set
		{
			if (_isPlayer1)
				_player1._characterList = value;
			else
				_player2._characterList = value;
		}
	}
	public ObjectListBottom _monsterList									// 전체 몬스터 리스트
	{
		get
		{
			if (_isPlayer1)
				return _player1._monsterList;
			else
				return _player2._monsterList;
		}
		set
		{
			if (_isPlayer1)
				_player1._monsterList = value;
			else
				_player2._monsterList = value;
		}
	}
	private Transform _character									// 선택된 캐릭 리스트
	{
		get
		{
			if (_isPlayer1)
				return _player1._character;
			else
				return _player2._character;
		}
		set
		{
			if (_isPlayer1)
				_player1._character = value;
			else
				_player2._character = value;
		}
	}
	/// <summary>
	/// 적캐릭 총 Attack
	/// </summary>
	/// <returns></returns>
	public int GetEnemyAttack()
	{
		// Sums getAvgStatA over the active side's _monIdList; an empty list returns 0.
		int sumAttack = 0;
		foreach(Monster mon in _monIdList)
		{
			sumAttack += mon.getAvgStatA();
		}
		return sumAttack;
	}
	public void InitPopup()
	{
		// 프리팹 로드
		Global.Instance._friendsManager.ClearFriendsBattleList();
		// Both prefabs must be loaded before the first UpdateCharacterList, which instantiates
		// them into every slot.
		m_PrefabCard		= ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard");
		m_PrefabMonsterCard = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");

		// Runs while _isPlayer1 is still true, so only Player1's list is sorted here.
		_monIdList.Sort(SortByAvgStatA);

		// Puts an empty card in each of the five slots on both sides; Player1's slot at index 4 is
		// the lord slot and opens the lord input through SelectLordCard.
		for (int i = 0; i < 5; ++i)
		{
			GameObject card = NGUITools.AddChild(base.transform.Find("Player1").Find("Select").GetChild(i).gameObject, m_PrefabCard);
			CharacterCard characterCard = card.GetComponent<CharacterCard>();
			characterCard.setCard(null, BaseCard.CardType.Character_Battle_Selected);
			if ( i == 4)
			{
				SceneDirector.BuildButtonMessage(card, this, "SelectLordCard");
			}

			GameObject card2 = NGUITools.AddChild(base.transform.Find("Player2").Find("Select").GetChild(i).gameObject, m_PrefabCard);
			CharacterCard characterCard2 = card2.GetComponent<CharacterCard>();
			characterCard2.setCard(null, BaseCard.CardType.Character_Battle_Selected);
		}

		// Loads saved picks into both sides before any UpdateCharacterList call; that call runs
		// setOptionData, so drawing first would overwrite the saved options with empty lists.
		getOptionData();

		m_characterToolTip = gameObject.AddComponent<CharacterCardToolTip>();

		GameObject objectListBottomPlayer1 = NGUITools.AddChild(base.transform.Find("ObjectListPlayer1").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ObjectListBottom"));
		_characterList = objectListBottomPlayer1.GetComponent<ObjectListBottom>();
		_characterList._toolTipScript = m_characterToolTip;
		// Player1's character list; the 4 passed here equals Player1's pick limit in SelectCard,
		// and SelectCard becomes its toggle callback.
		_characterList.init(BaseCard.CardType.Character_Battle_SelectItem, 4, SelectCard, Inventory.CharacterListSort.Attack);
		// Each list shows a button naming the other list (this one shows Monster), and Message
		// swaps the two lists when either button is pressed.
		_characterList.transform.Find("Button").gameObject.SetActive(true);
		_characterList.transform.Find("Button").Find("Character").gameObject.SetActive(false);
		_characterList.transform.Find("Button").Find("Monster").gameObject.SetActive(true);
		SceneDirector.BuildButtonMessage(_characterList.transform.Find("Button").gameObject, this, "Message");

		m_monsterToolTip = gameObject.AddComponent<MonsterCardToolTip>();

		// Player1's monster list shares the ObjectListPlayer1 parent with the character list and
		// starts hidden, so one of the two is visible at a time.
		GameObject objectListBottomMonster = NGUITools.AddChild(base.transform.Find("ObjectListPlayer1").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ObjectListBottom"));
		_monsterList = objectListBottomMonster.GetComponent<ObjectListBottom>();
		_monsterList._toolTipScript = m_monsterToolTip;
		_monsterList.init(BaseCard.CardType.Monster_Battle_Ready, 4, SelectMonsterCard, Inventory.CharacterListSort.Attack);
		_monsterList.gameObject.SetActive(false);
		_monsterList.transform.Find("Button").gameObject.SetActive(true);
		_monsterList.transform.Find("Button").Find("Monster").gameObject.SetActive(false);
		_monsterList.transform.Find("Button").Find("Character").gameObject.SetActive(true);
		SceneDirector.BuildButtonMessage(_monsterList.transform.Find("Button").gameObject, this, "Message");

		// Both lists are drawn one depth above this popup's panel.
		_characterList.ChangeDepth(transform.GetComponent<UIPanel>().depth + 1);
		_monsterList.ChangeDepth(transform.GetComponent<UIPanel>().depth + 1);

		// Slot root and first draw for Player1, then the flag goes false so the property
		// assignments below fill _player2 instead.
		_character = base.transform.Find("Player1");
		UpdateCharacterList();
		_isPlayer1 = false;

		// Player2's lists mirror Player1's, with 5 in place of 4 since Player2 has no lord slot.
		GameObject objectListBottomPlayer2 = NGUITools.AddChild(base.transform.Find("ObjectListPlayer2").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ObjectListBottom"));
		_characterList = objectListBottomPlayer2.GetComponent<ObjectListBottom>();
		_characterList._toolTipScript = m_characterToolTip;
		_characterList.init(BaseCard.CardType.Character_Battle_SelectItem, 5, SelectCard, Inventory.CharacterListSort.Attack);
		_characterList.transform.Find("Button").gameObject.SetActive(true);
		_characterList.transform.Find("Button").Find("Character").gameObject.SetActive(false);
		_characterList.transform.Find("Button").Find("Monster").gameObject.SetActive(true);
		SceneDirector.BuildButtonMessage(_characterList.transform.Find("Button").gameObject, this, "Message");

		GameObject objectListBottomMonster2 = NGUITools.AddChild(base.transform.Find("ObjectListPlayer2").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ObjectListBottom"));
		_monsterList = objectListBottomMonster2.GetComponent<ObjectListBottom>();
		_monsterList._toolTipScript = m_monsterToolTip;
		_monsterList.init(BaseCard.CardType.Monster_Battle_Ready, 5, SelectMonsterCard, Inventory.CharacterListSort.Attack);
		_monsterList.gameObject.SetActive(false);
		_monsterList.transform.Find("Button").gameObject.SetActive(true);
		_monsterList.transform.Find("Button").Find("Monster").gameObject.SetActive(false);
		_monsterList.transform.Find("Button").Find("Character").gameObject.SetActive(true);
		SceneDirector.BuildButtonMessage(_monsterList.transform.Find("Button").gameObject, this, "Message");

		// Player2's list container starts hidden; Message's Change branch shows it when Player2
		// becomes active.
		base.transform.Find("ObjectListPlayer2").gameObject.SetActive(false);

		_characterList.ChangeDepth(transform.GetComponent<UIPanel>().depth + 1);
		_monsterList.ChangeDepth(transform.GetComponent<UIPanel>().depth + 1);

		_character = base.transform.Find("Player2");
		UpdateCharacterList();

		// Player1 is the active side once setup ends.
		_isPlayer1 = true;


		// Marks each loaded pick in the matching list so the list's selection state agrees with
		// _selectList; characters go to the character list and monsters to the monster list.
		if (_player1._characterList != null)
		{
			foreach(BaseObject obj in _player1._selectList)
			{
				if (obj is Character)
				{
					_player1._characterList.Select(obj._idx);
				}
				else if (obj is Monster)
				{
					_player1._monsterList.Select(obj._idx);
				}
			}
		}

		if (_player2._characterList != null)
		{
			foreach (BaseObject obj in _player2._selectList)
			{
				if (obj is Character)
				{
					_player2._characterList.Select(obj._idx);
				}
				else if (obj is Monster)
				{
					_player2._monsterList.Select(obj._idx);
				}
			}
		}
	}

	/// <summary>
	/// Reads four option strings, two per side, each a comma-separated list of ids such as "12,7".
	/// RemoveEmptyEntries drops empty pieces, so "12,,7" still yields 12 and 7; a non-numeric piece
	/// makes long.Parse throw. Ids the inventory lookup returns null for are skipped, and each side
	/// gets its characters first, then its monsters, appended to whatever its _selectList already
	/// holds.
	/// </summary>
	private void getOptionData()
	{
		string data;
		string[] charList;
		string[] monList;
		List<long> charIdxList = new List<long>();

		data = "";
		data = Option.GetOption(Option.OptionType.BattleTestChar1List, string.Empty);
		charIdxList = new List<long>();
		if (!string.IsNullOrEmpty(data))
		{
			//데이타가 존재한다면
			charList = data.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
			foreach (string idx in charList)
			{
				charIdxList.Add(long.Parse(idx));
			}
		}

		data = "";
		data = Option.GetOption(Option.OptionType.BattleTestMon1List, string.Empty);
		List<long> monIdxList = new List<long>();
		if (!string.IsNullOrEmpty(data))
		{
			//데이타가 존재한다면
			monList = data.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
			foreach (string idx in monList)
			{
				monIdxList.Add(long.Parse(idx));
			}
		}

		// Only ids that resolve through GetCharacterDataOnlyOwner become picks; null results are
		// dropped, and the next save will no longer contain them.
		if (0 < (charIdxList.Count))
		{
			foreach (long charIdx in charIdxList)
			{
				BaseObject obj = Global.Instance._GameData._inventory.GetCharacterDataOnlyOwner(charIdx);

				if (null != obj)
				{
					_player1._selectList.Add(obj);
				}
			}
		}
		if (0 < (monIdxList.Count))
		{
			foreach (long monIdx in monIdxList)
			{
				BaseObject obj = Global.Instance._GameData._inventory.GetMonsterDataOnlyOwner(monIdx);

				if (null != obj)
				{
					_player1._selectList.Add(obj);
				}
			}
		}


		data = "";
		data = Option.GetOption(Option.OptionType.BattleTestChar2List, string.Empty);
		// The id lists are cleared and reused for Player2.
		charIdxList.Clear();
		if (!string.IsNullOrEmpty(data))
		{
			//데이타가 존재한다면
			charList = data.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
			foreach (string idx in charList)
			{
				charIdxList.Add(long.Parse(idx));
			}
		}

		data = "";
		data = Option.GetOption(Option.OptionType.BattleTestMon2List, string.Empty);
		monIdxList.Clear();
		if (!string.IsNullOrEmpty(data))
		{
			//데이타가 존재한다면
			monList = data.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
			foreach (string idx in monList)
			{
				monIdxList.Add(long.Parse(idx));
			}
		}

		if (0 < (charIdxList.Count))
		{
			foreach (long charIdx in charIdxList)
			{
				BaseObject obj = Global.Instance._GameData._inventory.GetCharacterDataOnlyOwner(charIdx);

				if (null != obj)
				{
					_player2._selectList.Add(obj);
				}
			}
		}
		if (0 < (monIdxList.Count))
		{
			foreach (long monIdx in monIdxList)
			{
				BaseObject obj = Global.Instance._GameData._inventory.GetMonsterDataOnlyOwner(monIdx);

				if (null != obj)
				{
					_player2._selectList.Add(obj);
				}
			}
		}
	}
	/// <summary>
	/// Writes both sides' picks back to the four options as comma-separated ids. Example: Player1
	/// picks character 12, character 7 and monster 30 give "12,7" for the character option and "30"
	/// for the monster option; a side with no monsters stores an empty string. Anything that is not
	/// a Character goes to the monster string.
	/// </summary>
	private void setOptionData()
	{
		string charList = string.Empty;
		string monList = string.Empty;
		foreach (BaseObject obj in _player1._selectList)
		{
			if (obj is Character)
			{
				// The first id is written alone and later ones are appended after a comma, so
				// there is no leading or trailing separator.
				if (string.IsNullOrEmpty(charList))
				{
					charList = string.Format("{0}", obj._idx);
				}
				else
				{
					charList = string.Format("{0},{1}", charList, obj._idx);
				}
			}
			else
			{
				if (string.IsNullOrEmpty(monList))
				{
					monList = string.Format("{0}", obj._idx);
				}
				else
				{
					monList = string.Format("{0},{1}", monList, obj._idx);
				}
			}
		}

		Option.SetOption(Option.OptionType.BattleTestChar1List, charList);
		Option.SetOption(Option.OptionType.BattleTestMon1List, monList);

		charList = string.Empty;
		monList = string.Empty;
		foreach (BaseObject obj in _player2._selectList)
		{
			if (obj is Character)
			{
				if (string.IsNullOrEmpty(charList))
				{
					charList = string.Format("{0}", obj._idx);
				}
				else
				{
					charList = string.Format("{0},{1}", charList, obj._idx);
				}
			}
			else
			{
				if (string.IsNullOrEmpty(monList))
				{
					monList = string.Format("{0}", obj._idx);
				}
				else
				{
					monList = string.Format("{0},{1}", monList, obj._idx);
				}
			}
		}

		Option.SetOption(Option.OptionType.BattleTestChar2List, charList);
		Option.SetOption(Option.OptionType.BattleTestMon2List, monList);
	}

	/// <summary>
	/// Copies the given lord fields into a new LordData instead of keeping the caller's object,
	/// then redraws the active side; the lord card is drawn only when Player1 is active. It also
	/// makes m_LordData non-null, one of the conditions Start checks.
	/// </summary>
	public void UpdateLordInfo(LordData data)
	{
		m_LordData = new LordData();
		m_LordData._lordIdx = data._lordIdx;

		m_LordData._lordId = data._lordId;
		m_LordData._level = data._level;

		m_LordData._skillLevel1 = data._skillLevel1;
		m_LordData._skillLevel2 = data._skillLevel2;
		m_LordData._skillLevel3 = data._skillLevel3;
		m_LordData._skillLevel4 = data._skillLevel4;
		m_LordData._skillLevel5 = data._skillLevel5;
		m_LordData._skillLevel6 = data._skillLevel6;
		m_LordData._skillLevel7 = data._skillLevel7;
		m_LordData._skillLevel8 = data._skillLevel8;
		m_LordData._skillLevel9 = data._skillLevel9;
		m_LordData._skillLevel10 = data._skillLevel10;

		m_LordData._activeSkillId1 = data._activeSkillId1;
		m_LordData._activeSkillId2 = data._activeSkillId2;
		m_LordData._activeSkillId3 = data._activeSkillId3;
		m_LordData._activeSkillId4 = data._activeSkillId4;
		m_LordData._activeSkillId5 = data._activeSkillId5;

		UpdateCharacterList();
	}

	/// <summary>
	/// Dispatches on the pressed button's GameObject name: Close, Character or Monster, Start, or
	/// Change; other names do nothing.
	/// </summary>
	public override void Message(UIButton btn)
	{
		if ( btn.gameObject.name.Equals("Close") == true)
		{
			// 실패 이펙트 시 World Scene에서 오픈되도록 후처리
			WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
			// Schedules OpenEffect on the world manager 0.4 seconds later, closes this popup and
			// clears WWWBattleTest._isBattle100.
			worldScene.GetWorldManager().Invoke("OpenEffect", 0.4f);
			PopupManager.Instance.Close(this.gameObject);

			WWWBattleTest._isBattle100 = false;
		}
		else if (btn.gameObject.name.Equals("Character") == true || btn.gameObject.name.Equals("Monster") == true)
		{
			// Swaps which of the active side's two lists is visible, then starts the card
			// animation on the one now shown.
			if (_monsterList.gameObject.activeInHierarchy == true)
			{
				_monsterList.gameObject.SetActive(false);
				_characterList.gameObject.SetActive(true);
			}
			else
			{
				_characterList.gameObject.SetActive(false);
				_monsterList.gameObject.SetActive(true);
			}

			if (_monsterList.gameObject.activeInHierarchy == true)
			{
				_monsterList.StartCardAnimation();
			}
			else
			{
				_characterList.StartCardAnimation();
			}
		}
		else if (btn.gameObject.name.Equals("Start") == true)
		{
			// Start needs at least one pick on each side and lord data; otherwise it shows string
			// 53515 for one second.
			if ( _player1._selectList.Count > 0 && _player2._selectList.Count > 0 && m_LordData != null)
			{
				// Builds the battle request: each side's picks are split into character and
				// monster id lists by type, in the order _selectList holds them.
				WWWBattleOtherWorldTest worldTest = WebConnector.Instance.Add<WWWBattleOtherWorldTest>();
				foreach (BaseObject obj in _player1._selectList)
				{
					if (obj is Character)
					{
						worldTest._inputParam._charIdxList.Add(obj._idx);
					}
					else if (obj is Monster)
					{
						worldTest._inputParam._monIdxList.Add(obj._idx);
					}
				}
				foreach (BaseObject obj in _player2._selectList)
				{
					if (obj is Character)
					{
						worldTest._inputParam._charIdxList2.Add(obj._idx);
					}
					else if (obj is Monster)
					{
						worldTest._inputParam._monIdxList2.Add(obj._idx);
					}
				}
				// The lord index is fixed at 1 in the request, and the rest of the lord fields are
				// copied from m_LordData.
				worldTest._inputParam._lordIdx = 1;
				worldTest._inputParam._lordData._lordIdx = 1;
				worldTest._inputParam._lordData._lordId = m_LordData._lordId;
				worldTest._inputParam._lordData._level = m_LordData._level;

				worldTest._inputParam._lordData._skillLevel1 = m_LordData._skillLevel1;
				worldTest._inputParam._lordData._skillLevel2 = m_LordData._skillLevel2;
				worldTest._inputParam._lordData._skillLevel3 = m_LordData._skillLevel3;
				worldTest._inputParam._lordData._skillLevel4 = m_LordData._skillLevel4;
				worldTest._inputParam._lordData._skillLevel5 = m_LordData._skillLevel5;
				worldTest._inputParam._lordData._skillLevel6 = m_LordData._skillLevel6;
				worldTest._inputParam._lordData._skillLevel7 = m_LordData._skillLevel7;
				worldTest._inputParam._lordData._skillLevel8 = m_LordData._skillLevel8;
				worldTest._inputParam._lordData._skillLevel9 = m_LordData._skillLevel9;
				worldTest._inputParam._lordData._skillLevel10 = m_LordData._skillLevel10;

				worldTest._inputParam._lordData._activeSkillId1 = m_LordData._activeSkillId1;
				worldTest._inputParam._lordData._activeSkillId2 = m_LordData._activeSkillId2;
				worldTest._inputParam._lordData._activeSkillId3 = m_LordData._activeSkillId3;
				worldTest._inputParam._lordData._activeSkillId4 = m_LordData._activeSkillId4;
				worldTest._inputParam._lordData._activeSkillId5 = m_LordData._activeSkillId5;

				// Marks the battle as not PVE and stores the request in Global._battleWWWData,
				// then loads the Battle scene.
				Global.Instance._GameData._isBattlePVE = false;

				Global.Instance._battleWWWData = worldTest;

				SceneDirector.ChangeScene("Battle", SceneDirector.LoadingType.Normal);
			}
			else
			{
				InstanceMsg.Instance.AddMsg(TableManager.String(53515), InstanceMsg.Position.Center, 1.0f);
			}
		}
		else if(btn.gameObject.name.Equals("Change") == true)
		{
			// Flips the active side, then shows that side's SelectRound marker and list container
			// and hides the other side's.
			_isPlayer1 = !_isPlayer1;

			if(_isPlayer1 == true)
			{
				base.transform.Find("Player1").Find("SelectRound").gameObject.SetActive(true);
				base.transform.Find("Player2").Find("SelectRound").gameObject.SetActive(false);

				base.transform.Find("ObjectListPlayer1").gameObject.SetActive(true);
				base.transform.Find("ObjectListPlayer2").gameObject.SetActive(false);
			}
			else
			{
				base.transform.Find("Player2").Find("SelectRound").gameObject.SetActive(true);
				base.transform.Find("Player1").Find("SelectRound").gameObject.SetActive(false);

				base.transform.Find("ObjectListPlayer2").gameObject.SetActive(true);
				base.transform.Find("ObjectListPlayer1").gameObject.SetActive(false);
			}


			// The properties now route to the new side, so this animates whichever of its two
			// lists is visible.
			if (_monsterList.gameObject.activeInHierarchy == true)
			{
				_monsterList.StartCardAnimation();
			}
			else
			{
				_characterList.StartCardAnimation();
			}
		}
	}

	/// <summary>
	/// 캐릭터 카드 업데이트
	/// </summary>
	private void UpdateCharacterList()
	{
		// Redraws the active side's slots and attack total. setOptionData runs first, so every
		// redraw also saves both sides' picks.
		setOptionData();

		UILabel attackPoint = null;
		int attack = 0;

		attackPoint = _character.Find("Attack").GetComponent<UILabel>();
		Transform list = _character.Find("Select");

		for (int i = 0; i < 5; ++i)
		{
			// Removes every card from the five slots; slot 4 is refilled by the loop below for
			// Player2 and by the lord step for Player1.
			Util.RemoveChild(list.GetChild(i), true);
		}

		// Sorting makes slot i show _selectList[i], which lets the unselect handlers map a card's
		// name back to a list index.
		_selectList.Sort(SortByAvgStatA);

		// Player1 shows four picks because slot 4 holds the lord; Player2 shows five.
		int cardCount = 5;
		if (_isPlayer1 == true)
			cardCount = 4;

		for (int i = 0; i < cardCount; ++i)
		{
			// Slots past the end of the list get null and keep the empty card; a list longer than
			// cardCount has its extra picks neither drawn nor counted.
			BaseObject obj = (_selectList.Count > i) ? _selectList[i] : null;

			if (null != obj)
			{
				// The attack label shows the sum of getAvgStatA over shown picks; for example
				// picks at 120, 90 and 60 display 270.
				attack += ((AliveObject)obj).getAvgStatA();
			}

			// Every slot first gets an empty character card; a filled slot destroys it and adds a
			// new card of the matching type in its place.
			GameObject card = NGUITools.AddChild(list.GetChild(i).gameObject, m_PrefabCard);
			BaseCard baseCard = card.GetComponent<CharacterCard>();

			baseCard.setCard(null, BaseCard.CardType.Character_Battle_Selected);

			if (obj is Character)
			{
				UnityEngine.Object.Destroy(card);

				card = NGUITools.AddChild(list.GetChild(i).gameObject, m_PrefabCard);
				// The card is named by its slot index so UnSelectCard can parse the name back into
				// an index; clicking it removes the pick.
				card.name = i.ToString();
				baseCard = card.GetComponent<CharacterCard>();

				baseCard.setCard(obj, BaseCard.CardType.Character_Battle_Selected);

				SceneDirector.BuildButtonMessage(card, this, "UnSelectCard");
			}
			else if (obj is Monster)
			{
				UnityEngine.Object.Destroy(card);

				card = NGUITools.AddChild(list.GetChild(i).gameObject, m_PrefabMonsterCard);
				card.name = i.ToString();
				baseCard = card.GetComponent<MonsterCard>();

				// Monster cards use the Monster_BattleScene card type and unselect through
				// UnSelectMonsterCard.
				baseCard.setCard(obj, BaseCard.CardType.Monster_BattleScene);

				SceneDirector.BuildButtonMessage(card, this, "UnSelectMonsterCard");
			}
		}


		if (_isPlayer1 == true)
		{
			// 로드 카드
			if (m_LordData != null)
			{
				GameObject card = NGUITools.AddChild(list.GetChild(4).gameObject, m_PrefabCard);
				card.name = "4";
				CharacterCard characterCard = card.GetComponent<CharacterCard>();

				// The lord is shown as a temporary Character built from m_LordData: fixed grade 7,
				// the lord id as design id, the ten skill levels cast to byte (which keeps only
				// the low 8 bits, so 256 becomes 0), and the five active skill ids in order.
				Character lordCard = new Character();
				{
					lordCard._designId = m_LordData._lordId;
					lordCard._grade = 7;
					lordCard._level = m_LordData._level;
					lordCard._isCondition = true;

					lordCard._skill1EnchantLevel = (byte)m_LordData._skillLevel1;
					lordCard._skill2EnchantLevel = (byte)m_LordData._skillLevel2;
					lordCard._skill3EnchantLevel = (byte)m_LordData._skillLevel3;
					lordCard._skill4EnchantLevel = (byte)m_LordData._skillLevel4;
					lordCard._skill5EnchantLevel = (byte)m_LordData._skillLevel5;
					lordCard._skill6EnchantLevel = (byte)m_LordData._skillLevel6;
					lordCard._skill7EnchantLevel = (byte)m_LordData._skillLevel7;
					lordCard._skill8EnchantLevel = (byte)m_LordData._skillLevel8;
					lordCard._skill9EnchantLevel = (byte)m_LordData._skillLevel9;
					lordCard._skill10EnchantLevel = (byte)m_LordData._skillLevel10;

					List<int> activeSkillList = new List<int>();

					activeSkillList.Add(m_LordData._activeSkillId1);
					activeSkillList.Add(m_LordData._activeSkillId2);
					activeSkillList.Add(m_LordData._activeSkillId3);
					activeSkillList.Add(m_LordData._activeSkillId4);
					activeSkillList.Add(m_LordData._activeSkillId5);

					lordCard.SetActiveSkillList(activeSkillList);

				}

				characterCard.setCard(lordCard, BaseCard.CardType.Character_Battle_Selected);

				// Both the filled and the empty lord card open the lord input popup through
				// SelectLordCard.
				SceneDirector.BuildButtonMessage(card, this, "SelectLordCard");
			}
			else
			{
				GameObject card = NGUITools.AddChild(list.GetChild(4).gameObject, m_PrefabCard);
				BaseCard characterCard = card.GetComponent<CharacterCard>();

				characterCard.setCard(null, BaseCard.CardType.Character_Battle_Selected);

				SceneDirector.BuildButtonMessage(card, this, "SelectLordCard");
			}
		}	// if(_isPlayer1 == true)

		// The lord card is not part of the total, since it is drawn after the sum is taken.
		attackPoint.text = attack.ToString();
	}

	/// <summary>
	/// 선택카드 On/Off
	/// </summary>
	public void SelectCard(BaseObject data, bool isSelect)
	{
		// Callback from the active side's character list: true adds the pick unless the side is
		// full, false removes it; either way the side is redrawn and all picks are saved.
		if (isSelect == true)
		{
			// The limit of five (four for player 1, whose fifth slot holds the lord) counts characters
			// and monsters together. The list's toggle is undone so it matches _selectList.
			if (_selectList.Count >= (_isPlayer1 ? 4 : 5))
			{
				InstanceMsg.Instance.AddMsg(TableManager.String(53526), InstanceMsg.Position.Center);
				_characterList.UnSelect(data._idx);
			}
			else
			{
				_selectList.Add(data);
			}
		}
		else
		{
			// Remove drops the first matching entry and does nothing if the object is not in the
			// list.
			_selectList.Remove(data);
		}

		UpdateCharacterList();
	}
	/// <summary>
	/// Handles a click on a filled character slot. The animation check uses the active side's list.
	/// The flag is then set from which side's hierarchy holds the clicked card, so the lookup,
	/// UnSelect and the redraw in SelectCard all target that side even when the other side is
	/// active, and it is restored on both exits after it is set.
	/// </summary>
	private void UnSelectCard(UIButton btn)
	{
		if (_characterList.IsCardAnimation() == true)
			return;

		int idx = int.Parse(btn.gameObject.name);

		bool wasPlayer1 = _isPlayer1;
		_isPlayer1 = btn.transform.IsChildOf(base.transform.Find("Player1"));
		// An index past the end of the list is ignored.
		if (idx >= _selectList.Count)
		{
			_isPlayer1 = wasPlayer1;
			return;
		}

		BaseObject obj = _selectList[idx];

		_characterList.UnSelect(_selectList[idx]._idx);
		SelectCard(obj, false);
		_isPlayer1 = wasPlayer1;
	}
	/// <summary>
	/// Ignored while the active list animates or while Player2 is active. Otherwise it opens the
	/// lord input popup with the current m_LordData, which stays null until UpdateLordInfo has run.
	/// </summary>
	private void SelectLordCard(UIButton btn)
	{
		if (_characterList.IsCardAnimation() == true)
			return;

		// 보스 선택은 Player 1만 가능
		if (_isPlayer1 == false)
			return;

		PopupDevelopLordTestInput popup = PopupManager.Instance.Show<PopupDevelopLordTestInput>(PopupManager.PopupType.DevelopLordTestInput, Define.PopupAnimation.Open, true);
		popup.InitPopup(m_LordData);
	}
	/// <summary>
	/// 선택카드 On/Off
	/// </summary>
	public void SelectMonsterCard(BaseObject data, bool isSelect)
	{
		// Same as SelectCard, but a full side undoes the toggle in the monster list.
		if (isSelect == true)
		{
			// Shares the same limit with SelectCard, since both add to the same
			// _selectList.
			if (_selectList.Count >= (_isPlayer1 ? 4 : 5))
			{
				InstanceMsg.Instance.AddMsg(TableManager.String(53526), InstanceMsg.Position.Center);
				_monsterList.UnSelect(data._idx);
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
	/// Mirrors UnSelectCard for monster slots, checking and updating the monster list instead.
	/// </summary>
	private void UnSelectMonsterCard(UIButton btn)
	{
		if (_monsterList.IsCardAnimation() == true)
			return;

		int idx = int.Parse(btn.gameObject.name);

		bool wasPlayer1 = _isPlayer1;
		_isPlayer1 = btn.transform.IsChildOf(base.transform.Find("Player1"));
		if (idx >= _selectList.Count)
		{
			_isPlayer1 = wasPlayer1;
			return;
		}

		BaseObject obj = _selectList[idx];

		_monsterList.UnSelect(_selectList[idx]._idx);
		SelectMonsterCard(obj, false);
		_isPlayer1 = wasPlayer1;
	}

	/// <summary>
	/// Orders characters before monsters, since false sorts before true, then each group by higher
	/// getAvgStatA first, then higher level, then higher design id. Example: a character at 90, a
	/// character at 120 and a monster at 200 sort as the 120 character, the 90 character, then the
	/// monster. Both arguments must be AliveObject or the casts throw.
	/// </summary>
	private int SortByAvgStatA(BaseObject a, BaseObject b)
	{
		int result = 0;
		result = (a is Monster).CompareTo((b is Monster));
		if (result == 0)
		{
			result = ((AliveObject)b).getAvgStatA().CompareTo(((AliveObject)a).getAvgStatA());

			if (result == 0)
			{
				result = ((AliveObject)b).getLevel().CompareTo(((AliveObject)a).getLevel());

				if (result == 0)
				{
					result = ((AliveObject)b)._designId.CompareTo(((AliveObject)a)._designId);
				}
			}
		}

		return result;
	}

}
