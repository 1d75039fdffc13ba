/*
 * Shows the registration facility's current and next level side by side and sends the upgrade
 * request. InitPopup caches label references by hierarchy path and then calls UpdateInfo.
 * UpdateInfo reads the registration level from the inventory and chooses between the max-level
 * view and the comparison view. The Upgrade button runs the resource check that UpdateInfo
 * prepared and sends the current level to the server only when that check is completed.
 */
using System;
using UnityEngine;

public class PopupOtherWorldRegistrationUpgrade : PopupBase
{
    private long _registrationIdx;
    private int _cityId;
    DesignFacilityLevel _designFacilityLevel;
    DesignFacilityLevel _designNextFacilityLevel;

    GameObject _normalObj;
    GameObject _maxLevelObj;
    GameObject _upgradeObj;

    UILabel _money;
    UILabel _beforeLevel;
    UILabel _beforeInfo;
    UILabel _beforeInfo2;
    UILabel _afterLevel;
    UILabel _afterInfo;
    UILabel _afterInfo2;
    CheckConsumeFacilityUpgrade _checkConsumeFacilityUpgrade = null;

    /// <summary>
    /// Must run before UpdateInfo or UpdateMoneyInfo, because both write to the labels found here.
    /// </summary>
    public void InitPopup(int cityId)
    {
        _cityId = cityId;

        CityInfoData cityInfo = Global.Instance.GetInventory().GetCityInfo(cityId);
        _registrationIdx = cityInfo._registrationIdx;

        _money = transform.Find("Money").Find("Count").GetComponent<UILabel>();
        _normalObj = transform.Find("Normal").gameObject;
        _maxLevelObj = transform.Find("MaxLevel").gameObject;

        _beforeLevel = _normalObj.transform.Find("UpgradeBenefit").Find("BeforeLevel").GetComponent<UILabel>();
        _beforeInfo = _normalObj.transform.Find("UpgradeBenefit").Find("Now").Find("Label1").GetComponent<UILabel>();
        _beforeInfo2 = _normalObj.transform.Find("UpgradeBenefit").Find("Now").Find("Label2").GetComponent<UILabel>();

        _afterLevel = _normalObj.transform.Find("UpgradeBenefit").Find("AfterLevel").GetComponent<UILabel>();
        _afterInfo = _normalObj.transform.Find("UpgradeBenefit").Find("After").Find("Label1").GetComponent<UILabel>();
        _afterInfo2 = _normalObj.transform.Find("UpgradeBenefit").Find("After").Find("Label2").GetComponent<UILabel>();

        _checkConsumeFacilityUpgrade = _normalObj.transform.Find("Resource").Find("CheckConsume").GetComponent<CheckConsumeFacilityUpgrade>();

        _upgradeObj = transform.Find("Upgrade").gameObject;

        // The max-level text is set once here; UpdateInfo only switches its visibility.
        UILabel label = _maxLevelObj.transform.Find("Label").GetComponent<UILabel>();
        label.text = TableManager.String(66105);
        UpdateInfo();
    }

    /// <summary>
    /// Reads the level again on each call, so it can be rerun after the data changes.
    /// </summary>
    public void UpdateInfo()
    {
        UpdateMoneyInfo();
        CharacterRegistrationData registrationData = Global.Instance.GetInventory().GetOtherTownParam()._registrationData;
        _designFacilityLevel = TableManager.Instance.GetFacilityLevel(registrationData._registrationId, registrationData._level);

        // A missing table entry for level + 1 marks the top level. In that case only the max-level
        // view is shown and the resource check is not initialized.
        _designNextFacilityLevel = TableManager.Instance.GetFacilityLevel(registrationData._registrationId, (short)(registrationData._level + 1));
        if (_designNextFacilityLevel == null)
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

            // The second supply value is read as minutes and shown as hours; for example, 90
            // minutes displays as 1.5.
            TimeSpan betweenTime = TimeSpan.FromMinutes(_designFacilityLevel._supply[1]);
            _beforeLevel.text = _designFacilityLevel._level.ToString();
            // The first supply value is the slot count, the same number the registration popup
            // uses as its capacity.
            _beforeInfo.text = string.Format(TableManager.String(104801), _designFacilityLevel._supply[0]);
            _beforeInfo2.text = string.Format(TableManager.String(104802), betweenTime.TotalHours);


            TimeSpan nextTime = TimeSpan.FromMinutes(_designNextFacilityLevel._supply[1]);
            _afterLevel.text = _designNextFacilityLevel._level.ToString();
            _afterInfo.text = string.Format(TableManager.String(104801), _designNextFacilityLevel._supply[0]);
            _afterInfo2.text = string.Format(TableManager.String(104802), nextTime.TotalHours);

            // Prepares the resource check against the next level's cost, which Message evaluates
            // later.
            _checkConsumeFacilityUpgrade.init(_designNextFacilityLevel, this);
        }
    }

    public void UpdateMoneyInfo()
    {
        // N0 shows gold as a whole number with group separators.
        _money.text = string.Format("{0:N0}", Global.Instance._GameData._gold);
    }


    public override void Message(UIButton btn)
    {         
        if (btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(gameObject);
        }
        else if (btn.gameObject.name.Equals("Upgrade"))
        {
            // Any result other than completed stops the upgrade with a message and sends no
            // request.
            CheckConsume.eResult res = _checkConsumeFacilityUpgrade.check();
            if (res != CheckConsume.eResult.result_Completed)
            {
                InstanceMsg.Instance.AddMsg(53625, InstanceMsg.Position.Top);
                return;
            }

            // The world and city ids come from the stored city info, and the level sent is the
            // current one, not the next.
            CityInfoData cityInfo = Global.Instance.GetInventory().GetCityInfo(_cityId);
            CharacterRegistrationData registrationData = Global.Instance.GetInventory().GetOtherTownParam()._registrationData;

            WWWUpgradeRegistration wwwUpgradeRegistration = WebConnector.Instance.Add<WWWUpgradeRegistration>();
            wwwUpgradeRegistration._inputParam._worldId = cityInfo._worldId;
            wwwUpgradeRegistration._inputParam._cityId = cityInfo._cityId;
            wwwUpgradeRegistration._inputParam._registrationId = registrationData._registrationId;
            wwwUpgradeRegistration._inputParam._registrationIdx = _registrationIdx;
            wwwUpgradeRegistration._inputParam._level = registrationData._level;
            wwwUpgradeRegistration._reqButton = btn;
            wwwUpgradeRegistration.Req();
        }
    }
}
