/*
 * Shows the collection popup, where four tabs (character, monster, event, special) each list
 * collections in a wrapping scroll view. Each row shows a card grid, an event countdown and a
 * final-reward area. InitPopup caches scene objects and prefabs and must run before anything else.
 * UpdateTab switches the tab visuals and calls UpdateList, which rebuilds _viewList, sets the
 * count labels and refreshes the scroll view, which then calls UpdateItem for each row. Message
 * routes button clicks to tab switches, closing, or a reward request keyed by the row's name,
 * which UpdateItem sets to the collection id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupCollection : PopupBase
{
    /// <summary>
    /// Indexed by the integer value of DesignCollection.eType. InitPopup fills only the four tab
    /// slots, so UpdateTab must not run before InitPopup.
    /// </summary>
    GameObject[] _tabOn = new GameObject[5];
    GameObject[] _tabOff = new GameObject[5];

    GameObject _eventNew;
    GameObject _noEvent;

    UILabel _countLabel;
    UILabel _curCountLabel;

    GameObject _prefab;
    UIScrollView _scrollview;

    GameObject _prefabCharCard;
    GameObject _prefabMonCard;
    GameObject _prefabItemCard;

    /// <summary>
    /// Current tab. UpdateList and UpdateItem both read it, so it must be set before the list is
    /// rebuilt.
    /// </summary>
    DesignCollection.eType _tab = DesignCollection.eType.eCharacter;
    /// <summary>
    /// Collections shown in the scroll view, in display order. UpdateItem indexes it by row, so it
    /// must be rebuilt before the scroll view is refreshed.
    /// </summary>
    List<DesignCollection> _viewList = new List<DesignCollection>();

    public void InitPopup(DesignCollection.eType tab)
    {
        _eventNew = transform.Find("Filter").Find("Event").Find("New").gameObject;
        _noEvent = transform.Find("NoEvent").gameObject;

        _curCountLabel = transform.Find("CountLabel").Find("NowCountLabel").GetComponent<UILabel>();
        _countLabel = transform.Find("CountLabel").GetComponent<UILabel>();
        // The row template is kept inactive, its buttons report to Message, and UpdateList passes
        // it to the scroll view setup.
        _prefab = ResManager.GetObject("Prefab/Object/", "Prefab_CollectionList2");
        _prefab.SetActive(false);
        SceneDirector.BuildButtonMessage(_prefab, this, "Message");
        _scrollview = transform.Find("List").Find("ScrollView").GetComponent<UIScrollView>();

        int i;

        // Tab
        i = (int)DesignCollection.eType.eCharacter;
        _tabOn[i] = transform.Find("Filter").Find("Character").Find("On").gameObject;
        _tabOff[i] = transform.Find("Filter").Find("Character").Find("Off").gameObject;

        i = (int)DesignCollection.eType.eMonster;
        _tabOn[i] = transform.Find("Filter").Find("Monster").Find("On").gameObject;
        _tabOff[i] = transform.Find("Filter").Find("Monster").Find("Off").gameObject;

        i = (int)DesignCollection.eType.eEvent;
        _tabOn[i] = transform.Find("Filter").Find("Event").Find("On").gameObject;
        _tabOff[i] = transform.Find("Filter").Find("Event").Find("Off").gameObject;

        i = (int)DesignCollection.eType.eSpecial;
        _tabOn[i] = transform.Find("Filter").Find("Special").Find("On").gameObject;
        _tabOff[i] = transform.Find("Filter").Find("Special").Find("Off").gameObject;

        _prefabCharCard = ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard");
        _prefabMonCard = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");
        _prefabItemCard = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");

        // Ends by building the list for the starting tab.
        UpdateTab(tab);
    }

    public void UpdateTab(DesignCollection.eType tab)
    {
        _tab = tab;

        int i;

        i = (int)DesignCollection.eType.eCharacter;
        // Each tab shows its On object only when it is the selected tab, and its Off object
        // otherwise.
        _tabOn[i].SetActive(i == (int)_tab);
        _tabOff[i].SetActive(i != (int)_tab);

        i = (int)DesignCollection.eType.eMonster;
        _tabOn[i].SetActive(i == (int)_tab);
        _tabOff[i].SetActive(i != (int)_tab);

        i = (int)DesignCollection.eType.eEvent;
        _tabOn[i].SetActive(i == (int)_tab);
        _tabOff[i].SetActive(i != (int)_tab);

        i = (int)DesignCollection.eType.eSpecial;
        _tabOn[i].SetActive(i == (int)_tab);
        _tabOff[i].SetActive(i != (int)_tab);

        // The New marker on the event tab follows whether any event exists, whatever tab is
        // selected. The NoEvent message shows only on the event tab when none exists.
        bool isEvent = CollectionFunc.isEventExists();

        _eventNew.SetActive(isEvent);
        if (_tab == DesignCollection.eType.eEvent)
            _noEvent.SetActive(!isEvent);
        else
            _noEvent.SetActive(false);

        UpdateList();
    }

    public void UpdateList(bool initPos = true)
    {
        _viewList.Clear();

        if (_tab == DesignCollection.eType.eEvent)
        {
            // Current time is UTC plus nine hours. An event collection is kept only when this
            // value lies between its _startTime and _endTime, both ends inclusive.
            DateTime curTime = DateTime.UtcNow.AddHours(9);
            foreach (DesignCollection tmp in Global.Instance._GameData._eventCollections.Values)
            {
                if (curTime < tmp._startTime)
                    continue;

                if (curTime > tmp._endTime)
                    continue;

                _viewList.Add(tmp);
            }
        }
        else
            _viewList.AddRange(TableManager.Instance.GetCollections((int)_tab));

        bool isComplete = false;
        int completeCount = 0;
        int collectionCount = 0;
        // Only collectionCount is shown afterwards; CalcCollection fills it through the ref
        // parameter from the unsorted list.
        CollectionFunc.CalcCollection(_viewList, ref isComplete, ref collectionCount, ref completeCount);

        // The total label shows how many collections are listed, and the current label shows
        // collectionCount.
        _countLabel.text = string.Format(TableManager.String(108007), _viewList.Count);
        _curCountLabel.text = string.Format(TableManager.String(108006), collectionCount);

        // Sorting comes after counting, so the counts don't depend on order, but before the scroll
        // view reads _viewList.
        _viewList.Sort(DesignCollection.Sort);

        // With initPos true the scroll view is set up for the new count and scrolled back to its
        // start. With false the rows are refreshed for the new count and the scroll position is
        // kept.
        if(initPos)
        {
            Util.SetupWrapContentItem(_scrollview, _prefab, _viewList.Count, UpdateItem);
            _scrollview.ResetPosition();
        }
        else
        {
            Util.UpdateWrapContentItem(_scrollview, _viewList.Count, UpdateItem);
        }
        
    }

    void UpdateItem(GameObject newObject, int wrapIndex, int realIndex)
    {
        // Negative real indices are turned into list indices by their absolute value. Rows past
        // the end of _viewList hide their Root, e.g. with 3 collections a row for index 3 or 4
        // shows nothing.
        int index = Mathf.Abs(realIndex);
        GameObject go = newObject.transform.Find("Root").gameObject;
        if (index >= _viewList.Count)
        {
            go.SetActive(false);
            return;
        }

        DesignCollection data = _viewList[index];
        // The row is renamed to the collection id. The reward button in Message parses this name
        // back, so the two must stay in step.
        newObject.name = string.Format("{0}", data._id);
        go.SetActive(true);

        UIGrid grid = go.transform.Find("PositionCard").Find("Grid").GetComponent<UIGrid>();
        // Cards from the row's previous content are removed first, since wrap rows are reused for
        // different collections.
        Util.RemoveChild(grid.transform, true);

        int completeCount = 0;

        foreach(DesignCollection.DataCollection tmp in data._collects)
        {
            if (tmp._type == (int)DesignCollection.eType.eCharacter)
            {
                GameObject card = NGUITools.AddChild(grid.gameObject, _prefabCharCard);
                CharacterCard charCard = card.GetComponent<CharacterCard>();
                Character ch = new Character();
                ch._designId = tmp._value;
                // Grade and level are raised to at least 1, e.g. a grade of 0 becomes 1 while 3
                // stays 3. The enchant level is used unchanged.
                ch._grade = 1 > tmp._grade ? 1 : tmp._grade;
                ch._level = 1 > tmp._level ? 1 : tmp._level;
                ch._enchantLevel = tmp._enchant;
                ch._isCondition = true;
                charCard.setCard(ch, BaseCard.CardType.Character_Normal, false, null);

                // An unmet entry is drawn face down with a question mark only when its design data
                // has _isAlbum false. Otherwise it keeps the look setCard gave it. A met entry
                // shows the Complete mark.
                if (!tmp._isMatch)
                {
                    if (ch.getDesignData()._isAlbum == false)
                    {
                        charCard.transform.Find("On").gameObject.SetActive(false);
                        charCard.transform.Find("Off").gameObject.SetActive(true);
                        charCard.transform.Find("Off").Find("QuestionMark").gameObject.SetActive(true);
                    }
                }
                else
                    charCard.transform.Find("On").Find("Complete").gameObject.SetActive(true);
            }
            else if (tmp._type == (int)DesignCollection.eType.eMonster)
            {
                GameObject card = NGUITools.AddChild(grid.gameObject, _prefabMonCard);
                MonsterCard monCard = card.GetComponent<MonsterCard>();
                Monster mon = new Monster();
                mon._designId = tmp._value;
                mon._enchantLevel = tmp._enchant;
                mon._isCondition = true;
                monCard.setCard(mon, BaseCard.CardType.Monster_Normal, false, null);
                
                if (!tmp._isMatch)
                {
                    if (mon.getDesignData()._isAlbum == false)
                    {
                        monCard.transform.Find("On").gameObject.SetActive(false);
                        monCard.transform.Find("Off").gameObject.SetActive(true);
                        monCard.transform.Find("Off").Find("QuestionMark").gameObject.SetActive(true);
                    }
                }
                else
                    monCard.transform.Find("On").Find("Complete").gameObject.SetActive(true);            
            }
            else
                continue;

            // Only character and monster entries reach this point, so completeCount counts matched
            // entries of those two types. The progress label still divides by the full _collects
            // count.
            if (tmp._isMatch)
                completeCount++;
        }

        // Lays out the cards just added.
        grid.Reposition();

        UILabel label = go.transform.Find("NameLabel").GetComponent<UILabel>();
        label.text = TableManager.String(data._name);

        // 컬렉션 이름 아래에 이벤트 공개 기간 나타나기
        label = go.transform.Find("EventPeriodLabel").GetComponent<UILabel>();
        // Remaining time uses the same nine-hour-shifted clock as UpdateList. Under a minute,
        // including an event already past its end, shows a fixed text. Otherwise the largest unit
        // that is at least 1 is used, e.g. 90 minutes left passes TotalHours 1.5 to string 108016,
        // and 30 hours passes TotalDays 1.25 to string 108012.
        if (_tab == DesignCollection.eType.eEvent)
        {
            DateTime curTime = DateTime.UtcNow.AddHours(9);
            TimeSpan remainTime = data._endTime - curTime;

            if (remainTime.TotalMinutes < 1)
                label.text = TableManager.String(108018);
            else if (remainTime.TotalHours < 1)
                label.text = string.Format(TableManager.String(108017), remainTime.TotalMinutes);
            else if (remainTime.TotalDays < 1)
                label.text = string.Format(TableManager.String(108016), remainTime.TotalHours);
            else
                label.text = string.Format(TableManager.String(108012), remainTime.TotalDays);
            
            label.gameObject.SetActive(true);
        }
        else
            label.gameObject.SetActive(false);

        Transform reward = go.transform.Find("FinalReward");
        Transform itemPosition = reward.Find("ItemPosition");
        Util.RemoveChild(itemPosition, true);

        // Only the first reward is shown: its _type is the item design id and its _value the
        // count. When no item design exists for that id, the slot stays empty.
        DesignItem itemData = TableManager.Instance.GetDesignItem(data._rewards[0]._type);
        if(itemData != null)
        {
            GameObject card = NGUITools.AddChild(itemPosition.gameObject, _prefabItemCard);
            ItemCard itemCard = card.GetComponent<ItemCard>();
            Item item = new Item();
            item._designId = data._rewards[0]._type;
            item._count = data._rewards[0]._value;
            item._isCondition = true;
            itemCard.setCard(item, BaseCard.CardType.Item_Normal, false, null);
        }

        // Reward state picks the widgets. Claimed shows the complete mark and the after-reward
        // button. Complete but unclaimed shows the get button. Otherwise the BeforeReward panel
        // shows progress.
        Transform completeMark = reward.Find("CompleteMark");
        completeMark.gameObject.SetActive(data._isReward);

        Transform getRewardBtn = reward.Find("GetRewardBtn");
        getRewardBtn.gameObject.SetActive(data._isReward == false && data._isComplete == true);

        Transform afterRewardBtn = reward.Find("AfterRewardBtn");
        afterRewardBtn.gameObject.SetActive(data._isReward);

        Transform beforeReward = reward.Find("BeforeReward");
        beforeReward.gameObject.SetActive(data._isReward == false && data._isComplete == false);

        label = beforeReward.Find("Label").GetComponent<UILabel>();
        // Progress text, e.g. 2 of 5 entries matched gives the values 2 and 5.
        label.text = string.Format(TableManager.String(108009), completeCount, data._collects.Count);
    }

//------------------------------------------------------------------------------------------------------
    public override void Message(UIButton btn)
    {
        // Before closing, the world scene's global menu refreshes its collection display. In any
        // other scene that step is skipped.
        if (btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close"))
        {
            WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
            if (worldScene != null)
                worldScene._globalMenu.UpdateCollection();

            PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
        }

        else if (btn.gameObject.name.Equals("Character"))
        {
            UpdateTab(DesignCollection.eType.eCharacter);
        }
        else if (btn.gameObject.name.Equals("Monster"))
        {
            UpdateTab(DesignCollection.eType.eMonster);
        }
        else if (btn.gameObject.name.Equals("Event"))
        {
            UpdateTab(DesignCollection.eType.eEvent);
        }
        else if (btn.gameObject.name.Equals("Special"))
        {
            UpdateTab(DesignCollection.eType.eSpecial);
        }
        else if (btn.gameObject.name.Equals("GetRewardBtn"))
        {
            // The button sits three levels below the row, whose name UpdateItem set to the
            // collection id.
            Transform collectionTrans = btn.transform.parent.parent.parent;
            int nCollectID = int.Parse(collectionTrans.name);

            // The id is looked up in the collection table, then in the event collections. If
            // neither has it, a message box is shown and its callback rebuilds the list.
            DesignCollection collection = TableManager.Instance.GetCollection(nCollectID);
            if (collection == null)
            {
                if (Global.Instance._GameData._eventCollections.ContainsKey(nCollectID) == false)
                {
                    MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 60089, OnRefresh);
                    return;
                }
                else
                    Global.Instance._GameData._eventCollections.TryGetValue(nCollectID, out collection);
            }

            // Sends the claim request with the collection id and the clicked button.
            WWWCollectionReward www = WebConnector.Instance.Add<WWWCollectionReward>();
            www._reqButton = btn;
            www._inputParam._collectionId = nCollectID;
            www.Req();
        }      
    }

    /// <summary>
    /// Message box callback that rebuilds the list with the scroll position reset.
    /// </summary>
    public void OnRefresh(GameObject popupObj, UIButton btn)
    {
        UpdateList();
    }
}
