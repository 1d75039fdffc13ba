/*
 * Shows a two-tab mailbox popup, normal and auction, as a wrap-content scroll list of mails backed
 * by the inventory's storage lists. InitPopup must run first: it builds the row template, binds
 * the buttons and shows the normal tab. It also asks the server for storage when counts are known
 * but nothing is loaded locally. Taps come back through SelectObject for row buttons and Message
 * for popup buttons. These lead to receive requests, pick-popups for choice items, or paging
 * requests, and receiveEnd or nextStorageEnd rebuild the list afterwards. Per-tab flag arrays and
 * Update throttle the more and reset buttons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupMail : PopupBase
{
    /// <summary>
    /// size marks the end of the tab loops. The two real values index the flag arrays and Global's
    /// _loadedPageNumber, and their ToString names are the child object names of the tab buttons.
    /// </summary>
    public enum eTab
    {
        eNormal = 0,
        eAuction,
        size
    };

    /// <summary>
    /// Inactive template cloned by the wrap content. Each row has an "On" child that shows one mail
    /// and an "Off" child that holds the more button.
    /// </summary>
    GameObject _prefabMailItem;
    UIScrollView _scrollView;

    UIButton _nextBtn;
    /// <summary>
    /// Per-tab enable state of the more button, indexed by eTab. It is cleared on press and set
    /// again in nextStorageEnd.
    /// </summary>
    bool[] _nextBtnFlag = new bool[] { true, true };

    UIButton _resetBtn;
    /// <summary>
    /// Per-tab enable state of the reset button. It is cleared on press and set again by Update on
    /// a later 3-second tick.
    /// </summary>
    bool[] _resetBtnFlag = new bool[] { true, true };

    UIButton _allRecvBtn;

    GameObject _noMail;

    /// <summary>
    /// Mails of the shown tab; UpdateList and SelectObject index rows into it.
    /// </summary>
    List<Storage> _currentStorage = new List<Storage>();
    eTab _mailTab;

    bool _initialize;

    /// <summary>
    /// -1 means Update has not yet recorded a reference second.
    /// </summary>
    int prevSeconds = -1;
    
    // 일반우편 인벤토리가 가득차서 일부만 들고온 경우! (최대 100개 보관)
    public static bool isLastCount_NotEnough_Normal = false;
    /// <summary>
    /// Both static flags are read in UpdateList to hide the trailing more slot for their tab.
    /// </summary>
    public static bool isLastCount_NotEnough_Auction = false; // 경매우편 (최대 30개 보관)

    public void InitPopup()
    {
        for (eTab tab = (int)eTab.eNormal; tab < eTab.size; ++tab)
        {
            // Paging restarts from page 0 for both tabs each time the popup opens.
            Global.Instance._loadedPageNumber[(int)tab] = 0;
        }

        //적절한 녀석으로 초기화.
        _mailTab = eTab.eNormal;

        _prefabMailItem = NGUITools.AddChild(this.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_MailSet"));
        // The card is named "cardObj" because UpdateList finds it by that name in every cloned
        // row.
        GameObject card = NGUITools.AddChild(_prefabMailItem.transform.Find("On").Find("PositionCard").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard"));
        card.name = "cardObj";

        _prefabMailItem.SetActive(false);

        // Both row buttons route to SelectObject, which tells them apart by the button name.
        SceneDirector.BuildButtonMessage(_prefabMailItem.transform.Find("On").Find("GetMailBtn").gameObject, this, "SelectObject");
        SceneDirector.BuildButtonMessage(_prefabMailItem.transform.Find("Off").Find("MoreBtn").gameObject, this, "SelectObject");

        _scrollView = transform.Find("ScrollView").GetComponent<UIScrollView>();

        _resetBtn = transform.Find("Label").Find("Reset").GetComponent<UIButton>();

        _allRecvBtn = transform.Find("OK").GetComponent<UIButton>();

        _noMail = transform.Find("NoMail").gameObject;

        // updateMail needs _scrollView, _resetBtn, _allRecvBtn and _noMail, so it has to stay
        // after they are assigned.
        updateMail(_mailTab);

        int count, countAuction, countCharacter;
        Global.Instance.GetInventory().getCurrentStorageCount(out count, out countAuction, out countCharacter);

        if(count > 0 || countCharacter > 0)
        {
            // Request the normal tab when either the normal or the master local list is empty,
            // even if the other has entries.
            if ( 1 > Global.Instance.GetInventory().GetStorageCount(Storage.eType.eNormal) || 1 > Global.Instance.GetInventory().GetStorageCount(Storage.eType.eMaster))
            {
                WWWGetStorage www = WebConnector.Instance.Add<WWWGetStorage>();
                www.Req(eTab.eNormal);
            }
        }

        if (countAuction > 0)
        {
            if (1 > Global.Instance.GetInventory().GetStorageCount(Storage.eType.eAuction))
            {
                WWWGetStorage www = WebConnector.Instance.Add<WWWGetStorage>();
                www.Req(eTab.eAuction);
            }
        }

        long curStorageLastIdx_1, curStorageLastIdx_2, curStorageLastIdx_3;
        Global.Instance.GetInventory().getCurrentStorageLastIdx(out curStorageLastIdx_1, out curStorageLastIdx_2, out curStorageLastIdx_3);

        // 경매우편 획득로직 추가
        long savedAuctionStorageIdx = System.Math.Max(0L, System.Convert.ToInt64(PlayerPrefs.GetString("auctionStorageLastIdx" + Global.Instance._GameData._userId.ToString()).Length > 0 ? PlayerPrefs.GetString("auctionStorageLastIdx" + Global.Instance._GameData._userId.ToString()) : "0"));
        // The saved auction index comes from PlayerPrefs under a per-user key. An empty string
        // reads as 0, and Math.Max clamps a negative value to 0. The badge shows only when the
        // current latest index is larger, e.g. saved 40 and current 42 turns it on. updateMail
        // saves the key on opening the auction tab, which later keeps the badge off.
        bool newAuctionFlag = curStorageLastIdx_2 > savedAuctionStorageIdx;
        transform.Find("eAuction").Find("New").gameObject.SetActive(newAuctionFlag);

        // Update does nothing until this is set.
        _initialize = true;
    }

    
    /// <summary>
    /// Switches to curTab, records the tab's latest storage indexes as seen, restores the tab's
    /// reset-button state and rebuilds the list from the top. It also shows only that tab's "On"
    /// highlight and shows or hides the receive-all button.
    /// </summary>
    public void updateMail(eTab curTab)
    {
        _mailTab = curTab;

        long curStorageLastIdx_1, curStorageLastIdx_2, curStorageLastIdx_3;
        Global.Instance.GetInventory().getCurrentStorageLastIdx(out curStorageLastIdx_1, out curStorageLastIdx_2, out curStorageLastIdx_3);
        // The normal tab stores both the first and third last indexes; the auction tab stores the
        // second.
        if (_mailTab == eTab.eNormal)
        {
            PlayerPrefs.SetString("nomralStorageLastIdx" + Global.Instance._GameData._userId.ToString(), (System.Math.Max(0L, curStorageLastIdx_1)).ToString());
            PlayerPrefs.SetString("masterStorageLastIdx" + Global.Instance._GameData._userId.ToString(), (System.Math.Max(0L, curStorageLastIdx_3)).ToString());
            PlayerPrefs.Save();
        }
        else if (_mailTab == eTab.eAuction)
        {
            PlayerPrefs.SetString("auctionStorageLastIdx" + Global.Instance._GameData._userId.ToString(), (System.Math.Max(0L, curStorageLastIdx_2)).ToString());
            PlayerPrefs.Save();
        }
        

        Global.Instance.GetInventory().CheckNewStorage();

        if (_mailTab == eTab.eAuction)
        {
            transform.Find("eAuction").Find("New").gameObject.SetActive(false);
        }
        // The caption is the UILabel on the button's parent, grayed while the button is disabled.
        _resetBtn.isEnabled = _resetBtnFlag[(int)_mailTab];
        UILabel resetLabel = _resetBtn.transform.parent.GetComponent<UILabel> ();
        if (_resetBtn.isEnabled == false)
        {
            resetLabel.color = Color.gray;
        }
        else
        {
            resetLabel.color = Color.white;
        }

        _currentStorage.Clear();
        // The field now refers to whatever list the inventory returns for the tab.
        _currentStorage = Global.Instance._GameData._inventory.GetListStorage(_mailTab);

        //탭인터페이스를 정리해야 한다.
        for (eTab tab = eTab.eNormal; tab < eTab.size; ++tab)
        {
            GameObject go = null;
            // Only the selected tab's "On" child stays active.
            if (_mailTab == tab)
            {
                go = transform.Find(tab.ToString()).Find("On").gameObject;
                go.SetActive(true);
            }
            else
            {
                transform.Find(tab.ToString()).Find("On").gameObject.SetActive(false);
            }
        }

        // getStorageCount adds one slot for the more row and also toggles the no-mail notice.
        Util.SetupWrapContentItem(_scrollView, _prefabMailItem, getStorageCount(), new UIWrapContent.OnInitializeItem(UpdateList));

        refreshAllRecvBtn();
    }

    /// <summary>
    /// Wrap-content callback that fills one row. Slot indexes below Count show a mail, and the slot
    /// equal to Count may show the more button or be hidden.
    /// </summary>
    void UpdateList(GameObject obj, int wrapIndex, int realIndex)
    {
        // Mathf.Abs makes realIndex non-negative before it is used as a list index.
        int index = Mathf.Abs(realIndex);
        
        obj.transform.Find("On").gameObject.SetActive(true);
        obj.transform.Find("Off").gameObject.SetActive(false);
        obj.SetActive(true);
        // SelectObject parses this name back to find which mail a tapped button belongs to.
        obj.name = index.ToString();

        // With exactly 100 mails there are 101 slots, and slot 100 is hidden here, so no more
        // button appears.
        if(index == this._currentStorage.Count && this._currentStorage.Count >= 100)
        {
            obj.SetActive(false);
            return;
        }

        // With no mail the single slot from getStorageCount is hidden while _noMail is shown.
        if (index > this._currentStorage.Count || this._currentStorage.Count == 0)
        {
            obj.SetActive(false);
            return;
        }

        // 인벤토리가 만원이어서 더보기가 못들어간경우
        if (index == this._currentStorage.Count && this._currentStorage.Count < 100)       // 100개 = 우편 100개만 받아서 들어간 경우
        {
            // When the current tab's static flag is set, the trailing slot stays hidden instead of
            // offering the more button.
            if (_mailTab == eTab.eNormal && isLastCount_NotEnough_Normal ||
                _mailTab == eTab.eAuction && isLastCount_NotEnough_Auction)
            {
                obj.SetActive(false);
                return;
            }
        }

        if (index == this._currentStorage.Count && this._currentStorage.Count < 100)       // 100개 = 우편 100개만 받아서 들어간 경우
        {
            obj.transform.Find("On").gameObject.SetActive(false);
            obj.transform.Find("Off").gameObject.SetActive(true);

            // Cached so nextStorageEnd can re-enable this button when the next page arrives.
            _nextBtn = obj.transform.Find("Off").Find("MoreBtn").GetComponent<UIButton>();
            _nextBtn.isEnabled = _nextBtnFlag[(int)_mailTab];
            UILabel labelMail = _nextBtn.transform.Find("Label").GetComponent<UILabel>();
            labelMail.color = _nextBtn.isEnabled ? Color.white : Color.gray;
        }
        else
        {
            Storage storage = this._currentStorage[index];
            DesignMailBox mailDesign = TableManager.Instance.getDesignMailBox(storage._mailBoxId);

            UISprite img = obj.transform.Find("On").Find("Img").GetComponent<UISprite>();
            UILabel name = obj.transform.Find("On").Find("Name").GetComponent<UILabel>();
            UILabel period = obj.transform.Find("On").Find("Period").GetComponent<UILabel>();
            UILabel msg = obj.transform.Find("On").Find("Msg").GetComponent<UILabel>();
            UILabel label = obj.transform.Find("On").Find("GetMailBtn").Find("Label").GetComponent<UILabel>();

            //각 요소를 설정한다.
            Transform cardPosition = obj.transform.Find("On").Find("PositionCard");
            ItemCard itemCard = cardPosition.Find("cardObj").GetComponent<ItemCard>();

            // A display-only Item built from the storage fields: _value2 becomes the enchant level
            // (cast to byte), _value3 the magic id and _value4 the magic client id.
            Item item = new Item();
            item._designId = storage._itemId;
            item._count = storage._count;
            item._isCondition = true;
            item._enchantLevel = (byte)storage._value2;
            item._magicId = storage._value3;
            item._magicClientId = storage._value4;
            itemCard.setCard(item, BaseCard.CardType.Item_mail);

            if (mailDesign != null)
            {
                img.atlas = ResManager.GetAtlas(mailDesign._folder, mailDesign._atlas);
                img.spriteName = mailDesign._image;
                name.text = string.Format("{0}", TableManager.String(mailDesign._addresser));

                string strBody = string.Empty;
                // For mail box ids 3 and 5 the description's {0} takes the name of the item in
                // _value1, or the literal "Item". The button caption also follows that item rather
                // than _itemId.
                if( storage._mailBoxId == 3 || storage._mailBoxId == 5) 
                {
                    DesignItem itemDesign = TableManager.Instance.GetDesignItem(storage._value1);
                    if( itemDesign != null ) 
                    {
                        strBody = string.Format(TableManager.String(mailDesign._description), TableManager.String(itemDesign._name));
                    }
                    else
                    {
                        strBody = string.Format(TableManager.String(mailDesign._description), "Item");
                    }
                    if (itemDesign != null)
                    {
                        ChangeGetMailButtonMsg(label, itemDesign._useFunctionType);
                    }
                    else
                    {
                        label.text = TableManager.String(55511);
                    }
                }
                else
                {
                    // As in the branch above, a mail item missing from the table uses the default
                    // button caption.
                    DesignItem itemDesign = TableManager.Instance.GetDesignItem(storage._itemId);
                    strBody = string.Format("{0}", TableManager.String(mailDesign._description));
                    if (itemDesign != null)
                    {
                        ChangeGetMailButtonMsg(label, itemDesign._useFunctionType);
                    }
                    else
                    {
                        label.text = TableManager.String(55511);
                    }
                }
                msg.text = strBody;
            }
            else
            {
                // A mail box id with no table entry falls back to a fixed common sprite and the
                // sender "GM".
                img.atlas = ResManager.GetAtlas("Popup/Atlas/", "Prefab_PopupUI_Common");
                img.spriteName = "mailbox-faceincon-001";
                name.text = "GM";
                msg.text = string.Empty;
            }
            // A non-empty web text replaces whatever body was set above.
            if(storage._strWebLanguage.Length > 0)
            {
                msg.text = storage._strWebLanguage;
            }

            //기간 표시
            if (storage._remainHour == 0) //무제한, 0.x시간 남음
            {
                period.text = TableManager.String(55556); // 유효기간 없음
            }
            else
            {
                // Remaining time is the expiry (_createTime plus _remainHour) minus UtcNow shifted
                // by 9 hours. E.g. expiry at 12:00 two days ahead with now 11:00 gives 2 days 1
                // hour, and the days-plus-hours format is used.
                TimeSpan timeStamp = storage._createTime.AddHours(storage._remainHour) - DateTime.UtcNow.AddHours(9);
                if (timeStamp.Days > 0)
                {
                    period.text = string.Format(TableManager.String(55508), timeStamp.Days) + " " + string.Format(TableManager.String(55509), timeStamp.Hours);
                }
                else if (timeStamp.Hours > 0)
                {
                    period.text = string.Format(TableManager.String(55509), timeStamp.Hours) + " " + string.Format(TableManager.String(55510), timeStamp.Minutes);
                }
                else
                {
                    // Under an hour shows minutes, and a zero or negative minute count shows 1.
                    period.text = string.Format(TableManager.String(55510), timeStamp.Minutes > 0 ? timeStamp.Minutes : 1);
                }
            }
        }
    }

    /// <summary>
    /// Maps an item's use function to one of three captions. Grants of characters or monsters get
    /// one caption, and choose, rename, promotion and enchant items get another. Everything else,
    /// including gachaItem and explore, gets 55511, the same caption callers use when the item
    /// design is missing.
    /// </summary>
    private void ChangeGetMailButtonMsg( UILabel label, DesignItem.functionType functionType )
    {
        if ( functionType == DesignItem.functionType.character
            || functionType == DesignItem.functionType.monster
            || functionType == DesignItem.functionType.gachaCharacter
            || functionType == DesignItem.functionType.gachaMonster)
        {
            label.text = TableManager.String( 55515 );
        }
        else if ( functionType == DesignItem.functionType.gachaItem
            || functionType == DesignItem.functionType.explore)
        {
            label.text = TableManager.String( 55511 );
        }
        else if ( functionType == DesignItem.functionType.chooseCharacter
            || functionType == DesignItem.functionType.chooseMonster
            || functionType == DesignItem.functionType.chooseEquipItem
            || functionType == DesignItem.functionType.changeUserName
            || functionType == DesignItem.functionType.characterPromotion
            || functionType == DesignItem.functionType.characterEnchant)
        {
            label.text = TableManager.String( 55516 );
        }
        else
        {
            label.text = TableManager.String( 55511 );
        }
    }

    /// <summary>
    /// Handles both row buttons. MoreBtn requests the next page; GetMailBtn either opens a
    /// pick-popup for choice-type items or sends a receive request for that one mail.
    /// </summary>
    void SelectObject(UIButton btn)
    {
        if (btn.name.Equals("MoreBtn"))
        {
            // The flag is cleared before the request so repeated taps are ignored until
            // nextStorageEnd runs.
            _nextBtnFlag[(int)_mailTab] = false;

            _nextBtn = btn;
            _nextBtn.isEnabled = _nextBtnFlag[(int)_mailTab];
            UILabel labelMail = _nextBtn.transform.Find("Label").GetComponent<UILabel>();
            labelMail.color = _nextBtn.isEnabled ? Color.white : Color.gray;
            nextStorage();
        }
        else
        {
            // GetMailBtn sits under "On" under the row, so parent.parent is the row that
            // UpdateList named with its index.
            int index = System.Convert.ToInt32(btn.transform.parent.parent.name);
            // Guards the trailing slot and a list that shrank after the row was drawn.
            if (index >= _currentStorage.Count)
            {
                return;
            }

            Storage storage = _currentStorage[index];

            // 특수아이템
            DesignItem designItem = TableManager.Instance.GetDesignItem(storage._itemId);
            if (designItem != null)
            {
                if ( designItem._useFunctionType == DesignItem.functionType.chooseCharacter )
                {
                    // Each choice popup is opened only when the matching storage is not full.
                    // Otherwise a message shows and nothing is requested.
                    if ( Global.Instance._GameData.isCharacterFull(0) == true )
                    {
                        InstanceMsg.Instance.AddMsg(53648, InstanceMsg.Position.Center, 1.0f);
                        return;
                    }
                    PopupCharacterChooseGet popup = PopupManager.Instance.Show<PopupCharacterChooseGet>(PopupManager.PopupType.CharacterChooseGet, Define.PopupAnimation.Open, true);
                    popup.InitPopup(storage, btn);
                    return;

                }
                else if ( designItem._useFunctionType == DesignItem.functionType.chooseMonster )
                {
                    if ( Global.Instance._GameData.isMonsterFull(0) == true )
                    {
                        InstanceMsg.Instance.AddMsg(100017, InstanceMsg.Position.Center, 1.0f);
                        return;
                    }
                    PopupMonsterChooseGet popup = PopupManager.Instance.Show<PopupMonsterChooseGet>(PopupManager.PopupType.MonsterChooseGet, Define.PopupAnimation.Open, true);
                    popup.InitPopup(storage, btn);
                    return;
                }
                else if ( designItem._useFunctionType == DesignItem.functionType.chooseEquipItem )
                {
                    if ( Global.Instance._GameData.isItemFull(0) == true )
                    {
                        InstanceMsg.Instance.AddMsg(53575, InstanceMsg.Position.Center, 1.0f);
                        return;
                    }
                    PopupItemChooseGet popup = PopupManager.Instance.Show<PopupItemChooseGet>(PopupManager.PopupType.ItemChooseGet, Define.PopupAnimation.Open, true);
                    popup.InitPopup(storage, btn);
                    return;
                }
                else if ( designItem._useFunctionType == DesignItem.functionType.changeUserName )
                {
                    PopupNameInput popup = PopupManager.Instance.Show<PopupNameInput>(PopupManager.PopupType.NameInput, Define.PopupAnimation.Open, true);
                    popup._storage = storage;
                    popup.InitPopup();
                    return;
                }
                else if ( designItem._useFunctionType == DesignItem.functionType.characterPromotion )
                {
                    // 0개 일때
                    int nCount = Global.Instance.GetInventory().getCharacterCountGradeFilter( designItem._useFunctionValue );
                    // With no character passing the grade filter, a message shows instead of the
                    // promotion popup.
                    if( nCount == 0 )
                    {
                        string strMsg = TableManager.String(53668);
                        if(designItem._useFunctionValue != 0)
                        {
                            // The grade name comes from the design at _useFunctionValue - 1 and is
                            // appended only when the value is non-zero.
                            DesignCharacterGrade design = TableManager.Instance.GetDesignCharacterGrade(designItem._useFunctionValue - 1);
                            strMsg += " " + string.Format(TableManager.String(53669), TableManager.String(design._name));
                        }
                        InstanceMsg.Instance.AddMsg(strMsg, InstanceMsg.Position.Center, 1.0f);
                        return;
                    }

                    PopupUsePromotionItem popup = PopupManager.Instance.Show<PopupUsePromotionItem>(PopupManager.PopupType.UsePromotionItem, Define.PopupAnimation.Open, true);
                    popup.InitPopup(storage, btn);
                    return;
                }
                else if ( designItem._useFunctionType == DesignItem.functionType.characterEnchant)
                {
                    PopupCharacterEnchantItem popup = PopupManager.Instance.Show<PopupCharacterEnchantItem>(PopupManager.PopupType.CharacterEnchantItem, Define.PopupAnimation.Open, true);
                    popup.InitPopup(storage, btn);
                    return;
                }
            }

            // Items without a special use function, or with no table entry, go through the normal
            // capacity check and request.
            List<Storage> reqList = new List<Storage>();
            reqList.Add(storage);
            checkRequest(reqList, btn);            
        }
    }

    /// <summary>
    /// Requests the next storage page for the shown tab; the Reset handler sets the page back to 0
    /// before calling it.
    /// </summary>
    public void nextStorage()
    {
        WWWGetStorage www = WebConnector.Instance.Add<WWWGetStorage>();
        www.Req(_mailTab);
    }

    /// <summary>
    /// Reloads the list from the top, then re-enables the more button for the tab given. _nextBtn
    /// is null when no more row has been drawn yet.
    /// </summary>
    public void nextStorageEnd(eTab tab, int count)
    {
        // receiveEnd reloads _mailTab, the tab currently shown, not necessarily tab.
        receiveEnd(true);
        if( tab == eTab.eNormal)
        {
            _nextBtnFlag[0] = true;
            if (null != _nextBtn)
            {
                _nextBtn.isEnabled = _nextBtnFlag[0];
                UILabel labelMail = _nextBtn.transform.Find("Label").GetComponent<UILabel>();
                labelMail.color = _nextBtn.isEnabled ? Color.white : Color.gray;
            }
        }
        else if (tab == eTab.eAuction)
        {
            _nextBtnFlag[1] = true;
            if (null != _nextBtn)
            {
                _nextBtn.isEnabled = _nextBtnFlag[1];
                UILabel labelMail = _nextBtn.transform.Find("Label").GetComponent<UILabel>();
                labelMail.color = _nextBtn.isEnabled ? Color.white : Color.gray;
            }
        }
    }
    
    /// <summary>
    /// Callback of the receive-all message box. Only the "Yes" button sends anything, and the box
    /// is closed on any button.
    /// </summary>
    public void receiveAll( GameObject obj, UIButton btn )
    {
        if (btn.gameObject.name.Equals("Yes") == true )
        {
            List<Storage> reqList = new List<Storage>();
            List<Storage> chooseItemList = new List<Storage>();

            foreach (Storage storage in _currentStorage)
            {
                if (storage == null)
                    continue;

                DesignItem designItem = TableManager.Instance.GetDesignItem(storage._itemId);
                if (designItem == null)
                    continue;

                // Items whose design reports isActive are left out of the bulk request; every
                // other mail with a table entry is sent together.
                if (designItem.isActive() == true)
                {
                    chooseItemList.Add(storage);
                }
                else
                {
                    reqList.Add(storage);
                }
            }

            if (reqList.Count > 0)
            {
                checkRequest(reqList, btn);
            }
            else
            {
                InstanceMsg.Instance.AddMsg(TableManager.String(53576), InstanceMsg.Position.Center, 1.0f);
            }
        }
        MsgBox.Instance.Close(obj);
    }

    /// <summary>
    /// Sends one receive request carrying a picked design id, with _chooseIdx set to 0. The long
    /// overload below does the reverse.
    /// </summary>
    public void checkRequestChoose(Storage req, int chooseID, UIButton reqButton)
    {
        WWWRecvStorage www = WebConnector.Instance.Add<WWWRecvStorage>();
        www._inputParam._listData.Add(req);
        www._inputParam._chooseID = chooseID;
        www._inputParam._chooseIdx = 0;
        www._reqButton = reqButton;
        www.Req();
    }

    public void checkRequestChoose(Storage req, long chooseIdx, UIButton reqButton)
    {
        WWWRecvStorage www = WebConnector.Instance.Add<WWWRecvStorage>();
        www._inputParam._listData.Add(req);
        www._inputParam._chooseID = 0;
        www._inputParam._chooseIdx = chooseIdx;
        www._reqButton = reqButton;
        www.Req();
    }

    /// <summary>
    /// Runs a capacity check and then sends every storage in reqList in one request with no choice
    /// values.
    /// </summary>
    void checkRequest( List<Storage> reqList, UIButton reqButton )
    {
        Storage storageData = null;
        DesignItem designData = null;

        foreach (Storage storage in reqList)
        {
            DesignItem designItem = TableManager.Instance.GetDesignItem(storage._itemId);
            if (designItem == null)
                continue;

            // Only the first active item in the list is checked for capacity; later ones are not
            // looked at.
            if (designItem.isActive() == true)
            {
                storageData = storage;
                designData = designItem;
                break;
            }
        }

        if( storageData != null )
        {
            if (designData._useFunctionType == DesignItem.functionType.character
                || designData._useFunctionType == DesignItem.functionType.gachaCharacter)
            {
                // The character check passes 0 while the monster and item checks pass the
                // storage's _count.
                if (Global.Instance._GameData.isCharacterFull(0) == true)
                {
                    InstanceMsg.Instance.AddMsg(TableManager.String(100016), InstanceMsg.Position.Center, 1.0f);
                    return;
                }
            }
            else if ( designData._useFunctionType == DesignItem.functionType.monster
                || designData._useFunctionType == DesignItem.functionType.gachaMonster)
            {
                if (Global.Instance._GameData.isMonsterFull(storageData._count) == true)
                {
                    InstanceMsg.Instance.AddMsg(TableManager.String(100017), InstanceMsg.Position.Center, 1.0f);
                    return;
                }
            }
            else if (designData._useFunctionType == DesignItem.functionType.gachaItem )
            {
                if (Global.Instance._GameData.isItemFull(storageData._count) == true)
                {
                    InstanceMsg.Instance.AddMsg(TableManager.String(53562), InstanceMsg.Position.Center, 1.0f);
                    return;
                }
            }
        }

        // If no active item was found, or its check passed, the whole list is sent unchanged.
        WWWRecvStorage www = WebConnector.Instance.Add<WWWRecvStorage>();
        www._inputParam._listData.AddRange(reqList);
        www._inputParam._chooseID = 0;
        www._inputParam._chooseIdx = 0;
        www._reqButton = reqButton;
        www.Req();
    }

    /// <summary>
    /// Re-enables the reset button of the shown tab on a 3-second tick.
    /// </summary>
    public new void Update()
    {
        if (_initialize == false)
        {
            return;
        }

        // On the first call it only records the second. E.g. with prevSeconds 10, Time.time 12.9
        // gives 2 and returns, while 13.1 gives 3 and proceeds, setting prevSeconds to 13.
        if (prevSeconds == -1)
        {
            prevSeconds = (int)System.Math.Truncate(Time.time);
        }
        else if (3 <= (int)System.Math.Truncate(Time.time) - prevSeconds)
        {
            prevSeconds = (int)System.Math.Truncate(Time.time);
        }
        else
        {
            return;
        }

        for (eTab tab = eTab.eNormal; tab < eTab.size; ++tab)
        {
            // Only the shown tab is restored; a tab left while disabled stays disabled until it is
            // shown again on a tick.
            if (_resetBtnFlag[(int)tab] == false && _mailTab == tab)
            {
                _resetBtnFlag[(int)_mailTab] = true;
                _resetBtn.isEnabled = _resetBtnFlag[(int)_mailTab];
                UILabel resetLabel = _resetBtn.transform.parent.GetComponent<UILabel>();
                if (_resetBtn.isEnabled == false)
                {
                    resetLabel.color = Color.gray;
                }
                else
                {
                    resetLabel.color = Color.white;
                }
            }
        }
    }

    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);

            // Refreshes the new-mail state after closing, since the tabs updated the saved last
            // indexes.
            Global.Instance.GetInventory().CheckNewStorage();
        }
        else if (btn.gameObject.name.Equals("OK"))
        {
            // With an empty list the receive-all confirmation is not shown.
            if (_currentStorage.Count < 1)
            {
                return;
            }
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, TableManager.String(55701), receiveAll);
        }
        else if (btn.gameObject.name.Equals(eTab.eNormal.ToString()))
        {
            updateMail(eTab.eNormal);
        }
        else if (btn.gameObject.name.Equals(eTab.eAuction.ToString()))
        {
            updateMail(eTab.eAuction);
        }
        else if (btn.gameObject.name.Equals("Reset") )
        {
            // While the flag is false, further Reset taps do nothing until Update restores it.
            if (_resetBtnFlag[(int)_mailTab])
            {
                _resetBtnFlag[(int)_mailTab] = false;
                _resetBtn.isEnabled = _resetBtnFlag[(int)_mailTab];
                UILabel resetLabel = _resetBtn.transform.parent.GetComponent<UILabel>();
                if (_resetBtn.isEnabled == false)
                {
                    resetLabel.color = Color.gray;
                }
                else
                {
                    resetLabel.color = Color.white;
                }

                // Restarting at page 0 makes nextStorage fetch the first page again.
                Global.Instance._loadedPageNumber[(int)_mailTab] = 0;

                nextStorage();
            }
        }
    }

    /// <summary>
    /// Hides the receive-all button while the shown tab has no mail.
    /// </summary>
    void refreshAllRecvBtn()
    {
        if (null == _allRecvBtn)
            return;

        bool enabled = _currentStorage.Count > 0 ? true : false;

        _allRecvBtn.gameObject.SetActive( enabled);
    }

    /// <summary>
    /// Reloads the shown tab's list from the inventory. It rebuilds from the top when initPos is
    /// true or the list is short, and otherwise calls the update variant.
    /// </summary>
    public void receiveEnd(bool initPos)
    {
        _currentStorage = Global.Instance._GameData._inventory.GetListStorage(_mailTab);

        // The slot count includes the more row, so e.g. 2 mails give 3 slots, which is below 4 and
        // forces a full rebuild.
        if (4 > this.getStorageCount())
        {
            initPos = true;
        }

        if (initPos)
        {
            Util.SetupWrapContentItem(_scrollView, _prefabMailItem, getStorageCount(), new UIWrapContent.OnInitializeItem(UpdateList));
        }
        else
        {
            Util.UpdateWrapContentItem(_scrollView, getStorageCount(), new UIWrapContent.OnInitializeItem(UpdateList));
        }

        refreshAllRecvBtn();
    }

    void EndEffect(GameObject obj)
    {
        // The object two levels above obj is destroyed.
        Destroy(obj.transform.parent.parent.gameObject);
    }


    /// <summary>
    /// Returns the row slot count and, as a side effect, shows the no-mail notice when the list is
    /// empty.
    /// </summary>
    int getStorageCount()
    {
        if (this._currentStorage.Count < 1)
        {
            _noMail.SetActive(true);
        }
        else
        {
            _noMail.SetActive(false);
        }
        // Mails are capped at 100 slots plus one trailing slot, e.g. 7 mails give 8 and 250 give
        // 101.
        return Mathf.Min(100, this._currentStorage.Count) + 1;
    }
}
