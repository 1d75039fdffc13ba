/*
 * Runs a test-battle setup popup in which two sides each pick up to eight characters and monsters,
 * then sends both picks as one battle request. Every selection-related property routes through the
 * _isPlayer1 flag to one DevelopPlayer, so each method works on whichever side is active when it
 * runs. InitPopup loads saved picks from options, builds both sides' bottom lists by flipping the
 * flag, and marks the saved picks in them. Each select or unselect goes through SelectCard or
 * SelectMonsterCard into UpdateCharacterList, which saves both sides to options and redraws the
 * active side's eight slots. The Start button passes both sides' indexes to WWWBattleTest and
 * switches to the Battle scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupDevelopBattle8 : PopupBase
{
	/// <summary>
	/// Holds one side's state: its two bottom lists, the root transform holding its slots and
	/// attack label, its current picks, and a monster list.
	/// </summary>
	public class DevelopPlayer
	{
		public ObjectListBottom _characterList;

		public ObjectListBottom _monsterList;

		public Transform _character;

		public List<BaseObject> _selectList = new List<BaseObject>();

		public List<Monster> _monIdList = new List<Monster>();
	}

	private GameObject _prefabCard;

	private GameObject _prefabMonsterCard;

	private CharacterCardToolTip _characterToolTip;

	private MonsterCardToolTip _monsterToolTip;

	/// <summary>
	/// Selects which DevelopPlayer the wrapper properties below read and write; true means the
	/// first side.
	/// </summary>
	private bool _isPlayer1 = true;

	private DevelopPlayer _player1 = new DevelopPlayer();

	private DevelopPlayer _player2 = new DevelopPlayer();

	/// <summary>
	/// Each wrapper property forwards to the active side, so changing _isPlayer1 between calls
	/// changes the data a method works on.
	/// </summary>
	private List<Monster> _monIdList
	{
		get
		{
			if (_isPlayer1)
			{
				return _player1._monIdList;
			}
			return _player2._monIdList;
		}
		set
		{
			if (_isPlayer1)
			{
				_player1._monIdList = value;
			}
			else
			{
				_player2._monIdList = value;
			}
		}
	}

	private List<BaseObject> _selectList
	{
		get
		{
			if (_isPlayer1)
			{
				return _player1._selectList;
			}
			return _player2._selectList;
		}
		set
		{
			if (_isPlayer1)
			{
				_player1._selectList = value;
			}
			else
			{
				_player2._selectList = value;
			}
		}
	}

	public ObjectListBottom _characterList
	{
		get
		{
			if (_isPlayer1)
			{
				return _player1._characterList;
			}
			return _player2._characterList;
		}
		set
		{
			if (_isPlayer1)
			{
				_player1._characterList = value;
			}
			else
			{
				_player2._characterList = value;
			}
		}
	}

	public ObjectListBottom _monsterList
	{
		get
		{
			if (_isPlayer1)
			{
				return _player1._monsterList;
			}
			return _player2._monsterList;
		}
		set
		{
			if (_isPlayer1)
			{
				_player1._monsterList = value;
			}
			else
			{
				_player2._monsterList = value;
			}
		}
	}

	private Transform _character
	{
		get
		{
			if (_isPlayer1)
			{
				return _player1._character;
			}
			return _player2._character;
		}
		set
		{
			if (_isPlayer1)
			{
				_player1._character = value;
			}
			else
			{
				_player2._character = value;
			}
		}
	}

	/// <summary>
	/// Sums getAvgStatA over the active side's _monIdList; an empty list gives 0.
	/// </summary>
	public int GetEnemyAttack()
	{
		int totalAttack = 0;
		foreach (Monster monster in _monIdList)
		{
			totalAttack += monster.getAvgStatA();
		}
		return totalAttack;
	}

	/// <summary>
	/// Must run once before other input: it fills both sides, and it leaves _isPlayer1 true with
	/// the first side's lists shown.
	/// </summary>
	public void InitPopup()
	{
		// Clears the friends manager's battle list before this popup builds its own selection.
		Global.Instance._friendsManager.ClearFriendsBattleList();
		_prefabCard = ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard");
		_prefabMonsterCard = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");
		// While _isPlayer1 is still true, this sorts the first side's _monIdList with the same
		// comparer used for the slots.
		_monIdList.Sort(SortByAvgStatA);
		// Puts an empty selected-card placeholder into each of the eight slots on both sides;
		// UpdateCharacterList later removes and rebuilds them.
		for (int i = 0; i < 8; i++)
		{
			GameObject slotCardObject = NGUITools.AddChild(base.transform.Find("Player1").Find("Select").GetChild(i)
				.gameObject, _prefabCard);
			CharacterCard slotCard = slotCardObject.GetComponent<CharacterCard>();
			slotCard.setCard(null, BaseCard.CardType.Character_Battle_Selected);
			slotCardObject = NGUITools.AddChild(base.transform.Find("Player2").Find("Select").GetChild(i)
				.gameObject, _prefabCard);
			slotCard = slotCardObject.GetComponent<CharacterCard>();
			slotCard.setCard(null, BaseCard.CardType.Character_Battle_Selected);
		}
		// Must come before the first UpdateCharacterList, because that call runs setOptionData;
		// without saved picks loaded first, both sides' options would be overwritten with empty
		// lists.
		getOptionData();
		// One character tooltip and one monster tooltip are added to the popup and shared by both
		// sides' lists.
		_characterToolTip = base.gameObject.AddComponent<CharacterCardToolTip>();
		GameObject listObject = NGUITools.AddChild(base.transform.Find("ObjectListPlayer1").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ObjectListBottom"));
		_characterList = listObject.GetComponent<ObjectListBottom>();
		_characterList._toolTipScript = _characterToolTip;
		_characterList.init(BaseCard.CardType.Character_Battle_SelectItem, 8, SelectCard);
		// The character list's button shows only its Monster child, and the monster list's button
		// shows only its Character child; both route to Message, which swaps between the two
		// lists.
		_characterList.transform.Find("Button").gameObject.SetActive(value: true);
		_characterList.transform.Find("Button").Find("Character").gameObject.SetActive(value: false);
		_characterList.transform.Find("Button").Find("Monster").gameObject.SetActive(value: true);
		SceneDirector.BuildButtonMessage(_characterList.transform.Find("Button").gameObject, this, "Message");
		_monsterToolTip = base.gameObject.AddComponent<MonsterCardToolTip>();
		listObject = NGUITools.AddChild(base.transform.Find("ObjectListPlayer1").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ObjectListBottom"));
		_monsterList = listObject.GetComponent<ObjectListBottom>();
		_monsterList._toolTipScript = _monsterToolTip;
		_monsterList.init(BaseCard.CardType.Monster_Battle_Ready, 8, SelectMonsterCard);
		// The monster list starts hidden, so each side opens on its character list.
		_monsterList.gameObject.SetActive(value: false);
		_monsterList.transform.Find("Button").gameObject.SetActive(value: true);
		_monsterList.transform.Find("Button").Find("Monster").gameObject.SetActive(value: false);
		_monsterList.transform.Find("Button").Find("Character").gameObject.SetActive(value: true);
		SceneDirector.BuildButtonMessage(_monsterList.transform.Find("Button").gameObject, this, "Message");
		// Places both lists one depth above the popup's panel.
		_characterList.ChangeDepth(base.transform.GetComponent<UIPanel>().depth + 1);
		_monsterList.ChangeDepth(base.transform.GetComponent<UIPanel>().depth + 1);
		// _character tells UpdateCharacterList which side's slots and attack label to redraw.
		_character = base.transform.Find("Player1");
		UpdateCharacterList();
		// Flipping the flag makes the same property setters below store into the second side's
		// DevelopPlayer.
		_isPlayer1 = false;
		listObject = NGUITools.AddChild(base.transform.Find("ObjectListPlayer2").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ObjectListBottom"));
		_characterList = listObject.GetComponent<ObjectListBottom>();
		_characterList._toolTipScript = _characterToolTip;
		_characterList.init(BaseCard.CardType.Character_Battle_SelectItem, 8, SelectCard);
		_characterList.transform.Find("Button").gameObject.SetActive(value: true);
		_characterList.transform.Find("Button").Find("Character").gameObject.SetActive(value: false);
		_characterList.transform.Find("Button").Find("Monster").gameObject.SetActive(value: true);
		SceneDirector.BuildButtonMessage(_characterList.transform.Find("Button").gameObject, this, "Message");
		listObject = NGUITools.AddChild(base.transform.Find("ObjectListPlayer2").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ObjectListBottom"));
		_monsterList = listObject.GetComponent<ObjectListBottom>();
		_monsterList._toolTipScript = _monsterToolTip;
		_monsterList.init(BaseCard.CardType.Monster_Battle_Ready, 8, SelectMonsterCard);
		_monsterList.gameObject.SetActive(value: false);
		_monsterList.transform.Find("Button").gameObject.SetActive(value: true);
		_monsterList.transform.Find("Button").Find("Monster").gameObject.SetActive(value: false);
		_monsterList.transform.Find("Button").Find("Character").gameObject.SetActive(value: true);
		SceneDirector.BuildButtonMessage(_monsterList.transform.Find("Button").gameObject, this, "Message");
		// Hides the second side's list container so only the first side's lists are visible at
		// start.
		base.transform.Find("ObjectListPlayer2").gameObject.SetActive(value: false);
		_characterList.ChangeDepth(base.transform.GetComponent<UIPanel>().depth + 1);
		_monsterList.ChangeDepth(base.transform.GetComponent<UIPanel>().depth + 1);
		_character = base.transform.Find("Player2");
		UpdateCharacterList();
		// Restores the first side as active, matching the visible list container.
		_isPlayer1 = true;
		// Marks each loaded pick in the matching list, characters in the character list and
		// monsters in the monster list, so the list state agrees with the slots.
		if (null != _player1._characterList)
		{
			foreach (BaseObject pick in _player1._selectList)
			{
				if (pick is Character)
				{
					_player1._characterList.Select(pick._idx);
				}
				else if (pick is Monster)
				{
					_player1._monsterList.Select(pick._idx);
				}
			}
		}
		if (null == _player2._characterList)
		{
			return;
		}
		foreach (BaseObject pick in _player2._selectList)
		{
			if (pick is Character)
			{
				_player2._characterList.Select(pick._idx);
			}
			else if (pick is Monster)
			{
				_player2._monsterList.Select(pick._idx);
			}
		}
	}

	/// <summary>
	/// Reads four comma-separated index strings, one character and one monster string per side.
	/// Empty entries are dropped, text that is not a number makes long.Parse throw, and indexes the
	/// inventory does not return are skipped. Characters are appended before monsters.
	/// </summary>
	private void getOptionData()
	{
		string optionData = string.Empty;
		optionData = Option.GetOption(Option.OptionType.BattleTestChar1List, string.Empty);
		List<long> charIdxList = new List<long>();
		if (!string.IsNullOrEmpty(optionData))
		{
			string[] idxTexts = optionData.Split(new string[1] { "," }, StringSplitOptions.RemoveEmptyEntries);
			foreach (string idxText in idxTexts)
			{
				charIdxList.Add(long.Parse(idxText));
			}
		}
		optionData = string.Empty;
		optionData = Option.GetOption(Option.OptionType.BattleTestMon1List, string.Empty);
		List<long> monIdxList = new List<long>();
		if (!string.IsNullOrEmpty(optionData))
		{
			string[] idxTexts = optionData.Split(new string[1] { "," }, StringSplitOptions.RemoveEmptyEntries);
			foreach (string idxText in idxTexts)
			{
				monIdxList.Add(long.Parse(idxText));
			}
		}
		if (0 < charIdxList.Count)
		{
			foreach (long charIdx in charIdxList)
			{
				Character character = Global.Instance._GameData._inventory.GetCharacterDataOnlyOwner(charIdx);
				if (character != null)
				{
					_player1._selectList.Add(character);
				}
			}
		}
		if (0 < monIdxList.Count)
		{
			foreach (long monIdx in monIdxList)
			{
				Monster monster = Global.Instance._GameData._inventory.GetMonsterDataOnlyOwner(monIdx);
				if (monster != null)
				{
					_player1._selectList.Add(monster);
				}
			}
		}
		optionData = string.Empty;
		optionData = Option.GetOption(Option.OptionType.BattleTestChar2List, string.Empty);
		// The same two lists are cleared and reused for the second side.
		charIdxList.Clear();
		if (!string.IsNullOrEmpty(optionData))
		{
			string[] idxTexts = optionData.Split(new string[1] { "," }, StringSplitOptions.RemoveEmptyEntries);
			foreach (string idxText in idxTexts)
			{
				charIdxList.Add(long.Parse(idxText));
			}
		}
		optionData = string.Empty;
		optionData = Option.GetOption(Option.OptionType.BattleTestMon2List, string.Empty);
		monIdxList.Clear();
		if (!string.IsNullOrEmpty(optionData))
		{
			string[] idxTexts = optionData.Split(new string[1] { "," }, StringSplitOptions.RemoveEmptyEntries);
			foreach (string idxText in idxTexts)
			{
				monIdxList.Add(long.Parse(idxText));
			}
		}
		if (0 < charIdxList.Count)
		{
			foreach (long charIdx in charIdxList)
			{
				Character character = Global.Instance._GameData._inventory.GetCharacterDataOnlyOwner(charIdx);
				if (character != null)
				{
					_player2._selectList.Add(character);
				}
			}
		}
		if (0 >= monIdxList.Count)
		{
			return;
		}
		foreach (long monIdx in monIdxList)
		{
			Monster monster = Global.Instance._GameData._inventory.GetMonsterDataOnlyOwner(monIdx);
			if (monster != null)
			{
				_player2._selectList.Add(monster);
			}
		}
	}

	/// <summary>
	/// Writes each side's picks back as comma-joined indexes: Characters go to the character string
	/// and every other pick to the monster string. For example, picks Character 5, Monster 9,
	/// Character 7 give "5,7" and "9". A side with no picks writes empty strings.
	/// </summary>
	private void setOptionData()
	{
		string charList = string.Empty;
		string monList = string.Empty;
		foreach (BaseObject pick in _player1._selectList)
		{
			if (pick is Character)
			{
				if (string.IsNullOrEmpty(charList))
				{
					charList = $"{pick._idx}";
				}
				else
				{
					charList = $"{charList},{pick._idx}";
				}
			}
			else if (string.IsNullOrEmpty(monList))
			{
				monList = $"{pick._idx}";
			}
			else
			{
				monList = $"{monList},{pick._idx}";
			}
		}
		Option.SetOption(Option.OptionType.BattleTestChar1List, charList);
		Option.SetOption(Option.OptionType.BattleTestMon1List, monList);
		charList = string.Empty;
		monList = string.Empty;
		foreach (BaseObject pick in _player2._selectList)
		{
			if (pick is Character)
			{
				if (string.IsNullOrEmpty(charList))
				{
					charList = $"{pick._idx}";
				}
				else
				{
					charList = $"{charList},{pick._idx}";
				}
			}
			else if (string.IsNullOrEmpty(monList))
			{
				monList = $"{pick._idx}";
			}
			else
			{
				monList = $"{monList},{pick._idx}";
			}
		}
		Option.SetOption(Option.OptionType.BattleTestChar2List, charList);
		Option.SetOption(Option.OptionType.BattleTestMon2List, monList);
	}

	/// <summary>
	/// Dispatches on the clicked button's GameObject name; names not handled here do nothing.
	/// </summary>
	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close(base.gameObject);
		}
		else if (btn.gameObject.name.Equals("Character") || btn.gameObject.name.Equals("Monster"))
		{
			// Swaps the active side's character and monster lists, then animates whichever one is
			// now visible.
			if (_monsterList.gameObject.activeInHierarchy)
			{
				_monsterList.gameObject.SetActive(value: false);
				_characterList.gameObject.SetActive(value: true);
			}
			else
			{
				_characterList.gameObject.SetActive(value: false);
				_monsterList.gameObject.SetActive(value: true);
			}
			if (_monsterList.gameObject.activeInHierarchy)
			{
				_monsterList.StartCardAnimation();
			}
			else
			{
				_characterList.StartCardAnimation();
			}
		}
		else
		{
			if (btn.gameObject.name.Equals("Start"))
			{
				// Both sides need at least one pick; otherwise a table message is shown and
				// nothing is sent.
				if (_player1._selectList.Count <= 0 || _player2._selectList.Count <= 0)
				{
					InstanceMsg.Instance.AddMsg(TableManager.String(53515));
					return;
				}
				WWWBattleTest battleTest = WebConnector.Instance.Add<WWWBattleTest>();
				// First-side picks go to _charIdxList and _monIdxList, second-side picks to the
				// lists ending in 2.
				foreach (BaseObject pick in _player1._selectList)
				{
					if (pick is Character)
					{
						battleTest._inputParam._charIdxList.Add(pick._idx);
					}
					else if (pick is Monster)
					{
						battleTest._inputParam._monIdxList.Add(pick._idx);
					}
				}
				foreach (BaseObject pick in _player2._selectList)
				{
					if (pick is Character)
					{
						battleTest._inputParam._charIdxList2.Add(pick._idx);
					}
					else if (pick is Monster)
					{
						battleTest._inputParam._monIdxList2.Add(pick._idx);
					}
				}
				// Marks the battle as not PVE and hands the prepared request to the Battle scene
				// through Global.
				Global.Instance._GameData._isBattlePVE = false;
				Global.Instance._battleWWWData = battleTest;
				SceneDirector.ChangeScene("Battle");
				return;
			}
			if (btn.gameObject.name.Equals("Change"))
			{
				// Switches the active side, moves the SelectRound highlight and shows only that
				// side's list container, then animates whichever of its two lists is already
				// visible.
				_isPlayer1 = !_isPlayer1;
				if (_isPlayer1)
				{
					base.transform.Find("Player1").Find("SelectRound").gameObject.SetActive(value: true);
					base.transform.Find("Player2").Find("SelectRound").gameObject.SetActive(value: false);
					base.transform.Find("ObjectListPlayer1").gameObject.SetActive(value: true);
					base.transform.Find("ObjectListPlayer2").gameObject.SetActive(value: false);
				}
				else
				{
					base.transform.Find("Player2").Find("SelectRound").gameObject.SetActive(value: true);
					base.transform.Find("Player1").Find("SelectRound").gameObject.SetActive(value: false);
					base.transform.Find("ObjectListPlayer2").gameObject.SetActive(value: true);
					base.transform.Find("ObjectListPlayer1").gameObject.SetActive(value: false);
				}
				if (_monsterList.gameObject.activeInHierarchy)
				{
					_monsterList.StartCardAnimation();
				}
				else
				{
					_characterList.StartCardAnimation();
				}
			}
		}
	}

	/// <summary>
	/// Saves both sides to options, then rebuilds all eight slots of the side in _character and
	/// writes the summed getAvgStatA of its picks to the Attack label.
	/// </summary>
	private void UpdateCharacterList()
	{
		setOptionData();
		UILabel attackLabel = null;
		int totalAttack = 0;
		attackLabel = _character.Find("Attack").GetComponent<UILabel>();
		Transform selectSlots = _character.Find("Select");
		for (int i = 0; i < 8; i++)
		{
			Util.RemoveChild(selectSlots.GetChild(i));
		}
		// Sorting before drawing keeps slot j equal to _selectList[j]; the unselect handlers rely
		// on this when they read the slot index from the card name.
		_selectList.Sort(SortByAvgStatA);
		for (int j = 0; j < 8; j++)
		{
			// Slots beyond the pick count keep an empty placeholder card.
			BaseObject pick = ((_selectList.Count > j) ? _selectList[j] : null);
			if (pick != null)
			{
				// Every pick is treated as an AliveObject for its attack value.
				totalAttack += (pick as AliveObject).getAvgStatA();
			}
			GameObject slotCardObject = NGUITools.AddChild(selectSlots.GetChild(j).gameObject, _prefabCard);
			BaseCard slotCard = slotCardObject.GetComponent<CharacterCard>();
			slotCard.setCard(null, BaseCard.CardType.Character_Battle_Selected);
			// A filled slot replaces the placeholder with a named card: character prefab and
			// UnSelectCard for characters, monster prefab and UnSelectMonsterCard for monsters.
			if (pick is Character)
			{
				UnityEngine.Object.Destroy(slotCardObject);
				slotCardObject = NGUITools.AddChild(selectSlots.GetChild(j).gameObject, _prefabCard);
				slotCardObject.name = j.ToString();
				slotCard = slotCardObject.GetComponent<CharacterCard>();
				slotCard.setCard(pick, BaseCard.CardType.Character_Battle_Selected);
				SceneDirector.BuildButtonMessage(slotCardObject, this, "UnSelectCard");
			}
			else if (pick is Monster)
			{
				UnityEngine.Object.Destroy(slotCardObject);
				slotCardObject = NGUITools.AddChild(selectSlots.GetChild(j).gameObject, _prefabMonsterCard);
				slotCardObject.name = j.ToString();
				slotCard = slotCardObject.GetComponent<MonsterCard>();
				slotCard.setCard(pick, BaseCard.CardType.Monster_BattleScene);
				SceneDirector.BuildButtonMessage(slotCardObject, this, "UnSelectMonsterCard");
			}
		}
		attackLabel.text = totalAttack.ToString();
	}

	/// <summary>
	/// Called by the character list when an item is toggled. At eight picks a ninth is refused: a
	/// message is shown and the item is unselected in the list again, so list and slots stay in
	/// step. Every path ends with a redraw.
	/// </summary>
	public void SelectCard(BaseObject data, bool isSelect)
	{
		if (isSelect)
		{
			if (_selectList.Count >= 8)
			{
				InstanceMsg.Instance.AddMsg(TableManager.String(53526));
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
	/// Clicks are ignored while the character list is animating. The card name is parsed as the
	/// slot index, and an index past the pick count does nothing.
	/// </summary>
	private void UnSelectCard(UIButton btn)
	{
		if (!_characterList.IsCardAnimation())
		{
			int slotIndex = int.Parse(btn.gameObject.name);
			if (slotIndex >= _selectList.Count)
			{
				return;
			}
			BaseObject data = _selectList[slotIndex];
			// Clears the item in the list first, then removes the pick, which redraws the slots.
			_characterList.UnSelect(_selectList[slotIndex]._idx);
			SelectCard(data, isSelect: false);
		}
	}

	/// <summary>
	/// Same rules as SelectCard, but the monster list is used to undo a refused pick.
	/// </summary>
	public void SelectMonsterCard(BaseObject data, bool isSelect)
	{
		if (isSelect)
		{
			if (_selectList.Count >= 8)
			{
				InstanceMsg.Instance.AddMsg(TableManager.String(53526));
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
	/// Slot-click handler for monster cards, mirroring UnSelectCard against the monster list.
	/// </summary>
	private void UnSelectMonsterCard(UIButton btn)
	{
		if (!_monsterList.IsCardAnimation())
		{
			int slotIndex = int.Parse(btn.gameObject.name);
			if (slotIndex >= _selectList.Count)
			{
				return;
			}
			BaseObject data = _selectList[slotIndex];
			_monsterList.UnSelect(_selectList[slotIndex]._idx);
			SelectMonsterCard(data, isSelect: false);
		}
	}

	/// <summary>
	/// Orders non-monsters before monsters, then by descending getAvgStatA, descending level and
	/// descending _designId. For example, two characters with stats 120 and 90 give
	/// 90.CompareTo(120) = -1, so the 120 one comes first.
	/// </summary>
	private int SortByAvgStatA(BaseObject a, BaseObject b)
	{
		int order = (a is Monster).CompareTo(b is Monster);
		if (order == 0)
		{
			order = (b as AliveObject).getAvgStatA().CompareTo((a as AliveObject).getAvgStatA());
			if (order == 0)
			{
				order = (b as AliveObject).getLevel().CompareTo((a as AliveObject).getLevel());
				if (order == 0)
				{
					order = (b as AliveObject)._designId.CompareTo((a as AliveObject)._designId);
				}
			}
		}
		return order;
	}
}
