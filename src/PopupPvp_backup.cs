/*
 * Shows the player's ranked PvP state and runs the actions started from this popup: season
 * progress, rank, grade, win/loss history, four reward rows, gold and ticket counters, and an
 * auto-PvP toggle. InitPopup fills everything once, starts the half-second updateTopInfo coroutine
 * and then sets _init, so Update can redraw the PvP info and reward rows and check the rank
 * refresh every 40 seconds. All values are read from the shared Global.Instance._GameData. Button
 * presses arrive through Message and either open other popups or send web requests. onSearch is
 * the one path into matchmaking, either directly or through the auto-PvP or purchase popups.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupPvp_backup : PopupBase
{
    /// <summary>
    /// Stays false until InitPopup has run once, so Update never touches labels or data before they
    /// were first filled.
    /// </summary>
    private bool _init = false;
    /// <summary>
    /// Seconds accumulated since the last periodic refresh, reset to 0 each time the refresh runs.
    /// </summary>
    private float _time;
    /// <summary>
    /// The "CheckOn" mark under BottomInfo/AutoPVP, reassigned on every updatePvpInfo call;
    /// onSearch, ChangeAutoPVP and callBackAutoPVP need it to be set, which InitPopup guarantees.
    /// </summary>
    public GameObject _autoPVPCheck;
    private UILabel _moneyLabel;
    private UILabel _apLabel;
    private UILabel _timeLabel;
    /// <summary>
    /// Interval in seconds for the periodic refresh in Update.
    /// </summary>
    private float _refreshTime = 40f;
    //===============================================================================
    // Unity Function
    //===============================================================================
    private void Update()
    {
        if (!_init)
            return;

        // Uses '>' rather than '>=', so the refresh runs on the first frame after 40 seconds have
        // passed; leftover time is dropped because _time goes back to 0, not down by 40.
        _time += Time.deltaTime;
        if ( _time > _refreshTime )
        {
            updatePvpInfo();
            updateRewardInfo();
            updateRefreshTime();
            _time = 0;
        }
    }
    //=========================================================================================================
    // Init Popup
    //=========================================================================================================
    public void InitPopup()
    {
        updatePvpInfo();

        updateRewardInfo();

        updateRefreshTime();

        // Passing true also shows a centre toast when there are unseen records, not just the "New"
        // badge.
        checkNewRecord(true);

        // Started by name, so this coroutine can be stopped by the same string; it loops for as
        // long as the popup's GameObject stays active.
        StartCoroutine("updateTopInfo");

        // When auto-PvP was already running as the popup opened, the auto popup is shown again and
        // searching restarts after two seconds.
        if ( Global.Instance._GameData._isAutoPVPStart )
        {
            PopupPvpAuto pvpAuto = PopupManager.Instance.Show<PopupPvpAuto>(PopupManager.PopupType.PvpAuto, Define.PopupAnimation.None, false);
            pvpAuto.InitPopup(PopupPvpAuto.Type.Normal);
            pvpAuto.Invoke("GotoSearching", 2f);
        }

        // Set last, so Update's timer only starts once all of the above has run.
        _init = true;
    }

    //=========================================================================================================
    // Update PVP Info
    //=========================================================================================================
    public void updatePvpInfo()
    {
        // Despite its name, topInfo is the "PvpInfo" root; TopInfo, BottomInfo and HoldRanking are
        // its children.
        Transform topInfo = transform.Find("PvpInfo");
        Transform rankInfo = topInfo.Find("TopInfo");
        Transform botInfo = topInfo.Find("BottomInfo");
        Transform waitInfo = topInfo.Find("HoldRanking");

        UILabel lbSeasonTime = rankInfo.Find("Label").GetComponent<UILabel>();
        UILabel lbRankTime = rankInfo.Find("GraphLabel").GetComponent<UILabel>();
        UISlider slider = rankInfo.Find("Slider").GetComponent<UISlider>();

        UILabel lbGradeInfo = botInfo.Find("GradeLabel").GetComponent<UILabel>();
        UILabel lbRankInfo = botInfo.Find("RankingLabel").GetComponent<UILabel>();
        UILabel lbHistory = botInfo.Find("HistoryLabel").GetComponent<UILabel>();
        GameObject warnig = botInfo.transform.Find("Warning").gameObject;
        
        // The grade row is taken from the current rank point through the design table; it also
        // supplies the grade name shown below.
        DesignRankingMode designRankingMode = TableManager.Instance.getRankByPoint(Global.Instance._GameData._curPvpInfo._rankPoint);

        //--------------------------------------------------------------
        // 추가 - 2016.01.07
        //--------------------------------------------------------------
        TimeSpan playTime     = System.DateTime.UtcNow.AddHours(9) - Global.Instance._GameData._curPvpInfo._startTime;
        // Both spans use UTC plus nine hours as "now", the same clock used for every season time
        // in this class.
        TimeSpan entRankTimes = Global.Instance._GameData._curPvpInfo._endTime - System.DateTime.UtcNow.AddHours(9);

        // Days elapsed plus one, so the first day of a season shows 1; for example, 1 day 5 hours
        // into the season shows 2.
        int _days = playTime.Days + 1;

        // Fraction of the season that has passed, measured in minutes; for example, 2880 minutes
        // into a 10080-minute season gives about 0.286 on the slider.
        float _percent = (float)(playTime.TotalMinutes / (Global.Instance._GameData._curPvpInfo._endTime - Global.Instance._GameData._curPvpInfo._startTime).TotalMinutes);

        lbSeasonTime.text      = string.Format( TableManager.String(58012), _days); // {0}번째 시즌 진행 중
        slider .value          = _percent;

        // While Util.isRankCalcTime is true for the season end time, the countdown, slider and
        // bottom info are replaced by the HoldRanking panel.
        if( Util.isRankCalcTime(Global.Instance._GameData._curPvpInfo._endTime) )
        {
            lbSeasonTime.text      = string.Empty;
            lbRankTime   .text     = TableManager.String(58021); // 큐리오넬 왕국의 공동 기사단장으로 등록되기 위한 절차에 따라 명예포인트 계산중입니다.

            slider.value           = 0f;

            botInfo.gameObject   .SetActive(false);
            waitInfo.gameObject  .SetActive(true);
        }
        else
        {
            // Picks the largest non-zero unit of the time left; 2 days 3 hours shows "2" with the
            // day string, and 0 days 5 hours shows "5" with the hour string.
            if( entRankTimes.Days > 0 )
                lbRankTime.text    = string.Format( TableManager.String(58013), entRankTimes.Days.ToString());
            else if( entRankTimes.Hours > 0 )
                lbRankTime.text    = string.Format( TableManager.String(58014), entRankTimes.Hours.ToString());
            else if( entRankTimes.Minutes > 0 )
                lbRankTime.text    = string.Format( TableManager.String(58015), entRankTimes.Minutes.ToString());
            else if( entRankTimes.Seconds > 0 )
                lbRankTime.text    = TableManager.String(58020); // 큐리오넬 왕국의 공동 기사단장으로 등록되기 위한 절차에 따라 곧 명예포인트 계산이 시작됩니다.
            else
                lbRankTime.text    = TableManager.String(58021); // 큐리오넬 왕국의 공동 기사단장으로 등록되기 위한 절차에 따라 명예포인트 계산중입니다.

            // The two panels are always toggled as a pair, so only one of them is visible at a
            // time.
            botInfo .gameObject.SetActive(true);
            waitInfo.gameObject.SetActive(false);
        }
        //--------------------------------------------------------------
        if( Global.Instance._GameData._curPvpInfo._rank == 0 )
            lbRankInfo.text = TableManager.String( 58201 ) + " " + TableManager.String( 8201 );
        else
            lbRankInfo.text = string.Format(TableManager.String(58016), Global.Instance._GameData._curPvpInfo._rank);
        // A rank of 0 means no placement yet and gets a fixed two-string label instead of a
        // number.
        lbGradeInfo.text  = TableManager.String(designRankingMode._rankName);
        // The point shown never drops below 1000; a stored rank point of 850 is displayed as 1000.
        lbHistory .text   = string.Format(TableManager.String(58017), Math.Max(1000, Global.Instance._GameData._curPvpInfo._rankPoint),
                                                                          Global.Instance._GameData._curPvpInfo._winCount,
                                                                          Global.Instance._GameData._curPvpInfo._loseCount,
                                                                          Global.Instance._GameData._curPvpInfo._drawCount);
        
        // The warning is visible while the degrade lose count is at least one.
        warnig.SetActive( Global.Instance._GameData._curPvpInfo._degradeLoseCount >= 1 );

        // The grade icon uses the honor point, which is separate from the rank point used above.
        DesignHonor honor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
        UISprite sprIcon1 = topInfo.transform.Find("Mark").GetComponent<UISprite>();
        honor.AddGradeIcon(sprIcon1);

        _autoPVPCheck = botInfo.Find("AutoPVP").Find("CheckOn").gameObject;
        _autoPVPCheck.SetActive( Global.Instance._GameData._isAutoPVP );
    }

    public void checkNewRecord( bool isInstanceMsg = false )
    {
        // The "New" badge is shown while the latest record index is ahead of the index last marked
        // as seen.
        if ( Global.Instance._GameData._curPvpInfo._lastRecordIdx > Global.Instance._GameData._curPvpInfo._updateRecordIdx )
        {
            if( isInstanceMsg )
                InstanceMsg.Instance.AddMsg(TableManager.String(53553), InstanceMsg.Position.Center, 1.0f);

            transform.Find("PvpInfo").Find("RecordButton").Find("New").gameObject.SetActive(true);
        }
        else
        {
            transform.Find("PvpInfo").Find("RecordButton").Find("New").gameObject.SetActive(false);
        }
    }

    //=========================================================================================================
    // Update Reward Info
    //=========================================================================================================
    public void updateRewardInfo()
    {
        bool isWeeklyGradeReward = false;
        bool isWeeklyRankingReward = false;

        if (Global.Instance._GameData._prevPvpInfo._rank != 0 )
        {
            // Only runs when last season has a rank; each flag becomes true when that reward has
            // not been claimed, which makes the row below read from _prevPvpInfo.
            isWeeklyGradeReward = !Global.Instance._GameData._prevPvpInfo._isWeeklyGradeReward ? true : false;
            isWeeklyRankingReward = !Global.Instance._GameData._prevPvpInfo._isWeeklyRankingReward ? true : false;
        }

        //칼날 시즌 등급 보상
        updateRewardItem(DesignRankingReward.eType.weeklyGrade, isWeeklyGradeReward);
        //칼날 시즌 순위 보상
        updateRewardItem(DesignRankingReward.eType.weeklyRank, isWeeklyRankingReward);
        //칼날 시즌 경기 보상
        updateRewardItem(DesignRankingReward.eType.weeklyPlay);
        //일일 등급 보상
        updateRewardItem(DesignRankingReward.eType.dailyGrade);
    }

    private void updateRefreshTime()
    {
        // The last rank-fetch time is passed by ref, so Util.isRankRefreshTime may update the
        // stored value; when it returns true, a fresh "my rank" request is queued.
        if ( Util.isRefreshRankTime( Global.Instance._GameData._curPvpInfo._endTime, ref Global.Instance._GameData._getPvpRankTime ) ) {
            WWWGetPvpMyRank www = WebConnector.Instance.Add<WWWGetPvpMyRank>();
            www.Req();
        }
    }

    /// <summary>
    /// Fills one reward row. isPrevWeek chooses whether _prevPvpInfo or _curPvpInfo supplies the
    /// points, rank and counts. The row shows either the receive button or an info button that
    /// carries a countdown or a "cannot get" text. type has to be one of the four handled values,
    /// otherwise rewardTrans stays null and the lookups at the next step fail.
    /// </summary>
    private void updateRewardItem(DesignRankingReward.eType type, bool isPrevWeek = false)
    {
        PvpInfo pvpInfo = null;
        Transform rewardTrans = null;

        bool isGetReward = false;

        if( isPrevWeek )
            pvpInfo = Global.Instance._GameData._prevPvpInfo;
        else
            pvpInfo = Global.Instance._GameData._curPvpInfo;

        // Total games this period: wins plus losses plus draws. It sets both the 10-game weekly
        // play threshold and the one-game minimum for the daily reward.
        int weeknPlayCount = pvpInfo._winCount + pvpInfo._loseCount + pvpInfo._drawCount;

        if (type == DesignRankingReward.eType.weeklyGrade)
            rewardTrans     = transform.Find("RewardInfo").Find("WeeklyGrade");
        else if (type == DesignRankingReward.eType.weeklyRank )
            rewardTrans     = transform.Find("RewardInfo").Find("WeeklyRanking");
        else if (type == DesignRankingReward.eType.weeklyPlay )
            rewardTrans     = transform.Find("RewardInfo").Find("WeeklyPlay");
        else if (type == DesignRankingReward.eType.dailyGrade )
            rewardTrans     = transform.Find("RewardInfo").Find("DailyGrade");

        UILabel lbRankingLabel  = rewardTrans.Find("RankingLabel").GetComponent<UILabel>();
        UIGrid itemGrid         = rewardTrans.Find("ItemList").Find("Grid").GetComponent<UIGrid>();
        Transform btnRecv       = rewardTrans.Find("RecvButton");
        Transform btnInfo       = rewardTrans.Find("Button");
        
        DesignRankingMode designRankingMode = TableManager.Instance.getRankByPoint(pvpInfo._rankPoint);
        DesignRankingReward designReward = null;

        if (type == DesignRankingReward.eType.weeklyGrade)
        {
            designReward = TableManager.Instance.getWeeklyGradeReward(pvpInfo._rankPoint);
            lbRankingLabel.text = TableManager.String(designRankingMode._rankName);
        }
        else if (type == DesignRankingReward.eType.weeklyRank)
        {
            // The weekly rank reward depends on both the placement and the total number of ranked
            // players.
            designReward = TableManager.Instance.getWeeklyRankReward(pvpInfo._rank, pvpInfo._rankTotalCount);
            if( pvpInfo._rank == 0 )
                lbRankingLabel.text = TableManager.String( 58201 ) + " " + TableManager.String( 8201 );
            else
                lbRankingLabel.text = string.Format(TableManager.String(58006), pvpInfo._rank);
        }
        else if (type == DesignRankingReward.eType.weeklyPlay)
        {
            designReward = TableManager.Instance.getWeeklyPlayReward(weeknPlayCount);
            // Shows games played against the fixed 10, the same threshold checked when deciding
            // whether the reward can be received.
            lbRankingLabel.text = string.Format(TableManager.String(58007), weeknPlayCount, 10);
        }
        else if (type == DesignRankingReward.eType.dailyGrade)
        {
            designReward = TableManager.Instance.getDailyGradeReward(pvpInfo._rankPoint);
            lbRankingLabel.text = TableManager.String(designRankingMode._rankName);
        }
        
        if( type == DesignRankingReward.eType.dailyGrade )
        {
            // Counts as a new day when the last daily claim was on another day of the same month,
            // or in another month or year, all on the UTC+9 clock; one game this period is also
            // required.
            if( ( pvpInfo._dailyGradeRewardTime.Month == System.DateTime.UtcNow.AddHours(9).Month && pvpInfo._dailyGradeRewardTime.Day != System.DateTime.UtcNow.AddHours(9).Day )
                || (pvpInfo._dailyGradeRewardTime.Month != System.DateTime.UtcNow.AddHours(9).Month || pvpInfo._dailyGradeRewardTime.Year != System.DateTime.UtcNow.AddHours(9).Year) )
            {
                if( weeknPlayCount > 0 )
                    isGetReward = true;
            }
        }
        else if ( type == DesignRankingReward.eType.weeklyPlay )
        {
            // Claimable once at least 10 games are played and the weekly play flag is still unset.
            if ( !pvpInfo._isWeeklyPlayReward && weeknPlayCount >= 10)
                isGetReward = true;
        }
        else
        {
            // Weekly grade and rank rewards can only be received for last season's data; with
            // current data they always fall through to the info button.
            if (isPrevWeek)
            {
                if (type == DesignRankingReward.eType.weeklyGrade)
                {
                    if (!pvpInfo._isWeeklyGradeReward)
                        isGetReward = true;
                }
                else if (type == DesignRankingReward.eType.weeklyRank)
                {
                    if (!pvpInfo._isWeeklyRankingReward)
                        isGetReward = true;
                }
            }
        }
        

        UILabel lbBtn = null;

        if (isGetReward)
        {
            lbBtn = btnRecv.transform.Find("Label").GetComponent<UILabel>();
            lbBtn.text = TableManager.String(58011); // 보상받기
        }
        else
        {
            lbBtn = btnInfo.transform.Find("Label").GetComponent<UILabel>();

            // Defaults to the time left until this period's end; the daily branch replaces it with
            // the time until the next midnight.
            TimeSpan calcRemainTime = pvpInfo._endTime - System.DateTime.UtcNow.AddHours(9);

            if( type == DesignRankingReward.eType.dailyGrade )
            {
                // Same new-day test as above, but here it pairs with zero games played, which
                // shows the "cannot get" text.
                if( ( ( pvpInfo._dailyGradeRewardTime.Month == System.DateTime.UtcNow.AddHours(9).Month && pvpInfo._dailyGradeRewardTime.Day != System.DateTime.UtcNow.AddHours(9).Day )
                     || (pvpInfo._dailyGradeRewardTime.Month != System.DateTime.UtcNow.AddHours(9).Month || pvpInfo._dailyGradeRewardTime.Year != System.DateTime.UtcNow.AddHours(9).Year) )
                    && weeknPlayCount < 1 )
                {
                    lbBtn.text = TableManager.String( 58022 ); // 획득 불가
                }
                else
                {
                    // Midnight of the next UTC+9 day minus now; at 21:30 this gives 2h30m, so Days
                    // is 0 and the hour string shows "2".
                    calcRemainTime = new DateTime(System.DateTime.UtcNow.AddHours(9).AddDays(1).Year, System.DateTime.UtcNow.AddHours(9).AddDays(1).Month, System.DateTime.UtcNow.AddHours(9).AddDays(1).Day) - System.DateTime.UtcNow.AddHours(9);

                    if( calcRemainTime.Days > 0 )
                        lbBtn.text = string.Format(TableManager.String(58008), calcRemainTime.Days.ToString());
                    else if (calcRemainTime.Hours > 0)
                        lbBtn.text = string.Format(TableManager.String(58009), calcRemainTime.Hours.ToString());
                    else if (calcRemainTime.Minutes > 0)
                        lbBtn.text = string.Format(TableManager.String(58010), calcRemainTime.Minutes.ToString());
                }
            }
            else if (type == DesignRankingReward.eType.weeklyPlay )
            {
                // Below 10 games the row shows "cannot get" no matter how much time is left.
                if( weeknPlayCount < 10 )
                    lbBtn.text = TableManager.String( 58022 ); // 획득 불가
                else if (calcRemainTime.Days > 0)
                    lbBtn.text = string.Format(TableManager.String(58008), calcRemainTime.Days.ToString());
                else if (calcRemainTime.Hours > 0)
                    lbBtn.text = string.Format(TableManager.String(58009), calcRemainTime.Hours.ToString());
                else if (calcRemainTime.Minutes > 0)
                    lbBtn.text = string.Format(TableManager.String(58010), calcRemainTime.Minutes.ToString());
            }
            else
            {
                if (calcRemainTime.Days > 0)
                    lbBtn.text = string.Format(TableManager.String(58008), calcRemainTime.Days.ToString());
                else if (calcRemainTime.Hours > 0)
                    lbBtn.text = string.Format(TableManager.String(58009), calcRemainTime.Hours.ToString());
                else if (calcRemainTime.Minutes > 0)
                    lbBtn.text = string.Format(TableManager.String(58010), calcRemainTime.Minutes.ToString());
            }
        }

        // During rank calculation nothing can be received: the info button is forced visible and
        // its label is overwritten, whatever was decided above.
        if( Util.isRankCalcTime(Global.Instance._GameData._curPvpInfo._endTime) )
        {
            //--------------------------------------------------------------
            // 추가 - 2016.01.07
            //--------------------------------------------------------------
            isGetReward = false;

            lbBtn = btnInfo.transform.Find("Label").GetComponent<UILabel>();
            lbBtn.text = TableManager.String(58021); // 큐리오넬 왕국의 공동 기사단장으로 등록되기 위한 절차에 따라 명예포인트 계산중입니다.

            btnRecv.gameObject.SetActive(false);
            btnInfo.gameObject.SetActive(true);
            //--------------------------------------------------------------
        }
        else
        {
            // Otherwise exactly one of the two buttons is visible.
            btnRecv.gameObject.SetActive(isGetReward);
            btnInfo.gameObject.SetActive(!isGetReward);
        }

        updateItemList(itemGrid, designReward);
    }

    /// <summary>
    /// Rebuilds a reward row's item cards. designReward has to be non-null, and _rewardValue is
    /// read at the same index as _rewardItem, so it needs at least as many entries.
    /// </summary>
    private void updateItemList(UIGrid grid, DesignRankingReward designReward)
    {
        // Old cards are removed first, so repeated refreshes do not pile up duplicates.
        Util.RemoveChild(grid.transform);

        for (int i = 0; i < designReward._rewardItem.Count; i++)
        {
            DesignItem designItem = TableManager.Instance.GetDesignItem(designReward._rewardItem[i]);

            // Reward ids without an item design entry are skipped, and no card is made for them.
            if (designItem != null)
            {
                GameObject prefab = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
                
                GameObject obj = NGUITools.AddChild(grid.gameObject, prefab);

                ItemCard card = obj.GetComponent<ItemCard>();
                Item item = new Item();
                item._designId = designItem._index;
                item._count = designReward._rewardValue[i];
                // Every card is flagged as meeting its condition, so it is shown in the normal,
                // unlocked state.
                item._isCondition = true;
                card.setCard(item, BaseCard.CardType.Item_Normal);
            }
        }

        // Lays out the new children after they were added.
        grid.Reposition();
    }
    //=========================================================================================================
    // Button Message
    //=========================================================================================================
    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Close"))
        {
            // Closing the popup also clears the auto-PvP state in game data.
            Global.Instance._GameData.ResetAutoPVP();
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("RankingButton"))
        {
            // Ranking, record and receive requests are blocked with a toast while ranks are being
            // calculated.
            if( Util.isRankCalcTime(Global.Instance._GameData._curPvpInfo._endTime) )
            {
                InstanceMsg.Instance.AddMsg(TableManager.String(58021), InstanceMsg.Position.Center, 1.0f);
                return;
            }

            // Resetting the loaded page to 0 makes the ranking request start again from the first
            // page.
            Global.Instance._loadedPageNumberPvp = 0;
            WWWGetPvpRank www = WebConnector.Instance.Add<WWWGetPvpRank>();
            // The request keeps the pressed button, which it can use once the response arrives.
            www._reqButton = btn;
            www.Req();
        }
        else if (btn.gameObject.name.Equals("RecordButton"))
        {
            if( Util.isRankCalcTime(Global.Instance._GameData._curPvpInfo._endTime) )
            {
                InstanceMsg.Instance.AddMsg(TableManager.String(58021), InstanceMsg.Position.Center, 1.0f);
                return;
            }

            Global.Instance._loadedPageNumberPvpRecord = 0;
            WWWGetPvpRecord www = WebConnector.Instance.Add<WWWGetPvpRecord>();
            www._reqButton = btn;
            www.Req();
        }
        else if (btn.gameObject.name.Equals("GradeButton"))
        {
            PopupPvpGradeInfo popup = PopupManager.Instance.Show<PopupPvpGradeInfo>(PopupManager.PopupType.PvpGradeInfo, Define.PopupAnimation.Open, true);
            popup.InitPopup();
        }
        else if (btn.gameObject.name.Equals("Ready"))
        {
            // Fewer than five attack characters brings up a two-button warning with the current
            // count; callBackMsg then continues to onSearch only when "Yes" is pressed.
            int inventoryCount = Global.Instance.GetInventory().getCharacterList(Inventory.CharacterListSort.Attack).Count;
            if ( inventoryCount < 5 )
            {
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, string.Format(TableManager.String(58510), inventoryCount), callBackMsg);
                return;
            }

            onSearch();
        }
        else if (btn.gameObject.name.Equals("InfoButton"))
        {
            // Stays at eType.size when the button's parent is not one of the four reward rows.
            DesignRankingReward.eType type = DesignRankingReward.eType.size;

            if (btn.transform.parent.name.Equals("WeeklyGrade"))
                type = DesignRankingReward.eType.weeklyGrade;
            else if (btn.transform.parent.name.Equals("WeeklyRanking"))
                type = DesignRankingReward.eType.weeklyRank;
            else if (btn.transform.parent.name.Equals("WeeklyPlay"))
                type = DesignRankingReward.eType.weeklyPlay;
            else if (btn.transform.parent.name.Equals("DailyGrade"))
                type = DesignRankingReward.eType.dailyGrade;

            PopupPvpReward popup = PopupManager.Instance.Show<PopupPvpReward>(PopupManager.PopupType.PvpReward, Define.PopupAnimation.Open, true);
            popup.InitPopup(type);
        }

        //--------------------------------------------------------------
        // 추가 - 2015.12.30 - 아이템 보상 수락
        //--------------------------------------------------------------
        else if( btn.gameObject.name.Equals("RecvButton") )
        {
            if( Util.isRankCalcTime(Global.Instance._GameData._curPvpInfo._endTime) )
            {
                InstanceMsg.Instance.AddMsg(TableManager.String(58021), InstanceMsg.Position.Center, 1.0f);
                return;
            }

            // maxCount and count are only used to fill the "inventory full" message.
            int maxCount = Global.Instance._GameData.getItemInventoryMax();
            int count    = Global.Instance._GameData._inventory.GetItemCount();
            
            if (Global.Instance._GameData.isItemFull())
            {
                InstanceMsg.Instance.AddMsg(string.Format(TableManager.String(52540), count, maxCount), InstanceMsg.Position.Center, 1.0f);
                return;
            }

            WWWGetPvpReward www = WebConnector.Instance.Add<WWWGetPvpReward>();
            www._reqButton = btn;

            // Which reward is requested depends on the name of the row the button sits in; a
            // parent with any other name sends no request.
            Transform btnParent = btn.transform.parent;

            if( btnParent.name.Equals("WeeklyGrade") )
                www.Req( DesignRankingReward.eType.weeklyGrade );
            else if( btnParent.name.Equals("WeeklyRanking") )
                www.Req( DesignRankingReward.eType.weeklyRank );
            else if( btnParent.name.Equals("WeeklyPlay") )
                www.Req( DesignRankingReward.eType.weeklyPlay );
            else if( btnParent.name.Equals("DailyGrade") )
                www.Req( DesignRankingReward.eType.dailyGrade );
        }
        //--------------------------------------------------------------
        // 추가 - 2015.12.28 - PartyChange
        //--------------------------------------------------------------
        else if ( btn.gameObject.name.Equals("PartyChange") )
        {
            PopupPvpPartyChange popup = PopupManager.Instance.Show<PopupPvpPartyChange>(PopupManager.PopupType.PvpPartyChange, Define.PopupAnimation.Open, true);
            popup.InitPopup();
        }

        //--------------------------------------------------------------
        // 추가 - 2016.01.08 - Auto PVP
        //--------------------------------------------------------------
        else if ( btn.gameObject.name.Equals("AutoPVP") )
        {
            ChangeAutoPVP();
        }
    }

    /// <summary>
    /// Starts a match if at least one PvP action point is left. With auto-PvP on it asks for
    /// confirmation first (callBackAutoPVP); otherwise it opens the searching popup paid with
    /// action points. With no points left, auto-PvP is cancelled and a gold purchase popup opens at
    /// the current grade's gold play price.
    /// </summary>
    void onSearch()
    {
        if ( Global.Instance._GameData._pvpActionPoint > 0 )
        {
            if( Global.Instance._GameData._isAutoPVP )
            {
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 58485, callBackAutoPVP);
            }
            else
            {
                PopupPvpSearching popup = PopupManager.Instance.Show<PopupPvpSearching>(PopupManager.PopupType.PvpSearching, Define.PopupAnimation.Open, true);
                popup.InitPopup(PopupPvpReady.eMatchType.pvp, PvpMatchingInput.eConsumeType.ap);
            }
        }
        else
        {
            // Auto mode is stopped and the checkbox cleared before offering the gold purchase.
            PopupPvpAuto.CancelAuto( false );
            _autoPVPCheck.SetActive(false);

            DesignRankingMode designRankingMode = TableManager.Instance.getRankByPoint(Global.Instance._GameData._curPvpInfo._rankPoint);
            PopupBuySell popup = PopupManager.Instance.Show<PopupBuySell>(PopupManager.PopupType.BuySell, Define.PopupAnimation.Open, true);
            popup.InitPopup(PopupBuySell.eType.goldMatching, designRankingMode._goldPlayPrice, 1);
        }
    }

    void callBackMsg(GameObject obj, UIButton btn)
    {
        if (btn.gameObject.name.Equals("Yes"))
        {
            onSearch();
        }

        // The message box is closed whichever button was pressed.
        MsgBox.Instance.Close(obj);
    }

    //-------------------------------------------------------------------------------------------------------
    // 추가 - 2016.01.06
    //-------------------------------------------------------------------------------------------------------
    private IEnumerator updateTopInfo()
    {
        // The label references are cached once; the loop below only rewrites their text.
        _moneyLabel = transform.Find("Money").Find("Count").GetComponent<UILabel>();
        _apLabel    = transform.Find("Ticket").Find("Count").GetComponent<UILabel>();
        _timeLabel  = transform.Find("Ticket").Find("Time").GetComponent<UILabel>();
        
        while ( true )
        {
            _moneyLabel.text = string.Format("{0:N0}", Global.Instance._GameData._gold);

            // The ticket cap is parsed from the game config on every pass; Int32.Parse throws if
            // that value is not an integer.
            int apMax = Int32.Parse(TableManager.Instance.GetGameConfig("RANKING_MAXTICKET"));

            if ( Global.Instance._GameData._pvpActionPoint < apMax )
            {
                // The bracketed hex is an NGUI colour tag; below the cap it colours only "/ max",
                // and at the cap it colours the whole text.
                _apLabel.text   = string.Format("{0} [519BFFFF]/ {1}", Global.Instance._GameData._pvpActionPoint.ToString(), apMax.ToString());
                // Only the minutes and seconds of the regen timer are shown; a span of 1h05m10s
                // would display as 05:10.
                _timeLabel.text = string.Format("{0:00}:{1:00}", Global.Instance._GameData._pvpActionPointRemainTime.Minutes, Global.Instance._GameData._pvpActionPointRemainTime.Seconds);

                transform.Find("Ticket").Find("Time").gameObject.SetActive(true);
            }
            else
            {
                _apLabel.text = string.Format("[519BFFFF] {0} / {1}", Global.Instance._GameData._pvpActionPoint.ToString(), apMax.ToString());

                transform.Find("Ticket").Find("Time").gameObject.SetActive(false);
            }

            // Waits half a second between refreshes, so the counters lag live data by up to 0.5
            // seconds.
            yield return new WaitForSeconds( 0.5f );
        }
    }

    void ChangeAutoPVP()
    {
        // Flips the stored auto-PvP flag and mirrors it on the checkbox; no request is sent here.
        Global.Instance._GameData._isAutoPVP = !Global.Instance._GameData._isAutoPVP;

        _autoPVPCheck.SetActive( Global.Instance._GameData._isAutoPVP );
    }

    void callBackAutoPVP(GameObject obj, UIButton btn)
    {
        if (btn.gameObject.name.Equals("Yes"))
        {
            // Setting _isAutoPVPStart also makes InitPopup restart auto mode the next time this
            // popup opens.
            Global.Instance._GameData._isAutoPVPStart = true;
            PopupPvpAuto pvpAuto = PopupManager.Instance.Show<PopupPvpAuto>(PopupManager.PopupType.PvpAuto, Define.PopupAnimation.None, false);
            pvpAuto.InitPopup(PopupPvpAuto.Type.Normal);
            // Searching starts after a two-second delay on the auto popup.
            pvpAuto.Invoke("GotoSearching", 2f);
        }
        else
        {
            // Declining clears the auto-PvP state as well as the checkbox.
            Global.Instance._GameData.ResetAutoPVP();
            _autoPVPCheck.SetActive(false);
        }

        MsgBox.Instance.Close(obj);
    }
}
