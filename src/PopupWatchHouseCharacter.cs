/*
 * Lets the player pick the character deployed at one guard post and previews how that choice
 * affects it. List taps go to SelectCharacter and detail-card taps go to UnSelectCard. Both change
 * _infoCharacter and then call UpdateCharacterInfo, which fills the stat rows and ends by calling
 * UpdateWatchHouseInfo to refresh the guard post card and the Info rows. Setting sends
 * WWWDeployGuardpost with the selected character, or with index and id 0 when none is selected,
 * and is refused locally when the total stat is below the guard post's need.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PopupWatchHouseCharacter : PopupBase {

    /// <summary>
    /// Guard post key passed in by the caller. Every rate lookup in this popup pairs it with the
    /// selected character's _idx.
    /// </summary>
    public long _guardPostIdx;
    GuardPost _guardPost;
    DesignGuardPost _designGuardPost;
    DesignGuardPostLevel _designGuardPostLevel;
    CharacterList _listScript;
    /// <summary>
    /// The character currently shown, or null when none is selected. UpdateWatchHouseInfo,
    /// UpdateCharacterInfo and most button branches depend on whether it is null.
    /// </summary>
    Character _infoCharacter;
    CharacterCard _infoCard;
    Transform _charRoot;

    /// <summary>
    /// These three hold format strings read once from the Info row labels' own prefab text. The
    /// labels are overwritten with the formatted value, so without this cache the second refresh
    /// would use that value as its format and lose the placeholder.
    /// </summary>
    string strTileRateFormat = string.Empty;
    string strFortRateFormat = string.Empty;
    string strSanctumRateFormat = string.Empty;

    public void InitPopup(long guardPostIdx) {
        _guardPostIdx = guardPostIdx;
        _guardPost = Global.Instance.GetInventory().GetGuardPost(_guardPostIdx);
        _designGuardPost = _guardPost.GetDesignGuardPost();
        _designGuardPostLevel = _guardPost.GetDesignGuardPostLevel();

        // Init List
        GameObject prefab = ResManager.GetObject ("Prefab/Object/", "Prefab_ObjectList");
        GameObject clone = NGUITools.AddChild(transform.Find("PositionCharacterList").gameObject, prefab);
        clone.name = "CharacterList";
        _listScript = clone.AddComponent<CharacterList>();
        // Tapping a list item calls SelectCharacter with that card's data. The last argument
        // passes this guard post's index to the list.
        _listScript.init(BaseCard.CardType.Character_WatchHouse_SelectItem, 5, 1, this.SelectCharacter, true, 0, 0, 0, _guardPostIdx);
        _listScript._isCheckNewMark = true;

        // Find Character Info Root
        _charRoot = transform.Find("Character");

        // Init Character Card
        prefab = ResManager.GetObject ("Prefab/Object/", "Prefab_CharacterCard");
        clone = NGUITools.AddChild(_charRoot.Find("Card").gameObject, prefab);
        clone.name = "CharacterCard";
        // The string names the private handler UnSelectCard below, so renaming one requires
        // renaming the other.
        SceneDirector.BuildButtonMessage(clone, this, "UnSelectCard");
        _infoCard = clone.GetComponent<CharacterCard>();

        // 리스트 포지션 연산
        UIPanel panel = gameObject.GetComponent<UIPanel>();
        // Offsets the list's scroll panel depth by this popup's panel depth, e.g. popup 20 and
        // list 2 give 22. This keeps the list drawn above the popup's own panel wherever the popup
        // sits in the stack.
        _listScript.getScrollView().panel.depth = panel.depth + _listScript.getScrollView().panel.depth;

        // Guardpost 선택 된게 있으면 해당 위치 시전
        if(0 < _guardPost._charIdx) {
            _listScript.SelectListFromObjectIdx(_guardPost._charIdx);
            _infoCharacter = Global.Instance.GetInventory().GetCharacterData(_guardPost._charIdx);
            UpdateCharacterInfo();
        } else {
            UpdateWatchHouseInfo();
            UpdateCharacterInfo();
        }
    }

    /// <summary>
    /// Acts as a toggle. Tapping A shows A, tapping A again clears the selection, and tapping B
    /// then shows B.
    /// </summary>
    public void SelectCharacter(UIButton btn, BaseObject data) {
        // 선택된 정보 저장
        Character beforeInfo = _infoCharacter;

        _infoCharacter = data as Character;

        if(beforeInfo != null && beforeInfo._idx == _infoCharacter._idx) {
            _infoCharacter = null;
        }

        UpdateCharacterInfo();
    }

    /// <summary>
    /// Clears the list's highlight and its selection dictionary before dropping _infoCharacter, so
    /// the list and the detail card agree that nothing is chosen.
    /// </summary>
    void UnSelectCard(UIButton btn) {
        _listScript.UpdateSeletedCardState(false);
        _listScript.GetSelectedDictionary().Clear();

        _infoCharacter = null;
        UpdateCharacterInfo();
    }

    /// <summary>
    /// Rebuilds the guard post card and the required-stat label, then fills or hides the four Info
    /// rows depending on whether a character is selected. Rows are hidden as whole objects, so
    /// their titles never show without a value.
    /// </summary>
    void UpdateWatchHouseInfo() {
        Transform posWatchhouse = transform.Find("WatchHouse");

        // Watchhouse
        GameObject prefab = ResManager.GetObject ("OtherWorld/Prefab/", "Prefab_OtherWorldWatchhouse");
        Transform posWatchHouse = posWatchhouse.Find("WatchHouseCardPosition");
        Util.RemoveChild (posWatchHouse, true);
        GameObject watchHouseCard = NGUITools.AddChild(posWatchHouse.gameObject, prefab);
        watchHouseCard.name = "WatchHouse";
        UISprite sprWatchhouse = watchHouseCard.transform.Find("Watchhouse").GetComponent<UISprite>();
        sprWatchhouse.atlas = ResManager.GetAtlas(_designGuardPost._folder, _designGuardPost._atlas);
        sprWatchhouse.spriteName = _designGuardPost._image;
        UILabel lblName = watchHouseCard.transform.Find("Name").GetComponent<UILabel>();
        lblName.text = string.Format("Lv{0}. {1}", _guardPost._guardpostLevel, TableManager.String(_designGuardPost._name));
        UILabel lblNeedStat = posWatchhouse.Find("Label").GetComponent<UILabel>();
        // This required stat is the same _needExploreStat that UpdateCharacterInfo and the Setting
        // button compare the summed stats against.
        lblNeedStat.text = string.Format(TableManager.String(51658), _designGuardPost._needExploreStat);

        bool isSelectedChar = (null == _infoCharacter ? false : true);

        // InfoRoot
        Transform posInfo = transform.Find("Info");

        GameObject staticForm = posInfo.Find("StaticLabel1").gameObject;
        if (isSelectedChar == false) {
            staticForm.SetActive(false);
        } else {
            // 조사 포인트 표기
            lblName = staticForm.transform.Find("Stat1").GetComponent<UILabel>();
            lblName.text = string.Format("{0:N0}", _designGuardPostLevel._explorePoint);

            // 조사 포인트 보너스 수치 표기
            lblName = staticForm.transform.Find("PlusStat1").GetComponent<UILabel>();
            // Stat1 shows the level's base explore points, while PlusStat1 shows only the extra
            // gain for the selected character. That gain is base times bonus rate truncated to
            // int, run through CalcIndustryValue, plus a union bonus computed from the same
            // truncated value. For example, base 100 and rate 1.2 give 120 before the industry and
            // union steps.
            float guardpostBonusRate = (float)Global.Instance.GetInventory().GetGuardpostCharacterBonusRate(_guardPostIdx, _infoCharacter._idx);
            int originExplorePoint = (int)(_designGuardPostLevel._explorePoint * guardpostBonusRate);

            // 유니온 수치 보너스
            int bonusUnionVal = (int)UnionManager.CalcUnionBonusValue(originExplorePoint, DesignUnionLevel.FunctionType.GuardPost_ExploreProfit, _guardPost._worldId);

            int explorePoint = Global.Instance.GetInventory().CalcIndustryValue(originExplorePoint, DesignIndustry.FunctionType.GuardPost_ExploreProfit);
            explorePoint += bonusUnionVal;
            lblName.text = string.Format("+ {0:N0}", explorePoint);
            staticForm.SetActive(true);
        }

        staticForm = posInfo.Find("StaticLabel2").gameObject;
        if (isSelectedChar == false) {
            staticForm.SetActive(false);
        } else {
            lblName = staticForm.transform.Find("Stat2").GetComponent<UILabel>();
            // The label's prefab text serves as the format on first use. Rates are held in
            // hundredths, so 875 shows as 8.75; rows 3 and 4 follow the same pattern.
            if (string.IsNullOrEmpty (strFortRateFormat))
                strFortRateFormat = lblName.text;
            lblName.text = string.Format(strFortRateFormat, Global.Instance.GetInventory().GetFortressFindRate(_guardPostIdx, _infoCharacter._idx) / 100d);
            staticForm.SetActive(true);
        }

        staticForm = posInfo.Find("StaticLabel3").gameObject;
        if (isSelectedChar == false) {
            staticForm.SetActive(false);
        } else {
            lblName = staticForm.transform.Find("Stat3").GetComponent<UILabel>();
            if (string.IsNullOrEmpty (strTileRateFormat))
                strTileRateFormat = lblName.text;
            lblName.text = string.Format(strTileRateFormat, Global.Instance.GetInventory().GetTileFindRate(_guardPostIdx, _infoCharacter._idx) / 100d);
            staticForm.SetActive(true);
        }

        staticForm = posInfo.Find("StaticLabel4").gameObject;
        if (isSelectedChar == false) {
            staticForm.SetActive(false);
        } else {
            // Row 4 also writes its own title text from TableManager.String before formatting the
            // sanctum rate into Stat4.
            UILabel staticFormLabel = staticForm.transform.GetComponent<UILabel>();
            staticFormLabel.text = TableManager.String(105604);
            lblName = staticForm.transform.Find("Stat4").GetComponent<UILabel>();
            if (string.IsNullOrEmpty (strSanctumRateFormat))             
                strSanctumRateFormat = lblName.text;   
            lblName.text = string.Format(strSanctumRateFormat, Global.Instance.GetInventory().GetSanctumFindRate(_guardPostIdx, _infoCharacter._idx) / 100d);
            staticForm.SetActive(true);
        }
    }

    /// <summary>
    /// With no selection, the value labels are hidden and the card is cleared. With a selection,
    /// each of the first three rows is activated, but its title, base value and bonus are written
    /// only when the job type is 2; for other job types those labels keep the text they already
    /// hold. The fourth row always shows the summed current stats.
    /// </summary>
    public void UpdateCharacterInfo() {
        // Character Info
        if(_infoCharacter == null) {
            _charRoot.Find("StaticLabel1").Find("Stat1").gameObject.SetActive(false);
            _charRoot.Find("StaticLabel1").Find("PlusStat1").gameObject.SetActive(false);
            _charRoot.Find("StaticLabel2").Find("Stat2").gameObject.SetActive(false);
            _charRoot.Find("StaticLabel2").Find("PlusStat2").gameObject.SetActive(false);
            _charRoot.Find("StaticLabel3").Find("Stat3").gameObject.SetActive(false);
            _charRoot.Find("StaticLabel3").Find("PlusStat3").gameObject.SetActive(false);
            // StaticLabel4's value child is named Stat3, matching the lookup in the selected
            // branch below.
            _charRoot.Find("StaticLabel4").Find("Stat3").gameObject.SetActive(false);

            _infoCard.setCard(null, BaseCard.CardType.Character_WatchHouse_Selected);
        } else {
            DesignCharacter designChar = TableManager.Instance.GetDesignCharacter(_infoCharacter._designId);
            DesignCharacterJob job = TableManager.Instance.GetDesignCharacterJob(designChar._job);

            UILabel lblStatic;
            UILabel lblStat;
            UILabel lblPlusStat;

            lblStatic = _charRoot.Find("StaticLabel1").GetComponent<UILabel>();
            lblStatic.gameObject.SetActive(true);
            lblStat = lblStatic.transform.Find("Stat1").GetComponent<UILabel>();
            lblStat.gameObject.SetActive(true);
            lblPlusStat = lblStatic.transform.Find("PlusStat1").GetComponent<UILabel>();
            lblPlusStat.gameObject.SetActive(true);
            if(job._type == 2) {
                lblStatic.text = TableManager.String(25008);
                lblStat.text = string.Format("{0:N0}", _infoCharacter.getMobilityBase());

                // The bonus is current minus base and is shown only when positive. Mobility 130
                // over base 100 shows "+ 30", while equal values hide PlusStat1; the next two rows
                // apply the same rule.
                int subVal = _infoCharacter.getMobility() - _infoCharacter.getMobilityBase();
                if(0 < subVal) {
                    lblPlusStat.text = string.Format("+ {0:N0}", subVal);
                    lblPlusStat.gameObject.SetActive(true);
                } else {
                    lblPlusStat.gameObject.SetActive(false);
                }
            }

            lblStatic = _charRoot.Find("StaticLabel2").GetComponent<UILabel>();
            lblStatic.gameObject.SetActive(true);
            lblStat = lblStatic.transform.Find("Stat2").GetComponent<UILabel>();
            lblStat.gameObject.SetActive(true);
            lblPlusStat = lblStatic.transform.Find("PlusStat2").GetComponent<UILabel>();
            lblPlusStat.gameObject.SetActive(true);
            if(job._type == 2) {
                lblStatic.text = TableManager.String(25009);
                lblStat.text = string.Format("{0:N0}", _infoCharacter.getLuckyBase());

                int subVal = _infoCharacter.getLucky() - _infoCharacter.getLuckyBase();
                if(0 < subVal) {
                    lblPlusStat.text = string.Format("+ {0:N0}", subVal);
                    lblPlusStat.gameObject.SetActive(true);
                } else {
                    lblPlusStat.gameObject.SetActive(false);
                }
            }

            lblStatic = _charRoot.Find("StaticLabel3").GetComponent<UILabel>();
            lblStatic.gameObject.SetActive(true);
            lblStat = lblStatic.transform.Find("Stat3").GetComponent<UILabel>();
            lblStat.gameObject.SetActive(true);
            lblPlusStat = lblStatic.transform.Find("PlusStat3").GetComponent<UILabel>();
            lblPlusStat.gameObject.SetActive(true);
            if(job._type == 2) {
                lblStatic.text = TableManager.String(25010);
                lblStat.text = string.Format("{0:N0}", _infoCharacter.getSearchBase());
                
                int subVal = _infoCharacter.getSearch() - _infoCharacter.getSearchBase();
                if(0 < subVal) {
                    lblPlusStat.text = string.Format("+ {0:N0}", subVal);
                    lblPlusStat.gameObject.SetActive(true);
                } else {
                    lblPlusStat.gameObject.SetActive(false);
                }
            }


            lblStatic = _charRoot.Find("StaticLabel4").GetComponent<UILabel>();
            lblStat = lblStatic.transform.Find("Stat3").GetComponent<UILabel>();

            // Sums the current, not base, mobility, luck and search. Below the guard post's need,
            // the NGUI colour tag [FF0000] renders the total red, e.g. 40 + 30 + 20 = 90 against a
            // need of 100. The Setting button applies the same comparison.
            int totalStat = _infoCharacter.getMobility() + _infoCharacter.getLucky() + _infoCharacter.getSearch();
            if(totalStat < _designGuardPost._needExploreStat) {
                lblStat.text = string.Format("[FF0000]{0:N0}", totalStat);
            } else {
                lblStat.text = string.Format("{0:N0}", totalStat);
            }
            lblStat.gameObject.SetActive(true);

            _infoCard.setCard(_infoCharacter, BaseCard.CardType.Character_WatchHouse_Selected);
        }

        // Refreshes the Info rows for the new selection, so SelectCharacter, UnSelectCard and
        // InitPopup get both sections updated through this one call.
        UpdateWatchHouseInfo();
    }

    /// <summary>
    /// Buttons are matched by GameObject name. The equipment, upgrade and promotion branches do
    /// nothing while no character is selected.
    /// </summary>
    public override void Message(UIButton btn) {
        if (btn.gameObject.name.Equals("Close")) {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        } else if(btn.gameObject.name.Equals("ItemEquipt")) {
            // 장비 팝업
            if(_infoCharacter != null) {
                PopupItemEquip popup = PopupManager.Instance.Show<PopupItemEquip>(PopupManager.PopupType.ItemEquip, Define.PopupAnimation.Open, true);
                popup.InitPopup(_infoCharacter);
            }

        } else if(btn.gameObject.name.Equals("Upgrade")) {
            // 강화 가능 판별
            if(_infoCharacter != null) {
                // A character for whom isNextLevel is false gets a one-button message box instead
                // of the upgrade popup; promotion below follows the same pattern with isNextGrade.
                if(_infoCharacter.isNextLevel() == false) {
                    MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(53532), null, Define.PopupAnimation.Open);
                    return;
                }

                PopupCharacterUpgrade popup = PopupManager.Instance.Show<PopupCharacterUpgrade>(PopupManager.PopupType.CharacterUpgrade, Define.PopupAnimation.Open, true);
                popup.InitPopup(_infoCharacter);
            }

        } else if(btn.gameObject.name.Equals("Promotion")) {
            // 진급 가능 판별
            if(_infoCharacter != null) {
                if(_infoCharacter.isNextGrade() == false) {
                    MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(53533), null, Define.PopupAnimation.Open);
                    return;
                }

                // 진급 팝업
                PopupCharacterPromotion popup = PopupManager.Instance.Show<PopupCharacterPromotion>(PopupManager.PopupType.CharacterPromotion, Define.PopupAnimation.Open, true);
                // The promotion popup receives both the current character and the result of
                // getNextGradeCharacter.
                popup.InitPopup(_infoCharacter, _infoCharacter.getNextGradeCharacter());
            }

        } else if(btn.gameObject.name.Equals("Setting")) {
            // With nothing selected, the request carries character index and id 0, the value
            // InitPopup reads as no character deployed. No stat check applies in this case.
            if(_infoCharacter == null) {
                WWWDeployGuardpost www = WebConnector.Instance.Add<WWWDeployGuardpost>();
                www._inputParam._worldId = _guardPost._worldId;
                www._inputParam._cityId = _guardPost._cityId;
                www._inputParam._tileId = _guardPost._tileId;
                www._inputParam._guardpostIdx = _guardPost._idx;
                www._inputParam._guardpostId = _guardPost._guardpostId;
                www._inputParam._charIdx = 0;
                www._inputParam._charId = 0;
                www.Req();
                return;
            }


            // Deploying is refused with a centred message when the summed current stats are below
            // _needExploreStat. Otherwise the request carries the character's _idx and its
            // _designId.
            int totalStat = _infoCharacter.getMobility() + _infoCharacter.getLucky() + _infoCharacter.getSearch();
            if(totalStat < _designGuardPost._needExploreStat) {
                InstanceMsg.Instance.AddMsg(TableManager.String(53628), InstanceMsg.Position.Center, 1f);
                return;
            } else {
                WWWDeployGuardpost www = WebConnector.Instance.Add<WWWDeployGuardpost>();
                www._inputParam._worldId = _guardPost._worldId;
                www._inputParam._cityId = _guardPost._cityId;
                www._inputParam._tileId = _guardPost._tileId;
                www._inputParam._guardpostIdx = _guardPost._idx;
                www._inputParam._guardpostId = _guardPost._guardpostId;
                www._inputParam._charIdx = _infoCharacter._idx;
                www._inputParam._charId = _infoCharacter._designId;
                www.Req();
            }
        }
    }
}
