/*
 * Lets the player move inventory items into a twelve-slot grid and sends them as fuel for one
 * essence. Items arrive either by a click in a cloned item list or by a drop on a trigger area.
 * Each item placed in a slot is removed from the clone list and comes back when its slot is
 * cleared. Every change reruns getTotalSellPrice, which caches the total fuel in _getFuel and sets
 * the full-grid flag that the selection checks read. isOverFuel compares the owner's set material
 * plus that cached total against the space left in the essence. onSell gathers the slots into
 * _listSell and then either asks for confirmation or calls OnSellItem.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PopupSupplierFuel : PopupBase
{
    /// <summary>
    /// Clone of the inventory shown beside the grid; slotted items are taken out of it with
    /// delClonetem and put back with addCloneItem.
    /// </summary>
    private ItemList _listScript;
    private ItemCardDropToolTip _itemToolTip;
    /// <summary>
    /// Holds the divide popup once one has been opened; while it is set, stacks of two or more get
    /// no new divide popup.
    /// </summary>
    private PopupItemDivide _dividePopup = null;

    private const int nSellColCount = 3;                                            // 가로 줄수
    private const int nSellRowCount = 4;                                            // 세로 줄수
    
    /// <summary>
    /// Set by InitPopup; all capacity checks read _maxEssence, _essence and the owner's
    /// _setMaterial from it.
    /// </summary>
    private Essence _essence = null;
    private DesignEssenceProduction _designEssence = null;

    /// <summary>
    /// The slot cards, in grid order; a slot is empty when its card's _data is null, and
    /// addSelectedItem fills the first empty one.
    /// </summary>
    private List<ItemCard> _sellList = new List<ItemCard>();                        // item sell panel's list
    /// <summary>
    /// Set by getTotalSellPrice when every slot holds an item; SelectItem refuses new items while
    /// it is true.
    /// </summary>
    private bool _isMaxCount = false;
    /// <summary>
    /// Total fuel of the slotted items, cached by getTotalSellPrice; isOverFuel and the
    /// divide-count math add it to the owner's set material.
    /// </summary>
    private long _getFuel = 0;
    /// <summary>
    /// Divisor for each item's exchange value; it stays 1 until InitPopup copies the design value.
    /// </summary>
    private double _fuelPenalty = 1;

    public PopupSupplierFuel()
    {
    }

    #region init
    /// <summary>
    /// Must run before any other method, since the others read _essence, _sellList and _listScript,
    /// which are set up here.
    /// </summary>
    public void InitPopup(Essence essence)
    {
        _essence = essence;
        _designEssence = _essence.GetDesignEssenceProduction();
        _fuelPenalty = _designEssence._fuelPenalty;

        GameObject objectList = NGUITools.AddChild(transform.Find("PositionList").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ItemList"));
        objectList.name = "ItemList";

        // create item drop panal
        UIGrid gridRow = transform.Find("Info").Find("ItemList").Find("RowGrid").GetComponent<UIGrid>();
        UIGrid gridCol = transform.Find("Info").Find("ItemList").Find("RowGrid").Find("ColGrid").GetComponent<UIGrid>();

        for (int i = 0; i < nSellColCount; ++i)
        {
            GameObject objItemCard = NGUITools.AddChild(gridCol.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard"));
            objItemCard.name = string.Format("itemCard{0}", i + 1);

            // A click on a slot goes to onReleaseSell, which gives that slot's item back to the
            // list.
            SceneDirector.BuildButtonMessage(objItemCard, this, "onReleaseSell");
        }

        ItemSellTrigger itemSellTrigger =  transform.Find("PositionTrigger").gameObject.AddComponent<ItemSellTrigger>();
        // Items dropped on the trigger area are handled by SelectDragItem.
        itemSellTrigger._delegate = SelectDragItem;
        

        gridCol.Reposition();
        
        for(int i=0;i<nSellColCount;++i)
        {
            // Each copy of gridCol carries the three cards made above, so the row grid holds the
            // original plus three copies, the nSellColCount * nSellRowCount slots that the loops
            // below index.
            NGUITools.AddChild(gridRow.gameObject, gridCol.gameObject);
        }
        gridRow.Reposition();

        // Gathers the cards group by group in child order; that order decides which slot
        // addSelectedItem fills first.
        foreach (Transform root in gridRow.transform)
        {
            foreach (Transform transItemCard in root)
            {
                _sellList.Add(transItemCard.GetComponent<ItemCard>());
            }
        }

        _itemToolTip = gameObject.AddComponent<ItemCardDropToolTip>();

        _listScript = objectList.AddComponent<ItemList>();
        _listScript._toolTipScript = _itemToolTip;
        _listScript._isCloneInventory = true;
        // Clicks on entries in the cloned list are handled by SelectItem.
        _listScript.init(BaseCard.CardType.Item_Sell_SelectItem, 7, 1, SelectItem);

        // tip, panel depth setting
        UIPanel myPanel = gameObject.GetComponent<UIPanel>();
        // Lifts the list panel above this popup by adding the two depths. The tooltip depth is
        // then raised by that new list depth, and the duplicate panel goes two above the tooltip,
        // so these three lines must stay in this order.
        _listScript.getScrollView().panel.depth = myPanel.depth + _listScript.getScrollView().panel.depth;
        _listScript._toolTipScript._panelDepth += _listScript.getScrollView().panel.depth;

        UIPanel duplicatePanel = transform.Find("PositionList").Find("PositionDuplicate").GetComponent<UIPanel>();
        duplicatePanel.depth = _listScript._toolTipScript._panelDepth + 2;


        // selected item card init 
        UpdateSelectedItem();
    }

    public void initList()
    {
        // Clears the list's selection before each slotted item is handed back through
        // delSelectedItem.
        _listScript.GetSelectedDictionary().Clear();
        // item selected card clear
        for (int i = 0; i < 12; ++i)
        {
            ItemCard card = _sellList[i];
            if (null != card)
            {
                Item item = card._data as Item;
                if (null != item)
                {
                    delSelectedItem(item);
                }
            }
        }
        // Recomputes the totals and rebuilds the clone list after every slot has been emptied.
        getTotalSellPrice();
        _listScript.initCloneList();
    }
    #endregion

    #region itemList
    /// <summary>
    /// Click path from the clone list. The item is rejected when its sale price is 0 or when the
    /// grid is full. A single item is slotted at once unless the essence is already full. For a
    /// stack, one unit is slotted when a single unit would reach the limit; otherwise the divide
    /// popup opens with a cap on the count.
    /// </summary>
    public void SelectItem(UIButton btn, BaseObject data)
    {
        Item itemData = data as Item;
        if (null == btn)
            return;
        if (null == itemData)
            return;

        if (itemData.getDesignData()._salePrice == 0)
        {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, "invalid Sale Type");
            return;
        }

        // 교환비
        DesignItemGrade design = TableManager.Instance.GetDesignItemGrade(itemData.getDesignData()._grade);
        // Fuel per unit is the grade's exchange value divided by the penalty, with the fraction
        // dropped: an exchange of 10 and a penalty of 3 give 3.33, which becomes 3.
        long item = (long)Math.Truncate(design._materialExchange / _fuelPenalty);
        if (_isMaxCount)
        {
            InstanceMsg.Instance.AddMsg(53738, InstanceMsg.Position.Top);
            return;
        }

        if (itemData._count < 1)
            return;
        else if (itemData._count < 2)
        {
            // True when the owner's set material plus the queued fuel already reaches the space
            // left, so nothing more fits.
            if (isOverFuel(0))
            {
                InstanceMsg.Instance.AddMsg(53607, InstanceMsg.Position.Top);
                return;
            }
            addSelectedItem(itemData.Copy());
            getTotalSellPrice();
        }
        else
        {
            if (null == _dividePopup)
            {
                if (isOverFuel(0))
                {
                    InstanceMsg.Instance.AddMsg(53607, InstanceMsg.Position.Top);
                    return;
                }
                // If even one unit would reach the limit, a one-count copy is slotted without
                // asking for a count.
                if (isOverFuel(item))
                {
                    Item newItem = itemData.Copy();
                    newItem._count = 1;
                    addSelectedItem(newItem);
                    getTotalSellPrice();
                    return;
                }
                // 남은 에센스량 확인
                long nRemainEssnece = _essence._maxEssence - _essence._essence;
                long nGetFuel = _essence._owner._manager._setMaterial + _getFuel;
                long nMaxCount = itemData._count;
                nRemainEssnece -= nGetFuel;
                // The cap is the number of units needed to reach the remaining space, rounded up.
                // With 30 left, 7 per unit and a stack of 10, the stack needs 70 > 30, and 30 % 7
                // = 2, so the cap is 30 / 7 + 1 = 5. With 6 per unit it divides evenly and the cap
                // is 5.
                if (item * itemData._count > nRemainEssnece)
                {
                    if (0 < nRemainEssnece % item)
                    {
                        nMaxCount = nRemainEssnece / item + 1;
                    }
                    else
                    {
                        nMaxCount = nRemainEssnece / item;
                    }
                }

                // The chosen count comes back through resultDevide.
                _dividePopup = PopupManager.Instance.Show<PopupItemDivide>(PopupManager.PopupType.ItemDivide);
                // The old label is shown only when the design's _maxShare is 1.
                _dividePopup._supplierOldLabelShow = (_designEssence._maxShare == 1 ? true : false);
                _dividePopup.InitPopup(itemData, resultDevide, nMaxCount);
            }
        }

    }

    /// <summary>
    /// Drop path from the trigger area; it follows SelectItem's single-item and one-unit rules and
    /// opens the same divide popup.
    /// </summary>
    public void SelectDragItem(Item itemData)
    {
        if (null == itemData)
            return;

        if (itemData.getDesignData()._salePrice == 0)
        {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, "invalid Sale Type");
            return;
        }
        // 교환비
        DesignItemGrade design = TableManager.Instance.GetDesignItemGrade(itemData.getDesignData()._grade);
        long item = (long)Math.Truncate(design._materialExchange / _fuelPenalty);

        if (itemData._count < 1)
            return;

        else if (itemData._count < 2)
        {
            if (isOverFuel(0))
            {
                InstanceMsg.Instance.AddMsg(53607, InstanceMsg.Position.Top);
                return;
            }
            addSelectedItem(itemData.Copy());
            getTotalSellPrice();
        }
        else if (null == _dividePopup)
        {
            if (isOverFuel(0))
            {
                InstanceMsg.Instance.AddMsg(53607, InstanceMsg.Position.Top);
                return;
            }
            if (isOverFuel(item))
            {
                Item newItem = itemData.Copy();
                newItem._count = 1;
                addSelectedItem(newItem);
                getTotalSellPrice();
                return;
            }

            // 남은 에센스량 확인
            long nRemainEssnece = _essence._maxEssence - _essence._essence;
            long nGetFuel = _essence._owner._manager._setMaterial + _getFuel;
            long nMaxCount = itemData._count;
            nRemainEssnece -= nGetFuel;
            if (item * itemData._count > nRemainEssnece)
            {
                // With 30 left and 7 per unit the cap is 30 / 7 + 1 = 5.
                nMaxCount = nRemainEssnece / item + 1;
            }

            _dividePopup = PopupManager.Instance.Show<PopupItemDivide>(PopupManager.PopupType.ItemDivide);
            _dividePopup._supplierOldLabelShow = (_designEssence._maxShare == 1 ? true : false);
            _dividePopup.InitPopup(itemData, resultDevide, nMaxCount);
        }
    }

    /// <summary>
    /// Divide popup callback; a null or zero result adds nothing, but the totals and the item list
    /// are still refreshed.
    /// </summary>
    public void resultDevide(Item resultItem)
    {
        if (resultItem != null && resultItem._count > 0)
        {
            addSelectedItem(resultItem.Copy());
        }
        getTotalSellPrice();
        getItemList().initList(false, true);
    }

    /// <summary>
    /// Puts the item into the first empty slot in _sellList order. When no slot is empty, the item
    /// is not placed and the clone list is left unchanged.
    /// </summary>
    private void addSelectedItem(Item itemData)
    {
        ItemCard choiceCard = null;
        foreach (ItemCard card in _sellList)
        {
            if (null == card._data)
            {
                choiceCard = card;
                break;
            }
        }
        if (null != choiceCard)
        {
            choiceCard._data = itemData;
            // Takes the slotted count out of the cloned list, cast to int.
            _listScript.delClonetem(itemData, (int)itemData._count);
            UpdateSelectedItem();
        }

    }
    /// <summary>
    /// Finds the first slot whose item has the same _idx. It returns the passed item's count to the
    /// clone list and then empties that slot; if no slot matches, nothing changes.
    /// </summary>
    private void delSelectedItem(Item itemData)
    {
        ItemCard choiceCard = null;
        foreach (ItemCard card in _sellList)
        {
            if (null == card._data) continue;

            if (itemData._idx == card._data._idx)
            {
                choiceCard = card;
                break;
            }
        }

        if (null != choiceCard)
        {
            _listScript.addCloneItem(itemData, (int)itemData._count);
            choiceCard._data = null;
            UpdateSelectedItem();
        }
    }

    /// <summary>
    /// Redraws all twelve slots from their _data, recomputes the totals and re-sorts the clone list
    /// so its counts match the slots.
    /// </summary>
    private void UpdateSelectedItem()
    {
        for (int i = 0; i < nSellColCount * nSellRowCount; ++i)
        {
            ItemCard card = _sellList[i];
            if (card._data != null)
                card.setCard(card._data, BaseCard.CardType.Item_Sell_Selected, false);
            else
                card.setCard(null, BaseCard.CardType.Item_Sell_Selected, false);
        }
        getTotalSellPrice();
        _listScript.onSortAndFilter(ItemListSort.listFilter.max, false, false);
    }

    /// <summary>
    /// Finds the pressed slot by comparing the button name with the card names and hands its item
    /// back to the list, stopping at the first match.
    /// </summary>
    private void onReleaseSell(UIButton btn)
    {
        _listScript.GetSelectedDictionary().Clear();
        for (int i = 0; i < nSellColCount * nSellRowCount; ++i)
        {
            if (btn.name.Equals(string.Format("itemCard{0}", i)))
            {
                ItemCard itemCard = btn.gameObject.GetComponent<ItemCard>();

                if (null != itemCard)
                {
                    Item itemData = itemCard._data as Item;
                    if (null != itemData)
                    {
                        delSelectedItem(itemData);
                    }
                }
                break;
            }
        }
        getTotalSellPrice();
    }
    public ObjectList getItemList()
    {
        return _listScript;
    }
    #endregion
    public override void Message(UIButton btn)
    {
        // No, Close and Back all close the popup; Fuel starts the sale.
        if (btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close"))              // Close
        {
            PopupManager.Instance.Close(gameObject);
        }
        else if (btn.gameObject.name.Equals("Fuel"))                  // sell
        {
            onSell(btn);
        }
        else if (btn.gameObject.name.Equals("Back"))                  // back
        {
            PopupManager.Instance.Close(gameObject);
        }
    }

    /// <summary>
    /// Filled by onSell and read by OnSellItem, which may run later from the confirm popup, so it
    /// must keep its contents between those calls.
    /// </summary>
    private List<Item> _listSell = new List<Item>();

    /// <summary>
    /// Collects slots whose card state is true and whose item count is positive, then sends the
    /// fuel or asks for confirmation first.
    /// </summary>
    private void onSell(UIButton btn)
    {
        _listSell.Clear();
        foreach (ItemCard data in _sellList)
        {
            if (data.getState() == true && ((data._data as Item)._count > 0))
            {
                _listSell.Add(data._data as Item);
            }
        }

        if (_listSell.Count > 0)
        {
            long nRemainEssnece = _essence._maxEssence - _essence._essence;
            long nGetFuel = _essence._owner._manager._setMaterial + _getFuel;

            // When the fuel to add is more than the space left (for example 50 left and 60 to
            // add), the confirm popup shows both numbers and its Ok calls OnSellItem. Equal values
            // go straight to the sale.
            if(nRemainEssnece < nGetFuel)
            {
                PopupSupplierFuelConfirm popup = PopupManager.Instance.Show<PopupSupplierFuelConfirm>(PopupManager.PopupType.SupplierFuelConfirm);
                popup.InitPopup(nRemainEssnece, nGetFuel);
            }
            else
            {
                OnSellItem(btn);
            }            
        }
    }

    /// <summary>
    /// Sends _listSell as built in onSell, so call onSell first. If the depot's world is gone from
    /// the inventory, it says the site has changed and its OK closes the depot popups; with no
    /// world to name, no refresh can be asked.
    /// </summary>
    public void OnSellItem(UIButton btn)
    {
        // Looks up the world that holds this essence by the essence's index.
        World curWorld = Global.Instance.GetInventory().GetWorldByEssenceIdx(_essence._idx);
        if(null == curWorld)
        {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 102307, OnUpdateEssence);
            if (curWorld != null)
            {
                WWWUpdateEssence updateEssence = WebConnector.Instance.Add<WWWUpdateEssence>();
                updateEssence._inputParam._worldIdx = curWorld._idx;
                updateEssence._inputParam._worldId = curWorld._worldId;
                updateEssence._reqButton = btn;
                updateEssence.Req();
            }

            return;
        }
        // The request carries the world's index and id, the essence id and _listSell itself.
        WWWAddEssenceFuel addEssenceFuel = WebConnector.Instance.Add<WWWAddEssenceFuel>();
        addEssenceFuel._inputParam._worldIdx = curWorld._idx;
        addEssenceFuel._inputParam._worldId = curWorld._worldId;
        addEssenceFuel._inputParam._essenceId = _essence._essenceId;
        addEssenceFuel._inputParam._listData = _listSell;
        addEssenceFuel.Req();
    }

    /// <summary>
    /// Closes the Supplier, SupplierOld and SupplierFuel popups, then the message box that called
    /// this.
    /// </summary>
    public void OnUpdateEssence(GameObject popupObj, UIButton btn)
    {
        PopupManager.Instance.Close(PopupManager.PopupType.Supplier);
        PopupManager.Instance.Close(PopupManager.PopupType.SupplierOld);
        PopupManager.Instance.Close(PopupManager.PopupType.SupplierFuel);
        MsgBox.Instance.Close(popupObj);

    }

    /// <summary>
    /// Sums, for each filled slot, the truncated per-unit fuel times the item count: two slots of 3
    /// per unit with counts 4 and 5 give 12 + 15 = 27. It updates both labels, then the full-grid
    /// flag and _getFuel.
    /// </summary>
    private void getTotalSellPrice()
    {
        UILabel labelItemCount = transform.Find("Info").Find("TopLabel").Find("ItemCount").Find("Label").GetComponent<UILabel>();
        UILabel labelResultPrice = transform.Find("Info").Find("TopLabel").Find("Result").Find("Label").GetComponent<UILabel>();

        long nCurrentResultPrice = 0;
        int nItemCount = 0;

        foreach (ItemCard itemCard in _sellList)
        {
            if (null != itemCard._data)
            {
                Item itemData = itemCard._data as Item;
                DesignItemGrade design = TableManager.Instance.GetDesignItemGrade(itemData.getDesignData()._grade);
                nCurrentResultPrice += (int)Math.Truncate(design._materialExchange / _fuelPenalty) * itemData._count;
                ++nItemCount;
            }
        }

        // The count is the number of filled slots, not the number of units.
        labelItemCount.text = string.Format("{0} / {1}", nItemCount, 12);
        if(isOverFuel(0))
        {
            // The NGUI color tag shows the total in red when the essence is full.
            labelResultPrice.text = string.Format("[FF0000FF]{0:N0}", nCurrentResultPrice);
        }
        else
        {
            labelResultPrice.text = string.Format("{0:N0}", nCurrentResultPrice);
        }

        _isMaxCount = (nItemCount == nSellColCount * nSellRowCount) ? true : false;
        _getFuel = nCurrentResultPrice;
    }
    private long getRemainEssence()
    {
        return _essence._maxEssence - _essence._essence;
    }

    /// <summary>
    /// Empties every slot without returning the items to the clone list, then redraws.
    /// </summary>
    public void endSell()
    {
        for (int i = 0; i < 12; ++i)
        {
            ItemCard card = _sellList[i];
            card._data = null;
        }
        UpdateSelectedItem();
    }
    /// <summary>
    /// True when the space left is at most the set material plus the queued and added fuel: with 60
    /// left, 10 set, 45 queued and 5 added, 60 &lt;= 60 is true.
    /// </summary>
    private bool isOverFuel(long addedFuel = 0)
    {
        long nRemainEssnece = _essence._maxEssence - _essence._essence;
        long nGetFuel = _essence._owner._manager._setMaterial + _getFuel + addedFuel;

        return nRemainEssnece <= nGetFuel;
    }
}
