/*
 * Builds a two-tab town statistics popup: a facility graph of supply against adventurer demand
 * with total profit, and a list of visiting adventurers with the facilities they use. The static
 * Calculation derives everything from the inventory: each active dungeon's adventurer demand,
 * drawn from base and monster slot pools and capped by dungeon size, is summed into the shared
 * _town; facility supply then gets character skill bonuses, and demand, state, profit and
 * _shortageFacilityList follow. InitPopup runs Calculation, then UpdateFacility and
 * UpdateAdventurer, which read the static _town, and only then UpdateTab, which needs the scroll
 * view that UpdateAdventurer stores. Update polls each frame to toggle the graph's scroll arrows.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupTownStatInfo : PopupBase
{
    /// <summary>
    /// Parent of the facility tab's contents; InitPopup looks it up by child name and every later
    /// method dereferences it, so InitPopup must run first.
    /// </summary>
    [EditorLabel]
    private Transform _facilityRoot = null;
    [EditorLabel]
    private Transform _adventurerRoot = null;
    /// <summary>
    /// Assigned by UpdateAdventurer rather than by InitPopup's lookups; UpdateTab calls
    /// ResetPosition on it, so UpdateAdventurer must run before any UpdateTab.
    /// </summary>
    [EditorLabel]
    private UIScrollView _advScrollView = null;

    public enum eTab
    {
        none,
        facility,
        adventurer
    }
    /// <summary>
    /// Currently shown tab; UpdateArrow reads it every frame to hide the arrows outside the
    /// facility tab.
    /// </summary>
    private eTab _tab;

    /// <summary>
    /// Holds the profit label's original text, captured on the first UpdateFacility, so later calls
    /// format from that template instead of from already formatted text.
    /// </summary>
    private string _profitFormat = string.Empty;

    //---------------------------------------------------------------------------
    public const int _graphPixelSize = 300;
    /// <summary>
    /// Largest demand or supply among type 1 facilities, floored at 10; it is the full scale of the
    /// graph.
    /// </summary>
    private int _maxDemandPoint;
    /// <summary>
    /// Pixels per demand point, _graphPixelSize divided by _maxDemandPoint, e.g. 300 / 25 = 12.
    /// </summary>
    private float _pointPixel;
    /// <summary>
    /// Demand count for one adventurer type, stored in dictionaries keyed by the same _index.
    /// </summary>
    public class Adventurer
    {
        public int _index;
        public int _demand;
    }
    /// <summary>
    /// One owned dungeon paired with the adventurer demands Calculation gave it after capping by
    /// dungeon size.
    /// </summary>
    public class MyDungeon
    {
        public Dungeon _data = new Dungeon();
        public Dictionary<int, Adventurer> _adventurer = new Dictionary<int, Adventurer>();
    }
    /// <summary>
    /// Static results of Calculation, rebuilt on each call and shared by every popup instance and
    /// any other reader of these fields.
    /// </summary>
    public static List<MyDungeon> _dungeonList = null;
    /// <summary>
    /// Town-wide totals: adventurer demand summed over all dungeons, supply, demand and profit per
    /// facility id, and the characters whose skills adjust supply and profit.
    /// </summary>
    public class MyTown
    {
        //town情報
        public List<Town> _data = new List<Town>();
        public List<BaseObject> _character = new List<BaseObject>();
        //中身
        public Dictionary<int, Adventurer> _adventurer = new Dictionary<int, Adventurer>();
        /// <summary>
        /// Keyed by facility id; the sorted order sets the order of graph bars and of the profit
        /// loop.
        /// </summary>
        public SortedDictionary<int, FacilityReportTownPramOutPutData> _facility = new SortedDictionary<int, FacilityReportTownPramOutPutData>();
        /// <summary>
        /// Supply of each facility before character skill bonuses.
        /// </summary>
        public SortedDictionary<int, int> _facilityBaseSupply = new SortedDictionary<int, int>();
        /// <summary>
        /// 施設が活動できるか(冒険者が足りてるか)
        /// </summary>
        public bool IsActiveFacilitySpecial(DesignFacility designFacility)
        {
            // Reads the static PopupTownStatInfo._town, not the MyTown it is called on. Returns
            // false as soon as a needed adventurer is absent or its total demand is below the
            // required count; with no requirements it returns true.
            Adventurer adventurer = null;
            foreach (KeyValuePair<int, int> adv in designFacility._needAdventurer)
            {
                //冒険者を持っていない
                if (!PopupTownStatInfo._town._adventurer.TryGetValue(adv.Key, out adventurer))
                    return false;

                //冒険者が足りていない
                if (adv.Value > adventurer._demand)
                    return false;
            }

            return true;
        }
    };
    public static MyTown _town = null;

    /// <summary>
    /// Facilities whose state has a positive _stateDescription, keyed by localized facility name;
    /// filled at the end of Calculation.
    /// </summary>
    public static Dictionary<string, DesignFacilityState> _shortageFacilityList = null;

    /// <summary>
    /// Scroll span of the facility graph; UpdateArrow compares the background position against
    /// _basePos and _basePos minus this value.
    /// </summary>
    private int _width = 0;
    [EditorLabel]
    private Transform _background = null;
    /// <summary>
    /// Optional; if either arrow or _background is missing, UpdateArrow does nothing.
    /// </summary>
    private GameObject _leftArrow = null;
    private GameObject _rightArrow = null;
    [EditorLabel]
    private int _basePos = 6;

    //---------------------------------------------------------------------------

    public void InitPopup()
    {
        // 初期化
        {
            // Order matters: the roots are found, Calculation fills the static data, the graph and
            // visitor lists are built from it, and UpdateTab runs last because it uses the scroll
            // view UpdateAdventurer assigns.
            _facilityRoot = transform.Find("ManageRoot");
            _adventurerRoot = transform.Find("VisitorRoot");
        }

        // 計算
        Calculation();

        {
            _background = _facilityRoot.Find("ScrollView");
            // Works out to 120 per facility minus 1136; for 12 facilities it is 1440 - 1136 = 304.
            // It counts every facility entry, including ones the graph does not draw.
            _width = (175 - 55) * PopupTownStatInfo._town._facility.Count - 1150 + 14;
            // Arrows are looked up softly; a missing one stays null and turns UpdateArrow into a
            // no-op.
            Transform root = _facilityRoot.Find("LeftArrow");
            if (null != root)
            {
                _leftArrow = root.gameObject;
            }
            root = _facilityRoot.Find("RightArrow");
            if (null != root)
            {
                _rightArrow = root.gameObject;
            }
        }

        // 表示をまとめて更新.
        UpdateFacility();
        UpdateAdventurer();
        //---------------------------------
        UpdateTab(eTab.facility);
    }

    public void UpdateTab(eTab tab)
    {
        // Each tab's On and Off sprites are toggled opposite to each other, and each content root
        // is shown only for its own tab.
        _tab = tab;
        // loungeInfo切り替わり.
        transform.Find("InfoTab").Find("On").gameObject.SetActive(_tab == eTab.facility);
        transform.Find("InfoTab").Find("Off").gameObject.SetActive(_tab != eTab.facility);

        // みはり所.
        _facilityRoot.gameObject.SetActive(_tab == eTab.facility);

        // 宿泊者.
        transform.Find("VisitorTob").Find("On").gameObject.SetActive(_tab == eTab.adventurer);
        transform.Find("VisitorTob").Find("Off").gameObject.SetActive(_tab != eTab.adventurer);

        // lounge.
        _adventurerRoot.gameObject.SetActive(_tab == eTab.adventurer);

        // The visitor list scroll is reset on every tab change, whichever tab is chosen.
        _advScrollView.ResetPosition();
    }

    /// <summary>
    /// みはり所の値を更新.
    /// </summary>
    public void UpdateFacility()
    {
        //とりあえずここで最大値の計算。
        _maxDemandPoint = 0;
        // First pass finds the graph scale from type 1 facilities only, using both demand and
        // supply so neither the bar nor the demand marker runs past 300 pixels.
        foreach (KeyValuePair<int, FacilityReportTownPramOutPutData> tf in PopupTownStatInfo._town._facility)
        {
            DesignFacility fdata = TableManager.Instance.GetFacility(tf.Value._index);
            if (fdata._type != 1)
                continue;

            if (_maxDemandPoint < tf.Value._demand)
                _maxDemandPoint = tf.Value._demand;

            if (_maxDemandPoint < tf.Value._supply)
                _maxDemandPoint = tf.Value._supply;
        }
        // The floor of 10 keeps small values from filling the whole graph and keeps the division
        // below away from zero.
        if (_maxDemandPoint < 10)
            _maxDemandPoint = 10;

        _pointPixel = _graphPixelSize / (float)_maxDemandPoint;

        //--------------------------

        TargetLine lastLine = null;

        // Each drawn facility gets a bar from the provide prefab and a connecting line from the
        // demand prefab, both added as children of the same grid.
        GameObject graph_ProvidePrefab = ResManager.GetObject("Prefab/Object/", "Prefab_FacilityProvideGraph");
        GameObject graph_DemendPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_FacilityDemendGraph");

        UIScrollView scrollview = _facilityRoot.Find("ScrollView").GetComponent<UIScrollView>();
        UIGrid grid = scrollview.transform.Find("Grid").GetComponent<UIGrid>();

        //建物のループ
        foreach (KeyValuePair<int, FacilityReportTownPramOutPutData> tf in PopupTownStatInfo._town._facility)
        {
            //どちらもゼロだった場合表示しない
            if (0 >= tf.Value._supply && 0 >= tf.Value._demand)
                continue;

            // Facilities not of type 1 get no bar here, even though Calculation may have given
            // them demand.
            DesignFacility fdata = TableManager.Instance.GetFacility(tf.Value._index);
            if (fdata._type != 1)
                continue;

            // The state sprite and label come from the table entry chosen by the demand and supply
            // pair.
            DesignFacilityState fstate = TableManager.Instance.GetFacilityState(tf.Value._demand, tf.Value._supply);

            //---------------

            GameObject setObj = NGUITools.AddChild(grid.gameObject, graph_ProvidePrefab);

            //施設名
            UILabel label = setObj.transform.Find("FacilityLabel").GetComponent<UILabel>();
            label.text = TableManager.String(fdata._name);

            //施設の状態
            UISprite provide = setObj.transform.Find("ProvideInfo").GetComponent<UISprite>();
            provide.atlas = ResManager.GetAtlas(fstate._folder, fstate._atlas); ;
            provide.spriteName = fstate._image;
            label = provide.transform.Find("Label").GetComponent<UILabel>();
            label.text = TableManager.String(fstate._name);

            //施設アイコン
            UISprite icon = setObj.transform.Find("Icon").GetComponent<UISprite>();
            icon.atlas = ResManager.GetAtlas(fdata._folder, fdata._atlas); ;
            icon.spriteName = fdata._image;

            //-------------- 施設の大きさ
            Transform graph = setObj.transform.Find("FacilityGraph");

            //施設図Bar
            UISlider bar = graph.Find("FacilitySlider").GetComponent<UISlider>();
            // Bar fill is supply over the scale, e.g. supply 20 with scale 25 gives 0.8.
            bar.value = tf.Value._supply / (float)_maxDemandPoint;
            // An empty child marks the demand height: demand 15 at 12 pixels per point sits at y =
            // 180.
            GameObject line = NGUITools.AddChild(graph.gameObject);
            line.name = "demandPos";
            line.transform.localPosition = new Vector3(0, _pointPixel * tf.Value._demand, 0);

            //-----------

            GameObject lineObj = NGUITools.AddChild(grid.gameObject, graph_DemendPrefab);

            // Each new line first points at its own marker; the next drawn facility then redirects
            // the previous line to its marker, so the lines join consecutive demand heights.
            TargetLine demandLine = lineObj.GetComponent<TargetLine>();
            demandLine._formRoot = setObj.transform;
            demandLine._form = line.transform;

            demandLine._targetRoot = setObj.transform;
            demandLine._target = line.transform;

            if (lastLine != null)
            {
                lastLine._targetRoot = setObj.transform;
                lastLine._target = line.transform;
            }
            // After the loop the last line still points at its own marker; it is destroyed unless
            // _facility holds exactly one entry, a count that includes skipped facilities.
            lastLine = demandLine;
        }

        //lastLineは一個でいい
        if (lastLine != null && 1 != PopupTownStatInfo._town._facility.Count)
            GameObject.Destroy(lastLine.gameObject);

        // The grid is enabled only after all children exist, so it lays them out in one pass
        // before the scroll view is reset.
        grid.enabled = true;
        scrollview.ResetPosition();

        // With fewer than 10 facility entries scrolling is disabled; UpdateArrow uses the same
        // threshold to hide the arrows.
        if (10 > PopupTownStatInfo._town._facility.Count)
        {
            scrollview.enabled = false;
        }
        else
        {
            scrollview.enabled = true;
        }

        // 施設の利益
        double profit = 0;

        {
            // The shown profit is rebuilt from each facility's _profit with industry, union and
            // character skill modifiers, rather than taking _profit as is.
            List<DesignSkillFunction> skillfunctions = new List<DesignSkillFunction>();
            foreach (KeyValuePair<int, FacilityReportTownPramOutPutData> tf in PopupTownStatInfo._town._facility)
            {
                // _profit is divided by the REPORT_GOLDBALANCE config value parsed as an int; e.g.
                // 5000 with a value of 10 gives 500.
                double sum = (double)tf.Value._profit / int.Parse(TableManager.Instance.GetGameConfig("REPORT_GOLDBALANCE"));
                double sum2 = sum;

                // CalcIndustryValue replaces sum2 instead of adding to it and receives the
                // truncated sum; the union bonus is then added on top.
                sum2 = Global.Instance.GetInventory().CalcIndustryValue(
                    (int)sum, DesignIndustry.FunctionType.TownFacility, tf.Value._index
                    );
                sum2 += UnionManager.CalcUnionBonusValue(
                    (int)sum, DesignUnionLevel.FunctionType.Facility_Gold, tf.Value._index);

                //キャラクター
                foreach (BaseObject baseObject in _town._character)
                {
                    if (baseObject == null) continue;
                    Character p = baseObject as Character;
                    if (p == null) continue;

                    {
                        // Skills not from items scale with getTransport(): the bonus is sum ×
                        // (value − 1) × transport / 100, e.g. 500 × 0.2 × 50 / 100 = 50.
                        skillfunctions = Character.GetSkillExceptItem(p, DesignSkill.eSkill.deploy_facility_profit);
                        foreach (DesignSkillFunction skillfunction in skillfunctions)
                        {
                            sum2 += sum * (skillfunction.getValue() - 1) * p.getTransport() / 100d;
                        }
                    }
                    {
                        // Item-granted skills add the full sum × (value − 1) with no transport
                        // factor.
                        skillfunctions = Character.GetSkillByItem(p, DesignSkill.eSkill.deploy_facility_profit);
                        foreach (DesignSkillFunction skillfunction in skillfunctions)
                        {
                            sum2 += sum * (skillfunction.getValue() - 1);
                        }
                    }
                    {
                        // The condition variants are filtered by facility id and divide by 20
                        // instead of 100.
                        skillfunctions = Character.GetSkillExceptItem(p, DesignSkill.eSkill.deploy_facility_profit_condition, tf.Value._index);
                        foreach (DesignSkillFunction skillfunction in skillfunctions)
                        {
                            sum2 += sum * (skillfunction.getValue() - 1) * p.getTransport() / 20d;
                        }
                    }
                    {
                        skillfunctions = Character.GetSkillByItem(p, DesignSkill.eSkill.deploy_facility_profit_condition, tf.Value._index);
                        foreach (DesignSkillFunction skillfunction in skillfunctions)
                        {
                            sum2 += sum * (skillfunction.getValue() - 1);
                        }
                    }
                }

                // Each facility's total is truncated before it is added, so fractions are dropped
                // per facility, not once at the end.
                profit += (int)System.Math.Truncate(sum2);
            }
        }

        UILabel pro = _facilityRoot.Find("Income").Find("NowProfit").GetComponent<UILabel>();
        if (string.IsNullOrEmpty(_profitFormat))
        {
            _profitFormat = pro.text;
        }
        pro.text = string.Format(
            _profitFormat,
            (int)System.Math.Truncate(profit));
    }

    public void UpdateAdventurer()
    {
        // 人が訪れる施設.
        List<int> outPutTownFacility = new List<int>();
        // Distinct facility ids the town owns; a visitor's facility slot shows the ok sprite only
        // when its id is in this list.
        List<Town> MyTown = Global.Instance.GetInventory().GetTownFacilityList();
        // 出力される施設リストを取得.
        foreach (Town town in MyTown)
        {
            if (outPutTownFacility.Contains(town._facilityId)) continue;
            outPutTownFacility.Add(town._facilityId);
        }

        // 冒険者表示.
        GameObject advInfoPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_VisitorInfoSet");

        UIScrollView scrollview = _adventurerRoot.Find("ScrollView").GetComponent<UIScrollView>();
        UIGrid grid = scrollview.transform.Find("VisitorInfoSet").GetComponent<UIGrid>();
        _advScrollView = scrollview;

        // These two sprites serve as templates; their atlas and sprite name are copied onto each
        // facility slot.
        UISprite okSprite = _adventurerRoot.Find("Desc").Find("IsFacility").GetComponent<UISprite>();
        UISprite noSprite = _adventurerRoot.Find("Desc").Find("NoFacility").GetComponent<UISprite>();

        //（working、demand）。
        List<int> facilityList = null;

        //冒険者のループ
        foreach (KeyValuePair<int, PopupTownStatInfo.Adventurer> ta in PopupTownStatInfo._town._adventurer)
        {
            // Visitors with zero demand get no row.
            if (0 >= ta.Value._demand) continue;

            DesignAdventurer adata = TableManager.Instance.GetAdventurer(ta.Key);

            //生成
            GameObject setObj = NGUITools.AddChild(grid.gameObject, advInfoPrefab);

            //冒険者名前
            UILabel label = setObj.transform.Find("Name").GetComponent<UILabel>();
            label.text = TableManager.String(adata._name);
            //ゴールド
            label = setObj.transform.Find("Count").GetComponent<UILabel>();
            label.text = string.Format("{0}", ta.Value._demand);

            //-------------------
            Transform panel = setObj.transform.Find("FacilitySet");

            //利用している施設
            facilityList = new List<int>(adata._demandFacilityList.Keys);
            // The prefab has six slots named 1 to 6; a visitor's demand facilities fill them in
            // key order, any beyond six are not shown, and unused slots are hidden.
            for (int i = 1; i <= 6; i++)
            {
                Transform parts = panel.Find(string.Format("{0}", i));

                //名前
                if (i <= facilityList.Count)
                {
                    parts.gameObject.SetActive(true);

                    DesignFacility fdata = TableManager.Instance.GetFacility(facilityList[i - 1]); //施設情報設定
                    if (outPutTownFacility.Contains(fdata._index))
                    {
                        UISprite icon = parts.GetComponent<UISprite>();
                        icon.atlas = okSprite.atlas;
                        icon.spriteName = okSprite.spriteName;
                    }
                    else
                    {
                        UISprite icon = parts.GetComponent<UISprite>();
                        icon.atlas = noSprite.atlas;
                        icon.spriteName = noSprite.spriteName;
                    }

                    label = parts.Find("Label").GetComponent<UILabel>();
                    label.text = TableManager.String(fdata._name);
                }
                else
                {
                    parts.gameObject.SetActive(false);
                }
            }
        }

        // The grid is enabled after all rows exist so it lays them out once.
        grid.enabled = true;
    }

    //---------------------------------------------------------------
    public static void Calculation()
    {
        // Clears and drops the previous static results so each call rebuilds them from the current
        // inventory.
        if (PopupTownStatInfo._dungeonList != null)
        {
            PopupTownStatInfo._dungeonList.Clear();
            PopupTownStatInfo._dungeonList = null;
        }
        if (PopupTownStatInfo._town != null)
        {
            PopupTownStatInfo._town = null;
        }
        if (PopupTownStatInfo._shortageFacilityList != null)
        {
            PopupTownStatInfo._shortageFacilityList.Clear();
            PopupTownStatInfo._shortageFacilityList = null;
        }

        //ダンジョン生産分リスト
        PopupTownStatInfo._dungeonList = new List<MyDungeon>();
        foreach (Dungeon dungeon in Global.Instance._GameData._inventory.getDungeonList())
        {
            MyDungeon wDungeon = new MyDungeon();
            wDungeon._data = dungeon;

            PopupTownStatInfo._dungeonList.Add(wDungeon);
        }

        //タウン供給分リスト
        PopupTownStatInfo._town = new MyTown();
        PopupTownStatInfo._town._data.AddRange(Global.Instance.GetInventory().GetTownFacilityList());

        //ダンジョンの計算
        // 不足施設一覧用.
        PopupTownStatInfo._shortageFacilityList = new Dictionary<string, DesignFacilityState>();
        // Dungeons with an event for which isEventTime(true) is true contribute no adventurers.
        foreach (MyDungeon mydungeon in PopupTownStatInfo._dungeonList)
        {
            // 研究中は省く.
            if (Global.Instance.GetInventory()._dicDungeonEvent.ContainsKey(mydungeon._data._idx))
            {
                DungeonEvent dungeonEvent = Global.Instance.GetInventory()._dicDungeonEvent[mydungeon._data._idx];
                if (dungeonEvent.isEventTime(true))
                    continue;
            }

            DesignDungeon dunData = TableManager.Instance.GetDungeon(mydungeon._data._dungeonId);

            //Adventurerの計算
            int size = dunData._size + dunData._growSize * mydungeon._data._extend;
            // Size and style both grow with the extension count, e.g. _size 4, _growSize 2 and
            // _extend 1 give 6. Style sets the base adventurer pool; size caps the dungeon's final
            // total.
            int capacity = size;
            int style = dunData._style + (dunData._growStyle * mydungeon._data._extend);
            int group = style;

            //順序だてるためにディクショナリを利用しているため
            //リストと構造が違う。
            SortedDictionary<int, PopupTownStatInfo.Adventurer> mydungeonAdv = new SortedDictionary<int, PopupTownStatInfo.Adventurer>();

            //基礎部分
            {
                //ダンジョン組込冒険者枠分
                int remain = group;
                // Base slots go to the dungeon's listed adventurers in order, each taking the
                // smaller of its listed count and what remains; e.g. style 5 with counts 3 and 4
                // gives 3 and 2, and later entries get nothing.
                foreach (KeyValuePair<int, int> pair in dunData._adventurerList)
                {
                    if (1 > remain)
                        break;

                    PopupTownStatInfo.Adventurer localAD = new PopupTownStatInfo.Adventurer();
                    localAD._index = pair.Key;
                    if (pair.Value <= remain)
                        localAD._demand = pair.Value;
                    else
                        localAD._demand = remain;

                    remain -= localAD._demand;

                    mydungeonAdv.Add(localAD._index, localAD);
                }
            }

            //モンスター編成分
            //ダンジョンに配置されているモンスター
            List<Monster> monster_list = new List<Monster>();
            Monster monster = null;
            // Empty slots (id 0 or less) and ids GetMonsterData cannot resolve are left out.
            if (0 < mydungeon._data._monSlot1)
            {
                monster = Global.Instance._GameData._inventory.GetMonsterData(mydungeon._data._monSlot1);
                if (monster != null) monster_list.Add(monster);
            }
            if (0 < mydungeon._data._monSlot2)
            {
                monster = Global.Instance._GameData._inventory.GetMonsterData(mydungeon._data._monSlot2);
                if (monster != null) monster_list.Add(monster);
            }
            if (0 < mydungeon._data._monSlot3)
            {
                monster = Global.Instance._GameData._inventory.GetMonsterData(mydungeon._data._monSlot3);
                if (monster != null) monster_list.Add(monster);
            }

            // Each placed monster adds its own pool on top of the base pool; group is reused here
            // to hold that monster's pool.
            foreach (Monster mon in monster_list)
            {
                if (mon == null) continue;
                DesignMonsterConditionPenalty DmgPenalty = mon.GetDesignMonsterConditionPenalty(mydungeon._data);
                DesignMonster monData = mon.getDesignData();

                group = 0;
                int tmpTraf = 0;
                // The pool starts at the monster's max value, plus the popular bonus when
                // isPopularMonster is true.
                tmpTraf = monData._maxAdventurerValue;
                if (Global.Instance.GetInventory().isPopularMonster(monData._index))
                    tmpTraf += monData._maxAdventurerPopularValue;

                // The penalty is scaled by 10000 and 0.005 is added before truncation: pool 8 with
                // penalty 7500 gives 6.005, so 6.
                group = (int)System.Math.Truncate((tmpTraf * DmgPenalty._penalty / 10000d) + (double)0.005);

                //ダンジョン組込冒険者枠分
                int remain = group;
                {
                    // An adventurer already in the dictionary is removed and re-added with the
                    // extra demand added, since the same key cannot be added twice.
                    foreach (KeyValuePair<int, int> pair in monData._adventurerList)
                    {
                        if (1 > remain)
                            break;

                        PopupTownStatInfo.Adventurer localAD = new PopupTownStatInfo.Adventurer();
                        localAD._index = pair.Key;
                        localAD._demand = 0;

                        if (mydungeonAdv.ContainsKey(localAD._index))
                        {
                            mydungeonAdv.TryGetValue(pair.Key, out localAD);
                            mydungeonAdv.Remove(pair.Key);
                        }

                        if (pair.Value <= remain)
                        {
                            localAD._demand += pair.Value;
                            remain -= pair.Value;
                        }
                        else
                        {
                            localAD._demand += remain;
                            remain -= remain;
                        }

                        mydungeonAdv.Add(localAD._index, localAD);
                    }
                }


                //人気のダンジョンの冒険者枠分
                if (Global.Instance._GameData._inventory.isPopularMonster(monData._index))
                {
                    // The popular list draws on what remains of the same pool after the regular
                    // list, not on a separate pool.
                    foreach (KeyValuePair<int, int> pair in monData._popularAdventurerList)
                    {
                        if (1 > remain)
                            break;

                        PopupTownStatInfo.Adventurer localAD = new PopupTownStatInfo.Adventurer();
                        localAD._index = pair.Key;
                        localAD._demand = 0;

                        if (mydungeonAdv.ContainsKey(localAD._index))
                        {
                            mydungeonAdv.TryGetValue(pair.Key, out localAD);
                            mydungeonAdv.Remove(pair.Key);
                        }

                        if (pair.Value <= remain)
                        {
                            localAD._demand += pair.Value;
                            remain -= pair.Value;
                        }
                        else
                        {
                            localAD._demand += remain;
                            remain -= remain;
                        }

                        mydungeonAdv.Add(localAD._index, localAD);
                    }
                }
            }

            //---------------------------------------

            //ここから下は全部共通といいたい所
            //--------------------------------------
            //足りてる分を反映してデータをつくる
            {
                // Caps the dungeon's total demand at capacity, going through adventurer ids in
                // ascending order; e.g. capacity 6 with demands 3, 2 and 4 becomes 3, 2 and 1, and
                // later ids get nothing.
                int remain = capacity;
                foreach (KeyValuePair<int, PopupTownStatInfo.Adventurer> pair in mydungeonAdv)
                {
                    if (1 > remain)
                        break;

                    PopupTownStatInfo.Adventurer localAdv = new PopupTownStatInfo.Adventurer();
                    localAdv._index = pair.Value._index;
                    if (pair.Value._demand <= remain)
                        localAdv._demand = pair.Value._demand;
                    else
                        localAdv._demand = remain;

                    remain -= localAdv._demand;

                    mydungeon._adventurer.Add(localAdv._index, localAdv);

                    //--------
                    //タウンの対象のメンバー情報を作成
                    //--------
                    Adventurer adv = new Adventurer();
                    adv._index = localAdv._index;
                    adv._demand = 0;

                    // The capped demand is summed per adventurer id into the town totals across
                    // all dungeons, again by removing and re-adding.
                    if (_town._adventurer.ContainsKey(adv._index))
                    {
                        _town._adventurer.TryGetValue(adv._index, out adv);
                        _town._adventurer.Remove(adv._index);
                    }

                    adv._demand += localAdv._demand;

                    _town._adventurer.Add(adv._index, adv);
                }
            }
        }


        //-------------------------
        _town._character.Clear();
        Character character = null;
        // Up to ten town character slots; a slot counts when its id is positive and
        // GetCharacterData finds a character.
        if (0 < Global.Instance._GameData._inventory.GetTownState(true)._charSlot1)
        {
            character = Global.Instance._GameData._inventory.GetCharacterData(Global.Instance._GameData._inventory.GetTownState(true)._charSlot1);
            if (character != null) _town._character.Add(character);
        }
        if (0 < Global.Instance._GameData._inventory.GetTownState(true)._charSlot2)
        {
            character = Global.Instance._GameData._inventory.GetCharacterData(Global.Instance._GameData._inventory.GetTownState(true)._charSlot2);
            if (character != null) _town._character.Add(character);
        }
        if (0 < Global.Instance._GameData._inventory.GetTownState(true)._charSlot3)
        {
            character = Global.Instance._GameData._inventory.GetCharacterData(Global.Instance._GameData._inventory.GetTownState(true)._charSlot3);
            if (character != null) _town._character.Add(character);
        }
        if (0 < Global.Instance._GameData._inventory.GetTownState(true)._charSlot4)
        {
            character = Global.Instance._GameData._inventory.GetCharacterData(Global.Instance._GameData._inventory.GetTownState(true)._charSlot4);
            if (character != null) _town._character.Add(character);
        }
        if (0 < Global.Instance._GameData._inventory.GetTownState(true)._charSlot5)
        {
            character = Global.Instance._GameData._inventory.GetCharacterData(Global.Instance._GameData._inventory.GetTownState(true)._charSlot5);
            if (character != null) _town._character.Add(character);
        }
        if (0 < Global.Instance._GameData._inventory.GetTownState(true)._charSlot6)
        {
            character = Global.Instance._GameData._inventory.GetCharacterData(Global.Instance._GameData._inventory.GetTownState(true)._charSlot6);
            if (character != null) _town._character.Add(character);
        }
        if (0 < Global.Instance._GameData._inventory.GetTownState(true)._charSlot7)
        {
            character = Global.Instance._GameData._inventory.GetCharacterData(Global.Instance._GameData._inventory.GetTownState(true)._charSlot7);
            if (character != null) _town._character.Add(character);
        }
        if (0 < Global.Instance._GameData._inventory.GetTownState(true)._charSlot8)
        {
            character = Global.Instance._GameData._inventory.GetCharacterData(Global.Instance._GameData._inventory.GetTownState(true)._charSlot8);
            if (character != null) _town._character.Add(character);
        }
        if (0 < Global.Instance._GameData._inventory.GetTownState(true)._charSlot9)
        {
            character = Global.Instance._GameData._inventory.GetCharacterData(Global.Instance._GameData._inventory.GetTownState(true)._charSlot9);
            if (character != null) _town._character.Add(character);
        }
        if (0 < Global.Instance._GameData._inventory.GetTownState(true)._charSlot10)
        {
            character = Global.Instance._GameData._inventory.GetCharacterData(Global.Instance._GameData._inventory.GetTownState(true)._charSlot10);
            if (character != null) _town._character.Add(character);
        }

        List<DesignSkillFunction> skillfunctions = new List<DesignSkillFunction>();

        //--------------------
        //施設
        {
            //生産施設1	
            for (int i = 0; i < _town._data.Count; ++i)
            {
                // Only type 1 facilities with BuildType.Profit contribute supply, level._supply[0]
                // for the building's level, summed when several buildings share an id, e.g. 4 and
                // 6 give 10.
                DesignFacility df = TableManager.Instance.GetFacility(_town._data[i]._facilityId);
                if (df._type != 1)
                    continue;
                if (df._buildType != DesignFacility.BuildType.Profit)
                    continue;

                DesignFacilityLevel level = TableManager.Instance.GetFacilityLevel(_town._data[i]._facilityId, _town._data[i]._level);

                FacilityReportTownPramOutPutData dmg = new FacilityReportTownPramOutPutData();
                dmg._index = _town._data[i]._facilityId;
                dmg._demand = 0;
                dmg._supply = level._supply[0];
                dmg._profit = 0;

                if (_town._facility.ContainsKey(dmg._index))
                {
                    FacilityReportTownPramOutPutData olddmg = null;
                    _town._facility.TryGetValue(dmg._index, out olddmg);
                    _town._facility.Remove(dmg._index);

                    dmg._supply += olddmg._supply;
                    _town._facility.Add(dmg._index, dmg);
                }
                else
                    _town._facility.Add(dmg._index, dmg);
            }

        }

        //宿泊者の用途	
        foreach (KeyValuePair<int, Adventurer> pair in _town._adventurer)
        {
            // Each facility an adventurer type uses gets weight × that type's total demand, summed
            // over all types; e.g. weight 2 with demand 3 adds 6. Facilities with demand but no
            // supplying building get entries with supply 0.
            DesignAdventurer adventurer = TableManager.Instance.GetAdventurer(pair.Key);

            foreach (KeyValuePair<int, int> pair2 in adventurer._demandFacilityList)
            {
                FacilityReportTownPramOutPutData dmg = new FacilityReportTownPramOutPutData();
                dmg._index = pair2.Key;
                dmg._demand = pair2.Value * pair.Value._demand;
                dmg._supply = 0;
                dmg._profit = 0;

                if (_town._facility.ContainsKey(pair2.Key))
                {
                    _town._facility.TryGetValue(pair2.Key, out dmg);
                    _town._facility.Remove(pair2.Key);

                    dmg._demand += pair2.Value * pair.Value._demand;
                    _town._facility.Add(dmg._index, dmg);
                }
                else
                    _town._facility.Add(dmg._index, dmg);
            }
        }

        //スキル等による変動	
        //（供給、需要反映スキル）
        //--------------------
        foreach (KeyValuePair<int, FacilityReportTownPramOutPutData> pair in _town._facility)
        {
            // sum2 keeps the base supply so every bonus is computed from the base and bonuses do
            // not compound.
            double sum = pair.Value._supply;
            double sum2 = sum;

            //キャラクター
            foreach (BaseObject baseObject in _town._character)
            {
                if (baseObject == null) continue;
                Character p = baseObject as Character;
                if (p == null) continue;

                {
                    skillfunctions = Character.GetSkillExceptItem(p, DesignSkill.eSkill.deploy_facility);
                    foreach (DesignSkillFunction skillfunction in skillfunctions)
                    {
                        // Bonus for skills not from items is base × (value − 1) × getProduce() /
                        // 100, e.g. 10 × 0.5 × 40 / 100 = 2; condition skills divide by 20
                        // instead, and item skills drop the produce factor.
                        sum += sum2 * (skillfunction.getValue() - 1) * p.getProduce() / 100d;
                    }
                }
                {
                    skillfunctions = Character.GetSkillByItem(p, DesignSkill.eSkill.deploy_facility);
                    foreach (DesignSkillFunction skillfunction in skillfunctions)
                    {
                        sum += sum2 * (skillfunction.getValue() - 1);
                    }
                }
                {
                    skillfunctions = Character.GetSkillExceptItem(p, DesignSkill.eSkill.deploy_facility_condition, pair.Value._index);
                    foreach (DesignSkillFunction skillfunction in skillfunctions)
                    {
                        sum += sum2 * (skillfunction.getValue() - 1) * p.getProduce() / 20d;
                    }
                }
                {
                    skillfunctions = Character.GetSkillByItem(p, DesignSkill.eSkill.deploy_facility_condition, pair.Value._index);
                    foreach (DesignSkillFunction skillfunction in skillfunctions)
                    {
                        sum += sum2 * (skillfunction.getValue() - 1);
                    }
                }
            }

            //------------

            pair.Value._supply = (int)System.Math.Truncate(sum);

            // Records the supply before bonuses, only for ids not yet recorded.
            if (_town._facilityBaseSupply.ContainsKey(pair.Value._index))
            {
            }
            else
                _town._facilityBaseSupply.Add(pair.Value._index, (int)sum2);
        }


        //--------------------
        //用途と生産状況によって状態判定
        //--------------------
        foreach (KeyValuePair<int, FacilityReportTownPramOutPutData> pair in _town._facility)
        {
            // This pass uses the skill-adjusted supply: facilities not of type 1 are skipped, and
            // state and profit are set for the rest.
            DesignFacility faci = TableManager.Instance.GetFacility(pair.Value._index);
            if (faci._type != 1)
                continue;

            DesignFacilityState state = TableManager.Instance.GetFacilityState(pair.Value._demand, pair.Value._supply);

            // Shortage entries are keyed by the localized facility name.
            if (0 < state._stateDescription)
                PopupTownStatInfo._shortageFacilityList.Add(TableManager.String(faci._name), state);

            // Profit counts only the demand that supply covers: demand 12, supply 10 and _getMoney
            // 50 give 500.
            int profVal = System.Math.Min(pair.Value._demand, pair.Value._supply);
            pair.Value._profit = profVal * faci._getMoney;
        }
    }
    //---------------------------------------------------------------
    override public void Message(UIButton btn)
    {
        // No, Close and OK all close the popup; tab buttons are recognized by their parent's name,
        // not their own.
        if (btn.gameObject.name.Equals("No")
            || btn.gameObject.name.Equals("Close")
            || btn.gameObject.name.Equals("OK"))
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.transform.parent.name.Equals("InfoTab"))
        {
            UpdateTab(eTab.facility);
        }
        else if (btn.transform.parent.name.Equals("VisitorTob"))
        {
            UpdateTab(eTab.adventurer);
        }
    }

    /// <summary>
    /// 矢印を管理
    /// </summary>
    private void UpdateArrow()
    {
        // Called every frame from Update.
        if (null == _background || null == _leftArrow || null == _rightArrow)
        {
            return;
        }

        // facility以外ならオフ
        // 10未満ならオフ
        if (_tab != eTab.facility || PopupTownStatInfo._town._facility.Count < 10)
        {
            // Both arrows hide outside the facility tab or with fewer than 10 facility entries,
            // the same threshold that disables scrolling.
            _rightArrow.SetActive(false);
            _leftArrow.SetActive(false);
            return;
        }

        //---------------------------
        if (_basePos >= _background.localPosition.x && _background.localPosition.x > _basePos - _width)
        {
            // The right arrow shows while x is in (basePos − width, basePos] and hides once x
            // reaches basePos − width or less; with basePos 6 and width 304 it hides at x = −298.
            if (!_rightArrow.activeSelf)
            {
                _rightArrow.SetActive(true);
            }
        }
        if (_basePos - _width >= _background.localPosition.x)
        {
            if (_rightArrow.activeSelf)
            {
                _rightArrow.SetActive(false);
            }
        }

        //---------------------------
        if (_basePos > _background.localPosition.x && _background.localPosition.x >= _basePos - _width)
        {
            // The left arrow shows while x is in [basePos − width, basePos) and hides at x ≥
            // basePos, so at the start position only the right arrow shows.
            if (!_leftArrow.activeSelf)
            {
                _leftArrow.SetActive(true);
            }
        }
        if (_basePos <= _background.localPosition.x)
        {
            if (_leftArrow.activeSelf)
            {
                _leftArrow.SetActive(false);
            }
        }
    }

    void Update()
    {
        // 矢印
        UpdateArrow();
    }
}
