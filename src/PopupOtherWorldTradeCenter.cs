/*
 * Shows a popup for the trade center in another town. It lists the facility's production entries
 * as item cards, shows details for the selected entry, and lets the player pick a trade count and
 * send a buy request. InitPopup must run first. It caches the facility id, the trade center index
 * and the UI parts, fills _dicTradeHistoryList from two comma-separated lists, builds the grid
 * with initProduction, draws the detail panel with UpdateInformation, and resets the count with
 * InitSlider. SelectItem and OnFacilityLevelUp re-run parts of that chain. The Plus, Minus and
 * slider handlers keep _craftCountValue between 0-or-1 and GetLimitCount and push it to
 * CheckConsume.refreshMultipleConsume, which Close and OnDestroy set back to 1.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PopupOtherWorldTradeCenter : PopupBase
{

    /// <summary>
    /// Grid cards keyed by production _index, used to turn the selection highlight on and off;
    /// initProduction clears and refills it.
    /// </summary>
    private Dictionary<int, ItemCard> _cardList = new Dictionary<int, ItemCard>();
    private Transform _infoOn;
    private int _facilityId = 0;
    /// <summary>
    /// Production _index of the selected entry; 0 means none, and initProduction then picks the
    /// first entry in table order.
    /// </summary>
    private int _selectedId = 0;
    /// <summary>
    /// Card in the detail panel; UpdateInformation destroys and recreates it on every call.
    /// </summary>
    private GameObject _selectedCard = null;

    private CheckConsumeTradeCenter _checkConsumeScript = null;

    private string _craftCountFormat = string.Empty;
    private UISlider _craftCountSlider = null;
    private UILabel _craftCountLb = null;
    /// <summary>
    /// Number of trades to request; held between 1 and GetLimitCount, or 0 when that limit is 0.
    /// </summary>
    int _craftCountValue = 1;
    /// <summary>
    /// Slider change handler; it is removed and added back around slider values set from code so
    /// that those assignments do not re-enter OnSliderChange.
    /// </summary>
    EventDelegate _buttonEvent = null;

    private UILabel _tradeLimit = null;

    private GameObject _makeBtn = null;
    private GameObject _notMakeBtn = null;

    private int _cityId = 0;
    /// <summary>
    /// This city's trade center index, sent with the buy and reset requests.
    /// </summary>
    private long _tradeCenterIdx = 0;

    private DesignProduction _selectProduction = null;

    private UILabel _moneyLabel = null;
    private UILabel _cashLabel = null;

    /// <summary>
    /// Counts keyed by produced item design id, not by production index; parsed by
    /// UpdateTradeHistoryList, they replace the card counts and cap GetLimitCount.
    /// </summary>
    private Dictionary<int, int> _dicTradeHistoryList = new Dictionary<int, int>();

    /// <summary>
    /// selectedId is an item design id; 0 or less leaves the default selection to initProduction.
    /// </summary>
    public void InitPopup(int cityId, int selectedId = 0)
    {
        _cityId = cityId;

        TradeCenterData data = Global.Instance.GetInventory().GetOtherTownParam()._tradeCenterData;
        _facilityId = data._id;
        CityInfoData city = Global.Instance.GetInventory().GetCityInfo(cityId);
        _tradeCenterIdx = city._tradeCenterIdx;

        _makeBtn = this.transform.Find("MakeItemBtn").gameObject;
        _notMakeBtn = this.transform.Find("NotEnoughLVBtn").gameObject;

        UILabel lb = _makeBtn.transform.Find("Label").GetComponent<UILabel>();
        lb.text = TableManager.String(105005);

        DesignFacility facility = TableManager.Instance.GetFacility(_facilityId);
        List<DesignProduction> production_list = TableManager.Instance.GetProductionByType(facility._productionType);

        //현재레벨을 알아온다
        TradeCenterData dataInMyWorld = Global.Instance.GetInventory().GetOtherTownParam()._tradeCenterData;

        UILabel label = transform.Find("Title").Find("Label").GetComponent<UILabel>();
        label.text = TableManager.String(facility._name);

        UISprite sprite = transform.Find("TopInfo").Find("FacilityIcon").GetComponent<UISprite>();
        sprite.atlas = ResManager.GetAtlas(facility._folder, facility._atlas);
        sprite.spriteName = facility._image;

        label = transform.Find("TopInfo").Find("FacilityIcon").Find("Label").GetComponent<UILabel>();
        label.text = TableManager.String(facility._name);

        _checkConsumeScript = transform.Find("Infomation").Find("On").Find("Resource").Find("ConsumeCondition").GetComponent<CheckConsumeTradeCenter>();

        label = transform.Find("TopInfo").Find("Level").Find("Label").GetComponent<UILabel>();
        label.text = string.Format("{0}", dataInMyWorld._level);

        // Maps the item design id to a production index and skips entries above the current level;
        // if nothing matches, _selectedId stays 0 and the first listed entry becomes the
        // selection.
        if(0 < selectedId)
        {
            foreach(DesignProduction production_item in production_list)
            {
                if (dataInMyWorld._level < production_item._level) continue;

                if(production_item._productionItem == selectedId)
                {
                    _selectedId = production_item._index;
                    break;
                }
            }
        }

        // The history must be parsed before the cards are built, because UpdateInformation reads
        // it for card counts and GetLimitCount reads it for the limit.
        UpdateTradeHistoryList();
        
        initProduction();

        // _infoOn must be set before UpdateInformation, which reads all detail labels through it.
        _infoOn = transform.Find("Infomation").Find("On");

        UpdateInformation();

        // The money labels are found last, so UpdateMoneyInfo works only after InitPopup has
        // reached this point.
        _moneyLabel = this.transform.Find("Money").Find("Count").GetComponent<UILabel>();
        _cashLabel = this.transform.Find("Cash").Find("Count").GetComponent<UILabel>();
        UpdateMoneyInfo();
    }

    public void UpdateMoneyInfo()
    {
        // N0 prints the number with group separators from the current culture and no decimals.
        _moneyLabel.text = string.Format("{0:N0}", Global.Instance._GameData._gold);
        // The cash shown is paid cash plus event cash, the same sum that initTradeCallBack
        // compares with the reset price.
        _cashLabel.text = string.Format("{0:N0}", (Global.Instance._GameData._cash + Global.Instance._GameData._eventCash));
    }

    /// <summary>
    /// Pairs two comma-separated lists by position, production ids and counts; for example "5,7"
    /// and "2,0" store count 2 under the item of production 5 and count 0 under the item of
    /// production 7.
    /// </summary>
    public void UpdateTradeHistoryList()
    {
        _dicTradeHistoryList.Clear();

        TradeCenterData dataInMyWorld = Global.Instance.GetInventory().GetOtherTownParam()._tradeCenterData;
        string[] item_type = dataInMyWorld._strItemTypeList.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
        string[] item_count = dataInMyWorld._strItemCountList.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

        // If the type list is empty, the dictionary stays empty and the cards keep their table
        // _limitCount.
        if (item_type.Length == 0)
        {
            return;
        }

        for (int i = 0; i < item_type.Length; ++i)
        {
            int itemID = int.Parse(item_type[i]);
            int count = int.Parse(item_count[i]);
            DesignProduction toDesignItem = TableManager.Instance.GetProduction(itemID);
            // Ids with no production row are skipped; two productions that make the same item make
            // Dictionary.Add throw on the duplicate key.
            if(null != toDesignItem)
            {
                _dicTradeHistoryList.Add(toDesignItem._productionItem, count);
            }
        }
    }


    /// <summary>
    /// Run after an upgrade: refreshes the level label, rebuilds the grid and redraws the details,
    /// but does not parse the history lists again.
    /// </summary>
    public void OnFacilityLevelUp()
    {
        TradeCenterData dataInMyWorld = Global.Instance.GetInventory().GetOtherTownParam()._tradeCenterData;

        //현재 공장 레벨 정보.
        UILabel label = transform.Find("TopInfo").Find("Level").Find("Label").GetComponent<UILabel>();
        label.text = string.Format("{0}", dataInMyWorld._level);

        initProduction();
        UpdateInformation();
    }

    /// <summary>
    /// Rebuilds the grid from every production of the facility's production type, including locked
    /// ones; each card's GameObject name holds its production index, which SelectItem and
    /// UpdateInformation parse back.
    /// </summary>
    public void initProduction()
    {
        DesignFacility toFacility = TableManager.Instance.GetFacility(_facilityId);
        List<DesignProduction> production_list = TableManager.Instance.GetProductionByType(toFacility._productionType);
        TradeCenterData dataInMyWorld = Global.Instance.GetInventory().GetOtherTownParam()._tradeCenterData;

        _cardList.Clear();
        GameObject objectPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
        UIScrollView sv = transform.Find("ItemList").Find("ScrollView").GetComponent<UIScrollView>();

        UIGrid grid = sv.transform.Find("Grid").GetComponent<UIGrid>();

        Util.RemoveChild(grid.transform, true);
        foreach (DesignProduction item in production_list)
        {
            GameObject initItem = NGUITools.AddChild(grid.gameObject, objectPrefab);
            initItem.name = string.Format("{0}", item._index);

            ItemCard card = initItem.GetComponent<ItemCard>();
            // If an index appears twice, only the first card goes into _cardList, but every card
            // is still added to the grid.
            if (false == _cardList.ContainsKey(item._index))
            {
                _cardList.Add(item._index, card);
            }

            DesignProduction toProduction = TableManager.Instance.GetProduction(item._index);
            Item temp = new Item();
            temp._designId = item._productionItem;
            // The card count starts at the table limit; UpdateInformation replaces it with the
            // history count when the item has one.
            temp._count = toProduction._limitCount;
            temp._isCondition = true;

            card.setCard(temp, BaseCard.CardType.Item_TradeCenter, false, null);

            // A positive value marks the card as locked until that facility level; -1 removes the
            // mark.
            if (dataInMyWorld._level < item._level)
            {
                card.setFacilityLevel(item._level);
            }
            else
            {
                card.setFacilityLevel(-1);
            }

            // Card clicks are routed to SelectItem by method name.
            SceneDirector.BuildButtonMessage(initItem, this, "SelectItem");

            if(0 == _selectedId)
            {
                _selectedId = item._index;
            }
        }

        // Reposition lays out the new children, and ResetPosition scrolls the view back to its
        // start.
        grid.Reposition();

        sv.ResetPosition();

    }

    /// <summary>
    /// Updates counts and lock marks on all grid cards, draws the detail panel for _selectedId,
    /// picks which make button to show, and ends with InitSlider; _selectedId must name an existing
    /// production row.
    /// </summary>
    public void UpdateInformation()
    {
        TradeCenterData dataInMyWorld = Global.Instance.GetInventory().GetOtherTownParam()._tradeCenterData;

        UIScrollView sv = transform.Find("ItemList").Find("ScrollView").GetComponent<UIScrollView>();
        UIGrid grid = sv.transform.Find("Grid").GetComponent<UIGrid>();

        int limitCount = 0;
        // Reads cards from the grid's children rather than from _cardList, so cards with duplicate
        // indices are updated too.
        ItemCard[] cardList = grid.GetComponentsInChildren<ItemCard>();
        foreach (ItemCard card in cardList)
        {
            // Cards whose item has no history entry keep the count they already have.
            if(_dicTradeHistoryList.TryGetValue(card._data._designId, out limitCount))
            {
                Item toItem = (card._data as Item);
                toItem._count = limitCount;

                card.setCard(card._data, BaseCard.CardType.Item_TradeCenter, false, null);
            }

            // The card name is the production index set in initProduction.
            int idx = int.Parse(card.name);

            DesignProduction toDesignProduction = TableManager.Instance.GetProduction(idx);
            if (dataInMyWorld._level < toDesignProduction._level)
            {
                card.setFacilityLevel(toDesignProduction._level);
            }
            else
            {
                card.setFacilityLevel(-1);
            }
        }

        //남은 횟수.
        UILabel label = transform.Find("ItemList").Find("Count").GetComponent<UILabel>();
        // The localized format string is filled with the remaining trade count.
        label.text = String.Format(TableManager.String(105002),dataInMyWorld._remainTradeCount);

        _selectProduction = TableManager.Instance.GetProduction(_selectedId);
        DesignItem toItem1 = TableManager.Instance.GetDesignItem(_selectProduction._productionItem);
        DesignItemGrade grade = TableManager.Instance.GetDesignItemGrade(toItem1._grade);
        DesignItemType type = TableManager.Instance.GetDesignItemType(toItem1._type, toItem1._detailType);

        label = _infoOn.Find("Name").Find("Label").GetComponent<UILabel>();
        label.text = String.Format("{0}", TableManager.String(toItem1._name));

        // 선 선택
        GameObject selectItemCardObject = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");

        Transform item_pos = _infoOn.Find("ItemInfo").Find("ItemCard");

        // Destroys the previous detail card so that only one sits under item_pos.
        if (null != _selectedCard)
        {
            GameObject.Destroy(_selectedCard);
        }

        GameObject newCardObject = NGUITools.AddChild(item_pos.gameObject, selectItemCardObject);
        _selectedCard = newCardObject;
        newCardObject.name = string.Format("{0}", _selectedId);

        ItemCard newCard = newCardObject.GetComponent<ItemCard>();
        Item temp = new Item();
        temp._designId = _selectProduction._productionItem;
        // The detail card is a plain item card with count 1, unlike the trade-center cards in the
        // grid.
        temp._count = 1;
        temp._isCondition = true;
        newCard.setCard(temp, BaseCard.CardType.Item_Normal, false, null);

        label = _infoOn.Find("ItemInfo").Find("Type").GetComponent<UILabel>();
        label.text = String.Format("{0}", TableManager.String(grade._name));

        label = _infoOn.Find("ItemInfo").Find("Info1").GetComponent<UILabel>();
        label.text = String.Format("{0}", TableManager.String(type._mainLanguageId));

        label = _infoOn.Find("ItemInfo").Find("Info2").GetComponent<UILabel>();
        label.text = String.Format("{0}", TableManager.String(type._subLanguageId));

        label = _infoOn.Find("ItemInfo").Find("Info3").GetComponent<UILabel>();
        label.text = String.Format(TableManager.String(52605), Global.Instance.GetInventory().GetItemCount(_selectProduction._productionItem));

        GameObject sell = _infoOn.Find("ItemInfo").Find("SellInfo").gameObject;
        GameObject action = _infoOn.Find("ItemInfo").Find("ActionInfo").gameObject;

        // SellInfo is shown only when the item's sale price is 0.
        if (toItem1._salePrice == 0)
        {
            sell.SetActive(true);
        }
        else
        {
            sell.SetActive(false);
        }

        label = action.GetComponent<UILabel>();
        // A _banAuction value of 0 hides the action label; 1, 2 and 3 each choose their own
        // string; any other value shows the label with the text it already had.
        if (toItem1._banAuction == 0)
        {
            action.SetActive(false);
        }
        else
        {
            action.SetActive(true);

            if (toItem1._banAuction == 1)
            {
                label.text = TableManager.String(52555);
            }
            else if (toItem1._banAuction == 2)
            {
                label.text = TableManager.String(52607);
            }
            else if (toItem1._banAuction == 3)
            {
                label.text = TableManager.String(52608);
            }
        }

        Transform condition = _infoOn.Find("Condition");
        condition.gameObject.SetActive(false);

        // The consume checker is set up for the new selection before InitSlider refreshes the
        // count it multiplies.
        _checkConsumeScript.init(_selectProduction, this, _cityId);

        _infoOn.gameObject.SetActive(true);

        // 리스트에서 현재 아이템만 선택
        ItemCard card1 = null;
        // Only highlights the new card; SelectItem clears the old highlight.
        if (true == _cardList.ContainsKey(_selectedId))
        {
            _cardList.TryGetValue(_selectedId, out card1);

            card1.Select(true);
        }

        // 현재 업체 레벨보다 작을 경우
        // => 제작불가

        // 제작 버튼 열기 
        if (dataInMyWorld._level < _selectProduction._level)
        {
            // A production above the current facility level swaps in the disabled button, labeled
            // with the same string as the make button.
            _makeBtn.SetActive(false);
            _notMakeBtn.SetActive(true);
            UILabel lb = _notMakeBtn.transform.Find("Label").GetComponent<UILabel>();
            lb.text = TableManager.String(105005);
        }
        else
        {
            _makeBtn.SetActive(true);
            _notMakeBtn.SetActive(false);
        }

        label = transform.Find("TopInfo").Find("Level").Find("Label").GetComponent<UILabel>();
        label.text = String.Format("{0}", dataInMyWorld._level);

        // Every refresh resets the count to 1, or 0, so a chosen count does not survive a call to
        // UpdateInformation.
        InitSlider();
    }

    /// <summary>
    /// Clicking the card that is already selected does nothing; otherwise the old highlight is
    /// cleared, the details are redrawn and the slider is reset.
    /// </summary>
    public void SelectItem(UIButton btn)
    {
        int id = int.Parse(btn.gameObject.name);

        if (id == _selectedId)
        {
            return;
        }

        if (0 < _selectedId)
        {
            if (true == _cardList.ContainsKey(_selectedId))
            {
                ItemCard card = null;
                _cardList.TryGetValue(_selectedId, out card);
                
                 card.Select(false);
                
            }
        }

        _selectedId = id;

        UpdateInformation();

        InitSlider();
    }

    /// <summary>
    /// Returns the smallest of the remaining trades, the production's table limit and, if recorded,
    /// the item's history count; for example remaining 5, limit 3 and history 2 gives 2. It needs
    /// _selectProduction, which UpdateInformation sets.
    /// </summary>
    public int GetLimitCount()
    {
        TradeCenterData dataInMyWorld = Global.Instance.GetInventory().GetOtherTownParam()._tradeCenterData;

        int limit = Math.Min(dataInMyWorld._remainTradeCount, _selectProduction._limitCount);
        int itemCount = 0;
        if(_dicTradeHistoryList.TryGetValue(_selectProduction._productionItem, out itemCount))
        {
            limit = Math.Min(limit, itemCount);
        }

        return limit;
    }

    /// <summary>
    /// Dispatches button clicks by the button GameObject's name.
    /// </summary>
    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Close"))
        {
            // Sets the shared consume multiplier back to 1 before closing.
            CheckConsume.refreshMultipleConsume(1);
            PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("MakeItemBtn"))
        {
            // A _selectedId below 1 means no entry is selected.
            if (1 > _selectedId)
            {
                //선택안함..
                InstanceMsg.Instance.AddMsg("Not Selected !!!", InstanceMsg.Position.Center, 1.0f);
            }
            else
            {
                DesignProduction production = TableManager.Instance.GetProduction(_selectedId);
                TradeCenterData dataInMyWorld = Global.Instance.GetInventory().GetOtherTownParam()._tradeCenterData;

                ItemCard itemCard = null;
                _cardList.TryGetValue(_selectedId, out itemCard);
                // Checks run in this order: card stock, remaining trades, level, resources for
                // _craftCountValue, then inventory space; the first one that fails stops the
                // request.
                if(null != itemCard && (itemCard._data as Item)._count == 0)
                {
                    //재고부족
                    InstanceMsg.Instance.AddMsg(53685, InstanceMsg.Position.Top, 1.0f);
                    return;
                }

                if (dataInMyWorld._remainTradeCount == 0)
                {
                    //잔여횟수 부족
                    InstanceMsg.Instance.AddMsg(53689, InstanceMsg.Position.Top, 1.0f);
                    return;
                }

                // A locked production returns without a message; UpdateInformation normally hides
                // the make button in that case.
                if (dataInMyWorld._level < production._level)
                {
                    return;
                }

                // Resources are checked for the chosen count, not for a single trade.
                CheckConsume.eResult result = _checkConsumeScript.check(_craftCountValue);
                if (CheckConsume.eResult.result_Completed != result)
                {
                    MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(53503));
                    return;
                }

                //아이템 한계갯수 확인 
                if(Global.Instance._GameData.isItemFull(0))
                {
                    MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 53547);
                    return;
                }

                CityInfoData city = Global.Instance.GetInventory().GetCityInfo(_cityId);

                // 구매 시작
                WWWBuyTradeCenter www = WebConnector.Instance.Add<WWWBuyTradeCenter>();
                // The request sends the world id, production index, trade center index and id, and
                // the count, and passes the clicked button along.
                www._inputParam._worldId = city._worldId;
                www._inputParam._productionId = _selectedId;
                www._inputParam._tradeCenterIdx = _tradeCenterIdx;
                www._inputParam._tradeCenterId = dataInMyWorld._id;
                www._inputParam._craftCount = _craftCountValue;
                www._reqButton = btn;
                www.Req();
            }
        }
        else if(btn.gameObject.name.Equals("Upgrade"))
        {
            TradeCenterData dataInMyWorld = Global.Instance.GetInventory().GetOtherTownParam()._tradeCenterData;

            int maxLevel = TableManager.Instance.GetFacilityMaxLevel(_facilityId);
            // At or above the table's maximum level, a message is shown instead of the upgrade
            // popup.
            if(maxLevel <= dataInMyWorld._level)
            {
                // 업체가 더 이상 레벨업을 할 수 없습니다.
                InstanceMsg.Instance.AddMsg(53554, InstanceMsg.Position.Top, 1.0f);
                return;
            }

            PopupOtherWorldTradeCenterUpgrade popup = PopupManager.Instance.Show<PopupOtherWorldTradeCenterUpgrade>(PopupManager.PopupType.OtherWorldTradeCenterUpgrade, Define.PopupAnimation.Open, true);
            popup.InitPopup(_cityId);
        }
        else if (btn.gameObject.name.Equals("Plus"))
        {
            // Adds one and clamps the count to [min, max], where min is 0 only when the limit is
            // 0; for example with limit 3, a count of 3 stays 3.
            int min = 1;
            min = GetLimitCount() > 0 ? 1 : 0;
            int max = GetLimitCount();

            int count = _craftCountValue;

            count++;

            count = Math.Min(max, count);
            count = Math.Max(min, count);

            _craftCountLb.text = string.Format(_craftCountFormat, count);
            _craftCountValue = count;

            _craftCountSlider.onChange.Clear();
            // Maps counts 1..max onto 0..1, so with max 5 a count of 3 gives 0.5; with max 1 or 0
            // the slider stays at 0. The handler is detached so this assignment does not call
            // OnSliderChange.
            _craftCountSlider.value = (max > 1) ? (count - 1) / (float)(max - 1) : 0.0f;
            _craftCountSlider.onChange.Add(_buttonEvent);

            CheckConsume.refreshMultipleConsume(_craftCountValue);
        }
        else if (btn.gameObject.name.Equals("Minus"))
        {
            int min = 1;
            min = GetLimitCount() > 0 ? 1 : 0;
            int max = GetLimitCount();

            int count = _craftCountValue;

            // Subtracts one with the same clamp, so a count of 1 stays 1 while the limit is
            // positive.
            count--;

            count = Math.Min(max, count);
            count = Math.Max(min, count);

            _craftCountLb.text = string.Format(_craftCountFormat, count);
            _craftCountValue = count;

            _craftCountSlider.onChange.Clear();
            _craftCountSlider.value = (max > 1) ? (count - 1) / (float)(max - 1) : 0.0f;
            _craftCountSlider.onChange.Add(_buttonEvent);

            CheckConsume.refreshMultipleConsume(_craftCountValue);

        }
        else if (btn.gameObject.name.Equals("Reset"))
        {

            // Compares the remaining trades with the first _supply value of the current level row;
            // if they are equal, the reset is refused with a message.
            DesignFacilityLevel designFacilityLevel = TableManager.Instance.GetFacilityLevel( Global.Instance.GetInventory().GetOtherTownParam()._tradeCenterData._id ,
                                                                                              Global.Instance.GetInventory().GetOtherTownParam()._tradeCenterData._level);
            short nIdx = (short)designFacilityLevel._supply[0];

            if (nIdx.Equals(Global.Instance.GetInventory().GetOtherTownParam()._tradeCenterData._remainTradeCount))
            {
                InstanceMsg.Instance.AddMsg(105010, InstanceMsg.Position.Top, 1.0f);
                return;
            }

            // Otherwise a confirmation popup shows the TRADECENTER_RESETPRICE config value, and
            // its answer comes back through initTradeCallBack.
            PopupBuySell popup = PopupManager.Instance.Show<PopupBuySell>(PopupManager.PopupType.BuySell, Define.PopupAnimation.Open, true);
            popup._callBackScript = new PopupBuySell.CallBackScript(initTradeCallBack);
            popup.InitPopup(PopupBuySell.eType.Init_TradeCenter, Convert.ToInt64(TableManager.Instance.GetGameConfig("TRADECENTER_RESETPRICE")), 2);
        }
    }

    /// <summary>
    /// Acts only on Ok. If paid plus event cash is below the price, a two-button box offers the
    /// shop; otherwise the supply check from Message runs again and the reset request is sent.
    /// </summary>
    private void initTradeCallBack(UIButton btn, PopupBuySell script)
    {
        if (btn.name.Equals("Ok"))
        {

            if (Global.Instance._GameData._cash + Global.Instance._GameData._eventCash < script.getPrice())
            {
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 60010,
                    new MsgBox.PopupMessage(callbackCashShop));
            }
            else
            {
                DesignFacilityLevel designFacilityLevel = TableManager.Instance.GetFacilityLevel(Global.Instance.GetInventory().GetOtherTownParam()._tradeCenterData._id ,
                    Global.Instance.GetInventory().GetOtherTownParam()._tradeCenterData._level);

                short nIdx = (short)designFacilityLevel._supply[0];

                if (nIdx.Equals(Global.Instance.GetInventory().GetOtherTownParam()._tradeCenterData._remainTradeCount))
                {
                    InstanceMsg.Instance.AddMsg(105010, InstanceMsg.Position.Top, 1.0f);
                    return;
                }
          
                WWWInitTradeCenter www = WebConnector.Instance.Add<WWWInitTradeCenter>();
                www._inputParam._tradeCenterIdx = _tradeCenterIdx;
                www._reqButton = btn;
                www.Req();
            }
        }
    }

    /// <summary>
    /// Yes opens the quick shop; the box is closed whichever button was pressed.
    /// </summary>
    private void callbackCashShop(GameObject obj, UIButton btn)
    {
        if (btn.gameObject.name.Equals("Yes"))
        {
            PopupQuickShopList.QuickShop(2);
        }

        MsgBox.Instance.Close(obj);
    }

    /// <summary>
    /// Finds the slider UI again on each call, binds OnSliderChange, and resets the slider to 0 and
    /// the count to 1, or to 0 when GetLimitCount is 0.
    /// </summary>
    private void InitSlider()
    {
        Transform newTransform = this.transform.Find("Infomation").Find("On").Find("CountSlider");

        _craftCountLb = newTransform.Find("Label").GetComponent<UILabel>();
        _craftCountFormat = TableManager.String(51268);

        _craftCountSlider = newTransform.Find("Slider").GetComponent<UISlider>();

        _tradeLimit = newTransform.Find("StaticLabel").GetComponent<UILabel>();

        _buttonEvent = new EventDelegate();
        _buttonEvent.Set(this, "OnSliderChange");
        // The slider itself is bound as the handler's argument, which is the parameter
        // OnSliderChange receives.
        _buttonEvent.parameters[0] = Util.MakeParameter(_craftCountSlider, typeof(UISlider));

        _craftCountSlider.onChange.Clear();
        _craftCountSlider.onChange.Add(_buttonEvent);
        _craftCountSlider.value = 0.0f;
        _craftCountValue = GetLimitCount() > 0 ? 1 : 0;

        _craftCountLb.text = string.Format(_craftCountFormat, _craftCountValue);

        CheckConsume.refreshMultipleConsume(_craftCountValue);

        TradeCenterData dataInMyWorld = Global.Instance.GetInventory().GetOtherTownParam()._tradeCenterData;

        // The range label shows 1 as the lower bound when any trades remain, else 0, and
        // GetLimitCount as the upper bound.
        _tradeLimit.text = string.Format(TableManager.String(105003), dataInMyWorld._remainTradeCount > 0 ? 1 : 0, GetLimitCount());
    }

    /// <summary>
    /// Turns the slider value into a count by truncating max*value and clamping, then snaps the
    /// slider to that count; for example max 4 and value 0.6 give count 2, snapped to 1/3.
    /// </summary>
    private void OnSliderChange(UISlider slider)
    {
        int min = 1;
        min = GetLimitCount() > 0 ? 1 : 0;
        int max = GetLimitCount();
        // The handler stays detached while the slider is snapped, so that assignment does not
        // recurse.
        _craftCountSlider.onChange.Clear();

        int count = 1;
        count = (int)(max * slider.value);

        count = Math.Min(max, count);
        count = Math.Max(min, count);

        // With a limit of 0 the count is 0 and the slider is left where it is.
        if (0 < count)
        {
            slider.value = (max > 1) ? (count - 1) / (float)(max - 1) : 0.0f;
        }
        _craftCountSlider.onChange.Add(_buttonEvent);

        _craftCountLb.text = string.Format(_craftCountFormat, count);
        _craftCountValue = count;

        CheckConsume.refreshMultipleConsume(_craftCountValue);
    }

    private void OnDestroy()
    {
        // Sets the shared consume multiplier back to 1 when the popup is destroyed.
        CheckConsume.refreshMultipleConsume(1);
    }
}
