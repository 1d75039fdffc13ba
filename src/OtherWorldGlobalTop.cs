/*
 * Runs the top status bar of the other-world scene. Awake caches labels and adds the HonorInfo and
 * ScheduleTimer components at runtime. It then calls InitTop, which fills in the user name and the
 * nation and city names and plays the mark animation. UpdateTop refreshes currencies, honor grade,
 * hot-time buff count and title, and each part can also be called on its own. Clicks go to
 * Message: the currency buttons open the quick shop and HotTime opens its popup.
 */
using UnityEngine;
using System;

public class OtherWorldGlobalTop : MonoBehaviour
{
    UILabel _money;
    UILabel _cash;
    UILabel _ticket;
    UILabel _honorNameLabel;
    UILabel _honorGradeLabel;
    UILabel _countryNameLabel;
    UILabel _countryCityNameLabel;
    UISprite _honorMarkSprite;
    HonorInfo _honorInfo;
    ScheduleTimer _scheduleTimer;
    UnityEngine.Animation _markBackAnimation;
    GameObject _hotTimeObj;

    void Awake()
    {
        SceneDirector.BuildButtonMessage(this.gameObject, this, "Message");

        Transform backgroundObj = transform.Find("Background");
        _money = backgroundObj.Find("Money").Find("Count").GetComponent<UILabel>();
        _cash = backgroundObj.Find("Cash").Find("Count").GetComponent<UILabel>();
        _ticket = backgroundObj.Find("Ticket").Find("Count").GetComponent<UILabel>();

        _honorNameLabel = backgroundObj.Find("Honor").Find("HonorLabel").GetComponent<UILabel>();
        _honorGradeLabel = backgroundObj.Find("Honor").Find("SubHonorLabel").GetComponent<UILabel>();

        _countryNameLabel = backgroundObj.Find("CountryName").Find("CountryName").GetComponent<UILabel>();
        _countryCityNameLabel = backgroundObj.Find("CountryName").Find("CityName").GetComponent<UILabel>();

        // HonorInfo is added to the Mark object but set up with the separate HonorInfo child;
        // UpdateHonor sets it up again after a grade change.
        _honorInfo = backgroundObj.Find("Mark").gameObject.AddComponent<HonorInfo>();
        _honorInfo.init(transform.Find("HonorInfo").gameObject);

        _honorMarkSprite = backgroundObj.Find("Mark").GetComponent<UISprite>();

        // The timer is created here and given the mark sprite, so SetScheduleTimer works only
        // after Awake has run.
        _scheduleTimer = gameObject.AddComponent<ScheduleTimer>();
        _scheduleTimer.InitScheduleTimer(_honorMarkSprite);
        _markBackAnimation = backgroundObj.Find("MarkBack_axis").GetComponent<UnityEngine.Animation>();

        _hotTimeObj = backgroundObj.Find("HotTime").gameObject;

        InitTop();
    }

    public void InitTop()
    {
        Transform backgroundObj = transform.Find("Background");

        UILabel _name = backgroundObj.Find("Name").GetComponent<UILabel>();
        _name.text = Global.Instance._GameData._userName;

        // The other-world row is looked up by _otherWorldID, which the bottom menu's Close button
        // resets to 0.
        DesignOtherWorld other = TableManager.Instance.getOtherWorld(Global.Instance._GameData._otherWorldID);
        _countryNameLabel.text= TableManager.String(other._nationName);
        _countryCityNameLabel.text = TableManager.String(other._name);

        _markBackAnimation.Play(other._turnAnimation);
    }

    public void UpdateTop()
    {
        UpdateMoney();
        UpdateCash();
        UpdateTicket();

        UpdateHonor();

        UpdateHotTime();

        UpdateTitle();
        UpdateTitleNew();
    }

    public void UpdateMoney()
    {
        _money.text = string.Format("{0:N0}", Global.Instance._GameData._gold);
    }

    public void UpdateCash()
    {
        // Shows paid and event cash as one number: 1200 + 50 shows as 1,250 with a comma-grouping
        // culture.
        _cash.text = string.Format("{0:N0}", (Global.Instance._GameData._cash + Global.Instance._GameData._eventCash));
    }

    public void UpdateTicket()
    {
        _ticket.text = string.Format("{0:N0}", Global.Instance._GameData._actionPoint);
    }

    public void UpdateHotTime()
    {
        // The badge is hidden when no client buffs are active; its count label is written only
        // while shown.
        int buffCount = Global.Instance._eventBuffManager.GetClientBuffGroupList(true).Count;

        _hotTimeObj.gameObject.SetActive(0 < buffCount);

        if (0 < buffCount)
        {
            _hotTimeObj.transform.Find("CountLabel").GetComponent<UILabel>().text = buffCount.ToString();
        }
    }

    public void UpdateHonor()
    {
        DesignHonor currentHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);

        _honorNameLabel.text = string.Format("{0}", TableManager.String(currentHonor._name));
        _honorGradeLabel.text = string.Format("{0}", TableManager.String(currentHonor._subName));

        currentHonor.AddGradeIcon(_honorMarkSprite);

        _honorInfo.init(transform.Find("HonorInfo").gameObject);
    }
  
    public void SetScheduleTimer(float time)
    {
        _scheduleTimer.SetScheduleTimer(time);
    }


    public void HideHonorInfo()
    {
        if (null != _honorInfo)
        {
            _honorInfo.HideInfo();
        }
    }

    public void UpdateTitle()
    {
        Transform backgroundObj = transform.Find("Background");

        UILabel _titleName = backgroundObj.Find("TitleName").GetComponent<UILabel>();
        _titleName.text = Global.Instance._GameData.GetTitleName();

        if (null != _honorInfo)
        {
            _honorInfo.UpdateTitle();
        }
    }

    public void UpdateTitleNew()
    {
        if (null == _honorInfo)
            return;

        // The New mark is shown while any new titles are waiting.
        _honorInfo.transform.Find("New").gameObject.SetActive(Global.Instance._GameData._newTitleList.Count > 0 ? true : false);

        _honorInfo.UpdateTitleNew();
    }

    void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Money"))
        {
            // Money, Cash and Ticket open the quick shop with 1, 2 and 3.
            PopupQuickShopList.QuickShop(1);
        }
        else if (btn.gameObject.name.Equals("Cash"))
        {
            PopupQuickShopList.QuickShop(2);
        }
        else if (btn.gameObject.name.Equals("Ticket"))
        {
            PopupQuickShopList.QuickShop(3);
        }
        else if (btn.gameObject.name.Equals("HotTime"))
        {
            PopupHotTimeList popup = PopupManager.Instance.Show<PopupHotTimeList>(PopupManager.PopupType.HotTimeList, Define.PopupAnimation.Open, true);
            popup.InitPopup();
        }
    }
}
