/*
 * Runs the popup for choosing up to five defenders, mixing characters and monsters, for an essence
 * site. InitPopup builds two bottom lists that share one toggle, then loads the saved defenders
 * into the shared _selectList through getPvpParty. Every select or unselect edits _selectList and
 * calls updateCharacter, which sorts it with characters first and redraws five grid slots. Saving
 * packs the list into a deploy request, with characters in the leading slots and monsters in the
 * trailing ones, and asks for confirmation when fewer than four are chosen.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PopupSupplierDefenseParty : PopupBase
{
	private UIGrid _grid;
	private GameObject _prefabCard;
	private GameObject _prefabMonsterCard;
	private ObjectListBottom _characterList;
	private ObjectListBottom _monsterList;
	private CharacterCardToolTip _characterToolTip;
	private MonsterCardToolTip _monsterToolTip;
	/// <summary>
	/// Chosen defenders of both kinds, at most five in total; after updateCharacter sorts it, all
	/// characters come before all monsters, which OnDefencerChange relies on.
	/// </summary>
	private List<BaseObject> _selectList = new List<BaseObject>();
	/// <summary>
	/// Replaced in InitPopup by the ESSENCE_DEFENSEMONSTER config value; it caps the monster list's
	/// selections and fills the description text.
	/// </summary>
	private int _monsterMaxCount = 1;
	public Essence _essence;
	public bool _isOccupy;
	/// <summary>
	/// Button that started a save, kept so the deploy request can reference it; cleared after every
	/// send or confirmation answer.
	/// </summary>
	private UIButton _btnSave;

	public void InitPopup(Essence essence, bool isOccupy)
	{
		Global.Instance._friendsManager.ClearFriendsBattleList();

		_essence = essence;
		_isOccupy = isOccupy;
		DesignEssenceProduction data = _essence.GetDesignEssenceProduction();

		_monsterMaxCount = int.Parse(TableManager.GameConfig("ESSENCE_DEFENSEMONSTER"));

		Transform trans = transform.Find("Information");
		trans.Find("Name").GetComponent<UILabel>().text = string.Format(TableManager.String(102303), TableManager.String(data._name));
		trans.Find("Desc").GetComponent<UILabel>().text = string.Format(TableManager.String(102304), _monsterMaxCount);

		_prefabCard = ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard");
		_prefabMonsterCard = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");
		_characterToolTip = gameObject.AddComponent<CharacterCardToolTip>();

		GameObject listObj = NGUITools.AddChild(transform.Find("ObjectList").gameObject,
															ResManager.GetObject("Prefab/Object/", "Prefab_ObjectListBottom"));
		_characterList = listObj.GetComponent<ObjectListBottom>();
		_characterList._toolTipScript = _characterToolTip;
		// Character list allowing five picks; its toggle button shows "Monster" so it can switch
		// to the monster list.
		_characterList.init(BaseCard.CardType.Character_Battle_SelectItem,
										5,
										SelectCard,
										Inventory.CharacterListSort.Attack,
										true,
										0,
										_essence._idx,	//superId.
										0,
										0);
		_characterList.transform.Find("Button").gameObject.SetActive(true);
		_characterList.transform.Find("Button").Find("Character").gameObject.SetActive(false);
		_characterList.transform.Find("Button").Find("Monster").gameObject.SetActive(true);
		SceneDirector.BuildButtonMessage(_characterList.transform.Find("Button").gameObject, this, "Message");

		_monsterToolTip = gameObject.AddComponent<MonsterCardToolTip>();

		listObj = NGUITools.AddChild(transform.Find("ObjectList").gameObject,
														ResManager.GetObject("Prefab/Object/", "Prefab_ObjectListBottom"));
		_monsterList = listObj.GetComponent<ObjectListBottom>();
		_monsterList._toolTipScript = _monsterToolTip;
		// Monster list, capped at _monsterMaxCount and hidden at first; its toggle shows
		// "Character" so it can switch back.
		_monsterList.init(BaseCard.CardType.Monster_Battle_Ready,
										_monsterMaxCount,
										SelectMonsterCard,
										Inventory.CharacterListSort.Attack,
										true,
										0,
										_essence._idx,	//superId.
										0,
										0);
		_monsterList.gameObject.SetActive(false);
		_monsterList.transform.Find("Button").gameObject.SetActive(true);
		_monsterList.transform.Find("Button").Find("Monster").gameObject.SetActive(false);
		_monsterList.transform.Find("Button").Find("Character").gameObject.SetActive(true);
		SceneDirector.BuildButtonMessage(_monsterList.transform.Find("Button").gameObject, this, "Message");

		_characterList.ChangeDepth(transform.GetComponent<UIPanel>().depth + 1);
		_monsterList.ChangeDepth(transform.GetComponent<UIPanel>().depth + 1);

		_grid = transform.Find("Character").Find("Grid").GetComponent<UIGrid>();

		refreshPvpParty();

		Tutorial.CheckTutorial(DesignTutorial.Group.EssenceDefense, null);
	}

	public void refreshPvpParty()
	{
		getPvpParty();
		updateCharacter();
	}

	/// <summary>
	/// Rebuilds _selectList from the owner's saved defenders and marks each one as selected in its
	/// list; slots below 1 are empty, and entries missing from the inventory are dropped.
	/// </summary>
	private void getPvpParty()
	{
		if (null == _characterList || null == _monsterList)
		{
			return;
		}

		_selectList.Clear();
		foreach(EssenceDefencer data in _essence._owner._defencer)
		{
			if(1 > data._defSlot)
			{
				continue;
			}
			BaseObject dataObj = null;
			if(true == data._isMon)
			{
				dataObj = Global.Instance._GameData._inventory.GetMonsterData(data._defSlot);
			}
			else
			{
				dataObj = Global.Instance._GameData._inventory.GetCharacterData(data._defSlot);
			}
			if(null != dataObj)
			{
				_selectList.Add(dataObj);
			}
		}
		foreach(BaseObject obj in _selectList)
		{
			if(obj is Character)
			{
				_characterList.Select(obj._idx);
			}
			else if(obj is Monster)
			{
				_monsterList.Select(obj._idx);
			}
		}
	}

	/// <summary>
	/// Recreates the grid each time: five empty character cards first, then each selected character
	/// fills its slot, while each monster swaps the last remaining empty card for a monster card.
	/// </summary>
	private void updateCharacter()
	{
		Util.RemoveChild(_grid.transform, true);
		_selectList.Sort(SortByAvgStatA);
		for (int i = 0; i < 5; i++)
		{
			GameObject obj = NGUITools.AddChild(_grid.gameObject, _prefabCard);
			// Card objects are named by their index in the sorted _selectList, and the UnSelect
			// handlers parse that name back into the index.
			obj.name = i.ToString();
			BaseCard card = obj.GetComponent<CharacterCard>();
			card.setCard(null, BaseCard.CardType.Character_Battle_Selected, false, null);
		}

		int n = 0;
		for (int i = 0; i < 5; i++)
		{
			BaseObject data = _selectList.Count > i ? _selectList[i] : null;
			GameObject obj = _grid.GetChild(i).gameObject;
			BaseCard card = null;
			if (data is Character)
			{
				obj.name = i.ToString();
				card = obj.GetComponent<CharacterCard>();
				card.setCard(data, BaseCard.CardType.Character_Battle_Selected, false, null);
				SceneDirector.BuildButtonMessage(obj, this, "UnSelectCard");
			}
			else
			{
				Monster monster = data as Monster;
				if (monster == null)
					continue;

				// DestroyImmediate removes the card at once, so the grid's child indices shift
				// before the new monster card is added; with two monsters it removes children 4
				// and then 3.
				DestroyImmediate(_grid.GetChild(5-1 - n).gameObject);
				obj = NGUITools.AddChild(_grid.gameObject, _prefabMonsterCard);
				obj.name = i.ToString();
				card = obj.GetComponent<MonsterCard>();
				card.setCard(monster, BaseCard.CardType.Monster_BattleScene, false, null);
				SceneDirector.BuildButtonMessage(obj, this, "UnSelectMonsterCard");
				n++;
			}
		}
		_grid.Reposition();
	}

	/// <summary>
	/// Shared five-item cap for characters and monsters combined: a sixth pick shows a message and
	/// is unselected in the list instead of being added.
	/// </summary>
	public void SelectCard(BaseObject data, bool isSelect)
	{
		if (true == isSelect)
		{
			if (_selectList.Count >= 5)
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
			_selectList.Remove(data);
		}
		updateCharacter();
	}

	private void UnSelectCard(UIButton btn)
	{
		// Clicks are ignored while the list animates, and a card index beyond the list is ignored
		// too.
		if (_characterList.IsCardAnimation())
		{
			return;
		}
		int num = int.Parse(btn.gameObject.name);
		if (num >= _selectList.Count)
		{
			return;
		}
		BaseObject data = _selectList[num];
		_characterList.UnSelect(_selectList[num]._idx);
		SelectCard(data, false);
	}

	/// <summary>
	/// Same flow as SelectCard, but the unselect on overflow goes to the monster list.
	/// </summary>
	public void SelectMonsterCard(BaseObject data, bool isSelect)
	{
		if (true == isSelect)
		{
			if (_selectList.Count >= 5)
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
		updateCharacter();
	}

	private void UnSelectMonsterCard(UIButton btn)
	{
		if (_monsterList.IsCardAnimation())
		{
			return;
		}
		int num = int.Parse(btn.gameObject.name);
		if (num >= _selectList.Count)
		{
			return;
		}
		BaseObject data = _selectList[num];
		_monsterList.UnSelect(_selectList[num]._idx);
		SelectMonsterCard(data, false);
	}

	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("No")
			|| btn.gameObject.name.Equals("Close"))
		{
			// When the popup is marked as occupying the site, closing asks for confirmation first,
			// and callBackClose closes on Yes.
			if (true == _isOccupy)
			{
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 102306, callBackClose);
			}
			else
			{
				PopupManager.Instance.Close(gameObject);
			}
		}
		else if(btn.gameObject.name.Equals("Character") || btn.gameObject.name.Equals("Monster"))
		{
			// One toggle serves both lists: whichever is active is hidden, the other is shown and
			// plays its card animation.
			if(_monsterList.gameObject.activeInHierarchy)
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
		else if (btn.gameObject.name.Equals("BattleStart"))
		{
			_btnSave = btn;
			// Fewer than four defenders needs a Yes in callBackSave before saving; four or five
			// save at once.
			if (_selectList.Count < 4)
			{
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 102306, callBackSave);
				return;
			}
			OnDefencerChange();
		}
	}

	public void OnUpdateEssence(GameObject popupObj, UIButton btn)
	{
		PopupManager.Instance.Close(PopupManager.PopupType.Supplier);
		PopupManager.Instance.Close(PopupManager.PopupType.SupplierOld);
		PopupManager.Instance.Close(PopupManager.PopupType.SupplierDefenseParty);
		PopupManager.Instance.Close(PopupManager.PopupType.SupplierCharacter);
		MsgBox.Instance.Close(popupObj);
	}

	/// <summary>
	/// Packs _selectList into a deploy request: characters take slots 0 upward and monsters jump to
	/// the last slots, leaving any gap between them.
	/// </summary>
	private void OnDefencerChange()
	{
		World world = Global.Instance.GetInventory().GetWorldByEssenceIdx(_essence._idx);
		if(null == world)
		{
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 102307, OnUpdateEssence);
			return;
		}

		WWWDeployEssence request = WebConnector.Instance.Add<WWWDeployEssence>();
		request._inputParam._worldIdx = world._idx;
		request._inputParam._worldId = world._worldId;
		request._inputParam._isManager = false;
		int indexMst = -1;
		int indexMon = -1;
		int i = 0;
		foreach (BaseObject obj in _selectList)
		{
			if(5 <= i)
			{
				break;
			}
			if(obj is Character)
			{
				request._inputParam._isMon[i] = false;
				indexMst = i;
			}
			else if (obj is Monster)
			{
				// At the first monster, i jumps so that the monsters end on slot 4: with two
				// characters and two monsters, cntMon is 2 and monsters take slots 3 and 4.
				if(0 > indexMon)
				{
					indexMon = i;
					int cntMst = indexMst + 1;
					int cntMon = _selectList.Count - (-1 == indexMst ? 0 : cntMst);
					i = 5 - cntMon;
				}
				request._inputParam._isMon[i] = true;

			}
			request._inputParam._defSlot[i] = obj._idx;
			++i;
		}
		//몬스터 중간에 끼여서 비워지면.
		i = (-1 == indexMst ? 0 : indexMst + 1);
		for (; i < (-1 == indexMon ? 5 : indexMon); ++i)
		{
			request._inputParam._isMon[i] = false;
			request._inputParam._defSlot[i] = 0;
		}
		// The manager slot is sent back unchanged, so this request only changes the defenders.
		request._inputParam._mngSlot1 = _essence._owner._manager._mngSlot1;
		if(null != _btnSave)
		{
			request._reqButton = _btnSave;
		}
		request.Req();
		_btnSave = null;
	}

	private void callBackSave(GameObject obj, UIButton btn)
	{
		if (btn.gameObject.name.Equals("Yes"))
		{
			OnDefencerChange();
		}
		_btnSave = null;
		MsgBox.Instance.Close(obj);
	}

	private void callBackClose(GameObject obj, UIButton btn)
	{
		if (btn.gameObject.name.Equals("Yes"))
		{
			PopupManager.Instance.Close(gameObject);
			Tutorial.CheckTutorial(DesignTutorial.Group.FirstEssence, null);
		}
		MsgBox.Instance.Close(obj);
	}

	/// <summary>
	/// Sort order: characters before monsters, because false sorts before true, then higher
	/// getAvgStatA first, then higher design id first.
	/// </summary>
	private int SortByAvgStatA(BaseObject a, BaseObject b)
	{
		int ret = 0;

		ret = (a is Monster).CompareTo(b is Monster);

		if(0 == ret)
		{
			ret = (b as AliveObject).getAvgStatA().CompareTo((a as AliveObject).getAvgStatA());
		}
		if (0 == ret)
		{
			ret = (b as AliveObject)._designId.CompareTo((a as AliveObject)._designId);
		}

		return ret;
	}
}
