/*
 * Drives a monster inventory popup with two modes, a detail view and a sell view, switched by the
 * _isSell flag. InitPopup builds the list, the sell row and the skill slots, then enters detail
 * mode through OnSellBack. Each pick in the MonsterList calls SelectMonster, which either rebuilds
 * the sell summary or redraws the detail panel in UpdateSelectMonster. Button clicks reach Message
 * by GameObject name and open other popups, send server requests or switch modes. The detail
 * panel's location text is a "type,idx" link that moveUrl parses to jump to another screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class PopupMonster : PopupBase
{
    /// <summary>
    /// Main inventory list; its selected dictionary is the shared state read by the sell summary,
    /// the sell request and the mode switches.
    /// </summary>
    MonsterList _listScript;
    /// <summary>
    /// Monster shown in the detail panel; null means the panel is blanked, and OnSellBack resets it
    /// to null.
    /// </summary>
    Monster _infoMonster = null;

    /// <summary>
    /// Spine illustration of the shown monster, created hidden in InitPopup and shown only while a
    /// monster is selected.
    /// </summary>
    ObjectSpine _InfoCard;

    /// <summary>
    /// Header group under Prefab_Info holding name, grade, icons, location link, lock toggles and
    /// enchant label.
    /// </summary>
    Transform _TopLabelSet = null;
    Transform _Info;
    /// <summary>
    /// Sell-mode panel; its Row holds the three card template and its TopLabel shows count and
    /// price.
    /// </summary>
    Transform _listSell;
    public Transform _btnSell;

	// 중첩으로 인한 툴팁 새드체크 처리.
	private SkillCardToolTip _skillToolTip;
	private BattleStatToolTip _battleStatToolTip;
    /// <summary>
    /// Set to true just before an essence deploy request is sent from the Clear button, and back to
    /// false on init and when a type 8 link is followed.
    /// </summary>
    public bool _isEssenceChange = false;

    /// <summary>
    /// True while the popup is in sell mode; Close/Exit and SelectMonster branch on it.
    /// </summary>
    bool _isSell;
    /// <summary>
    /// Selection cap in sell mode, also the denominator of the "n/60" count and the source of 60 /
    /// 3 = 20 wrap rows.
    /// </summary>
    int _sellCount = 60;

    /// <summary>
    /// Five skill card slots made in InitPopup; slot n shows the monster's skill n+1.
    /// </summary>
    List<SkillCard> _skillList = new List<SkillCard>();
    /// <summary>
    /// Monsters currently picked for sale, rebuilt from the list selection on each initSellList and
    /// read by UpdateSellList.
    /// </summary>
    List<Monster> _sellList = new List<Monster>();

    /// <summary>
    /// Builds every child object once and then leaves the popup in detail mode. _Info and
    /// _TopLabelSet must be found before UpdateSelectMonster runs at the end, and _listSell before
    /// OnSellBack, since both read them without null checks.
    /// </summary>
    public void InitPopup()
    {
        GameObject objList = NGUITools.AddChild(transform.Find("PositionList").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ObjectList"));
        objList.name = "prefab_List";

        GameObject objCard;
        // The illustration is parented under Prefab_Info/PositionMonsterCard and kept hidden until
        // UpdateSelectMonster has a monster to draw.
        objCard = NGUITools.AddChild(transform.Find("Prefab_Info").Find("PositionMonsterCard").gameObject, ResManager.GetObject("SpineData/", "Prefab_ObjectSpine"));
        objCard.SetActive(false);

        _InfoCard = objCard.GetComponent<ObjectSpine>();


        // 버프 아이콘 툴팁 처리.
        _skillToolTip = this.gameObject.AddComponent<SkillCardToolTip>();

        _listScript = objList.AddComponent<MonsterList>();
        // SelectMonster is handed in as the selection delegate, so every pick in this list flows
        // back into this popup.
        _listScript.init(BaseCard.CardType.Monster_Inventory_SelectItem, 5, 1, new ObjectList.selectDelegate(SelectMonster), false, 0, 0, 0, 0);
        _listScript._isCheckNewMark = true;


        // battle stat 
        _battleStatToolTip = this.gameObject.AddComponent<BattleStatToolTip>();
        // Lifts the stat tooltip above this popup by adding the popup panel depth plus 5 to
        // whatever depth the tooltip already had.
        _battleStatToolTip._panelDepth += gameObject.GetComponent<UIPanel>().depth +5 ;

        _Info = transform.Find("Prefab_Info");
        _TopLabelSet = _Info.Find("TopLabel");

        _listSell = transform.Find("Prefab_SellList");
        MonsterList monsterListScript = _listSell.GetComponent<MonsterList>();
        // The sell panel's own list keeps the order it is given rather than sorting.
        monsterListScript.SetIsSort(false);

        _btnSell = transform.Find("Sell");


        // 판매 리스트
        GameObject objParants = _listSell.Find("Row").gameObject;
        objCard = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");
        // Three cards per row in the sell grid; UpdateSellList relies on each row having exactly
        // three children at child indexes 0 to 2.
        for (int i = 0; i < 3; i++)
        {
            GameObject clone = NGUITools.AddChild(objParants, objCard);
            clone.SetActive(true);
            UIDragScrollView scrollView = clone.GetComponent<UIDragScrollView>();
            // Cards without a drag component get one so dragging on a card still scrolls the sell
            // view.
            if (null == scrollView)
            {
                clone.AddComponent<UIDragScrollView>();
            }

            // Clicking a card in the sell row calls SelectSellMonster with that card's button.
            SceneDirector.BuildButtonMessage(clone, this, "SelectSellMonster");
        }
        UIGrid grid = objParants.GetComponent<UIGrid>();
        grid.Reposition();

        UIGrid skillGrid = _Info.Find("Skill").Find("Grid").GetComponent<UIGrid>();
        // Five slots, matching the five getDesignSkill(1..5) lookups in UpdateSelectMonster.
        for (int i = 0; i < 5; i++)
        {
            GameObject skillCardClone = NGUITools.AddChild(skillGrid.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_SkillCard"));
            skillCardClone.name = string.Format("skillCard{0}", i + 1);
            SkillCard skillCard = skillCardClone.GetComponent<SkillCard>();

            _skillList.Add(skillCard);
        }

        UIPanel myPanel = this.gameObject.GetComponent<UIPanel>();
       // Offsets the list's scroll panel depth by the popup depth so the list renders inside this
       // popup's layer; for example popup depth 10 and list depth 2 gives 12.
       _listScript.getScrollView().panel.depth = myPanel.depth + _listScript.getScrollView().panel.depth;



       // The skill tooltip is placed above the list panel by adding the list's final depth, which
       // is why this line comes after the list depth is set.
       _skillToolTip._panelDepth += _listScript.getScrollView().panel.depth;

        // _infoMonster is still null here, so this blanks the detail panel and installs the
        // location link handler.
        UpdateSelectMonster();
        // Puts the list, buttons and panels into detail mode and shows either the NoMonster panel
        // or the info panel.
        OnSellBack();

        _isEssenceChange = false;
    }

    /// <summary>
    /// Selection callback from the main list. In sell mode the picked card has already changed the
    /// list's selected dictionary, so only the summary is rebuilt; in detail mode the picked object
    /// becomes the shown monster.
    /// </summary>
    public void SelectMonster(UIButton btn, BaseObject data)
    {
        bool isSell = _isSell;
        if (isSell)
        {
            // 판매 리스트 목록 갱신
            initSellList();
        }
        else
        {
            // A non-Monster object turns into null here, which blanks the detail panel.
            _infoMonster = data as Monster;

            UpdateSelectMonster();
        }
    }

    #region ROW 클릭 이벤트
    /// <summary>
    /// Link handler for the location label. Reads "type,idx" and opens the matching screen. For
    /// example "2,15" gives type 2 and idx 15 and opens dungeon 15. Tokens past the second are
    /// ignored, and with one token idx stays 0. Empty entries are dropped, so ",5" reads as type 5
    /// with idx 0. byte.Parse and int.Parse throw on text that is not an integer in range.
    /// </summary>
    void moveUrl(string url)
    {
        if (url == null) { return; }
        if (url.Length < 1) { return; }
        string[] toks = url.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);
        byte type = 0;
        int idx = 0;
        for (int n = 0; n < toks.Length; ++n)
        {
            if (n == 0) { type = byte.Parse(toks[0]); }
            else if (n == 1) { idx = int.Parse(toks[1]); }
        }

        // Type 1 opens the world search popup, only when the world table has that index.
        if (type == 1)
		{
            DesignWorld world = TableManager.Instance.GetWorld(idx);
            if (world != null)
            {
                PopupSearch popup = PopupManager.Instance.Show<PopupSearch>(PopupManager.PopupType.Search, Define.PopupAnimation.Open, true);
                popup.InitPopup(world._index);
            }
        }
        else if (type == 2 || type == 6)
        {
            // Type 2 and 6 look the dungeon up in the inventory by idx, then pick the popup by its
            // design type: Normal and Special share PopupDungeon, Fortress uses
            // PopupDungeonFortress, and other types open nothing.
            Dungeon dungeon = Global.Instance.GetInventory().GetDungeon(idx);
            DesignDungeon table = dungeon.GetDesignDungeon();
            if (table._type == DesignDungeon.Type.Normal || table._type == DesignDungeon.Type.Special)
            {
                PopupDungeon popup = PopupManager.Instance.Show<PopupDungeon>(PopupManager.PopupType.Dungeon, Define.PopupAnimation.Open, true);
                popup.InitPopup(idx, false, PopupDungeon.Tab.State);
            }
            else if (table._type == DesignDungeon.Type.Fortress)
            {
                PopupDungeonFortress popup = PopupManager.Instance.Show<PopupDungeonFortress>(PopupManager.PopupType.DungeonFortress, Define.PopupAnimation.Open, true);
                popup.InitPopup(idx, false, PopupDungeonFortress.Tab.State);
            }
        }
        else if (type == 5)
        {
            // Type 5 chooses the facility popup by the facility table's _type: 11 and 8 have
            // dedicated popups, and every other value uses the generic one.
            DesignFacility table = TableManager.Instance.GetFacility(idx);
            if (table._type == 11)
            {
                PopupFacility2 popup = PopupManager.Instance.Show<PopupFacility2>(PopupManager.PopupType.Facility2, Define.PopupAnimation.Open, true);
                popup.InitPopup(idx);
            }
            else if (table._type == 8)
            {
                PopupAlchemy popup = PopupManager.Instance.Show<PopupAlchemy>(PopupManager.PopupType.Alchemy, Define.PopupAnimation.Open, true);
                popup.InitPopup(idx);
            }
            else
            {
                PopupFacility popup = PopupManager.Instance.Show<PopupFacility>(PopupManager.PopupType.Facility, Define.PopupAnimation.Open, true);
                popup.InitPopup(idx);
            }
        }
        else if (type == 7)
        {
            PopupPvp popup = PopupManager.Instance.Show<PopupPvp>(PopupManager.PopupType.Pvp, Define.PopupAnimation.Open, true);
            popup.InitPopup();
        }
        else if (type == 8)
        {
            _isEssenceChange = false;
            // Type 8 is the essence link built in UpdateSelectMonster; it asks the server for that
            // essence with _openPopup set, with an indicator shown while the request runs.
            WWWGetEssence www = WebConnector.Instance.Add<WWWGetEssence>();
            www._inputParam._idxList.Add(idx);
            www._inputParam._openPopup = true;
            www.isCreateIndicator = true;
            www.Req();
        }
        else if (type == 10)
        {
            // Type 10 stores idx as the shop tab to open, then changes scene.
            Global.Instance._GameData._initShopTab =  (PopupShop.Tab)idx;

            SceneDirector.ChangeScene("Shop", SceneDirector.LoadingType.FadeEffect);
        }
        else if (type == 0)
        {
            // 마을로
            SceneDirector.ChangeScene("Town", SceneDirector.LoadingType.Fade);
        }
        else if (type == 11)
        {
            // Type 11 resets the last tower floor to 0 and stores the dimension's event id before
            // loading the tower scene.
            DesignDimension dimension = TableManager.Instance.GetDimension(idx);
            {
                Global.Instance._GameData._lastDimensionFloor = 0;
                Global.Instance._GameData._curDimensionEventID = dimension._eventID;
                SceneDirector.ChangeScene("DimensionTower", SceneDirector.LoadingType.Fade);
            }
        }
        else if (type == 12)
        {
            SceneDirector.ChangeScene("DimensionCube", SceneDirector.LoadingType.Fade);
        }
        else if (type == 13)
        {
        }
    }
    #endregion ROW 클릭 이벤트

    /// <summary>
    /// Redraws the detail panel from _infoMonster. With null it hides or empties every field.
    /// Otherwise it reads the design tables for the monster and fills header, stats, traits,
    /// location link, skills, illustration and lock state.
    /// </summary>
    public void UpdateSelectMonster()
    {
        // 정보 초기화
        TextLink textLink = _TopLabelSet.Find("Location").gameObject.GetComponent<TextLink>();
        // The TextLink is added only once and kept on the Location object, so later calls reuse it
        // and its moveUrl callback.
        if (null == textLink)
        {
            textLink = _TopLabelSet.Find("Location").gameObject.AddComponent<TextLink>();
            textLink._callback = new TextLink.callBack(moveUrl);
        }

        if (_infoMonster == null)
        {
            // Null branch: every field the non-null branch fills is hidden or emptied here, so a
            // stale monster never stays on screen.
            _InfoCard.gameObject.SetActive(false);

            _TopLabelSet.Find("Name").GetComponent<UILabel>().text = string.Empty;
            _TopLabelSet.Find("Grade").GetComponent<UILabel>().text = string.Empty;
            _TopLabelSet.Find("Ing").gameObject.SetActive(false);
            _TopLabelSet.Find("Location").GetComponent<UILabel>().text = string.Empty;
            _TopLabelSet.Find("Clear").gameObject.SetActive(false);

            Transform StatObj = _TopLabelSet.parent.Find("Stat");
            StatObj.Find("StatName1").gameObject.SetActive(false);
            StatObj.Find("StatName2").gameObject.SetActive(false);
            StatObj.Find("StatName3").gameObject.SetActive(false);

			_TopLabelSet.Find("Attr").Find("Icon").gameObject.SetActive(false);
			_TopLabelSet.Find("Cond").Find("Icon").gameObject.SetActive(false);
            _TopLabelSet.Find("Enchant2Label").GetComponent<UILabel>().text = string.Empty;

            Transform FeatureObj = _Info.Find("Feature");
            FeatureObj.Find("Stat1").gameObject.SetActive(false);
            FeatureObj.Find("Stat2").gameObject.SetActive(false);

            _TopLabelSet.Find("Lock").Find("On").gameObject.SetActive(false);
            _TopLabelSet.Find("Lock").Find("Off").gameObject.SetActive(false);

            foreach (var item in _skillList)
            {
                item.gameObject.SetActive(false);
            }
        }
        else
        {
            DesignMonster monster = TableManager.Instance.GetMonster(_infoMonster._designId);
            DesignMonsterGrade monsterGrade = TableManager.Instance.GetMonsterGrade(monster._grade);
            DesignMonsterNature monsterNature = TableManager.Instance.GetMonsterNature(monster._nature);
            DesignMonsterSize monsterSize = TableManager.Instance.GetMonsterSize(monster._size);
            DesignMonsterType monsterType = TableManager.Instance.GetMonsterType(monster._type);
            DesignAttribute monsterAttribute = TableManager.Instance.GetAttribute(monster._attribute);
            DesignCamp monsterCamp = TableManager.Instance.GetCamp(monster._camp);

			// 컨디션
			int conditionId = Monster.GetMonsterCondition(_infoMonster._conditionId, _infoMonster._firstmetTime);
            DesignMonsterConditionPenalty condition = TableManager.Instance.GetMonsterConditionPenalty(conditionId);

            // 몬스터 정보 탭
            UILabel nameLabel = _TopLabelSet.Find("Name").GetComponent<UILabel>();
            nameLabel.text = string.Format("LV.{0} {1}", monster._level, TableManager.String(monster._name));

            _TopLabelSet.Find("Grade").GetComponent<UILabel>().text = string.Format("{0}", TableManager.String(monsterGrade._name));

			_TopLabelSet.Find("Attr").Find("Icon").GetComponent<UISprite>().spriteName = monsterAttribute._image;
			_TopLabelSet.Find("Attr").Find("Icon").gameObject.SetActive(true);
			_TopLabelSet.Find("Cond").Find("Icon").GetComponent<UISprite>().spriteName = condition._image;
			_TopLabelSet.Find("Cond").Find("Icon").gameObject.SetActive(true);

			// Location widgets are reset first; the dungeon and essence checks below turn them
			// back on when the monster is deployed.
			_TopLabelSet.Find("Ing").gameObject.SetActive(false);
            _TopLabelSet.Find("Location").GetComponent<UILabel>().text = string.Empty;
            _TopLabelSet.Find("Clear").gameObject.SetActive(false);
            _TopLabelSet.Find("Enchant2Label").GetComponent<UILabel>().text = string.Format("+{0}", _infoMonster._enchantLevel);

            Transform StatObj = _TopLabelSet.parent.Find("Stat");
            StatObj.Find("StatName1").gameObject.SetActive(true);
            StatObj.Find("StatName2").gameObject.SetActive(true);
            StatObj.Find("StatName3").gameObject.SetActive(true);
            UILabel statNameLabel = null;
            UILabel statValueLabel = null;

            statNameLabel = StatObj.Find("StatName1").GetComponent<UILabel>();
            statNameLabel.gameObject.SetActive(true);
            statValueLabel = statNameLabel.transform.Find("Stat1").GetComponent<UILabel>();

            statNameLabel.text = TableManager.String(25004);    // 체력
            // Value label shows the base stat, and the plus label shows only the positive bonus;
            // for example getHp 1200 and getHpBase 1000 show "1,000" and "+ 200", while a bonus of
            // 0 or less hides the plus label.
            statValueLabel.text = string.Format("{0:N0}", _infoMonster.getHpBase());
            UILabel statValuePlusLabel = statNameLabel.transform.Find("PlusStat1").GetComponent<UILabel>();
            int calcValue = _infoMonster.getHp() - _infoMonster.getHpBase();   // 버프 계산값
            if (0 < calcValue)
            {
                statValuePlusLabel.text = string.Format("+ {0:N0}", calcValue);
                statValuePlusLabel.gameObject.SetActive(true);
            }
            else
            {
                statValuePlusLabel.gameObject.SetActive(false);
            }


            statNameLabel = StatObj.Find("StatName2").GetComponent<UILabel>();
            statNameLabel.gameObject.SetActive(true);
            statValueLabel = statNameLabel.transform.Find("Stat2").GetComponent<UILabel>();
            // The second stat's name depends on attack type: 1 uses string 25005, any other value
            // uses 25006; the value is the same attack stat either way.
            if (monster._attackType == 1)    // 물리 공격
            {
                statNameLabel.text = TableManager.String(25005);    // "공격"
            }
            else
            {
                statNameLabel.text = TableManager.String(25006);    // "주문력"
            }

            statValuePlusLabel = statNameLabel.transform.Find("PlusStat2").GetComponent<UILabel>();
            statValueLabel.text = string.Format("{0:N0}", _infoMonster.getAttackBase());
            calcValue = _infoMonster.getAttack() - _infoMonster.getAttackBase();   // 버프 계산값
            if (0 < calcValue)
            {
                statValuePlusLabel.text = string.Format("+ {0:N0}", calcValue);
                statValuePlusLabel.gameObject.SetActive(true);
            }
            else
            {
                statValuePlusLabel.gameObject.SetActive(false);
            }


            statNameLabel = StatObj.Find("StatName3").GetComponent<UILabel>();
            statNameLabel.gameObject.SetActive(true);
            statValueLabel = statNameLabel.transform.Find("Stat3").GetComponent<UILabel>();
            statNameLabel.text = TableManager.String(25007);    // "방어"

            statValuePlusLabel = statNameLabel.transform.Find("PlusStat3").GetComponent<UILabel>();
            statValueLabel.text = string.Format("{0:N0}", _infoMonster.getDefenseBase());
            calcValue = _infoMonster.getDefense() - _infoMonster.getDefenseBase();   // 버프 계산값
            if (0 < calcValue)
            {
                statValuePlusLabel.text = string.Format("+ {0:N0}", calcValue);
                statValuePlusLabel.gameObject.SetActive(true);
            }
            else
            {
                statValuePlusLabel.gameObject.SetActive(false);
            }


            // 몬스터 특성 탭
            Transform FeatureObj = _Info.Find("Feature");
            FeatureObj.Find("Stat1").gameObject.SetActive(true);
            FeatureObj.Find("Stat2").gameObject.SetActive(true);

            FeatureObj.Find("Stat1").Find("LeftLabel").GetComponent<UILabel>().text = string.Format("{0}", TableManager.String(monsterNature._name));
            FeatureObj.Find("Stat1").Find("RightLabel").GetComponent<UILabel>().text = string.Format("{0}", TableManager.String(monsterSize._name));
            FeatureObj.Find("Stat2").Find("LeftLabel").GetComponent<UILabel>().text = string.Format("{0}", TableManager.String(monsterType._name));
            FeatureObj.Find("Stat2").Find("RightLabel").GetComponent<UILabel>().text = string.Format("{0}", TableManager.String(monsterCamp._name));

            // 출정 판별
            Dungeon dungeon = Global.Instance.GetInventory().getMonsterDungeon(_infoMonster._idx);
			if (dungeon != null)
            {
                DesignDungeon table = dungeon.GetDesignDungeon();
                _TopLabelSet.Find("Ing").gameObject.SetActive(true);
                // Builds an NGUI url link with type 2 and the dungeon idx, for example
                // "[url=2,15]", which moveUrl later parses to open that dungeon.
                _TopLabelSet.Find("Location").GetComponent<UILabel>().text = string.Format("[u][url={0},{1}]{2}[/url][/u]", 2, dungeon._idx, TableManager.String(table._name));
                _TopLabelSet.Find("Clear").gameObject.SetActive(true);
            }
			else
            {
                // 제단 출전 여부.
                Essence essence = Global.Instance.GetInventory().getMonsterEssence(_infoMonster._idx);
                if (essence != null)
                {
                    // 정복
                    DesignEssenceProduction produ = essence.GetDesignEssenceProduction();

                    _TopLabelSet.Find("Ing").gameObject.SetActive(true);
                    // Same link format with type 8 and the essence idx, routed by moveUrl to an
                    // essence request.
                    _TopLabelSet.Find("Location").GetComponent<UILabel>().text = string.Format("[u][url={0},{1}]{2}[/url][/u]", 8, essence._idx, TableManager.String(produ._name));
                    _TopLabelSet.Find("Clear").gameObject.SetActive(true);
                }
            }



            // skillCount tracks the slot position, so slot 0 shows skill 1 up to slot 4 showing
            // skill 5; a slot whose skill is null is hidden.
            int skillCount = 0;
            foreach (var item in _skillList)
            {
                DesignSkill skill = null;
                if (0 == skillCount)
                {
                    skill = _infoMonster.getDesignSkill(1);
                }
                else if (1 == skillCount)
                {
                    skill = _infoMonster.getDesignSkill(2);
                }
                else if (2 == skillCount)
                {
                    skill = _infoMonster.getDesignSkill(3);
                }
                else if (3 == skillCount)
                {
                    skill = _infoMonster.getDesignSkill(4);
                }
                else if (4 == skillCount)
                {
                    skill = _infoMonster.getDesignSkill(5);
                }

                if (skill == null)
                {
                    item.gameObject.SetActive(false);
                }
                else
                {
                    item.gameObject.SetActive(true);
                    item.setCard(skill, BaseCard.CardType.Skill_Normal, false, _skillToolTip);
                }

                skillCount++;
            }

            // 일러스트
            _InfoCard.gameObject.SetActive(true);
            // The name label is passed to the illustration init together with the spine folder,
            // data and victory animation.
            _InfoCard.Init(monster._spineFolder, monster._spineData, ObjectSpine.Animation.victory, nameLabel);
            _InfoCard.SetScale(220.0f, 170.0f);

            // Exactly one of the On and Off lock icons is active, following _isLock.
            _TopLabelSet.Find("Lock").Find("On").gameObject.SetActive(_infoMonster._isLock);
            _TopLabelSet.Find("Lock").Find("Off").gameObject.SetActive(!_infoMonster._isLock);
        }
    }

    public MonsterList getMonsterList()
    {
        return _listScript;
    }

    /// <summary>
    /// Sets deploy skipping on in sell mode and off in detail mode, then re-sorts the list and
    /// redraws the detail panel.
    /// </summary>
    public void ListSwitch()
    {
        if (_isSell)
            _listScript.SetIsDeploySkip(true);
        else
            _listScript.SetIsDeploySkip(false);

        _listScript.onSortAndFilter(MonsterListSort.listFilter.max);
        UpdateSelectMonster();
    }

    public bool isSell()
    {
        return _isSell;
    }

    /// <summary>
    /// Routes every button by its GameObject name. Close and Exit leave sell mode when it is on,
    /// and close the popup only from detail mode.
    /// </summary>
    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Close") || btn.gameObject.name.Equals("Exit"))
        {
            if (_isSell)
            {
                OnSellBack();
            }
            else
            {
                PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
            }
        }
        else if (btn.gameObject.name.Equals("SellNow"))
        {
            // With nothing selected, SellNow only shows message 52735.
            if (0 < _listScript.GetSelectedDictionary().Count)
            {
                // 판매 금액
                int calcValue = 0;
                // Total price is the sum, over each selected monster with a design row, of its
                // sale price passed through CalcIndustryValue for Monster_Sell; rows with no
                // design entry add nothing.
                foreach (var item in _listScript.GetSelectedDictionary().Values)
                {
                    DesignMonster table = TableManager.Instance.GetMonster(item._designId);
                    if (table == null)
                    {
                        continue;
                    }

                    calcValue += Global.Instance.GetInventory().CalcIndustryValue(table._salePrice, DesignIndustry.FunctionType.Monster_Sell);
                }

                // 판매 팝업
                PopupBuySell popup = PopupManager.Instance.Show<PopupBuySell>(PopupManager.PopupType.BuySell, Define.PopupAnimation.Open, true);
                // Opens the buy/sell popup in monsterSell mode with that total.
                popup.InitPopup(PopupBuySell.eType.monsterSell, calcValue, 204);
                return;
            }
            InstanceMsg.Instance.AddMsg(TableManager.String(52735), InstanceMsg.Position.Center);
        }
        else if (btn.gameObject.name.Equals("SkillEnchant"))
        {
            if (null == _InfoCard)
            {
                return;
            }

            if (_infoMonster == null)
            {
                return;
            }

            PopupEnchantSkill popup = PopupManager.Instance.Show<PopupEnchantSkill>(PopupManager.PopupType.EnchantSkill, Define.PopupAnimation.Open, true);
            popup.InitPopup(_infoMonster);
        }
        else if (btn.gameObject.name.Equals("Enchant"))
        {
            if (null == _InfoCard)
            {
                return;
            }

            if (_infoMonster == null)
            {
                return;
            }

            // The enchant popup opens only when isNextEnchant allows it; otherwise message 53567
            // is shown at the top.
            if (_infoMonster.isNextEnchant())
            {
                PopupEnchant popup = PopupManager.Instance.Show<PopupEnchant>(PopupManager.PopupType.Enchant, Define.PopupAnimation.Open, true);
                popup.InitPopup(_infoMonster);
            }
            else
            {
                InstanceMsg.Instance.AddMsg(53567, InstanceMsg.Position.Top);
            }
        }
        else if (btn.gameObject.name.Equals("Sell"))
        {
            // 판매 탭으로 전환
            _btnSell.gameObject.SetActive(false);
            _isSell = true;

			// 리스트 해제 처리 분리
			_listScript.UpdateSeletedCardState(false);
			_listScript.GetSelectedDictionary().Clear();
			_listScript.setSelectedCount(_sellCount);
			_listScript.ChangeCardType(BaseCard.CardType.Monster_Inventory_SelectItem_Condition);
			ListSwitch();

			// Detail panel and the three action buttons are hidden while the sell panel is shown.
			_Info.gameObject.SetActive(false);
            _listSell.gameObject.SetActive(true);

            transform.Find("BookInfo").gameObject.SetActive(false);
            transform.Find("SkillEnchant").gameObject.SetActive(false);
            transform.Find("Enchant").gameObject.SetActive(false);

            // Draws the sell summary for the now empty selection, giving "0/60" and a price of 0.
            initSellList();
        }
        else if (btn.gameObject.name.Equals("Back"))
        {
            OnSellBack();
        }
		else if (btn.gameObject.name.Equals("Clear"))
        {
            // Clear withdraws the shown monster from where it is deployed, either a dungeon or an
            // essence defence.
            if (_infoMonster != null)
            {
                // 던전 처리 부분.
                Dungeon dungeon = Global.Instance._GameData._inventory.getMonsterDungeon(_infoMonster._idx);
                if (dungeon != null)
                {
                    // While the dungeon's event is running, withdrawal is refused with message
                    // 53545.
                    if (Global.Instance._GameData._inventory._dicDungeonEvent.ContainsKey(dungeon._idx))
                    {
                        DungeonEvent eventInfo = Global.Instance._GameData._inventory._dicDungeonEvent[dungeon._idx];
                        if (eventInfo.isEventTime())
                        {
                            InstanceMsg.Instance.AddMsg(TableManager.String(53545), InstanceMsg.Position.Center);
                            return;
                        }
                    }
                    // 던전 정복 처리.
                    {
                        WWWDeployDungeon www = WebConnector.Instance.Add<WWWDeployDungeon>();
                        www._inputParam._dungeonIdx = dungeon._idx;
                        www._inputParam._dungeonId = dungeon._dungeonId;
                        // Resends the dungeon lineup with only this monster's slot emptied; for
                        // example slots 11, 22, 33 with monster 22 become 11, 0, 33.
                        www._inputParam._monSlot1 = _infoMonster._idx == dungeon._monSlot1 ? 0 : dungeon._monSlot1;
                        www._inputParam._monSlot2 = _infoMonster._idx == dungeon._monSlot2 ? 0 : dungeon._monSlot2;
                        www._inputParam._monSlot3 = _infoMonster._idx == dungeon._monSlot3 ? 0 : dungeon._monSlot3;
                        www._inputParam._charSlot1 = dungeon._charSlot1;
                        www._reqButton = btn;
                        www.Req();

                        InstanceMsg.Instance.AddMsg(string.Format(TableManager.String(52741), _infoMonster.getName()), InstanceMsg.Position.Center);
                    }
                }
                else
                {
                    // 정복 처리 부분.                
                    Essence essence = Global.Instance.GetInventory().getMonsterEssence(_infoMonster._idx);
                    if (essence != null)
                    {
                        // 정복
                        DesignEssenceProduction produ = essence.GetDesignEssenceProduction();

                        // With no world holding this essence, a message box is shown and the list
                        // and panel are refreshed instead of sending a request.
                        World world = Global.Instance.GetInventory().GetWorldByEssenceIdx(essence._idx);

                        if (world == null)
                        {
                            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 102307); //"이미 계승이 완료된 몬스터 입니다."

                            // 갱신
                            getMonsterList().initList();
                            UpdateSelectMonster();

                            return;
                        }
                        _isEssenceChange = true;
                        WWWDeployEssence www = WebConnector.Instance.Add<WWWDeployEssence>();
                        www._inputParam._worldIdx = world._idx;
                        www._inputParam._worldId = world._worldId;
                        // Flags whether this monster is the essence's first manager slot, while
                        // the manager slot itself is resent unchanged.
                        www._inputParam._isManager = (essence._owner._manager._mngSlot1 == _infoMonster._idx ? true : false);
                        int ii = 0;
                        foreach (EssenceDefencer item in essence._owner._defencer)
                        {
                            // At most five defender entries are copied into the request arrays.
                            if (ii >= 5)
                                break;

                            // Only a monster defender entry whose slot matches this monster's
                            // idx is cleared. Every other entry is copied as is, so the rest of
                            // the defence lineup is kept.
                            if (true == item._isMon && item._defSlot == _infoMonster._idx)
                            {
                                www._inputParam._isMon[ii] = false;
                                www._inputParam._defSlot[ii] = 0;
                            }
                            else
                            {
                                www._inputParam._isMon[ii] = item._isMon;
                                www._inputParam._defSlot[ii] = item._defSlot;
                            }
                            ++ii;
                        }
                        www._inputParam._mngSlot1 = essence._owner._manager._mngSlot1;
                        www._reqButton = btn;
                        www.Req();

                        InstanceMsg.Instance.AddMsg(string.Format(TableManager.String(52741), TableManager.String(produ._name)), InstanceMsg.Position.Center);
                    }
                    else
                    {
                        // 갱신
                        getMonsterList().initList();
                        UpdateSelectMonster();
                    }
                }
            }
        }
        else if (btn.gameObject.name.Equals("BookInfo"))
        {
            if (_infoMonster != null)
            {
                PopupBookMonsterDetail popup = PopupManager.Instance.Show<PopupBookMonsterDetail>(PopupManager.PopupType.BookMonsterDetail, Define.PopupAnimation.Open, true);
                popup.InitPopup(_infoMonster._designId);
            }
        }
		// battle stat 추가.
		else if (btn.gameObject.name.Equals("On"))
		{			
			// The "On" button opens the battle stat tooltip for the shown monster, which may be
			// null.
			_battleStatToolTip.show(this._infoMonster);

		}
		else if (btn.gameObject.name.Equals("Lock"))
        {
            if (null == _InfoCard || _infoMonster == null)
            {
                return;
            }

            // Locking is sent at once; unlocking first asks for confirmation, and UnLock handles
            // the answer.
            if (!_infoMonster._isLock)
            {
                WWWLockMonster www = WebConnector.Instance.Add<WWWLockMonster>();
                www._inputParam._Idx = _infoMonster._idx;
                www._inputParam._type = LockMonsterParamInput.eType.eLock;
                www.Req();
            }
            else
            {
                // 팝업 연출
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 52796, UnLock);
            }


        }

    }

    /// <summary>
    /// Callback of the two-button unlock box: only a button named "Yes" sends the unlock request,
    /// and the box is closed on every answer.
    /// </summary>
    void UnLock(GameObject obj, UIButton btn)
    {
        if (_infoMonster != null)
        {
            if (btn.gameObject.name.Equals("Yes"))
            {
                WWWLockMonster www = WebConnector.Instance.Add<WWWLockMonster>();
                www._inputParam._Idx = _infoMonster._idx;
                www._inputParam._type = LockMonsterParamInput.eType.eUnLock;
                www.Req();
            }
        }

        MsgBox.Instance.Close(obj);
    }

    /// <summary>
    /// Rebuilds _sellList from the list's selected monsters, skipping null entries and entries
    /// without a design row, and sums their sale prices the same way SellNow does. It then writes
    /// "count/60" and the price, and sets up the wrap grid with 60 / 3 = 20 rows that
    /// UpdateSellList fills.
    /// </summary>
    public void initSellList()
    {
        int calcValue = 0;

        _sellList.Clear();
        // ToList takes a copy of the selection before iterating over it.
        foreach (var item in _listScript.GetSelectedDictionary().Values.ToList())
        {
            if (item == null)
            {
                continue;
            }

            DesignMonster table = TableManager.Instance.GetMonster(item._designId);
            if (table == null)
            {
                continue;
            }

            calcValue += Global.Instance.GetInventory().CalcIndustryValue(table._salePrice, DesignIndustry.FunctionType.Monster_Sell);
            _sellList.Add(item as Monster);
        }

        _listSell.Find("TopLabel").Find("ListCount").Find("Label").GetComponent<UILabel>().text = string.Format("{0}/{1}", _sellList.Count, _sellCount);
        _listSell.Find("TopLabel").Find("Price").Find("Label").GetComponent<UILabel>().text = string.Format("{0:N0}", calcValue);

        // 그리드 갱신
        int wrapItemCount = _sellCount / 3;
        UIScrollView scrollView = _listSell.Find("ScrollView").GetComponent<UIScrollView>();
        Util.SetupWrapContentItem(scrollView, _listSell.Find("Row").gameObject, wrapItemCount, UpdateSellList);
        if (6 >= _sellCount)
        {
            scrollView.enabled = false;
        }
    }
    /// <summary>
    /// Fills one wrap row of three cards. Mathf.Abs maps a negative realIndex to the same row as
    /// its positive value, and the row's first card index is row × 3; for example realIndex -4
    /// fills cards 12, 13 and 14. Positions at or beyond _sellList.Count get null data.
    /// </summary>
    void UpdateSellList(GameObject obj, int wrapIndex, int realIndex)
    {
        int tempIndex = Mathf.Abs(realIndex);
        int cardIndex = tempIndex * 3;

        obj.name = tempIndex.ToString();

        Transform nowRow = null;
        for (int i = 0; i < 3; i++)
        {
            nowRow = obj.transform.GetChild(i);
            // Row and card objects are renamed after their row and card indexes each time they are
            // reused.
            nowRow.name = Convert.ToString(cardIndex + i);

            MonsterCard card = nowRow.GetComponent<MonsterCard>();

            Monster data = null;
            if (cardIndex + i < _sellList.Count)
            {
                data = _sellList[(cardIndex + i)];
            }
            card.setCard(data, BaseCard.CardType.Monster_Sell_Selected);
        }
    }

    /// <summary>
    /// Clicking a card in the sell row passes its monster idx back to the main list; if the idx is
    /// then in the selected dictionary, it is released from it.
    /// </summary>
    void SelectSellMonster(UIButton btn)
    {
        MonsterCard card = btn.GetComponent<MonsterCard>();
        if (null != card)
        {
            if (null != card._data)
            {
				_listScript.SelectListFromObjectIdx(card._data._idx);
				if (card._data != null)
				{
					if (_listScript.GetSelectedDictionary().ContainsKey(card._data._idx))
					{
						_listScript.releaseSeletedCard(card._data._idx);
					}
				}
            }
        }
    }

    /// <summary>
    /// Sends the selected monsters to the delete check, which calls OnSellConfirm with the result.
    /// </summary>
    public void OnSell()
    {
        // 판매 확인 팝업 처리
        CheckDeleteObject.Check(_listScript.GetSelectedDictionary().Values.ToList(), null, OnSellConfirm);
    }
    /// <summary>
    /// On confirm, sends the selected dictionary's keys, the monster idx values, as the sell list.
    /// </summary>
    public void OnSellConfirm(bool result)
    {
        if (result)
        {
            WWWSellMonster www = WebConnector.Instance.Add<WWWSellMonster>();
            www._inputParam._listData.AddRange(_listScript.GetSelectedDictionary().Keys);
            www.Req();
        }
    }

    /// <summary>
    /// Returns to detail mode: clears the shown monster and the selection, sets the cap back to 1,
    /// restores the normal card type and clears the sell grid's Col children. It then shows either
    /// the NoMonster panel or the info panel, depending on whether the inventory lookup returns any
    /// monster.
    /// </summary>
    public void OnSellBack()
    {
        _isSell = false;
		_infoMonster = null;

		_listScript.setSelectedCount(1);
        _listScript.UpdateSeletedCardState(false); // SellMode 아닐 때 처리 분리
        _listScript.GetSelectedDictionary().Clear();
		_listScript.ChangeCardType(BaseCard.CardType.Monster_Inventory_SelectItem);
		ListSwitch();

        NGUITools.DestroyChildren(_listSell.Find("ScrollView").Find("Col"));

        _Info.gameObject.SetActive(true);
        _listSell.gameObject.SetActive(false);


        _btnSell.gameObject.SetActive(true);
        transform.Find("BookInfo").gameObject.SetActive(true);
        transform.Find("SkillEnchant").gameObject.SetActive(true);
        transform.Find("Enchant").gameObject.SetActive(true);

        // With no monster in the inventory, the info panel and every button that leads to selling
        // or enchanting are hidden.
        if (1 > Global.Instance.GetInventory().getMonsterList(Inventory.MonsterListSort.None, 1, 1).Count)
        {
            transform.Find("NoMonster").gameObject.SetActive(true);
            transform.Find("Prefab_Info").gameObject.SetActive(false);

            // 팝업에서 판매로 이동할 수 있는 부분 차단하기.
            transform.Find("Sell").gameObject.SetActive(false);
            transform.Find("BookInfo").gameObject.SetActive(false);
            transform.Find("SkillEnchant").gameObject.SetActive(false);
            transform.Find("Enchant").gameObject.SetActive(false);
        }
        else
        {
            transform.Find("NoMonster").gameObject.SetActive(false);
            transform.Find("Prefab_Info").gameObject.SetActive(true);

            transform.Find("Sell").gameObject.SetActive(true);
            transform.Find("BookInfo").gameObject.SetActive(true);
            transform.Find("SkillEnchant").gameObject.SetActive(true);
            transform.Find("Enchant").gameObject.SetActive(true);


            // 임시 코드로 추가함, 처음 선택시 몬스터 지역 표시 안됨.
            _listScript.Invoke("FirstCardSelect", 0.21f);
        }
    }
}
