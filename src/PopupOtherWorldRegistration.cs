/*
 * Lets the player choose which characters are registered to the other-world city's registration
 * facility, up to the capacity given by the first supply value of the facility's level entry.
 * InitPopup loads the stored registration, builds the bottom character list once and marks the
 * characters already registered, then draws the top slots. Selection changes reach _selectList
 * from the bottom list through SelectCard and from taps on top cards through UnSelectCard, and
 * both end in a full redraw of the top grid. On close, the selection is compared with the stored
 * list and a deploy request is sent only when they differ; Upgrade and Revive open follow-up
 * popups.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupOtherWorldRegistration : PopupBase
{
    private CharacterCardToolTip _characterToolTip;
    private UIScrollView _effectScrollView;
    private Transform _formDeployTab;
    private ObjectListBottom _characterList;
    private long _registrationIdx;

    public int _cityId;
    CharacterRegistrationData _registrationData;
    /// <summary>
    /// Characters currently chosen, in the order shown in the top grid; each top card is named
    /// after its index here, and UnSelectCard parses that name back.
    /// </summary>
    public List<BaseObject> _selectList = new List<BaseObject>();

    public void InitPopup(int cityId)
    {
        Global.Instance._friendsManager.ClearFriendsBattleList();

        _cityId = cityId;
        CityInfoData cityInfo = Global.Instance.GetInventory().GetCityInfo(_cityId);
        _registrationData = Global.Instance.GetInventory().GetOtherTownParam()._registrationData;
        _registrationIdx = cityInfo._registrationIdx;

        _characterToolTip = gameObject.AddComponent<CharacterCardToolTip>();

        _formDeployTab = transform.Find("CharaterRoot");

        // The first supply value of the current level is the slot count, and it limits both the
        // bottom list's selection and the number of top slots.
        DesignFacilityLevel designFacilityLevel = TableManager.Instance.GetFacilityLevel(_registrationData._registrationId, _registrationData._level);
        // The bottom list is created only once. On later calls it is reinitialized in place and
        // UpdateRegistration is not rerun, so _selectList keeps whatever it already holds.
        if(null == _characterList)
        {
            GameObject objectListBottom = NGUITools.AddChild(_formDeployTab.Find("Prefab_CharacterListBot").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ObjectListBottom"));
            _characterList = objectListBottom.GetComponent<ObjectListBottom>();
            _characterList._toolTipScript = _characterToolTip;
            _characterList.init(BaseCard.CardType.Character_Registration_SelectItem, designFacilityLevel._supply[0], new ObjectListBottom.selectDelegate(SelectCard), Inventory.CharacterListSort.Attack);

            // Draws the list one depth above this popup's panel, or at the effect scroll view's
            // depth when one is set.
            int depth = this.GetComponent<UIPanel>().depth + 1;
            if(null != _effectScrollView)
            {
                depth = _effectScrollView.panel.depth;
            }

            _characterList.ChangeDepth(depth);

            // Runs after the list exists because it marks each registered character as selected in
            // _characterList.
            UpdateRegistration();
        }
        else
        {
            _characterList.init(BaseCard.CardType.Character_Registration_SelectItem, designFacilityLevel._supply[0], new ObjectListBottom.selectDelegate(SelectCard), Inventory.CharacterListSort.Attack);
        }

        UpdateCharacterList();
    }

    public void UpdateRegistration()
    {
        // Rebuilds the selection from the stored registration and discards any picks that were not
        // saved.
        _selectList.Clear();

        List<long> _indexList = new List<long>();
        foreach (long index in _registrationData._characterList)
        {
            _indexList.Add(index);
        }

        foreach (long registerIndex in _indexList)
        {
            // A zero id is skipped, so it adds neither a character nor a selection mark.
            if (registerIndex == 0)
                continue;

            _selectList.Add(Global.Instance.GetInventory().GetCharacterData(registerIndex));
            _characterList.Select(registerIndex);
        }
    }

    public void UpdateBottomCharacterList()
    {
        if(null != _characterList)
        {
            _characterList.StartCardAnimation();
        }
    }

    public void UpdateCharacterList()
    {
        // Every call clears the grid and recreates all cards, so card names always match the
        // current indices in _selectList.
        Transform topCardRoot = _formDeployTab.Find("CharacterSet");
        UIGrid topGrid = topCardRoot.GetComponent<UIGrid>();
        Util.RemoveChild(topGrid.transform);

        // Registration data is read again from the inventory so the slot count follows the latest
        // facility level.
        _registrationData = Global.Instance.GetInventory().GetOtherTownParam()._registrationData;
        DesignFacilityLevel designFacilityLevel = TableManager.Instance.GetFacilityLevel(_registrationData._registrationId, _registrationData._level);

        GameObject cardPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard");
        GameObject cardObject = null;
        Character character = null;
        CharacterCard card = null;
        int i = 0;

        foreach (BaseObject data in _selectList)
        {
            character = data as Character;
            cardObject = NGUITools.AddChild(topGrid.gameObject, cardPrefab);
            // The name is the card's index in _selectList; UnSelectCard turns it back into an
            // index with int.Parse.
            cardObject.name = i.ToString();
            card = cardObject.GetComponent<CharacterCard>();

            // A character without a wait record gets a default DateTime, which lies in the past,
            // so UnSelectCard lets it be removed.
            WaitBattleTimeData res = Global.Instance.GetInventory().GetWaitBattleTime(character._idx);
            if (res != null)
            {
                character._waitBattleTime = res._limitTime;
            }
            else
            {
                character._waitBattleTime = new System.DateTime();
            }
            card.setCard(character, BaseCard.CardType.Character_Registration_SelectItem);
            SceneDirector.BuildButtonMessage(cardObject, this, "UnSelectCard");
            i++;
        }

        // Fills the remaining capacity with empty slot cards that get no button message. For
        // example, capacity 5 with 2 selected gives cards "0" and "1" followed by three empty
        // slots; when more are selected than capacity allows, no empty slot is added.
        for (int j = i; j < designFacilityLevel._supply[0]; j++)
        {
            cardObject = NGUITools.AddChild(topGrid.gameObject, cardPrefab);
            card = cardObject.GetComponent<CharacterCard>();
            card.setCard(null, BaseCard.CardType.Character_Registration_Selected);
        }

        topGrid.Reposition();
        topGrid.enabled = true;

        // Keeps the bottom list's selection limit in step with the capacity.
        _characterList.SetMaxCount(designFacilityLevel._supply[0]);
    }

    /// <summary>
    /// Called by the bottom list and by UnSelectCard: it adds or removes the object, then redraws
    /// the top grid.
    /// </summary>
    public void SelectCard(BaseObject data, bool isSelect)
    {
        if (isSelect == true)
        {
            _selectList.Add(data);
        }
        else
        {
            _selectList.Remove(data);
        }

        UpdateCharacterList();
    }

    /// <summary>
    /// Handles a tap on a filled top card. Removal is refused during an expedition, while the
    /// bottom list is animating, or while the character's wait-battle time has not passed;
    /// otherwise the card is unmarked in the bottom list and SelectCard removes it.
    /// </summary>
    void UnSelectCard(UIButton btn)
    {
        if (Global.Instance._GameData._expeditionInfo._isExpedition)
        {
            InstanceMsg.Instance.AddMsg(60485, InstanceMsg.Position.Top);
            return;
        }
        if (_characterList == null)
            return;

        if (_characterList.IsCardAnimation())
            return;

        int idx = int.Parse(btn.gameObject.name);

        // 0806 카드 더블클릭할 경우 카운트 체크.
        if (idx >= _selectList.Count)
            return;

        BaseObject data = _selectList[idx];
        Character character = data as Character;

        // The remainder is the stored wait time minus the current UTC time shifted by nine hours;
        // any positive remainder blocks removal.
        TimeSpan remainWaitBattleTime = character._waitBattleTime - System.DateTime.UtcNow.AddHours(9);
        if (remainWaitBattleTime.TotalSeconds > 0)
        {
            InstanceMsg.Instance.AddMsg(TableManager.String(53683), InstanceMsg.Position.Center);
            return;
        }

        // Unmarks the card in the bottom list before the selection list changes, while idx still
        // points at it.
        _characterList.UnSelect(_selectList[idx]._idx);

        SelectCard(data, false);
    }

    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close"))
        {
            // isSame ends true only if every selected id appears in the stored list and the counts
            // match. For example, stored [3, 7] and selected [7, 3] give true and no request,
            // while selected [3] fails the count check. An empty selection never enters the loop,
            // so isSame stays false and a request is sent.
            bool isSame = false;
            List<long> orgIndexList = _registrationData._characterList;
            foreach (BaseObject card in _selectList)
            {
                foreach (long regiChar in orgIndexList)
                {
                    // Reset for each stored id so the flag reflects only whether the current
                    // selected card was found.
                    isSame = false;
                    if (card._idx == regiChar)
                    {
                        isSame = true;
                        break;
                    }
                }
                // The first selected card with no match ends the scan with isSame false.
                if (isSame == false)
                    break;
            }

            if (_selectList.Count != orgIndexList.Count)
                isSame = false;


            if (isSame == false)
            {
                // The request lists every selected id in display order.
                WWWDeployRegistration wwwdeploy = WebConnector.Instance.Add<WWWDeployRegistration>();
                wwwdeploy._inputParam._worldId = Global.Instance._GameData._otherWorldID;
                wwwdeploy._inputParam._cityId = Global.Instance._GameData._otherWorldCityID;
                wwwdeploy._inputParam._registrationIdx = _registrationIdx;
                wwwdeploy._inputParam._registrationId = _registrationData._registrationId;
                foreach (BaseObject card in _selectList)
                {
                    wwwdeploy._inputParam._characterList.Add(card._idx);
                }
                wwwdeploy.Req();
            }

            // The popup closes whether or not a request was sent.
            PopupManager.Instance.Close(gameObject);
        }
        else if (btn.gameObject.name.Equals("Upgrade"))
        {
            CharacterRegistrationData registrationData = Global.Instance.GetInventory().GetOtherTownParam()._registrationData;
            // The next level is looked up only to test whether it exists; a missing entry means
            // the facility is at its top level.
            DesignFacilityLevel nextDesign = TableManager.Instance.GetFacilityLevel(registrationData._registrationId, (short)(registrationData._level + 1));

            if (nextDesign == null)
            {
                InstanceMsg.Instance.AddMsg(53684, InstanceMsg.Position.Top);
                return;
            }

            PopupOtherWorldRegistrationUpgrade popupRevive = PopupManager.Instance.Show<PopupOtherWorldRegistrationUpgrade>(PopupManager.PopupType.OtherWorldRegistrationUpgrade, Define.PopupAnimation.Open);
            popupRevive.InitPopup(_cityId);
        }
        else if (btn.gameObject.name.Equals("Revive"))
        {
            // Revive is offered only when some wait-battle time is recorded.
            if(Global.Instance.GetInventory().ExistwWaitBattleTime() == false)
            {
                InstanceMsg.Instance.AddMsg(104608, InstanceMsg.Position.Top);
                return;
            }

            PopupBuySell popupRevive = PopupManager.Instance.Show<PopupBuySell>(PopupManager.PopupType.BuySell, Define.PopupAnimation.Open);
            popupRevive._callBackScript = ReviveCallBack;
            // The price is the game config value, converted to long.
            popupRevive.InitPopup(PopupBuySell.eType.Revive_Registration, Convert.ToInt64(TableManager.Instance.GetGameConfig("RESURRECTION_PRICE")), 2);
        }
    }

    /// <summary>
    /// Runs when the buy popup reports a button, and only Ok acts. It checks that regular plus
    /// event cash covers the price, checks again that wait times still exist, then sends the reset
    /// request with this button attached.
    /// </summary>
    void ReviveCallBack(UIButton btn, PopupBuySell script)
    {
        if (btn.name.Equals("Ok"))
        {
            if ((Global.Instance._GameData._cash + Global.Instance._GameData._eventCash) < script.getPrice())
            {
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 60010, callbackCashShop);
                return;
            }

            if (Global.Instance.GetInventory().ExistwWaitBattleTime() == false)
            {
                InstanceMsg.Instance.AddMsg(104608, InstanceMsg.Position.Top);
                return;
            }

            WWWInitWaitBattleTime wwwResWaitTime = WebConnector.Instance.Add<WWWInitWaitBattleTime>();
            wwwResWaitTime._inputParam._worldId = Global.Instance._GameData._otherWorldID;
            wwwResWaitTime._inputParam._cityId = _cityId;
            wwwResWaitTime._inputParam._registrationIdx = _registrationData._registrationIdx;
            wwwResWaitTime._reqButton = btn;
            wwwResWaitTime.Req();
        }
    }

    /// <summary>
    /// Yes opens the quick shop; the message box closes either way.
    /// </summary>
    void callbackCashShop(GameObject obj, UIButton btn)
    {
        if (btn.gameObject.name.Equals("Yes"))
        {
            PopupQuickShopList.QuickShop(2);
        }
        MsgBox.Instance.Close(obj);
    }
}
