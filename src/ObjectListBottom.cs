/*
 * Shows a scrollable list of character, monster or item cards at the bottom of a screen and tracks
 * which cards the player has selected. init stores the card type and selection limits, finds its
 * child objects by name and calls InitList. InitList builds _viewList from the inventory, filters
 * it and rebuilds the wrap content. When the list is not empty, a short opening animation shows up
 * to nine cards before the scroll view returns. Card taps toggle entries in _selectList up to
 * _maxSelectCount and report each change through the select delegate; the filter buttons reset the
 * filters and call InitList again.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class ObjectListBottom : MonoBehaviour {
	/// <summary>
	/// Chooses the character, monster or item branch everywhere, through the enum ranges tested in
	/// isCharacterType, isMonsterType and isItemType.
	/// </summary>
	BaseCard.CardType _cardType = BaseCard.CardType.Card_Size;
	public delegate void selectDelegate( BaseObject data, bool isSelect );
	protected selectDelegate _selectDelegate = null;
	
	private GameObject _prefabCard = null;
	private UIScrollView _scrollView = null;
	private UIWrapContentReBase _wrapContent = null;
	private GameObject _openEffect = null;
	private GameObject _noCharacter = null;
	private GameObject _noMonster = null;
	private GameObject _noOtherWorldNoCharacter = null;
	private Transform _jobButton = null;
	/// <summary>
	/// Cards currently listed; UpdateList reads it by index, so it must be rebuilt before the wrap
	/// content is set up again.
	/// </summary>
	private List<BaseObject> _viewList = new List<BaseObject>();
	/// <summary>
	/// Selected objects keyed by their _idx; it is never cleared when InitList runs, so selections
	/// outlast filter changes.
	/// </summary>
	public Dictionary<long, BaseObject> _selectList = new Dictionary<long, BaseObject>();
	private int _maxSelectCount = 0;
	private Inventory.CharacterListSort _sort = Inventory.CharacterListSort.None;
	private bool _isDeploySkip = false;
	/// <summary>
	/// The four _notSkip ids are passed unchanged to the inventory's deploy checks in InitList.
	/// </summary>
	private long _notSkipDungeonIdx = 0;
	private long _notSkipEssenceIdx = 0;
	private long _notSkipCampIdx = 0;
	private long _notSkipGuardpostIdx = 0;
	/// <summary>
	/// Fight-type filter chosen with the job buttons; 0 lists every fight type.
	/// </summary>
	private byte _filterFightType = 0;
	private RegistrationParam _registrationInfo = null;
	
	public BaseCardToolTip _toolTipScript = null;
	private bool _isCardAnimation = false;
	private Transform _monsterFilterRoot = null;
	private Transform _condButton = null;
	private ButtonGroup _condButtonGroup = null;
	private Transform _attrButton = null;
	private ButtonGroup _attrButtonGroup = null;
	public DesignDimensionEvent _designDimensionEvent = null;
	public DesignFragment _designFragment = null;
	
	/// <summary>
	/// Stores its settings before doing any lookups, so that InitList at the end sees the sort,
	/// deploy-skip and registration values. Each Find here expects the named child to exist; a
	/// missing one throws.
	/// </summary>
	public void init(BaseCard.CardType cardType, int maxSelectCount, selectDelegate selectDelegate, Inventory.CharacterListSort sort=Inventory.CharacterListSort.None, bool isDeploySkip=false, long notSkipDungeonIdx=0, long notSkipEssenceIdx=0, long notSkipCampIdx = 0, long notSkipGuardpostIdx = 0) {
		_cardType = cardType;
		_maxSelectCount = maxSelectCount;
		_selectDelegate = selectDelegate;
		_sort = sort;
		_isDeploySkip = isDeploySkip;
		_notSkipDungeonIdx = notSkipDungeonIdx;
		_notSkipEssenceIdx = notSkipEssenceIdx;
		_notSkipCampIdx = notSkipCampIdx;
		_notSkipGuardpostIdx = notSkipGuardpostIdx;
		
		Transform parent = transform.Find("ScrollView");
		_scrollView = parent.GetComponent<UIScrollView>();
		_wrapContent = parent.transform.Find("Grid").GetComponent<UIWrapContentReBase>();
		
		_openEffect = transform.Find("OpenEffect").gameObject;
		_noCharacter = transform.Find("NoCharacter").gameObject;
		_noMonster = transform.Find("NoMonster").gameObject;
		_noOtherWorldNoCharacter = transform.Find("OtherWorldNoCharacter").gameObject;
		SceneDirector.BuildButtonMessage(transform.Find("TopButton").gameObject, this, "Message");
		
		_jobButton = transform.Find("JobButton");
		// The job filter row only appears for character or monster lists sorted by attack;
		// otherwise _filterFightType stays 0.
		if ((isCharacterType() || isMonsterType()) && sort == Inventory.CharacterListSort.Attack) {
			_jobButton.gameObject.SetActive(true);
			SceneDirector.BuildButtonMessage(_jobButton.gameObject, this, "JobMessage");
		} else {
			_jobButton.gameObject.SetActive(false);
		}
		
		_monsterFilterRoot = transform.Find("MonsterFilter");
		_monsterFilterRoot.gameObject.SetActive(false);
		_condButton = _monsterFilterRoot.Find("Condition");
		_condButton.gameObject.SetActive(false);
		_attrButton = _monsterFilterRoot.Find("Attribute");
		_attrButton.gameObject.SetActive(false);
		// The filter button groups exist only for this card type. In other cases they stay null,
		// and InitList passes 1 for both filter values.
		if (_cardType == BaseCard.CardType.Monster_Dungeon_SelectItem) {
			_monsterFilterRoot.gameObject.SetActive(true);
			_condButtonGroup = new ButtonGroup();
			// Restores the condition filter saved in global game data, so the choice is kept
			// between openings; 0 means nothing was saved.
			_condButtonGroup.Inititalize(_condButton, 6, true, true, true, (0 != Global.Instance._GameData._dungeonMonsterConditionFilter));	
			if(0 != Global.Instance._GameData._dungeonMonsterConditionFilter ){
				_condButtonGroup.Set(Global.Instance._GameData._dungeonMonsterConditionFilter, true);
			}
			SceneDirector.BuildButtonMessage(_condButton.gameObject, this, "CondMessage");
			
			_attrButtonGroup = new ButtonGroup();
			_attrButtonGroup.Inititalize(_attrButton, 6, true, true, true, (0 != Global.Instance._GameData._dungeonMonsterAttributeFilter));	
			if(0 != Global.Instance._GameData._dungeonMonsterAttributeFilter){
				_attrButtonGroup.Set(Global.Instance._GameData._dungeonMonsterAttributeFilter, true);
			}
			SceneDirector.BuildButtonMessage(_attrButton.gameObject, this, "AttrMessage");
		}
		
		InitList();
	}
	
	/// <summary>
	/// Sets _registrationInfo before calling the main init, because that call ends in InitList,
	/// which uses it. The deploy-skip arguments are not passed, so they keep their defaults.
	/// </summary>
	public void init(BaseCard.CardType cardType, int maxSelectCount, selectDelegate selectDelegate, RegistrationParam registrationInfo, Inventory.CharacterListSort sort=Inventory.CharacterListSort.None) {
		_registrationInfo = registrationInfo;
		init( cardType, maxSelectCount, selectDelegate, sort);
	}
	
	
	/// <summary>
	/// Rebuilds _viewList from scratch with the current filters. It hides every empty-list message
	/// first and shows at most one again.
	/// </summary>
	void InitList() {
		
		_noCharacter.SetActive(false);
		_noMonster.SetActive(false);
		_noOtherWorldNoCharacter.SetActive(false);
		
		if (isCharacterType()) {
			_prefabCard = ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard"); 
			List<BaseObject> list = new List<BaseObject>();
			// Copies the inventory list into a new list so that the removals below change only
			// this local list.
			list.AddRange( Global.Instance.GetInventory().getCharacterList(_sort) );
			if (_filterFightType != 0) {
				DesignCharacter chara = null;
				// Loops backward so that removing an entry does not shift the entries still to be
				// checked. Characters with no design data are kept.
				for (int i=list.Count-1; i >= 0; i--) {
					BaseObject obj = list[i];
					chara = (obj as Character).getDesignData();
					if (chara == null) { continue; }
					if (chara._fightType != _filterFightType) {
						list.Remove(obj);
					}
				}
			}
			// 埋め込む対象がセットされている場合
			if( _registrationInfo != null ){
				// 登録対象に含まれないキャラを除外
				for (int i=list.Count-1; i >= 0; i--) {
					BaseObject obj = list[i];
					// When a registration target is set, only characters whose ids are in its
					// character list stay.
					if( !_registrationInfo._registrationData._characterList.Contains(obj._idx) ){
						list.Remove(obj);
					}
				}
			}
			
			
			if (_isDeploySkip) {
				for (int i=list.Count-1; i >= 0; i--) {
					BaseObject obj = list[i];
					// For town selection, a character is removed when it has a dungeon, an
					// essence, or any of the listed activity states. Other types use
					// isCharacterDeploy together with the _notSkip ids.
					if( _cardType == BaseCard.CardType.Character_Town_SelectItem ){
						Dungeon dungeonData = Global.Instance._GameData._inventory.getCharacterDungeon(obj._idx);
						if( dungeonData != null ){
							list.Remove(obj);
						}
						// つぼみ管理
						Essence essenceData = Global.Instance.GetInventory().getCharacterEssence(obj._idx);
						if( essenceData != null ){
							list.Remove(obj);
							// 行動制限
						}else if( Global.Instance._GameData._inventory.isCharacterExplore(obj._idx) ){
							list.Remove(obj);
						}else if( Global.Instance._GameData._inventory.isCharacterCampExplore(obj._idx) ){
							list.Remove(obj);
						}else if( Global.Instance._GameData._inventory.isCharacterWatchHouseExplore(obj._idx) ){
							list.Remove(obj);
						}else if( Global.Instance._GameData._inventory.isCharacterSanctum(obj._idx) ){
							list.Remove(obj);
						}else if( Global.Instance._GameData._inventory.isCharacterSuppressor(obj._idx) ){
							list.Remove(obj);
						}else if( Global.Instance._GameData._inventory.isCharacterEventEssence(obj._idx) ){
							list.Remove(obj);
						}
						else if (Global.Instance._GameData._inventory.isCharacterEventEssenceInvite(obj._idx)){ 
							list.Remove(obj);
						}
					}else{
						// ダンジョン配置
						if( Global.Instance._GameData._inventory.isCharacterDeploy(obj._idx, _notSkipDungeonIdx, _notSkipEssenceIdx,_notSkipCampIdx,_notSkipGuardpostIdx) ){
							list.Remove(obj);
							// 行動制限
						}else if( Global.Instance._GameData._inventory.isCharacterExplore(obj._idx) ){
							list.Remove(obj);
						}else if( Global.Instance._GameData._inventory.isCharacterSanctum(obj._idx) ){
							list.Remove(obj);
						}else if( Global.Instance._GameData._inventory.isCharacterSuppressor(obj._idx) ){
							list.Remove(obj);
						}else if( Global.Instance._GameData._inventory.isCharacterEventEssence(obj._idx) ){
							list.Remove(obj);
						}
						else if (Global.Instance._GameData._inventory.isCharacterEventEssenceInvite(obj._idx)){ 
							list.Remove(obj);
						}
					}
				}
			}
			
			// 残り時間の更新
			foreach (BaseObject item in (new List<BaseObject>(list))) {
				if (_cardType == BaseCard.CardType.Character_Town_SelectItem) {
					DesignCharacter chara = TableManager.Instance.GetDesignCharacter(item._designId);
					DesignCharacterJob job = TableManager.Instance.GetDesignCharacterJob(chara._job);
					// Town selection keeps only job type 3; battle and registration selection keep
					// only job type 1.
					if (job._type != 3) {
						list.Remove(item);
					}
				} else if (_cardType == BaseCard.CardType.Character_Battle_SelectItem) {
					DesignCharacter chara = TableManager.Instance.GetDesignCharacter(item._designId);
					DesignCharacterJob job = TableManager.Instance.GetDesignCharacterJob(chara._job);
					if (job._type != 1) {
						list.Remove(item);
					}
				} else if (_cardType == BaseCard.CardType.Character_Registration_SelectItem) {
					DesignCharacter chara = TableManager.Instance.GetDesignCharacter(item._designId);
					DesignCharacterJob job = TableManager.Instance.GetDesignCharacterJob(chara._job);
					if (job._type != 1) {
						list.Remove(item);
					}
					// 殿は除去
					if (chara._isLord) {
						list.Remove(item);
						continue;
					}
					// Stores each character's wait-battle limit for the check in SelectObject.
					// With no record, the default DateTime is stored, which is far in the past and
					// so never blocks selection.
					WaitBattleTimeData wbtData = Global.Instance.GetInventory().GetWaitBattleTime(item._idx);
					if (wbtData != null) {
						(item as Character)._waitBattleTime = wbtData._limitTime;
					} else {
						(item as Character)._waitBattleTime = new DateTime();
					}
				} else if (_cardType == BaseCard.CardType.Character_Registration_BattleSelectItem) {
					//駐屯地の登録キャラに含まれるかを確認
					CharacterRegistrationData registrationData = Global.Instance.GetInventory().GetOtherTownParam()._registrationData;
					bool isLord = false;
					foreach (long chara in registrationData._characterList) {
						if (chara == item._idx) {
							isLord = true;
						}
					}
					if (!isLord) {
						list.Remove(item);
						continue;
					}
					WaitBattleTimeData wbtData = Global.Instance.GetInventory().GetWaitBattleTime(item._idx);
					if (wbtData != null) {
						(item as Character)._waitBattleTime = wbtData._limitTime;
					} else {
						(item as Character)._waitBattleTime = new DateTime();
					}
				}
			}

			_viewList = list;
			if (_viewList.Count == 0) {
				// Which empty message appears depends on whether the current scene is an
				// OtherWorldScene.
				if (SceneDirector.GetCurScene () is OtherWorldScene) {
					_noOtherWorldNoCharacter.SetActive (true);
				} else {
					_noCharacter.SetActive (true);
				}
			}
		} else if (isMonsterType()) {
			_prefabCard = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");
			List<BaseObject> list = new List<BaseObject>();
			if (_cardType == BaseCard.CardType.Monster_Dungeon_SelectItem) {
				// Dungeon selection passes the condition and attribute values from the button
				// groups, or 1 when a group is null. Battle-ready lists use attack sort.
				list.AddRange( Global.Instance.GetInventory().getMonsterList(Inventory.MonsterListSort.Management, _condButtonGroup == null ? (byte)1 : _condButtonGroup.Get(), _attrButtonGroup == null ? (byte)1 : _attrButtonGroup.Get()) );
			} else if (_cardType == BaseCard.CardType.Monster_Battle_Ready) {
				list.AddRange( Global.Instance.GetInventory().getMonsterList(Inventory.MonsterListSort.Attack, 1, 1) );
			} else {
				list.AddRange( Global.Instance.GetInventory().getMonsterList(Inventory.MonsterListSort.None, 1, 1) );
			}
			if (_filterFightType != 0) {
				DesignMonster mons = null;
				for (int i=list.Count-1; i >= 0; i--) {
					BaseObject obj = list[i];
					mons = (obj as Monster).getDesignData();
					if (mons == null) { continue; }
					if (mons._fightType != _filterFightType) {
						list.Remove(obj);
					}
				}
			}
			
			if (_isDeploySkip) {
				for (int i=list.Count-1; i >= 0; i--) {
					BaseObject obj = list[i];
					// Monsters use the same deploy-skip rule with only the dungeon and essence
					// ids.
					if( Global.Instance._GameData._inventory.isMonsterDeploy(obj._idx, _notSkipDungeonIdx, _notSkipEssenceIdx) ){
						list.Remove(obj);
					}
				}
			}
			
			_viewList = list;
			if( _viewList.Count == 0 ){ _noMonster.SetActive(true); }
		} else if (isItemType()) {
			_prefabCard = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
			// Items are listed exactly as the inventory returns them, with no copy, no filters and
			// no empty message.
			_viewList = Global.Instance.GetInventory().getItemList();
		}

		UpdateViewList();
		
		if (_viewList.Count > 0) {
			// The animation hides the scroll view, and EndCardAnimation rebuilds it again when the
			// sequence finishes.
			StartCardAnimation();
		}
	}

	public void SetMaxCount(int count){
		_maxSelectCount = count;
	}

	/// <summary>
	/// Sizes the wrap content to _viewList.Count, with UpdateList filling each slot. Every card
	/// under the grid is wired to SelectObject.
	/// </summary>
	private void UpdateViewList()
	{
		Util.SetupWrapContentItem(_scrollView, _prefabCard, _viewList.Count, new UIWrapContent.OnInitializeItem(UpdateList));
		
		SceneDirector.BuildButtonMessage(_wrapContent.gameObject, this, "SelectObject");
	}
	
	/// <summary>
	/// Fills the nine effect slots with the first nine entries, clearing every slot first, so slots
	/// beyond the list length stay empty. For a list of 4, slots 5 to 9 are only cleared.
	/// </summary>
	public void StartCardAnimation()
	{
		_isCardAnimation = true;
		
		// エフェクトからの配置替え
		_openEffect.SetActive(true);
		_scrollView.gameObject.SetActive(false);
		GameObject obj = null;
		
		GameObject grid = _openEffect.transform.Find("Grid").gameObject;
		Transform slot = null;
		for (int i=0; i<9; i++) {
			slot = grid.transform.Find("Slot"+(i+1));
			Util.RemoveChild(slot, true);
			if (i >= _viewList.Count) { continue; }
			
			obj = NGUITools.AddChild(slot.gameObject, _prefabCard);
			BaseCard card = null;
			if( isCharacterType() ){
				card = obj.GetComponent<CharacterCard>();
			}else if( isMonsterType() ){
				card = obj.GetComponent<MonsterCard>();
			}else if( isItemType() ){
				card = obj.GetComponent<ItemCard>();
			}
			card.setCard(_viewList[i], _cardType, false, _toolTipScript);
			if (_designDimensionEvent != null) {
				card.setChildProhibitionCondition(_designDimensionEvent._startCondition);
			} else if (_designFragment != null) {
				card.setChildProhibitionCondition(_designFragment._startCondition);
			}
		}
		
		AnimationSequence seq = _openEffect.GetComponent<AnimationSequence>();
		// Removes any earlier sequence and stops a running clip, so that a restart begins cleanly
		// and only one completion callback fires.
		if (seq != null) { Destroy(seq); }
		
		Animation anim = _openEffect.GetComponent<Animation>();
		if (anim.isPlaying) { anim.Stop(); }
		seq = _openEffect.AddComponent<AnimationSequence>();
		seq.PlaySequence("Popup_FastSearch_Card", EndCardAnimation);
	}
	
	/// <summary>
	/// Called when the sequence ends. It restores the scroll view and rebuilds the list, since the
	/// view may have changed while hidden.
	/// </summary>
	private void EndCardAnimation(GameObject obj)
	{
		_isCardAnimation = false;
		_openEffect.SetActive(false);
		_scrollView.gameObject.SetActive(true);
		UpdateViewList();
	}
	
	public bool IsCardAnimation()
	{
		// While the object is inactive in the hierarchy, this reports false, so UnSelect is not
		// blocked then.
		if (!gameObject.activeInHierarchy) { return false; }
		
		return _isCardAnimation;
	}

	void Message(UIButton btn) {
		if (btn.gameObject.name.Equals("UseHide") == true) {
		}
	}
	
	/// <summary>
	/// The parent's name gives the fight type: "All" stands for 0, and any other name must be a
	/// number that byte.Parse accepts.
	/// </summary>
	void JobMessage(UIButton btn)
	{
		if (btn.transform.parent == null) { return; }
		string name = btn.transform.parent.gameObject.name;
		byte type = 0;
		if (name.Equals("All")) {
			type = 0;
		} else {
			type = byte.Parse(name);
		}
		// Pressing the active filter again does nothing and does not rebuild the list.
		if (_filterFightType == type) { return; }
		_filterFightType = type;
		// チェックの更新
		Transform child = null;
		// Compares each child's position with the type, so child i must be the button for type i,
		// with "All" first at position 0.
		for (int i=0; i<_jobButton.childCount; i++) {
			child = _jobButton.GetChild(i);
			child.Find("On").gameObject.SetActive((_filterFightType == i) ? true : false);
			child.Find("Off").gameObject.SetActive((_filterFightType != i) ? true : false);
		}
		InitList();
	}
	
	// 魔獣フィルタに対する処理
	void CondMessage(UIButton btn) 	{
		if (btn.transform.parent == null) { return; }
		if (btn.transform.parent.parent == null) { return; }
		if (btn.transform.parent.parent.name.Equals("Condition") == false) { return; }
		if (btn.transform.parent.parent.parent == null) { return; }
		if (btn.transform.parent.parent.parent.name.Equals("MonsterFilter") == false) { return; }

		if( btn.transform.parent.name.Equals("All") ){
			// Passes true when the pressed object is named "Off". The group's resulting value is
			// then saved globally and the list is rebuilt.
			_condButtonGroup.Set(0, btn.transform.name.Equals("Off") );
		}else{
			_condButtonGroup.Set(int.Parse(btn.transform.parent.name), btn.transform.name.Equals("Off") );
		}

		Global.Instance._GameData._dungeonMonsterConditionFilter = _condButtonGroup.Get();

		InitList();
	}
	
	/// <summary>
	/// Works like CondMessage for the attribute group and its saved global value.
	/// </summary>
	void AttrMessage(UIButton btn) {
		if (btn.transform.parent == null) { return; }
		if (btn.transform.parent.parent == null) { return; }
		if (btn.transform.parent.parent.name.Equals("Attribute") == false) { return; }
		if (btn.transform.parent.parent.parent == null) { return; }
		if (btn.transform.parent.parent.parent.name.Equals("MonsterFilter") == false) { return; }

		if( btn.transform.parent.name.Equals("All") ){
			_attrButtonGroup.Set(0, btn.transform.name.Equals("Off") );
		}else{
			_attrButtonGroup.Set(int.Parse(btn.transform.parent.name), btn.transform.name.Equals("Off") );
		}
		
		Global.Instance._GameData._dungeonMonsterAttributeFilter = _attrButtonGroup.Get();
		
		InitList();
	}
	
	/// <summary>
	/// Fills one recycled slot. realIndex can be negative, so its absolute value is used as the
	/// list index; a realIndex of -3 shows entry 3.
	/// </summary>
	void UpdateList(GameObject obj, int wrapIndex, int realIndex)
	{
		int count = Mathf.Abs(realIndex);
		
		BaseCard card = null;
		if( isCharacterType() ){
			card = obj.GetComponent<CharacterCard>();
		}else if( isMonsterType() ){
			card = obj.GetComponent<MonsterCard>();
		}else if( isItemType() ){
			card = obj.GetComponent<ItemCard>();
		}
		
		// Names the slot with its list index, and slots past the end of the list are hidden.
		obj.name = count.ToString();
		if (count < _viewList.Count) {
			card.gameObject.SetActive(true);
			card.setCard(_viewList[count], _cardType, false, _toolTipScript);
			// Restores the selected state from _selectList because slots are reused while
			// scrolling.
			card.Select(_selectList.ContainsKey(_viewList[count]._idx));
			if (_designDimensionEvent != null) {
				card.setChildProhibitionCondition(_designDimensionEvent._startCondition);
			} else if (_designFragment != null) {
				card.setChildProhibitionCondition(_designFragment._startCondition);
			}
		} else {
			card.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Toggles the tapped card. Deselecting always works; selecting works only while fewer than
	/// _maxSelectCount entries are held. Both paths call the delegate with the new state.
	/// </summary>
	void SelectObject(UIButton btn)
	{
		BaseCard card = null;
		if( isCharacterType() ){
			card = btn.gameObject.GetComponent<CharacterCard>();
		}else if( isMonsterType() ){
			card = btn.gameObject.GetComponent<MonsterCard>();
		}else if( isItemType() ){
			card = btn.gameObject.GetComponent<ItemCard>();
		}

		if( isCharacterType() ){
			if( _cardType == BaseCard.CardType.Character_Registration_SelectItem ||
			    _cardType == BaseCard.CardType.Character_Registration_BattleSelectItem ){
				Character chara = card._data as Character;
				// Compares the stored wait time with UTC plus nine hours. A wait time of 12:00
				// against a shifted now of 11:30 leaves 1800 seconds, so the tap is refused with a
				// message.
				TimeSpan span = chara._waitBattleTime - DateTime.UtcNow.AddHours(9d);
				if (span.TotalSeconds > 0d) {
					InstanceMsg.Instance.AddMsg( TableManager.String( 53687 ), InstanceMsg.Position.Center, 1.0f );
					return;
				}
			}
		}

		
		if ( _selectList.ContainsKey( card._data._idx )) {
			_selectList.Remove( card._data._idx );
			card.Select(false);
			if( _selectDelegate != null ){ _selectDelegate(card._data, false); }
		} else if (_selectList.Count < _maxSelectCount) {
			_selectList.Add( card._data._idx, card._data );
			card.Select(true);
			if( _selectDelegate != null ){ _selectDelegate(card._data, true); }
		} else {
			if( _cardType == BaseCard.CardType.Monster_Dungeon_SelectItem ){
				InstanceMsg.Instance.AddMsg( TableManager.String( 53525 ), InstanceMsg.Position.Center, 1.0f );
			}else if( _cardType == BaseCard.CardType.Character_Town_SelectItem ){
				InstanceMsg.Instance.AddMsg( TableManager.String( 53523 ), InstanceMsg.Position.Center, 1.0f );
			}else if( _cardType == BaseCard.CardType.Character_Registration_SelectItem ){
				InstanceMsg.Instance.AddMsg( TableManager.String( 53682 ), InstanceMsg.Position.Center, 1.0f );
			}else{
				InstanceMsg.Instance.AddMsg( TableManager.String( 53526 ), InstanceMsg.Position.Center, 1.0f );
			}
		}
	}
	
	
	/// <summary>
	/// Selects by id without checking the limit or calling the delegate. It adds only objects the
	/// inventory finds for this card type, then refreshes the visible slots.
	/// </summary>
	public void Select(long idx)
	{
		if (_selectList.ContainsKey(idx) == false) {
			BaseObject obj = null;
			if( isCharacterType() ){
				obj = Global.Instance.GetInventory().GetCharacterDataOnlyOwner(idx);
			}else if( isMonsterType() ){
				obj = Global.Instance.GetInventory().GetMonsterDataOnlyOwner(idx);
			}else if( isItemType() ){
				obj = Global.Instance.GetInventory().GetItemData(idx);
			}
			
			if (obj != null) {
				_selectList.Add(idx, obj);
				_wrapContent.updateItem();
			}
		}
	}
	
	
	public void UnSelect(long idx)
	{
		// Ignored during the opening animation, when the scroll view is hidden.
		if (IsCardAnimation()) { return; }
		
		if (_selectList.ContainsKey(idx)) {
			_selectList.Remove(idx);
			_wrapContent.updateItem();
		}
	}
	
	
	/// <summary>
	/// Redraws visible slots, for example after outside changes to _selectList; it does nothing
	/// before init has run.
	/// </summary>
	public void UpdateWrapContent()
	{
		if (_wrapContent == null) { return; }
		_wrapContent.updateItem();
	}
	
	private bool isCharacterType()
	{
		// Relies on the enum's order: every type from Character_Normal through Character_Size
		// counts as a character type, both ends included.
		if (BaseCard.CardType.Character_Normal <= _cardType && _cardType <= BaseCard.CardType.Character_Size) {
			return true;
		}
		return false;
	}
	
	private bool isMonsterType()
	{
		if (BaseCard.CardType.Monster_Normal <= _cardType && _cardType <= BaseCard.CardType.Monster_Size) {
			return true;
		}
		return false;
	}
	
	private bool isItemType()
	{
		if (BaseCard.CardType.Item_Normal <= _cardType && _cardType <= BaseCard.CardType.Item_Size) {
			return true;
		}
		return false;
	}

	
	public UIScrollView getScrollView()
	{
		return _scrollView;
	}
	
	/// <summary>
	/// Sets the scroll and effect panels to the given depth. The tooltip depth is increased by it
	/// instead, so repeated calls add up.
	/// </summary>
	public void ChangeDepth(int depth)
	{
		_scrollView.panel.depth = depth;
		_toolTipScript._panelDepth += depth;
		_openEffect.GetComponent<UIPanel>().depth = depth;
	}
}
