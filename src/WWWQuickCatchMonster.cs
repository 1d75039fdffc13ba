/*
 * Catches a batch of monsters without a battle and applies every result. Req sends the user id
 * with the list of catch targets. On success, Ack merges items and rebuilds world entries with
 * converted timers, stores cash and action points, and compares honour ranks before and after to
 * set change flags and cohort analytics. It then adds the caught monsters and mission progress,
 * refreshes whichever report popups are open, and always ends by showing the battle-skip effect.
 * The global lists of caught monster indices and ids are shared with those popups, and they are
 * cleared once a report popup has used them.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

///////////////////////////////////////////////////////////////////////////////////////////
// 파라미터
public class QuickCatchMonsterParamInput : WWWParamInput
{
    public List<QuickCatchMonsterData> _catchMonsterDataList = new List<QuickCatchMonsterData>();
}

public class QuickCatchMonsterParamOutput : WWWParamOutput
{
    public int _honorPoint;
    public int _maxHonorPoint;
    public int _industryPoint;
    public int _maxIndustryPoint;
    public int _getHonorPoint;
    public int _getIndustryPoint;
    public int _getEventBonusHonorPoint;
    public int _eventCash;
    public int _cash;
    public short _actionPoint;
    public int _bonusType;
    public long _bonusValue;
    public List<BattleOpenRegionMonsterPramOutPutData> _listMonData = new List<BattleOpenRegionMonsterPramOutPutData>();
    public List<GetWorldPramOutPutData> _dataList = new List<GetWorldPramOutPutData>();
    public List<Item> _itemList = new List<Item>();
    public List<PresentBook> _presentBookList = new List<PresentBook>();
    public List<QuickCatchMonsterData> _catchMonsterDataList = new List<QuickCatchMonsterData>();
    public List<BattleCharacterBonusData> _bonusCharacterValue = new List<BattleCharacterBonusData>();
}

/// <summary>
/// One catch target, identified by world and monster event. The output echoes the same shape back.
/// </summary>
[Serializable]
public class QuickCatchMonsterData
{
    public long _worldIdx;
    public int _worldId;
    public int _monsterId;
    public long _monsterEventIdx;
    public int _monsterEventId;
}

///////////////////////////////////////////////////////////////////////////////////////////
public class WWWQuickCatchMonster : WWWData
{
    //////////////////////////////////////////////////////////////////////////////
    // 통신
    //////////////////////////////////////////////////////////////////////////////
    private string _baseURL = "content/world/quickCatchMonster/";
    public QuickCatchMonsterParamInput _inputParam = new QuickCatchMonsterParamInput();
    public QuickCatchMonsterParamOutput _outputParam = new QuickCatchMonsterParamOutput();

    //--------------------------------------------------------------------------
    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
        base.Req();
    }

    // 리턴 -------------------------------------------------------------------
    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<QuickCatchMonsterParamOutput>(response);
        if (_outputParam._result != STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);

        foreach (GetWorldPramOutPutData tempData in _outputParam._dataList)
        {
            // Server times arrive as milliseconds from the Unix epoch. Any value below 1 means "no
            // time" and becomes DateTime(0) instead of the epoch itself.
            tempData._findDungeonLimit = tempData._findDungeonLimitDouble < 1 ? new DateTime(0) : new DateTime(1970, 1, 1).AddMilliseconds(tempData._findDungeonLimitDouble);
            tempData._findMonsterLimit = tempData._findMonsterLimitDouble < 1 ? new DateTime(0) : new DateTime(1970, 1, 1).AddMilliseconds(tempData._findMonsterLimitDouble);
            tempData._findEssenceUpdate = tempData._findEssenceUpdateDouble < 1 ? new DateTime(0) : new DateTime(1970, 1, 1).AddMilliseconds(tempData._findEssenceUpdateDouble);

            // The world's pending monster event is removed by world id before the refreshed world
            // entry is stored.
            Global.Instance._GameData._monsterEventList.Remove(tempData._worldId);
            Global.Instance._GameData._inventory.SetWorld(tempData);
        }

        Global.Instance._GameData._cash = _outputParam._cash;
        Global.Instance._GameData._eventCash = _outputParam._eventCash;
        Global.Instance._GameData._actionPoint = _outputParam._actionPoint;

        // 명예 랭크 비교를 위한 점수
        DesignHonor prevRankData = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
        DesignHonor curRankData = TableManager.Instance.GetDesignHonorByPoint(_outputParam._honorPoint);

        // 연출을 위한 변수 정의
        Global.Instance._GameData._prevHonorPoint = Global.Instance._GameData._honorPoint;

        // 점수를 갱신하여 등급이 바뀌는지
        if (prevRankData != curRankData)
        {
            Global.Instance._GameData._isHonorChange = true;
            int prevMaxHonorPoint = Global.Instance._GameData._maxHonorPoint;
            int curMaxHonorPoint = _outputParam._maxHonorPoint;
            DesignHonor prevMaxRankData = TableManager.Instance.GetDesignHonorByPoint(prevMaxHonorPoint);
            DesignHonor curMaxRankData = TableManager.Instance.GetDesignHonorByPoint(curMaxHonorPoint);

            // 최초로 명예의 등급이 상승하게 되었을 때 -> 최대 명예의 연출도 출력
            if (prevMaxRankData._index < curMaxRankData._index && prevMaxHonorPoint < curMaxHonorPoint)
            {
                Global.Instance._GameData._isFirstHonorUp = true;

                // 애널리틱스 : 최초 명예 레벨 상승
                AnalyticsIntegration.Instance.LogFirstTimeExperience(
                    string.Format(
                        "first_honor_levelup_{0}",
                        curRankData._index.ToString()
                    ));
            }

            // Industry is flagged new only when it grows. The industry totals are written only
            // inside this rank-change branch, while honour totals are written again below in every
            // case.
            if (Global.Instance._GameData._industryPoint < _outputParam._industryPoint)
            {
                Global.Instance._GameData._newIndustryPoint = true;
            }

            Global.Instance._GameData._honorPoint       = _outputParam._honorPoint;
            Global.Instance._GameData._maxHonorPoint    = _outputParam._maxHonorPoint;
            Global.Instance._GameData._industryPoint    = _outputParam._industryPoint;
            Global.Instance._GameData._maxIndustryPoint = _outputParam._maxIndustryPoint;
        }

        // Reads the global flag set above; it is cleared only after the rank popup further down.
        if (Global.Instance._GameData._isHonorChange == true)
        {
            // Optimizely 계정별 명예 구간별 특성화 테스트(명예5점 구간별)
            int prevCohortName = 0;
            // Rank indices up to 51 are grouped in fives and higher ones in tens, each labelled by
            // the group's first index. Index 13 gives (12/5)*5+1 = 11, and index 64 gives
            // (63/10)*10+1 = 61.
            if(50 >= prevRankData._index - 1)
            {
                prevCohortName = (prevRankData._index - 1) / 5 * 5 + 1;
            }
            else
            {
                prevCohortName = (prevRankData._index - 1) / 10 * 10 + 1;
            }

            int curCohortName = 0;
            if (50 >= curRankData._index - 1)
            {
                curCohortName = (curRankData._index - 1) / 5 * 5 + 1;
            }
            else
            {
                curCohortName = (curRankData._index - 1) / 10 * 10 + 1;
            }

            // Logged only when the group label changes; moving from index 11 to 12 stays in group
            // 11 and logs nothing.
            if (prevCohortName != curCohortName)
            {
                AnalyticsIntegration.Instance.LogCustomCohort(0, string.Format("level_{0}", curCohortName));
            }
        }


        // Stored in every case, so a gain within the same rank is still kept.
        Global.Instance._GameData._maxHonorPoint = _outputParam._maxHonorPoint;
        Global.Instance._GameData._honorPoint = _outputParam._honorPoint;

        // 명예 연출 및 정보 갱신
        if (Global.Instance._GameData._isHonorChange == true)
        {
            // The popup reads the first-rise flag before both flags are reset, so the next reply
            // starts with both false.
            PopupRankUp popupRankUp = PopupManager.Instance.Show<PopupRankUp>(PopupManager.PopupType.RankUp, Define.PopupAnimation.None, false);
            popupRankUp.HonorChange(Global.Instance._GameData._isFirstHonorUp);
            Global.Instance._GameData._isFirstHonorUp = false;
            Global.Instance._GameData._isHonorChange = false;
        }

        // Monsters are added to the inventory first; the shared lists are then emptied and
        // refilled with only this reply's monsters.
        Global.Instance._GameData._inventory.addMonsterListData(_outputParam._listMonData);
        Global.Instance._GameData._getMonsterIdxs.Clear();
        Global.Instance._GameData._getMonsterIDList.Clear();

        DesignMonster monsterData = null;
        foreach (BattleOpenRegionMonsterPramOutPutData temp in _outputParam._listMonData)
        {
            Global.Instance._GameData._getMonsterIdxs.Add(temp._idx);
            Global.Instance._GameData._getMonsterIDList.Add(temp._monsterId);

            // The monster's design grade is passed as the filter for the per-grade catch mission,
            // one count per monster.
            monsterData = TableManager.Instance.GetMonster(temp._monsterId);
            // 미션 체크 3. 몬스터 포획 등급 - 1주씩 체크
            WWWMissionProgress.SendProgress(DesignMission.Condition.Monster_Catch_Grade, 1, false, monsterData._grade);
		    CollectionFunc.UpdateCollection(DesignCollection.eCollectType.eMonster, temp._monsterId, 0, 0, temp._enchantLevel);
        }

        // The catch mission receives the number caught, so three monsters send 3. Nothing is sent
        // when none were caught.
        if (0 < Global.Instance._GameData._getMonsterIDList.Count)
        {
            Global.Instance._GameData._getMonsterType = PopupMonsterGet.eType.CatchMonster;

            // 미션 체크 3. 몬스터 포획 - 1주씩 체크
            WWWMissionProgress.SendProgress(DesignMission.Condition.Monster_Catch, Global.Instance._GameData._getMonsterIDList.Count);
        }

        // 재료 아이템 정보창에서만 연출 및 인벤/루팅 정보 갱신
        PopupMonsterReport popupItemReport = PopupManager.Instance.GetPopupScript<PopupMonsterReport>(PopupManager.PopupType.MonsterReport);
        // When the monster report popup is open, it reads the shared lists, which are then
        // cleared, and the skip-result popup is shown with the whole reply.
        if (null != popupItemReport)
        {
            popupItemReport.UpdateMonsterList();
            Global.Instance._GameData._getMonsterIdxs.Clear();
            Global.Instance._GameData._getMonsterIDList.Clear();

            PopupSearchReportSkipResult popupSearchReportSkipResult = PopupManager.Instance.Show<PopupSearchReportSkipResult>(PopupManager.PopupType.SearchReportSkipResult, Define.PopupAnimation.Open, true);
            popupSearchReportSkipResult.InitPopup(_outputParam);
        }

        // 월드임에서만 연출 및 정보 갱신
        PopupSearchReport popupSearchReport = PopupManager.Instance.GetPopupScript<PopupSearchReport>(PopupManager.PopupType.SearchReport);
        if (null != popupSearchReport)
        {
            popupSearchReport.UpdateReportState();
        }

        PopupSearchReportGreeting popupSearchReportGreeting = PopupManager.Instance.GetPopupScript<PopupSearchReportGreeting>(PopupManager.PopupType.SearchReportGreeting);
        if(null != popupSearchReportGreeting)
        {
            // An open monster report popup selects the full-list refresh; otherwise only the newly
            // caught entries are refreshed.
            if (null != popupItemReport)
            {
                popupSearchReportGreeting.UpdateMonsterListAll();
            }
            else
            {
                popupSearchReportGreeting.UpdateMonsterList();
            }

            PopupSearchReportSkipResult popupSearchReportSkipResult = PopupManager.Instance.Show<PopupSearchReportSkipResult>(PopupManager.PopupType.SearchReportSkipResult, Define.PopupAnimation.Open, true);
            popupSearchReportSkipResult.InitPopup(_outputParam);

            Global.Instance._GameData._getMonsterIdxs.Clear();
            Global.Instance._GameData._getMonsterIDList.Clear();
        }

        // 몬스터 조우 중이엇다면 이것을 남겨주어야 한다.
        PopupFindMonster popupFindMonster = PopupManager.Instance.GetPopupScript<PopupFindMonster>(PopupManager.PopupType.FindMonster);
        // The reply's first present book is kept only while the find-monster popup is open; later
        // entries are ignored.
        if (null != popupFindMonster)
        {
            if (_outputParam._presentBookList.Count > 0)
            {
                Global.Instance._GameData._presentBook = _outputParam._presentBookList[0];
            }
        }

        // The saved battle character and monster lists default to empty strings, and the skip
        // effect is shown on every successful reply.
        string charResult = Option.GetOption(Option.OptionType.BattleCharList, "");
        string monResult = Option.GetOption(Option.OptionType.BattleMonList, "");
        PopupFxBattleSkip01 popup = PopupManager.Instance.Show<PopupFxBattleSkip01>(PopupManager.PopupType.Fx_Battle_Skip01, Define.PopupAnimation.Open, true);
        popup.InitPopup(charResult, monResult);

        return _outputParam;
    }
}
