/*
 * Lets the player pick inventory items to burn into fuel for one town facility and sends the pick
 * to the server. InitPopup builds a 3 by 4 grid of slot cards beside a cloned inventory list.
 * Clicks go through SelectItem and drops through SelectDragItem; each checks the fuel limit and
 * either fills a slot or opens a divide popup that answers through resultDevide. Filling or
 * clearing a slot moves the item's count out of or back into the cloned list, and
 * getTotalSellPrice refreshes _getFuel and _isMaxCount, which the limit checks read.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class PopupAlchemyFuel : PopupBase
{
    int _facilityId = 0;
    /// <summary>
    /// The facility's inventory record; its _value is the fuel already stored and is compared with
    /// the production limit.
    /// </summary>
    Town _townFacility;

    ItemList _listScript;
    ItemCardDropToolTip _itemToolTip;
    
    PopupItemDivide _dividePopup;
    

    /// <summary>
    /// Slot grid size: 3 cards per row and 4 rows, 12 slots in all; every slot loop and the count
    /// label use the product.
    /// </summary>
    const int nSellColCount  = 3;
    const int nSellRowCount  = 4;

    DesignProduction _designProduction;
    bool        _isMaxCount;
    /// <summary>
    /// Total fuel of all filled slots, written only by getTotalSellPrice; isOverFuel and the divide
    /// limits read it, so it has to be refreshed after each slot change.
    /// </summary>
    long        _getFuel = 0;

    List<ItemCard>   _sellList = new List<ItemCard>();
    /// <summary>
    /// Divisor applied to each grade's material exchange; it comes from the production row picked
    /// by the facility's _period.
    /// </summary>
    double _fuelPenalty = 1;
    public void InitPopup(int facilityId)
    {
        _facilityId = facilityId;
        _townFacility = Global.Instance.GetInventory().GetTownFacility(_facilityId);


        _designProduction = TableManager.Instance.GetProduction((int)_townFacility._period);
        _fuelPenalty = _designProduction._fuelPenalty;


        GameObject src = NGUITools.AddChild(transform.Find("PositionList").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ItemList"));
        src.name = "ItemList";
        UIGrid rowGrid = transform.Find("Info").Find("ItemList").Find("RowGrid").GetComponent<UIGrid>();
        UIGrid colGrid = transform.Find("Info").Find("ItemList").Find("RowGrid").Find("ColGrid").GetComponent<UIGrid>();

        // Builds one row of three slot cards, each wired to onReleaseSell so clicking a filled
        // slot empties it.
        for ( int c = 0 ; c < nSellColCount ; ++c )
        {
            GameObject itemCardGo = NGUITools.AddChild(colGrid.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard"));
            itemCardGo.name = string.Format("itemCard{0}", c + 1);
            SceneDirector.BuildButtonMessage(itemCardGo, this, "onReleaseSell");
        }

        // Items dropped on the trigger area arrive through SelectDragItem.
        ItemSellTrigger trigger = transform.Find("PositionTrigger").gameObject.AddComponent<ItemSellTrigger>();
        trigger._delegate = SelectDragItem;

        colGrid.Reposition();
        // The first row already sits under RowGrid, so three copies of it make the four rows.
        for (int row = 0; row < nSellRowCount - 1; ++row)
        {
            NGUITools.AddChild(rowGrid.gameObject, colGrid.gameObject);
        }
        rowGrid.Reposition();

        // Collects the cards row by row in hierarchy order; slot indexes 0 to 11 follow this
        // order, and addSelectedItem fills the first empty one.
        foreach ( Transform rowTransforms in rowGrid.transform )
        {
            foreach(Transform colTransforms in rowTransforms)
            {
                _sellList.Add(colTransforms.GetComponent<ItemCard>());
            }
        }


        _itemToolTip = gameObject.AddComponent<ItemCardDropToolTip>();
        _listScript = src.AddComponent<ItemList>();
        _listScript._toolTipScript = _itemToolTip;
        // The list shows a cloned inventory; addSelectedItem and delSelectedItem move counts out
        // of and back into that clone.
        _listScript._isCloneInventory = true;
        _listScript.init(BaseCard.CardType.Item_Sell_SelectItem, 7, 1, SelectItem);
        UIPanel panel = this.gameObject.GetComponent<UIPanel>();
        // Offsets the scroll view's panel depth by the popup's depth, so a popup depth of 10 and a
        // scroll depth of 2 give 12; the tooltip depth is raised by that result and the duplicate
        // panel goes two above the tooltip.
        _listScript.getScrollView().panel.depth = panel.depth + _listScript.getScrollView().panel.depth;
        _listScript._toolTipScript._panelDepth += _listScript.getScrollView().panel.depth;

        UIPanel p = transform.Find("PositionList").Find("PositionDuplicate").GetComponent<UIPanel>();
        p.depth = _listScript._toolTipScript._panelDepth + 2;

        // Draws the empty slots and sets the count and total labels.
        UpdateSelectedItem();
    }

    /// <summary>
    /// Empties every slot, returning each item's count to the cloned list, then resets the labels
    /// and rebuilds the clone list.
    /// </summary>
    public void initList()
    {
        _listScript.GetSelectedDictionary().Clear();
        for ( int nSlotIdx = 0 ; nSlotIdx < nSellColCount * nSellRowCount ; ++nSlotIdx )
        {
            ItemCard card = _sellList[nSlotIdx];
            if(null != card)
            {
                Item item = card._data as Item;
                if(null != item)
                {
                    delSelectedItem(item);
                }
            }
        }
        getTotalSellPrice();
        _listScript.initCloneList();
    }

    /// <summary>
    /// Handles a click on a list item. Items with a sale price of 0 are refused, and nothing is
    /// added once all 12 slots are full or when the count is 0.
    /// </summary>
    public void SelectItem(UIButton btn, BaseObject data)
    {
        if(null == btn)
            return;

        Item item = data as Item;
        if(item == null)
            return;

        if ( item.getDesignData()._salePrice == 0)
        {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, "invalid Sale Type");
            return;
        }

        DesignItemGrade desginItemGrade = TableManager.Instance.GetDesignItemGrade(item.getDesignData()._grade);

        // Fuel per unit, truncated toward zero: a material exchange of 100 with a penalty of 1.5
        // gives 66.
        long fuel = (long)Math.Truncate(desginItemGrade._materialExchange / _fuelPenalty);

        if(_isMaxCount)
        {
            InstanceMsg.Instance.AddMsg(53738);//더이상 아이템 장착 불가
            return;
        }
        // A count of 0 falls through with no effect.
        if(item._count < 1)
        {
        }
        else if(item._count < 2)//장착 개수 하나 이하면 팝업없이 바로 장착
        {
            //제한 체크
            if (isOverFuel())
            {
                InstanceMsg.Instance.AddMsg(53607);//정유 재료 한도 도달!
                return;
            }

            addSelectedItem(item.Copy());
            getTotalSellPrice();
        }
        else if(null == _dividePopup)
        {
            // Stops when stored plus pending fuel has already reached the limit.
            if (isOverFuel())
            {
                InstanceMsg.Instance.AddMsg(53607);//정유 재료 한도 도달!
                return;
            }


            // If even one more unit reaches the limit, exactly one unit is added without asking
            // for a count.
            if (isOverFuel(fuel))
            {
                Item clone = item.Copy();
                clone._count = 1;
                addSelectedItem(clone);
                getTotalSellPrice();
                return;
            }

            
            // Units the player may choose, rounded up so the last unit may pass the limit: limit
            // 1000, stored 600 and pending 100 leave 300; with 66 per unit and 10 units, 660
            // exceeds 300, 300 % 66 is 36, so the limit is 4 + 1 = 5.
            long nRemainCount = _designProduction._limitCount - (_townFacility._value + _getFuel);
            long divideLimit = item._count;
            if (fuel * item._count > nRemainCount )
            {
                if(0L < nRemainCount % fuel)
                {
                    divideLimit = (nRemainCount / fuel) + 1;
                }
                else
                {
                    divideLimit = nRemainCount / fuel;
                }
            }
            //div
            _dividePopup = PopupManager.Instance.Show<PopupItemDivide>(PopupManager.PopupType.ItemDivide, Define.PopupAnimation.Open);
            _dividePopup.InitPopup(item, resultDevide, divideLimit);
        }
    }

    /// <summary>
    /// Handles an item dropped on the trigger area with the same sale-price and fuel-limit checks
    /// as SelectItem; the remaining-units limit is worked out separately below.
    /// </summary>
    public void SelectDragItem(Item itemData)
    {
        if (itemData == null)
            return;

        if ( itemData.getDesignData()._salePrice == 0 )
        {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, "invalid Sale Type");
            return;
        }
        
        DesignItemGrade desginItemGrade = TableManager.Instance.GetDesignItemGrade(itemData.getDesignData()._grade);
        long fuel = (long)Math.Truncate(desginItemGrade._materialExchange / _fuelPenalty);

        if (itemData._count < 1)
        {
        }
        else if (itemData._count < 2)//장착 개수 하나 이하면 팝업없이 바로 장착
        {
            //제한 체크
            if (isOverFuel())
            {
                InstanceMsg.Instance.AddMsg(53607);//정유 재료 한도 도달!
                return;
            }
            addSelectedItem(itemData.Copy());
            getTotalSellPrice();
        }
        else if( null == _dividePopup)
        {
            if (isOverFuel())
            {
                InstanceMsg.Instance.AddMsg(53607);//정유 재료 한도 도달!
                return;
            }

            if (isOverFuel(fuel))
            {
                Item clone = itemData.Copy();
                clone._count = 1;
                addSelectedItem(clone);
                getTotalSellPrice();
                return;
            }

            long remainCount = _designProduction._limitCount;
            long usedCount = _townFacility._value + _getFuel;
            long divideLimit = itemData._count;
            remainCount -= usedCount;
            if (fuel * itemData._count > remainCount)
            {
                divideLimit = remainCount / fuel + 1;
            }
            _dividePopup = PopupManager.Instance.Show<PopupItemDivide>(PopupManager.PopupType.ItemDivide, Define.PopupAnimation.Open);
            _dividePopup.InitPopup(itemData, resultDevide, divideLimit);
        }
    }
    /// <summary>
    /// Callback from the divide popup: adds a copy holding the chosen count unless the result is
    /// null or 0, then refreshes the totals and the item list.
    /// </summary>
    public void resultDevide(Item resultItem)
    {
        if (null != resultItem && resultItem._count > 0)
        {
            addSelectedItem(resultItem.Copy());
        }
        getTotalSellPrice();
        getItemList().initList(false, true);
    }

    /// <summary>
    /// Puts the item into the first empty slot and takes its count out of the cloned list; when all
    /// 12 slots are filled nothing changes and the item is dropped.
    /// </summary>
    void addSelectedItem(Item itemData)
    {
        ItemCard card = null;
        foreach ( ItemCard _card in _sellList)
        {
            if(_card._data == null)
            {
                card = _card;
                break;
            }
        }
        if (null != card)
        {
            card._data = itemData;
            _listScript.delClonetem(itemData, (int)itemData._count);
            UpdateSelectedItem();
        }
    }

    /// <summary>
    /// Finds the slot holding this item instance and returns its count to the cloned inventory;
    /// only that slot is cleared.
    /// </summary>
    void delSelectedItem(Item itemData)
    {
        ItemCard card = null;
        foreach (ItemCard _card in _sellList)
        {
            if (_card._data == null)
            {
                continue;
            }
            // Matching by reference rather than by design id tells apart two slots that hold
            // copies of the same item.
            if (ReferenceEquals(itemData, _card._data))
            {
                card = _card;
                break;
            }
        }
        if (null != card)
        {
            _listScript.addCloneItem(itemData, (int)itemData._count);
            card._data = null;
            UpdateSelectedItem();
        }
    }
    /// <summary>
    /// Redraws all 12 cards from their data, then recomputes totals and re-sorts the list, so it
    /// has to follow any change to a slot.
    /// </summary>
    void UpdateSelectedItem()
    {
        for (int nSlotIdx = 0; nSlotIdx < nSellColCount * nSellRowCount; ++nSlotIdx)
        {
            ItemCard card = _sellList[nSlotIdx];
            if (card._data != null)
            {
                card.setCard(card._data, BaseCard.CardType.Item_Sell_Selected, false, null);
            }
            else
            {
                card.setCard(null, BaseCard.CardType.Item_Sell_Selected, false, null);
            }
        }
        getTotalSellPrice();
        _listScript.onSortAndFilter(ItemListSort.listFilter.max, false, false);
    }

    /// <summary>
    /// Clicking a filled slot returns its item to the list; the list's selection is cleared first.
    /// </summary>
    void onReleaseSell(UIButton btn)
    {
        _listScript.GetSelectedDictionary().Clear();
        ItemCard card = btn.gameObject.GetComponent<ItemCard>();
        if(null != card)
        {
            Item item = card._data as Item; 
            if ( null != item )
            {
                delSelectedItem(item);
            }
        }
        getTotalSellPrice();
    }

    public ObjectList getItemList()
    {
        return _listScript;
    }

    public override void Message(UIButton btn)
    {
        // Buttons are told apart by GameObject name; Close and Back both close the popup.
        if (btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("Fuel"))
        {
            onSell(btn);
        }
        else if (btn.gameObject.name.Equals("Back"))
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
    }

    /// <summary>
    /// Items to send, rebuilt by onSell and handed to the request in OnSellItem.
    /// </summary>
    List<Item> _listSell = new List<global::Item>();
    void onSell(UIButton btn)
    {
        _listSell.Clear();
        foreach(ItemCard card in _sellList)
        {
            if (card.getState() && (card._data as global::Item)._count > 0)
            {
                _listSell.Add(card._data as global::Item);
            }
        }

        if (_listSell.Count > 0)
        {
            // Room left before the limit, without pending fuel. If pending fuel exceeds it (limit
            // 1000, stored 900, pending 150 gives -50), a confirmation popup shows both numbers;
            // an exact fit sends at once.
            long remainCount = _designProduction._limitCount - _townFacility._value;         
            if (remainCount - _getFuel < 0)
            {
                PopupSupplierFuelConfirm popUp = PopupManager.Instance.Show<PopupSupplierFuelConfirm>(PopupManager.PopupType.SupplierFuelConfirm, Define.PopupAnimation.Open);                
                popUp.InitPopup(remainCount, _getFuel);
            }
            else
            {
                OnSellItem();
            }
        }

    }

    /// <summary>
    /// Sends a copy of the facility record and the slot items to the server.
    /// </summary>
    public void OnSellItem()
    {
        WWWAddFuelAlchemyFacility request = WebConnector.Instance.Add<WWWAddFuelAlchemyFacility>();
        _townFacility.Copy(ref request._inputParam._data);
        request._inputParam._itemList = _listSell;
        request.Req();
    }

    /// <summary>
    /// Sums the fuel of every filled slot as per-unit fuel times count, writes the slot count and
    /// total to the labels, and stores the total in _getFuel and whether all 12 slots are full in
    /// _isMaxCount.
    /// </summary>
    void getTotalSellPrice()
    {
        UILabel numLabel = transform.Find("Info").Find("TopLabel").Find("ItemCount").Find("Label").GetComponent<UILabel>();
        UILabel costLabel = transform.Find("Info").Find("TopLabel").Find("Result").Find("Label").GetComponent<UILabel>();

        long totalCost = 0;
        int nCount = 0;
        foreach (ItemCard card in _sellList)
        {
            if (card._data != null)
            {
                Item item = card._data as Item;
                DesignItemGrade itemGrade = TableManager.Instance.GetDesignItemGrade(item.getDesignData()._grade);
                // Per-unit fuel is truncated before multiplying: 66 per unit times 5 units adds
                // 330.
                totalCost += (int)Math.Truncate(itemGrade._materialExchange / _fuelPenalty) * item._count;
                ++nCount;
            }
        }

        numLabel.text = string.Format("{0} / {1}", nCount, nSellRowCount * nSellColCount);
        if ( isOverFuel())
        {
            costLabel.text = string.Format("[FF0000FF]{0:N0}", (totalCost));
        }
        else
        {
            costLabel.text = string.Format("{0:N0}", (totalCost));
        }

        _isMaxCount = nCount == nSellRowCount * nSellColCount;
        _getFuel = totalCost;
    }

    /// <summary>
    /// Room left before the limit, not counting pending fuel.
    /// </summary>
    long getRemainEssence()
    {
        return _designProduction._limitCount - _townFacility._value;
    }

    /// <summary>
    /// Empties every slot without returning counts to the cloned list, then redraws.
    /// </summary>
    public void endSell()
    {
        for (int nSlotIdx = 0; nSlotIdx < nSellColCount * nSellRowCount; ++nSlotIdx)
        {
            ItemCard card = _sellList[nSlotIdx];
            card._data = null;
        }
        UpdateSelectedItem();
    }
    /// <summary>
    /// True when stored fuel, pending fuel and addedFuel together reach or pass the limit: limit
    /// 1000, stored 900 and pending 100 leave 0, which counts as over.
    /// </summary>
    bool isOverFuel(long addedFuel = 0)
    {
        long nRemain = _designProduction._limitCount - ( _townFacility._value + _getFuel + addedFuel);
        return nRemain <= 0;
    }
}
