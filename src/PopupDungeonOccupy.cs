/*
 * Builds and drives a dungeon-ownership popup. InitPopup fills it from the dungeon's table data:
 * icon, name, grade and attribute, then either stat gauges (Normal dungeons) or a visitor list
 * (Special dungeons), the default defending monsters, and the production item cards.
 * ChangeProduction redraws the item area for the Resource or Relic tab and keeps the tab styling
 * in step with it. Message routes button presses by their GameObject name to closing, starting an
 * occupy battle, confirming a cancel, switching tabs, or opening the book and destroy popups.
 * OnOccupyCancel is the confirmation callback that sends the cancel request to the server.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// 던전 내부 - 팝업 소유권 포기 팝업
/// </summary>
public class PopupDungeonOccupy : PopupBase
{    
    /// <summary>
    /// Tabs of the item area; Size is not a tab but marks that nothing has been drawn yet.
    /// </summary>
    public enum Production
    {
        Resource,
        Relic,
        Size
    }
    
    /// <summary>
    /// Looked up from the inventory by _worldId in InitPopup; when it is null, the Occupy and
    /// Cancel buttons do nothing.
    /// </summary>
    World _world = null;
    int _worldId = 0;
        
    DesignDungeon _designDungeon = null;
    
    Transform _itemInfo = null;
    
    ItemCardDropToolTip _itemDropToolTip = null;
    SkillCardToolTip _skillToolTip = null;

	/// <summary>
	/// Starts at Size so the first ChangeProduction(Production.Resource) call passes the same-tab
	/// early return and actually draws the cards.
	/// </summary>
	Production _curProduction = Production.Size;

    public PopupDungeonOccupy()
    {

    }
    
    /// <summary>
    /// Must run before any button message or tab switch, because Message and ChangeProduction read
    /// _designDungeon, _itemInfo and _world, which are set only here.
    /// </summary>
    public void InitPopup(int worldId, int dungeonID)
    {
        _worldId = worldId;
        _world = Global.Instance.GetInventory().GetWorld(_worldId);
        if(_world == null)
        {
        }
        
        _designDungeon = TableManager.Instance.GetDungeon(dungeonID);
        DesignDungeonGrade designGrade = _designDungeon.GetDesignDungeonGrade();
        
        UISprite icon = null;
        UILabel label = null;
        
        // 아이콘
        icon = base.transform.Find("DungeonIcon").GetComponent<UISprite>();
        _designDungeon.SetDungeonIcon(icon);
        _designDungeon.AddFallenEvent(icon.gameObject);
        // 이름
        label = base.transform.Find("Name").GetComponent<UILabel>();
        label.text = TableManager.String(_designDungeon._name);
        // 등급
        label = base.transform.Find("Grade").GetComponent<UILabel>();
        label.text = TableManager.String(designGrade._name);

        // 속성
        icon = base.transform.Find("Attribute/Icon").GetComponent<UISprite>();
        icon.spriteName = _designDungeon.GetAttributeSpriteName();
        
        Transform tr = null;
        UIGrid uiGrid = null;
        // Normal shows the four stat gauges and hides the visitor list; Special does the reverse;
        // any other type leaves both panels as the prefab has them.
        if(_designDungeon._type == DesignDungeon.Type.Normal)
        {
            // 그래프 정보
            tr = base.transform.Find("Graph");
            tr.gameObject.SetActive(true);
            
            StarGauge starGauge = null;
            
            starGauge = tr.Find("Size/Gauge").GetComponent<StarGauge>();
            // Each gauge gets the stat kind, a minimum of 0, the grade's _maxExtend, the base
            // value and the per-extend growth, matching the maxResStat formula used in
            // ChangeProduction.
            starGauge.SetGauge(DesignDungeonStat.StatType.Size, 0, designGrade._maxExtend, _designDungeon._size, _designDungeon._growSize);
            starGauge = tr.Find("Style/Gauge").GetComponent<StarGauge>();
            starGauge.SetGauge(DesignDungeonStat.StatType.Style, 0, designGrade._maxExtend, _designDungeon._style, _designDungeon._growStyle);
            starGauge = tr.Find("Resource/Gauge").GetComponent<StarGauge>();
            starGauge.SetGauge(DesignDungeonStat.StatType.Resource, 0, designGrade._maxExtend, _designDungeon._resource, _designDungeon._growResource);
            starGauge = tr.Find("Relic/Gauge").GetComponent<StarGauge>(); 
            starGauge.SetGauge(DesignDungeonStat.StatType.Relic, 0, designGrade._maxExtend, _designDungeon._relic, _designDungeon._growRelic);

            tr = base.transform.Find("VisitorInfo");
            tr.gameObject.SetActive(false); // 비활성화
        }
        else if(_designDungeon._type == DesignDungeon.Type.Special)
        {
            tr = base.transform.Find("VisitorInfo");
            tr.gameObject.SetActive(true);
            
            // 모험가 리스트
            uiGrid = tr.Find("Grid").GetComponent<UIGrid>();
            // Existing children are removed first so the grid holds only the entries built below.
            Util.RemoveChild(uiGrid.transform, true);
            GameObject obj = ResManager.GetObject("Prefab/Object/", "Prefab_FacilitySpecialVisitor");
            DesignAdventurer designAdventurer = null;
            GameObject child = null;
            UISpriteAnimation anim = null;
            // Each entry maps an adventurer design id to a count; the new child is named after the
            // id and shows the count, the localized name and the adventurer's animated sprite.
            foreach(KeyValuePair<int, int> pair in _designDungeon._adventurerList)
            {
                designAdventurer = TableManager.Instance.GetAdventurer(pair.Key);
                child = NGUITools.AddChild(uiGrid.gameObject, obj);
                child.name = pair.Key.ToString();
                // 숫자
                label = child.transform.Find("Count/Label").GetComponent<UILabel>();
                label.text = string.Format("{0}", pair.Value);
                // 이름                
                label = child.transform.Find("Name/Label").GetComponent<UILabel>();
                label.text = TableManager.String(designAdventurer._name);
                // 이미지
                icon = child.transform.Find("Icon").GetComponent<UISprite>();
                icon.atlas = ResManager.GetAtlas(designAdventurer._folder, designAdventurer._atlas);
                anim = icon.gameObject.GetComponent<UISpriteAnimation>();
                anim.namePrefix = designAdventurer._image;
                // The animation restarts so it plays frames with the new namePrefix from the
                // start.
                anim.ResetToBeginning();
            }
            uiGrid.Reposition();
            
            // 그래프 정보
            tr = base.transform.Find("Graph");
            tr.gameObject.SetActive(false);
        }

        // 아이템 툴팁
        _itemDropToolTip = base.gameObject.AddComponent<ItemCardDropToolTip>();
        // The item tooltip sits 5 above this popup's panel depth, and it must exist before
        // ChangeProduction below, because the resource cards receive it.
        _itemDropToolTip._panelDepth += base.gameObject.GetComponent<UIPanel>().depth + 5;
        
        // 아이템 정보 영역
        _itemInfo = base.transform.Find("ItemInfo");
        
        //기본값 선택.
        ChangeProduction(Production.Resource);

        // 몬스터 카드들       
        tr = base.transform.Find("MonsterInfo");
        
        GameObject cardObj = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");
        uiGrid = tr.Find("Monster").GetComponent<UIGrid>();
        Util.RemoveChild(uiGrid.transform, true);        

        MonsterCard monsterCard = null;
        DesignMonster _designMonster = null;
        GameObject cardChild = null;

        // 몬스터 리스트 추가
        int index = 1; //슬롯 번호 1부터 시작
        // Each design id in _defaultMonsterList becomes a temporary Monster used only to draw a
        // card; with no design data, it keeps default enchant and skill levels.
        foreach (int monsterid in _designDungeon._defaultMonsterList)
        {
            Monster monster = new Monster();
            monster._designId = monsterid;
            monster._isCondition = true;
            _designMonster = monster.getDesignData();

            if (_designMonster != null && _designMonster._enchantLevel > 0)
                monster._enchantLevel = _designMonster._enchantLevel;

            // A single design skill level is applied to all five skill slots.
            if (_designMonster != null && _designMonster._skillLevel > 0)
            {
                monster._skill1EnchantLevel = _designMonster._skillLevel;
                monster._skill2EnchantLevel = _designMonster._skillLevel;
                monster._skill3EnchantLevel = _designMonster._skillLevel;
                monster._skill4EnchantLevel = _designMonster._skillLevel;
                monster._skill5EnchantLevel = _designMonster._skillLevel;
            }

            cardChild = NGUITools.AddChild(uiGrid.gameObject, cardObj);
            monsterCard = cardChild.GetComponent<MonsterCard>();
            monsterCard.setCard(monster, BaseCard.CardType.Monster_DugeonOccupy, false);
            index++;
        }
        uiGrid.Reposition();        
                
        // Added only when no skill tooltip exists yet; its depth is offset by this popup's panel
        // depth.
        if(null == _skillToolTip)
        {
            _skillToolTip = base.gameObject.AddComponent<SkillCardToolTip>();
            UIPanel panel = base.gameObject.GetComponent<UIPanel>();
            _skillToolTip._panelDepth += panel.depth;
        }

        // 던전 버프
        Transform dungeonBuffTr = base.transform.Find("MonsterInfo").Find("DungeonBuff");
        UIGrid dungeonBuffGrid = dungeonBuffTr.Find("SkillCardPosition").Find("Grid").GetComponent<UIGrid>();
        // The buff grid is emptied here, and the section is hidden when it holds no children,
        // otherwise repositioned.
        Util.RemoveChild(dungeonBuffGrid.transform, true);
        // The Fallen marker is shown only when the table reports a fallen event for this dungeon
        // index.
        bool isFallen = TableManager.Instance.CheckDungeonFallenEvent(_designDungeon._index);
        base.transform.Find("Fallen").gameObject.SetActive(isFallen);
        
        if(dungeonBuffGrid.transform.childCount < 1)
        {
            dungeonBuffTr.gameObject.SetActive(false); // 비활성화
        }
        else
        {
            dungeonBuffGrid.Reposition();
        }

        // 게임시작 : 튜토리얼 중일때 오픈조건해지 처리.
        bool isTutorial = false;
        // Normal and Special dungeons check the FindDungeon tutorial group; every other type
        // checks FindDungeonFortress.
        if (_designDungeon._type == DesignDungeon.Type.Normal || _designDungeon._type == DesignDungeon.Type.Special)
            isTutorial = Tutorial.CheckTutorial(DesignTutorial.Group.FindDungeon);
        else
            isTutorial = Tutorial.CheckTutorial(DesignTutorial.Group.FindDungeonFortress);

        // Outside the tutorial, each scenario linked to this dungeon whose last step is of type
        // DungeonFind is checked against the dungeon index; a missing list or missing last step is
        // skipped.
        if (!isTutorial)
        {
            List<int> scenarioIDList = TableManager.Instance.getScenarioListFromDungeonID(_designDungeon._index);
            if (null != scenarioIDList)
            {
                foreach (int id in scenarioIDList)
                {
                    DesignScenario designScenario = TableManager.Instance.getScenarioLastStep(id);
                    if (null == designScenario)
                        continue;

                    // 소유한 던전이 목표
                    if (designScenario._type != DesignScenario.Type.DungeonFind)
                        continue;

                    // The loop stops at the first scenario whose check returns true, so at most
                    // one match is handled.
                    if (true == Scenario.CheckScenario(id, _designDungeon._index))
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the production item cards for the chosen tab. It clears every slot, styles the
    /// selected tab bright and the other dimmed grey, then places one card per table entry into
    /// slots named Slot1, Slot2 and so on.
    /// </summary>
    void ChangeProduction(Production production)
    {
		// Choosing the tab already shown does nothing, which also avoids rebuilding cards on
		// repeated clicks.
		if (_curProduction == production)
			return;

		_curProduction = production;

		Transform slotTr = _itemInfo.Find ("Production");
        // Children of each slot are removed, not the slots themselves, so the Slot1..SlotN lookups
        // below still find them.
        for(int i = 0; i < slotTr.childCount; ++i)
        {
			Util.RemoveChild(slotTr.GetChild(i), true);
        }

        int resStat = 0;
        int maxResStat = 0;
        Transform tr = null;

        UIButton button = null;
        UILabel label = null;        

        GameObject itemCardObj = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");

        if(_curProduction == Production.Resource)
        {
            button = _itemInfo.Find("Resource").GetComponent<UIButton>();
            button.normalSprite = "tab-on";
            label = button.transform.Find("Label").GetComponent<UILabel>();
            label.color = new Color(1.000f, 1.000f, 1.000f);

            button = _itemInfo.Find("Relic").GetComponent<UIButton>();
            button.normalSprite = "tab-off";
            label = button.transform.Find("Label").GetComponent<UILabel>();
            label.color = new Color(0.5019608f, 0.5019608f, 0.5019608f);

            DesignResourceType resType = TableManager.Instance.GetResourceType(_designDungeon._resourceType);
            resStat = _designDungeon._resource;
            DesignDungeonGrade designGrade = TableManager.Instance.GetDungeonGrade(_designDungeon._dungeonGrade);
            // Highest stat reachable at full extension; for example, a base of 3, a _maxExtend of
            // 5 and a growth of 2 give 3 + 5 * 2 = 13.
            maxResStat = _designDungeon._resource + (designGrade._maxExtend * _designDungeon._growResource);
            for(int i = 0; i < resType._resourceList.Count; ++i)
            {
				// Slots are numbered from 1, so entry i goes to "Slot" + (i + 1); a slot must
				// exist for each entry in the list.
				tr = slotTr.Find("Slot" + (i + 1));
                GameObject obj = NGUITools.AddChild(tr.gameObject, itemCardObj);
                ItemCard itemCard = obj.GetComponent<ItemCard>();
                Item item = new Item();
                item._designId = resType._resourceList[i]._itemId;
                item._count = resType._resourceList[i]._itemCount;
                item._isCondition = true;
                // With base 3 and max 13: an entry needing stat 3 or less gets a normal card; one
                // needing 4 to 13 gets a card marked prohibited and level-up; one needing 14 or
                // more gets an empty card.
                if(resType._resourceList[i]._stat <= maxResStat)
                {
                    itemCard.setCard(item, BaseCard.CardType.Item_DungeonOccupy, false, _itemDropToolTip);
                    if(resType._resourceList[i]._stat > resStat) {
                        itemCard.setProhibition(true, -1);
                    }

                    if (resType._resourceList[i]._stat > resStat) {
                        itemCard.setDungeonLevelUp(true);
                    }
                    else {
                        itemCard.setDungeonLevelUp(false);
                    }
                }
                else
                {
                    // The card is set with a null item and no tooltip, so the slot stays occupied
                    // but shows no item.
                    itemCard.setCard(null, BaseCard.CardType.Item_DungeonOccupy, false);
                }
            }
        }
        else if(_curProduction == Production.Relic)
        {
            button = _itemInfo.Find("Resource").GetComponent<UIButton>();
            button.normalSprite = "tab-off";
            label = button.transform.Find("Label").GetComponent<UILabel>();
            label.color = new Color(0.5019608f, 0.5019608f, 0.5019608f);

            button = _itemInfo.Find("Relic").GetComponent<UIButton>();
            button.normalSprite = "tab-on";
            label = button.transform.Find("Label").GetComponent<UILabel>();
            label.color = new Color(1.000f, 1.000f, 1.000f);

            DesignRelicType relicType = TableManager.Instance.GetRelicType(_designDungeon._relicType);
            resStat = _designDungeon._relic;
            DesignDungeonGrade designGrade = TableManager.Instance.GetDungeonGrade(_designDungeon._dungeonGrade);
            // Same reachable-maximum formula as the resource tab, using the relic base and relic
            // growth.
            maxResStat = _designDungeon._relic + (designGrade._maxExtend * _designDungeon._growRelic);
            for (int i = 0; i < relicType._relicList.Count; ++i)
            {
				tr = slotTr.Find("Slot" + (i + 1));
                GameObject obj = NGUITools.AddChild(tr.gameObject, itemCardObj);
                ItemCard itemCard = obj.GetComponent<ItemCard>();
                Item item = new Item();
                item._designId = relicType._relicList[i]._itemId;
                item._count = relicType._relicList[i]._itemCount;
                item._isCondition = true;
                if (relicType._relicList[i]._stat <= maxResStat)
                {
                    itemCard.setCard(item, BaseCard.CardType.Item_DungeonOccupy, false, _itemDropToolTip);
					if (relicType._relicList[i]._stat > resStat) {
                        itemCard.setProhibition(true, -1);
                    }

                    if (relicType._relicList[i]._stat > resStat) {
                        itemCard.setDungeonLevelUp(true);
                    }
                    else {
                        itemCard.setDungeonLevelUp(false);
                    }
                }
                else
                {
                    itemCard.setCard(null, BaseCard.CardType.Item_DungeonOccupy, false);
                }
            }
        }
    }

    /// <summary>
    /// Buttons are told apart only by their GameObject name; a name with no branch here is ignored.
    /// </summary>
    public override void Message(UIButton btn)
    {
        if(btn.gameObject.name.Equals("Close"))
        {
			WorldScene worldScene = SceneDirector.GetCurScene () as WorldScene;
			// The world manager's OpenEffect runs 0.4 seconds later via Invoke, after this popup
			// starts its close animation.
			worldScene.GetWorldManager ().Invoke ("OpenEffect", 0.4f);
			PopupManager.Instance.Close (this.gameObject, Define.PopupAnimation.Close);
        }
        else if(btn.gameObject.name.Equals("Occupy"))
        {
            if (_world == null)
                return;

            int count = Global.Instance.GetInventory().GetDungeonCount();
            int maxCount = Global.Instance.GetInventory().GetMaxDungeonCount();
            // Occupying is refused with a top message when owned dungeons already reach the
            // inventory's maximum.
            if(count >= maxCount)
            {
                InstanceMsg.Instance.AddMsg(TableManager.String(53543), InstanceMsg.Position.Top);
                return;
            }

            PopupBattle popup = PopupManager.Instance.Show<PopupBattle>(PopupManager.PopupType.Battle, Define.PopupAnimation.Open, true);
            // The battle is fought against the dungeon's default monster list, as an occupy battle
            // for this world and dungeon index.
            popup.InitPopup(_worldId, _designDungeon._defaultMonsterList, Battle.BattleType.Battle_Occupy_Dungeon, _designDungeon._index);
        }
        else if(btn.gameObject.name.Equals("Cancel"))
        {
            if (_world == null)
                return;

			// The cancel runs only through the two-button confirmation, which calls OnOccupyCancel
			// with the pressed button.
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 53530, new MsgBox.PopupMessage(OnOccupyCancel));
        }
        else if (btn.gameObject.name.Equals("Resource"))
        {
            ChangeProduction(Production.Resource);
        }
        else if (btn.gameObject.name.Equals("Relic"))
        {
            ChangeProduction(Production.Relic);
        }
        else if (btn.gameObject.name.Equals("DungeonBook"))
        {
            PopupBookDungeon popup = PopupManager.Instance.Show<PopupBookDungeon>(PopupManager.PopupType.BookDungeon, Define.PopupAnimation.Open, true);
            popup.InitPopup(_designDungeon._index, false);
        }
        else if (btn.gameObject.name.Equals("Destroy"))
        {
            PopupDungeonDestroy popup = PopupManager.Instance.Show<PopupDungeonDestroy>(PopupManager.PopupType.DungeonDestroy, Define.PopupAnimation.Open, true);
            // The destroy popup receives both the world's server index and the world id together
            // with the dungeon index.
            popup.InitPopup(_world._idx, _worldId, _designDungeon._index);
        }
    }

    /// <summary>
    /// Confirmation callback: only the Yes button sends the request, but the message box is closed
    /// for whichever button was pressed.
    /// </summary>
    public void OnOccupyCancel(GameObject obj, UIButton btn)
    {
        if (btn.gameObject.name.Equals("Yes"))
        {
            // 월드 Idx, 월드 Id 서버에 보낸다.
            WWWCancelOccupyDungeon request = WebConnector.Instance.Add<WWWCancelOccupyDungeon>();
            request._inputParam._worldIdx = _world._idx;
            request._inputParam._worldId = _worldId;
            // TryGetValue writes the ad entry stored for this world id, or the type's default
            // value when none is stored, before the request is sent.
            Global.Instance._GameData._dungeonAdsList.TryGetValue(_worldId, out request._inputParam._closeAds);
            request.Req();
        }
            
        // 던전 리스트는 서버에서 받아와서 UI에 반영
        MsgBox.Instance.Close(obj);
    }
}
