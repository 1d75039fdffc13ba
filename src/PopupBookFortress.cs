/*
 * Shows a browsable book of fortress-type dungeons, filtered by one of five attributes, with a
 * detail panel for the selected dungeon. InitPopup builds the list and the filter buttons. Then
 * filter fills _viewList, InitList sizes a wrapping scroll view in rows of five, and UpdateList
 * draws each row as it comes into view. Selecting a card, by a click through SelectObject or at
 * start through FirstSelect, stores _selectedDungeonId and calls DungeonSelect. DungeonSelect
 * fills the detail panel and then either the expedition reward grid or the resource/relic view
 * drawn by ChangeProduction. Message routes the buttons, including a drop-info lookup that walks a
 * dungeon's remodel chain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PopupBookFortress : PopupBase
{

    /// <summary>
    /// Member order matches the filter buttons. InitPopup finds each button by the member's name,
    /// and the integer value indexes _FilterAscendingObject and _FilterAscendingBool; max gives the
    /// count, five.
    /// </summary>
    public enum listFilter
    {
        Fire    = 0,
        Water   = 1,
        Forest  = 2,
        Sun     = 3,
        Moon    = 4,
        max
    }


    /// <summary>
    /// Table index of the dungeon shown in the detail panel, 0 when none; UpdateList compares
    /// against it to draw the highlight.
    /// </summary>
    private int _selectedDungeonId = 0;
    private Transform _selectForm;
    private UIScrollView _scrollView;

    /// <summary>
    /// Row under the scroll view holding _rowCount dungeon cards; each card is later named by its
    /// list index so SelectObject can read it back.
    /// </summary>
    protected GameObject _listRowObj;

    public listFilter _Filter = listFilter.Fire;
    public GameObject[] _FilterAscendingObject = new GameObject[5];
    /// <summary>
    /// filter sets exactly one entry to true, the one for the current filter.
    /// </summary>
    public bool[] _FilterAscendingBool = new bool[5];

    private GameObject _nothing;

    private ItemCardToolTip _itemToolTip;
    protected List<DesignDungeon> _viewList = new List<DesignDungeon>();

    /// <summary>
    /// Cards per row: list index = row × 5 + column.
    /// </summary>
    private int _rowCount = 5;

    /// <summary>
    /// Decides whether the detail panel shows expedition rewards or resource/relic production.
    /// </summary>
    private bool _isExpeditionQuickSetting;
    private GameObject _expeditionRewardPrefab;
    private UIGrid _expeditionRewardGrid;
    private GameObject _findInfo;
    private GameObject _quickExpeditionReward;
    private GameObject _quickExpeditionSetting;

    /// <summary>
    /// ChangeProduction draws only Resource and Relic; DungeonSelect replaces this starting Size
    /// value with Resource.
    /// </summary>
    private PopupDungeonManage.Production _curProduction = PopupDungeonManage.Production.Size;

    /// <summary>
    /// Select marker of the card that is highlighted now; cleared on a filter change so a marker
    /// from the old list is not touched.
    /// </summary>
    private GameObject _selectedObject;


    public PopupBookFortress()
    {
    }

    /// <summary>
    /// A dungeonId of 0 opens on the first dungeon of the Fire filter; any other id picks the
    /// filter from the dungeon's attribute and selects that dungeon.
    /// </summary>
    public void InitPopup(int dungeonId = 0, bool isExpeditionQuickSetting = false)
    {
        _itemToolTip = gameObject.AddComponent<ItemCardToolTip>();

        _isExpeditionQuickSetting = isExpeditionQuickSetting;

        _selectForm = this.transform.Find("Info");

        GameObject mainObj = ResManager.GetObject("Prefab/Object/", "Prefab_BookDungeonList");

        Transform obj = transform.Find("PositionList");
        GameObject tempObj = NGUITools.AddChild(obj.gameObject, mainObj);

        _nothing = tempObj.transform.Find("Nothing").gameObject;

        mainObj = ResManager.GetObject("Prefab/Object/", "Prefab_BookDungeonSortSet");

        Transform obj1 = tempObj.transform.Find("TopButton").Find("PositionSortSet");
        GameObject tempObj1 = NGUITools.AddChild(obj1.gameObject, mainObj);


        // Buttons are found by the enum member's name, so a member and its button must keep the
        // same name.
        for (int i = 0; i < (int)listFilter.max; ++i)
        {
            GameObject tempButtonObj1 = tempObj1.transform.Find("Filter").Find(((listFilter)i).ToString()).gameObject;
            _FilterAscendingObject[i] = tempButtonObj1;
        }

        tempObj1.transform.Find("Filter").Find("Special").gameObject.SetActive(false);

        // Routes the sort-set buttons to Message.
        SceneDirector.BuildButtonMessage(tempObj1, this, "Message");

        mainObj = ResManager.GetObject("Prefab/Object/", "Prefab_DungeonCard");

        _findInfo = transform.Find("FindInfo").gameObject;
        _quickExpeditionSetting = transform.Find("QuickExpeditionSetting").gameObject;
        _quickExpeditionReward = transform.Find("QuickExpeditionReward").gameObject;

        _expeditionRewardPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
        _expeditionRewardGrid = _quickExpeditionReward.transform.Find("ItemCard").Find("Grid").GetComponent<UIGrid>();

        // The GoDungeon button shows only in quick-setting mode.
        transform.Find("GoDungeon").gameObject.SetActive(_isExpeditionQuickSetting);

        _scrollView = tempObj.transform.Find("ScrollView").GetComponent<UIScrollView>();

        _listRowObj = _scrollView.transform.Find("Col").Find("Row").gameObject;
        // The prefab's row is copied as a child of the scroll view and then gets five cards; the
        // copy is the row template the list uses.
        _listRowObj = NGUITools.AddChild(_scrollView.gameObject, _listRowObj);

        for (int i = 0; i < _rowCount; ++i)
        {
            GameObject tempObj2 = NGUITools.AddChild(_listRowObj, mainObj);

            tempObj2.SetActive(true);

            UIDragScrollView dragScrollView = tempObj2.GetComponent<UIDragScrollView>();

            // Cards get a UIDragScrollView when they lack one, so dragging on a card scrolls the
            // list.
            if (null == dragScrollView)
            {
                tempObj2.AddComponent<UIDragScrollView>();
            }
        }

        // Card clicks are routed to SelectObject while the template is still active.
        SceneDirector.BuildButtonMessage(_listRowObj.gameObject, this, "SelectObject");

        // The template itself stays hidden; the visible rows come from the wrap setup in InitList.
        _listRowObj.SetActive(false);

        UIGrid grid = _listRowObj.GetComponent<UIGrid>();
        grid.Reposition();

        UIPanel panel = gameObject.GetComponent<UIPanel>();
        // Adds the popup's depth to the scroll panel's own depth, keeping its offset above the
        // popup.
        _scrollView.panel.depth = panel.depth + _scrollView.panel.depth;

        if ( 0 == dungeonId )
        {
            filter( listFilter.Fire );
            InitList(true);
            FirstSelect();
        }
        else
        {
            DesignDungeon tempDic = TableManager.Instance.GetDungeon(dungeonId);
            // _attribute is one higher than the filter value, so attribute 2 selects Water (1).
            filter( (listFilter)(tempDic._attribute - 1) );
            InitList(true);
            FirstSelect(dungeonId);
        }

        // Reports Book_Dungeon mission progress each time the popup is initialised.
        WWWMissionProgress.SendProgress(DesignMission.Condition.Book_Dungeon, 1, false, 0);
        // Raises the tooltip's depth by this popup's depth so it draws above the popup.
        _itemToolTip._panelDepth += gameObject.GetComponent<UIPanel>().depth;
    }

    /// <summary>
    /// Shows the Nothing marker for an empty list and sets the row count to count / 5 rounded up,
    /// with at least 1: 12 dungeons give 3 rows, 10 give 2, and 0 gives 1 empty row.
    /// </summary>
    public void InitList(bool initPos)
    {
        if ( 1 > _viewList.Count )
        {
            _nothing.SetActive( true );
        }
        else
        {
            _nothing.SetActive(false);
        }

        int nCount = _viewList.Count / _rowCount;

        if (_viewList.Count % _rowCount != 0)
        {
            nCount++;
        }

        nCount = Math.Max(nCount, 1);

        // initPos true rebuilds the wrap rows and returns to the top; false keeps the scroll
        // position and only refreshes the rows.
        if ( true == initPos )
        {
            Util.SetupWrapContentItem(_scrollView, _listRowObj, nCount, UpdateList);
            _scrollView.ResetPosition();
        }
        else
        {
            Util.UpdateWrapContentItem(_scrollView, nCount, UpdateList);
        }
    }

    /// <summary>
    /// Wrap callback for one row. realIndex can be negative, so its absolute value is the row
    /// number; row 2 covers list entries 10 to 14.
    /// </summary>
    void UpdateList(GameObject obj, int wrapIndex, int realIndex)
    {
        int absRealIndex = Mathf.Abs(realIndex);
        int iListIndex = absRealIndex * _rowCount;
        obj.name = absRealIndex.ToString();
        Transform objCol = null;

        for (int i = 0; i < _rowCount; ++i)
        {
            objCol = obj.transform.GetChild(i);
            // The card's name becomes its list index, which SelectObject and FirstSelect rely on.
            objCol.name = System.Convert.ToString(iListIndex + i);
            DesignDungeon classList = null;

            if (iListIndex + i < _viewList.Count)
            {
                classList = _viewList[iListIndex + i];

                UISprite icon = objCol.Find("Icon").GetComponent<UISprite>();
                icon.atlas = ResManager.GetAtlas(classList._folder, classList._atlas);
                icon.spriteName = classList._image;

                icon = objCol.Find("Grade").GetComponent<UISprite>();
                // Grade 1 shows no grade badge; other grades show one only for the Normal and
                // Special types.
                if ( classList._dungeonGrade == 1 )
                {
                    icon.enabled = false;
                }
                else
                {
                    icon.enabled = true;
                    if (classList._type == DesignDungeon.Type.Normal || classList._type == DesignDungeon.Type.Special)
                    {
                        DesignDungeonGrade _dic = TableManager.Instance.GetDungeonGrade(classList._dungeonGrade);
                        icon.atlas = ResManager.GetAtlas(_dic._folder, _dic._atlas);
                        icon.spriteName = _dic._image;
                        icon.gameObject.SetActive(true);
                    }
                    else
                    {
                        icon.gameObject.SetActive(false);
                    }
                }

                UILabel name = objCol.Find("Name").GetComponent<UILabel>();
                name.text = TableManager.String(classList._name);

                // The highlight comes from _selectedDungeonId, so rows that are redrawn keep the
                // selection.
                if (_selectedDungeonId == classList._index)
                {
                    objCol.Find("Select").gameObject.SetActive(true);
                }
                else
                {
                    objCol.Find("Select").gameObject.SetActive(false);
                }

                classList.AddFallenEvent(objCol.gameObject);

                objCol.gameObject.SetActive(true);
            }
            else
            {
                // Slots past the end of the list, in the last row, are hidden.
                objCol.gameObject.SetActive(false);
            }
        }
    }

    public void FocusDungeon(Transform form)
    {
        // Scrolls so the given card is in view.
        Util.MoveScrollView(_scrollView, form, false, true);
    }

    /// <summary>
    /// The card's name gives the list index; indices past the end of the list select nothing.
    /// </summary>
    void SelectObject(UIButton btn)
    {
        if (null == btn)
        {
            return;
        }

        int iListIndex = System.Convert.ToInt32(btn.name);

        int tablevel = iListIndex;
        DesignDungeon tableCash = null;

        if ( tablevel < _viewList.Count )
        {
            tableCash = _viewList[tablevel];
        }

        if (null != tableCash)
        {
            bool needUpdate = false;

            // A known marker is hidden directly. Without one, a selection may still be set, for
            // example by DungeonSelect when FirstSelect found no card; then the list is redrawn
            // after the new id is stored, which clears the old highlight.
            if (null != _selectedObject)
            {
                _selectedObject.SetActive(false);
            }
            else if ( 0 < _selectedDungeonId )
            {
                needUpdate = true;
            }

            _selectedObject = btn.transform.Find("Select").gameObject;
            _selectedObject.SetActive(true);

            _selectedDungeonId = tableCash._index;

            if ( true == needUpdate )
            {
                InitList(false);
            }
            DungeonSelect(tableCash._index);
            FocusDungeon(btn.transform);
        }
    }

    /// <summary>
    /// An empty list selects nothing. With no id, the first card of the first row under Col is
    /// clicked.
    /// </summary>
    public void FirstSelect(int dungeonId = 0)
    {
        if ( 0 == _viewList.Count )
            return;

        UIButton btn = null;

        if ( 0 == dungeonId )
        {
            btn = _scrollView.transform.Find("Col").GetChild(0).GetChild(0).GetComponent<UIButton>();
            SelectObject(btn);
        }
        else
        {
            // Position of the dungeon in _viewList; if the dungeon is absent, the count ends equal
            // to the list count.
            int count = 0;
            foreach ( DesignDungeon tempTable in _viewList )
            {
                if ( tempTable._index == dungeonId )
                    break;
                count++;
            }

            Transform panel = _scrollView.transform.Find("Col");
            Transform table = null;

            // Looks through the rows under Col for a card named with that position; the first row
            // holding it wins.
            for ( int n = 0; n < panel.childCount; ++n )
            {
                table = panel.GetChild(n).Find(count.ToString());
                if ( null != table )
                {
                    btn = table.GetComponent<UIButton>();
                    SelectObject(btn);
                    break;
                }
            }

            // With no card found, the detail panel is still filled, but no card is highlighted.
            if ( null == table )
                DungeonSelect( dungeonId );
        }
    }

    /// <summary>
    /// Marks the chosen filter button On and disables it, and sets every other button Off and
    /// clickable. It then rebuilds _viewList from the fortress dungeons of that attribute whose
    /// _isAlbum flag is set. Nothing is redrawn here; callers follow with InitList.
    /// </summary>
    public void filter( listFilter mode )
    {
        _Filter = mode;


        for ( int n = 0; n < _FilterAscendingBool.Count(); ++n )
        {
            if ( (int)mode == n )
            {
                _FilterAscendingBool[n] = true;
                GameObject tempObj = _FilterAscendingObject[n];

                tempObj.transform.Find("On").gameObject.SetActive(true);
                tempObj.transform.Find("Off").gameObject.SetActive(false);
                UIButton tempButton = tempObj.gameObject.GetComponent<UIButton>();
                tempButton.enabled = false;
            }
            else
            {
                _FilterAscendingBool[n] = false;
                GameObject tempObj = _FilterAscendingObject[n];

                tempObj.transform.Find("On").gameObject.SetActive(false);
                tempObj.transform.Find("Off").gameObject.SetActive(true);
                UIButton tempButton = tempObj.gameObject.GetComponent<UIButton>();
                tempButton.enabled = true;
            }
        }

        _viewList.Clear();

        List<DesignDungeon> data = TableManager.Instance.GetDungeonListFromAttribute((int)mode, DesignDungeon.Type.Fortress);

        foreach(DesignDungeon item in data)
        {
            if (item._isAlbum == true)
            {
                _viewList.Add(item);
            }
        }
    }
    
    /// <summary>
    /// Answer from the remodel message box: Yes opens the remodel popup for the selected dungeon,
    /// and the box closes on either answer.
    /// </summary>
    public void OnRevolutionAble( GameObject popupObj, UIButton btn )
    {
        if ( btn.gameObject.name.Equals("Yes") )
        {
            PopupDungeonRemodel pop = PopupManager.Instance.Show<PopupDungeonRemodel>(PopupManager.PopupType.DungeonRemodel, Define.PopupAnimation.Open, true);
            pop.InitPopup(_selectedDungeonId);
        }

        MsgBox.Instance.Close( popupObj );
    }

    override public void Message( UIButton btn )
    {
        if ( btn.gameObject.name.Equals( "No" ) || btn.gameObject.name.Equals( "Close" ) )
        {
           PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("FindInfo"))
        {
            if ( 0 < _selectedDungeonId )
            {
                Dictionary<int, DesignWorld> checkList = TableManager.Instance.GetExploreDungeonFromDungeonIdToWorldList(_selectedDungeonId );

                // A dungeon with drop worlds opens the drop popup.
                if ( 0 < checkList.Count )
                {
                    PopupBookDungeonDrop pop = PopupManager.Instance.Show<PopupBookDungeonDrop>(PopupManager.PopupType.BookDungeonDrop, Define.PopupAnimation.Open, true);
                    pop.InitPopup(_selectedDungeonId);
                }
                else
                {
                    //  버튼을 눌렀을때 드랍정보가 없을 경우 한번더 던전을 체크하여 리모델링 이전 던전이 드롭정보가 있으면 리모델링을 진행하라는 메시지를 띄움
                    bool isViewRevolutionButton = false;

                    int searchDungeonId = _selectedDungeonId;
                    // Follows _remodelingPrevDungeonId back until an earlier form has drop worlds
                    // or the chain reaches 0.
                    while( true )
                    {
                        DesignDungeon selectedDungeon = TableManager.Instance.GetDungeon(searchDungeonId);
                        if ( selectedDungeon._remodelingPrevDungeonId == 0 )
                            break;

                        searchDungeonId = selectedDungeon._remodelingPrevDungeonId;
                        checkList = TableManager.Instance.GetExploreDungeonFromDungeonIdToWorldList(searchDungeonId);

                        if ( 0 < checkList.Count)
                        {
                            isViewRevolutionButton = true;
                            break;
                        }
                    }

                    if ( true == isViewRevolutionButton )
                    {
                        MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 62611, OnRevolutionAble);
                    }
                    else
                    {
                        InstanceMsg.Instance.AddMsg(62612, InstanceMsg.Position.Center, 1f);
                    }
                }
            }
        }
        else if (btn.gameObject.name.Equals("Resource"))
        {
            ChangeProduction(PopupDungeonManage.Production.Resource);
        }
        else if (btn.gameObject.name.Equals("Relic"))
        {
            ChangeProduction(PopupDungeonManage.Production.Relic);
        }
        else if (btn.gameObject.name.Equals("Fire") || btn.gameObject.name.Equals("Water") || btn.gameObject.name.Equals("Forest") || btn.gameObject.name.Equals("Sun") || btn.gameObject.name.Equals("Moon") || btn.gameObject.name.Equals("Special"))
        {
            // Changing the filter clears the selection so SelectObject does not touch a marker
            // from the old list.
            _selectedObject = null;
            _selectedDungeonId = 0;
            filter( (listFilter)Enum.Parse(typeof(listFilter), btn.gameObject.name));
            InitList(true);
            FirstSelect();
        }
        else if (btn.gameObject.name.Equals("QuickExpeditionSetting"))
        {
            // Hands the selected dungeon to the quick-setting popup, then closes the dungeon book
            // popup if it is open, and this popup.
            PopupExpeditionQuickSetting quickSetting = PopupManager.Instance.GetPopupScript<PopupExpeditionQuickSetting>(PopupManager.PopupType.ExpeditionQuickSetting);
            quickSetting.SelectDungeon(_selectedDungeonId);

            GameObject bookDungeon = PopupManager.Instance.GetPopup(PopupManager.PopupType.BookDungeon);

            if ( null != bookDungeon )
            {
                PopupManager.Instance.Close(bookDungeon, Define.PopupAnimation.Close);
            }
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("GoDungeon"))
        {
            // GoDungeon only closes this popup.
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
    }

    public void DungeonSelect(int dungeonID)
    {
        // The id is stored even when it is below 1, and then the panel is left as it was.
        _selectedDungeonId = dungeonID;

        if (1 > _selectedDungeonId)
        {
            return;
        }

        UISprite sprite = null;
        UILabel tempLabel = null;

        DesignDungeon tempDungeonClass = TableManager.Instance.GetDungeon(_selectedDungeonId);
        DesignDungeonGrade gradeClass = tempDungeonClass.GetDesignDungeonGrade();

        tempLabel = _selectForm.Find("TopLabel").Find("Name").GetComponent<UILabel>();
        tempLabel.text = TableManager.String( tempDungeonClass._name );

        Transform obj = _selectForm.Find("Infomation");

        sprite = obj.Find("Icon").GetComponent<UISprite>();
        tempDungeonClass.SetDungeonIcon( sprite, null);

        tempLabel = obj.Find("Name").GetComponent<UILabel>();
        tempLabel.text = TableManager.String(tempDungeonClass._name);

        tempLabel = obj.Find("Grade").GetComponent<UILabel>();
        tempLabel.text = TableManager.String( gradeClass._name );

        sprite = obj.Find("Attribute").Find("Icon").GetComponent<UISprite>();
        sprite.spriteName = tempDungeonClass.GetAttributeSpriteName();

        obj = _selectForm.Find("VisitorInfo");

        UIGrid grid = obj.Find("Grid").GetComponent<UIGrid>();
        // Rebuilds the visitor grid with one entry per _adventurerList pair: the key is the
        // adventurer id and the value is the count shown.
        Util.RemoveChild(grid.transform, true);

        GameObject template = ResManager.GetObject("Prefab/Object/", "Prefab_FacilitySpecialVisitor");
        DesignAdventurer designAdventurer = null;
        GameObject tempObj = null;
        UISpriteAnimation sa = null;
        
        foreach ( KeyValuePair<int, int> pair in tempDungeonClass._adventurerList)
        {
            designAdventurer = TableManager.Instance.GetAdventurer(pair.Key);
            tempObj = NGUITools.AddChild(grid.gameObject, template);
            tempObj.name = pair.Key.ToString();

            tempLabel = tempObj.transform.Find("Count").Find("Label").GetComponent<UILabel>();
            tempLabel.text = string.Format("{0}", pair.Value);

            tempLabel = tempObj.transform.Find("Name").Find("Label").GetComponent<UILabel>();
            tempLabel.text = TableManager.String( designAdventurer._name );

            sprite = tempObj.transform.Find("Icon").GetComponent<UISprite>();
            sprite.atlas = ResManager.GetAtlas(designAdventurer._folder, designAdventurer._atlas);

            sa = sprite.gameObject.GetComponent<UISpriteAnimation>();
            // The adventurer's image name is the animation's frame prefix, and the animation
            // restarts from its first frame.
            sa.namePrefix = designAdventurer._image;
            sa.ResetToBeginning();
        }

        grid.Reposition();


        // Quick-setting mode shows the expedition rewards; otherwise the drop info and production
        // are shown.
        _findInfo.SetActive(!_isExpeditionQuickSetting);
        _quickExpeditionSetting.SetActive(_isExpeditionQuickSetting);
        _quickExpeditionReward.SetActive(_isExpeditionQuickSetting);

        _selectForm.Find("ResourceInfo").gameObject.SetActive(!_isExpeditionQuickSetting);

        if (_isExpeditionQuickSetting)
        {
            Util.RemoveChild(_expeditionRewardGrid.transform, false);

            // _visitItemTypeList and _visitItemValue are read side by side by index; ids with no
            // item row are skipped.
            for (int i = 0; i < tempDungeonClass._visitItemTypeList.Count; i++)
            {
                int itemDesignId = tempDungeonClass._visitItemTypeList[i];
                int count = tempDungeonClass._visitItemValue[i];

                DesignItem item = TableManager.Instance.GetDesignItem(itemDesignId);
                if(item == null)
                {
                    continue;
                }

                GameObject itemObj = NGUITools.AddChild(_expeditionRewardGrid.gameObject, _expeditionRewardPrefab);
                ItemCard itemCard = itemObj.GetComponent<ItemCard>();

                Item rewardItem = new Item();
                rewardItem._designId = itemDesignId;
                rewardItem._count = count;
                rewardItem._isCondition = true;

                itemCard.setCard(rewardItem, BaseCard.CardType.Item_Expedition_Reward, false, _itemToolTip);
            }

            _expeditionRewardGrid.Reposition();
        }
        else
        {
            // Keeps the last chosen tab across selections, starting at Resource.
            ChangeProduction(_curProduction == PopupDungeonManage.Production.Size ? PopupDungeonManage.Production.Resource : _curProduction);
        }
    }

    /// <summary>
    /// Redraws production for the selected dungeon and does nothing when no dungeon row matches
    /// _selectedDungeonId.
    /// </summary>
    private void ChangeProduction(PopupDungeonManage.Production production)
    {
        _curProduction = production;

        DesignDungeon tempDungeonClass = TableManager.Instance.GetDungeon(_selectedDungeonId);
        if ( null == tempDungeonClass )
            return;

        Transform obj = _selectForm.Find("ResourceInfo").Find("Production");

        int size = obj.childCount;

        // Clears every slot first, so a tab with fewer entries leaves no old cards behind.
        for ( int n = 0; n < size; ++n )
        {
            Util.RemoveChild(obj.GetChild(n), true);
        }

        int iLowStat = 0;
        int iHighStat = 0;
        Transform slot = null;
        UIButton btn = null;

        GameObject template = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");

        if ( PopupDungeonManage.Production.Resource == _curProduction )
        {
            btn = _selectForm.Find("ResourceInfo").Find("Resource").GetComponent<UIButton>();
            // The active tab gets the yellow sprite and the other gets the gray one.
            btn.normalSprite = "smalltab-yellow";

            btn = _selectForm.Find("ResourceInfo").Find("Relic").GetComponent<UIButton>();
            btn.normalSprite = "smalltab-gray";

            DesignResourceType resourceClass = TableManager.Instance.GetResourceType(tempDungeonClass._resourceType);

            iLowStat = tempDungeonClass._resource;

            DesignDungeonGrade gradeClass = TableManager.Instance.GetDungeonGrade(tempDungeonClass._dungeonGrade);

            // Resource runs from the base at level 0 up to base + maxExtend × growth; for base 10,
            // growth 5 and maximum 4, the top is 30.
            iHighStat = tempDungeonClass._resource + gradeClass._maxExtend * tempDungeonClass._growResource;

            for (int n = 0; n < resourceClass._resourceList.Count; ++n)
            {
                // Slots are named Slot1, Slot2 and so on, in entry order.
                slot = obj.Find("Slot" + (n+1));

                GameObject tempObj = NGUITools.AddChild(slot.gameObject, template);
                ItemCard itemCard = tempObj.GetComponent<ItemCard>();

                Item item = new Item();
                item._designId = resourceClass._resourceList[n]._itemId;
                item._count = resourceClass._resourceList[n]._itemCount;
                item._isCondition = true;

                // An entry at or below the top stat is shown, and one above the base gets the
                // prohibition mark. With base 10 and top 30, stat 10 shows plain, 20 shows marked
                // and 40 gets an empty card.
                if ( resourceClass._resourceList[n]._stat <= iHighStat )
                {
                    itemCard.setCard(item, BaseCard.CardType.Item_Reward);

                    if (resourceClass._resourceList[n]._stat > iLowStat)
                    {
                        itemCard.setProhibition(true, -1);
                    }
                }
                else
                {
                    itemCard.setCard(null, BaseCard.CardType.Item_Reward);
                }
            }
        }
        else if ( PopupDungeonManage.Production.Relic == _curProduction )
        {
            btn = _selectForm.Find("ResourceInfo").Find("Resource").GetComponent<UIButton>();
            btn.normalSprite = "smalltab-gray";

            btn = _selectForm.Find("ResourceInfo").Find("Relic").GetComponent<UIButton>();
            btn.normalSprite = "smalltab-yellow";

            // Same rules as the resource branch, using the relic values.
            DesignRelicType resourceClass = TableManager.Instance.GetRelicType(tempDungeonClass._relicType);

            iLowStat = tempDungeonClass._relic;

            DesignDungeonGrade gradeClass = TableManager.Instance.GetDungeonGrade(tempDungeonClass._dungeonGrade);

            iHighStat = tempDungeonClass._relic + gradeClass._maxExtend * tempDungeonClass._growRelic;

            for (int n = 0; n < resourceClass._relicList.Count; ++n)
            {
                slot = obj.Find("Slot" + (n+1));

                GameObject tempObj = NGUITools.AddChild(slot.gameObject, template);
                ItemCard itemCard = tempObj.GetComponent<ItemCard>();

                Item item = new Item();
                item._designId = resourceClass._relicList[n]._itemId;
                item._count = resourceClass._relicList[n]._itemCount;
                item._isCondition = true;

                if ( resourceClass._relicList[n]._stat <= iHighStat )
                {
                    itemCard.setCard(item, BaseCard.CardType.Item_Reward);

                    if ( resourceClass._relicList[n]._stat > iLowStat )
                    {
                        itemCard.setProhibition( true, -1 );
                    }
                }
                else
                {
                    itemCard.setCard(null, BaseCard.CardType.Item_Reward);
                }
            }
        }
    }
}
