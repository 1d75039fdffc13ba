/*
 * Lets the player pick which character to deploy to one event sanctum and previews what that
 * choice would earn. InitPopupWithEventEssence loads the sanctum entry and its design row, builds
 * the list and card through InitPrefab, and shows any character already deployed. Picking or
 * unpicking a card sets _infoCharacter and calls UpdateCharacterInfo, which fills the stat rows
 * and passes the matching stat to UpdateSanctumInfo. That method compares it with the required
 * stat and runs one of two share formulas: CalcMakeValue for production sanctums or
 * CalcMakeValueInvite for invite ones. The Setting button validates the choice and sends the
 * deploy request.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupEventSanctumCharacter : PopupBase
{

    /// <summary>
    /// Index of the sanctum shown, used to look up its entry in the inventory.
    /// </summary>
    public long _sanctumIdx;

    /// <summary>
    /// Design rows for the sanctum; only the one matching _isInviteSanctum is loaded, and the other
    /// stays null.
    /// </summary>
    private DesignEventEssenceProduction _designEventEssenceProduction = null;
    private DesignEventEssenceInvite _designEventEssenceInvite = null;

    /// <summary>
    /// List of the player's characters; its click callback is SelectCharacter.
    /// </summary>
    private CharacterList _listScript;
    /// <summary>
    /// Character currently shown in the info panel. Null means no selection, which hides the stat
    /// rows and the sanctum preview and makes a deploy request send index 0.
    /// </summary>
    private Character _infoCharacter;
    private CharacterCard _infoCard;

    /// <summary>
    /// Roots cached by InitPrefab; _noCharacter is shown while no character is selected.
    /// </summary>
    private Transform _charRoot;
    private GameObject _noCharacter;

    /// <summary>
    /// Inventory entry for the sanctum, holding its state, required stat type and the list of
    /// participating users.
    /// </summary>
    private NewEssenceData _newEssenceData;

    /// <summary>
    /// True when the sanctum state is Occupied; it chooses the invite design row, title, stat text
    /// and share formula.
    /// </summary>
    private bool _isInviteSanctum = false;



    /// <summary>
    /// Creates the list and card objects under the popup and caches the transforms the update
    /// methods read. It must run before UpdateCharacterInfo, which dereferences _charRoot,
    /// _infoCard and _noCharacter.
    /// </summary>
    public void InitPrefab()
    {
        GameObject objList = NGUITools.AddChild(transform.Find("PositionCharacterList").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ObjectList"));
        objList.name = "CharacterList";
        _listScript = objList.AddComponent<CharacterList>();

        _charRoot = transform.Find("Character");
        GameObject card = NGUITools.AddChild(_charRoot.Find("Card").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard"));
        card.name = "CharacterCard";
        _noCharacter = transform.Find("NoCharacter").gameObject;

        // Clicking the card calls UnSelectCard, so the card doubles as a clear-selection button.
        SceneDirector.BuildButtonMessage(card, this, "UnSelectCard");
        _infoCard = card.GetComponent<CharacterCard>();
    }

    /// <summary>
    /// Any early return here, such as a missing design row or no entry for the local user, leaves
    /// the prefab unbuilt and the popup empty.
    /// </summary>
    public void InitPopupWithEventEssence(long sanctumIdx)
    {
        _sanctumIdx = sanctumIdx;
        _newEssenceData = Global.Instance.GetInventory().GetEventEssence(_sanctumIdx);

        // Every state other than Occupied, including Making, is treated as a production sanctum
        // here.
        _isInviteSanctum = _newEssenceData._essenceState == (int)ProtocolUtil.InviteEventEssenceState.Occupied;

        if (_isInviteSanctum)
        {
            _designEventEssenceInvite = TableManager.Instance.getEventEssenceInvite(_newEssenceData._essenceId);
            if (_designEventEssenceInvite == null)
            {
                return;
            }

            UILabel title = transform.Find("Title").Find("Label").GetComponent<UILabel>();
            title.text = TableManager.String(106513); //신성력 초대
        }
        else
        {
            _designEventEssenceProduction = TableManager.Instance.getEventEssenceProduction(_newEssenceData._essenceId);
            if (_designEventEssenceProduction == null)
            {
                return;
            }
        }

        // The local user's slot carries the index of the character already deployed, if any.
        NewEssenceUser selectUser = _newEssenceData.GetEventEssenceUser(Global.Instance._GameData._userId);
        if (selectUser == null)
        {
            return;
        }

        InitPrefab();

        long charIdx = selectUser._charIdx;

        // Set before init, which builds the list; SelectCharacter is registered as the click
        // callback.
        _listScript.SetNotSkipSanctumIdx(_sanctumIdx);
        _listScript.init(BaseCard.CardType.Character_Sacntum_SelectItem, 5, 1, SelectCharacter, true);
        _listScript._isCheckNewMark = true;

        UIPanel panel = gameObject.GetComponent<UIPanel>();
        // Offsets the list's scroll panel by the popup's depth, so its layering stays relative to
        // the popup. For example, popup depth 10 and scroll depth 2 give 12.
        _listScript.getScrollView().panel.depth = panel.depth + _listScript.getScrollView().panel.depth;

        // A positive index means a character is already deployed, so it is preselected in the list
        // and shown. Otherwise the panel shows the empty state.
        if (0 < charIdx)
        {
            _listScript.SelectListFromObjectIdx(charIdx);
            _infoCharacter = Global.Instance.GetInventory().GetCharacterData(charIdx);
            UpdateCharacterInfo();
        }
        else
        {
            UpdateCharacterInfo();
        }
    }

    /// <summary>
    /// Clicking the card that is already shown toggles it off and leaves no selection; any other
    /// card replaces the selection.
    /// </summary>
    public void SelectCharacter(UIButton btn, BaseObject data)
    {
        Character oldChar = _infoCharacter;
        _infoCharacter = data as Character;

        if (oldChar != null && oldChar._idx == _infoCharacter._idx)
        {
            _infoCharacter = null;
        }

        UpdateCharacterInfo();
    }

    /// <summary>
    /// Clears both the list's highlight and its selected dictionary, so the list agrees with the
    /// now empty info panel.
    /// </summary>
    void UnSelectCard(UIButton btn)
    {
        _listScript.UpdateSeletedCardState(false);
        _listScript.GetSelectedDictionary().Clear();
        _infoCharacter = null;

        UpdateCharacterInfo();
    }

    /// <summary>
    /// Fills the EssenceInfo block from the required stat, the sanctum's output and the preview
    /// share for stat. That value is the one UpdateCharacterInfo chose for the sanctum's stat type.
    /// With no character the block is hidden.
    /// </summary>
    void UpdateSanctumInfo(int stat)
    {
        Transform sanctumInfo = transform.Find("EssenceInfo");

        if (_infoCharacter == null)
        {
            sanctumInfo.gameObject.SetActive(false);
            return;
        }

        sanctumInfo.gameObject.SetActive(true);

        UILabel needStatLabel = null;
        needStatLabel = sanctumInfo.Find("SanctumTypeLabel").GetComponent<UILabel>();

        UILabel statLabel = sanctumInfo.Find("LimitLabel").GetComponent<UILabel>();

        string limitColor = string.Empty;

        int needStat = 0;
        int makeItemValue = 0;

        // needStat and makeItemValue stay 0 for states other than Making and Occupied.
        if (_newEssenceData._essenceState == (int)ProtocolUtil.InviteEventEssenceState.Making)
        {
            needStat = _designEventEssenceProduction._needStat;
            makeItemValue = _designEventEssenceProduction._makeItemValue;

        }
        else if (_newEssenceData._essenceState == (int)ProtocolUtil.InviteEventEssenceState.Occupied)
        {
            needStat = _designEventEssenceInvite._needStat;
            makeItemValue = _designEventEssenceInvite._makeItemValue;
        }

        string sStatText = string.Empty;
        if (_isInviteSanctum)
        {
            sStatText = TableManager.String(106514);
        }
        else
        {
            sStatText = TableManager.String(106511); // {0} 신성력
        }

        // Only one branch matches _needStatType. Each picks the first colour string when the
        // character's stat is below needStat and the second otherwise, then formats it with the
        // stat name and needStat.
        if (_newEssenceData._needStatType == (int)NewEssenceData.StatType.Produce)
        {
            needStatLabel.text = string.Format(sStatText, TableManager.String(106458)); // 생산
            if (_infoCharacter.getProduce() < needStat)
            {
                limitColor = TableManager.String(106464); // RED
            }
            else
            {
                limitColor = TableManager.String(106453); // BLUE
            }
            
            statLabel.text = string.Format(limitColor, TableManager.String(106461), needStat);
        }
        else if (_newEssenceData._needStatType == (int)NewEssenceData.StatType.Excavate)
        {
            if (_infoCharacter.getExcavate() < needStat)
            {
                limitColor = TableManager.String(106464);
            }
            else
            {
                limitColor = TableManager.String(106453);
            }

            needStatLabel.text = string.Format(sStatText, TableManager.String(106459));
            statLabel.text = string.Format(limitColor, TableManager.String(106462), needStat);
        }
        else if (_newEssenceData._needStatType == (int)NewEssenceData.StatType.Transport)
        {
            if (_infoCharacter.getTransport() < needStat)
            {
                limitColor = TableManager.String(106464);
            }
            else
            {
                limitColor = TableManager.String(106453);
            }

            needStatLabel.text = string.Format(sStatText, TableManager.String(106460));
            statLabel.text = string.Format(limitColor, TableManager.String(106463), needStat);
        }

        // 도착 제작량
        UILabel labelMadeItemCount = sanctumInfo.Find("AmountLabel").GetComponent<UILabel>();
        labelMadeItemCount.text = string.Format(TableManager.String(106454), makeItemValue);

        // 예상 제작량 - 기여도
        int ratingValue = 0;
        long distMakeValue = 0;

        // Both formulas return a percentage share and a predicted item count through out
        // parameters.
        if (_isInviteSanctum == true)
        {
            CalcMakeValueInvite(stat, out ratingValue, out distMakeValue);
        }
        else
        {
            CalcMakeValue(stat, out ratingValue, out distMakeValue);
        }

        UILabel labelMyMakeItemCount = sanctumInfo.Find("ShareLabel").GetComponent<UILabel>();
        // The share row is hidden for invite sanctums, whose formula always returns 0 for it.
        labelMyMakeItemCount.gameObject.SetActive(_isInviteSanctum == false);

        if (_isInviteSanctum == false) //초대 신성력일 때는 기여도를 표시하지 않는다.
        {
            labelMyMakeItemCount.text = string.Format(TableManager.String(106455), ratingValue);
        }

        // 예상 제작량
        UILabel labelExpectMakeItemCount = sanctumInfo.Find("GainLabel").GetComponent<UILabel>();
        labelExpectMakeItemCount.text = string.Format(TableManager.String(106456), distMakeValue);
    }

    /// <summary>
    /// Refreshes the card, the three stat rows and then the sanctum preview. The stat matching the
    /// sanctum's required type is passed on, so a type matching none of the three passes 0 and the
    /// preview shows zero output.
    /// </summary>
    public void UpdateCharacterInfo()
    {
        _noCharacter.SetActive(_infoCharacter == null);

        int myStat = 0;

        if (_infoCharacter == null)
        {
            _charRoot.Find("StaticLabel1").Find("Stat1").gameObject.SetActive(false);
            _charRoot.Find("StaticLabel1").Find("PlusStat1").gameObject.SetActive(false);

            _charRoot.Find("StaticLabel2").Find("Stat2").gameObject.SetActive(false);
            _charRoot.Find("StaticLabel2").Find("PlusStat2").gameObject.SetActive(false);

            _charRoot.Find("StaticLabel3").Find("Stat3").gameObject.SetActive(false);
            _charRoot.Find("StaticLabel3").Find("PlusStat3").gameObject.SetActive(false);

            //! 캐릭터 카드
            _infoCard.setCard(null, BaseCard.CardType.Character_Sacntum_Selected, false);
        }
        else
        {
            // Job type decides what the rows show: only Artisan fills the three labels with their
            // text, base value and bonus.
            DesignCharacter dcha = TableManager.Instance.GetDesignCharacter(_infoCharacter._designId);
            DesignCharacterJob character_job = TableManager.Instance.GetDesignCharacterJob(dcha._job);

            UILabel label;
            UILabel stat;
            UILabel plusStat;

            //! 캐릭터 능력치
            label = _charRoot.Find("StaticLabel1").GetComponent<UILabel>();
            label.gameObject.SetActive(true);
            stat = label.transform.Find("Stat1").GetComponent<UILabel>();
            stat.gameObject.SetActive(true);
            plusStat = label.transform.Find("PlusStat1").GetComponent<UILabel>();
            plusStat.gameObject.SetActive(true);

            int effect_stat = 0;
            if (character_job._type == (int)Character.Job.Artisan)
            {
                label.text = TableManager.String(25011);
                stat.text = string.Format("{0:N0}", _infoCharacter.getProduceBase());

                // The bonus is total minus base, shown with a plus sign only when positive. For
                // example, produce 130 with base 100 shows + 30.
                int total_stat = _infoCharacter.getProduce() - _infoCharacter.getProduceBase();
                if (_newEssenceData._needStatType == (int)NewEssenceData.StatType.Produce)
                    total_stat += effect_stat;
                if (0 < total_stat)
                {
                    plusStat.text = string.Format("+ {0:N0}", total_stat);
                    plusStat.gameObject.SetActive(true);
                }
                else
                {
                    plusStat.gameObject.SetActive(false);
                }
            }

            label = _charRoot.Find("StaticLabel2").GetComponent<UILabel>();
            label.gameObject.SetActive(true);
            stat = label.transform.Find("Stat2").GetComponent<UILabel>();
            stat.gameObject.SetActive(true);
            plusStat = label.transform.Find("PlusStat2").GetComponent<UILabel>();
            plusStat.gameObject.SetActive(true);
            if (character_job._type == (int)Character.Job.Artisan)
            {
                label.text = TableManager.String(25012);
                stat.text = string.Format("{0:N0}", _infoCharacter.getExcavateBase());

                int total_stat = _infoCharacter.getExcavate() - _infoCharacter.getExcavateBase();
                if (_newEssenceData._needStatType == (int)NewEssenceData.StatType.Excavate)
                    total_stat += effect_stat;

                if (0 < total_stat)
                {
                    plusStat.text = string.Format("+ {0:N0}", total_stat);
                    plusStat.gameObject.SetActive(true);
                }
                else
                {
                    plusStat.gameObject.SetActive(false);
                }
            }

            label = _charRoot.Find("StaticLabel3").GetComponent<UILabel>();
            label.gameObject.SetActive(true);
            stat = label.transform.Find("Stat3").GetComponent<UILabel>();
            stat.gameObject.SetActive(true);
            plusStat = label.transform.Find("PlusStat3").GetComponent<UILabel>();
            plusStat.gameObject.SetActive(true);
            if (character_job._type == (int)Character.Job.Artisan)
            {
                label.text = TableManager.String(25013);
                stat.text = string.Format("{0:N0}", _infoCharacter.getTransportBase());

                int total_stat = _infoCharacter.getTransport() - _infoCharacter.getTransportBase();
                if (_newEssenceData._needStatType == (int)NewEssenceData.StatType.Transport)
                    total_stat += effect_stat;
                if (0 < total_stat)
                {
                    plusStat.text = string.Format("+ {0:N0}", total_stat);
                    plusStat.gameObject.SetActive(true);
                }
                else
                {
                    plusStat.gameObject.SetActive(false);
                }
            }

            // myStat stays 0 when a character exists but the stat type matches none of the three.
            if (_newEssenceData._needStatType == (int)NewEssenceData.StatType.Produce)
                myStat = _infoCharacter.getProduce();
            else if (_newEssenceData._needStatType == (int)NewEssenceData.StatType.Excavate)
                myStat = _infoCharacter.getExcavate();
            else if (_newEssenceData._needStatType == (int)NewEssenceData.StatType.Transport)
                myStat = _infoCharacter.getTransport();

            //! 캐릭터 카드
            _infoCard.setCard(_infoCharacter, BaseCard.CardType.Character_Sacntum_Selected, false);
        }

        UpdateSanctumInfo(myStat);
    }


    /// <summary>
    /// Production share: each participant's weight is their stat minus the lowest stat plus a rank
    /// bonus from config, scaled by SANCTUM_BALANCE. The local user's fraction of the total weight
    /// gives the percentage and the item count. A myStat of 0 returns zeros without looking at the
    /// users.
    /// </summary>
    public void CalcMakeValue(int myStat, out int distRatingValue, out long distMakeValue)
    {
        if (myStat == 0)
        {
            distRatingValue = 0;
            distMakeValue = 0;
            return;
        }

        List<NewEssenceUser> calcUser = new List<NewEssenceUser>();

        //캐릭터없으면 처리 안함
        foreach (NewEssenceUser newUser in _newEssenceData._userList)
        {
            // Empty slots are skipped. Other users count only with a deployed character and
            // attempts left, while the local user always counts.
            if (newUser._userId == 0)
                continue;

            if (newUser._userId != Global.Instance._GameData._userId)
            {
                if (newUser._charIdx == 0 || newUser._remainCount == 0)
                    continue;
            }

            // The local user's stored entry takes the previewed stat before being copied, so the
            // preview uses the candidate character rather than the deployed one.
            if (newUser._userId == Global.Instance._GameData._userId)
                newUser._charStat = myStat;

            // Copies go into calcUser, so sorting does not reorder _userList.
            NewEssenceUser user = new NewEssenceUser(newUser._userId, newUser._slot,
                newUser._charIdx, newUser._charStat, newUser._remainCount, newUser._getEssence);

            calcUser.Add(user);
        }

        if (calcUser.Count == 0)
        {
            distRatingValue = 0;
            distMakeValue = 0;
            return;
        }

        // Sorted by stat, highest first; the list index plus one is the rank used for the bonus
        // lookup.
        calcUser.Sort(SortByStat);

        // 제작 수
        int _makeItemValue = 0;

        if (_newEssenceData._essenceState == (int)ProtocolUtil.InviteEventEssenceState.Making)
        {
            _makeItemValue = _designEventEssenceProduction._makeItemValue;
        }
        else if (_newEssenceData._essenceState == (int)ProtocolUtil.InviteEventEssenceState.Occupied)
        {
            _makeItemValue = _designEventEssenceInvite._makeItemValue;

        }

        double balance = double.Parse(TableManager.GameConfig("SANCTUM_BALANCE"));
        // The rank and value lists are paired by position, so ranks needs at least as many entries
        // as values. There must also be a bonus for every rank up to the participant count, or the
        // dictionary lookup below throws.
        string[] ranks = TableManager.GameConfig("SANCTUM_BALANCERANK").Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
        string[] values = TableManager.GameConfig("SANCTUM_BALANCEVALUE").Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);

        Dictionary<int, int> balanceValue = new Dictionary<int, int>();
        for (int i = 0; i < values.Length; i++)
        {
            balanceValue.Add(int.Parse(ranks[i]), int.Parse(values[i]));
        }

        List<int> balanceCalc = new List<int>();
        // After the sort the last entry holds the lowest stat, so that participant's weight is
        // just its rank bonus times balance.
        int lastStat = calcUser[calcUser.Count - 1]._charStat;
        int sum = 0;
        for (int i = 0; i < calcUser.Count; i++)
        {
            int stat = calcUser[i]._charStat;
            // Example with balance 1.0 and a bonus of 100 for ranks 1 and 2: stats 300 and 100
            // give weights 300 and 100, summing to 400. The user with 100 then gets 25 percent
            // and, with 40 items, 10 items.
            int left = stat - lastStat + balanceValue[i + 1];
            int balance_ = (int)System.Math.Truncate(left * balance);
            balanceCalc.Add(balance_);
            sum += balance_;
        }

        int myDistribute = 0;
        long myDistMakeValue = 0;
        for (int i = 0; i < calcUser.Count; i++)
        {
            // A zero weight skips that user, leaving the outputs at 0 without dividing.
            if (balanceCalc[i] == 0)
                continue;

            if (calcUser[i]._userId == Global.Instance._GameData._userId)
            {
                myDistribute = (int)System.Math.Truncate(((double)balanceCalc[i] / sum) * 100);
                myDistMakeValue = (long)System.Math.Truncate(_makeItemValue * (((double)balanceCalc[i] / sum)));
                break;
            }
        }

        distRatingValue = myDistribute;
        distMakeValue = myDistMakeValue;
    }

    /// <summary>
    /// Invite output depends only on the local user's stat and the participant count: (stat ×
    /// c2/10000)^(c3/10000) × item value × count^(c4/10000) + c1, truncated. Each c is an
    /// INVITE_SANCTUM_BALANCE config value. The percentage output is always 0.
    /// </summary>
    public void CalcMakeValueInvite(int myStat, out int distRatingValue, out long distMakeValue)
    {
        if (myStat == 0)
        {
            distRatingValue = 0;
            distMakeValue = 0;
            return;
        }

        List<NewEssenceUser> calcUser = new List<NewEssenceUser>();

        //캐릭터없으면 처리 안함
        foreach (NewEssenceUser newUser in _newEssenceData._userList)
        {
            if (newUser._userId == 0)
                continue;

            if (newUser._userId != Global.Instance._GameData._userId)
            {
                if (newUser._charIdx == 0 || newUser._remainCount == 0)
                    continue;
            }

            if (newUser._userId == Global.Instance._GameData._userId)
                newUser._charStat = myStat;

            NewEssenceUser user = new NewEssenceUser(newUser._userId, newUser._slot,
                newUser._charIdx, newUser._charStat, newUser._remainCount, newUser._getEssence);

            calcUser.Add(user);
        }

        if (calcUser.Count == 0)
        {
            distRatingValue = 0;
            distMakeValue = 0;
            return;
        }

        calcUser.Sort(SortByStat);

        // Each coefficient is scaled by 0.0001 below, so a config value of 10000 acts as 1.0.
        double configCoefficient1 = double.Parse(TableManager.GameConfig("INVITE_SANCTUM_BALANCE1"));
        double configCoefficient2 = double.Parse(TableManager.GameConfig("INVITE_SANCTUM_BALANCE2"));
        double configCoefficient3 = double.Parse(TableManager.GameConfig("INVITE_SANCTUM_BALANCE3"));
        double configCoefficient4 = double.Parse(TableManager.GameConfig("INVITE_SANCTUM_BALANCE4"));

        int myDistribute = 0;
        long myDistMakeValue = 0;

        for (int i = 0; i < calcUser.Count; i++)
        {
            if (calcUser[i]._userId == Global.Instance._GameData._userId)
            {
                //멤버수에 따른 제작수량
                int stat = calcUser[i]._charStat;
                // Example: c2 = 10000, c3 = 5000, stat 100 and item value 10 give 100^0.5 × 10 =
                // 100. With c4 = 0 the count factor is 1, and c1 = 0 leaves 100.
                double firstResult = System.Math.Pow((stat * (configCoefficient2 * 0.0001)), (configCoefficient3 * 0.0001)) * _designEventEssenceInvite._makeItemValue;
                double secondResult = System.Math.Pow(calcUser.Count, (configCoefficient4 * 0.0001));
                myDistribute = 0;
                myDistMakeValue = (int)System.Math.Truncate((firstResult * secondResult) + configCoefficient1);
                break;
            }
        }

        distRatingValue = myDistribute;
        distMakeValue = myDistMakeValue;
    }

    /// <summary>
    /// Setting runs the deploy checks in order: user slot, empty selection, required stat, then
    /// essence capacity. The request is sent only if all of them pass.
    /// </summary>
    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("Setting"))
        {
            NewEssenceUser user = _newEssenceData.GetEventEssenceUser(Global.Instance._GameData._userId);
            if (user == null)
            {
                return;
            }

            // With nothing selected, a confirm box appears only when a character is already
            // deployed, so confirming withdraws it. With nothing deployed the click does nothing.
            if (_infoCharacter == null)
            {
                if (user._charIdx > 0)
                    MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 53692, WarningEmptyDeploy);
                return;
            }

            bool reqItem = true;
            int needStat = 0;
            if (_newEssenceData._essenceState == (int)ProtocolUtil.InviteEventEssenceState.Making)
            {
                needStat = _designEventEssenceProduction._needStat;
            }
            if (_newEssenceData._essenceState == (int)ProtocolUtil.InviteEventEssenceState.Occupied)
            {
                // An existing invite request for this sanctum turns off the capacity check below.
                if (Global.Instance._GameData.FindEventEssenceInviteRequestData(_newEssenceData._idx) != null)
                {
                    reqItem = false;
                }

                needStat = _designEventEssenceInvite._needStat;
            }

            if (_infoCharacter != null)
            {
                int myStat = 0;
                if (_newEssenceData._needStatType == (int)NewEssenceData.StatType.Produce)
                    myStat = _infoCharacter.getProduce();
                else if (_newEssenceData._needStatType == (int)NewEssenceData.StatType.Excavate)
                    myStat = _infoCharacter.getExcavate();
                else if (_newEssenceData._needStatType == (int)NewEssenceData.StatType.Transport)
                    myStat = _infoCharacter.getTransport();

                // Uses the same stat choice as UpdateCharacterInfo; a stat below the requirement
                // shows a message and sends nothing.
                if (myStat < needStat)
                {
                    InstanceMsg.Instance.AddMsg(53628, InstanceMsg.Position.Top, 1.0f);
                    return;
                }
            }

            if (reqItem == true)
            {
                int count = Global.Instance.GetInventory().GetEssenceCount();
                int maxCount = Global.Instance.GetInventory().GetMaxEssenceCount();

                // Replacing an already deployed character does not add one, so one is taken off
                // the count. For example, count 5 with max 5 passes as 4 when swapping.
                if (0 < user._charIdx && _infoCharacter != null)
                    count -= 1;

                if (_infoCharacter != null && count >= maxCount)
                {
                    InstanceMsg.Instance.AddMsg(TableManager.String(53759), InstanceMsg.Position.Center, 1.0f);
                    return;
                }
            }

            ReqDeployEventEssence(btn);
        }
    }

    /// <summary>
    /// Yes sends the deploy with the current selection, which is empty on this path, so charIdx and
    /// charId go out as 0. The box closes on either answer.
    /// </summary>
    private void WarningEmptyDeploy(GameObject popupObj, UIButton btn)
    {
        if (btn.gameObject.name.Equals("Yes"))
        {
            ReqDeployEventEssence(btn);
        }
        MsgBox.Instance.Close(popupObj);
    }

    /// <summary>
    /// The reversed comparison sorts higher stats first.
    /// </summary>
    private static int SortByStat(NewEssenceUser user1, NewEssenceUser user2)
    {
        return user2._charStat.CompareTo(user1._charStat);
    }

    /// <summary>
    /// Queues the deploy request with the button attached; a null selection sends 0 for both
    /// character fields.
    /// </summary>
    private void ReqDeployEventEssence(UIButton btn)
    {
        WWWDeployEventEssence www = WebConnector.Instance.Add<WWWDeployEventEssence>();

        www._inputParam._eventEssenceIdx = _newEssenceData._idx;
        www._inputParam._eventEssenceId = _newEssenceData._essenceId;

        if (_infoCharacter != null)
        {
            www._inputParam._charIdx = _infoCharacter._idx;
            www._inputParam._charId = _infoCharacter._designId;
        }
        else
        {
            www._inputParam._charIdx = 0;
            www._inputParam._charId = 0;
        }

        www._reqButton = btn;

        www.Req();
    }
}
