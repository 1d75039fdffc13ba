/*
 * Lets the player pick characters from a scrollable list, shows up to six of them in a fixed grid
 * of material cards with the gem totals their sale would give, and drives the sell flow. Selection
 * lives in the CharacterList component; SelectCharacter refills the six cards from its selected
 * entries and recounts the totals. SellNow refuses characters that are in use, asks for an extra
 * confirmation when any has a filled item slot, and opens the confirm popup. That popup calls
 * OnSell, which passes the cards to CheckDeleteObject and, on a true result, sends the sell
 * request. Each stage counts only cards with data, an idx of at least 1 and a true getState.
 */
using UnityEngine;
using LitJson;
using System;
using System.Collections.Generic;
using System.Linq;

public class PopupCharacterSell : PopupBase  
{
    private CharacterList			    _listScript;
    private UILabel     			    _listCountLabel;
    private UILabel     			    _getRedLabel;
    private UILabel     			    _getGreenLabel;
    private UILabel     			    _getWhiteLabel;

    /// <summary>
    /// Number of material slots; InitPopup builds two rows of half this count, and
    /// UpdateSelectCharacter indexes the card list up to it.
    /// </summary>
    private const int                   _materialMaxCount   = 6;
    /// <summary>
    /// Taken from the price labels' prefab text on first init and used as format strings, because
    /// UpdateMaterialInfo overwrites those labels with the formatted totals.
    /// </summary>
    private string                      _formatGetRed       = string.Empty;
    private string                      _formatGetGreen     = string.Empty;
    private string                      _formatGetWhite     = string.Empty;
    /// <summary>
    /// Material cards in grid order, first row then second; slot i here is filled from the list's
    /// selected entry i.
    /// </summary>
    private List<CharacterCard>         _listMaterialCard   = new List<CharacterCard>();

    /// <summary>
    /// Recomputed from zero by UpdateMaterialInfo and read again by SellNow and when opening the
    /// confirm popup.
    /// </summary>
    private int                         _materialCount;
    private int                         _getRed;
    private int                         _getGreen;
    private int                         _getWhite;
    public bool                         _isEssenceChange;

    public PopupCharacterSell()
    {

    }

    public void InitPopup()
    {
        GameObject obj      = NGUITools.AddChild(transform.Find("PositionList").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ObjectList"));
        obj.name            = "CharacterList";

        Transform sellList  = transform.Find("SellList");
        _listCountLabel     = sellList.Find("ListCount/Label").GetComponent<UILabel>();

        Transform price     = sellList.Find("Price");

        _getRedLabel        = price.Find("Red/Count").GetComponent<UILabel>();

        // Only the first read is kept, so a later InitPopup does not take an already formatted
        // total as the format.
        if (string.IsNullOrEmpty(_formatGetRed))
        {
            _formatGetRed = _getRedLabel.text;
        }

        _getGreenLabel      = price.Find("Green/Count").GetComponent<UILabel>();

        if (string.IsNullOrEmpty(_formatGetGreen))
        {
            _formatGetGreen = _getGreenLabel.text;
        }

        _getWhiteLabel      = price.Find("White/Count").GetComponent<UILabel>();

        if (string.IsNullOrEmpty(_formatGetWhite))
        {
            _formatGetWhite = _getWhiteLabel.text;
        }

        GameObject gridCol          = sellList.Find("MaterialSet/GridCol").gameObject;
        GameObject gridRow          = gridCol.transform.Find("GridRow").gameObject;
        GameObject gridRow2         = null;
		GameObject charaCard		= ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard");

        // Six slots give three cards per row.
        int		gridColCount           = _materialMaxCount / 2;

        for (int i = 0; i < gridColCount; ++i)
        {
			GameObject obj1			= NGUITools.AddChild(gridRow, charaCard);
        }

        // The second row is cloned from the first after it was filled, so it starts with the same
        // three cards.
        gridRow2                    = NGUITools.AddChild(gridCol, gridRow);
        gridRow2.transform.localScale = gridRow.transform.localScale;

        UIGrid gridRowGrid              = gridRow.GetComponent<UIGrid>();
        UIGrid gridRowGrid2             = gridRow2.GetComponent<UIGrid>();

        gridRowGrid.Reposition();
        gridRowGrid2.Reposition();

        UIGrid gridColGrid              = gridCol.GetComponent<UIGrid>();

        gridColGrid.Reposition();
        // Routes clicks inside the material grid to Message, which unselects the clicked character
        // in the list.
        SceneDirector.BuildButtonMessage(gridColGrid.gameObject, this, "Message");
        // Collects cards row by row, which fixes the slot order used by every other method.
        setMaterialCard(gridRowGrid);
        setMaterialCard(gridRowGrid2);
                        
        _listScript         = obj.AddComponent<CharacterList>();    
        // SelectCharacter is passed as the list's callback, so list selections refresh the slots
        // and totals.
        _listScript.init(BaseCard.CardType.Character_Sell_SelectItem, 5, 6, SelectCharacter, false);
        _listScript._isCheckNewMark = true;

        // Need to set selective panel depth 
        // Parent_Depth + _scrollView.panel.depth; 
        UIPanel popupPanel = gameObject.GetComponent<UIPanel>();
        _listScript.getScrollView().panel.depth = popupPanel.depth + _listScript.getScrollView().panel.depth;
        // Fills the count and price labels for the initial slot state.
        UpdateMaterialInfo();
    }

    /// <summary>
    /// Appends rather than replaces, so each grid passed adds its child cards after those already
    /// collected.
    /// </summary>
    public void setMaterialCard(UIGrid grid)
    {
        foreach (Transform card in grid.transform)
        {
            CharacterCard charCard = card.GetComponent<CharacterCard>();
            _listMaterialCard.Add(charCard);
        }
    }

    public void SelectCharacter(UIButton btn, BaseObject data)
    {
        UpdateSelectCharacter();
        UpdateMaterialInfo();
    }

    /// <summary>
    /// Refills all six slots by position from the list's selection, slot i taking selected entry i;
    /// each slot's _data is cleared before setCard is called.
    /// </summary>
    private void UpdateSelectCharacter()
    {
        for (int i = 0; i < _materialMaxCount; i++)
        {
            CharacterCard card  = _listMaterialCard[i];
            card._data          = null;
			Character data		= _listScript.GetSelectedDataFromIndex(i) as Character;

            card.setCard(data, BaseCard.CardType.Character_Combine_Seleted, false);
        }

    }

    public void UpdateMaterialInfo()
    {
        _materialCount  = 0;
        _getRed         = 0;
        _getGreen       = 0;
        _getWhite       = 0;

        foreach (CharacterCard card in _listMaterialCard)
        {
            // Skips empty slots and cards whose getState is false, the same filter every sell step
            // uses.
            if (card._data == null || card._data._idx < 1)
                continue;

            if(card.getState() == false)
                continue;

            Character data      = card._data as Character;    
            
            // Card Count         
            _materialCount      = _materialCount + 1;                 
            
            // Card Red/Green/White Calculation
            DesignCharacterRecruit designRecruit  = TableManager.Instance.GetCharacterRecruit(data._designId, (byte)data._grade);
            // The sale price comes from the recruit table entry for the character's design id and
            // grade, with the grade cast to byte for the lookup.
            int itemType        =    designRecruit._saleItemType;
            long itemValue      =    designRecruit._saleItemValue;

            // Each counted card adds its value to one gem total, e.g. two red-priced cards at 100
            // give a raw red total of 200; a sale item type other than the three gems adds to no
            // total, though the card is still counted.
            if (itemType == (int)Define.ItemType.REDGEM)
            {                   
                _getRed         = _getRed + (int)itemValue;
            }
            else if (itemType == (int)Define.ItemType.GREENGEM)
            {                   
                _getGreen       = _getGreen + (int)itemValue;
            }
            else if (itemType == (int)Define.ItemType.WHITEGEM)
            {                   
                _getWhite       = _getWhite + (int)itemValue;
            }
        }
        
        // The industry adjustment is applied once to each whole total, not per card.
        _getRed             = Global.Instance.GetInventory().CalcIndustryValue(_getRed, DesignIndustry.FunctionType.Character_Sell);
        _getGreen           = Global.Instance.GetInventory().CalcIndustryValue(_getGreen, DesignIndustry.FunctionType.Character_Sell);
        _getWhite           = Global.Instance.GetInventory().CalcIndustryValue(_getWhite, DesignIndustry.FunctionType.Character_Sell);
                
        _listCountLabel.text    = string.Format(TableManager.String(103053), _materialCount);    
        _getRedLabel.text       = string.Format(_formatGetRed, _getRed);
        _getGreenLabel.text     = string.Format(_formatGetGreen, _getGreen);
        _getWhiteLabel.text     = string.Format(_formatGetWhite, _getWhite);
    }

    public CharacterList getCharacterList()
    {
        return _listScript;
    }
    
    /// <summary>
    /// Empties the slots and the list's selection dictionary, then rebuilds the slots from the now
    /// empty selection and zeroes the totals.
    /// </summary>
    public void ClearMaterialList()
    {
        foreach(CharacterCard card in _listMaterialCard)
            card._data      = null;

        _listScript.GetSelectedDictionary().Clear();
        UpdateSelectCharacter();
        UpdateMaterialInfo();
    }

    /// <summary>
    /// Callback of the two-button message box SellNow opens when an item slot is filled; any button
    /// other than Yes only closes the box.
    /// </summary>
    public void OnReallySell(GameObject popupObj, UIButton btn)
    {
        if (btn.gameObject.name.Equals("Yes"))
        {
            // Repeats SellNow's in-use check; if any counted character is busy the box closes and
            // the confirm popup is not opened.
            foreach (CharacterCard card in _listMaterialCard)
            {
                if (card._data == null || card._data._idx < 1)
                    continue;

                if(card.getState() == false)
                    continue;

                if (Global.Instance.GetInventory().isCharacterDeploy(card._data._idx) ||
                    Global.Instance.GetInventory().isCharacterExplore(card._data._idx) ||
                    Global.Instance.GetInventory().isCharacterRegistration(card._data._idx) ||
                    Global.Instance.GetInventory().isCharacterSanctum(card._data._idx) ||
                    Global.Instance.GetInventory().isCharacterEventEssence(card._data._idx) ||
                    Global.Instance.GetInventory().isCharacterEventEssenceInvite(card._data._idx) ||
                    Global.Instance.GetInventory().isCharacterSuppressor(card._data._idx) ||
                    Global.Instance._GameData._agit._facilityBuildSupporterCharacterList.Values.ToList().Contains(card._data._idx))
                {
                    MsgBox.Instance.Close(popupObj);
                    InstanceMsg.Instance.AddMsg(TableManager.String(53524), InstanceMsg.Position.Center, 1.0f);
                    return;
                }
            }
            PopupCharacterSellConfirm instance = PopupManager.Instance.Show<PopupCharacterSellConfirm>(PopupManager.PopupType.CharacterSellConfirm,
              Define.PopupAnimation.Open, true);
            instance.InitPopup(_materialCount, _getRed, _getGreen, _getWhite);
        }
        
        // Closes the message box on each path that reaches here, including after the confirm popup
        // has been shown.
        MsgBox.Instance.Close(popupObj);
    }

    /// <summary>
    /// Handles material card clicks and named buttons alike: a click on a slot holding data first
    /// unselects that character in the list, then the name checks run as usual.
    /// </summary>
    public override void Message(UIButton btn)
    {
        CharacterCard card      = null;

        card                    = btn.GetComponent<CharacterCard>();

        if (null != card && card._data != null)
        {
            // Retrieving the "idx" of the material character CharacterCard
            long characterId    = card._data._idx;

            // Update the Material CharacterCard matched with Selected List Scroll Object Card with your state of selection if any.    
            _listScript.SelectListFromObjectIdx(characterId);

            // if the material character CharacterCard is selected in CharacterList(Material List), then remove it from Selective card.
            // It is Like unselect the Selected CharacterCard.
            if (card._data != null && _listScript.GetSelectedDictionary().ContainsKey(characterId) == true)
            {
                _listScript.releaseSeletedCard(characterId);                                      
            }
        }
            
        

        // Both buttons refresh the character info popup's list when that popup is open, then close
        // this one.
        if (btn.gameObject.name.Equals("Close") || btn.gameObject.name.Equals("Exit"))
        {
            PopupCharacterInfo instance = PopupManager.Instance.GetPopupScript<PopupCharacterInfo>(PopupManager.PopupType.CharacterInfo);

            if (instance != null)
                instance.UpdateCharacterList();

            PopupManager.Instance.Close(gameObject);
        }
        else if (btn.gameObject.name.Equals("SellNow"))
        {
            // Uses the count from the last UpdateMaterialInfo, so the sale stops when no counted
            // slot holds a character.
            if(_materialCount < 1)
            {
                InstanceMsg.Instance.AddMsg(TableManager.String(106667), InstanceMsg.Position.Center, 1.0f);
                return;
            }

            bool bHasEssence        = false;
            foreach (CharacterCard materialCard in _listMaterialCard)
            {
                if (materialCard._data == null || materialCard._data._idx < 1)
                    continue;

                if(materialCard.getState() == false)
                    continue;

                // A counted character that is deployed, exploring, registered, in the sanctum or a
                // facility build supporter, or flagged by the EventEssence, EventEssenceInvite or
                // Suppressor checks, stops the sale with one message.
                if (Global.Instance.GetInventory().isCharacterDeploy(materialCard._data._idx) ||
                    Global.Instance.GetInventory().isCharacterExplore(materialCard._data._idx) ||
                    Global.Instance.GetInventory().isCharacterRegistration(materialCard._data._idx) ||
                    Global.Instance.GetInventory().isCharacterSanctum(materialCard._data._idx) ||
                    Global.Instance._GameData._agit._facilityBuildSupporterCharacterList.Values.ToList().Contains(materialCard._data._idx) ||
                    Global.Instance.GetInventory().isCharacterEventEssence(materialCard._data._idx) ||
                    Global.Instance.GetInventory().isCharacterEventEssenceInvite(materialCard._data._idx) ||
                    Global.Instance.GetInventory().isCharacterSuppressor(materialCard._data._idx))
                {
                    InstanceMsg.Instance.AddMsg(TableManager.String(53524), InstanceMsg.Position.Center, 1.0f);
                    return;
                }

                Character character     = materialCard._data as Character;
                
                // bHasEssence turns true when any of the five item slots of any counted character
                // has a design id above 0; once true, the remaining slot tests are skipped.
                if (bHasEssence == false && 
                    null != character._itemSlot1 && 
                    0 < character._itemSlot1._designId)
                        bHasEssence     = true;

                if (bHasEssence == false && 
                    null != character._itemSlot2 && 
                    0 < character._itemSlot2._designId)
                        bHasEssence     = true;

                if (bHasEssence == false && 
                    null != character._itemSlot3 && 
                    0 < character._itemSlot3._designId)
                        bHasEssence     = true;

                if (bHasEssence == false && 
                    null != character._itemSlot4 && 
                    0 < character._itemSlot4._designId)
                        bHasEssence     = true;

                if (bHasEssence == false && 
                    null != character._itemSlot5 && 
                    0 < character._itemSlot5._designId)
                        bHasEssence     = true;
            }

            // Without filled item slots the confirm popup opens at once; otherwise OnReallySell
            // decides after the extra message box.
            if (!bHasEssence)
            {
                PopupCharacterSellConfirm instance = PopupManager.Instance.Show<PopupCharacterSellConfirm>(PopupManager.PopupType.CharacterSellConfirm,
                                                                                                                        Define.PopupAnimation.Open, true);
                instance.InitPopup(_materialCount, _getRed, _getGreen, _getWhite);
            }
            else
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 53540, OnReallySell);
        }
    }

    /// <summary>
    /// Called from the confirm popup's Ok; gathers the counted characters and hands them to
    /// CheckDeleteObject, which answers through OnSellConfirm.
    /// </summary>
    public void OnSell()
    {
        List<BaseObject>  list      = new List<BaseObject>();

        foreach (CharacterCard card in _listMaterialCard)
        {
            if (card._data == null || card._data._idx < 1)
                continue;

            if(card.getState() == false)
                continue;

            list.Add(card._data);
        }

        CheckDeleteObject.Check(list, null, OnSellConfirm);
    }

    /// <summary>
    /// Rebuilds the idx list from the slots with the same filter rather than reusing the list given
    /// to the check, and sends nothing when result is false.
    /// </summary>
    public void OnSellConfirm(bool result)
    {
        if (result)
        {
            WWWSellCharacter    www                 = WebConnector.Instance.Add<WWWSellCharacter>();

            www._inputParam._userId                 = Global.Instance._GameData._userId;

            foreach (CharacterCard card in _listMaterialCard)
            {
                if (card._data == null || card._data._idx < 1)
                    continue;

                if(card.getState() == false)
                    continue;

                www._inputParam._idxList.Add(card._data._idx);  // idx list to be passed for sell.
            }

            www.Req();
        }
    }
}
