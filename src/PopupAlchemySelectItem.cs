/*
 * Shows the recipes for a facility's production type as selectable cards and asks the server to
 * switch the facility to the chosen one. Each card's GameObject is named after its production
 * index so SelectItem can parse the index back, and _cardList maps that index to the card. The
 * first card is selected shortly after InitPopup, and each selection feeds the consume check. The
 * confirm button has to pass that check before the warning popup or OnSelect sends the change
 * request.
 */
using UnityEngine;
using System.Collections.Generic;
public class PopupAlchemySelectItem : PopupBase
{
    int _facilityId = 0;
    Town _townFacility;

    /// <summary>
    /// 0 means nothing selected; a nonzero value survives a second InitPopup on the same popup and
    /// is then selected again if its card exists.
    /// </summary>
    int _selectedId = 0;
    UIScrollView _scrollView;
    UIGrid _grid;

    CheckConsumeFacility _checkConsumeScript;
    Dictionary<int, ItemCard> _cardList = new Dictionary<int, ItemCard>();
    
    public void InitPopup(int facilityId)
    {
        _facilityId = facilityId;
        _townFacility = Global.Instance.GetInventory().GetTownFacility(_facilityId);
        
        DesignFacility design = TableManager.Instance.GetFacility(_facilityId);
        List<DesignProduction> productionList = TableManager.Instance.GetProductionByType(design._productionType);
        
        _scrollView = transform.Find("ItemList").Find("ScrollView").GetComponent<UIScrollView>();
        _grid = _scrollView.transform.Find("Grid").GetComponent<UIGrid>();
        _cardList.Clear();
        
        Util.RemoveChild(_grid.transform, true);
        ItemCard item = null;
        GameObject src = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
        foreach (DesignProduction production in productionList)
        {
            item = NGUITools.AddChild(_grid.gameObject, src).GetComponent<ItemCard>();
            // The name carries the production index, which SelectItem reads back with int.Parse.
            item.gameObject.name = production._index.ToString();
            _cardList.Add(production._index, item);
            
            Item itemData = new Item();
            itemData._designId = production._productionItem;
            itemData._count = 1;
            itemData._isCondition = true;
            item.setCard(itemData, BaseCard.CardType.Item_AlchemySelectItem, false, null);
            // Cards whose required level is above the facility's show that level; -1 shows none.
            if(_townFacility._level < production._level)
            {
                item.setFacilityLevel(production._level);
            }
            else
            {
                item.setFacilityLevel(-1);
            }
            SceneDirector.BuildButtonMessage(item.gameObject, this, "SelectItem");
        
            // Only the first production in list order becomes the default.
            if(_selectedId == 0)
            {
                _selectedId = production._index;
            }
        }
        _grid.Reposition();
        _scrollView.ResetPosition();


        _checkConsumeScript = transform.Find("Resource").Find("ConsumeCondition").GetComponent<CheckConsumeFacility>();
        // Selects the remembered card 0.2 seconds later rather than at once.
        Invoke("FirstSelect", 0.2f );
    }
    void FirstSelect()
    {
        ItemCard card = null;
        if(_cardList.TryGetValue(_selectedId, out card))
        {
            SelectItem(card.GetComponent<UIButton>());
        }
    }
    public void SelectItem(UIButton btn)
    {
        ItemCard card = null;
        int selectedId = int.Parse(btn.gameObject.name);
        // Deselects the previous card before marking the new one.
        if (_cardList.TryGetValue(_selectedId, out card))
        {
            card.Select(false);
        }
        
        _selectedId = selectedId;
        if (_cardList.TryGetValue(_selectedId, out card))
        {
            card.Select(true);
        }

        DesignProduction prductionData = TableManager.Instance.GetProduction(_selectedId);
        _checkConsumeScript.init(prductionData, this);
    }

    public void OnSelect(UIButton btn)
    {
        // No request is sent while nothing is selected.
        if(_selectedId > 0)
        {
            WWWChangeItemAlchemyFacility request = WebConnector.Instance.Add<WWWChangeItemAlchemyFacility>();
            _townFacility.Copy(ref request._inputParam._data);
            request._inputParam._productionId = _selectedId;
            request._reqButton = btn;
            request.Req();
        }
    }

    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("SellectItem"))
        {
            CheckConsume.eResult checkResult = _checkConsumeScript.check();
            if (checkResult != CheckConsume.eResult.result_Completed)
            {
                InstanceMsg.Instance.AddMsg(53503);
                return;
            }
            // Option value 1 skips the warning and sends the request at once; any other value
            // shows the warning, whose Yes button calls OnSelect.
            bool bNotWarning = Option.GetOption(Option.OptionType.AlchemyWarning) == 1 ? false : true;
            if(bNotWarning)
            {
                PopupAlchemyWarning popUp = PopupManager.Instance.Show<PopupAlchemyWarning>(PopupManager.PopupType.AlchemyWarning, Define.PopupAnimation.Open);
                popUp.InitPopup();
            }
            else
            {
                OnSelect(btn);
            }
        }
    }
}
