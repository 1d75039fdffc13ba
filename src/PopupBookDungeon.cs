/*
 * Shows a catalogue of dungeons in two parts: a scrolling list of dungeon cards, filtered by
 * element tab or by the special type, and a detail panel for the chosen dungeon. InitPopup finds
 * and builds the UI pieces, picks a filter, and fills _viewList. It then sizes the wrapping list
 * through InitList and selects a starting dungeon with FirstSelect. A card click goes through
 * SelectObject to DungeonSelect, which fills the detail panel and calls ChangeProduction to draw
 * the resource or relic reward slots. Message routes every other button by its name, mostly to
 * popups that receive _selectedDungeonId. _isExpeditionQuickSetting switches the panel between
 * plain browsing and picking a dungeon for the quick expedition setting.
 */
using System.Linq;
using UnityEngine;

public class PopupBookDungeon : PopupBase
{
    /// <summary>
    /// Design id of the dungeon shown in the detail panel. Zero means nothing is selected: tab
    /// changes reset it to 0, and DungeonSelect stops early for values below 1.
    /// </summary>
    int _selectedDungeonId;

    Transform _selectForm;
    UIScrollView _scrollView;
    protected GameObject _listRowObj;
    /// <summary>
    /// One tab object per listFilter value, indexed by the enum value. InitPopup finds each one by
    /// a child name that equals the enum member's name.
    /// </summary>
    public GameObject[] _FilterAscendingObject = new GameObject[(int)listFilter.max];	//Table List
    /// <summary>
    /// Only the entry for the current filter is true; filter() rewrites every entry on each call.
    /// </summary>
    public bool[] _FilterAscendingBool = new bool[(int)listFilter.max];	//Table List
    public listFilter _Filter;


    /// <summary>
    /// Dungeons shown under the current filter, limited to those with _isAlbum set and kept in
    /// table order. Cards map to it as row * _rowCount + column.
    /// </summary>
    protected System.Collections.Generic.List<DesignDungeon> _viewList = new System.Collections.Generic.List<DesignDungeon>();
    /// <summary>
    /// Cards per list row. UpdateList expects each row object to have at least this many children.
    /// </summary>
    private int _rowCount = 5;

    private GameObject _nothing;

    private bool _isExpeditionQuickSetting;
    private GameObject _expeditionRewardPrefab;
    private UIGrid _expeditionRewardGrid;

    private GameObject _findInfo;
    private GameObject _levelUpInfo;
    private GameObject _evolutionInfo;

    private GameObject _quickExpeditionReward;
    private GameObject _quickExpeditionSetting;

    private GameObject _specialDungeonFindInfo;

    //Tooltip
    private ItemCardToolTip _itemToolTip;

    //SpecialDungeon Hint
    private bool _checkSpecialDungeonRumor = false;

    //Production
    private PopupDungeonManage.Production _curProduction = PopupDungeonManage.Production.Size;

    /// <summary>
    /// The order matters. Values 0 to 4 come from a dungeon's _attribute minus one, and member
    /// names must match the tab child names and the button names handled in Message. max is the
    /// count used to size the tab arrays.
    /// </summary>
    public enum listFilter
    {
        Fire = 0,
        Water,
        Forest,
        Sun,
        Moon,
        Special,
        max
    }

    /// <summary>
    /// The "Select" highlight on the card that is currently chosen. It is null before any card
    /// click and after a tab change.
    /// </summary>
    private GameObject _selectedObject;

    public PopupBookDungeon()
    {
    }


    /// <summary>
    /// With dungeonId 0, the Fire tab opens and the first card is selected. Any other id opens the
    /// tab that dungeon belongs to and selects it. isExpeditionQuickSetting decides which action
    /// buttons DungeonSelect shows later.
    /// </summary>
    public void InitPopup(int dungeonId = 0, bool isExpeditionQuickSetting = false)
    {
        _itemToolTip = gameObject.AddComponent<ItemCardToolTip>();
        _isExpeditionQuickSetting = isExpeditionQuickSetting;

        _selectForm = transform.Find("Info");

        //Load BookDungeon Prefab
        GameObject objEquip = ResManager.GetObject("Prefab/Object/", "Prefab_BookDungeonList");
        Transform targetTransform = transform.Find("PositionList");
        GameObject prefabPopupBookDungeonList = NGUITools.AddChild(targetTransform.gameObject, objEquip);
        // _nothing is the placeholder that InitList shows when the filter yields no dungeons.
        _nothing = prefabPopupBookDungeonList.transform.Find("Nothing").gameObject;

        //Filter
        objEquip = ResManager.GetObject("Prefab/Object/", "Prefab_BookDungeonSortSet");
        Transform targetTransform1 = prefabPopupBookDungeonList.transform.Find("TopButton").Find("PositionSortSet");

        GameObject prefabSortButton = NGUITools.AddChild(targetTransform1.gameObject, objEquip);

        //Table List
        for (int i = 0; i < (int)listFilter.max; i++)
        {
            // Each tab is found by its enum name. A missing child makes Find return null, and the
            // following .gameObject call throws.
            GameObject sortButtonObj = prefabSortButton.transform.Find("Filter").Find(((listFilter)i).ToString()).gameObject;
            _FilterAscendingObject[i] = sortButtonObj;
        }

        // The sort set's buttons send their clicks to Message, where the tab names are handled.
        SceneDirector.BuildButtonMessage(prefabSortButton, this, "Message");

        objEquip = ResManager.GetObject("Prefab/Object/", "Prefab_DungeonCard");

        _scrollView = prefabPopupBookDungeonList.transform.Find("ScrollView").GetComponent<UIScrollView>();
        _listRowObj = _scrollView.transform.Find("Col").Find("Row").gameObject;
        // The Row template under Col is cloned as a direct child of the scroll view, and the cards
        // are added to the clone.
        _listRowObj = NGUITools.AddChild(_scrollView.gameObject, _listRowObj);
        // Each of the five cards gets a UIDragScrollView, adding one if the prefab lacks it, so
        // that dragging on a card still scrolls the list.
        for (int i = 0; i < _rowCount; i++)
        {
            GameObject cardObj = NGUITools.AddChild(_listRowObj, objEquip);
            cardObj.SetActive(true);
            UIDragScrollView dragSC = cardObj.GetComponent<UIDragScrollView>();
            if (null == dragSC)
            {
                cardObj.AddComponent<UIDragScrollView>();
            }
        }

        SceneDirector.BuildButtonMessage(_listRowObj.gameObject, this, "SelectObject");
        // The template is wired to SelectObject and then hidden, so only the rows built by
        // Util.SetupWrapContentItem are seen.
        _listRowObj.SetActive(false);

        UIGrid grid = _listRowObj.GetComponent<UIGrid>();
        grid.Reposition();

        UIPanel mainpanel = gameObject.GetComponent<UIPanel>();

        // The scroll panel's depth is offset by the popup's depth so the list draws above it. For
        // example, a popup depth of 10 and a scroll depth of 2 give 12.
        _scrollView.panel.depth = mainpanel.depth + _scrollView.panel.depth;

        //Popup
        _levelUpInfo = transform.Find("LevelUpInfo").gameObject;
        _evolutionInfo = transform.Find("RevolutionInfo").gameObject;
        // The resource info block is hidden in quick expedition setting mode and shown otherwise.
        transform.Find("Info").Find("ResourceInfo").gameObject.SetActive(!_isExpeditionQuickSetting);
        _findInfo = transform.Find("FindInfo").gameObject;

        _quickExpeditionSetting = transform.Find("QuickExpeditionSetting").gameObject;
        _quickExpeditionReward = transform.Find("QuickExpeditionReward").gameObject;
        _expeditionRewardPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
        _expeditionRewardGrid = _quickExpeditionReward.transform.Find("ItemCard").Find("Grid").GetComponent<UIGrid>();

        _specialDungeonFindInfo = transform.Find("SpecialDungeonFindInfo").gameObject;

        // The flag is reset and the rumors are scanned; the loop stops at the first rumor that
        // matches. Rumor ids with no table entry are skipped.
        _checkSpecialDungeonRumor = false;
        DesignRumorSchedule drs = Global.Instance._GameData._curRumor._rumorSchedule;
        foreach (int rumorId in drs._rumorList)
        {
            DesignRumor dr = TableManager.Instance.getRumor(rumorId);
            if (dr != null && dr._type == 8)
            {
                _checkSpecialDungeonRumor = true;
                break;
            }
        }

        //Filter
        if (dungeonId == 0)
        {
            // filter must run before InitList, and InitList before FirstSelect, because each step
            // uses what the one before it built.
            filter(listFilter.Fire);
            InitList(true);
            FirstSelect(0);
        }
        else
        {
            DesignDungeon dd = TableManager.Instance.GetDungeon(dungeonId);

            if (dd._type == DesignDungeon.Type.Special)
            {
                filter(listFilter.Special);
            }
            else
            {
                // Non-special dungeons map their _attribute to a tab by subtracting one. For
                // example, attribute 2 gives index 1, which is Water.
                filter((listFilter)(dd._attribute - 1));
            }

            InitList(true);
            FirstSelect(dungeonId);
        }

        // The fortress shortcut is shown only in quick setting mode, and only when the player's
        // honor rank index reaches the configured threshold. int.Parse throws if the config value
        // is not numeric.
        int OpenSuppressor = int.Parse(TableManager.Instance.GetGameConfig("MENUOPEN_SUPPRESSOR"));
        DesignHonor honor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
        transform.Find("GoFortress").gameObject.SetActive(OpenSuppressor <= honor._index && _isExpeditionQuickSetting);

        // Reports one step of mission progress for the book-dungeon condition each time the popup
        // is set up.
        WWWMissionProgress.SendProgress(DesignMission.Condition.Book_Dungeon, 1, false);
        // The tooltip's depth is raised by the popup's depth, in the same way as the scroll panel
        // above.
        _itemToolTip._panelDepth += gameObject.GetComponent<UIPanel>().depth;
    }

    public void InitList(bool initPos)
    {
        // The placeholder is shown only for an empty filtered list.
        if (1 > _viewList.Count)
        {
            _nothing.SetActive(true);
        }
        else
        {
            _nothing.SetActive(false);
        }

        // The row count is the list count divided by 5, rounded up, and never less than 1. For
        // example, 12 dungeons give 2 rows with a remainder of 2, so 3 rows. 0 dungeons still give
        // 1 row, whose cards UpdateList hides.
        int count = _viewList.Count / _rowCount;
        if (0 != _viewList.Count % _rowCount)
        {
            count++;
        }

        count = System.Math.Max(count, 1);

        // initPos true rebuilds the wrap items and scrolls back to the top, which is used after a
        // filter change. False keeps the scroll position and only refreshes the row count and
        // content.
        if (initPos)
        {
            Util.SetupWrapContentItem(_scrollView, _listRowObj, count, UpdateList);
            _scrollView.ResetPosition();
        }
        else
        {
            Util.UpdateWrapContentItem(_scrollView, count, UpdateList);
        }
    }

    void UpdateList(GameObject obj, int wrapIndex, int realIndex)
    {
        // The wrap callback's realIndex can be negative, so its absolute value is used as the row
        // number. For example, realIndex -2 gives row 2, which covers _viewList entries 10 to 14.
        int idx = Mathf.Abs(realIndex);
        int listIdx = idx * _rowCount;

        // The row is named by its row number and each card by its list index. SelectObject parses
        // these card names, and FirstSelect searches for them.
        obj.name = idx.ToString();

        Transform child = null;
        for (int i = 0; i < _rowCount; ++i)
        {
            child = obj.transform.GetChild(i);
            child.name = System.Convert.ToString(listIdx + i);

            DesignDungeon dd = null;
            // Card slots past the end of the list are hidden, for example on the last partial row.
            if (listIdx + i < _viewList.Count)
            {
                dd = _viewList[listIdx + i];

                UISprite sprite = child.Find("Icon").GetComponent<UISprite>();
                sprite.atlas = ResManager.GetAtlas(dd._folder, dd._atlas);
                sprite.spriteName = dd._image;

                //Dungeon Grade
                sprite = child.Find("Grade").GetComponent<UISprite>();

                // Grade 1 hides the grade sprite. Other grades show the grade table's image only
                // for Normal and Special dungeons and deactivate the sprite for every other type.
                if (dd._dungeonGrade == 1)
                {
                    sprite.enabled = false;
                }
                else
                {
                    sprite.enabled = true;
                    if (dd._type != DesignDungeon.Type.Normal && dd._type != DesignDungeon.Type.Special)
                    {
                        sprite.gameObject.SetActive(false);
                    }
                    else
                    {
                        DesignDungeonGrade ddg = TableManager.Instance.GetDungeonGrade(dd._dungeonGrade);
                        sprite.atlas = ResManager.GetAtlas(ddg._folder, ddg._atlas);
                        sprite.spriteName = ddg._image;
                        sprite.gameObject.SetActive(true);
                    }

                }

                UILabel label = child.Find("Name").GetComponent<UILabel>();
                label.text = TableManager.String(dd._name);

                // The highlight is set again on each fill because the same card object is refilled
                // with different entries as rows scroll.
                if (dd._index == _selectedDungeonId)
                {
                    child.Find("Select").gameObject.SetActive(true);
                }
                else
                {
                    child.Find("Select").gameObject.SetActive(false);
                }

                dd.AddFallenEvent(child.gameObject);
                child.gameObject.SetActive(true);
            }
            else
            {
                child.gameObject.SetActive(false);
            }
        }
    }

    public void FocusDungeon(Transform form)
    {
        Util.MoveScrollView(_scrollView, form, false, true);
    }

    //UIButton msgbox
    void SelectObject(UIButton btn)
    {
        if (null == btn)
        {
            return;
        }

        // The button name is the list index that UpdateList assigned. Convert.ToInt32 throws on a
        // name that is not numeric, and out-of-range indexes are ignored.
        int num = System.Convert.ToInt32(btn.name);
        int index = num;
        
        DesignDungeon dd = null;
        if (index < _viewList.Count)
        {
            dd = _viewList[index];
        }

        if (dd != null)
        {
            bool needInitList = false;
            // A known highlight object is simply turned off. If there is none but a dungeon id is
            // set, as after FirstSelect found no card and called DungeonSelect directly, the list
            // is refreshed instead so UpdateList clears the old highlight.
            if (null != _selectedObject)
            {
                _selectedObject.SetActive(false);
            }
            else if (0 < _selectedDungeonId)
            {
                needInitList = true;
            }

            _selectedObject = btn.transform.Find("Select").gameObject;
            _selectedObject.SetActive(true);

            // The id must be set before InitList(false), so the refresh highlights the new card
            // rather than the old one.
            _selectedDungeonId = dd._index;

            if (needInitList)
            {
                InitList(false);
            }

            // Fills the detail panel, then scrolls the clicked card into view.
            DungeonSelect(dd._index);
            FocusDungeon(btn.transform);
        }
    }

    public void FirstSelect(int dungeonId = 0)
    {
        // On an empty list the detail panel is left as it was.
        if (_viewList.Count == 0)
        {
            return;
        }

        UIButton firstObj = null;
        if (dungeonId == 0)
        {
            // Takes the first card of the first row under Col.
            firstObj = _scrollView.transform.Find("Col").GetChild(0).GetChild(0).GetComponent<UIButton>();
            SelectObject(firstObj);
        }
        else
        {
            // A linear search for the dungeon's position in _viewList. If the id is absent,
            // listIndex ends equal to Count, no card has that name, and the code falls through to
            // DungeonSelect.
            int listIndex = 0;

            foreach (DesignDungeon dd in _viewList)
            {
                if (dd._index == dungeonId)
                {
                    break;
                }

                listIndex++;
            }

            Transform col = _scrollView.transform.Find("Col");
            Transform child = null;
            // Searches each row under Col for a card named with that list index; a card is found
            // only if its row currently exists there.
            for (int i = 0; i < col.childCount; i++)
            {
                child = col.GetChild(i).Find(listIndex.ToString());
                if (child != null)
                {
                    firstObj = child.GetComponent<UIButton>();
                    SelectObject(firstObj);
                    break;
                }
            }

            // When no card matched, the detail panel is still filled, but no card is highlighted.
            if (child == null)
            {
                DungeonSelect(dungeonId);
            }
        }
    }

    /// <summary>
    /// Updates the tab visuals, then rebuilds _viewList. The caller must run InitList afterward to
    /// redraw the list.
    /// </summary>
    public void filter(listFilter mode)
    {
        _Filter = mode;

        for (int index = 0; index < _FilterAscendingBool.Count(); index++)
        {
            if ((int)mode == index)
            {
                _FilterAscendingBool[index] = true;
                GameObject ch = _FilterAscendingObject[index];
                ch.transform.Find("On").gameObject.SetActive(true);
                ch.transform.Find("Off").gameObject.SetActive(false);
                UIButton btn = ch.gameObject.GetComponent<UIButton>();
                // The active tab's button is disabled so it cannot be clicked again; all other
                // tabs are re-enabled.
                btn.enabled = false;
            }
            else
            {
                _FilterAscendingBool[index] = false;
                GameObject ch = _FilterAscendingObject[index];
                ch.transform.Find("On").gameObject.SetActive(false);
                ch.transform.Find("Off").gameObject.SetActive(true);
                UIButton btn = ch.gameObject.GetComponent<UIButton>();
                btn.enabled = true;
            }
        }

        _viewList.Clear();

        System.Collections.Generic.List<DesignDungeon> listDD = null;
        // The filter's enum value is passed as the attribute. Special also asks for Type.Special,
        // and every other tab asks for Type.Normal.
        if (mode == listFilter.Special)
        {
            listDD = TableManager.Instance.GetDungeonListFromAttribute((int)mode, DesignDungeon.Type.Special);
        }
        else
        {
            listDD = TableManager.Instance.GetDungeonListFromAttribute((int)mode, DesignDungeon.Type.Normal);
        }

        // Only album entries are kept, in the order the table returns them.
        foreach (DesignDungeon value in listDD)
        {
            if (value._isAlbum)
            {
                _viewList.Add(value);
            }
        }
    }

    /// <summary>
    /// Callback for the remodel confirm box. "Yes" opens the remodel popup for the selected
    /// dungeon, and the box closes on any button.
    /// </summary>
    public void OnRevolutionAble(GameObject popupObj, UIButton btn)
    {
        if (btn.gameObject.name.Equals("Yes"))
        {
            PopupDungeonRemodel ppr = PopupManager.Instance.Show<PopupDungeonRemodel>(PopupManager.PopupType.DungeonRemodel);
            ppr.InitPopup(_selectedDungeonId);
        }

        MsgBox.Instance.Close(popupObj);
    }

    /// <summary>
    /// Routes each click by the button's object name. Most actions need a selected dungeon, meaning
    /// _selectedDungeonId is above 0.
    /// </summary>
    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(gameObject);
        }
        else if (btn.gameObject.name.Equals("FindInfo"))
        {
            if (0 < _selectedDungeonId)
            {
                System.Collections.Generic.Dictionary<int, DesignWorld> dATDList = TableManager.Instance.GetExploreDungeonFromDungeonIdToWorldList(_selectedDungeonId);
                // If any world explores the selected dungeon, the drop popup opens for it.
                if (0 < dATDList.Count)
                {
                    PopupBookDungeonDrop ppbdd = PopupManager.Instance.Show<PopupBookDungeonDrop>(PopupManager.PopupType.BookDungeonDrop);
                    ppbdd.InitPopup(_selectedDungeonId);
                }
                else
                {
                    bool isRevolutionAble = false;

                    int checkId = _selectedDungeonId;
                    // Otherwise the code walks back through _remodelingPrevDungeonId until it
                    // reaches a predecessor that some world explores, or an id of 0. For example,
                    // in a chain C to B to A where only A is explored, a search from C finds A and
                    // offers the remodel box.
                    while (true)
                    {
                        DesignDungeon dd = TableManager.Instance.GetDungeon(checkId);
                        if (dd._remodelingPrevDungeonId == 0)
                        {
                            break;
                        }

                        checkId = dd._remodelingPrevDungeonId;
                        dATDList = TableManager.Instance.GetExploreDungeonFromDungeonIdToWorldList(checkId);
                        if (0 < dATDList.Count)
                        {
                            isRevolutionAble = true;
                            break;
                        }
                    }

                    if (isRevolutionAble)
                    {
                        MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 62611, OnRevolutionAble);
                    }
                    else
                    {
                        InstanceMsg.Instance.AddMsg(62612, InstanceMsg.Position.Center);
                    }
                }
            }
        }
        else if (btn.gameObject.name.Equals("LevelUpInfo"))
        {
            if (0 < _selectedDungeonId)
            {
                PopupBookDungeonLevelUp ppdl = PopupManager.Instance.Show<PopupBookDungeonLevelUp>(PopupManager.PopupType.BookDungeonLevelUp);
                ppdl.InitPopup(_selectedDungeonId);
            }
        }
        else if (btn.gameObject.name.Equals("RevolutionInfo"))
        {
            if (0 < _selectedDungeonId)
            {
                PopupDungeonRemodel ppdr = PopupManager.Instance.Show<PopupDungeonRemodel>(PopupManager.PopupType.DungeonRemodel);
                ppdr.InitPopup(_selectedDungeonId);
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
        else if (btn.gameObject.name.Equals("Fire") || btn.gameObject.name.Equals("Water") || btn.gameObject.name.Equals("Forest")
                    || btn.gameObject.name.Equals("Sun") || btn.gameObject.name.Equals("Moon") || btn.gameObject.name.Equals("Special"))
        {
            // A tab click clears the selection first, so FirstSelect takes its plain path and
            // needs no extra list refresh.
            _selectedObject = null;
            _selectedDungeonId = 0;

            // The tab's button name is parsed straight into the enum, which is why the names must
            // match.
            filter((listFilter)System.Enum.Parse(typeof(listFilter), btn.gameObject.name));
            InitList(true);
            FirstSelect(0);
        }
        else if (btn.gameObject.name.Equals("QuickExpeditionSetting"))
        {
            // Hands the selected id to the open quick-setting popup, then closes this one.
            PopupExpeditionQuickSetting popup = PopupManager.Instance.GetPopupScript<PopupExpeditionQuickSetting>(PopupManager.PopupType.ExpeditionQuickSetting);
            popup.SelectDungeon(_selectedDungeonId);
            PopupManager.Instance.Close(gameObject);
        }
        else if (btn.gameObject.name.Equals("GoFortress"))
        {
            PopupBookFortress ppbf = PopupManager.Instance.Show<PopupBookFortress>(PopupManager.PopupType.BookFortress);
            // Opens the fortress book with arguments 0 and true.
            ppbf.InitPopup(0, true);
        }
    }

    public void DungeonSelect(int dungeonID)
    {
        // The id is stored before the range check, so a value of 0 or below still replaces the
        // selection while leaving the panel unchanged.
        _selectedDungeonId = dungeonID;

        if (1 > _selectedDungeonId)
        {
            return;
        }

        DesignDungeon dd = TableManager.Instance.GetDungeon(_selectedDungeonId);
        DesignDungeonGrade ddg = dd.GetDesignDungeonGrade();
        UISprite sprite = null;
        UILabel label = null;

        //TopLabel
        label = _selectForm.Find("TopLabel").Find("Name").GetComponent<UILabel>();
        label.text = TableManager.String(dd._name);

        Transform infomation = _selectForm.Find("Infomation");

        //Icon, Name, Grade
        sprite = infomation.Find("Icon").GetComponent<UISprite>();
        dd.SetDungeonIcon(sprite);
        label = infomation.Find("Name").GetComponent<UILabel>();
        label.text = TableManager.String(dd._name);
        label = infomation.Find("Grade").GetComponent<UILabel>();
        label.text = TableManager.String(ddg._name);

        //Atribute Icon
        sprite = infomation.Find("Attribute").Find("Icon").GetComponent<UISprite>();
        sprite.spriteName = dd.GetAttributeSpriteName();

        //Graph
        if (dd._type == DesignDungeon.Type.Normal)
        {
            // Normal dungeons show four star gauges. Each takes the dungeon's base stat, its
            // growth per step and the grade's _maxExtend, with 0 passed as the current value. The
            // visitor block is hidden.
            infomation = _selectForm.Find("Graph");
            infomation.gameObject.SetActive(true);
            int value = 0;
            StarGauge starGauge = infomation.Find("Size").Find("Gauge").GetComponent<StarGauge>();
            starGauge.SetGauge(DesignDungeonStat.StatType.Size, value, ddg._maxExtend, dd._size, dd._growSize);
            starGauge = infomation.Find("Style").Find("Gauge").GetComponent<StarGauge>();
            starGauge.SetGauge(DesignDungeonStat.StatType.Style, value, ddg._maxExtend, dd._style, dd._growStyle);
            starGauge = infomation.Find("Resource").Find("Gauge").GetComponent<StarGauge>();
            starGauge.SetGauge(DesignDungeonStat.StatType.Resource, value, ddg._maxExtend, dd._resource, dd._growResource);
            starGauge = infomation.Find("Relic").Find("Gauge").GetComponent<StarGauge>();
            starGauge.SetGauge(DesignDungeonStat.StatType.Relic, value, ddg._maxExtend, dd._relic, dd._growRelic);

            infomation = _selectForm.Find("VisitorInfo");
            infomation.gameObject.SetActive(false);
        }
        else if (dd._type == DesignDungeon.Type.Special)
        {
            // Special dungeons list one visitor card per _adventurerList entry, keyed by
            // adventurer id with the count shown. The grid is cleared first so repeated selections
            // do not stack cards. The gauge block is hidden.
            infomation = _selectForm.Find("VisitorInfo");
            infomation.gameObject.SetActive(true);

            UIGrid grid = infomation.Find("Grid").GetComponent<UIGrid>();
            Util.RemoveChild(grid.transform, true);

            GameObject preafb = ResManager.GetObject("Prefab/Object/", "Prefab_FacilitySpecialVisitor");
            DesignAdventurer da = null;
            GameObject visitor = null;

            UISpriteAnimation sa = null;

            foreach (System.Collections.Generic.KeyValuePair<int, int> pair in dd._adventurerList)
            {
                da = TableManager.Instance.GetAdventurer(pair.Key);
                visitor = NGUITools.AddChild(grid.gameObject, preafb);
                visitor.name = pair.Key.ToString();

                //Count
                label = visitor.transform.Find("Count").Find("Label").GetComponent<UILabel>();
                label.text = string.Format("{0}", pair.Value);

                //Name
                label = visitor.transform.Find("Name").Find("Label").GetComponent<UILabel>();
                label.text = TableManager.String(da._name);

                //Icon
                sprite = visitor.transform.Find("Icon").GetComponent<UISprite>();
                sprite.atlas = ResManager.GetAtlas(da._folder, da._atlas);

                sa = sprite.gameObject.GetComponent<UISpriteAnimation>();
                sa.namePrefix = da._image;
                sa.ResetToBeginning();
            }

            grid.Reposition();

            //Graph
            infomation = _selectForm.Find("Graph");
            infomation.gameObject.SetActive(false);
        }

        //Resource Info
        infomation = _selectForm.Find("ResourceInfo");
        // Keeps the production tab chosen last across selections, with Resource as the default.
        ChangeProduction(_curProduction == PopupDungeonManage.Production.Size ? PopupDungeonManage.Production.Resource : _curProduction);

        // For Normal dungeons, quick setting mode shows the expedition reward cards. Browsing mode
        // shows find info, plus the level-up and evolution buttons when the dungeon's data
        // supports them.
        if (dd._type == DesignDungeon.Type.Normal)
        {
            _findInfo.SetActive(!_isExpeditionQuickSetting);
            _quickExpeditionSetting.SetActive(_isExpeditionQuickSetting);
            _quickExpeditionReward.SetActive(_isExpeditionQuickSetting);
            _specialDungeonFindInfo.SetActive(false);

            if (_isExpeditionQuickSetting)
            {
                Util.RemoveChild(_expeditionRewardGrid.transform, false);
                // _visitItemTypeList and _visitItemValue are read as parallel lists. Item ids with
                // no table entry are skipped.
                for (int i = 0; i < dd._visitItemTypeList.Count; i++)
                {
                    int type = dd._visitItemTypeList[i];
                    int value = dd._visitItemValue[i];

                    DesignItem di = TableManager.Instance.GetDesignItem(type);
                    if (di == null)
                    {
                        continue;
                    }

                    GameObject gmo = NGUITools.AddChild(_expeditionRewardGrid.gameObject, _expeditionRewardPrefab);
                    ItemCard ic = gmo.GetComponent<ItemCard>();

                    Item item = new Item();
                    item._designId = type;
                    item._count = value;
                    item._isCondition = true;

                    ic.setCard(item, BaseCard.CardType.Item_Expedition_Reward, false, _itemToolTip);
                }

                _expeditionRewardGrid.Reposition();

                _levelUpInfo.SetActive(false);
                _evolutionInfo.SetActive(false);
            }
            else
            {
                // The level-up button appears only when _needExtendItemType is above 0. The
                // evolution button appears only when there are remodel targets.
                if (0 < dd._needExtendItemType)
                {
                    _levelUpInfo.SetActive(true);
                }
                else
                {
                    _levelUpInfo.SetActive(false);
                }

                if (0 < dd._canRemodelingDungeonIdList.Count)
                {
                    _evolutionInfo.SetActive(true);
                }
                else
                {
                    _evolutionInfo.SetActive(false);
                }
            }
        }
        else if (dd._type == DesignDungeon.Type.Special)
        {
            _findInfo.SetActive(false);
            _levelUpInfo.SetActive(false);
            _evolutionInfo.SetActive(false);
            _quickExpeditionSetting.SetActive(_isExpeditionQuickSetting);
            _quickExpeditionReward.SetActive(_isExpeditionQuickSetting);
            _specialDungeonFindInfo.SetActive(!_isExpeditionQuickSetting);

            // The find hint stays hidden when CheckDungeonFallenEvent returns true, even outside
            // quick setting mode.
            if (TableManager.Instance.CheckDungeonFallenEvent(dd._index))
            {
                _specialDungeonFindInfo.SetActive(false);
            }

            label = _specialDungeonFindInfo.transform.Find("Label").GetComponent<UILabel>();
            // The hint text depends on the rumor flag computed once in InitPopup.
            label.text = _checkSpecialDungeonRumor ? TableManager.String(62616) : TableManager.String(62615);

            if (_isExpeditionQuickSetting)
            {
                Util.RemoveChild(_expeditionRewardGrid.transform, false);
                // This is the same reward-card fill as the Normal branch.
                for (int i = 0; i < dd._visitItemTypeList.Count; i++)
                {
                    int type = dd._visitItemTypeList[i];
                    int value = dd._visitItemValue[i];

                    DesignItem di = TableManager.Instance.GetDesignItem(type);
                    if (di == null)
                    {
                        continue;
                    }

                    GameObject gmo = NGUITools.AddChild(_expeditionRewardGrid.gameObject, _expeditionRewardPrefab);
                    ItemCard ic = gmo.GetComponent<ItemCard>();

                    Item item = new Item();
                    item._designId = type;
                    item._count = value;
                    item._isCondition = true;

                    ic.setCard(item, BaseCard.CardType.Item_Expedition_Reward, false, _itemToolTip);
                }

                _expeditionRewardGrid.Reposition();
            }
        }
    }

    private void ChangeProduction(PopupDungeonManage.Production production)
    {
        // The tab choice is stored before the dungeon check, so it persists even when no dungeon
        // is selected.
        _curProduction = production;

        DesignDungeon dd = TableManager.Instance.GetDungeon(_selectedDungeonId);
        if (dd == null)
        {
            return;
        }

        Transform parent = _selectForm.Find("ResourceInfo").Find("Production");

        // Clears old cards from every slot before new ones are added.
        for (int i = 0; i < parent.childCount; i++)
        {
            Util.RemoveChild(parent.GetChild(i));
        }

        int stat = 0;
        int range = 0;

        Transform slot = null;
        UIButton btn = null;
        GameObject itemCardPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
        if (_curProduction == PopupDungeonManage.Production.Resource)
        {
            btn = _selectForm.Find("ResourceInfo").Find("Resource").GetComponent<UIButton>();
            // The active tab is marked by swapping its normal sprite to yellow and the other tab's
            // to gray.
            btn.normalSprite = "smalltab-yellow";
            btn = _selectForm.Find("ResourceInfo").Find("Relic").GetComponent<UIButton>();
            btn.normalSprite = "smalltab-gray";

            DesignResourceType drt = TableManager.Instance.GetResourceType(dd._resourceType);
            stat = dd._resource;

            DesignDungeonGrade ddg = TableManager.Instance.GetDungeonGrade(dd._dungeonGrade);

            // range is the highest stat the dungeon can reach: its base plus _maxExtend times its
            // growth. Entries at or below range get a card, and those above the current base stat
            // are marked prohibited; entries beyond range get an empty card. For example, base 3,
            // growth 2 and _maxExtend 4 give a range of 11. An entry at stat 2 is shown, one at 8
            // is shown as prohibited, and one at 12 is empty.
            range = dd._resource + ddg._maxExtend * dd._growResource;

            for (int i = 0; i < drt._resourceList.Count; i++)
            {
                // Slots are named Slot1, Slot2 and so on, so a slot child must exist for each list
                // entry.
                slot = parent.Find("Slot" + (i + 1));

                GameObject gmo = NGUITools.AddChild(slot.gameObject, itemCardPrefab);
                ItemCard ic = gmo.GetComponent<ItemCard>();

                Item item = new Item();
                item._designId = drt._resourceList[i]._itemId;
                item._count = drt._resourceList[i]._itemCount;
                item._isCondition = true;

                if (drt._resourceList[i]._stat <= range)
                {
                    ic.setCard(item, BaseCard.CardType.Item_Reward);

                    if (drt._resourceList[i]._stat > stat)
                    {
                        ic.setProhibition(true);
                    }
                }
                else
                {
                    ic.setCard(null, BaseCard.CardType.Item_Reward);
                }
            }
        }
        else if (_curProduction == PopupDungeonManage.Production.Relic)
        {
            // Relic entries follow the same stat and range rules as resources, using the relic
            // stat and its growth.
            btn = _selectForm.Find("ResourceInfo").Find("Resource").GetComponent<UIButton>();
            btn.normalSprite = "smalltab-gray";
            btn = _selectForm.Find("ResourceInfo").Find("Relic").GetComponent<UIButton>();
            btn.normalSprite = "smalltab-yellow";

            DesignRelicType drt = TableManager.Instance.GetRelicType(dd._relicType);
            stat = dd._relic;

            DesignDungeonGrade ddg = TableManager.Instance.GetDungeonGrade(dd._dungeonGrade);
            range = dd._relic + ddg._maxExtend * dd._growRelic;

            for (int i = 0; i < drt._relicList.Count; i++)
            {
                slot = parent.Find("Slot" + (i + 1));

                GameObject gmo = NGUITools.AddChild(slot.gameObject, itemCardPrefab);
                ItemCard ic = gmo.GetComponent<ItemCard>();

                Item item = new Item();
                item._designId = drt._relicList[i]._itemId;
                item._count = drt._relicList[i]._itemCount;
                item._isCondition = true;

                if (drt._relicList[i]._stat <= range)
                {
                    ic.setCard(item, BaseCard.CardType.Item_Reward);

                    if (drt._relicList[i]._stat > stat)
                    {
                        ic.setProhibition(true);
                    }
                }
                else
                {
                    ic.setCard(null, BaseCard.CardType.Item_Reward);
                }
            }
        }
    }
}
