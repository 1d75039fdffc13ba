/*
 * Shows one sanctum's production state and lets the player pick a character, join, lock or close
 * it. InitPopup builds the card once, then UpdateSanctumInfo fills the material, timer, progress
 * and per-slot rows from the inventory entry and the server's user list. CalcMakeValue splits the
 * production amount between participants by character stat and rank bonus. The current user's
 * entry drives the selectable slot, the character stats panel and the join checks. Buttons are
 * routed by object name through Message, and lock and close go through confirmation callbacks
 * before a web request is sent.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupSanctum : PopupBase
{
    /// <summary>
    /// Key for the inventory lookup; every refresh method re-reads the sanctum data through it, so
    /// a stale _newEssenceData is replaced on each update.
    /// </summary>
    public long _sanctumIdx;

    DesignNewEssenceProduction _designNewEssenceProduction = null;
    /// <summary>
    /// Card in the current user's own slot; it is only assigned inside UpdateSanctumInfo, so
    /// UpdateCharacterInfo depends on that having run first.
    /// </summary>
    CharacterCard _characterCard = null;
    NewEssenceData _newEssenceData = null;
    /// <summary>
    /// Per-slot details from the server, indexed by list position and read by the no-argument
    /// UpdateSanctumInfo.
    /// </summary>
    List<NewEssenceUserDetail> _newEssenceDetailList = null;

    GameObject _prefabCharacterCard = null;
    GameObject _prefabSanctumBlockCard = null;
    GameObject _sanctumCard = null;

    public void InitPrefab()
    {
        // The sanctum card doubles as the "already loaded" flag, so prefabs and the icon child are
        // created only on the first call.
        if (null != _sanctumCard) {
            return;
        }

        GameObject prefabCard = null;

        prefabCard = ResManager.GetObject("OtherWorld/Prefab/", "Prefab_SanctumCard");
        Transform trLayer = transform.Find("SanctumIcon");
        // Existing children of the icon layer are cleared before the new card is attached, so only
        // one sanctum card sits under it.
        Util.RemoveChild(trLayer, true);
        _sanctumCard = NGUITools.AddChild(trLayer.gameObject, prefabCard);
        _prefabCharacterCard = ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard");
        _prefabSanctumBlockCard = ResManager.GetObject("OtherWorld/Prefab/", "Prefab_SanctumBlockCard");
    }

    public void InitPopup(GetNewEssenceDetailParamOutput outparam)
    {
        _sanctumIdx = outparam._newEssenceIdx;

        _newEssenceData = Global.Instance.GetInventory().GetNewEssence(_sanctumIdx);
        // When the inventory has no entry for this index, nothing is built and the popup keeps
        // whatever it showed before.
        if (null == _newEssenceData) {
            return;
        }

        // Must run before the sanctum card is used below, since _sanctumCard is created here.
        InitPrefab();
        LanguageApply _title = transform.Find("Title").GetComponentInChildren<LanguageApply>();
        if (null != _title) {
            _title._languageID = 106401;
            _title.Apply();
        }

        AttachPopupGuide _attachPopupGuide = transform.Find("Title").GetComponentInChildren<AttachPopupGuide>();
        if (null != _attachPopupGuide) {
            _attachPopupGuide._id = 18;
        }

        // sanctum info
        _designNewEssenceProduction = TableManager.Instance.getNewEssenceProduction(_newEssenceData._essenceId);
        AnimationSequence animation = _sanctumCard.transform.Find("Sanctum").Find("axis").gameObject.AddComponent<AnimationSequence>();
        animation.PlaySequence(_designNewEssenceProduction._animation);

        // job icon
        UISprite _jobIcon = _sanctumCard.transform.Find("JobIcon").GetComponent<UISprite>();
        // The raw stat type picks the job icon; a value matching none of the three branches leaves
        // the sprite as it was.
        NewEssenceData.StatType type = (NewEssenceData.StatType)_newEssenceData._needStatType;
        if (NewEssenceData.StatType.Excavate == type) {
            _jobIcon.spriteName = "jobicon-excavate";
        } else if (NewEssenceData.StatType.Produce == type) {
            _jobIcon.spriteName = "jobicon-manage";
        } else if (NewEssenceData.StatType.Transport == type) {
            _jobIcon.spriteName = "jobicon-labor";
        }

        // info
        UILabel _info = _sanctumCard.transform.Find("Name").GetComponent<UILabel>();
        _info.text = TableManager.String(_designNewEssenceProduction._name);
        _info = _sanctumCard.transform.Find("LV").GetComponent<UILabel>();
        _info.text = "" + _designNewEssenceProduction._level;

        // The server user list is stored first and the slots are drawn from it; the lock form then
        // reads the _isClosed flag of the data loaded above.
        UpdateSanctumInfo(outparam._userList);
        UpdateLockReqForm();

        Tutorial.CheckTutorial(DesignTutorial.Group.FirstSanctum);
    }

    public void UpdateCharacterInfo()
    {
        // Re-reads the data so stats reflect the latest deployment; it needs _characterCard from
        // an earlier UpdateSanctumInfo, because it is not created here.
        _newEssenceData = Global.Instance.GetInventory().GetNewEssence(_sanctumIdx);
        if (null == _newEssenceData) {
            return;
        }

        // character info
        Transform trCharInfo = transform.Find("CharacterInfo").Find("CharacterStat");

        NewEssenceUser user = _newEssenceData.GetEventEssenceUser(Global.Instance._GameData._userId);
        if (null == user) {
            return;
        }

        Character character = Global.Instance.GetInventory().GetCharacterData(user._charIdx);
        // The card is set even when the character lookup returns null; the labels below then show
        // empty text.
        _characterCard.setCard(character, BaseCard.CardType.Character_Sacntum_Selected);

        UILabel _label = null;
        _label = trCharInfo.Find("Job").GetComponent<UILabel>();
        if (character != null) {
            DesignCharacterJob job = character.getDesignCharacterJob();
            _label.text = TableManager.String(job._name);
        }
        else {
            _label.text = string.Empty;
        }

        // Bonus from deploy skills that match this sanctum's needed stat, summed as integers; for
        // example two skills worth 3 and 2 give 5.
        int constAddStat = 0;
        List<DesignSkillFunction> listSkill = Character.GetSkill(character, DesignSkill.eSkill.deploy_newessence_stat_condition, _newEssenceData._needStatType);
        foreach (DesignSkillFunction el in listSkill) {
            constAddStat += (int)el.getValue();
        }

        _label = trCharInfo.Find("StaticLabel1").Find("Stat1").GetComponent<UILabel>();
        // Only the stat that matches the needed type gets the bonus: with type 1, produce 40 and
        // bonus 5 this label shows 45 while excavate and transport show their plain values.
        if (1 == _newEssenceData._needStatType) {
            _label.text = character == null ? string.Empty : (character.getProduce() + constAddStat).ToString();
        }
        else {
            _label.text = character == null ? string.Empty : character.getProduce().ToString();
        }

        _label = trCharInfo.Find("StaticLabel2").Find("Stat2").GetComponent<UILabel>();
        if (2 == _newEssenceData._needStatType) {
            _label.text = character == null ? string.Empty : (character.getExcavate() + constAddStat).ToString();
        }
        else {
            _label.text = character == null ? string.Empty : character.getExcavate().ToString();
        }

        _label = trCharInfo.Find("StaticLabel3").Find("Stat3").GetComponent<UILabel>();
        if (3 == _newEssenceData._needStatType) {
            _label.text = character == null ? string.Empty : (character.getTransport() + constAddStat).ToString();
        }
        else {
            _label.text = character == null ? string.Empty : character.getTransport().ToString();
        }
    }

    void SelectCharacterCard(UIButton btn)
    {
        // Opens the character picker for this sanctum; it is wired only to the current user's own
        // slot card.
        PopupSacntumCharacter popupSacntumCharacter = PopupManager.Instance.Show<PopupSacntumCharacter>(PopupManager.PopupType.SacntumCharacter, Define.PopupAnimation.Open);
        popupSacntumCharacter.InitPopupWithSanctum(_sanctumIdx);
    }

    public void UpdateSanctumInfo(List<NewEssenceUserDetail> userList)
    {
        _newEssenceDetailList = userList;

        UpdateSanctumInfo();
    }

    public void UpdateSanctumInfo()
    {
        // Draws the bottom panel: material cost, remaining count, timer, progress slider and one
        // row per share slot.
        _newEssenceData = Global.Instance.GetInventory().GetNewEssence(_sanctumIdx);
        if (null == _newEssenceData) {
            return;
        }

        // bottom info
        Transform trBottomSlider = transform.Find("BottomInfo");
        GameObject prefabCard = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");

        // resource
        Transform _trConsumeMaterialDesc = trBottomSlider.Find("Resouce").Find("ItemIconPosition");
        // Old item icons are removed before adding a new one, so repeated refreshes do not stack
        // cards.
        Util.RemoveChild(_trConsumeMaterialDesc, true);

        Item _item = new Item();
        _item._designId = _newEssenceData._materialItemType;
        _item._count = _newEssenceData._materialItemValue;
        // The card is built from a fresh Item with the material type and amount marked as a
        // condition, not from an inventory item.
        _item._isCondition = true;
        ItemCard ic = NGUITools.AddChild(_trConsumeMaterialDesc.gameObject, prefabCard).GetComponent<ItemCard>();
        ic.setCard(_item, BaseCard.CardType.Item_Normal);

        _designNewEssenceProduction = TableManager.Instance.getNewEssenceProduction(_newEssenceData._essenceId);
        int _makeCount = _designNewEssenceProduction._makeCount;
        int _makeTime = _designNewEssenceProduction._makeTime;
        int _makeFirstTime = _designNewEssenceProduction._makeFirstTime;
        int _makeItemValue = _designNewEssenceProduction._makeItemValue;
        int _currentShare = _designNewEssenceProduction._maxCurrentShare;

        UILabel _label = null;
        _label = trBottomSlider.Find("CountLabel").GetComponent<UILabel>();
        // Passes remaining runs and total runs; with 10 runs and 3 done the arguments are 7 and
        // 10.
        _label.text = string.Format(TableManager.String(106403), _makeCount - _newEssenceData._makeCount, _makeCount);
        System.TimeSpan timeSpan;
        // The first run uses its own duration; later runs use the regular one, both counted from
        // the last production time.
        if (0 == _newEssenceData._makeCount) {
            timeSpan = _newEssenceData._lastProduceTime.AddMinutes(_makeFirstTime) - System.DateTime.UtcNow.AddHours(9);
        } else {
            timeSpan = _newEssenceData._lastProduceTime.AddMinutes(_makeTime) - System.DateTime.UtcNow.AddHours(9);
        }
        _label = trBottomSlider.Find("TimeLabel").GetComponent<UILabel>();
        // Remaining whole minutes, shown as 0 once the due time has passed.
        _label.text = string.Format(TableManager.String(106404), (int)timeSpan.TotalMinutes > 0 ? (int)timeSpan.TotalMinutes : 0);
        _label = trBottomSlider.Find("AmountLabel").GetComponent<UILabel>();
        _label.text = string.Format(TableManager.String(106405), _makeItemValue);
        System.TimeSpan timeSpanTotal = System.DateTime.UtcNow.AddHours(9) - _newEssenceData._lastProduceTime;
        UISlider sliderTime = trBottomSlider.Find("Slider").GetComponent<UISlider>();
        // Progress is elapsed minutes over the run length: 30 minutes into a 120-minute run gives
        // 0.25.
        if (0 == _newEssenceData._makeCount) {
            sliderTime.value = (float)timeSpanTotal.TotalMinutes / _makeFirstTime;
        } else {
            sliderTime.value = (float)timeSpanTotal.TotalMinutes / _makeTime;
        }
        // Hides the numbered layers from 2 up to one below the share count; layers at or above the
        // share count are not touched by this loop.
        for (int i = 2; i < _currentShare; ++i) {
            Transform trLayer = trBottomSlider.Find("" + i);
            if (null != trLayer) {
                trLayer.gameObject.SetActive(false);
            }
        }

        NewEssenceUser user = _newEssenceData.GetEventEssenceUser(Global.Instance._GameData._userId);
        if (null == user) {
            // Without the current user's entry the slot rows are not refreshed.
            return;
        }
        int _slot = user._slot;

        // The layer named after the share count holds the Player rows for that many slots.
        Transform _sliderLayer = trBottomSlider.Find("" + _currentShare);
        _sliderLayer.gameObject.SetActive(true);

        Transform _bottomInfo;
        Dictionary<int, long> _resultProduceValue = CalcMakeValue();
        for (int i = 0; i < _currentShare; ++i) {
            // Stops at the end of the server list, so fewer entries than shares leaves later rows
            // unchanged.
            if (_newEssenceDetailList.Count <= i) {
                break;
            }

            _bottomInfo = _sliderLayer.Find("Player" + (i + 1));
            UILabel _resultProduceLabel = _bottomInfo.Find("Amount").GetComponent<UILabel>();
            UILabel _notJoinLabel = _bottomInfo.Find("NotJoinLabel").GetComponent<UILabel>();
            UILabel _notFindLabel = _bottomInfo.Find("NotFindLabel").GetComponent<UILabel>();
            Transform _trCharacterCard = _bottomInfo.Find("CharacterCardPosition");

            _notJoinLabel.gameObject.SetActive(false);
            _notFindLabel.gameObject.SetActive(false);

            Character _character = null;
            // A character with design id 0 counts as no character.
            if (null != _newEssenceDetailList[i]._character) {
                _character = _newEssenceDetailList[i]._character._designId == 0 ? null : _newEssenceDetailList[i]._character;
            }

            // Each row's card position is emptied first, so every branch below starts from a clean
            // slot.
            Util.RemoveChild(_trCharacterCard, true);
            // The current user's own slot gets a card that opens the character picker; it is
            // marked selected only when a character is deployed.
            if (i == _slot) {
                GameObject objCard = NGUITools.AddChild(_trCharacterCard.gameObject, _prefabCharacterCard);
                objCard.name = "SelectedCard";

                _characterCard = objCard.GetComponent<CharacterCard>();
                _characterCard.setCard(_character, BaseCard.CardType.Character_Sacntum_Selected);

                if (null == _character) {
                    _characterCard.Select(false);
                }
                else {
                    _characterCard.Select(true);
                }

                SceneDirector.BuildButtonMessage(objCard, this, "SelectCharacterCard");
            }
            else if (null == _character) {
                // An empty slot with a user shows the not-joined label; without a user it shows
                // the not-found label.
                bool join = (0 < _newEssenceDetailList[i]._userId) ? true : false;
                _notFindLabel.gameObject.SetActive(!join);
                _notJoinLabel.gameObject.SetActive(join);

                // When the sanctum is closed, an empty slot with no user gets the block card and
                // both labels are hidden again.
                if (_newEssenceData._isClosed && 1 > _newEssenceDetailList[i]._userId) {
                    NGUITools.AddChild(_trCharacterCard.gameObject, _prefabSanctumBlockCard);
                    _notJoinLabel.gameObject.SetActive(false);
                    _notFindLabel.gameObject.SetActive(false);
                }
            }
            else {
                // Another user's slot with a character gets an unselected card that has no button.
                GameObject objCard = NGUITools.AddChild(_trCharacterCard.gameObject, _prefabCharacterCard);
                objCard.name = "SelectedCard";
                CharacterCard otherCard = objCard.GetComponent<CharacterCard>();
                otherCard.Select(false);
                otherCard.setCard(_newEssenceDetailList[i]._character, BaseCard.CardType.Character_Sacntum_Selected);
            }

            // A null result means no participant qualified, so every row shows 0.
            if (null == _resultProduceValue) {
                _resultProduceLabel.text = "0";
            } else {
                long _value = 0;
                // The list position is used as the slot key; a slot with no share leaves the value
                // at 0.
                _resultProduceValue.TryGetValue(i, out _value);
                _resultProduceLabel.text = string.Format("{0:N0}", _value);
            }
        }
    }

    public void UpdateLockReqForm()
    {
        // The lock button stays visible only while the sanctum is not closed.
        Transform trLockReq = transform.Find("Block");
        if (null != trLockReq) {
            trLockReq.gameObject.SetActive(!_newEssenceData._isClosed);
        }
    }

    public void RequestAttend(UIButton btn)
    {
        // Opens the join popup only if the current user has a character deployed and runs are
        // still left.
        NewEssenceUser user = _newEssenceData.GetEventEssenceUser(Global.Instance._GameData._userId);
        if (null == user) {
            return;
        }

        if (0 == user._charIdx) {
            InstanceMsg.Instance.AddMsg(53692, InstanceMsg.Position.Top);
            return;
        }

        _designNewEssenceProduction = TableManager.Instance.getNewEssenceProduction(_newEssenceData._essenceId);

        int _makeCount = _designNewEssenceProduction._makeCount;
        // Runs left for this user are total minus runs done minus the user's already queued count:
        // 10 - 3 - 4 gives 3, so the join popup opens.
        int _remainCount = _makeCount - _newEssenceData._makeCount - user._remainCount;
        if (_remainCount <= 0) {
            InstanceMsg.Instance.AddMsg(53693, InstanceMsg.Position.Top);
            return;
        }

        PopupSanctumJoin _popupSanctumJoin = PopupManager.Instance.Show<PopupSanctumJoin>(PopupManager.PopupType.SanctumJoin, Define.PopupAnimation.Open);
        _popupSanctumJoin.InitPopupWithNewEssence(_newEssenceData._idx);
    }

    /// <summary>
    /// Returns each qualifying participant's share keyed by slot, or null when none qualify.
    /// </summary>
    public Dictionary<int, long> CalcMakeValue()
    {
        List<NewEssenceUser> _align = new List<NewEssenceUser>();

        // 저작 가능한 유저 목록
        foreach (NewEssenceUser el in _newEssenceData._userList) {
            // A participant qualifies only with a user, a nonzero remaining count, a character and
            // a nonzero stat.
            if (0 == el._userId) {
                continue;
            }

            if (0 == el._remainCount) {
                continue;
            }

            if (0 == el._charIdx || 0 == el._charStat) {
                continue;
            }

            NewEssenceUser _newEssence = new NewEssenceUser(el._userId, el._slot, el._charIdx, el._charStat, el._remainCount, el._getEssence);
            _align.Add(_newEssence);
        }

        if (0 == _align.Count) {
            return null;
        }

        // 유저 목록 - 지집작을 기준으로 소트
        _align.Sort(SortByStat);

        Dictionary<int, long> _resultGetEssenceValue = new Dictionary<int, long>();

        // 밸런스 조정값(NEP_BALANCE)
        double _calBalance = double.Parse(TableManager.GameConfig("NEP_BALANCE"), System.Globalization.CultureInfo.InvariantCulture);

        // 세이브 개인값(NEP_BALANCERANK)와 순서값(NEP_BALANCEVALUE)을 분해해서 딕셔너리에 저장한다.
        string[] _configKeyRank = TableManager.GameConfig("NEP_BALANCERANK").Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
        string[] _configValueCount = TableManager.GameConfig("NEP_BALANCEVALUE").Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
        Dictionary<int, int> _rankValue = new Dictionary<int, int>();
        // Rank keys and values are paired by position; the loop runs over the values list, so the
        // key list needs at least as many entries.
        for (int i = 0; i < _configValueCount.Length; i++) {
            _rankValue.Add(int.Parse(_configKeyRank[i]), int.Parse(_configValueCount[i]));
        }

        // 저작값
        List<int> _resultProduceValue = new List<int>();

        // 최저 집착
        int _unitTacticsMin = _align[_align.Count - 1]._charStat;
        int _sum = 0;
        for (int i = 0; i < _align.Count; i++) {
            // 집착
            int _unitStat = _align[i]._charStat;
            // 순위 추가값
            int tempValue = _rankValue[i + 1];

            // 캐릭터 집착 - 최저 집착 = 집작 점수
            // + 개인값
            int _userValue = (_unitStat - _unitTacticsMin) + tempValue;

            // 밸런스 조율값
            // 소수점 자리를 버림.
            int _value = (int)System.Math.Truncate(_userValue * _calBalance);

            _resultProduceValue.Add(_value);
            _sum += _value;
        }

        _designNewEssenceProduction = TableManager.Instance.getNewEssenceProduction(_newEssenceData._essenceId);
        int _makeItemValue = _designNewEssenceProduction._makeItemValue;

        // Example: stats 50, 30, 20 with rank values 10, 5, 0 and balance 1.5 give 60, 22 and 0,
        // sum 82; for 100 items the shares are 73 and 26, and the third is skipped.
        for (int i = 0; i < _align.Count; i++) {
            // A zero value gets no entry; this also covers the case where all values, and so the
            // sum, are zero.
            if (0 == _resultProduceValue[i]) {
                continue;
            }

            // 소수점 자리를 버림.
            int _getEssenceValue = (int)System.Math.Truncate(_makeItemValue * (_resultProduceValue[i] / (double)_sum));

            if (_align[i]._userId == Global.Instance._GameData._userId) {
                // Only the current user's share is passed through the industry adjustment.
                _getEssenceValue = Global.Instance.GetInventory().CalcIndustryValue(_getEssenceValue, DesignIndustry.FunctionType.Sanctum_GetEssence);
            }

            _resultGetEssenceValue.Add(_align[i]._slot, _getEssenceValue);
        }

        return _resultGetEssenceValue;
    }

    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Close")) {
            PopupManager.Instance.Close(gameObject);
        }
        else if (btn.gameObject.name.Equals("Cancel")) {
            // Closing asks for confirmation first; CloseSanctum sends the request only on Yes.
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 106506, CloseSanctum);
        }
        else if (btn.gameObject.name.Equals("JoinBtn")) {
            RequestAttend(btn);
        }
        else if (btn.gameObject.name.Equals("Block")) {
            _designNewEssenceProduction = TableManager.Instance.getNewEssenceProduction(_newEssenceData._essenceId);

            int _blockade = _designNewEssenceProduction._blockade;

            // The lock cost is the production's blockade value, shown in the buy popup, and
            // LockCallBack handles the answer.
            PopupBuySell.eType _price = PopupBuySell.eType.Lock_NewEssence;

            PopupBuySell _popupShop = PopupManager.Instance.Show<PopupBuySell>(PopupManager.PopupType.BuySell, Define.PopupAnimation.Open);

            _popupShop._callBackScript = LockCallBack;
            _popupShop.InitPopup(_price, System.Convert.ToInt64(_blockade), 2);
        }
    }

    void LockCallBack(UIButton btn, PopupBuySell script)
    {
        if (btn.name.Equals("Ok")) {
            // Cash and event cash are added together against the price; when they fall short, the
            // player is offered the cash shop instead.
            if (Global.Instance._GameData._cash + Global.Instance._GameData._eventCash < script.getPrice()) {
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 60010, callbackCashShop);
                return;
            }
            int _attendCount = 0;
            // Counts slots that have a user; locking is refused once the count reaches the share
            // limit.
            foreach (NewEssenceUser temp in _newEssenceData._userList) {
                if (temp._userId > 0) {
                    _attendCount++;
                }
            }

            DesignNewEssenceProduction _production = TableManager.Instance.getNewEssenceProduction(_newEssenceData._essenceId);

            if (_production._maxCurrentShare <= _attendCount) {
                InstanceMsg.Instance.AddMsg(106418, InstanceMsg.Position.Top);
                return;
            }

            // A sanctum that is already closed cannot be locked again.
            if (_newEssenceData._isClosed) {
                InstanceMsg.Instance.AddMsg(106419, InstanceMsg.Position.Top);
                return;
            }

            var req = WebConnector.Instance.Add<WWWLockNewEssence>();
            req._inputParam._newEssenceIdx = _newEssenceData._idx;
            req._reqButton = btn;
            req.Req();
        }
    }
    void callbackCashShop(GameObject obj, UIButton btn)
    {
        if (btn.gameObject.name.Equals("Yes")) {
            PopupQuickShopList.QuickShop(2);
        }

        // The message box is closed on every button, not only Yes.
        MsgBox.Instance.Close(obj);
    }

    void CloseSanctum(GameObject popupObj, UIButton btn)
    {
        if (btn.gameObject.name.Equals("Yes")) {
            var req = WebConnector.Instance.Add<WWWCloseNewEssence>();
            req._inputParam._worldId = Global.Instance._GameData._otherWorldID;
            req._inputParam._cityId = Global.Instance._GameData._otherWorldCityID;
            req._inputParam._newEssenceIdx = _newEssenceData._idx;
            req._inputParam._newEssenceId = _newEssenceData._essenceId;

            // The tile is found by sanctum index to fill tile id and index in the request.
            OtherWorldTile otherWorldTile = Global.Instance.GetInventory().GetOtherWorldBySanctumIdx(_newEssenceData._idx);
            req._inputParam._tileId = otherWorldTile._tileId;
            req._inputParam._tileIdx = otherWorldTile._idx;

            req._reqButton = btn;
            req.Req();
        }

        // Dismissed after any answer, whether or not a request was sent.
        MsgBox.Instance.Close(popupObj);
    }

    static int SortByStat(NewEssenceUser user1, NewEssenceUser user2)
    {
        // Compares in reverse order, so the list sorts by character stat from highest to lowest.
        return user2._charStat.CompareTo(user1._charStat);
    }
}
