/*
 * Lets the player pick one monster from the album list when using a storage item, then passes the
 * choice to the mail popup. InitPopup builds the list, the sort and filter controls and a row
 * template, then calls Sort and onSortAndFilter. onSortAndFilter reloads the album list, filters
 * and sorts it into _viewList, and lays out wrap-content rows whose cards UpdateList fills. A card
 * click reaches SelectObject, which turns the card's name into a _viewList index and calls Select
 * to show the details. _curSelectID carries the choice to the Choose button in Message.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PopupMonsterChooseGet : PopupBase {
    private UIScrollView _scrollView;

    /// <summary>
    /// Indexed by listSort: slot 0 holds the Grade button and slot 1 the Level button. Both arrays
    /// need listSort.max entries because changeUI loops up to that bound.
    /// </summary>
    public UIButton[] _SortAscendingBtn = new UIButton[2];
    public UISprite[] _SortAscendingSprite = new UISprite[2];

    protected GameObject _listRowObj;

    /// <summary>
    /// Direction flag for each sort mode, flipped by Sort before every sort; the comparers read
    /// only slot 0.
    /// </summary>
    public bool[] _SortAscending = new bool[2];
    public listSort _Sort;

    /// <summary>
    /// Fight type the list is filtered to. It matches the filter buttons named "1" to "5", so the
    /// first filter starts active.
    /// </summary>
    private int _filterFightType = 1;

    /// <summary>
    /// Working list: it holds the full album list before SortAndFilter runs and the filtered,
    /// sorted result afterwards.
    /// </summary>
    public List<DesignMonster> _SortList;

    public List<GameObject> _FilterAscendingObject = new List<GameObject>();   // Filter

    /// <summary>
    /// Entries currently shown. Card names index into this list, so it must stay the same list that
    /// UpdateList used.
    /// </summary>
    protected List<DesignMonster> _viewList = new List<DesignMonster>();
    /// <summary>
    /// Every MonsterCard under the scroll view, inactive ones included, so that UpdateSelect can
    /// set or clear the highlight on all of them.
    /// </summary>
    private List<MonsterCard> _viewMonsterCardList = new List<MonsterCard>(); 

    /// <summary>
    /// Cards per row. InitList divides by it, UpdateList multiplies by it, and InitPopup creates
    /// this many cards in the row template.
    /// </summary>
    private int _rowCount = 6;

    private List<SkillCard> _skillList = new List<SkillCard>();

    private Storage _storage; // 아이템 데이터
    private UIButton _btn;

    private DesignItem _designItem;

    /// <summary>
    /// Design index of the chosen monster; 0 means nothing is chosen, and the Choose button refuses
    /// that.
    /// </summary>
    private int _curSelectID;

    private GameObject _selectedObject;
    private GameObject _spinePosition;

    private SkillCardToolTip _skillToolTip;

    public enum listSort { 
        grade,
        name,
        max,
    }



    #region Init
    public void InitPopup(Storage storage, UIButton btn) {
        _storage = storage;
        _btn = btn;

        // Item design whose _useFunctionValue can limit the list to a single grade in
        // SortAndFilter.
        _designItem = TableManager.Instance.GetDesignItem(storage._itemId);

        _spinePosition = transform.Find("MonsterInfo").Find("SpinePosition").gameObject;

        // The tooltip is drawn relative to this popup's panel, so its depth is raised by the
        // parent depth to stay above the popup.
        _skillToolTip = gameObject.AddComponent<SkillCardToolTip>();
        UIPanel parentsPanel = gameObject.GetComponent<UIPanel>();
        _skillToolTip._panelDepth += parentsPanel.depth;

        GameObject popup;
        GameObject prefab = ResManager.GetObject("Prefab/Object/", "Prefab_BookMonsterList");
        Transform position = transform.Find("PositionList");
        popup = NGUITools.AddChild(position.gameObject, prefab);

        prefab = ResManager.GetObject("Prefab/Object/", "Prefab_BookMonsterSortSet");
        Transform topButton = popup.transform.Find("TopButton");
        Transform pos = topButton.Find("PositionSortSet");
        GameObject sortAndFilter = NGUITools.AddChild(pos.gameObject, prefab);

        UIButton sortGrade = sortAndFilter.transform.Find("Grade").GetComponent<UIButton>();
        UIButton sortLv = sortAndFilter.transform.Find("Level").GetComponent<UIButton>();
        UISprite imageAscendingGrade = sortAndFilter.transform.Find("Grade").Find("Arrow").GetComponent<UISprite>();
        UISprite imageAscendingLv = sortAndFilter.transform.Find("Level").Find("Arrow").GetComponent<UISprite>();

        _SortAscendingBtn[0] = sortGrade;
        _SortAscendingBtn[1] = sortLv;

        _SortAscendingSprite[0] = imageAscendingGrade;
        _SortAscendingSprite[1] = imageAscendingLv;

        // Five filter toggles named "1" to "5". Position i maps to fight type i + 1 in
        // UpdateFilter.
        for (int i = 0; i < 5; ++i)
        {
            GameObject button = sortAndFilter.transform.Find("Filter").Find((i + 1).ToString()).gameObject;
            _FilterAscendingObject.Add(button);
        }
        // Routes the sort and filter buttons to Message, which tells them apart by their own names
        // and their parent's name.
        SceneDirector.BuildButtonMessage(sortAndFilter, this, "Message");

        prefab = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");

        _scrollView = popup.transform.Find("ScrollView").GetComponent<UIScrollView>();

        // The scene's Row is cloned under the scroll view as a template holding _rowCount cards.
        // The wrap-content helper builds the visible rows from this template.
        _listRowObj = _scrollView.transform.Find("Col").Find("Row").gameObject;
        _listRowObj = NGUITools.AddChild(_scrollView.gameObject, _listRowObj);
        for (int ix = 0; ix < _rowCount; ix++) {
            GameObject card = NGUITools.AddChild(_listRowObj, prefab);
            card.SetActive(true);
            // A card without a drag component gets one, so that dragging on a card still scrolls
            // the list.
            UIDragScrollView drag = card.GetComponent<UIDragScrollView>();
            if (null == drag) {
                card.AddComponent<UIDragScrollView>();
            }
        }
        // Each card click calls SelectObject with that card's button, whose name UpdateList sets
        // to a list index.
        SceneDirector.BuildButtonMessage(_listRowObj.gameObject, this, "SelectObject");
        // The template itself stays hidden; only the rows built from it are shown.
        _listRowObj.SetActive(false);
        UIGrid grid = _listRowObj.GetComponent<UIGrid>();
        grid.Reposition();

        // Same offset as the tooltip, so the list draws above the popup's own panel.
        _scrollView.panel.depth = parentsPanel.depth + _scrollView.panel.depth;

        _viewList = TableManager.Instance.GetMonsterListFromAlbum();
        
        _SortList = _viewList;

        // Both flags start true and Sort(listSort.grade) flips the grade flag, so the first list
        // is sorted by grade in descending order.
        _SortAscending[0] = true;
        _SortAscending[1] = true;

        Sort(listSort.grade);

        onSortAndFilter(false);
    }
    #endregion Init

    #region Unite
    /// <summary>
    /// Rounds the list size up to whole rows, with a minimum of one row so an empty list still lays
    /// out. For example, 13 monsters at 6 per row give 2 full rows plus 1 for the remainder, so 3
    /// rows. initPos true sets the rows up again from the template; false only updates the row
    /// count in place.
    /// </summary>
    public void InitList(bool initPos) {
        int count = _viewList.Count / _rowCount;
        if (_viewList.Count % _rowCount != 0) {
            count++;
        }
        count = Math.Max(count, 1);
        if (initPos) {
            Util.SetupWrapContentItem(_scrollView, _listRowObj, count, UpdateList);
        }
        else {
            Util.UpdateWrapContentItem(_scrollView, count, UpdateList);
        }
    }

    /// <summary>
    /// Fills one row. realIndex is made non-negative and used as the row number, and each card is
    /// named with its absolute list index. For example, realIndex -2 gives row 2 with cards named
    /// "12" to "17". Slots past the end of _viewList are hidden, so with 13 items the last row
    /// shows a single card.
    /// </summary>
    private void UpdateList(GameObject obj, int wrapIndex, int realIndex) {
        int i = Mathf.Abs(realIndex);
        int pos = i * _rowCount;
        obj.name = i.ToString();
        Transform monster = null;
        for (int j = 0; j < _rowCount; j++) {
            monster = obj.transform.GetChild(j);
            monster.name = Convert.ToString(pos + j);
            DesignMonster design = null;

            if (pos + j < _viewList.Count) {
                design = _viewList[pos + j];
                // A throwaway Monster holding only the design id, enchant 0 and _isCondition set,
                // so the card shows the base design rather than an owned monster.
                Monster monsterData = new Monster();
                monsterData._designId = design._index;
                monsterData._enchantLevel = 0;
                monsterData._isCondition = true;
                MonsterCard card = monster.GetComponent<MonsterCard>();

                card.setCard(monsterData, BaseCard.CardType.Monster_ChooseGet, false, null);
                monster.gameObject.SetActive(true);
            }
            else {
                monster.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Scrolls the list so the given card comes into view.
    /// </summary>
    public void Focus(Transform form) {
        Util.MoveScrollView(_scrollView, form);
    }
    #endregion Unite

    #region Select
    private void SelectObject(UIButton btn) {
        if (null == btn)
            return;

        // The card name is an absolute _viewList index set by UpdateList. An index past the end of
        // the list leaves data null, and then nothing happens.
        int slot = Convert.ToInt32(btn.name);
        int pos = slot;
        DesignMonster data = null;
        if (pos < _viewList.Count) {
            data = _viewList[pos];
        }
        if (data != null) {
            bool bIsUpdate = false;
            if (null != _selectedObject)
            {
                _selectedObject.SetActive(false);
            }
            else if (0 < _curSelectID)
            {
                // 선택정보가 있음에도 선택오브젝트가 비어있다면
                // 필터나 정렬 혹은 보유 수에서 변화가 생겨 재설정 된 상황이라 리스트 업데이트 필요함
                bIsUpdate = true;
            }
            _curSelectID = data._index;
            // Refreshes the rows in place, keeping the scroll position, before Select updates the
            // detail panel.
            if (bIsUpdate)
            {
                InitList(false);
            }
            Select(data._index);
            Focus(btn.transform);
        }
    }

    /// <summary>
    /// Always shows the first entry, then finds id's position in _viewList and looks under Col for
    /// a card named with that position. With id 0 the position stays 0; if id is absent, the
    /// position ends at the list count. A card that is found goes through SelectObject. If no card
    /// is found and id is above 0, Select still shows id's details. If no card is found and id is
    /// 0, SelectObject gets null and returns, so the first entry stays shown. An empty list returns
    /// before anything is selected.
    /// </summary>
    public void FirstSelect(int id = 0) {
        if (0 == _viewList.Count) {
            return;
        }

        DesignMonster data = _viewList[0];
        Select(data._index);

        int index = 0;
        if (0 < id) {
            foreach (DesignMonster v in _viewList) {
                if (v._index == id) {
                    break;
                }
                index++;
            }
        }

        Transform trans = null;
        UIButton btn = null;
        foreach (Transform ix in _scrollView.transform.Find("Col")) {
            trans = ix.transform.Find(index.ToString());
            if (null != trans) {
                btn = ix.transform.Find(index.ToString()).GetComponent<UIButton>();
                break;
            }
        }

        if (null == btn && 0 < id) {
            // 현재 조건에서 선택하고자 하는 ID가 포함되지 않는 경우임 (보유하지 않은 경우 등)
            // 그럼에도 상세정보는 확인할 수 있도록 정보를 이용해서 선택정보는 업데이트 해 준다
            Select(id);
        }
        else {
            SelectObject(btn);
        }
    }

    /// <summary>
    /// The arrow sprite shows each mode's direction; the active mode's button turns yellow and the
    /// other turns gray.
    /// </summary>
    public void changeUI() {
        for (listSort ix = listSort.grade; ix < listSort.max; ++ix) {
            _SortAscendingSprite[(int)ix].spriteName = _SortAscending[(int)ix] ? "tri-up" : "tri";

            if (_Sort == ix) {
                _SortAscendingBtn[(int)ix].normalSprite = "subbt01-yellow";
                _SortAscendingBtn[(int)ix].hoverSprite = "subbt01-yellow";
                _SortAscendingBtn[(int)ix].pressedSprite = "subbt01-yellow";
            }
            else {
                _SortAscendingBtn[(int)ix].normalSprite = "subbt01-gray";
                _SortAscendingBtn[(int)ix].hoverSprite = "subbt01-gray";
                _SortAscendingBtn[(int)ix].pressedSprite = "subbt01-gray";
            }
        }
    }
    #endregion Select

    #region SortAndFilter
    /// <summary>
    /// Sets the mode and flips its direction on every call, so pressing Grade twice brings back the
    /// first order. It then filters and sorts _SortList as it currently stands and refreshes the
    /// buttons.
    /// </summary>
    public void Sort(listSort mode) {
        _Sort = mode;
        _SortAscending[(int)_Sort] = !_SortAscending[(int)_Sort];

        SortAndFilter();

        changeUI();
    }

    // DB -> Filter
    public void SortAndFilter() {
        // Builds a new list instead of removing entries in place, so the source list is only read.
        List<DesignMonster> Temp = new List<DesignMonster>();


        // 조건에 맞는 리스트 체크
        foreach (DesignMonster data in _SortList)
        {
            // 속성 체크.
            if (data._fightType != _filterFightType)
                continue;
              
            // 아이템에서 몬스터 대상을 지정한 경우의 필터
            if (_designItem._useFunctionValue > 0) {
                // When the item names a grade (a value above 0), only monsters of exactly that
                // grade pass. For example, a value of 3 keeps only grade 3 monsters.
                if (_designItem._useFunctionValue != data._grade)
                    continue;
            }

            Temp.Add(data);
        }

        // 수집한 몬스터를 분류한다
        if (_Sort == listSort.grade) Temp.Sort(SortByGrade);

        // Only grade mode reorders the list; name mode keeps the source order.
        _SortList = Temp;
    }

    /// <summary>
    /// Grade is the primary key, in the direction set by _SortAscending[0]; ties go to the higher
    /// level first. Descending example: grade 5 level 10 comes before grade 5 level 3, which comes
    /// before grade 4.
    /// </summary>
    private int SortByGrade(DesignMonster a, DesignMonster b)
    {
        int result = SortByGrade(a, b, false);

        if (result == 0)
            result = SortByLevel(a, b, true);

        return result;
    }

    /// <summary>
    /// Level is compared first, because result starts at 0, and grade only breaks ties.
    /// </summary>
    private int SortByName(DesignMonster a, DesignMonster b)
    {
        int result = 0;

        if (result == 0)
            result = SortByLevel(a, b, true);

        if (result == 0)
            result = SortByGrade(a, b, true);

        return result;
    }

    /// <summary>
    /// With the flag true, a is compared to b; with the flag false, the operands are swapped to
    /// give descending order.
    /// </summary>
    private int SortByGrade(DesignMonster a, DesignMonster b, bool _isLast)
    {
        int result = 0;
        if (_SortAscending[0]) result = a._grade.CompareTo(b._grade);
        else result = b._grade.CompareTo(a._grade);


        return result;
    }

    /// <summary>
    /// Compares b to a, so higher levels come first whatever the direction flags say.
    /// </summary>
    private int SortByLevel(DesignMonster a, DesignMonster b, bool _isLast)
    {
        int result = 0;

        result = b._level.CompareTo(a._level);

        return result;
    }




    // UI Sprite
    public void UpdateFilter()
    {
        GameObject obj;

        // Filter i is on when _filterFightType equals i + 1. For example, fight type 3 turns on
        // the third toggle and shows Off on the other four.
        for (int ix = 0; ix < _FilterAscendingObject.Count; ix++)
        {
            obj = _FilterAscendingObject[ix];
            obj.transform.Find("On").gameObject.SetActive((_filterFightType == (ix + 1)) ? true : false);
            obj.transform.Find("Off").gameObject.SetActive((_filterFightType != (ix + 1)) ? true : false);
        }
    }

    /// <summary>
    /// Reloads the full album list first, so each filter starts from every monster rather than from
    /// the previous result. It then filters and sorts, publishes the result as _viewList, rebuilds
    /// the rows, collects the cards again and selects the first entry.
    /// </summary>
    public void onSortAndFilter(bool isSelectedRelease = true, bool initPos = true) {
        _SortList = TableManager.Instance.GetMonsterListFromAlbum();

        UpdateFilter();
        SortAndFilter();

        _viewList = _SortList;

        if (initPos) InitList(true); 
        else InitList(false);

        // 업데이트 된 리스트에서 UI 조건 일치 검토
        _viewMonsterCardList.Clear();
        // Passing true includes inactive cards, so hidden slots are tracked as well.
        MonsterCard [] monstercards = _scrollView.gameObject.GetComponentsInChildren<MonsterCard>(true);
        foreach (MonsterCard reset in monstercards) {
            _viewMonsterCardList.Add(reset);
        }

        // With no id given, this shows the first entry in the new order.
        FirstSelect();
    }

    #endregion SortAndFilter

    public override void Message(UIButton btn) {
        if (btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        // Choose 버튼 
        else if (btn.gameObject.name.Equals("Choose"))
        {
            // 0 means no selection: a message is shown and the popup stays open.
            if (_curSelectID == 0) {
                InstanceMsg.Instance.AddMsg(53667, InstanceMsg.Position.Top);
                return; 
            }

            // The choice is sent only when the mail popup is found; this popup closes either way.
            PopupMail popup = PopupManager.Instance.GetPopupScript<PopupMail>(PopupManager.PopupType.Mail);
            if (popup != null) {
                popup.checkRequestChoose(_storage, _curSelectID, _btn);
            }
            
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        // 내림차순 버튼
        else if (btn.gameObject.name.Equals("Grade"))
        {
            // Clearing the selection lets the refreshed list start from its first entry.
            _selectedObject = null;
            _curSelectID = 0;

            // Sort flips the grade direction, and onSortAndFilter then reloads the list and sorts
            // it again with that direction.
            Sort(listSort.grade);
            onSortAndFilter(true, true);
        }
        else if (btn.transform.parent.name.Equals("Filter"))
        {
            _selectedObject = null;
            _curSelectID = 0;
            // The filter button's name, "1" to "5", becomes the fight type directly.
            _filterFightType = byte.Parse(btn.gameObject.name);

            onSortAndFilter(true, true);
        }
    }

    /// <summary>
    /// Stores the id even when it is below 1 and then returns, so 0 clears the choice without
    /// touching the panel. Otherwise it builds a design-only Monster for the stats, replaces the
    /// model and skill cards, fills the three stat rows and highlights the matching cards.
    /// </summary>
    public void Select(int id) {
        _curSelectID = id;
        if (1 > _curSelectID) {
            return;
        }

        Transform pos = transform.Find("MonsterInfo");
        Monster monsterData = new Monster();
        monsterData._designId = _curSelectID;
        monsterData._isCondition = true;
        DesignMonster card = monsterData.getDesignData();
        DesignMonsterGrade ccGrade = TableManager.Instance.GetMonsterGrade(card._grade);
        DesignAttribute ccAttribute = TableManager.Instance.GetAttribute(card._attribute);

        Transform info = pos.Find("Info");
        UILabel cardName = info.Find("Name").GetComponent<UILabel>();
        cardName.text = string.Format("LV.{0} {1}", card._level, TableManager.String(card._name));

        // The previous model is removed so that only one stays under the spine position.
        Util.RemoveChild(_spinePosition.transform);
        GameObject spinePrefab = ResManager.GetObject("SpineData/", "Prefab_ObjectSpine");
        GameObject inst = NGUITools.AddChild(_spinePosition, spinePrefab);
        inst.name = "SpineMonster";
        ObjectSpine spineComponent = inst.GetComponent<ObjectSpine>();

        spineComponent.gameObject.SetActive(true);

        spineComponent.Init(card._spineFolder, card._spineData, ObjectSpine.Animation.victory, cardName);

        Transform topLabel = info.Find("TopLabel");
        topLabel.Find("Grade").GetComponent<UILabel>().text = string.Format("{0}", TableManager.String(ccGrade._name));
        topLabel.Find("Attr").Find("Icon").GetComponent<UISprite>().spriteName = ccAttribute._image;

        UIGrid grid = info.Find("Skill").Find("Grid").GetComponent<UIGrid>();
        // Skill cards are rebuilt on every selection: the old children are removed, _skillList is
        // cleared and five new cards are added.
        Util.RemoveChild(grid.transform);
        _skillList.Clear();
        for (int i = 0; i < 5; i++) {
            GameObject skillCardPrefab = NGUITools.AddChild(grid.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_SkillCard"));
            skillCardPrefab.name = string.Format("skillCard{0}", i + 1);
            SkillCard skillCard = skillCardPrefab.GetComponent<SkillCard>();
            _skillList.Add(skillCard);
        }
        grid.Reposition();

        // x is the card position: card 0 shows _skill1 through card 4, which shows _skill5. A null
        // lookup hides that card.
        int x = 0;
        foreach (SkillCard v in _skillList) {
            DesignSkill skillData = null;
            if (x == 0) {
                skillData = TableManager.Instance.GetLevel1Skill(card._skill1);
            }
            else if (x == 1) {
                skillData = TableManager.Instance.GetLevel1Skill(card._skill2);
            }
            else if (x == 2) {
                skillData = TableManager.Instance.GetLevel1Skill(card._skill3);
            }
            else if (x == 3) {
                skillData = TableManager.Instance.GetLevel1Skill(card._skill4);
            }
            else if (x == 4) {
                skillData = TableManager.Instance.GetLevel1Skill(card._skill5);
            }
            if (skillData == null) {
                v.gameObject.SetActive(false);
            }
            else {
                v.gameObject.SetActive(true);
                v.setCard(skillData, BaseCard.CardType.Skill_Normal, false, _skillToolTip);
            }
            x++;
        }

        Transform statInfo = info.Find("Stat");
        statInfo.Find("StatName1").gameObject.SetActive(true);
        statInfo.Find("StatName2").gameObject.SetActive(true);
        statInfo.Find("StatName3").gameObject.SetActive(true);

        UILabel statName = null;
        UILabel statCount = null;

        statName = statInfo.Find("StatName1").GetComponent<UILabel>();
        statName.gameObject.SetActive(true);
        statCount = statName.transform.Find("Stat1").GetComponent<UILabel>();
        statName.text = TableManager.String(25004);
        statCount.text = string.Format("{0:N0}", monsterData.getHp());

        statName = statInfo.Find("StatName2").GetComponent<UILabel>();
        statName.gameObject.SetActive(true);
        statCount = statName.transform.Find("Stat2").GetComponent<UILabel>();

        // _attackType 1 gets one label string and any other value gets the other; the number shown
        // comes from getAttack either way.
        if (card._attackType == 1) {
            statName.text = TableManager.String(25005);
        }
        else {
            statName.text = TableManager.String(25006);
        }
        statCount.text = string.Format("{0:N0}", monsterData.getAttack());

        statName = statInfo.Find("StatName3").GetComponent<UILabel>();
        statName.gameObject.SetActive(true);
        statCount = statName.transform.Find("Stat3").GetComponent<UILabel>();
        statName.text = TableManager.String(25007);
        statCount.text = string.Format("{0:N0}", monsterData.getDefense());

        UpdateSelect(_curSelectID);
    }

    /// <summary>
    /// Cards without data are cleared. Every other card is highlighted when its design id equals
    /// monsterID.
    /// </summary>
    private void UpdateSelect(int monsterID)
    {
        foreach (MonsterCard miniCard in _viewMonsterCardList)
        {
            if (miniCard._data == null)
            {
                miniCard.Select(false);
                continue;
            }

            miniCard.Select(miniCard._data._designId == monsterID);
        }
    }

}
