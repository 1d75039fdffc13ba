/*
 * Shows a world's exploration details: area info, entry conditions, intimacy, the character
 * currently exploring it, and tabbed lists of possible item, dungeon, monster and fortress
 * results. InitPopup reads the world from the inventory and the design tables, fills the fixed
 * area panel, then opens the Item tab. ChangeTab switches the tab visuals and builds each tab's
 * list only on its first visit, tracked in _listCreate. Message routes button presses: a tab's Off
 * button calls ChangeTab by its parent's name, Search opens PopupSearchCharacter for the same
 * world and closes this popup, and Close or Back only close it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupSearchDropInfo : PopupBase
{
    /// <summary>
    /// Values index _listCreate, and their names must match the child objects under Tab and the
    /// "&lt;name&gt;List" objects under List. Max is the count of tabs and is not a tab itself.
    /// </summary>
    public enum Tab
    {
        Item = 0,
        Dungeon,
        Monster,
        Fortress,
        Max
    }

    /// <summary>
    /// Null when the inventory holds no entry for this world; every use checks for that.
    /// </summary>
    private World _world;
    private DesignWorld _designWorld;
    private CompSearchWorld _compSearchWorld;
    private Tab _curTab;
    /// <summary>
    /// Counts unmet entry conditions. It starts at the number of conditions the world requires and
    /// drops by one for each condition the player meets.
    /// </summary>
    private int _checkCondition;

    /// <summary>
    /// One flag per tab, set once that tab's list has been built.
    /// </summary>
    private bool[] _listCreate = new bool[(int)Tab.Max];

    private ItemCardDropToolTip _itemToolTip;
    private MonsterCardToolTip _monsterToolTip;

    private string _formatConditionCount = string.Empty;
    private string _formatCondition = string.Empty;

    //==============================================================================
    // Popup.
    //==============================================================================	
    public void InitPopup(CompSearchWorld searchWorld) // 전달받은 탐색 지역 정보
    {
        _compSearchWorld = searchWorld;

        _itemToolTip = gameObject.AddComponent<ItemCardDropToolTip>();
        _monsterToolTip = gameObject.AddComponent<MonsterCardToolTip>();
        // Each tooltip is raised 5 above this popup's panel depth, added to its own value; a
        // tooltip depth of 0 with a panel depth of 10 gives 15.
        _itemToolTip._panelDepth += gameObject.GetComponent<UIPanel>().depth + 5;
        _monsterToolTip._panelDepth += gameObject.GetComponent<UIPanel>().depth + 5;

        // Clears the flags so each tab builds its list on its first visit after this init.
        for (int i = 0; i < (int)Tab.Max; i++)
        {
            _listCreate[i] = false;
        }

        _world = Global.Instance.GetInventory().GetWorld(_compSearchWorld._worldID);
        _designWorld = _compSearchWorld.GetDesignWorld();

        DesignWorldGroup designWorldGruop = TableManager.Instance.GetWorldGroup(_designWorld._group);

        Transform objAreaInfo = transform.Find("AreaInfo");
        Transform objNormal = objAreaInfo.Find("Normal");

        UISprite sprite = null;
        UILabel lbName = null;

        //==============================================================================
        // NormalTab.
        //==============================================================================		
        int intimacyID = 0;

        lbName = objAreaInfo.Find("WorldGroup").GetComponent<UILabel>();
        // The label's own text serves as the format for the world group name.
        lbName.text = string.Format(lbName.text, TableManager.String(designWorldGruop._name));

        sprite = objNormal.Find("Image").GetComponent<UISprite>();
        sprite.atlas = _designWorld.GetWorldAtlas();
        sprite.spriteName = _designWorld._imgae;
        sprite.MakePixelPerfect();
        // The sprite is sized to its native pixels, then drawn at half scale.
        sprite.transform.localScale = new Vector3(0.5f, 0.5f, 1f);

        lbName = objNormal.Find("Name").Find("Label").GetComponent<UILabel>();
        lbName.text = TableManager.String(_designWorld._name);

        DesignWorldType designWorldType = TableManager.Instance.GetWorldType(_designWorld._type);
        sprite = objNormal.Find("Type").GetComponent<UISprite>();
        sprite.atlas = ResManager.GetAtlas(designWorldType._folder, designWorldType._atlas);
        sprite.spriteName = designWorldType._image;

        lbName = objNormal.Find("Type").Find("Label").GetComponent<UILabel>();
        lbName.text = TableManager.String(designWorldType._name);

        Transform objInfo = objNormal.Find("Info");
        Transform objCondition = objNormal.Find("Condition");
        Transform objIntimacy = objNormal.Find("Intimacy");
        Transform objDesc = objNormal.Find("Desc");

        // Counts the required conditions, honor and intimacy, giving 0 to 2.
        _checkCondition = 0;
        if (0 < _designWorld._needHonor)
          _checkCondition++;
        if (0 < _designWorld._needIntimacyType)
          _checkCondition++;

        // Keeps the total, because _checkCondition turns into the unmet count below. If both
        // conditions are required and only honor is met, the total is 2, unmet is 1, and the label
        // shows 1 of 2.
        int checkCondition = _checkCondition;
        DesignHonor designHonor = null;
        // The player's honor rank; it is also compared below to decide whether the Fortress tab
        // shows.
        DesignHonor myHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
        string strHonor = string.Empty;

        if (0 < _designWorld._needHonor)
        {
            designHonor = TableManager.Instance.GetDesignHonor(_designWorld._needHonor);

            // An unmet honor requirement is wrapped in NGUI's [ff0000]...[-] color tags. A met one
            // is shown plain and removed from the unmet count.
            if (myHonor._index < _designWorld._needHonor)
            {
                strHonor = string.Format("[ff0000]{0} {1}[-]", TableManager.String(designHonor._name), TableManager.String(designHonor._subName));
            }
            else
            {
                strHonor = string.Format("{0} {1}", TableManager.String(designHonor._name), TableManager.String(designHonor._subName));
                _checkCondition--;
            }
        }

        int needIntimacyValue = 0;
        string strIntimacy = string.Empty;

        if (0 < _designWorld._needIntimacyType)
        {
            // The required world's intimacy comes from the inventory and is 0 if that world is
            // absent. It is turned into an intimacy ID, and that ID, not the raw value, is
            // compared with the requirement.
            World needWorld = Global.Instance.GetInventory().GetWorld(_designWorld._needIntimacyType);
            if (null != needWorld)
            {
                needIntimacyValue = needWorld._intimacy;
            }
            DesignWorld needDesignWorld = TableManager.Instance.GetWorld(_designWorld._needIntimacyType);
            intimacyID = TableManager.Instance.GetIntimacyID(_designWorld._needIntimacyType, needIntimacyValue);

            if (_designWorld._needIntimacyValue > intimacyID)
            {
                strIntimacy = string.Format("[ff0000]{0}[-]", TableManager.String(needDesignWorld._name) + " " + TableManager.Instance.GetIntimacyString(_designWorld._needIntimacyValue));
            }
            else
            {
                strIntimacy = string.Format("{0}", TableManager.String(needDesignWorld._name) + " " + TableManager.Instance.GetIntimacyString(_designWorld._needIntimacyValue));
                _checkCondition--;
            }
        }

        // The condition list appears only for a world in the inventory with _state 3. Otherwise
        // the description shows instead, and the unmet count is reset to 0.
        if (null != _world && 3 == _world._state)
        {
            lbName = objCondition.Find("ConditionCount").GetComponent<UILabel>();
            if (string.IsNullOrEmpty(_formatConditionCount))
            {
                _formatConditionCount = lbName.text;
            }

            // Green when every condition is met, red otherwise. The format receives a status text,
            // the met count (total minus unmet) and the total.
            if (0 == _checkCondition)
            {
                lbName.text = string.Format("[00C42F]{0}[-]", string.Format(_formatConditionCount, TableManager.String(50305), checkCondition - _checkCondition, checkCondition));
            }
            else
            {
                lbName.text = string.Format("[FF0000]{0}[-]", string.Format(_formatConditionCount, TableManager.String(50306), checkCondition - _checkCondition, checkCondition));
            }

            lbName = objCondition.Find("Honor").GetComponent<UILabel>();
            if (string.IsNullOrEmpty(_formatCondition))
            {
                _formatCondition = lbName.text;
            }
            // The label is cleared and then gets one line per required condition, honor first and
            // then intimacy. Only a line after the first is prefixed with a newline.
            lbName.text = string.Empty;

            if (0 < _designWorld._needHonor)
            {
                if (string.IsNullOrEmpty(lbName.text))
                {
                    lbName.text = string.Format("{0}", string.Format(_formatCondition, TableManager.String(50302), strHonor));
                }
                else
                {
                    lbName.text = string.Format("{0}\n{1}", lbName.text, string.Format(_formatCondition, TableManager.String(50302), strHonor));
                }
            }

            if (0 < _designWorld._needIntimacyType)
            {
                if (string.IsNullOrEmpty(lbName.text))
                {
                    lbName.text = string.Format("{0}", string.Format(_formatCondition, TableManager.String(50307), strIntimacy));
                }
                else
                {
                    lbName.text = string.Format("{0}\n{1}", lbName.text, string.Format(_formatCondition, TableManager.String(50307), strIntimacy));
                }
            }

            objCondition.gameObject.SetActive(true);
            objDesc.gameObject.SetActive(false);
        }
        else
        {
            _checkCondition = 0;
            objCondition.gameObject.SetActive(false);
            objDesc.gameObject.SetActive(true);
        }

        objInfo.gameObject.SetActive(true);
        objIntimacy.gameObject.SetActive(true);

        // The variable is reused for this world's own intimacy, again 0 when the world is absent.
        needIntimacyValue = 0;
        if (null != _world)
        {
            needIntimacyValue = _world._intimacy;
        }

        // This world's intimacy ID drives the description text, and ChangeIntimacyValue fills the
        // label and gauge from the raw value.
        intimacyID = TableManager.Instance.GetIntimacyID(_compSearchWorld._worldID, needIntimacyValue);

        lbName = objIntimacy.Find("Desc").GetComponent<UILabel>();
        lbName.text = TableManager.Instance.GetIntimacyString(intimacyID);

        lbName = objIntimacy.Find("Label").GetComponent<UILabel>();
        UISlider slider = objIntimacy.Find("Guage").GetComponent<UISlider>();
        TableManager.Instance.ChangeIntimacyValue(_compSearchWorld._worldID, needIntimacyValue, lbName, slider);

        //==============================================================================
        // StaticTab.
        //==============================================================================		
        UILabel lbStateDesc = objDesc.GetComponent<UILabel>();

        // A positive _charIdx means a character is exploring this world, so the remaining turns
        // are shown.
        if (null != _world && 0 < _world._charIdx)
        {
            objNormal.Find("Searching").gameObject.SetActive(true);

            lbName = objNormal.Find("Searching").Find("Label").GetComponent<UILabel>();

            Character character = Global.Instance.GetInventory().GetCharacterData(_world._charIdx);
            DesignCharacter designCharacter = TableManager.Instance.GetDesignCharacter(character._designId);

            int curTurn = Global.Instance.GetInventory().GetExploreTurn(_world._worldId, _world._charIdx);

            // Remaining = world total + character turn − shortened turns − the scheduler's total,
            // floored at 0. For example 40 + 5 − 3 − 38 gives 4. With the scheduler at 45 the
            // result is −3, which becomes 0 and selects the finished texts.
            int restTurn = (int)(_world._totalTurn + curTurn - _world._shortenTurn - Scheduler.Instance._data._totalTurn);
            restTurn = Mathf.Max(0, restTurn);

            if (1 > restTurn)
            {
                lbName.text = TableManager.String(51251);
                lbStateDesc.text = TableManager.String(51053);
            }
            else
            {
                lbName.text = string.Format(TableManager.String(51008), TableManager.String(designCharacter._name), restTurn);
                lbStateDesc.text = TableManager.String(51052);
            }
        }
        else
        {
            lbStateDesc.text = TableManager.String(51051);
            objNormal.Find("Searching").gameObject.SetActive(false);
        }

        //---------------------------------------------
        // Mobility, Lucky, Search.
        //---------------------------------------------
        if (objNormal.Find("Info").gameObject.activeInHierarchy && null != _designWorld)
        {
            string strStar = "★";
            string strValue = string.Empty;
            for (int i = 0; i < _designWorld._extent; ++i)
            {
                strValue = string.Format("{0}{1}", strValue, strStar);
            }
            lbName = objInfo.Find("Mobility").GetComponent<UILabel>();
            lbName.text = string.Format("{0}", strValue);

            strValue = string.Empty;
            for (int i = 0; i < _designWorld._rugged; ++i)
            {
                strValue = string.Format("{0}{1}", strValue, strStar);
            }
            lbName = objInfo.Find("Search").GetComponent<UILabel>();
            lbName.text = string.Format("{0}", strValue);

            strValue = string.Empty;
            for (int i = 0; i < _designWorld._dangerous; ++i)
            {
                strValue = string.Format("{0}{1}", strValue, strStar);
            }
            lbName = objInfo.Find("Servival").GetComponent<UILabel>();
            lbName.text = string.Format("{0}", strValue);
        }

        // The Fortress tab shows only when the player's honor rank reaches the configured value.
        // int.Parse throws if that config value is not an integer.
        int needHonor = int.Parse(TableManager.Instance.GetGameConfig("MENUOPEN_SUPPRESSOR"));
        transform.Find("Tab").Find("Fortress").gameObject.SetActive(needHonor <= myHonor._index);

        // The popup always opens on the Item tab.
        ChangeTab(Tab.Item);
    }

    private void ChangeTab(Tab tab)
    {
        _curTab = tab;

        //==============================================================================
        // Tab Refresh.
        //==============================================================================		
        Transform objTab = transform.Find("Tab");
        Transform objTabIn = null;
        //==============================================================================
        for (Tab i = Tab.Item; i < Tab.Max; ++i)
        {
            objTabIn = objTab.Find(i.ToString());
            objTabIn.Find("On").gameObject.SetActive(i == _curTab);
            objTabIn.Find("Off").gameObject.SetActive(i != _curTab);
            //==============================================================================
            objTabIn = transform.Find("List").Find(i.ToString() + "List");
            objTabIn.gameObject.SetActive(i == _curTab);
        }

        //==============================================================================
        // List Refresh.
        //==============================================================================		
        if (false == _listCreate[(int)_curTab])
        {
            Transform objList = transform.Find("List").Find(_curTab.ToString() + "List");
            UIScrollView scrollView = objList.Find("ScrollView").GetComponent<UIScrollView>();
            UIGrid grid = scrollView.transform.Find("Grid").GetComponent<UIGrid>();
            GameObject obj = null;

            int intimacy = 0;
            if (null != _world)
            {
                intimacy = _world._intimacy;
            }

            // All tabs share this explore type and the world's current intimacy ID, with 0
            // intimacy when the world is absent.
            int type = TableManager.Instance.GetWorldRandomExploreTypeByIndex(_designWorld._index, 5);
            int intimacyID = TableManager.Instance.GetIntimacyID(_designWorld._index, intimacy);

            //==============================================================================
            // Reward Item
            //==============================================================================	
            if (Tab.Item == _curTab)
            {
                obj = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");

                List<DesignExplore> list = TableManager.Instance.GetExploreItemSameType(type, 1);

                foreach (DesignExplore designExplore in list)
                {
                    // Entries with intimacy ID 0 get no card.
                    if (0 == designExplore._exploreIntimacyID)
                        continue;

                    GameObject objIcon = NGUITools.AddChild(grid.gameObject, obj);
                    ItemCard itemCard = objIcon.GetComponent<ItemCard>();

                    Item rewardItem = new Item();
                    rewardItem._designId = designExplore._id;
                    rewardItem._count = designExplore._count;
                    rewardItem._isCondition = true;

                    itemCard.setCard(rewardItem, BaseCard.CardType.Item_SearchDrop, false, _itemToolTip);
                    // Items that need a higher intimacy ID than the current one are marked with
                    // the ID they need.
                    if (intimacyID < designExplore._exploreIntimacyID)
                    {
                        itemCard.setDropInfo(designExplore._exploreIntimacyID);
                    }
                }
            }

            //==============================================================================
            // Dungeon
            //==============================================================================	
            else if (Tab.Dungeon == _curTab)
            {
                obj = ResManager.GetObject("Prefab/Object/", "Prefab_DungeonCard");

                List<DesignExplore> list = TableManager.Instance.GetExploreDungeonSameType(type, 1);

                DesignDungeon designDungeon = null;

                foreach (DesignExplore designExplore in list)
                {
                    // Entries with ID 0 or 6 are left out here. The Fortress tab reads the same
                    // dungeon list and takes only the ID 6 entries, so the two tabs split it.
                    if (0 == designExplore._exploreIntimacyID || 6 == designExplore._exploreIntimacyID)
                        continue;

                    designDungeon = TableManager.Instance.GetDungeon(designExplore._id);
                    if (null == designDungeon)
                        continue;

                    GameObject objCard = NGUITools.AddChild(grid.gameObject, obj);

                    UISprite spriteIcon = objCard.transform.Find("Icon").GetComponent<UISprite>();
                    spriteIcon.atlas = ResManager.GetAtlas(designDungeon._folder, designDungeon._atlas);
                    spriteIcon.spriteName = designDungeon._image;

                    spriteIcon = objCard.transform.Find("Grade").GetComponent<UISprite>();
                    // Grade 1 hides the grade sprite; any other grade loads its art from the grade
                    // table.
                    if (1 == designDungeon._dungeonGrade)
                    {
                        spriteIcon.enabled = false;
                    }
                    else
                    {
                        spriteIcon.enabled = true;
                        DesignDungeonGrade designDungeonGrade = TableManager.Instance.GetDungeonGrade(designDungeon._dungeonGrade);
                        spriteIcon.atlas = ResManager.GetAtlas(designDungeonGrade._folder, designDungeonGrade._atlas);
                        spriteIcon.spriteName = designDungeonGrade._image;
                    }

                    UILabel label = objCard.transform.Find("Name").GetComponent<UILabel>();
                    label.text = TableManager.String(designDungeon._name);

                    objCard.transform.Find("Select").gameObject.SetActive(false);
                    // Without a search requirement, the drop label appears only when the needed
                    // intimacy is above the current one, and IDs of 6 or more get a fixed text
                    // instead of an intimacy name. With a search requirement the label always
                    // shows that requirement.
                    if (designDungeon._needExploreSearch <= 0)
                    {
                        if (intimacyID < designExplore._exploreIntimacyID)
                        {
                            Transform objIntimacy = objCard.transform.Find("DropIntimacy");
                            objIntimacy.gameObject.SetActive(true);
                            label = objIntimacy.Find("Label").GetComponent<UILabel>();
                            if (6 > designExplore._exploreIntimacyID)
                            {
                                label.text = TableManager.Instance.GetIntimacyString(designExplore._exploreIntimacyID);
                            }
                            else
                            {
                                label.text = TableManager.String(51060);
                            }
                        }
                    }
                    else
                    {
                        Transform objIntimacy = objCard.transform.Find("DropIntimacy");
                        objIntimacy.gameObject.SetActive(true);
                        label = objIntimacy.Find("Label").GetComponent<UILabel>();
                        label.text = string.Format(TableManager.String(51061), designDungeon._needExploreSearch);
                    }

                    designDungeon.AddFallenEvent(objCard);
                }
            }
            //==============================================================================
            // Monster
            //==============================================================================	
            else if (Tab.Monster == _curTab)
            {
                obj = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");

                List<DesignExplore> list = TableManager.Instance.GetExploreMonsterSameType(type, 1);

                DesignMonster designMonster = null;
                MonsterCard monsterCard = null;
                Monster itemMonster = null;

                foreach (DesignExplore designExplore in list)
                {
                    if (0 == designExplore._exploreIntimacyID)
                        continue;

                    designMonster = TableManager.Instance.GetMonster(designExplore._id);
                    if (null == designMonster)
                        continue;

                    GameObject objCard = NGUITools.AddChild(grid.gameObject, obj);
                    monsterCard = objCard.GetComponent<MonsterCard>();

                    itemMonster = new Monster();
                    itemMonster._designId = designMonster._index;
                    itemMonster._isCondition = true;

                    monsterCard.setCard(itemMonster, BaseCard.CardType.Monster_SearchDrop, false, _monsterToolTip);

                    if (designMonster._needExploreSearch <= 0)
                    {
                        // An entry with ID 11 skips the drop marking below, but its card has
                        // already been added and stays in the grid.
                        if (11 == designExplore._exploreIntimacyID)
                            continue;
                        if (intimacyID < designExplore._exploreIntimacyID)
                        {
                            monsterCard.setChildDropInfo(designExplore._exploreIntimacyID);
                        }
                    }
                    else
                    {
                        monsterCard.SetNeedExploreSearch();
                    }

                }
            }
            //==============================================================================
            // Fortress
            //==============================================================================	
            else if (Tab.Fortress == _curTab)
            {
                obj = ResManager.GetObject("Prefab/Object/", "Prefab_FortressCard");

                List<DesignExplore> list = TableManager.Instance.GetExploreDungeonSameType(type, 1);

                DesignDungeon designDungeon = null;

                foreach (DesignExplore designExplore in list)
                {
                    // Only entries with ID 6 become fortress cards.
                    if (6 != designExplore._exploreIntimacyID)
                        continue;

                    designDungeon = TableManager.Instance.GetDungeon(designExplore._id);
                    if (null == designDungeon)
                        continue;

                    GameObject objCard = NGUITools.AddChild(grid.gameObject, obj);

                    UISprite spriteIcon = objCard.transform.Find("Icon").GetComponent<UISprite>();
                    spriteIcon.atlas = ResManager.GetAtlas(designDungeon._folder, designDungeon._atlas);
                    spriteIcon.spriteName = designDungeon._image;

                    UILabel label = objCard.transform.Find("Name").GetComponent<UILabel>();
                    label.text = TableManager.String(designDungeon._name);

                    objCard.transform.Find("Select").gameObject.SetActive(false);
                    // The drop info shows when the world is absent from the inventory or its
                    // stability level is 0.
                    if (null != _world)
                    {
                        if (_world._stabilityLevel == 0)
                        {
                            objCard.transform.Find("DropInfo").gameObject.SetActive(true);
                        }
                    }
                    else
                    {
                        objCard.transform.Find("DropInfo").gameObject.SetActive(true);
                    }
                }
            }

            // After the cards are added, the grid is laid out and the scroll view reset, and the
            // tab is then flagged as built.
            grid.Reposition();
            scrollView.ResetPosition();

            _listCreate[(int)_curTab] = true;
        }
    }

    //==============================================================================
    // Sig Action.
    //==============================================================================	
    public override void Message(UIButton btn)
    {
        //==============================================================================
        // Command.
        //==============================================================================	
        if (btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(gameObject);
        }
        else if (btn.gameObject.name.Equals("Back"))
        {
            PopupManager.Instance.Close(gameObject);
        }
        else if (btn.gameObject.name.Equals("Search"))
        {
            // The character popup is shown and initialised with the same world before this popup
            // closes.
            PopupSearchCharacter popup = PopupManager.Instance.Show<PopupSearchCharacter>(PopupManager.PopupType.SearchCharacter);
            popup.InitPopup(_compSearchWorld);
            PopupManager.Instance.Close(gameObject);
        }
        //==============================================================================
        // Tab.
        //==============================================================================	
        else if (btn.gameObject.name.Equals("Off"))
        {
            // The clicked button is a tab's Off child, so its parent's name identifies the tab.
            // The current tab's Off child is hidden, so clicking the current tab does nothing.
            if (btn.transform.parent.gameObject.name.Equals(Tab.Item.ToString()))
                ChangeTab(Tab.Item);
            else if (btn.transform.parent.gameObject.name.Equals(Tab.Dungeon.ToString()))
                ChangeTab(Tab.Dungeon);
            else if (btn.transform.parent.gameObject.name.Equals(Tab.Monster.ToString()))
                ChangeTab(Tab.Monster);
            else if (btn.transform.parent.gameObject.name.Equals(Tab.Fortress.ToString()))
                ChangeTab(Tab.Fortress);
        }
    }
}
