/*
 * Lets the player choose one stack of material to feed into a guild agit facility's material slot
 * and passes the choice to the facility material support popup. InitPopup copies the facility and
 * support data and builds a per-grade input limit table from config. It then lists every inventory
 * item that matches the featured item's grade and type. Tapping a resource card opens a divide
 * popup, and its callback moves the chosen amount from the resource list into the fuel list.
 * Tapping a fuel card moves it back. Both paths redraw the two grids and the progress gauge. The
 * featured item counts at a config ratio against the slot's remaining capacity.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PopupGuildAgitFuel : PopupBase
{
    private GameObject _prefabItemCard;

    private UIGrid _resourceGrid;

    private UILabel _amountLabel;
    private UISlider _amountGauge;
    private UIScrollView _fuelScrollView;
    private UIGrid _fuelGrid;

    private DesignAgitFacility _designAgitFacility;
    /// <summary>
    /// The featured item. Its counts are scaled by the AGIT_RECOMMENDBUILDITEMVALANCE ratio in both
    /// the remaining-capacity check and the sum.
    /// </summary>
    private int _itemId = 0;
    private DesignItem _designItem;
    /// <summary>
    /// Index into the facility data's _matCnt and _matMax arrays for the slot being filled.
    /// </summary>
    private int _index = 0;
    /// <summary>
    /// Number of fuel entries added. Add and select refuse once it is above 0, so at most one stack
    /// can be staged.
    /// </summary>
    private int _matCnt = 0;
    /// <summary>
    /// Materials available to add, keyed by design id. Entries are decremented as fuel is added and
    /// removed when they reach zero.
    /// </summary>
    private Dictionary<int, Item> _resourceViewList = new Dictionary<int, Item>();
    private Dictionary<int, Item> _fuelList = new Dictionary<int, Item>();
    private AgitFacilityPramOutPutData _data = new AgitFacilityPramOutPutData();
    private AgitFacilitySupportPramOutPutData _dataSupport = new AgitFacilitySupportPramOutPutData();
    /// <summary>
    /// Per-grade input limit keyed by grade starting at 1. With "100,200,300" in config, grade 2
    /// maps to 200.
    /// </summary>
    private Dictionary<int, int> _inputMaxCount = new Dictionary<int, int>();

    public PopupGuildAgitFuel()
    {

    }

    /// <summary>
    /// If either the facility design or the item design is missing, the method returns before any
    /// label is set or any grid reference is assigned.
    /// </summary>
    public void InitPopup(AgitFacilityPramOutPutData facilityData, AgitFacilitySupportPramOutPutData dataSupport, int itemId, int index)
    {
        _data.Copy(facilityData);
        _dataSupport.Copy(dataSupport);
        _designAgitFacility = TableManager.Instance.GetAgitFacility(_data._facilityId);
        if (_designAgitFacility == null)
            return;
        _itemId = itemId;
        _designItem = TableManager.Instance.GetDesignItem(_itemId);
        if (_designItem == null)
            return;
        _index = index;
        UILabel lbl = null;
        Transform tr = null;

        tr = this.transform.Find("ResourceInfo");
        lbl = tr.Find("AreaLabel").GetComponent<UILabel>();
        lbl.text = string.Format(TableManager.String(107057), TableManager.String(_designAgitFacility._name));
        string inputMaxCount = TableManager.GameConfig("AGIT_FACILITYITEMLIMIT");
        string[] inputMaxCountList = inputMaxCount.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
        int gradeIndex = 0;
        foreach (string maxData in inputMaxCountList)
        {
            _inputMaxCount.Add(gradeIndex + 1, int.Parse(inputMaxCountList[gradeIndex]));
            gradeIndex++;
        }
        lbl = tr.Find("NeedLabel").GetComponent<UILabel>();
        // The featured item's grade must have an entry in the limit table for this lookup to
        // succeed.
        lbl.text = string.Format(TableManager.String(107058), _inputMaxCount[_designItem._grade]);

        _prefabItemCard = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
        tr = tr.Find("ItemIconPosition");
        Util.RemoveChild(tr, true);
        Item item = new Item();
        item._designId = _itemId;
        item._count = 1;
        item._isCondition = true;
        ItemCard card = NGUITools.AddChild(tr.gameObject, _prefabItemCard).GetComponent<ItemCard>();
        card.setCard(item, BaseCard.CardType.Item_Normal, false);
        card.transform.Find("On").Find("StackLabel").gameObject.SetActive(false);

        lbl = this.transform.Find("ResourceList").Find("StaticLabel").GetComponent<UILabel>();
        lbl.text = string.Format(TableManager.String(107060), double.Parse(TableManager.GameConfig("AGIT_RECOMMENDBUILDITEMVALANCE")));
        _resourceGrid = this.transform.Find("ResourceList").Find("Grid").GetComponent<UIGrid>();

        _resourceViewList.Clear();
        List<DesignItem> list = TableManager.Instance.GetItemList();

        // Only items with the same grade and type as the featured item are listed. Items the
        // player does not hold still appear, with a count of 0.
        foreach (DesignItem design in list)
        {
            if (design._grade != _designItem._grade || design._type != _designItem._type)
                continue;

            Item data = Global.Instance.GetInventory().GetItemFromItemId(design._index);
            if (data == null)
            {
                data = new Item();
                data._designId = design._index;
                data._count = 0;
                data._isCondition = true;
            }

            _resourceViewList.Add(data._designId, data.Copy());
        }

        this.UpdateResourceList();
        
        tr = this.transform.Find("Info");
        _fuelScrollView = tr.Find("ItemList").GetComponent<UIScrollView>();
        _fuelGrid = _fuelScrollView.transform.Find("Grid").GetComponent<UIGrid>();

        tr = tr.Find("TopLabel");
        lbl = tr.Find("RemainCountLabel").GetComponent<UILabel>();
        lbl.text = string.Format(TableManager.String(107061), _data._matCnt[_index], _data._matMax[_index]);
        _amountLabel = tr.Find("AmountLabel").GetComponent<UILabel>();
        _amountGauge = tr.Find("Guage").GetComponent<UISlider>();

        this.UpdateInfo();
    }

    public void UpdateResourceList()
    {
        Util.RemoveChild(_resourceGrid.transform, true);
        
        ItemCard card = null;
        foreach (Item data in _resourceViewList.Values)
        {
            card = NGUITools.AddChild(_resourceGrid.gameObject, _prefabItemCard).GetComponent<ItemCard>();
            Item item = new Item();
            item._designId = data._designId;
            item._count = data._count;
            item._isCondition = true;
            card.setCard(item, BaseCard.CardType.Item_Check_Condition, false);

            // Cards with a count below 1 are marked prohibited, and SelectObject rejects them as
            // well.
            if (1 > item._count)
                card.setProhibition(true);
            else
                card.setProhibition(false);

            SceneDirector.BuildButtonMessage(card.gameObject, this, "SelectObject");
        }
        _resourceGrid.Reposition();
    }

    /// <summary>
    /// Computes the amount the player may add and opens the divide popup with that amount as its
    /// upper bound. Remaining capacity is max minus already filled minus what is staged here.
    /// </summary>
    void SelectObject(UIButton btn)
    {
        long remainInput = _data._matMax[_index] - _data._matCnt[_index] - GetCurrentSumMaterial();
        if (0 >= remainInput)
        {
            InstanceMsg.Instance.AddMsg(53739, InstanceMsg.Position.Top);
            return;
        }

        Item data = null;
        if (!_resourceViewList.TryGetValue(btn.gameObject.GetComponent<ItemCard>()._data._designId, out data))
            return;

        if (1 > data._count)
        {
            InstanceMsg.Instance.AddMsg(107066, InstanceMsg.Position.Top);
            return;
        }

        if(0 < _matCnt)
        {
            InstanceMsg.Instance.AddMsg(107065, InstanceMsg.Position.Top);
            return;
        }

        long max = remainInput;
        long have = data._count;
        long inputMax = _inputMaxCount[_designItem._grade];
        // For the featured item, both the remaining capacity and the grade limit are divided by
        // the ratio, then truncated after adding 0.05. For example, with a ratio of 2, a remaining
        // capacity of 9 becomes 4 (4.5 + 0.05 truncated) and a limit of 100 becomes 50.
        if (data._designId == _itemId)
        {
            double overValue = 0f;
            long adjustValue = 0;
            overValue = max / double.Parse(TableManager.GameConfig("AGIT_RECOMMENDBUILDITEMVALANCE"));
            adjustValue = (long)Math.Truncate(overValue + 0.05);
            max = adjustValue;

            overValue = inputMax / double.Parse(TableManager.GameConfig("AGIT_RECOMMENDBUILDITEMVALANCE"));
            adjustValue = (long)Math.Truncate(overValue + 0.05);
            inputMax = adjustValue;
        }
        // The result is clamped to the held count and then to the grade limit. A result of 0 or
        // less is rejected with a message.
        if (max > have)
            max = have;
        if (max > inputMax)
            max = inputMax;
        if (0 >= max)
        {
            InstanceMsg.Instance.AddMsg(53739, InstanceMsg.Position.Top);
            return;
        }

        PopupItemDivide popup = PopupManager.Instance.Show<PopupItemDivide>(PopupManager.PopupType.ItemDivide, Define.PopupAnimation.Open, true);
        popup.InitPopupAgitFacility(_itemId, data, callbackItemDivide, max);
    }

    public void callbackItemDivide(Item resultData)
    {
        this.AddMaterial(resultData._designId, resultData._count);
    }

    /// <summary>
    /// Ignores unknown ids, a zero count, and any call after a stack has already been staged.
    /// Otherwise it moves the count from the resource entry into the fuel list and drops the
    /// resource entry once it reaches zero.
    /// </summary>
    public void AddMaterial(int itemID, long count)
    {
        Item resourceItem = null;
        if (!_resourceViewList.TryGetValue(itemID, out resourceItem))
            return;

        if (count == 0)
        {
            return;
        }

        if (0 < _matCnt)
        {
            return;
        }

        _matCnt++;

        Item fuelItem = null;
        if (!_fuelList.TryGetValue(itemID, out fuelItem))
        {
            fuelItem = resourceItem.Copy();
            fuelItem._count = count;
            _fuelList.Add(fuelItem._designId, fuelItem);
        }
        else
        {
            fuelItem._count += count;
        }

        resourceItem._count -= count;
        if (resourceItem._count <= 0)
            _resourceViewList.Remove(itemID);

        this.UpdateResourceList();
        this.UpdateInfo();
    }

    /// <summary>
    /// Returns the whole fuel stack to the resource list, recreating the entry if it had been
    /// removed, and lowers the staged-entry count so another stack can be chosen.
    /// </summary>
    public void RemoveMaterial(int itemID)
    {
        Item fuelItem = null;
        if (!_fuelList.TryGetValue(itemID, out fuelItem))
            return;

        if (1 > _matCnt)
        {
            return;
        }

        _matCnt--;

        Item resourceItem = null;
        if (!_resourceViewList.TryGetValue(itemID, out resourceItem))
        {
            _resourceViewList.Add(fuelItem._designId, fuelItem.Copy());
        }
        else
        {
            resourceItem._count += fuelItem._count;
        }

        _fuelList.Remove(itemID);

        this.UpdateResourceList();
        this.UpdateInfo();
    }

    /// <summary>
    /// The gauge is the staged sum over the remaining capacity. With a max of 20, 10 already filled
    /// and 5 staged, it shows 5/10, which is 0.5.
    /// </summary>
    public void UpdateInfo()
    {
        int currSumMaterial = GetCurrentSumMaterial();

        _amountLabel.text = string.Format(TableManager.String(107063), currSumMaterial, _data._matMax[_index] - _data._matCnt[_index]);
        _amountGauge.value = currSumMaterial / (float)(_data._matMax[_index] - _data._matCnt[_index]);

        Util.RemoveChild(_fuelGrid.transform, true);

        ItemCard card = null;
        foreach (Item data in _fuelList.Values)
        {
            card = NGUITools.AddChild(_fuelGrid.gameObject, _prefabItemCard).GetComponent<ItemCard>();
            Item item = new Item();
            item._designId = data._designId;
            item._count = data._count;
            item._isCondition = true;
            card.setCard(item, BaseCard.CardType.Item_Normal, false);

            SceneDirector.BuildButtonMessage(card.gameObject, this, "RemoveObject");
        }
        _fuelGrid.Reposition();
        _fuelScrollView.ResetPosition();
    }

    void RemoveObject(UIButton btn)
    {
        ItemCard card = btn.gameObject.GetComponent<ItemCard>();
        if (card == null)
            return;

        RemoveMaterial(card._data._designId);
    }

    /// <summary>
    /// Adds up the staged amounts, with the featured item multiplied by the ratio. With a ratio of
    /// 2, 3 featured items count as 6, and 5 other items count as 5, for a total of 11.
    /// </summary>
    int GetCurrentSumMaterial()
    {
        long sumMaterial = 0;
        foreach (Item data in _fuelList.Values)
        {
            double overValue = data._count;
            if (data._designId == _itemId)
                overValue *= double.Parse(TableManager.GameConfig("AGIT_RECOMMENDBUILDITEMVALANCE"));
            long adjustValue = (long)Math.Truncate(overValue + 0.05);
            sumMaterial += adjustValue;
        }

        return (int)sumMaterial;
    }
    
    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("Back"))
        {
            PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("Fuel"))
        {
            // Only the first fuel entry is passed on, which matches the single-stack limit
            // enforced in AddMaterial. The popup closes whether or not anything was sent.
            if(_fuelList.Count > 0)
            {
                Item resultItem = null;
                foreach (KeyValuePair<int, Item> data in _fuelList)
                {
                    resultItem = data.Value;
                    break;
                }

                if (resultItem != null)
                {
                    PopupGuildFacilityMaterialSupport script = PopupManager.Instance.GetPopupScript<PopupGuildFacilityMaterialSupport>(PopupManager.PopupType.GuildFacilityMaterialSupport);
                    if (script != null)
                        script.OnSupport(resultItem._designId, resultItem._count);
                }
            }
            PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
        }
    }
}
