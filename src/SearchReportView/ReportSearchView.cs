/*
 * Builds the encounter tab of the search report. Each explored world gets a row showing the
 * searching character and found items. When the report says so, the row also shows a dungeon,
 * monster, essence or event essence card. Init caches prefabs and makes hidden placeholder rows
 * keyed by world id. Refresh rebuilds rows from the shared report data manager, fills them through
 * AddReportResultItem and may open a greeting reward popup. Card clicks reach the Select handlers
 * by method name through SceneDirector.BuildButtonMessage. Those handlers map the clicked card
 * back to its world, record it as the manager's selected id, and open a popup or send a web
 * request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SearchReportView
{
    /// <summary>
    /// 조우 보고서
    /// </summary>
    internal class ReportSearchView : ReportView
    {
        /// <summary>
        /// Prefabs are loaded once in Init and cloned for every row and card; the event essence
        /// card uses the Prefab_SanctumCard2 asset.
        /// </summary>
        private GameObject _prefabReportItem = null;
        private GameObject _prefabCharacterCard = null;
        private GameObject _prefabItemCard = null;
        private GameObject _prefabDungeonCard = null;
        private GameObject _prefabMonsterCard = null;
        private GameObject _prefabEventEssenceCard = null;

        private UIScrollView _scrollView = null;
        private UIGrid _grid = null;

        /// <summary>
        /// Worlds whose search is complete, used only to lay out placeholder rows when the manager
        /// holds no reports.
        /// </summary>
        private List<World> _reportWorld = null;

        /// <summary>
        /// World id to row object. AddReportResultItem looks rows up here by world id and FindWorld
        /// searches it in reverse, so both depend on the keys being world ids.
        /// </summary>
        private Dictionary<int, GameObject> _reportObjectList = new Dictionary<int, GameObject>();

        public ReportSearchView()
        {
        }

        public override void Init(string name, Transform tap, Transform root, PopupBase parentForm)
        {
            base.Init(name, tap, root, parentForm);

            _prefabReportItem = ResManager.GetObject("Prefab/Object/", "Prefab_SearchReportItem");
            _prefabCharacterCard = ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard");
            _prefabItemCard = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
            _prefabDungeonCard = ResManager.GetObject("Prefab/Object/", "Prefab_DungeonCard");
            _prefabMonsterCard = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");
            _prefabEventEssenceCard = ResManager.GetObject("Prefab/Object/", "Prefab_SanctumCard2");

            _scrollView = root.Find("ScrollView").GetComponent<UIScrollView>();
            _grid = _scrollView.transform.Find("Grid").GetComponent<UIGrid>();

            _reportWorld = Global.Instance.GetInventory().GetSearchCompleteWorldList();

            // Rows are keyed by report keys when reports exist, otherwise by completed world ids.
            // Every row starts hidden, and Dictionary.Add throws on a repeated id.
            if (Global.Instance._searchReportDataManager.Count > 0)
            {
                foreach (KeyValuePair<int, SearchReportData> searchReportData in Global.Instance._searchReportDataManager._searchReportDataList)
                {
                    GameObject reportObj = NGUITools.AddChild(_grid.gameObject, _prefabReportItem);
                    reportObj.name = "World " + searchReportData.Key + " Report";
                    reportObj.SetActive(false);

                    _reportObjectList.Add(searchReportData.Key, reportObj);
                }
            }
            else
            {
                foreach (World world in _reportWorld)
                {
                    GameObject reportObj = NGUITools.AddChild(_grid.gameObject, _prefabReportItem);
                    reportObj.name = "World " + world._worldId + " Report";
                    reportObj.SetActive(false);

                    _reportObjectList.Add(world._worldId, reportObj);
                }
            }
        }

        public override void Refresh()
        {
            // Without reports, the placeholder rows from Init stay hidden and the greeting reward
            // is not checked.
            if (Global.Instance._searchReportDataManager.Count == 0)
                return;

            // Old rows are dropped from both the lookup and the grid before new ones are made, so
            // FindWorld never matches a destroyed row.
            _reportObjectList.Clear();
            Util.RemoveChild(_grid.transform);

            foreach (KeyValuePair<int, SearchReportData> _searchReportData in Global.Instance._searchReportDataManager._searchReportDataList)
            {
                GameObject reportObj = NGUITools.AddChild(_grid.gameObject, _prefabReportItem);
                reportObj.name = "World " + _searchReportData.Key + " Report";
                reportObj.SetActive(false);

                _reportObjectList.Add(_searchReportData.Key, reportObj);
            }

            SearchReportDataManager searchReportDataManager = Global.Instance._searchReportDataManager;
            foreach (KeyValuePair<int, SearchReportData> _searchReportData in searchReportDataManager._searchReportDataList)
            {
                SearchReportData searchReportData = _searchReportData.Value;

                GameObject itemObj = this.AddReportResultItem(searchReportData);
                if (null == itemObj)
                    continue;

                // Reached only when a row was drawn. If that report's world was the one last
                // clicked, the manager's selection is reset to 0.
                if (searchReportDataManager._selectedId == _searchReportData.Key)
                    searchReportDataManager._selectedId = 0;
            }

            _grid.Reposition();

            // Checked on every Refresh that gets past the empty check; a non-null list opens the
            // greeting popup with those rewards.
            List<Item> greetingReward = searchReportDataManager.LoadGreetingRewardItem();
            if (null != greetingReward)
            {
                PopupSearchReportGreeting popup = PopupManager.Instance.Show<PopupSearchReportGreeting>(PopupManager.PopupType.SearchReportGreeting, Define.PopupAnimation.Open, true);
                popup.InitPopup(greetingReward);
            }
        }

        public GameObject AddReportResultItem(SearchReportData searchReportData)
        {
            UILabel lblTemp = null;
            UISprite sPItemp = null;

            ResultExploreWorldParamOutput outputParam = searchReportData._output;
            GameObject repostObj = null;
            // Reports whose world id has no row return null here, and Refresh skips them.
            if (false == this._reportObjectList.TryGetValue(outputParam._worldId, out repostObj))
                return null;

            DesignWorld world = TableManager.Instance.GetWorld(outputParam._worldId);

            repostObj.SetActive(true);
            lblTemp = repostObj.transform.Find("LocationLabel").GetComponent<UILabel>();
            lblTemp.text = TableManager.String(world._name);

            // The searching character is looked up in the inventory by the report's character
            // index and shown as a search-result card.
            GameObject position = repostObj.transform.Find("CharacterPosition").gameObject;
            GameObject obj = NGUITools.AddChild(position, this._prefabCharacterCard);
            Character character = Global.Instance.GetInventory().GetCharacterData(outputParam._charIdx);
            CharacterCard card = obj.GetComponent<CharacterCard>();
            card.setCard(character, BaseCard.CardType.Character_Search_Result);

            UIGrid itemGrid = repostObj.transform.Find("ItemPosition").Find("Grid").GetComponent<UIGrid>();

            foreach (ItemReportTownPramOutPutData each in outputParam._resultItemList)
            {
                GameObject itemObj = NGUITools.AddChild(itemGrid.gameObject, this._prefabItemCard);
                ItemCard itemCard = itemObj.GetComponent<ItemCard>();

                Item item = new Item();
                item._designId = each._designId;
                item._count = each._count;
                item._isCondition = true;
                item._isRumor = each._isRumor;

                itemCard.setCard(item, BaseCard.CardType.Item_Explore);
            }

            itemGrid.Reposition();

            World inventoryWorld = Global.Instance.GetInventory().GetWorld(outputParam._worldId);
            // The dungeon card needs two things: the inventory world must hold a found dungeon id
            // above 0, and this report must flag the find. The card then shows the inventory
            // world's dungeon, not an id taken from the report.
            if (0 < inventoryWorld._findDungeonId && true == searchReportData._findDungeon)
            {
                position = repostObj.transform.Find("DungeonPosition").gameObject;
                obj = NGUITools.AddChild(position, this._prefabDungeonCard);

                // Clicks are routed to SelectDungeonCard by method name, so renaming that method
                // disconnects the card.
                SceneDirector.BuildButtonMessage(obj, this, "SelectDungeonCard");

                DesignDungeon dungeon = TableManager.Instance.GetDungeon(inventoryWorld._findDungeonId);

                sPItemp = obj.transform.Find("Icon").GetComponent<UISprite>();
                sPItemp.atlas = ResManager.GetAtlas(dungeon._folder, dungeon._atlas);
                sPItemp.spriteName = dungeon._image;

                sPItemp = obj.transform.Find("Grade").GetComponent<UISprite>();

                // Grade 1 hides the grade sprite; any other grade loads its icon from the dungeon
                // grade table.
                if (1 == dungeon._dungeonGrade)
                {
                    sPItemp.enabled = false;
                }
                else
                {
                    sPItemp.enabled = true;

                    DesignDungeonGrade grade = TableManager.Instance.GetDungeonGrade(dungeon._dungeonGrade);

                    sPItemp.atlas = ResManager.GetAtlas(grade._folder, grade._atlas);
                    sPItemp.spriteName = grade._image;
                }

                lblTemp = obj.transform.Find("Name").GetComponent<UILabel>();

                lblTemp.text = TableManager.String(dungeon._name);

                obj.transform.Find("Select").gameObject.SetActive(false);

                // Special dungeons get an extra effect child. It is the fallen effect when the
                // table reports a fallen event for this dungeon, and the special effect otherwise.
                // AddFallenEvent below still runs for every dungeon type.
                if (dungeon._type == DesignDungeon.Type.Special)
                {
                    bool bFallnEvent = TableManager.Instance.CheckDungeonFallenEvent(dungeon._index);

                    if (bFallnEvent == true)
                    {
                        GameObject eventObj = NGUITools.AddChild(obj, ResManager.GetObject("FxData/", "Prefab_Fallen_Dungeon"));

                        AnimationSequence eventPsInfo = eventObj.AddComponent<AnimationSequence>();
                        eventPsInfo.PlaySequence("Ani_Fallen_Dungeon_1");
                    }
                    else
                    {
                        GameObject eventObj = NGUITools.AddChild(obj, ResManager.GetObject("FxData/", "Prefab_Special_Dungeon"));

                        AnimationSequence eventPsInfo = eventObj.AddComponent<AnimationSequence>();
                        eventPsInfo.PlaySequence("Ani_Special_Dungeon_1");
                    }
                }
                dungeon.AddFallenEvent(obj);
            }

            // The monster card follows the same two-flag rule as the dungeon card and is placed in
            // the MonsterPosotion slot.
            if (0 < inventoryWorld._findMonsterId && true == searchReportData._findMonster)
            {
                position = repostObj.transform.Find("MonsterPosotion").gameObject;
                obj = NGUITools.AddChild(position, this._prefabMonsterCard);

                SceneDirector.BuildButtonMessage(obj, this, "SelectMonsterCard");

                DesignMonster monster = TableManager.Instance.GetMonster(inventoryWorld._findMonsterId);

                MonsterCard card2 = obj.GetComponent<MonsterCard>();
                Monster monsterData = new Monster();
                // The design id comes from the report's data, while the enchant level comes from
                // the design row of the inventory world's monster id.
                monsterData._designId = outputParam._data._findMonsterId;
                monsterData._isCondition = true;
                monsterData._enchantLevel = monster._enchantLevel;
                card2.setCard(monsterData, BaseCard.CardType.Monster_Catch);

                card2.setChildSkipBattle();

                MonsterEventData monsterEventData = null;
                // If game data holds a monster event for this world and the table has its event
                // group, the card is marked with that event.
                if (Global.Instance._GameData.GetEventMonsterData(inventoryWorld._worldId, out monsterEventData) == true)
                {
                    DesignMonsterEventGroup designMonsterEventGroup = null;
                    if (TableManager.Instance.GetMonsterEventGroup(monsterEventData._eventId, ref designMonsterEventGroup) == true)
                    {
                        card2.SetMonsterEvent(designMonsterEventGroup, true);
                    }
                }
            }

            // 정수 조합지
            if (0 < inventoryWorld._findEssenceIdx && true == searchReportData._findEssence)
            {
                // The essence production is looked up by the report's essence id; when none is
                // found, the dungeon slot is left unchanged.
                DesignEssenceProduction essenceProduction = TableManager.Instance.getEssenceProduction(outputParam._essenceId);
                if (null != essenceProduction)
                {
                    // The essence card replaces whatever sits in DungeonPosition, including a
                    // dungeon card added above, so the two never show together.
                    Util.RemoveChild(repostObj.transform.Find("DungeonPosition"));

                    GameObject essenceCardObj = ResManager.GetObject("Prefab/Object/", "Prefab_EssenceCard");

                    GameObject itemPosition = repostObj.transform.Find("DungeonPosition").gameObject;
                    GameObject spawnObj = NGUITools.AddChild(itemPosition, essenceCardObj);

                    SceneDirector.BuildButtonMessage(spawnObj, this, "SelectEssenceCard");

                    essenceProduction.UpdateIcon(spawnObj.transform.Find("Supplier"));

                    lblTemp = spawnObj.transform.Find("Name").GetComponent<UILabel>();
                    lblTemp.text = TableManager.String(essenceProduction._name);
                }
            }

            // Both event essence blocks below also clear DungeonPosition first, so the last card
            // added wins. An invite found for the id replaces a production card, which in turn
            // replaces any essence or dungeon card.
            if (0 < inventoryWorld._eventEssenceIdx && true == searchReportData._findEventEssence)
            {
                // 이벤트 정수 생산지
                DesignEventEssenceProduction eventEssenceProduction = TableManager.Instance.getEventEssenceProduction(searchReportData._output._eventEssenceId);
                if (null != eventEssenceProduction)
                {
                    Util.RemoveChild(repostObj.transform.Find("DungeonPosition"));

                    position = repostObj.transform.Find("DungeonPosition").gameObject;
                    obj = NGUITools.AddChild(position, this._prefabEventEssenceCard);

                    // The new card is placed first among the slot's children.
                    obj.transform.SetAsFirstSibling();

                    // The card is named with the bare world id; for example, world 12 gives "12".
                    // SelectEventEssenceCard reads this back with int.Parse, so the name must stay
                    // a plain integer.
                    obj.name = string.Empty + inventoryWorld._worldId;

                    SceneDirector.BuildButtonMessage(obj, this, "SelectEventEssenceCard");

                    lblTemp = obj.transform.Find("Name").GetComponent<UILabel>();
                    lblTemp.text = TableManager.String(eventEssenceProduction._name);

                    UISprite temp = obj.transform.Find("Sanctum").GetComponent<UISprite>();
                    temp.atlas = ResManager.GetAtlas(eventEssenceProduction._folder, eventEssenceProduction._atlas);
                    temp.spriteName = eventEssenceProduction._image;

                    sPItemp = obj.transform.Find("JobIcon").GetComponent<UISprite>();
                    // The job icon and level label from the card prefab are hidden for this use.
                    sPItemp.gameObject.SetActive(false);

                    UILabel lblTemp_LV = obj.transform.Find("LV").GetComponent<UILabel>();
                    lblTemp_LV.gameObject.SetActive(false);
                }

                // The invite table is queried with the same event essence id as the production
                // table above.
                DesignEventEssenceInvite eventEssenceInvite = TableManager.Instance.getEventEssenceInvite(searchReportData._output._eventEssenceId);
                if (null != eventEssenceInvite)
                {
                    Util.RemoveChild(repostObj.transform.Find("DungeonPosition"));

                    position = repostObj.transform.Find("DungeonPosition").gameObject;
                    obj = NGUITools.AddChild(position, this._prefabEventEssenceCard);

                    obj.transform.SetAsFirstSibling();

                    obj.name = string.Empty + inventoryWorld._worldId;

                    SceneDirector.BuildButtonMessage(obj, this, "SelectEventEssenceCard");

                    lblTemp = obj.transform.Find("Name").GetComponent<UILabel>();
                    lblTemp.text = TableManager.String(eventEssenceInvite._name);

                    UISprite temp = obj.transform.Find("Sanctum").GetComponent<UISprite>();
                    temp.atlas = ResManager.GetAtlas(eventEssenceInvite._folder, eventEssenceInvite._atlas);
                    temp.spriteName = eventEssenceInvite._image;

                    sPItemp = obj.transform.Find("JobIcon").GetComponent<UISprite>();
                    sPItemp.gameObject.SetActive(false);

                    UILabel lblTemp_LV = obj.transform.Find("LV").GetComponent<UILabel>();
                    lblTemp_LV.gameObject.SetActive(false);
                }
            }

            return repostObj;
        }

        /// <summary>
        /// Reverse lookup by object reference over the row dictionary. A world id of 0 doubles as
        /// "not found", so both a row keyed 0 and an object that is not a row yield null.
        /// </summary>
        private World FindWorld(GameObject reportObj)
        {
            int worldId = 0;
            foreach (KeyValuePair<int, GameObject> each in this._reportObjectList)
            {
                if (each.Value == reportObj)
                {
                    worldId = each.Key;
                    break;
                }
            }

            if (worldId == 0)
                return null;

            return Global.Instance.GetInventory().GetWorld(worldId);
        }

        private void SelectMonsterCard(UIButton btn)
        {
            // While an expedition is running, the player gets message 60484 and nothing opens.
            if (Global.Instance._GameData._expeditionInfo._isExpedition == true)
            {
                InstanceMsg.Instance.AddMsg(60484);
                return;
            }

            if (Global.Instance._GameData._expeditionInfo._isExpedition == true)
                return;

            // The button's grandparent is taken as the row: card, then position slot, then row.
            World world = FindWorld(btn.transform.parent.parent.gameObject);
            if (world == null)
                return;

            if (0 == world._findMonsterId)
                return;

            // Recorded so that the next Refresh clears it once this world's report is drawn again.
            Global.Instance._searchReportDataManager._selectedId = world._worldId;

            PopupFindMonster findMonster = PopupManager.Instance.Show<PopupFindMonster>(PopupManager.PopupType.FindMonster, Define.PopupAnimation.Open, true);
            findMonster.InitPopup(world);
        }

        private void SelectDungeonCard(UIButton btn)
        {
            if (Global.Instance._GameData._expeditionInfo._isExpedition == true)
            {
                InstanceMsg.Instance.AddMsg(60484);
                return;
            }

            if (Global.Instance._GameData._expeditionInfo._isExpedition == true)
                return;

            World world = FindWorld(btn.transform.parent.parent.gameObject);
            if (world == null)
                return;

            if (0 == world._findDungeonId)
                return;

            Global.Instance._searchReportDataManager._selectedId = world._worldId;

            DesignDungeon dungeon = TableManager.Instance.GetDungeon(world._findDungeonId);
            // Normal and Special dungeons open the occupy popup, and Fortress opens the fortress
            // popup. Any other type has already set the selected id but opens nothing.
            if (DesignDungeon.Type.Normal == dungeon._type || DesignDungeon.Type.Special == dungeon._type)
            {
                PopupDungeonOccupy popup = PopupManager.Instance.Show<PopupDungeonOccupy>(PopupManager.PopupType.DungeonOccupy, Define.PopupAnimation.Open, true);
                popup.InitPopup(world._worldId, world._findDungeonId);
            }
            else if (DesignDungeon.Type.Fortress == dungeon._type)
            {
                PopupDungeonFortressOccupy popup = PopupManager.Instance.Show<PopupDungeonFortressOccupy>(PopupManager.PopupType.DungeonFortressOccupy, Define.PopupAnimation.Open, true);
                popup.InitPopup(world._worldId, world._findDungeonId);
            }
        }

        private void SelectEssenceCard(UIButton btn)
        {
            if (Global.Instance._GameData._expeditionInfo._isExpedition == true)
            {
                InstanceMsg.Instance.AddMsg(60484);
                return;
            }

            if (Global.Instance._GameData._expeditionInfo._isExpedition == true)
                return;

            // This goes up three levels, one more than the dungeon and monster handlers. The
            // essence card's button must therefore sit one level below the card root for the row
            // to be found.
            World world = FindWorld(btn.transform.parent.parent.parent.gameObject);
            if (world == null)
                return;

            if (0 == world._findEssenceIdx)
                return;

            Global.Instance._searchReportDataManager._selectedId = world._worldId;

            // Requests the essence by the world's essence index with _openPopup set. The button is
            // handed to the request, and an indicator is shown while it runs.
            WWWGetEssence wwwGetEssence = WebConnector.Instance.Add<WWWGetEssence>();
            wwwGetEssence._inputParam._idxList.Add(world._findEssenceIdx);
            wwwGetEssence._inputParam._openPopup = true;
            wwwGetEssence._reqButton = btn;
            wwwGetEssence.isCreateIndicator = true;
            wwwGetEssence.Req();
        }

        private void SelectEventEssenceCard(UIButton btn)
        {
            if (Global.Instance._GameData._expeditionInfo._isExpedition == true)
            {
                InstanceMsg.Instance.AddMsg(60484);
                return;
            }

            // The world id comes from the card's name set in AddReportResultItem, not from
            // FindWorld; int.Parse throws if that name is not an integer.
            int worldId = int.Parse(btn.transform.name);

            World world = Global.Instance.GetInventory().GetWorld(worldId);
            if (world == null)
                return;

            if (0 == world._eventEssenceIdx)
                return;

            // The detail request is sent only when the inventory holds event essence data for that
            // index; otherwise the click does nothing.
            NewEssenceData newEssenceData = Global.Instance.GetInventory().GetEventEssence(world._eventEssenceIdx);
            if (newEssenceData != null)
            {
                WWWGetEventEssenceDetail wwwEssenceDetail = WebConnector.Instance.Add<WWWGetEventEssenceDetail>();
                wwwEssenceDetail._inputParam._eventEssenceIdx = newEssenceData._idx;
                wwwEssenceDetail._reqButton = btn;
                wwwEssenceDetail.isCreateIndicator = true;
                wwwEssenceDetail.Req();
            }
        }
    }
}
