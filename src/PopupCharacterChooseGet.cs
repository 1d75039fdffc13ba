/*
 * Lets the player pick one character to receive from a choose item in mail storage. InitPopup
 * reads the item's design, builds a hidden row template of six character cards, and opens the
 * filter tab given by the item's condition. ChangeList rebuilds the filtered, sorted character
 * list, sets up wrapped rows, and a delayed FirstSelect picks the first entry. SelectInfo fills
 * the detail panel with level-1, grade-1 stats and skills and records the selection. Choose sends
 * the selected design id to the mail popup's checkRequestChoose and closes.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PopupCharacterChooseGet : PopupBase
{
    public enum Filter
    {
        All, Battle, Search, Management, Max
    }

    /// <summary>
    /// Starts as Max, which is not a real tab, so the first ChangeList call with a real filter does
    /// not return early.
    /// </summary>
    Filter _filter = Filter.Max;

    Transform _filterRoot;

    UIScrollView _scrollView;

    GameObject _listRowObj;

    /// <summary>
    /// Cards per row. It drives the template size, the row count and the index math in UpdateList.
    /// </summary>
    int _rowCount = 6;

    SkillCardToolTip _skillToolTip;

    Storage _storage = null;
    UIButton _btn = null;

    DesignItem _designItem = null;
    
    /// <summary>
    /// Character designs for the current filter, sorted by _order. A card's name is its index in
    /// this list.
    /// </summary>
    List<DesignCharacter> _viewList = new List<DesignCharacter>();

    List<CharacterCard> _viewCharacterCardList = new List<CharacterCard>();

    /// <summary>
    /// Design index of the selected character. Message treats 0 as nothing selected.
    /// </summary>
    int _curSelectID = 0;

    public void InitPopup(Storage storage, UIButton btn)
    {
        _storage = storage;
        _btn = btn;
        // The item's _useFunctionCondition sets the starting tab and which tabs may be opened, and
        // _useFunctionValue limits the list to one job grade.
        _designItem = TableManager.Instance.GetDesignItem(storage._itemId);

        _filterRoot = transform.Find( "Filter" );
        _scrollView = transform.Find( "CharacterList" ).Find("ScrollView").GetComponent<UIScrollView>();

        GameObject cardObj = ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard");

        // 카드를 6장씩 리스팅을 하기 위해 Row 하나 만든후에 6장씩 배치 하도록 함.
        _listRowObj = NGUITools.AddChild(_scrollView.transform.parent.gameObject, _scrollView.transform.Find("Col").Find("Row").gameObject);
        for (int i = 0; i < _rowCount; ++i)
        {
            NGUITools.AddChild(_listRowObj, cardObj);
        }

        UIGrid grid = _listRowObj.GetComponent<UIGrid>();
        grid.Reposition();

        SceneDirector.BuildButtonMessage(_listRowObj.gameObject, this, "SelectObject");
        // The template row gets the SelectObject handler and is hidden. The wrapped rows are
        // created from it.
        _listRowObj.SetActive(false);

        _skillToolTip = gameObject.AddComponent<SkillCardToolTip>();

        UIPanel panel = gameObject.GetComponent<UIPanel>();
        // Keeps the skill tooltip's panel depth above this popup's panel.
        _skillToolTip._panelDepth += panel.depth + 1;

        // The condition number is cast straight to Filter, so 0 opens All, 1 Battle, 2 Search and
        // 3 Management.
        ChangeList((Filter)_designItem._useFunctionCondition );
    }

    public void ChangeList(Filter filter)
    {
        if (_filter == filter)
        {
            return;
        }

        _filter = filter;

        Transform trans = null;

        // Each tab is a child named after the enum value, with On and Off children that are
        // toggled to show the active tab.
        for (Filter pair = Filter.All; pair < Filter.Max; ++pair)
        {
            trans = _filterRoot.Find(pair.ToString());

            trans.Find("On").gameObject.SetActive(_filter == pair);
            trans.Find("Off").gameObject.SetActive(_filter != pair);
        }


        // The card list is rebuilt later by FirstSelect, after the wrapped rows exist.
        _viewCharacterCardList.Clear();
        ChangeViewList();

        // 6개씩 리스팅
        int maxCnt = _viewList.Count / _rowCount;

        if (_viewList.Count % _rowCount != 0)
        {
            maxCnt++;
        }

        maxCnt = Math.Max(maxCnt, 1);

        Util.SetupWrapContentItem(_scrollView, _listRowObj, maxCnt, new UIWrapContent.OnInitializeItem(UpdateList));

        // Waits 0.1 s so the rows created by SetupWrapContentItem can be found.
        Invoke("FirstSelect", 0.1f);
    }


    /// <summary>
    /// Collects every CharacterCard under the scroll view, including inactive ones, for
    /// UpdateSelect, then selects the first listed character if there is one.
    /// </summary>
    void FirstSelect()
    {
        _viewCharacterCardList.Clear();
        CharacterCard[] cards = _scrollView.gameObject.GetComponentsInChildren<CharacterCard>(true);
        foreach (CharacterCard card in cards)
        {
            _viewCharacterCardList.Add(card);
        }


        // 첫번쨰 카드를 세팅하도록한다
        if (_viewList.Count == 0)
        {
            return;
        }
        DesignCharacter firstData = _viewList[0];
        SelectInfo(firstData);
    }

    int SortByOrder(DesignCharacter a, DesignCharacter b)
    {
        int cmp = 0;

        cmp = a._order.CompareTo(b._order );

        return cmp;
    }

    /// <summary>
    /// Keeps only album characters, optionally of one job grade, that match the current filter's
    /// job type, then sorts them by ascending _order.
    /// </summary>
    void ChangeViewList()
    {
        _viewList.Clear();

        DesignCharacterJob ijob = null;

        Dictionary<int, DesignCharacter> tableList = TableManager.Instance.GetDesignCharacter();
        foreach (DesignCharacter design in tableList.Values)
        {
            if (design._isAlbum == false)
            {
                continue;
            }

            ijob = TableManager.Instance.GetDesignCharacterJob(design._job);

            // A _useFunctionValue of 0 or less allows every grade. Otherwise only that job grade
            // is kept.
            if( _designItem._useFunctionValue > 0 
                && _designItem._useFunctionValue != ijob._jobGrade )
            {
                continue;
            }

            if (_filter == Filter.All)
            {
                _viewList.Add(design);
            }
            else if (_filter == Filter.Battle && ijob._type == (int)CharacterJob.Type.BATTLE)
            {
                _viewList.Add(design);
            }
            else if (_filter == Filter.Search && ijob._type == (int)CharacterJob.Type.SEARCH)
            {
                _viewList.Add(design);
            }
            else if (_filter == Filter.Management && ijob._type == (int)CharacterJob.Type.MANAGEMENT)
            {
                _viewList.Add(design);
            }
        }

        _viewList.Sort(SortByOrder);
    }

    /// <summary>
    /// Fills one wrapped row. realIndex can be negative, so its absolute value is the row number.
    /// For example, realIndex -2 gives row 2, which shows items 12 to 17.
    /// </summary>
    void UpdateList(GameObject obj, int wrapIndex, int realIndex)
    {
        int wrapIdx = Mathf.Abs(realIndex);
        int itemIdx = wrapIdx * _rowCount;

        obj.name = wrapIdx.ToString();
        Transform trans = null;

        for (int j = 0; j < _rowCount; ++j)
        {
            trans = obj.transform.GetChild(j);

            // The card's name carries its list index, which SelectObject parses to find the chosen
            // design.
            trans.name = Convert.ToString(itemIdx + j);

            DesignCharacter data = null;

            if (itemIdx + j < _viewList.Count)
            {
                data = _viewList[itemIdx + j];

                CharacterCard card = trans.GetComponent<CharacterCard>();

                // A temporary level-1, grade-1 character is made only to draw the card. It is not
                // an owned character.
                Character data1 = new Character();
                data1._designId = data._index;
                data1._grade = 1;
                data1._level = 1;
                data1._isCondition = true;

                card.setCard(data1, BaseCard.CardType.Character_ChooseGet, false );

                trans.gameObject.SetActive(true);

                // Reapplies the highlight, because a reused card may now show a different
                // character.
                UpdateSelect(_curSelectID);
            }
            else
            {
                // Slots past the end of the list are hidden. For example, 13 characters leave five
                // empty slots in the third row.
                trans.gameObject.SetActive(false);
            }
        }
    }

    void SelectObject(UIButton btn )
    {
        if (null == btn)
        {
            return;
        }

        // The button is a card whose name is its index in _viewList, set in UpdateList.
        int idx = Convert.ToInt32(btn.name);
        DesignCharacter data = null;

        if (idx < _viewList.Count)
        {
            data = _viewList[idx];
        }

        if (data != null)
        {
            SelectInfo( data );
        }
    }

    /// <summary>
    /// Records the selection and redraws the detail panel for that design.
    /// </summary>
    void SelectInfo( DesignCharacter designCharacter)
    {
        _curSelectID = designCharacter._index;

        DesignCharacterJob design = TableManager.Instance.GetDesignCharacterJob(designCharacter._job);

        // The grade style is looked up by the job's grade, not by a character grade, and the frame
        // and default background come from that job grade at the minimum level id.
        DesignCharacterGrade designGrade = TableManager.Instance.GetDesignCharacterGrade(design._jobGrade);
        DesignCharacterJobGrade designJobGrade = TableManager.Instance.GetDesignCharacterJobGrade(design._jobGrade, (int)CharacterLevel.Id.Min);

        Transform info = transform.Find("CharacterInfo");

        UILabel label = null;
        UISprite frameSprite = null;
        UISprite backSprite = null;

        Transform staticInfo = info.Find("Info");

        label = staticInfo.Find("Name").GetComponent<UILabel>();
        label.text = "LV1. " + string.Format("{1}{0}[-]", TableManager.String(designCharacter._name), designGrade._nameLabel);

        frameSprite = staticInfo.Find("TopLabel").Find("fame_icon").GetComponent<UISprite>();
        frameSprite.atlas = ResManager.GetAtlas(designJobGrade._jobGradeFrameFolder, designJobGrade._jobGradeFrameAtlas);
        frameSprite.spriteName = designJobGrade._jobGradeFrame;

        label = staticInfo.Find("TopLabel").Find("Job").GetComponent<UILabel>();
        label.text = TableManager.String(design._name);


        backSprite = info.Find("CharacterBack").GetComponent<UISprite>();
        // A character's own background is used when it has one. An empty image name falls back to
        // the job grade's background.
        if (designCharacter._backgroundImage.Length > 0)
        {
            backSprite.atlas = ResManager.GetAtlas(designCharacter._backgroundFolder, designCharacter._backgroundAtlas);
            backSprite.spriteName = designCharacter._backgroundImage;
        }
        else
        {
            backSprite.atlas = ResManager.GetAtlas(designJobGrade._jobGradeBackgroundFolder, designJobGrade._jobGradeBackgroundAtlas);
            backSprite.spriteName = designJobGrade._jobGradeBackground;
        }


        //Character
        Transform rootspinePos = info.Find("SpinePosition");

        // Removes the previous Spine before adding the new one, so only one character is shown.
        Util.RemoveChild(rootspinePos, true);

        GameObject spineRoot = NGUITools.AddChild(rootspinePos.gameObject, ResManager.GetObject("SpineData/", "Prefab_ObjectSpine"));
        spineRoot.name = "CharacterSpine";
        ObjectSpine spine = spineRoot.GetComponent<ObjectSpine>();

        spine.Init(designCharacter._spineFolder, designCharacter._spineData, ObjectSpine.Animation.victory, backSprite);
        spine.SetRenderQValue(2);


        // A level-1, grade-1 character is made for the stat getters and skill lookup, so the panel
        // shows starting values.
        Character character = new Character();
        character._designId = _curSelectID;
        character._level = 1;
        character._grade = 1;

        //Character 스텟
        Transform statTran = staticInfo.Find("Stat");

        UILabel statName;
        UILabel stat;

        statName = statTran.Find("StatName1").GetComponent<UILabel>();
        stat = statName.transform.Find("Stat1").GetComponent<UILabel>( ) ;

        //체력,정찰력,기획력
        if( design._type == (int)CharacterJob.Type.BATTLE)
        {
            statName.text = TableManager.String(25004);
            stat.text = string.Format("{0:N0}", character.getHpBase() );
        }
        else if( design._type == (int)CharacterJob.Type.SEARCH )
        {
            statName.text = TableManager.String(25008);
            stat.text = string.Format("{0:N0}", character.getMobilityBase());
        }
        else if( design._type == (int)CharacterJob.Type.MANAGEMENT )
        {
            statName.text = TableManager.String(25011);
            stat.text = string.Format("{0:N0}", character.getProduceBase());
        }

        statName = statTran.Find("StatName2").GetComponent<UILabel>();
        stat = statName.transform.Find("Stat2").GetComponent<UILabel>();

        if ( design._type == (int)CharacterJob.Type.BATTLE)
        {
            //근력
            if( designCharacter._attackType == (int)CharacterEnhance.DmgType.PHYSICS )
            {
                statName.text = TableManager.String(25005);
            }
            else
            {
                statName.text = TableManager.String(25006);
            }

            stat.text = string.Format("{0:N0}", character.getAttackBase() );
        }
        else if( design._type == (int)CharacterJob.Type.SEARCH )
        {
            statName.text = TableManager.String(25009);
            stat.text = string.Format("{0:N0}", character.getLuckyBase());
        }
        else if( design._type == (int)CharacterJob.Type.MANAGEMENT )
        {
            statName.text = TableManager.String(25012);
            stat.text = string.Format("{0:N0}", character.getExcavateBase());
        }

        statName = statTran.Find("StatName3").GetComponent<UILabel>();
        stat = statName.transform.Find("Stat3").GetComponent<UILabel>();

        //세부 스텟 전투 방어력,수색,운송량
        if ( design._type == (int)CharacterJob.Type.BATTLE)
        {
            statName.text = TableManager.String(25007);
            stat.text = string.Format("{0:N0}", character.getDefenseBase() );
        }
        else if (design._type == (int)CharacterJob.Type.SEARCH)
        {
            statName.text = TableManager.String(25010);
            stat.text = string.Format("{0:N0}", character.getSearchBase());
        }
        else if (design._type == (int)CharacterJob.Type.MANAGEMENT)
        {
            statName.text = TableManager.String(25013);
            stat.text = string.Format("{0:N0}", character.getTransportBase());
        }

        DesignSkill designSkill = null;

        UIGrid skillGrid = staticInfo.Find("Skill").Find("Grid").GetComponent<UIGrid>();
        Util.RemoveChild(skillGrid.transform, true);

        // One skill card per slot, from STANDARD2 through SPECIAL inclusive. The grid is cleared
        // first, so reselecting does not stack cards.
        for (int i = (int)Define.CharacterSkillSlot.STANDARD2; i <= (int)Define.CharacterSkillSlot.SPECIAL; ++i)
        {
            GameObject skillCardObj = NGUITools.AddChild(skillGrid.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_SkillCard"));
            skillCardObj.name = string.Format("skillCard{0}", i + 1);

            SkillCard card = skillCardObj.GetComponent<SkillCard>();

            designSkill = character.getDesignSkill(i, false);
            card.setCard(designSkill, BaseCard.CardType.Skill_Normal, false, _skillToolTip);
        }
        
        skillGrid.Reposition();

        UpdateSelect(_curSelectID);
    }

    /// <summary>
    /// Highlights the card whose temporary character has the given design id. Cards without data
    /// are cleared.
    /// </summary>
    void UpdateSelect(int characterID)
    {
        foreach (CharacterCard card in _viewCharacterCardList)
        {
            if (card._data == null)
            {
                card.Select(false);
                continue;
            }

            card.Select(card._data._designId == characterID);
        }
    }

    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("Choose"))
        {
            // Only 0 counts as no selection. FirstSelect leaves it at 0 only when the list is
            // empty.
            if (_curSelectID == 0)
            {
                InstanceMsg.Instance.AddMsg((int)global::Message.string_index.STR_ITEM_CHOOSEGET_NOTSEL, InstanceMsg.Position.Top, 1.0f);
                return;
            }

            // The choice is handed to the mail popup if it is open. This popup closes either way.
            PopupMail popup = PopupManager.Instance.GetPopupScript<PopupMail>(PopupManager.PopupType.Mail);
            if (popup != null)
            {
                popup.checkRequestChoose(_storage, _curSelectID, _btn);
            }

            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("All"))
        {
            // A filter tab opens only when the item has no job-type condition or its condition
            // matches that tab. All requires no condition at all.
            if (_designItem._useFunctionCondition == (int)CharacterJob.Type.NONE)
            {
                ChangeList(Filter.All);
            }
            else
            {
                InstanceMsg.Instance.AddMsg((int)global::Message.string_index.STR_NOREMOVE_FILTER, InstanceMsg.Position.Top, 1.0f);
            }
        }
        else if (btn.gameObject.name.Equals("Battle"))
        {
            if (_designItem._useFunctionCondition == (int)CharacterJob.Type.NONE || _designItem._useFunctionCondition == (int)CharacterJob.Type.BATTLE)
            {
                ChangeList(Filter.Battle);
            }
            else
            {
                InstanceMsg.Instance.AddMsg((int)global::Message.string_index.STR_NOREMOVE_FILTER, InstanceMsg.Position.Top, 1.0f);
            }
        }
        else if (btn.gameObject.name.Equals("Search"))
        {
            if (_designItem._useFunctionCondition == (int)CharacterJob.Type.NONE || _designItem._useFunctionCondition == (int)CharacterJob.Type.SEARCH)
            {
                ChangeList(Filter.Search);
            }
            else
            {
                InstanceMsg.Instance.AddMsg((int)global::Message.string_index.STR_NOREMOVE_FILTER, InstanceMsg.Position.Top, 1.0f);
            }

        }
        else if (btn.gameObject.name.Equals("Management"))
        {
            if (_designItem._useFunctionCondition == (int)CharacterJob.Type.NONE || _designItem._useFunctionCondition == (int)CharacterJob.Type.MANAGEMENT)
            {
                ChangeList(Filter.Management);
            }
            else
            {
                InstanceMsg.Instance.AddMsg((int)global::Message.string_index.STR_NOREMOVE_FILTER, InstanceMsg.Position.Top, 1.0f );
            }
        }
    }
}
