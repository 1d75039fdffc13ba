/*
 * Shows the other-world town menu: the lord with its animation, the number of registered
 * characters against capacity, and the remaining trade count, with buttons that open the lord,
 * registration and trade center popups. InitPopup finds the labels, starts the lord's spine
 * animation, fills the fixed text, calls UpdateInfo for the counts, and then runs the town
 * tutorial checks.
 */
using System;
using UnityEngine;

public class PopupOtherWorldTown : PopupBase
{
    UILabel _lordLevel;
    UILabel _registrationCount;
    UILabel _tradeCenterCount;

    int _cityId = 0;

    public void InitPopup(int cityId)
    {
        _cityId = cityId;

        DesignOtherWorld designOtherWorld = TableManager.Instance.getOtherWorld(Global.Instance._GameData._otherWorldID);

        UILabel label = transform.Find("CityName").Find("Label").GetComponent<UILabel>();
        // Cleared here and set to the world's name once the table entry has been read further
        // down.
        label.text = string.Empty;

        Transform menu = transform.Find("Menu");
        _lordLevel = menu.Find("Lord").Find("Lv").GetComponent<UILabel>();
        _registrationCount = menu.Find("Registration").Find("Count").GetComponent<UILabel>();
        _tradeCenterCount = menu.Find("TradeCenter").Find("Count").GetComponent<UILabel>();

        GameObject spineObj = transform.Find("Menu").Find("Lord").Find("SpinePosition").Find("Prefab_ObjectSpine").gameObject;
        
        LordData lordData = Global.Instance.GetInventory().GetOtherTownParam()._lordData;
        DesignCharacter design = TableManager.Instance.GetDesignCharacter(lordData._lordId);
        UITexture tex = transform.Find("Background").GetComponent<UITexture>();

        ObjectSpine _spine = spineObj.GetComponent<ObjectSpine>();
        // The background texture is passed along with the lord's spine data from the character
        // table.
        _spine.Init(design._spineFolder, design._spineData, ObjectSpine.Animation.idle, tex);

        UILabel cityName = transform.Find("CityName").Find("Label").GetComponent<UILabel>();
        cityName.text = TableManager.String(designOtherWorld._name);

        UILabel menuLock = menu.Find("Registration").Find("Label").GetComponent<UILabel>();
        menuLock.text = TableManager.String(104002);

        UILabel menuTradeCenter = menu.Find("TradeCenter").Find("Label").GetComponent<UILabel>();
        menuTradeCenter.text = TableManager.String(104003);

        UpdateInfo();

        // On the first visit the touch tutorial is sent, and town touch is turned off on the
        // current scene, which the code casts to OtherWorldScene.
        if (false == Tutorial.IsTutorialComplete(DesignTutorial.Group.TouchOtherWorldTown))
        {
            Tutorial.SendTutorial(DesignTutorial.Group.TouchOtherWorldTown);
            OtherWorldScene scene = SceneDirector.GetCurScene() as OtherWorldScene;
            scene.GetOtherWorldManager().UpdateTownTouch(false);
        }

        // EndTutorial is called back when the first-town tutorial finishes.
        Tutorial.CheckTutorial(DesignTutorial.Group.FirstOtherWorldTown, EndTutorial);
    }

    public void UpdateInfo()
    {
        LordData lordData = Global.Instance.GetInventory().GetOtherTownParam()._lordData;
        int lordLevel = lordData._level;
        _lordLevel.text = string.Format(TableManager.String(104004), lordLevel);


        CharacterRegistrationData registrationData = Global.Instance.GetInventory().GetOtherTownParam()._registrationData;
        DesignFacilityLevel registrationDesign = TableManager.Instance.GetFacilityLevel(registrationData._registrationId, registrationData._level);
        // The used count is the length of the stored list and the maximum is the level's first
        // supply value; the text shows them as used and maximum.
        int registrationUseCount = registrationData._characterList.Count;
        int registrationMaxCount = registrationDesign._supply[0];
        _registrationCount.text = string.Format(TableManager.String(104005), registrationUseCount, registrationMaxCount);


        TradeCenterData tradeCenterData = Global.Instance.GetInventory().GetOtherTownParam()._tradeCenterData;
        short addRemainCount = 0;
        DateTime updateTime = new DateTime();
        // getRemainTradeTime fills addRemainCount and updateTime from the stored update time and
        // count.
        Util.getRemainTradeTime(tradeCenterData._remainTradeUpdateTime, tradeCenterData._remainTradeCount, ref addRemainCount, ref updateTime);
        // A positive count overwrites the stored count and update time and empties both item lists
        // before the label is set.
        if (0 < addRemainCount)
        {
            tradeCenterData._remainTradeCount = addRemainCount;
            tradeCenterData._remainTradeUpdateTime = updateTime;
            tradeCenterData._strItemCountList = string.Empty;
            tradeCenterData._strItemTypeList = string.Empty;
        }
        int tradeCenterRemainCount = tradeCenterData._remainTradeCount;
        _tradeCenterCount.text = string.Format(TableManager.String(104006), tradeCenterRemainCount);
    }


    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(gameObject);
        }
        else if (btn.gameObject.name.Equals("Lord"))
        {
            PopupLordInfo popup = PopupManager.Instance.Show<PopupLordInfo>(PopupManager.PopupType.LordInfo, Define.PopupAnimation.Open);
            popup.InitPopup(_cityId);
        }
        else if (btn.gameObject.name.Equals("Registration"))
        {
            PopupOtherWorldRegistration popup = PopupManager.Instance.Show<PopupOtherWorldRegistration>(PopupManager.PopupType.OtherWorldRegistration, Define.PopupAnimation.Open);
            // The registration popup opens with the city id from game data rather than _cityId.
            popup.InitPopup(Global.Instance._GameData._otherWorldCityID);
        }
        else if (btn.gameObject.name.Equals("TradeCenter"))
        {
            PopupOtherWorldTradeCenter popup = PopupManager.Instance.Show<PopupOtherWorldTradeCenter>(PopupManager.PopupType.OtherWorldTradeCenter, Define.PopupAnimation.Open);
            popup.InitPopup(_cityId, 0);
        }
    }

    /// <summary>
    /// Only the first-town group triggers the scene's tutorial touch check.
    /// </summary>
    void EndTutorial(DesignTutorial.Group group)
    {
        if (group == DesignTutorial.Group.FirstOtherWorldTown)
        {
            OtherWorldScene s = SceneDirector.GetCurScene() as OtherWorldScene;
            s.CheckTutorialTouch();
        }
    }
}
