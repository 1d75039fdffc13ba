/*
 * Shows a popup for upgrading the other town's trade center. InitPopup caches the UI parts and
 * calls UpdateInfo, which reads the table rows for the current and next facility level. If there
 * is no next-level row, only the max-level panel is shown. Otherwise it shows the level before and
 * after, the next level's first supply value and cards for productions that unlock exactly at that
 * level, and it sets up the resource checker. Clicking Upgrade sends a request only when that
 * checker reports result_Completed.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupOtherWorldTradeCenterUpgrade : PopupBase
{
    int _cityId = 0;

    /// <summary>
    /// Table rows for the current and next level; a null next row means the facility is at its top
    /// level.
    /// </summary>
    DesignFacilityLevel _designFacilityLevel = null;
    DesignFacilityLevel _designNextFacilityLevel = null;
    
    GameObject _normalObj = null;
    GameObject _maxLevelObj = null;
    GameObject _upgradeObj = null;

    // Money
    UILabel _money = null;

    // level
    private UILabel _beforeLevel = null;
    private UILabel _afterLevel = null;

    // Item
    private UIGrid _itemGrid = null;
    // Label StaticLabel1  생산 개수

    private UILabel _afterCreateCount = null;
    
    CheckConsumeFacilityUpgrade _checkConsumeFacilityUpgrade = null;

    /// <summary>
    /// Must run before UpdateInfo or UpdateMoneyInfo, because both use the labels found here.
    /// </summary>
    public void InitPopup(int cityId)
    {
        _cityId = cityId;
        _money = this.transform.Find("Money").Find("Count").GetComponent<UILabel>();

        _normalObj = this.transform.Find("Normal").gameObject;
        _maxLevelObj = this.transform.Find("MaxLevel").gameObject;

        _beforeLevel = _normalObj.transform.Find("UpgradeBenefit").Find("BeforeLevel").GetComponent<UILabel>();
        _afterLevel = _normalObj.transform.Find("UpgradeBenefit").Find("AfterLevel").GetComponent<UILabel>();
        _itemGrid = _normalObj.transform.Find("UpgradeBenefit").Find("ItemPosition").GetComponent<UIGrid>();
        _afterCreateCount = _normalObj.transform.Find("UpgradeBenefit").Find("StaticLabel1").GetComponent<UILabel>();

        _checkConsumeFacilityUpgrade = _normalObj.transform.Find("Resource").Find("CheckConsume").GetComponent<CheckConsumeFacilityUpgrade>();

        _upgradeObj = this.transform.Find("Upgrade").gameObject;

        UILabel lb = _maxLevelObj.transform.Find("Label").GetComponent<UILabel>();
        lb.text = TableManager.String(66105);

        UpdateInfo();
    }


    public void UpdateInfo()
    {
        UpdateMoneyInfo();

        TradeCenterData dataInMyWorld = Global.Instance.GetInventory().GetOtherTownParam()._tradeCenterData;

        _designFacilityLevel = TableManager.Instance.GetFacilityLevel(dataInMyWorld._id, dataInMyWorld._level);
        // Looking up level + 1 returns null at the top level, which selects the max-level view
        // below.
        _designNextFacilityLevel = TableManager.Instance.GetFacilityLevel(dataInMyWorld._id, (short)(dataInMyWorld._level + 1));

        if (null == _designNextFacilityLevel)
        {
            _normalObj.gameObject.SetActive(false);
            _upgradeObj.gameObject.SetActive(false);
            _maxLevelObj.gameObject.SetActive(true);
        }
        else
        {
            _normalObj.gameObject.SetActive(true);
            _upgradeObj.gameObject.SetActive(true);
            _maxLevelObj.gameObject.SetActive(false);

            _beforeLevel.text = _designFacilityLevel._level.ToString();
            _afterLevel.text = _designNextFacilityLevel._level.ToString();
            _afterCreateCount.text = string.Format(TableManager.String(105202), _designNextFacilityLevel._supply[0]);


            DesignFacility toFacility = TableManager.Instance.GetFacility(dataInMyWorld._id);
            List<DesignProduction> production_list = TableManager.Instance.GetProductionByType(toFacility._productionType);

            GameObject objectPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");

            Util.RemoveChild(_itemGrid.transform, true);

            foreach (DesignProduction item in production_list)
            {
                // Only productions whose unlock level equals the next level are shown, so the grid
                // lists what the upgrade adds.
                if(item._level != _designNextFacilityLevel._level)
                {
                    continue;
                }

                GameObject initItem = NGUITools.AddChild(_itemGrid.gameObject, objectPrefab);
                initItem.name = string.Format("{0}", item._index);

                ItemCard card = initItem.GetComponent<ItemCard>();

                DesignProduction toProduction = TableManager.Instance.GetProduction(item._index);
                Item temp = new Item();
                temp._designId = item._productionItem;
                temp._count = toProduction._limitCount;
                temp._isCondition = true;

                card.setCard(temp, BaseCard.CardType.Item_TradeCenter, false, null);

                // -1 clears any lock mark on these preview cards.
                card.setFacilityLevel(-1);
            }

            _checkConsumeFacilityUpgrade.init(_designNextFacilityLevel, this);
        }
    }

    public void UpdateMoneyInfo()
    {
        _money.text = string.Format("{0:N0}", Global.Instance._GameData._gold);
    }

    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("Upgrade"))
        {
            // Resources are checked before anything is sent; a failure shows a message and sends
            // no request.
            CheckConsume.eResult result = _checkConsumeFacilityUpgrade.check();
            if (CheckConsume.eResult.result_Completed != result)
            {
                InstanceMsg.Instance.AddMsg(53625, InstanceMsg.Position.Top, 1.0f);
                return;
            }

            CityInfoData city = Global.Instance.GetInventory().GetCityInfo(_cityId);
            TradeCenterData dataInMyWorld = Global.Instance.GetInventory().GetOtherTownParam()._tradeCenterData;

            WWWUpgradeTradeCenter www = WebConnector.Instance.Add<WWWUpgradeTradeCenter>();
            www._inputParam._worldId = city._worldId;
            www._inputParam._cityId = city._cityId;
            www._inputParam._tradeCenterId = dataInMyWorld._id;
            www._inputParam._tradeCenterIdx = dataInMyWorld._idx;
            // The request sends the current level, not the target level.
            www._inputParam._level = dataInMyWorld._level;
            www._reqButton = btn;
            www.Req();
        }
    }
}
