/*
 * Shows the upgrade screen for one town facility slot. InitPopup stores the slot and the facility
 * the player came from, then UpdateInformation reads the slot's Town record and the design tables.
 * It shows either a max-level panel or a current-versus-next-level comparison, and hands the next
 * level's cost data to a CheckConsumeFacilityUpgrade child. Message handles the buttons: closing
 * reopens the popup that matches the previous facility's type before closing this one, and Upgrade
 * checks resources and then sends a WWWUpgradeFacility request built from the slot's Town data.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupFacilityUpgrade : PopupBase {
    /// <summary>
    /// Town slot being upgraded; the Town record is fetched again from the inventory on each
    /// refresh and each Upgrade press.
    /// </summary>
    short _slot;
    /// <summary>
    /// Facility and selected item the popup was opened from, both 0 when not given; Message uses
    /// them to reopen that facility's popup.
    /// </summary>
    private int _prevFacilityId;
    private int _prevSelectedItemId;
    /// <summary>
    /// Looked up from _prevFacilityId in InitPopup; when it is null, closing reopens nothing.
    /// </summary>
    private DesignFacility _prevFacilityData;

    /// <summary>
    /// Assigned by UpdateInformation when the facility is below max level; the Upgrade button calls
    /// check() on it.
    /// </summary>
    CheckConsumeFacilityUpgrade _checkConsumeScript;
    UILabel _moneyLabel;
    /// <summary>
    /// Created by the first production item card and reused for every later card and refresh.
    /// </summary>
    ItemCardToolTip _toolTipScript;

    public void InitPopup(short slot, int prevFacilityId = 0, int prevSelectedItemId = 0){
        _slot = slot;
        _prevFacilityId = prevFacilityId;
        _prevSelectedItemId = prevSelectedItemId;
        _prevFacilityData = TableManager.Instance.GetFacility (_prevFacilityId);
        // UpdateInformation runs before _moneyLabel is found, so UpdateMoneyInfo cannot be called
        // until InitPopup has reached the next line.
        UpdateInformation();

        _moneyLabel = transform.Find("Money").Find("Count").GetComponent<UILabel>();
        UpdateMoneyInfo();
    }

    public void UpdateMoneyInfo() {
        // N0 prints the gold with group separators and no decimals, e.g. 1234567 becomes
        // "1,234,567" in an English culture.
        _moneyLabel.text = string.Format("{0:N0}", Global.Instance._GameData._gold);
    }

    public void UpdateInformation() {
        // PopupTownStatInfo._town is a static cache filled by Calculation; the supply and
        // production lookup below reads _town._facility, so the cache must exist first.
        if(PopupTownStatInfo._town == null) {
            PopupTownStatInfo.Calculation();
        }

        Town townInfo = Global.Instance.GetInventory().GetTownFacility(_slot);
        DesignFacility information = TableManager.Instance.GetFacility(townInfo._facilityId);

        // Both detail panels are hidden first, so only the one matching the facility type is
        // switched on later.
        transform.Find("Normal").gameObject.SetActive (false);
        transform.Find("Production").gameObject.SetActive (false);
        // 최대 레벨에 도달했을 경우.
        if(townInfo._level >= TableManager.Instance.GetFacilityMaxLevel(townInfo._facilityId)) {
            // At max level only MaxLevel stays visible, and the method returns before any
            // comparison or cost data is built.
            transform.Find("Normal").gameObject.SetActive (false);
            transform.Find("Production").gameObject.SetActive (false);
            transform.Find("Upgrade").gameObject.SetActive (false);
            transform.Find("MaxLevel").gameObject.SetActive (true);
            return;
        }
        transform.Find("MaxLevel").gameObject.SetActive (false);

        //=============================================================
        // UI
        //=============================================================
        Transform typeDetail = null; 
        if(information._type == DesignFacility.FacilityType.FACILITY_HOUSING) {
            // Housing uses the "Normal" panel; every other facility type uses "Production".
            typeDetail = transform.Find("Normal");
        }else {
            typeDetail = transform.Find("Production");
        }
        typeDetail.gameObject.SetActive (true);

        GameObject cardPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_FacilityCard");
        Transform iconPosition = typeDetail.Find("IconPosition1");
        Transform facilityCard = iconPosition.Find("icon");
        // The card is reused when an "icon" child already exists, and a new one is renamed "icon",
        // so repeated refreshes do not stack cards.
        if(null == facilityCard) {
            facilityCard = NGUITools.AddChild(iconPosition.gameObject, cardPrefab).transform;
        }
        facilityCard.name = "icon";
        UISprite iconSprite = facilityCard.transform.Find("Icon").GetComponent<UISprite>();
        iconSprite.atlas = ResManager.GetAtlas(information._folder, information._atlas);
        iconSprite.spriteName = information._image;
        UILabel nameLabel = facilityCard.transform.Find("Name").GetComponent<UILabel>();
        // String 66301 is formatted with the level and followed by the facility name; the left
        // card shows the current level and the right card shows level+1, e.g. 3 and 4.
        nameLabel.text = string.Format("{0} {1}", string.Format(TableManager.String(66301), townInfo._level), TableManager.String(information._name));

        iconPosition = typeDetail.Find("IconPosition2");
        facilityCard = iconPosition.Find("icon");
        if(null == facilityCard) {
            facilityCard = NGUITools.AddChild(iconPosition.gameObject, cardPrefab).transform;
        }
        facilityCard.name = "icon";
        iconSprite = facilityCard.transform.Find("Icon").GetComponent<UISprite>();
        iconSprite.atlas = ResManager.GetAtlas(information._folder, information._atlas);
        iconSprite.spriteName = information._image;
        nameLabel = facilityCard.transform.Find("Name").GetComponent<UILabel>();
        nameLabel.text = string.Format("{0} {1}", string.Format(TableManager.String(66301), townInfo._level+1), TableManager.String(information._name));

        // Next level's design row; it feeds the housing supply gain and the cost check passed to
        // CheckConsume.
        DesignFacilityLevel upgradeInformation = TableManager.Instance.GetFacilityLevel(townInfo._facilityId, (short)(townInfo._level+1));

        FacilityReportTownPramOutPutData facilityData = null;
        // TryGetValue leaves facilityData null when the facility id is not in the stats cache.
        PopupTownStatInfo._town._facility.TryGetValue(townInfo._facilityId, out facilityData);

        if(information._type == DesignFacility.FacilityType.FACILITY_HOUSING) {
            DesignFacilityLevel information2 = TableManager.Instance.GetFacilityLevel(townInfo._facilityId, townInfo._level);

            int current = facilityData._supply;
            int demand = facilityData._demand;
            UILabel label = typeDetail.Find("UpgradeBenefit").Find("Now").GetComponent<UILabel>();
            // String 66109 is used while supply is below demand, 66108 otherwise; both receive
            // demand then supply.
            label.text = string.Format(TableManager.String(current < demand ? 66109 : 66108), demand, current);

            // Projected supply adds the change in the first supply entry between levels, e.g.
            // supply 40 with level entries 10 and 15 gives 45 against the same demand.
            current = facilityData._supply + (upgradeInformation._supply[0] - information2._supply[0]);
            demand = facilityData._demand;
            label = typeDetail.Find("UpgradeBenefit").Find("Then").GetComponent<UILabel>();
            label.text = string.Format(TableManager.String(current < demand ? 66109 : 66108), demand, current);
        }else if((information._type == DesignFacility.FacilityType.FACILITY_INDUSTRY ||
                 information._type == DesignFacility.FacilityType.FACILITY_INVENTION) &&
                 0 < information._productionType) {
            // Industry or invention facilities with a positive production type list the items the
            // next level produces instead of the text line.
            Transform transf1 = typeDetail.Find("UpgradeBenefit").Find("Pub");
            Transform transf2 = typeDetail.Find("UpgradeBenefit").Find("ProductionFacilify");

            GameObject itemCardObj = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
            UIGrid itemGrid = transf2.Find("ItemPosition").GetComponent<UIGrid>();
            List<DesignProduction> resultList = TableManager.Instance.GetProduction(information._productionType, (short)(townInfo._level+1));

            // Old cards are cleared so refreshing does not duplicate them.
            NGUITools.DestroyChildren(itemGrid.transform);

            foreach(DesignProduction designData in resultList) {
                Transform cardTransform = NGUITools.AddChild(itemGrid.gameObject, itemCardObj).transform;
                cardTransform.name = string.Format("{0}", designData._productionItem);
                ItemCard card = cardTransform.GetComponent<ItemCard>();
                // Each card shows one unit of the produced item, with _isCondition set.
                Item itemData = new Item();
                itemData._designId = designData._productionItem;
                itemData._count = 1;
                itemData._isCondition = true;

                if(null == _toolTipScript) {
                    _toolTipScript = gameObject.AddComponent<ItemCardToolTip>();
                    // The tooltip's _panelDepth is offset by this popup's UIPanel depth, once,
                    // when it is created.
                    UIPanel panel = gameObject.GetComponent<UIPanel>();
                    _toolTipScript._panelDepth += panel.depth;
                }

                card.setCard(itemData, BaseCard.CardType.Item_Normal, false, _toolTipScript);
            }
            // Lays out the grid after every card has been added.
            itemGrid.Reposition();

            transf1.gameObject.SetActive(false);
            transf2.gameObject.SetActive(true);
        }else {
            // Any other type, including industry or invention with production type 0 or less,
            // shows only string 66104 in the Pub label.
            Transform transf1 = typeDetail.Find("UpgradeBenefit").Find("Pub");
            Transform transf2 = typeDetail.Find("UpgradeBenefit").Find("ProductionFacilify");

            UILabel label = transf1.GetComponent<UILabel>();
            label.text = string.Format(TableManager.String(66104));
            transf2.gameObject.SetActive(false);
            transf1.gameObject.SetActive(true);
        }

        // The cost checker is re-initialised with the next level's data on every refresh.
        _checkConsumeScript = typeDetail.Find("Resource").Find("CheckConsume").GetComponent<CheckConsumeFacilityUpgrade>();
        _checkConsumeScript.init(upgradeInformation, this);
    }

    public override void Message(UIButton btn) {
        if (btn.gameObject.name.Equals("No") ||
            btn.gameObject.name.Equals("Close")) {

            // When opened from another facility, reopen its popup unless one of that kind is
            // already open: invention goes to PopupFacility2 with the item id, alchemy to
            // PopupAlchemy with only the facility id, anything else to PopupFacility.
            if(null != _prevFacilityData) {
                if(DesignFacility.FacilityType.FACILITY_INVENTION == _prevFacilityData._type) {
					PopupFacility2 popup = PopupManager.Instance.GetPopupScript<PopupFacility2>(PopupManager.PopupType.Facility2);
					if(null == popup) {
						popup = PopupManager.Instance.Show<PopupFacility2>(PopupManager.PopupType.Facility2, Define.PopupAnimation.Open, true);
						popup.InitPopup(_prevFacilityId, _prevSelectedItemId);
					}
                }else if(DesignFacility.FacilityType.FACILITY_ALCHEMY == _prevFacilityData._type) {
					PopupAlchemy popup = PopupManager.Instance.GetPopupScript<PopupAlchemy>(PopupManager.PopupType.Alchemy);
					if(null == popup) {
						popup = PopupManager.Instance.Show<PopupAlchemy>(PopupManager.PopupType.Alchemy, Define.PopupAnimation.Open, true);
						popup.InitPopup(_prevFacilityId);
					}
                }else {
					PopupFacility popup = PopupManager.Instance.GetPopupScript<PopupFacility>(PopupManager.PopupType.Facility);
					if(null == popup) {
                        popup = PopupManager.Instance.Show<PopupFacility>(PopupManager.PopupType.Facility, Define.PopupAnimation.Open, true);
						popup.InitPopup(_prevFacilityId, _prevSelectedItemId);
					}
                }
            }

            // No and Close always close this popup, whether or not another one was reopened.
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }else if(btn.gameObject.name.Equals("Upgrade")) {
            CheckConsume.eResult result = _checkConsumeScript.check();
            // Anything other than result_Completed shows message 53503 at the centre and sends no
            // request.
            if(CheckConsume.eResult.result_Completed != result) {
                InstanceMsg.Instance.AddMsg(53503, InstanceMsg.Position.Center, 1.0f);
                return;
            }

            Town townInfo = Global.Instance.GetInventory().GetTownFacility(_slot);
            // A slot with no Town record, or with _idx 0, sends nothing.
            if(null == townInfo || 0 == townInfo._idx) {
                return;
            }

            WWWUpgradeFacility www = WebConnector.Instance.Add<WWWUpgradeFacility>();
            // Town.Copy fills the request's input data, and the pressed button is stored on the
            // request before Req sends it.
            townInfo.Copy(ref www._inputParam._data);
            www._reqButton = btn;
            www.Req();
        }
    }
}
