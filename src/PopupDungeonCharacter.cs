/*
 * Shows a popup for assigning one character to a dungeon's single character slot, and previews
 * which resource and relic rewards that character could gather there. InitPopup builds the
 * scrolling character list, the selected-card slot and the reward grids, preselects the dungeon's
 * current occupant, then calls UpdateSelectCharacter. _infoCharacter is the shared state:
 * SelectCharacter, UnSelectCard and RefreshList change it and then call UpdateSelectCharacter to
 * redraw. Message reads the character back from the displayed card. On Setting it sends a deploy
 * request only when that choice differs from the dungeon's current slot.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupDungeonCharacter : PopupBase {

    /// <summary>
    /// _dungeon is the player's dungeon record, holding its slots and extension count;
    /// _designDungeon is its table row, holding the base and growth values used for reward levels.
    /// </summary>
    public Dungeon _dungeon;
    private DesignDungeon _designDungeon;

    private CharacterList _listScript;
    /// <summary>
    /// The chosen character, or null when the slot is empty; every redraw reads it.
    /// </summary>
    private Character _infoCharacter;
    private Transform _selectCharacterInfo;
    private CharacterCard _selectCharacter;
    private Transform _resourceForm;
    private Transform _relicForm;
    private CharacterCardToolTip _characterToolTip;

    /// <summary>
    /// Reward card objects spawned by the previous redraw, kept so the next redraw can destroy them
    /// before refilling the same slots.
    /// </summary>
    private List<GameObject> _resourceList = new List<GameObject>();
    private List<GameObject> _relicList = new List<GameObject>();

    /// <summary>
    /// When set, a changed Setting returns right after sending the request and does not close the
    /// popup.
    /// </summary>
    public bool _isOpenDungeonList = false;
    public long _selectIdx = 0;
    
    public void InitPopup(Dungeon dungeon, bool isOpenDungeonList = false) {

        _dungeon = dungeon;
        _designDungeon = dungeon.GetDesignDungeon();
        _isOpenDungeonList = isOpenDungeonList;

        GameObject objectList = ResManager.GetObject("Prefab/Object/", "Prefab_ObjectList");
        GameObject characterCard = ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard");

        // One tooltip component is shared with the list so the list's cards can show it.
        _characterToolTip = this.gameObject.AddComponent<CharacterCardToolTip>();

        GameObject characterObject = NGUITools.AddChild(transform.Find("PositionCharacterList").gameObject, objectList); 
		characterObject.name = "CharacterList";

        _listScript = characterObject.AddComponent<CharacterList>();
		_listScript._toolTipScript = _characterToolTip;
                
		// Clicks in the list call back into SelectCharacter.
		_listScript.init(BaseCard.CardType.Character_Dungeon_SelectItem, 5, 1, new ObjectList.selectDelegate(this.SelectCharacter), true, _dungeon._idx);

        UIPanel popupPanel = this.gameObject.GetComponent<UIPanel>();
		// The list's panel depth is offset by the popup's depth so it draws above the popup. For
		// example, popup depth 10 and list depth 2 give 12, and the tooltip depth is then raised
		// by that same 12.
		_listScript.getScrollView().panel.depth = popupPanel.depth + _listScript.getScrollView().panel.depth;
		_listScript._toolTipScript._panelDepth += _listScript.getScrollView().panel.depth;

        _selectCharacterInfo = transform.Find("Character");
        GameObject memberObject = NGUITools.AddChild(_selectCharacterInfo.Find("Card").gameObject, characterCard); 
        _selectCharacter = memberObject.GetComponent<CharacterCard>();
		// Clicking the selected card routes to UnSelectCard and empties the slot.
		SceneDirector.BuildButtonMessage(memberObject, this, "UnSelectCard");

        _resourceForm = transform.Find("Resource");
        _relicForm = transform.Find("Relic");

        // A slot value of 0 or less means no character is assigned; otherwise the list highlights
        // that character and it becomes the initial selection.
        if(0 < _dungeon._charSlot1) {
			_listScript.SelectListFromObjectIdx(_dungeon._charSlot1);
            _infoCharacter = Global.Instance.GetInventory().GetCharacterData(_dungeon._charSlot1);
        } 

        UpdateSelectCharacter();        
    }

    private void UpdateSelectCharacter() {

        // Also runs with a null _infoCharacter, in which case each character label below is set to
        // an empty string.
        _selectCharacter.setCard(_infoCharacter, BaseCard.CardType.Character_Dungeon_Selected, false, null);

        Transform findTrScript = null;
        UILabel labelScript = null;

        // 캐릭터 직업
        labelScript = _selectCharacterInfo.Find("Job").GetComponent<UILabel>();
        if(_infoCharacter == null) {
            labelScript.text = string.Empty;
        } else {
            DesignCharacterJob tableData = TableManager.Instance.GetDesignCharacterJob(_infoCharacter.getDesignData()._job);
            labelScript.text = string.Format("{0}", TableManager.String(tableData._name));
        }
        // 캐릭터 늠름function
        labelScript = _selectCharacterInfo.Find("Stat1").GetComponent<UILabel>();
        labelScript.text = (_infoCharacter == null) ? string.Empty : _infoCharacter.getProduce().ToString();
        // 캐릭터 분투function
        labelScript = _selectCharacterInfo.Find("Stat2").GetComponent<UILabel>();
        labelScript.text = (_infoCharacter == null) ? string.Empty : _infoCharacter.getExcavate().ToString();
        // 캐릭터 과감function
        labelScript = _selectCharacterInfo.Find("Stat3").GetComponent<UILabel>();
        labelScript.text = (_infoCharacter == null) ? string.Empty : _infoCharacter.getTransport().ToString();
                
        DesignResourceType designResourceType = TableManager.Instance.GetResourceType(_designDungeon._resourceType);
        labelScript = _resourceForm.Find("Type").GetComponent<UILabel>();
        labelScript.text = TableManager.String(designResourceType._name);
        labelScript = _resourceForm.Find("Desc").GetComponent<UILabel>();
        labelScript.text = TableManager.String(designResourceType._description);

        findTrScript = _resourceForm.Find("Grid");
        // The resource level the dungeon has at its current extension count. For example, base 3,
        // growth 2 and 4 extensions give 3 + 4 * 2 = 11.
        int resourceLevel = _designDungeon._resource + _dungeon._extend * _designDungeon._growResource;

        DesignDungeonGrade designDungeonGrade = TableManager.Instance.GetDungeonGrade(_designDungeon._dungeonGrade);
        // The level at the grade's maximum extension; a reward whose stat is above this is drawn
        // as an empty card.
        int maxResourceLevel = _designDungeon._resource + designDungeonGrade._maxExtend * _designDungeon._growResource; 

        // -1 stands for no character, so every reward with a stat of 0 or more counts as above the
        // character's produce value.
        int character = (_infoCharacter == null) ? -1 : _infoCharacter.getProduce();

        GameObject itemCard = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
        Transform slotTr = null;
        // DestroyImmediate removes the previous cards at once, before new cards are added under
        // the same slot transforms.
        foreach(GameObject item in _resourceList) {
            Object.DestroyImmediate(item);
        }
        _resourceList.Clear();

        for(int i = 0; i < designResourceType._resourceList.Count; ++i) {
            // Slots are named Slot1, Slot2 and so on, so entry i goes into Slot(i+1).
            slotTr = findTrScript.Find("Slot" + (i + 1));
            GameObject itemObj = NGUITools.AddChild(slotTr.gameObject, itemCard);
            _resourceList.Add(itemObj);
            ItemCard cardScript = itemObj.GetComponent<ItemCard>();
            Item item = new Item();
            item._designId = designResourceType._resourceList[i]._itemId;
            item._count = designResourceType._resourceList[i]._itemCount;
            item._isCondition = true;

            // Each reward falls into one of three cases. A stat above the maximum level gives an
            // empty card. A stat above the current level gives a prohibited card with a level-up
            // hint. A stat above the character's value gives a prohibited card that shows the
            // needed stat. For example, with current level 11, maximum 15 and produce 8: stat 16
            // is empty, stat 13 needs a level-up, stat 10 needs produce 10, and stat 6 is open.
            if(designResourceType._resourceList[i]._stat <= maxResourceLevel) {
                cardScript.setCard(item, BaseCard.CardType.Item_Dungeon, false, null);
                if(designResourceType._resourceList[i]._stat > resourceLevel || designResourceType._resourceList[i]._stat > character) {
                    cardScript.setProhibition(true);
                    if(designResourceType._resourceList[i]._stat > resourceLevel) {
                        cardScript.setDungeonLevelUp(true);
                    } else {
                        cardScript.setDungeonLevelUp(false);
                        if(designResourceType._resourceList[i]._stat > character) {
                            // The first argument is true in this resource loop and false in the
                            // relic loop below.
                            cardScript.setCharacterProduce(true, designResourceType._resourceList[i]._stat);
                        } else {
                            cardScript.setCharacterProduce(true, -1);
                        }
                    }
                }
            } else {
                cardScript.setCard(null, BaseCard.CardType.Item_Dungeon, false, null);
            }            
        }

        DesignRelicType designRelicType = TableManager.Instance.GetRelicType(_designDungeon._relicType);
        labelScript = _relicForm.Find("Type").GetComponent<UILabel>();
        labelScript.text = TableManager.String(designRelicType._name);
        labelScript = _relicForm.Find("Desc").GetComponent<UILabel>();
        labelScript.text = TableManager.String(designRelicType._description);

        findTrScript = _relicForm.Find("Grid");
        // The relic pass reuses the same variables with the relic base and growth values, and
        // compares against the character's excavate value instead of produce.
        resourceLevel = _designDungeon._relic + _dungeon._extend * _designDungeon._growRelic;
        maxResourceLevel = _designDungeon._relic + designDungeonGrade._maxExtend * _designDungeon._growRelic; 

        character = (_infoCharacter == null) ? -1 : _infoCharacter.getExcavate();

        foreach(GameObject item in _relicList) {
            Object.DestroyImmediate(item);
        }
        _relicList.Clear();

        for(int i = 0; i < designRelicType._relicList.Count; ++i) {
            slotTr = findTrScript.Find("Slot" + (i + 1));
            GameObject itemObj = NGUITools.AddChild(slotTr.gameObject, itemCard);
            _relicList.Add(itemObj);
            ItemCard cardScript = itemObj.GetComponent<ItemCard>();
            Item item = new Item();
            item._designId = designRelicType._relicList[i]._itemId;
            item._count = designRelicType._relicList[i]._itemCount;
            item._isCondition = true;

            if(designRelicType._relicList[i]._stat <= maxResourceLevel) {
                cardScript.setCard(item, BaseCard.CardType.Item_Dungeon, false, null);
                if(designRelicType._relicList[i]._stat > resourceLevel || designRelicType._relicList[i]._stat > character) {
                    cardScript.setProhibition(true);
                    if(designRelicType._relicList[i]._stat > resourceLevel) {
                        cardScript.setDungeonLevelUp(true);
                    } else {
                        cardScript.setDungeonLevelUp(false);
                        if(designRelicType._relicList[i]._stat > character) {
                            cardScript.setCharacterProduce(false, designRelicType._relicList[i]._stat);
                        } else {
                            cardScript.setCharacterProduce(false, -1);
                        }
                    }
                }
            } else {
                cardScript.setCard(null, BaseCard.CardType.Item_Dungeon, false, null);
            }            
        }        
    }

	/// <summary>
	/// Clicking the character already shown toggles it off: a matching _idx with the previous
	/// choice clears the selection.
	/// </summary>
	public void SelectCharacter(UIButton btn, BaseObject data) {

        Character beforeCharacter = _infoCharacter;
		_infoCharacter = data as Character;

        if(beforeCharacter != null && beforeCharacter._idx == _infoCharacter._idx) {
            _infoCharacter = null;
        }
        
        UpdateSelectCharacter();
    }

    /// <summary>
    /// Clears both the list's highlight and its selection dictionary, so the list and the empty
    /// slot stay in agreement.
    /// </summary>
    private void UnSelectCard(UIButton btn) {
        _listScript.UpdateSeletedCardState(false);
        _listScript.GetSelectedDictionary().Clear();
        _infoCharacter = null;

        UpdateSelectCharacter();
    }

    /// <summary>
    /// Rebuilds the list, then shows the given character, or the dungeon's current occupant when
    /// selectIdx is 0 or less.
    /// </summary>
    public void RefreshList(long selectIdx = 0) {
        _listScript.initList(false, false);

        if(selectIdx > 0) {
            _infoCharacter = Global.Instance.GetInventory().GetCharacterData(selectIdx);
            UpdateSelectCharacter();
        } else {
            _infoCharacter = Global.Instance.GetInventory().GetCharacterData(_dungeon._charSlot1);
            UpdateSelectCharacter();
        }
    }

	public override void Message(UIButton btn) {  

        // Every action uses the character held by the displayed card.
        Character selectCharacter = _selectCharacter._data as Character;

        if (btn.gameObject.name.Equals("Close")) {
            PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
        } else if (btn.gameObject.name.Equals("ItemEquipt")) {
            if(selectCharacter != null) {
                PopupItemEquip popup = PopupManager.Instance.Show<PopupItemEquip>(PopupManager.PopupType.ItemEquip, Define.PopupAnimation.Open);
                popup.InitPopup(selectCharacter);
            }
        } else if (btn.gameObject.name.Equals("Promotion")) {
            if(selectCharacter != null) {
                // Promotion and Upgrade each show a message box and stop when the character has no
                // next grade or next level.
                if(selectCharacter.isNextGrade() == false) {
                    MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(53533));
                    return;
                }
                PopupCharacterPromotion popup = PopupManager.Instance.Show<PopupCharacterPromotion>(PopupManager.PopupType.CharacterPromotion, Define.PopupAnimation.Open);
                popup.InitPopup(selectCharacter, selectCharacter.getNextGradeCharacter());
            }
        } else if (btn.gameObject.name.Equals("Upgrade")) {
            if(selectCharacter != null) {  
                if(selectCharacter.isNextLevel() == false) {
                    MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(53532));
                    return;
                }
                PopupCharacterUpgrade popup = PopupManager.Instance.Show<PopupCharacterUpgrade>(PopupManager.PopupType.CharacterUpgrade, Define.PopupAnimation.Open);
                popup.InitPopup(selectCharacter);
            }
        } else if (btn.gameObject.name.Equals("Setting")) {
            // 선택한 캐릭터
            long characterIdx = ((null != _selectCharacter) && (null != _selectCharacter._data)) ? _selectCharacter._data._idx : 0;

            // An unchanged selection sends nothing and falls through to the close below.
            if(characterIdx == _dungeon._charSlot1) {
                // 변경된 것 없음
            } else {

                // 이벤트 중 체크
                if(Global.Instance._GameData._inventory._dicDungeonEvent.ContainsKey(_dungeon._idx)) {
                    DungeonEvent dungeonEvent = Global.Instance._GameData._inventory._dicDungeonEvent[_dungeon._idx];
                    if(dungeonEvent.isEventTime(true)) {
                        InstanceMsg.Instance.AddMsg(TableManager.String(53545), InstanceMsg.Position.Center, 1f);
                        return;
                    }
                }

                // 던전에 캐릭터 설정
                WWWDeployDungeon www = WebConnector.Instance.Add<WWWDeployDungeon>();
    		    www._inputParam._dungeonIdx = _dungeon._idx;
                www._inputParam._dungeonId = _dungeon._dungeonId;
                www._inputParam._monSlot1 = _dungeon._monSlot1;
                www._inputParam._monSlot2 = _dungeon._monSlot2;
                www._inputParam._monSlot3 = _dungeon._monSlot3;
                www._inputParam._charSlot1 = characterIdx;
                www._reqButton = btn;
                www.Req();

                // 던전 리스트에서 변경할때는 다른 처리를 패쓰
                if(_isOpenDungeonList == true) {
                    return;
                }
            }    

            PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
        }
	}        
}
