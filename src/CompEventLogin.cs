/*
 * Builds and drives the panel for one login event: it picks a prefab, fills in localized title,
 * description and date ranges, lays out one reward row per event day, and shows a final reward for
 * reaching a success count. CompEventLogin owns the panel, and CompLoginEventNew runs each day
 * row, kept in a dictionary keyed by day number so a reward result can be sent to the right row.
 * Both re-read the event from the global event manager by index on every use rather than caching
 * it. Claim buttons send a WWWEventLoginReward request, with day 0 standing for the final reward.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CompEventLogin : CompEvent
{
    UIScrollView _scrollView;
    UIGrid _grid;
    /// <summary>
    /// Row components keyed by their reward day; filled in init and used by ToDayFocus and
    /// SetLoginEventDataReward to reach one row.
    /// </summary>
    Dictionary<byte, CompLoginEventNew> _compLoginEventData = new Dictionary<byte, CompLoginEventNew>();

    /// <summary>
    /// Looked up again from the event manager on every access, so it can turn null later; public
    /// methods check it and close the popup when it does.
    /// </summary>
    EventLogin _data
    {
        get
        {
            EventLogin event_login = (EventLogin)Global.Instance._eventManager.GetEvent(_eventIdx);
            return event_login;
        }
    }

    /// <summary>
    /// Casts the event's user data without a null check, so callers test _data first.
    /// </summary>
    EventLoginUserData _userData
    {
        get
        {
            return (EventLoginUserData)_data._userData;
        }
    }


    /// <summary>
    /// Chooses the prefab by _conditionType (2, 3, or any other value for the default), then hands
    /// the new child and index to SetEventObj. If the event is missing, the popup is closed and
    /// nothing is attached.
    /// </summary>
    public override void AttachPrefab(int eventIdx)
    {
        GameObject objPrefab = null;

        EventLogin eventData = (EventLogin)Global.Instance._eventManager.GetEvent(eventIdx);
        if (null == eventData)
        {
            ClosePopup();
            return;
        }
        if (eventData._conditionType == 2)
        {
            objPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_EventList_Login_New");
        }
        else if (eventData._conditionType == 3)
        { 
            objPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_EventList_Login_Re");
        }
        else
        {
            objPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_EventList_Login");
        }

        SetEventObj(NGUITools.AddChild(this.gameObject, objPrefab), eventIdx);
    }
    protected override void init()
    {
        if (_data == null)
        {
            ClosePopup();
            return;
        }
        UILabel label = null;

        label = _eventObj.transform.Find("Labels/Title").GetComponent<UILabel>();
        // Languages other than the four listed fall back to the plain _name field; the description
        // below uses the same rule.
        if (_language == Option.Language.KO)
        {
            label.text = _data._name;
        }
        else if (_language == Option.Language.Japanese)
        {
            label.text = _data._nameJpn;
        }
        else if (_language == Option.Language.English)
        {
            label.text = _data._nameEng;
        }
        else if (_language == Option.Language.Chinese)
        {
            label.text = _data._nameChn;
        }
        else
        {
            label.text = _data._name;
        }

        label = _eventObj.transform.Find("Labels/Desc").GetComponent<UILabel>();
        if (_language == Option.Language.KO)
        {
            label.text = _data._desc;
        }
        else if (_language == Option.Language.Japanese)
        {
            label.text = _data._descJpn;
        }
        else if (_language == Option.Language.English)
        {
            label.text = _data._descEng;
        }
        else if (_language == Option.Language.Chinese)
        {
            label.text = _data._descChn;
        }
        else
        {
            label.text = _data._desc;
        }

        label = _eventObj.transform.Find("Labels/Period").GetComponent<UILabel>();
        // The format string comes from the string table and receives eight values: start month,
        // day, hour and minute, then the same four for the end.
        label.text = string.Format(TableManager.String(100701), _data._startTime.Month, _data._startTime.Day, _data._startTime.Hour, _data._startTime.Minute,
            _data._endTime.Month, _data._endTime.Day, _data._endTime.Hour, _data._endTime.Minute);

        DateTime eventStartTime = _userData._loginEventStartTime;
        // The user's own window starts at their recorded start time and runs _eventDay days; for
        // example, a start of 1 March 10:00 with _eventDay 7 ends at 8 March 10:00.
        DateTime eventEndTime = eventStartTime.AddDays(_data._eventDay);

        label = _eventObj.transform.Find("Labels/EventDay").GetComponent<UILabel>();
        label.text = string.Format(TableManager.String(100708), eventStartTime.Month, eventStartTime.Day, eventStartTime.Hour, eventStartTime.Minute,
            eventEndTime.Month, eventEndTime.Day, eventEndTime.Hour, eventEndTime.Minute);

        InitSuccessReward();
        SceneDirector.BuildButtonMessage(this.gameObject, this, "Message");

        byte toDay = GetLoginEventToday();

        GameObject objPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_DailyLoginEventSet");
        _scrollView = _eventObj.transform.Find("RewardList/ScrollView").GetComponent<UIScrollView>();
        PopupEventList popupEventList = PopupManager.Instance.GetPopupScript<PopupEventList>(PopupManager.PopupType.EventList);

        // NGUI draws panels with higher depth on top, so the +10 keeps the reward list above the
        // event list popup.
        _scrollView.panel.depth = popupEventList.gameObject.GetComponent<UIPanel>().depth + 10;
        _grid = _scrollView.transform.Find("Grid").GetComponent<UIGrid>();

        GameObject instance = null;
        CompLoginEventNew bcLogin = null;
        foreach (var data in _data._rewardData)
        {
            instance = NGUITools.AddChild(_grid.gameObject, objPrefab);
            instance.name = "Day" + ((int)data._day);
            bcLogin = instance.AddComponent<CompLoginEventNew>();
            bcLogin.InitData(data, toDay, _data._eventIdx);
            // Dictionary.Add throws on a repeated key, so two reward entries with the same _day
            // stop the build partway.
            _compLoginEventData.Add(data._day, bcLogin);
        }

        _grid.Reposition();
        _scrollView.ResetPosition();

        // Invoke calls the method by name after 0.3 seconds, after Reposition and ResetPosition
        // have run, so renaming ToDayFocus breaks the call without any compile error.
        Invoke("ToDayFocus", 0.3f);
    }

    /// <summary>
    /// Recomputes today's day when it runs and scrolls to that row; if no row has that day, the
    /// view stays where it is.
    /// </summary>
    void ToDayFocus()
    {
        byte toDay = GetLoginEventToday();
        CompLoginEventNew compLoginEventNew = null;
        _compLoginEventData.TryGetValue(toDay, out compLoginEventNew);

        if (compLoginEventNew != null)
        {
            Util.MoveScrollView(_scrollView, compLoginEventNew.transform, false, true);
        }
    }

    /// <summary>
    /// Shows the success count and an item card for the first success reward entry only, then sets
    /// the buttons and complete mark from user data.
    /// </summary>
    void InitSuccessReward()
    {
        if (_data == null)
        {
            ClosePopup();
            return;
        }
        Transform parent = _eventObj.transform.Find("FinalReward");
        UILabel label = parent.Find("Labels/CountLabel").GetComponent<UILabel>();
        label.text = _data._successCount.ToString();

        if (_data._successRewardData.Count > 0)
        {
            Item placeholderItem = new Item();
            placeholderItem._designId = _data._successRewardData[0]._rewardType;
            placeholderItem._count = _data._successRewardData[0]._rewardValue;
            placeholderItem._isCondition = true;

            GameObject itemCard = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
            GameObject instance = NGUITools.AddChild(parent.Find("ItemPosition").gameObject, itemCard);
            ItemCard card = instance.GetComponent<ItemCard>();
            card.setCard(placeholderItem, BaseCard.CardType.Item_Normal);
        }
        UpdateSuccessReward();
        UpdateSuccessRewardComplete();
    }

    public void UpdateSuccessReward()
    {
        if (_data == null)
        {
            ClosePopup();
            return;
        }
        GameObject rewardButton = _eventObj.transform.Find("FinalReward/GetRewardBtn").gameObject;
        GameObject afterReward = _eventObj.transform.Find("FinalReward/AfterRewardBtn").gameObject;

        // Both buttons are hidden first, so at most one is shown afterwards and neither is shown
        // when there is no success reward.
        rewardButton.SetActive(false);
        afterReward.SetActive(false);

        if (_data._successRewardData.Count < 1)
        {
            return;
        }
        EventLogin.EventLoginDayInfo userDataLogin = _userData._successRewardData[0];
        int eventCount = _data.GetLoginEventSuccessCount();
        if (userDataLogin != null)
        {
            // A reward already claimed shows the after-reward button; otherwise the claim button
            // appears once the login count from GetLoginEventSuccessCount reaches _successCount.
            if (userDataLogin._checkDayReward)
            {
                afterReward.SetActive(true);
            }
            else if (eventCount >= _data._successCount)
            {
                rewardButton.SetActive(true);
            }
        }
    }

    public void UpdateSuccessRewardComplete()
    {
        if (_data == null)
        {
            ClosePopup();
            return;
        }
        EventLogin.EventLoginDayInfo userDataLogin = _userData._successRewardData[0];
        GameObject completeMark = _eventObj.transform.Find("FinalReward/CompleteMark").gameObject;
        completeMark.SetActive(userDataLogin._checkDayReward);
    }

    /// <summary>
    /// Day 0 is the final reward, matching the 0 that Message sends. It shows the stamp animation
    /// and refreshes the buttons. Any other day goes to its row, and days with no row are ignored.
    /// </summary>
    public void SetLoginEventDataReward(byte day)
    {
        if (day == 0)
        {
            GameObject CompleteMark = _eventObj.transform.Find("FinalReward/CompleteMark").gameObject;
            CompleteMark.SetActive(true);
            Animation anim = CompleteMark.transform.Find("axis_ani").GetComponent<Animation>();
            anim.Play("Ani_DailyLoginEventStamp");
            UpdateSuccessReward();
        }
        else
        {          
            CompLoginEventNew compLoginEventNew = null;
            if (_compLoginEventData.TryGetValue(day, out compLoginEventNew))
            {
                compLoginEventNew.SetReward();
            }
        }
    }


    /// <summary>
    /// Returns 1 when the event is missing or its type is neither of the two handled below.
    /// </summary>
    public byte GetLoginEventToday()
    {
        byte day = 1;
        if (_data == null)
        {
            return day;
        }
        // "Now" is a fixed UTC+9 clock.
        DateTime nowTime = DateTime.UtcNow.AddHours(9);
        if (_data._type == EventLogin.EVENT_TYPE.SuccessiveDay)
        {
            // Only the calendar dates are compared, so the time of day is ignored; a start at
            // 22:00 on the 3rd and a current time of 01:00 on the 5th give (5 - 3) + 1 = 3.
            DateTime nowDay = new DateTime(nowTime.Year, nowTime.Month, nowTime.Day);
            DateTime loginEventStartDay = new DateTime(_userData._loginEventStartTime.Year, _userData._loginEventStartTime.Month, _userData._loginEventStartTime.Day);
            day = (byte)((nowDay - loginEventStartDay).Days + 1);
        }
        else if (_data._type == EventLogin.EVENT_TYPE.AccrueDay)
        {
            // Uses the highest checked day number, for example 4 when days 1, 2 and 4 are checked,
            // or 0 when none are checked.
            day = 0;

            for (int i = 0; i < _userData._listData.Count; ++i)
            {
                EventLogin.EventLoginDayInfo dayInfo = _userData._listData[i];
                if (dayInfo._checkDay && day < dayInfo._day)
                {
                    day = dayInfo._day;
                }
            }
        }

        return day;
    }
    /// <summary>
    /// Hooked up in init through BuildButtonMessage; only a button named GetRewardBtn reacts, and
    /// it asks for the final reward with day 0.
    /// </summary>
    public void Message(UIButton btn)
    {
        if (_data == null)
        {
            ClosePopup();
            return;
        }
        if (btn.gameObject.name.Equals("GetRewardBtn"))
        {
            WWWEventLoginReward r = WebConnector.Instance.Add<WWWEventLoginReward>();
            r._inputParam._eventIdx = _data._eventIdx;
            r._inputParam._day = 0;
            r.Req();
        }
    }
}
#region Test
/// <summary>
/// One reward-day row: it shows the item, highlights it when its day matches today, and sets its
/// claim buttons and complete mark from the user's record for that day.
/// </summary>
public class CompLoginEventNew : MonoBehaviour
{
    EventLogin.LoginEventDataNew _loginEventData = null;

    /// <summary>
    /// Kept so the event is looked up again on each refresh instead of being held.
    /// </summary>
    int _eventIdx;

    public void InitData(EventLogin.LoginEventDataNew loginEventData, byte toDay, int eventidx)
    {
        _loginEventData = loginEventData;
        
        _eventIdx = eventidx;

        SceneDirector.BuildButtonMessage(this.gameObject, this, "Message");

        Item placeholderItem = new Item();
        placeholderItem._designId = loginEventData._rewardType;
        placeholderItem._count = loginEventData._rewardValue;
        placeholderItem._isCondition = true;

        GameObject itemCard = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
        GameObject instance = NGUITools.AddChild(transform.Find("ItemPosition").gameObject, itemCard);
        ItemCard card = instance.GetComponent<ItemCard>();
        card.setCard(placeholderItem, BaseCard.CardType.Item_Normal);

        GameObject notToday = this.transform.Find("NotToday").gameObject;
        // Today and NotToday are exact opposites, so exactly one header is visible, and both show
        // the same day number.
        notToday.SetActive(toDay != _loginEventData._day ? true : false);
        UILabel label = notToday.transform.Find("Labels/CountLabel").GetComponent<UILabel>();
        label.text = _loginEventData._day.ToString();

        GameObject today = this.transform.Find("Today").gameObject;
        today.SetActive(toDay == _loginEventData._day ? true : false);
        label = today.transform.Find("Labels/CountLabel").GetComponent<UILabel>();
        label.text = _loginEventData._day.ToString();

        UpdataData();
        UpdateComplete();
    }

    /// <summary>
    /// Finds the user's record whose _day matches this row; if several match, the last one wins. A
    /// claimed reward shows the after button, a checked but unclaimed day shows the claim button,
    /// and no record shows neither.
    /// </summary>
    public void UpdataData()
    {
        EventLogin eventData = (EventLogin)Global.Instance._eventManager.GetEvent(_eventIdx);
        if (eventData == null)
        {
            return;
        }
        EventLoginUserData userData = (EventLoginUserData)eventData._userData;

        GameObject rewardButton = transform.Find("GetRewardBtn").gameObject;
        GameObject afterReward = transform.Find("AfterRewardBtn").gameObject;
        rewardButton.SetActive(false);
        afterReward.SetActive(false);

        EventLogin.EventLoginDayInfo userDataLogin = null;
        for (int i = 0; i < userData._listData.Count; ++i)
        {
            if (_loginEventData._day.Equals(userData._listData[i]._day))
            {
                userDataLogin = userData._listData[i];
            }
        }

        if (userDataLogin != null)
        {
            if (userDataLogin._checkDayReward)
            {
                afterReward.SetActive(true);
            }
            else if (userDataLogin._checkDay)
            {
                rewardButton.SetActive(true);
            }
        }
    }

    /// <summary>
    /// The mark follows the claimed flag and is hidden when the user has no record for this day.
    /// </summary>
    void UpdateComplete()
    {
        EventLogin eventData = (EventLogin)Global.Instance._eventManager.GetEvent(_eventIdx);
        if (eventData == null)
        {
            return;
        }
        EventLoginUserData userData = (EventLoginUserData)eventData._userData;

        EventLogin.EventLoginDayInfo userDataLogin = null;
        for (int i = 0; i < userData._listData.Count; ++i)
        {
            if (_loginEventData._day.Equals(userData._listData[i]._day))
            {
                userDataLogin = userData._listData[i];
            }
        }
        GameObject completeMark = transform.Find("CompleteMark").gameObject;
        if (userDataLogin != null)
        {
            completeMark.SetActive(userDataLogin._checkDayReward);
        }
        else
        {
            completeMark.SetActive(false);
        }
    }

    /// <summary>
    /// Forces the mark on and plays the stamp, then refreshes only the buttons, since the mark is
    /// already set.
    /// </summary>
    public void SetReward()
    {
        GameObject CompleteMark = this.transform.Find("CompleteMark").gameObject;
        CompleteMark.SetActive(true);
        Animation anim = CompleteMark.transform.Find("axis_ani").GetComponent<Animation>();
        anim.Play("Ani_DailyLoginEventStamp");
        UpdataData();
    }

    public void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("GetRewardBtn"))
        {
            EventLogin eventData = (EventLogin)Global.Instance._eventManager.GetEvent(_eventIdx);
            if (eventData == null)
            {
                return;
            }
            WWWEventLoginReward r = WebConnector.Instance.Add<WWWEventLoginReward>();
            // Passes the pressed button along with the request, which the final-reward request in
            // CompEventLogin does not do.
            r._reqButton = btn;
            r._inputParam._eventIdx = eventData._eventIdx;
            r._inputParam._day = _loginEventData._day;
            r.Req();
        }
    }
}
#endregion
