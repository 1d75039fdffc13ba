/*
 * Shows the daily login event. InitPopup fills in the banner, the texts, the design period and the
 * player's own event window from the design and inventory data. It then builds the final success
 * reward and one row per reward day, and scrolls to today's row. Rows are kept in
 * _compLoginEventData by day, so a later claim can update a single row. Day 0 stands for the final
 * success reward: the claim button requests day 0, UpdateSuccessReward reads reward 0, and
 * SetLoginEventDataReward(0) stamps it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupDailyLoginEvent : PopupBase
{
    DesignLoginEvent _designLoginEvent;

    /// <summary>
    /// Row components keyed by reward day. InitPopup fills it; ToDayFocus and
    /// SetLoginEventDataReward read it.
    /// </summary>
    Dictionary<byte, CompLoginEvent> _compLoginEventData = new Dictionary<byte, CompLoginEvent>();
    UIScrollView _scrollView;
    UIGrid _grid;

    public void InitPopup()
    {
        _designLoginEvent = TableManager.Instance.GetLoginEvent(Global.Instance.GetInventory()._loginEventID);
        // Without a design for the inventory's event id, the popup draws nothing and closes itself
        // after 0.2 seconds.
        if (_designLoginEvent == null)
        {
            Invoke("ClosePopup", 0.2f);
            return;
        }

        UISprite sprite = null;
        UILabel label = null;

        sprite = transform.Find("Background").GetComponent<UISprite>();
        sprite.atlas = ResManager.GetAtlas(_designLoginEvent._folder, _designLoginEvent._atlas);
        sprite.spriteName = _designLoginEvent._image;

        label = transform.Find("Labels").Find("Title").GetComponent<UILabel>();
        label.text = TableManager.String(_designLoginEvent._name);

        label = transform.Find("Labels").Find("Desc").GetComponent<UILabel>();
        label.text = TableManager.String(_designLoginEvent._desc);

        label = transform.Find("Labels").Find("Period").GetComponent<UILabel>();
        // Design period as month, day, hour and minute of the start, then the same four for the
        // end.
        label.text = string.Format(TableManager.String(100701),
            _designLoginEvent._startTime.Month, _designLoginEvent._startTime.Day, _designLoginEvent._startTime.Hour, _designLoginEvent._startTime.Minute,
            _designLoginEvent._endTime.Month, _designLoginEvent._endTime.Day, _designLoginEvent._endTime.Hour, _designLoginEvent._endTime.Minute);

        // The player's own window starts at the inventory's start time and lasts _eventDay days,
        // e.g. day 3 at 10:00 plus 7 days ends on day 10 at 10:00.
        DateTime eventStartTime = Global.Instance.GetInventory().GetLoginEventStartTime();
        DateTime eventEndTime = eventStartTime.AddDays(_designLoginEvent._eventDay);
        label = transform.Find("Labels").Find("EventDay").GetComponent<UILabel>();
        label.text = string.Format(TableManager.String(100708),
            eventStartTime.Month, eventStartTime.Day, eventStartTime.Hour, eventStartTime.Minute,
            eventEndTime.Month, eventEndTime.Day, eventEndTime.Hour, eventEndTime.Minute);

        // 성공시 보상
        InitSuccessReward();

        byte today = Global.Instance.GetInventory().GetLoginEventToday();

        GameObject prefab = ResManager.GetObject("Prefab/Object/", "Prefab_DailyLoginEventSet");

        _scrollView = transform.Find("RewardList").Find("ScrollView").GetComponent<UIScrollView>();
        _grid = _scrollView.transform.Find("Grid").GetComponent<UIGrid>();

        GameObject item = null;
        CompLoginEvent comp = null;
        foreach (LoginEventData rewardValue in _designLoginEvent._rewardData.Values)
        {
            item = NGUITools.AddChild(_grid.gameObject, prefab);
            item.name = "Day" + rewardValue._day;
            // Each row is named Day plus its day number and gets a CompLoginEvent that receives
            // the row data and today's day. Dictionary.Add throws if two rewards share a day.
            comp = item.AddComponent<CompLoginEvent>();
            comp.InitData(rewardValue, today);

            _compLoginEventData.Add(rewardValue._day, comp);
        }

        _grid.Reposition();
        _scrollView.ResetPosition();

        // Scrolling to today's row is deferred 0.3 seconds through Invoke rather than done right
        // after layout.
        Invoke("ToDayFocus", 0.3f);
    }

    void ToDayFocus()
    {
        // Today is read again. If no row exists for it, the view stays where it is.
        byte today = Global.Instance.GetInventory().GetLoginEventToday();

        CompLoginEvent comp = null;
        _compLoginEventData.TryGetValue(today, out comp);

        if (comp != null)
            Util.MoveScrollView(_scrollView, comp.transform, false, true);
    }

    void InitSuccessReward()
    {
        Transform trans = transform.Find("FinalReward");

        UILabel label = trans.Find("Labels").Find("CountLabel").GetComponent<UILabel>();
        label.text = _designLoginEvent._successCount.ToString();

        // A success reward type of 0 draws no reward card; the count label is set either way.
        if (_designLoginEvent._successRewardType > 0)
        {
            Item rewardItem = new Item();
            rewardItem._designId = _designLoginEvent._successRewardType;
            rewardItem._count = _designLoginEvent._successRewardValue;
            rewardItem._isCondition = true;

            GameObject prefab = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
            GameObject itemCard = NGUITools.AddChild(trans.Find("ItemPosition").gameObject, prefab);
            ItemCard script = itemCard.GetComponent<ItemCard>();
            script.setCard(rewardItem, BaseCard.CardType.Item_Normal, false, null);
        }

        UpdateSuccessReward();
        UpdateSuccessRewardComplete();
    }

    public void UpdateSuccessReward()
    {
        GameObject rewardBtn = transform.Find("FinalReward").Find("GetRewardBtn").gameObject;
        GameObject afterRewardBtn = transform.Find("FinalReward").Find("AfterRewardBtn").gameObject;
        
        // Both buttons start hidden, so with no success reward neither is shown.
        rewardBtn.SetActive(false);
        afterRewardBtn.SetActive(false);

        if (_designLoginEvent._successRewardType == 0)
            return;

        // Reward 0 is the final reward. Already claimed shows the after-reward button. Unclaimed
        // shows the get button only once the success count reaches _successCount, e.g. 5 of 7
        // shows nothing and 7 of 7 shows the button. No data shows neither button.
        GetLoginEventOutPutData data = Global.Instance.GetInventory().GetLoginEventReward(0);
        int successCount = Global.Instance.GetInventory().GetLoginEventSuccessCount();
        if(data != null)
        {
            if (data._checkDayReward)
                afterRewardBtn.SetActive(true);
            else if(successCount >= _designLoginEvent._successCount)
                rewardBtn.SetActive(true);
        }
    }

    public void UpdateSuccessRewardComplete()
    {
        GetLoginEventOutPutData data = Global.Instance.GetInventory().GetLoginEventReward(0);
        GameObject completeMark = transform.Find("FinalReward").Find("CompleteMark").gameObject;
        // The complete mark shows only when reward 0 exists and is claimed.
        completeMark.SetActive(data != null && data._checkDayReward);
    }

    public void SetLoginEventDataReward(byte day)
    {
        // Day 0 plays the stamp animation and refreshes the final-reward buttons. Any other day
        // updates only that day's row, if one exists.
        if(day == 0)
        {
            // 보상 모두받기
            GameObject completeMark = transform.Find("FinalReward").Find("CompleteMark").gameObject;
            completeMark.SetActive(true);

            Animation ani = completeMark.transform.Find("axis_ani").GetComponent<Animation>();
            ani.Play("Ani_DailyLoginEventStamp");

            // 성공 시 보상 버튼 갱신
            UpdateSuccessReward();
        }
        else
        {
            CompLoginEvent comp = null;
            if (_compLoginEventData.TryGetValue(day, out comp))
                comp.SetReward();
        }
    }

    void ClosePopup()
    {
        PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
    }

    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Close"))
        {
            ClosePopup();
        }
        else if (btn.gameObject.name.Equals("GetRewardBtn"))
        {
            // Claims the final reward by requesting day 0.
            WWWLoginEventReward www = WebConnector.Instance.Add<WWWLoginEventReward>();
            www._inputParam._day = 0;
            www.Req();
        }
    }
}
