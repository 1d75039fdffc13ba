using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupDevelopBattle8 : PopupBase
{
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

	private bool _isPlayer1 = true;

	private DevelopPlayer _player1 = new DevelopPlayer();

	private DevelopPlayer _player2 = new DevelopPlayer();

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
	/// Sums the average attack stat of the monsters in the active side's _monIdList; an empty list
	/// gives 0.
	/// </summary>
	public int GetEnemyAttack()
	{
		int num = 0;
		foreach (Monster monIdList in _monIdList)
		{
			num += monIdList.getAvgStatA();
		}
		return num;
	}

	/// <summary>
	/// Builds both sides by running the same setup twice and flipping _isPlayer1 in between. The
	/// side-aware properties (_characterList, _monsterList, _character, _selectList) write into
	/// whichever DevelopPlayer is active, so each block must run while the right flag is set.
	/// </summary>
	public void InitPopup()
	{
		Global.Instance._friendsManager.ClearFriendsBattleList();
		_prefabCard = ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard");
		_prefabMonsterCard = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");
		_monIdList.Sort(SortByAvgStatA);
		// Fills all eight slots of both sides with empty selected-card placeholders, so every slot
		// holds a card before any pick is drawn.
		for (int i = 0; i < 8; i++)
		{
			GameObject gameObject = NGUITools.AddChild(base.transform.Find("Player1").Find("Select").GetChild(i)
				.gameObject, _prefabCard);
			CharacterCard component = gameObject.GetComponent<CharacterCard>();
			component.setCard(null, BaseCard.CardType.Character_Battle_Selected);
			gameObject = NGUITools.AddChild(base.transform.Find("Player2").Find("Select").GetChild(i)
				.gameObject, _prefabCard);
			component = gameObject.GetComponent<CharacterCard>();
			component.setCard(null, BaseCard.CardType.Character_Battle_Selected);
		}
		// Saved picks must be loaded before the lists are built, so the Select calls at the end
		// can mark them.
		getOptionData();
		_characterToolTip = base.gameObject.AddComponent<CharacterCardToolTip>();
		GameObject gameObject2 = NGUITools.AddChild(base.transform.Find("ObjectListPlayer1").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ObjectListBottom"));
		_characterList = gameObject2.GetComponent<ObjectListBottom>();
		_characterList._toolTipScript = _characterToolTip;
		// The 8 passed here matches the eight-slot cap enforced in SelectCard and
		// SelectMonsterCard.
		_characterList.init(BaseCard.CardType.Character_Battle_SelectItem, 8, SelectCard);
		_characterList.transform.Find("Button").gameObject.SetActive(value: true);
		_characterList.transform.Find("Button").Find("Character").gameObject.SetActive(value: false);
		_characterList.transform.Find("Button").Find("Monster").gameObject.SetActive(value: true);
		SceneDirector.BuildButtonMessage(_characterList.transform.Find("Button").gameObject, this, "Message");
		_monsterToolTip = base.gameObject.AddComponent<MonsterCardToolTip>();
		gameObject2 = NGUITools.AddChild(base.transform.Find("ObjectListPlayer1").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ObjectListBottom"));
		_monsterList = gameObject2.GetComponent<ObjectListBottom>();
		_monsterList._toolTipScript = _monsterToolTip;
		_monsterList.init(BaseCard.CardType.Monster_Battle_Ready, 8, SelectMonsterCard);
		// The character list is shown first; the monster list stays hidden until the toggle button
		// is pressed.
		_monsterList.gameObject.SetActive(value: false);
		_monsterList.transform.Find("Button").gameObject.SetActive(value: true);
		_monsterList.transform.Find("Button").Find("Monster").gameObject.SetActive(value: false);
		_monsterList.transform.Find("Button").Find("Character").gameObject.SetActive(value: true);
		SceneDirector.BuildButtonMessage(_monsterList.transform.Find("Button").gameObject, this, "Message");
		// One above the popup's panel depth, so the lists draw over the popup.
		_characterList.ChangeDepth(base.transform.GetComponent<UIPanel>().depth + 1);
		_monsterList.ChangeDepth(base.transform.GetComponent<UIPanel>().depth + 1);
		// UpdateCharacterList reads _character and _selectList, so it must follow this assignment
		// while _isPlayer1 is still true.
		_character = base.transform.Find("Player1");
		UpdateCharacterList();
		_isPlayer1 = false;
		gameObject2 = NGUITools.AddChild(base.transform.Find("ObjectListPlayer2").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ObjectListBottom"));
		_characterList = gameObject2.GetComponent<ObjectListBottom>();
		_characterList._toolTipScript = _characterToolTip;
		_characterList.init(BaseCard.CardType.Character_Battle_SelectItem, 8, SelectCard);
		_characterList.transform.Find("Button").gameObject.SetActive(value: true);
		_characterList.transform.Find("Button").Find("Character").gameObject.SetActive(value: false);
		_characterList.transform.Find("Button").Find("Monster").gameObject.SetActive(value: true);
		SceneDirector.BuildButtonMessage(_characterList.transform.Find("Button").gameObject, this, "Message");
		gameObject2 = NGUITools.AddChild(base.transform.Find("ObjectListPlayer2").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ObjectListBottom"));
		_monsterList = gameObject2.GetComponent<ObjectListBottom>();
		_monsterList._toolTipScript = _monsterToolTip;
		_monsterList.init(BaseCard.CardType.Monster_Battle_Ready, 8, SelectMonsterCard);
		_monsterList.gameObject.SetActive(value: false);
		_monsterList.transform.Find("Button").gameObject.SetActive(value: true);
		_monsterList.transform.Find("Button").Find("Monster").gameObject.SetActive(value: false);
		_monsterList.transform.Find("Button").Find("Character").gameObject.SetActive(value: true);
		SceneDirector.BuildButtonMessage(_monsterList.transform.Find("Button").gameObject, this, "Message");
		// Player 2's lists start hidden; only the side being edited shows its lists.
		base.transform.Find("ObjectListPlayer2").gameObject.SetActive(value: false);
		_characterList.ChangeDepth(base.transform.GetComponent<UIPanel>().depth + 1);
		_monsterList.ChangeDepth(base.transform.GetComponent<UIPanel>().depth + 1);
		_character = base.transform.Find("Player2");
		UpdateCharacterList();
		// Player 1 is the active side once setup ends, matching the lists left visible.
		_isPlayer1 = true;
		// Marks the restored picks in each side's lists. Characters and monsters are told apart by
		// runtime type, since both share one _selectList.
		if (null != _player1._characterList)
		{
			foreach (BaseObject selectList in _player1._selectList)
			{
				if (selectList is Character)
				{
					_player1._characterList.Select(selectList._idx);
				}
				else if (selectList is Monster)
				{
					_player1._monsterList.Select(selectList._idx);
				}
			}
		}
		if (null == _player2._characterList)
		{
			return;
		}
		foreach (BaseObject selectList2 in _player2._selectList)
		{
			if (selectList2 is Character)
			{
				_player2._characterList.Select(selectList2._idx);
			}
			else if (selectList2 is Monster)
			{
				_player2._monsterList.Select(selectList2._idx);
			}
		}
	}

	/// <summary>
	/// Each option holds a comma-separated list of _idx values, such as "12,40,7". Empty entries
	/// are dropped by the split, and an entry long.Parse cannot read throws. Ids with no owned
	/// character or monster are skipped, so a side may come back with fewer picks than were saved.
	/// Characters are added before monsters.
	/// </summary>
	private void getOptionData()
	{
		string optionData = string.Empty;
		optionData = Option.GetOption(Option.OptionType.BattleTestChar1List, string.Empty);
		List<long> list = new List<long>();
		if (!string.IsNullOrEmpty(optionData))
		{
			string[] array = optionData.Split(new string[1] { "," }, StringSplitOptions.RemoveEmptyEntries);
			foreach (string value in array)
			{
				list.Add(long.Parse(value));
			}
		}
		optionData = string.Empty;
		optionData = Option.GetOption(Option.OptionType.BattleTestMon1List, string.Empty);
		List<long> list2 = new List<long>();
		if (!string.IsNullOrEmpty(optionData))
		{
			string[] array2 = optionData.Split(new string[1] { "," }, StringSplitOptions.RemoveEmptyEntries);
			foreach (string value2 in array2)
			{
				list2.Add(long.Parse(value2));
			}
		}
		if (0 < list.Count)
		{
			foreach (long item in list)
			{
				Character characterDataOnlyOwner = Global.Instance._GameData._inventory.GetCharacterDataOnlyOwner(item);
				if (characterDataOnlyOwner != null)
				{
					_player1._selectList.Add(characterDataOnlyOwner);
				}
			}
		}
		if (0 < list2.Count)
		{
			foreach (long item2 in list2)
			{
				Monster monsterDataOnlyOwner = Global.Instance._GameData._inventory.GetMonsterDataOnlyOwner(item2);
				if (monsterDataOnlyOwner != null)
				{
					_player1._selectList.Add(monsterDataOnlyOwner);
				}
			}
		}
		optionData = string.Empty;
		optionData = Option.GetOption(Option.OptionType.BattleTestChar2List, string.Empty);
		list.Clear();
		if (!string.IsNullOrEmpty(optionData))
		{
			string[] array3 = optionData.Split(new string[1] { "," }, StringSplitOptions.RemoveEmptyEntries);
			foreach (string value3 in array3)
			{
				list.Add(long.Parse(value3));
			}
		}
		optionData = string.Empty;
		optionData = Option.GetOption(Option.OptionType.BattleTestMon2List, string.Empty);
		list2.Clear();
		if (!string.IsNullOrEmpty(optionData))
		{
			string[] array4 = optionData.Split(new string[1] { "," }, StringSplitOptions.RemoveEmptyEntries);
			foreach (string value4 in array4)
			{
				list2.Add(long.Parse(value4));
			}
		}
		if (0 < list.Count)
		{
			foreach (long item3 in list)
			{
				Character characterDataOnlyOwner2 = Global.Instance._GameData._inventory.GetCharacterDataOnlyOwner(item3);
				if (characterDataOnlyOwner2 != null)
				{
					_player2._selectList.Add(characterDataOnlyOwner2);
				}
			}
		}
		if (0 >= list2.Count)
		{
			return;
		}
		foreach (long item4 in list2)
		{
			Monster monsterDataOnlyOwner2 = Global.Instance._GameData._inventory.GetMonsterDataOnlyOwner(item4);
			if (monsterDataOnlyOwner2 != null)
			{
				_player2._selectList.Add(monsterDataOnlyOwner2);
			}
		}
	}

	/// <summary>
	/// Writes each side's picks back as two comma-separated lists, characters and everything else.
	/// A side with no picks of a kind stores an empty string, which getOptionData reads back as no
	/// picks.
	/// </summary>
	private void setOptionData()
	{
		string configData = string.Empty;
		string configData2 = string.Empty;
		foreach (BaseObject selectList in _player1._selectList)
		{
			if (selectList is Character)
			{
				if (string.IsNullOrEmpty(configData))
				{
					configData = $"{selectList._idx}";
				}
				else
				{
					configData = $"{configData},{selectList._idx}";
				}
			}
			else if (string.IsNullOrEmpty(configData2))
			{
				configData2 = $"{selectList._idx}";
			}
			else
			{
				configData2 = $"{configData2},{selectList._idx}";
			}
		}
		Option.SetOption(Option.OptionType.BattleTestChar1List, configData);
		Option.SetOption(Option.OptionType.BattleTestMon1List, configData2);
		configData = string.Empty;
		configData2 = string.Empty;
		foreach (BaseObject selectList2 in _player2._selectList)
		{
			if (selectList2 is Character)
			{
				if (string.IsNullOrEmpty(configData))
				{
					configData = $"{selectList2._idx}";
				}
				else
				{
					configData = $"{configData},{selectList2._idx}";
				}
			}
			else if (string.IsNullOrEmpty(configData2))
			{
				configData2 = $"{selectList2._idx}";
			}
			else
			{
				configData2 = $"{configData2},{selectList2._idx}";
			}
		}
		Option.SetOption(Option.OptionType.BattleTestChar2List, configData);
		Option.SetOption(Option.OptionType.BattleTestMon2List, configData2);
	}

	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close(base.gameObject);
		}
		else if (btn.gameObject.name.Equals("Character") || btn.gameObject.name.Equals("Monster"))
		{
			// Swaps which of the two lists is shown, then plays the intro animation on whichever
			// one is now visible.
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
				// Both sides need at least one pick before a battle can start.
				if (_player1._selectList.Count <= 0 || _player2._selectList.Count <= 0)
				{
					InstanceMsg.Instance.AddMsg(TableManager.String(53515));
					return;
				}
				WWWBattleTest wWWBattleTest = WebConnector.Instance.Add<WWWBattleTest>();
				foreach (BaseObject selectList in _player1._selectList)
				{
					if (selectList is Character)
					{
						wWWBattleTest._inputParam._charIdxList.Add(selectList._idx);
					}
					else if (selectList is Monster)
					{
						wWWBattleTest._inputParam._monIdxList.Add(selectList._idx);
					}
				}
				foreach (BaseObject selectList2 in _player2._selectList)
				{
					if (selectList2 is Character)
					{
						wWWBattleTest._inputParam._charIdxList2.Add(selectList2._idx);
					}
					else if (selectList2 is Monster)
					{
						wWWBattleTest._inputParam._monIdxList2.Add(selectList2._idx);
					}
				}
				// Hands the prepared request to the battle scene through Global instead of sending
				// it from here.
				Global.Instance._GameData._isBattlePVE = false;
				Global.Instance._battleWWWData = wWWBattleTest;
				SceneDirector.ChangeScene("Battle");
				return;
			}
			if (btn.gameObject.name.Equals("Change"))
			{
				// Flipping the flag redirects every side-aware property to the other
				// DevelopPlayer, so the calls below act on the newly active side's lists.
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
	/// Redraws the active side's eight slots and attack total from _selectList. It also saves both
	/// sides' picks first, so every add or remove is stored right away.
	/// </summary>
	private void UpdateCharacterList()
	{
		setOptionData();
		UILabel component = null;
		int num = 0;
		component = _character.Find("Attack").GetComponent<UILabel>();
		Transform transform = _character.Find("Select");
		// Clears the slots before redrawing, so repeated updates do not stack cards.
		for (int i = 0; i < 8; i++)
		{
			Util.RemoveChild(transform.GetChild(i));
		}
		// Sorting before drawing keeps slot j showing _selectList[j]. UnSelectCard and
		// UnSelectMonsterCard depend on this when they turn a slot name back into a list index.
		_selectList.Sort(SortByAvgStatA);
		for (int j = 0; j < 8; j++)
		{
			// Slots past the end of the list stay empty; a list of 3 fills slots 0 to 2 and leaves
			// 3 to 7 as placeholders.
			BaseObject baseObject = ((_selectList.Count > j) ? _selectList[j] : null);
			if (baseObject != null)
			{
				num += (baseObject as AliveObject).getAvgStatA();
			}
			GameObject gameObject = NGUITools.AddChild(transform.GetChild(j).gameObject, _prefabCard);
			BaseCard component2 = gameObject.GetComponent<CharacterCard>();
			component2.setCard(null, BaseCard.CardType.Character_Battle_Selected);
			// A filled slot swaps its placeholder for a real card named after its index j, wired
			// to the matching unselect handler.
			if (baseObject is Character)
			{
				UnityEngine.Object.Destroy(gameObject);
				gameObject = NGUITools.AddChild(transform.GetChild(j).gameObject, _prefabCard);
				gameObject.name = j.ToString();
				component2 = gameObject.GetComponent<CharacterCard>();
				component2.setCard(baseObject, BaseCard.CardType.Character_Battle_Selected);
				SceneDirector.BuildButtonMessage(gameObject, this, "UnSelectCard");
			}
			else if (baseObject is Monster)
			{
				UnityEngine.Object.Destroy(gameObject);
				gameObject = NGUITools.AddChild(transform.GetChild(j).gameObject, _prefabMonsterCard);
				gameObject.name = j.ToString();
				component2 = gameObject.GetComponent<MonsterCard>();
				component2.setCard(baseObject, BaseCard.CardType.Monster_BattleScene);
				SceneDirector.BuildButtonMessage(gameObject, this, "UnSelectMonsterCard");
			}
		}
		component.text = num.ToString();
	}

	/// <summary>
	/// Callback from the character list. When the side is already full (8), the pick is refused and
	/// the list's own selection is undone so the two stay in step.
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
	/// Ignored while the list animates. The clicked card's name is its slot index; an index past
	/// the list end is ignored.
	/// </summary>
	private void UnSelectCard(UIButton btn)
	{
		if (!_characterList.IsCardAnimation())
		{
			int num = int.Parse(btn.gameObject.name);
			if (num >= _selectList.Count)
			{
				return;
			}
			BaseObject data = _selectList[num];
			// Clears the mark in the bottom list before the pick is removed, keeping both views in
			// step.
			_characterList.UnSelect(_selectList[num]._idx);
			SelectCard(data, isSelect: false);
		}
	}

	/// <summary>
	/// Same as SelectCard, for monsters; both kinds count toward the shared limit of 8 per side.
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

	private void UnSelectMonsterCard(UIButton btn)
	{
		if (!_monsterList.IsCardAnimation())
		{
			int num = int.Parse(btn.gameObject.name);
			if (num >= _selectList.Count)
			{
				return;
			}
			BaseObject data = _selectList[num];
			_monsterList.UnSelect(_selectList[num]._idx);
			SelectMonsterCard(data, isSelect: false);
		}
	}

	/// <summary>
	/// Order: characters before monsters (false sorts before true), then average attack high to
	/// low, then level high to low, then _designId high to low. Both arguments are cast to
	/// AliveObject.
	/// </summary>
	private int SortByAvgStatA(BaseObject a, BaseObject b)
	{
		int num = (a is Monster).CompareTo(b is Monster);
		if (num == 0)
		{
			num = (b as AliveObject).getAvgStatA().CompareTo((a as AliveObject).getAvgStatA());
			if (num == 0)
			{
				num = (b as AliveObject).getLevel().CompareTo((a as AliveObject).getLevel());
				if (num == 0)
				{
					num = (b as AliveObject)._designId.CompareTo((a as AliveObject)._designId);
				}
			}
		}
		return num;
	}
}
