using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The town screen: the facilities on their slots (FacilityMenu on each), building on an empty
/// slot or one picked in the facility shop, moving and flipping in editor mode, renaming the
/// town, and the town's popups (level up, characters, stats, income ranking). While visiting a
/// friend's town the inventory answers with that town and nothing can be changed.
/// </summary>
public class TownScene : SceneBase
{
	public enum EditorMode
	{
		Off,
		On,
		Size
	}

	public enum SelectMode
	{
		None,
		BuildSelect,
		MoveSelect,
	}

	public static EditorMode _editorMode = EditorMode.Off;

	public GameObject _townRoot;
	GlobalTop _globalTop;

	UILabel _townName;
	UISprite _townIcon;
	GameObject _extendNew;
	GameObject _cancelSelect;
	Transform _editorModeForm;

	SelectMode _selectMode = SelectMode.None;
	int _selectFacility = 0;

	Dictionary<short, GameObject> _facilityPosList = new Dictionary<short, GameObject>();
	List<GameObject> _facilityList = new List<GameObject>();

	public override void InitScene()
	{
		InitSceneStart();

		GameObject prefab = ResManager.GetObject("Town/", "Prefab_TownScene");
		_townRoot = NGUITools.AddChild(_root, prefab);

		GameObject topObj = NGUITools.AddChild(_root, ResManager.GetObject("Prefab/", "Prefab_GlobalTop"));
		topObj.name = "GlobalTop";
		_globalTop = topObj.AddComponent<GlobalTop>();

		Transform uiRoot = _townRoot.transform.Find("UI");
		_townName = uiRoot.Find("TownInfo").Find("Name").GetComponent<UILabel>();
		_townIcon = uiRoot.Find("TownInfo").Find("Icon").GetComponent<UISprite>();
		_extendNew = uiRoot.Find("LevelUp").Find("New").gameObject;
		_editorModeForm = uiRoot.Find("EditorMode");

		// Slot objects are named by their slot number.
		Transform facilityPosition = _townRoot.transform.Find("BackgroundRoot").Find("Town").Find("FacilityPosition");
		for (int i = 0; i < facilityPosition.childCount; i++)
		{
			GameObject child = facilityPosition.GetChild(i).gameObject;
			_facilityPosList.Add(short.Parse(child.name), child);
		}
		_cancelSelect = _townRoot.transform.Find("BackgroundRoot").Find("CancelSelect").gameObject;

		UpdateEditorMode(_editorMode);
		SetSelectMode(SelectMode.None);

		InitSceneEnd();
	}

	public override void EnterScene()
	{
		EnterSceneStart();

		SceneDirector.BuildButtonMessage(_townRoot, this, "Message");

		// Back from an income-ranking visit (GlobalFriendMenu): the visit ends here, as WorldScene
		// ends the others, and the ranking opens again.
		ExpeditionInfo visit = Global.Instance._GameData._expeditionInfo;
		if (visit._isExpeditionChange)
		{
			visit._isExpeditionExit = false;
			visit._isExpeditionChange = false;
			visit._isExpedition = false;
			WebConnector.Instance.SendSchedule();
		}
		if (Global.Instance._GameData._isOtherWorldFromIncomeRanking)
		{
			Global.Instance._GameData._isOtherWorldFromIncomeRanking = false;
			PopupManager.Instance.Show<PopupIncomeRanking>(PopupManager.PopupType.IncomeRanking, Define.PopupAnimation.Open, true).InitPopup();
		}

		UpdateFacilityList();
		UpdateTownInfo();
		UpdateExtendAble();
		UpdateMoneyInfo();

		EnterSceneEnd();
	}

	/// <summary>
	/// True when the next town level's honor, industry and item needs are all met.
	/// </summary>
	public static bool ExtendAble()
	{
		DesignTown newTownData = TableManager.Instance.GetTown(Global.Instance.GetInventory().GetTownState(true)._townId + 1);
		if (newTownData == null)
			return false;

		if (0 < newTownData._needHonor && TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint)._index < newTownData._needHonor)
			return false;

		if (0 < newTownData._needIndustry)
		{
			Industry industry = Global.Instance.GetInventory().GetIndustry(newTownData._needIndustry);
			if (industry == null || !industry._isEnable)
				return false;
		}

		// Counted as CheckConsume counts them: enchanted or magic equipment does not count.
		foreach (KeyValuePair<int, int> need in newTownData._needChangeItemList)
		{
			if (need.Key > 0 && need.Value > 0 && Global.Instance.GetInventory().GetItemCountNotEnchantMagic(need.Key) < need.Value)
				return false;
		}
		return true;
	}

	public void UpdateMoneyInfo()
	{
		_globalTop.UpdateTop();
	}

	public void UpdateTownInfo()
	{
		TownState townState = Global.Instance.GetInventory().GetTownState(true);
		DesignTown tableTown = TableManager.Instance.GetTown(townState._townId);
		_townIcon.atlas = ResManager.GetAtlas(tableTown._folder, tableTown._atlas);
		_townIcon.spriteName = tableTown._image;

		// An empty custom name shows the table name of the town.
		_townName.text = string.IsNullOrEmpty(townState._townName) ? TableManager.String(tableTown._name) : townState._townName;
	}

	public void UpdateExtendAble()
	{
		_extendNew.SetActive(ExtendAble());
	}

	/// <summary>
	/// The pub card's "New" mark shows while the pub's list is due for a refresh.
	/// </summary>
	public void UpdatePubNew()
	{
		DesignFacility facilityPub = TableManager.Instance.GetFacilityPub();
		Town town = Global.Instance.GetInventory().GetTownFacility(facilityPub._index);
		GameObject card = _facilityList.Find(obj => obj.name.Equals(town._slot.ToString()));
		if (town._idx != 0 && card != null)
		{
			card.transform.Find("New").gameObject.SetActive(Global.Instance.GetInventory().isPubUpdate());
		}
	}

	/// <summary>
	/// Rebuilds the slots up to the town level's _maxFacility: a card (named by its slot) for each
	/// facility, an empty base elsewhere.
	/// </summary>
	public void UpdateFacilityList()
	{
		DesignTown tableTown = TableManager.Instance.GetTown(Global.Instance.GetInventory().GetTownState(true)._townId);

		foreach (GameObject facilityObj in _facilityList)
		{
			// Gone at once, so the new cards of the same names are the only ones found.
			Object.DestroyImmediate(facilityObj);
		}
		_facilityList.Clear();

		GameObject prefabFacility = ResManager.GetObject("Town/", "Prefab_Town_Facility");
		GameObject prefabBase = ResManager.GetObject("Town/", "Prefab_Town_BuildBase");

		foreach (KeyValuePair<short, GameObject> pair in _facilityPosList)
		{
			if (pair.Key > tableTown._maxFacility)
				continue;

			GameObject facilityObj = null;
			Town town = Global.Instance.GetInventory().GetTownFacility(pair.Key);
			if (town._idx != 0)
			{
				facilityObj = NGUITools.AddChild(pair.Value, prefabFacility);
				facilityObj.name = pair.Key.ToString();

				DesignFacility tableFacility = TableManager.Instance.GetFacility(town._facilityId);
				UISprite icon = facilityObj.transform.Find("Icon").GetComponent<UISprite>();
				icon.atlas = ResManager.GetAtlas(tableFacility._folder, tableFacility._atlas);
				icon.spriteName = tableFacility._image;
				icon.flip = (0 == town._direction) ? UIBasicSprite.Flip.Nothing : UIBasicSprite.Flip.Horizontally;

				facilityObj.transform.Find("Name").GetComponent<UILabel>().text = TableManager.String(tableFacility._name);

				// _period counts the turns since the last reward; the reward is due after _rewardTurn.
				facilityObj.transform.Find("Reward").gameObject.SetActive(0 < tableFacility._rewardTurn && tableFacility._rewardTurn <= town._period);
				facilityObj.transform.Find("New").gameObject.SetActive(false);

				facilityObj.AddComponent<FacilityMenu>().Init(FacilityMenu.Type.Town);
			}
			else
			{
				facilityObj = NGUITools.AddChild(pair.Value, prefabBase);
				facilityObj.name = "Empty";
				SceneDirector.BuildButtonMessage(facilityObj, this, "SelectEmpty");
			}
			_facilityList.Add(facilityObj);
		}

		UpdatePubNew();
	}

	public void FacilityRotate(short slot)
	{
		Town town = Global.Instance.GetInventory().GetTownFacility(slot);
		GameObject facilityObj = _facilityList.Find(obj => obj.name.Equals(slot.ToString()));
		if (facilityObj == null)
			return;

		UISprite icon = facilityObj.transform.Find("Icon").GetComponent<UISprite>();
		icon.flip = (0 == town._direction) ? UIBasicSprite.Flip.Nothing : UIBasicSprite.Flip.Horizontally;

		GameObject flipObj = NGUITools.AddChild(facilityObj, ResManager.GetObject("FxData/", "Prefab_Fx_Teleport_Flip"));
		flipObj.AddComponent<AnimationSequence>().PlaySequence("FxDestroy");
	}

	/// <summary>
	/// Plays the teleport effect on the cards that moved (the list is already rebuilt).
	/// </summary>
	public void FacilityMove(List<short> slotList)
	{
		GameObject prefabMove = ResManager.GetObject("FxData/", "Prefab_Fx_Teleport_Out");
		foreach (short slot in slotList)
		{
			GameObject facilityObj = _facilityList.Find(obj => obj.name.Equals(slot.ToString()));
			if (facilityObj == null)
				continue;

			GameObject moveObj = NGUITools.AddChild(facilityObj, prefabMove);
			moveObj.AddComponent<AnimationSequence>().PlaySequence("FxDestroy");
		}
	}

	void UpdateEditorMode(EditorMode mode)
	{
		_editorMode = mode;
		for (EditorMode i = EditorMode.Off; i < EditorMode.Size; i++)
		{
			_editorModeForm.Find(i.ToString()).gameObject.SetActive(_editorMode == i);
		}
	}

	public SelectMode GetSelectMode()
	{
		return _selectMode;
	}

	/// <summary>
	/// BuildSelect (selectFacility = facility id) offers the empty slots, MoveSelect (selectFacility
	/// = slot of the facility) every slot; each offered slot gets a "PosSelect" base with a
	/// FacilitySelect. None removes them.
	/// </summary>
	public void SetSelectMode(SelectMode mode, int selectFacility = 0)
	{
		_selectMode = mode;
		_selectFacility = selectFacility;
		_cancelSelect.SetActive(SelectMode.None != mode);

		DesignTown tableTown = TableManager.Instance.GetTown(Global.Instance.GetInventory().GetTownState(true)._townId);
		GameObject prefabBase = ResManager.GetObject("Town/", "Prefab_Town_BuildBase");

		foreach (KeyValuePair<short, GameObject> pair in _facilityPosList)
		{
			Transform posSelect = pair.Value.transform.Find("PosSelect");
			if (posSelect != null)
			{
				// Renamed and destroyed at the frame's end: the pressed PosSelect may still be
				// running its click.
				posSelect.name = "Removed";
				Object.Destroy(posSelect.gameObject);
			}

			Transform empty = pair.Value.transform.Find("Empty");
			if (SelectMode.None == mode || pair.Key > tableTown._maxFacility)
			{
				if (empty != null)
					empty.gameObject.SetActive(true);
				continue;
			}

			if (SelectMode.BuildSelect == mode && Global.Instance.GetInventory().GetTownFacility(pair.Key)._idx != 0)
				continue;

			if (empty != null)
				empty.gameObject.SetActive(false);

			GameObject obj = NGUITools.AddChild(pair.Value, prefabBase);
			obj.name = "PosSelect";
			obj.AddComponent<FacilitySelect>().Init(FacilitySelect.Type.Town);
		}
	}

	public void SelectPosition(short position)
	{
		if (SelectMode.BuildSelect == _selectMode)
		{
			// Index 0 asks the server for a new level 1 facility, as the facility shop sends it.
			WWWBuildFacility www = WebConnector.Instance.Add<WWWBuildFacility>();
			www._inputParam._data._idx = 0;
			www._inputParam._data._slot = position;
			www._inputParam._data._facilityId = _selectFacility;
			www._inputParam._data._level = 1;
			www.Req();
		}
		else if (SelectMode.MoveSelect == _selectMode && (short)_selectFacility != position)
		{
			// A move onto an occupied slot swaps the two facilities.
			WWWFacilityMove www = WebConnector.Instance.Add<WWWFacilityMove>();
			www._inputParam._beforeSlot = (short)_selectFacility;
			www._inputParam._afterSlot = position;
			www.Req();
		}

		SetSelectMode(SelectMode.None);
	}

	/// <summary>
	/// A tap on an empty base opens the facility shop for that slot (the base's great-grandparent
	/// is the slot object).
	/// </summary>
	void SelectEmpty(UIButton btn)
	{
		if (Global.Instance._GameData._expeditionInfo._isExpedition)
		{
			InstanceMsg.Instance.AddMsg(60485, InstanceMsg.Position.Top, 1f);
			return;
		}

		short slot = short.Parse(btn.transform.parent.parent.parent.gameObject.name);
		PopupFacilityShop popup = PopupManager.Instance.Show<PopupFacilityShop>(PopupManager.PopupType.FacilityShop, Define.PopupAnimation.Open, true);
		popup.InitPopup(slot);
	}

	void Message(UIButton btn)
	{
		// While a slot is being picked, any other button only cancels the pick.
		if (SelectMode.None != _selectMode)
		{
			SetSelectMode(SelectMode.None);
			return;
		}

		if (btn.gameObject.name.Equals("Close"))
		{
			SceneDirector.ChangeScene("World", SceneDirector.LoadingType.Normal);
		}
		else if (Global.Instance._GameData._expeditionInfo._isExpedition)
		{
			InstanceMsg.Instance.AddMsg(60485, InstanceMsg.Position.Top, 1f);
		}
		else if (btn.gameObject.name.Equals("ChangeName"))
		{
			// The typed name is sent (an empty one refused, as PopupNameInput refuses it); the
			// reply's name is shown by UpdateTownInfo.
			string name = btn.transform.parent.Find("Input").GetComponent<UIInput>().value;
			if (name.Length == 0)
			{
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(54864));
				return;
			}
			WWWChangeTownName www = WebConnector.Instance.Add<WWWChangeTownName>();
			www._inputParam._townName = name;
			www._reqButton = btn;
			www.Req();
		}
		else if (btn.gameObject.name.Equals("Build"))
		{
			PopupFacilityShop popup = PopupManager.Instance.Show<PopupFacilityShop>(PopupManager.PopupType.FacilityShop, Define.PopupAnimation.Open, true);
			popup.InitPopup();
		}
		else if (btn.gameObject.name.Equals("LevelUp"))
		{
			PopupTownLevelUp popup = PopupManager.Instance.Show<PopupTownLevelUp>(PopupManager.PopupType.TownLevelUp, Define.PopupAnimation.Open, true);
			popup.InitPopup();
		}
		else if (btn.gameObject.name.Equals("Character"))
		{
			PopupTownCharacter popup = PopupManager.Instance.Show<PopupTownCharacter>(PopupManager.PopupType.TownCharacter, Define.PopupAnimation.Open, true);
			popup.InitPopup();
		}
		else if (btn.gameObject.name.Equals("StatInfo"))
		{
			PopupTownStatInfo popup = PopupManager.Instance.Show<PopupTownStatInfo>(PopupManager.PopupType.TownStatInfo, Define.PopupAnimation.Open, true);
			popup.InitPopup();
		}
		else if (btn.gameObject.name.Equals("Ranking"))
		{
			PopupIncomeRanking popup = PopupManager.Instance.Show<PopupIncomeRanking>(PopupManager.PopupType.IncomeRanking, Define.PopupAnimation.Open, true);
			popup.InitPopup();
		}
		else if (btn.transform.parent != null && btn.transform.parent.name.Equals("EditorMode"))
		{
			// The shown button is the current mode; a tap switches to the other one.
			UpdateEditorMode(btn.gameObject.name.Equals("On") ? EditorMode.Off : EditorMode.On);
		}
	}
}
