/*
 * Builds a combined search-report tab that fills three NGUI grids: dungeon, essence and
 * event-essence cards in one, found-monster cards in a second, and merged reward items in a third.
 * Init loads the card prefabs and caches the scroll views, so it must run before Refresh or either
 * AddReportResultItem overload. Refresh empties every grid, zeroes the two counters and replays
 * each stored report through AddReportResultItem, then adds the camp reports' items. Every card is
 * named after its world id. The Select handlers parse that name back into a world, then open a
 * popup or send a web request, and they refuse while an expedition is active.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace SearchReportView
{
    /// <summary>
    /// A report tab whose two header labels show how many dungeon-grid cards and monster cards the
    /// last rebuild counted.
    /// </summary>
    class ReportAllView : ReportView
    {
        /// <summary>
        /// Card prefabs are only assigned in Init; the item, dungeon and monster ones are reused
        /// for every card of that kind.
        /// </summary>
        GameObject			_prefabItemCard			= null;
        GameObject			_prefabDungeonCard		= null;
        GameObject			_prefabMonsterCard		= null;
        /// <summary>
        /// Shared by both event-essence card variants, sanctum and invitation. Plain essence cards
        /// load their prefab on each call instead.
        /// </summary>
        GameObject			_prefabEventEssenceCard = null;

		/// <summary>
		/// Each scroll view must contain a child named "Grid" carrying a UIGrid, which Refresh and
		/// AddReportResultItem look up by name every time.
		/// </summary>
		UIScrollView		_dungeonScrollView		= null;
		UIScrollView		_monsterScrollView		= null;
		UIScrollView		_ItemScrollView			= null;
		
		/// <summary>
		/// Counts dungeon, essence and event-essence hits, which all land in the dungeon grid. Only
		/// Refresh zeroes it, so direct AddReportResultItem calls keep adding to the total.
		/// </summary>
		int					_dungeonCount			= 0;
		/// <summary>
		/// Counts monster cards; like the dungeon counter it is reset only in Refresh.
		/// </summary>
		int					_monsterCount			= 0;

        public ReportAllView()
        {
        }
		
		/// <summary>
		/// Runs the base Init first so this view's transform is set up before the "Labels" children
		/// are searched under it.
		/// </summary>
		public override void Init(string name, Transform tap, Transform root, PopupBase parentForm)
		{		
			base.Init(name, tap, root, parentForm);
			
			//카드 프리팹
			_prefabItemCard			= ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
			_prefabDungeonCard		= ResManager.GetObject("Prefab/Object/", "Prefab_DungeonCard");
			_prefabMonsterCard		= ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");
			// Loads the event-essence prefab under a different asset name from the field's own.
			_prefabEventEssenceCard		= ResManager.GetObject("Prefab/Object/", "Prefab_SanctumCard2");

			// Scroll views are found by child name under root; a missing child makes Find return
			// null, and GetComponent then throws.
			_dungeonScrollView		= root.Find("DungeonScrollView").GetComponent<UIScrollView>();
			_monsterScrollView		= root.Find("MonsterScrollView").GetComponent<UIScrollView>();
			_ItemScrollView			= root.Find("ItemScrollView").GetComponent<UIScrollView>();
			
			// Labels hang under this view's own transform rather than under root.
			UILabel dungeonLabel	= transform.Find("Labels").Find("DungeonLabel").GetComponent<UILabel>();
			UILabel monsterLabel	= transform.Find("Labels").Find("MonsterLabel").GetComponent<UILabel>();

			// The table string is used as a format pattern with the current count as its only
			// argument; on a fresh instance both counts are 0.
			dungeonLabel.text		= string.Format(TableManager.String(51521), _dungeonCount);
			monsterLabel.text		= string.Format(TableManager.String(51522), _monsterCount);
		}

		public override void Refresh()
		{
			// Reads the shared report manager from the global instance; the later checks re-read
			// the same manager through Global.Instance.
			SearchReportDataManager dataManager = Global.Instance._searchReportDataManager;

			// Destroys the previous cards in all three grids so repeated Refresh calls never stack
			// duplicates or keep merged item counts from an earlier pass.
			Util.RemoveChild(_dungeonScrollView.transform.Find("Grid"), true);
			Util.RemoveChild(_monsterScrollView.transform.Find("Grid"), true);
			Util.RemoveChild(_ItemScrollView.transform.Find("Grid"), true);
				
			// Counters restart so the labels written by AddReportResultItem reflect only this
			// rebuild.
			_dungeonCount			= 0;
			_monsterCount			= 0;
			
			// With no search reports this block is skipped, so scroll positions stay put and the
			// greeting popup is not checked.
			if (Global.Instance._searchReportDataManager.Count>0)
			{                
                //월드맵으로 보내준 순서대로 리포트를 내림.
                foreach (SearchReportData searchReportData in dataManager.GetListOrderByWorldId())
                {
                    // Passing true suppresses the one-time special-dungeon effect during a
                    // rebuild. Each dungeon or monster card becomes the first sibling, so reports
                    // A, B, C in world order end up as C, B, A in hierarchy order.
                    AddReportResultItem(searchReportData, true);
                }


                // ResetPosition is called only on grids that received at least one card in this
                // pass.
                if ( _dungeonCount > 0)
                {
                    // Repositions the dungeon scroll view once all its cards exist, after the
                    // per-card grid repositions.
                    _dungeonScrollView.ResetPosition();
                }

                if (_monsterCount > 0)
                {
                    _monsterScrollView.ResetPosition();
                }

                // The greeting popup opens whenever the returned list is not null, even if the
                // list is empty.
                List<Item> greetingItemList = dataManager.LoadGreetingRewardItem();
                if (greetingItemList != null)
                {
                    PopupSearchReportGreeting popup = PopupManager.Instance.Show<PopupSearchReportGreeting>(PopupManager.PopupType.SearchReportGreeting, Define.PopupAnimation.Open);
                    popup.InitPopup(greetingItemList);
                }
                
            }

			// Camp reports are handled independently of the main report count and after it. They
			// only add item cards, merging by design id into cards the search reports already
			// created.
			if (Global.Instance._searchReportDataManager.CountCampReport>0)
			{                
                // Iterates the camp report dictionary's values, so the merge order follows that
                // dictionary's enumeration.
                foreach (ReportWorldCamp2ParamOutput reportWorldCamp in Global.Instance._searchReportDataManager._campReportDataList.Values)
                {
                    AddReportResultItem(reportWorldCamp);
                }
			}
		}

        /// <summary>
        /// 리포트결과가 보이는 화면의 리스트에 항목 추가.
        /// </summary>
        public void AddReportResultItem(SearchReportData searchReportData, bool isRefresh = false)
        {
            // Shared grid for dungeon, essence and event-essence cards. The world is fetched by
            // the report's world id, and its fields are read without a null check.
            UIGrid dungeonGrid		= _dungeonScrollView.transform.Find("Grid").GetComponent<UIGrid>();
            World world				= Global.Instance.GetInventory().GetWorld(searchReportData._output._worldId);

            // A dungeon card needs both a positive dungeon id on the world and the report's
            // found-dungeon flag.
            if (world._findDungeonId	> 0 &&		searchReportData._findDungeon		== true)
            {
                _dungeonCount++;
                GameObject dungeon = NGUITools.AddChild(dungeonGrid.gameObject, _prefabDungeonCard);
                dungeon.transform.SetAsFirstSibling();
                // The world id stored as the object name is what SelectDungeonCard later reads
                // back with int.Parse.
                dungeon.name = "" + world._worldId;
                // Clicking the card invokes SelectDungeonCard on this view with the pressed
                // button.
                SceneDirector.BuildButtonMessage(dungeon, this, "SelectDungeonCard");
                DesignDungeon data			= TableManager.Instance.GetDungeon(world._findDungeonId);
                UISprite icon				= dungeon.transform.Find("Icon").GetComponent<UISprite>();
                icon.atlas					= ResManager.GetAtlas(data._folder, data._atlas);
                icon.spriteName				= data._image;

                icon				= dungeon.transform.Find("Grade").GetComponent<UISprite>();

                // Grade 1 dungeons and fortresses show no grade badge. Other grades take their
                // sprite from the grade table entry for that grade.
                if (data._dungeonGrade == 1 || data._type == DesignDungeon.Type.Fortress) icon.enabled = false;
                else
                {
                    icon.enabled			= true;

                    DesignDungeonGrade grade	= TableManager.Instance.GetDungeonGrade(data._dungeonGrade);
                    icon.atlas					= ResManager.GetAtlas(grade._folder, grade._atlas);
                    icon.spriteName				= grade._image;
                }                

                UILabel dungeonName			= dungeon.transform.Find("Name").GetComponent<UILabel>();
                dungeonName.text			= TableManager.String(data._name);

                GameObject select			= dungeon.transform.Find("Select").gameObject;
                // The selection highlight starts hidden on every new dungeon card.
                select.SetActive(false);

                // 특수 던전이면 연출 한번 해줌.
                if (data._type == DesignDungeon.Type.Special && !isRefresh)
                {
                    if (TableManager.Instance.CheckDungeonFallenEvent(data._index)) //타락한 영지
                    {
                        GameObject fxDungeon    = NGUITools.AddChild(dungeon, ResManager.GetObject(@"FxData/", "Prefab_Fallen_Dungeon"));
                        AnimationSequence ani   = fxDungeon.AddComponent<AnimationSequence>();
                        ani.PlaySequence("Ani_Fallen_Dungeon_1");
                    }
                    else //특수 던전
                    {
                        GameObject fxDungeon    = NGUITools.AddChild(dungeon, ResManager.GetObject(@"FxData/", "Prefab_Special_Dungeon"));
                        AnimationSequence ani   = fxDungeon.AddComponent<AnimationSequence>();
                        ani.PlaySequence("Ani_Special_Dungeon_1");
                    }
                }

                //반드시 마지막에 처리
                data.AddFallenEvent(dungeon);

                // Repositions after each card so the grid layout includes it immediately.
                dungeonGrid.Reposition();
            }

            // The counter rises as soon as both conditions hold, before the production lookup. A
            // null lookup therefore still counts but adds no card.
            if (world._findEssenceIdx > 0 && searchReportData._findEssence == true)
            {
                _dungeonCount++;
                // Looks up the production by the report's essence id, while the guard above tests
                // the world's essence index.
                DesignEssenceProduction essenceProduction = TableManager.Instance.getEssenceProduction(searchReportData._output._essenceId);
                if (null != essenceProduction)
                {
                    // Loaded on every call rather than cached in Init.
                    GameObject genCardPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_EssenceCard");
                    GameObject essence		= NGUITools.AddChild(dungeonGrid.gameObject, genCardPrefab);
                    essence.transform.SetAsFirstSibling();
                    essence.name		= "" + world._worldId;
                    // Routes clicks on this card to SelectEssenceCard.
                    SceneDirector.BuildButtonMessage(essence, this, "SelectEssenceCard");
                    // The icon is drawn into the "Supplier" child by the production entry itself.
                    essenceProduction.UpdateIcon(essence.transform.Find("Supplier"));

                    UILabel essenceName			= essence.transform.Find("Name").GetComponent<UILabel>();
                    essenceName.text			= TableManager.String(essenceProduction._name);
                }

                dungeonGrid.Reposition();
            }

            // Adds one to the count but can add two cards: the sanctum lookup and the invitation
            // lookup below use the same id and are tested independently. If both tables hold that
            // id, the count goes up by 1 while two cards appear.
            if ( world._eventEssenceIdx > 0 && searchReportData._findEventEssence == true )
            {
                _dungeonCount++;
                // 성수 이벤트
                DesignEventEssenceProduction eventEssenceProduction = TableManager.Instance.getEventEssenceProduction( searchReportData._output._eventEssenceId );
                if ( null != eventEssenceProduction )
                {
                    GameObject eventEssence = NGUITools.AddChild( dungeonGrid.gameObject, _prefabEventEssenceCard );
                    eventEssence.transform.SetAsFirstSibling();
                    eventEssence.name = "" + world._worldId;
                    SceneDirector.BuildButtonMessage( eventEssence, this, "SelectEventEssenceCard" );
                    UILabel eventEssenceName = eventEssence.transform.Find( "Name" ).GetComponent<UILabel>();
                    eventEssenceName.text = TableManager.String( eventEssenceProduction._name );
                    UISprite eventEssenceImg = eventEssence.transform.Find( "Sanctum" ).GetComponent<UISprite>();
                    eventEssenceImg.atlas = ResManager.GetAtlas( eventEssenceProduction._folder, eventEssenceProduction._atlas );
                    eventEssenceImg.spriteName = eventEssenceProduction._image;
                    UISprite jobIcon = eventEssence.transform.Find( "JobIcon" ).GetComponent<UISprite>();
                    // Event cards reuse the sanctum prefab but hide its job icon and level label.
                    jobIcon.gameObject.SetActive( false );
                    UILabel lvLabel = eventEssence.transform.Find( "LV" ).GetComponent<UILabel>();
                    lvLabel.gameObject.SetActive( false );

                    dungeonGrid.Reposition();
                }
                
                // 초대장 이벤트
                DesignEventEssenceInvite eventEssenceInvite = TableManager.Instance.getEventEssenceInvite( searchReportData._output._eventEssenceId );
                // Built exactly like the sanctum card, only with name and sprite taken from the
                // invitation entry.
                if ( null != eventEssenceInvite )
                {
                    GameObject eventEssence = NGUITools.AddChild( dungeonGrid.gameObject, _prefabEventEssenceCard );
                    eventEssence.transform.SetAsFirstSibling();
                    eventEssence.name = "" + world._worldId;
                    SceneDirector.BuildButtonMessage( eventEssence, this, "SelectEventEssenceCard" );
                    UILabel eventEssenceName = eventEssence.transform.Find( "Name" ).GetComponent<UILabel>();
                    eventEssenceName.text = TableManager.String( eventEssenceInvite._name );
                    UISprite eventEssenceImg = eventEssence.transform.Find( "Sanctum" ).GetComponent<UISprite>();
                    eventEssenceImg.atlas = ResManager.GetAtlas( eventEssenceInvite._folder, eventEssenceInvite._atlas );
                    eventEssenceImg.spriteName = eventEssenceInvite._image;
                    UISprite jobIcon = eventEssence.transform.Find( "JobIcon" ).GetComponent<UISprite>();
                    jobIcon.gameObject.SetActive( false );
                    UILabel lvLabel = eventEssence.transform.Find( "LV" ).GetComponent<UILabel>();
                    lvLabel.gameObject.SetActive( false );

                    dungeonGrid.Reposition();
                }
            }

            // 토벌리포트...
            UIGrid monserGrid			= _monsterScrollView.transform.Find("Grid").GetComponent<UIGrid>();

            // A monster card needs both a positive monster id on the world and the report's
            // found-monster flag.
            if (world._findMonsterId > 0 && searchReportData._findMonster == true)
            {
                _monsterCount++;
                GameObject monster		= NGUITools.AddChild(monserGrid.gameObject, _prefabMonsterCard);
                monster.transform.SetAsFirstSibling();
                monster.name			= "" + world._worldId;
                SceneDirector.BuildButtonMessage(monster, this, "SelectMonsterCard");
                DesignMonster monsterData	= TableManager.Instance.GetMonster(world._findMonsterId);

                MonsterCard card			= monster.GetComponent<MonsterCard>();

                // A throwaway Monster built from the design id and the design table's enchant
                // level, used only to drive the card display.
                Monster newMonster			= new Monster();
                newMonster._designId		= world._findMonsterId;
                newMonster._isCondition		= true;
                newMonster._enchantLevel	= monsterData._enchantLevel;

				// Draws the card as a catch-type monster card, then calls setChildSkipBattle on
				// it.
				card.setCard(newMonster, BaseCard.CardType.Monster_Catch, false);
                card.setChildSkipBattle();

                MonsterEventData monsterEventData = null;
                // An event marker is added only when game data holds event data for this world and
                // the event group lookup by its event id succeeds.
                if(Global.Instance._GameData.GetEventMonsterData(world._worldId, out monsterEventData))
                {
                    DesignMonsterEventGroup monsterEvent = null;
                    if(TableManager.Instance.GetMonsterEventGroup(monsterEventData._eventId, ref monsterEvent))
                    {
                        card.SetMonsterEvent(monsterEvent, true);
                    }
                }

                monserGrid.Reposition();
            }

            // Reward items merge by design id across every report added since the grids were
            // cleared. For example, item 500 ×3 from one report and item 500 ×2 from another give
            // a single card showing 5.
            if  ( searchReportData._output._resultItemList.Count > 0 )
            {
                UIGrid itemGrid			= _ItemScrollView.transform.Find("Grid").GetComponent<UIGrid>();

                foreach (ItemReportTownPramOutPutData data in searchReportData._output._resultItemList)
                {
                    ItemCard card2			= null;
                    
                    // Scans every existing item card in the grid for each reward entry, so the
                    // cost grows with cards times entries.
                    foreach(ItemCard childCard in itemGrid.GetComponentsInChildren<ItemCard>())
                    {
                        if(childCard._data._designId == data._designId)
                        {
                            card2 = childCard;
                            break;
                        }
                    }
                    
                    if(null != card2)
                    {
						// Changes the Item already held by the card in place and redraws the card,
						// instead of creating a new object.
						Item item					= card2._data as Item;
						item._count					+= data._count;
						card2.setCard(item, BaseCard.CardType.Item_Explore, false);
                    }
                    else
                    {
                        // New item cards are appended without being moved first, so items keep the
                        // order in which they were first seen.
                        GameObject item				= NGUITools.AddChild(itemGrid.gameObject, _prefabItemCard);                
                        card2						= item.GetComponent<ItemCard>();

                        Item newItem				= new Item();
                        newItem._designId			= data._designId;
                        newItem._count				= data._count;
                        newItem._isCondition		= true;
                        // The rumor flag comes from the report entry; later merges add to the
                        // count but keep this first flag.
                        newItem._isRumor			= data._isRumor;

						card2.setCard(newItem, BaseCard.CardType.Item_Explore, false);
                    }
                }
                
                itemGrid.Reposition();
            }

			// The labels are rewritten at the end of every call, so each added report updates the
			// shown totals.
			UILabel dungeonLabel	= transform.Find("Labels").Find("DungeonLabel").GetComponent<UILabel>();
			UILabel monsterLabel	= transform.Find("Labels").Find("MonsterLabel").GetComponent<UILabel>();

			dungeonLabel.text		= string.Format(TableManager.String(51521), _dungeonCount);
			monsterLabel.text		= string.Format(TableManager.String(51522), _monsterCount);
        }

        /// <summary>
        /// 리포트결과가 보이는 화면의 리스트에 항목 추가.
        /// </summary>
        public void AddReportResultItem(ReportWorldCamp2ParamOutput reportWorldCampData , bool missionProgress = false)
        {
            // Merges camp reward items into the item grid by design id, the same way as the
            // search-report overload. It makes no dungeon or monster cards and leaves the labels
            // untouched.
            if  ( reportWorldCampData._resultItemList.Count > 0 )
            {
                UIGrid itemGrid			= _ItemScrollView.transform.Find("Grid").GetComponent<UIGrid>();

                foreach (ItemReportTownPramOutPutData data in reportWorldCampData._resultItemList)
                {
                    ItemCard card2			= null;
                    
                    foreach(ItemCard childCard in itemGrid.GetComponentsInChildren<ItemCard>())
                    {
                        if(childCard._data._designId == data._designId)
                        {
                            card2 = childCard;
                            break;
                        }
                    }
                    
                    if(null != card2)
                    {
						// Adds the camp entry's count onto the card's existing Item, then redraws
						// the card.
						Item item					= card2._data as Item;
						item._count					+= data._count;
						card2.setCard(item, BaseCard.CardType.Item_Explore, false);
                    }
                    else
                    {
                        // Appends a fresh item card when no card with this design id exists yet.
                        GameObject item				= NGUITools.AddChild(itemGrid.gameObject, _prefabItemCard);                
                        card2						= item.GetComponent<ItemCard>();

                        Item newItem				= new Item();
                        newItem._designId			= data._designId;
                        newItem._count				= data._count;
                        newItem._isCondition		= true;
                        newItem._isRumor			= data._isRumor;

						card2.setCard(newItem, BaseCard.CardType.Item_Explore, false);
                    }
                }
                
                // Repositions once after all entries are merged rather than per item.
                itemGrid.Reposition();
            }            
        }

        /// <summary>
        /// While an expedition is active this shows a top message and returns. Otherwise it
        /// resolves the card's world and, if the world still has a found monster, records it as
        /// selected and opens the find-monster popup.
        /// </summary>
        void SelectMonsterCard(UIButton btn)
        {
			if(Global.Instance._GameData._expeditionInfo._isExpedition)
			{
				InstanceMsg.Instance.AddMsg(60484, InstanceMsg.Position.Top);
				return;
			}
			
            if (Global.Instance._GameData._expeditionInfo._isExpedition)
            {
                return;
            }
            

            // int.Parse throws on a non-numeric name; cards built by AddReportResultItem are
            // always named with a world id.
            int index				= int.Parse(btn.transform.name);

            World world				= Global.Instance.GetInventory().GetWorld(index);
            
            if (world == null)
            {
                return;
            }
            
            // Returns if the world's found monster id is now 0, so the popup is never shown for a
            // world with no monster.
            if (world._findMonsterId == 0)
            {
                return;
            }
            
            // The selected world is stored on the shared report manager before the popup opens.
            Global.Instance._searchReportDataManager._selectedId = world._worldId;
            
            PopupFindMonster popup = PopupManager.Instance.Show<PopupFindMonster>(PopupManager.PopupType.FindMonster);
            popup.InitPopup(world);
        }

        /// <summary>
        /// Applies the same expedition and world checks as the monster handler, then picks a popup
        /// by dungeon type.
        /// </summary>
        void SelectDungeonCard(UIButton btn)
        {
			if(Global.Instance._GameData._expeditionInfo._isExpedition)
			{
				InstanceMsg.Instance.AddMsg(60484, InstanceMsg.Position.Top);
				return;
			}
			
            if (Global.Instance._GameData._expeditionInfo._isExpedition)
            {
                return;
            }

            int index				= int.Parse(btn.transform.name);

            World world				= Global.Instance.GetInventory().GetWorld(index);
            
            if (world == null)
            {
                return;
            }

            if (world._findDungeonId == 0)
            {
                return;
            }
            
            // Recorded before the type branch, so a dungeon type matching neither branch leaves a
            // selection set but shows nothing.
            Global.Instance._searchReportDataManager._selectedId = world._worldId;

            DesignDungeon designDungeon = TableManager.Instance.GetDungeon(world._findDungeonId);

            // 토벌이냐 탐색이냐..
            if(designDungeon._type == DesignDungeon.Type.Normal || designDungeon._type == DesignDungeon.Type.Special)
            {
                PopupDungeonOccupy popup = PopupManager.Instance.Show<PopupDungeonOccupy>(PopupManager.PopupType.DungeonOccupy);
                popup.InitPopup( world._worldId, world._findDungeonId );
            }
            else if (designDungeon._type == DesignDungeon.Type.Fortress)
            {
                PopupDungeonFortressOccupy popup = PopupManager.Instance.Show<PopupDungeonFortressOccupy>(PopupManager.PopupType.DungeonFortressOccupy);
                popup.InitPopup(world._worldId, world._findDungeonId);
            }
        }

        // 조사
        void SelectEssenceCard(UIButton btn)
        {
			if(Global.Instance._GameData._expeditionInfo._isExpedition)
			{
				InstanceMsg.Instance.AddMsg(60484, InstanceMsg.Position.Top);
				return;
			}

			// Reads the world id from the button's parent object name rather than from the
			// button's own name.
			int index				= int.Parse(btn.transform.parent.name);
			World world				= Global.Instance.GetInventory().GetWorld(index);

			if (world == null)
				return;

			if (world._findEssenceIdx == 0)
				return;
			
			Global.Instance._searchReportDataManager._selectedId = world._worldId;

			// Queues a get-essence request for this single essence index, asking it to open a
			// popup. The pressed button and a loading indicator are attached before Req sends it.
			WWWGetEssence param		= WebConnector.Instance.Add<WWWGetEssence>();
			param._inputParam._idxList.Add(world._findEssenceIdx);
			param._inputParam._openPopup = true;
			param._reqButton		= btn;
			param.isCreateIndicator = true;
			param.Req();
		}

        // 성수
        void SelectEventEssenceCard(UIButton btn)
        {
            if ( Global.Instance._GameData._expeditionInfo._isExpedition )
            {
                InstanceMsg.Instance.AddMsg( 60484, InstanceMsg.Position.Top );
                return;
            }

            // Unlike the other handlers, this one does not store a selected id before sending its
            // request.
            int index = int.Parse( btn.transform.name );
            World world = Global.Instance.GetInventory().GetWorld( index );

            if ( world == null )
                return;

            if ( world._eventEssenceIdx == 0 )
                return;

            // Requests details for the world's event-essence index, attaching the pressed button
            // and a loading indicator before sending.
            WWWGetEventEssenceDetail www = WebConnector.Instance.Add<WWWGetEventEssenceDetail>();
            www._inputParam._eventEssenceIdx = world._eventEssenceIdx;
            www._reqButton = btn;
            www.isCreateIndicator = true;
            www.Req();
        }
    }
}
