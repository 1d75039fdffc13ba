/*
 * Loads essence entries for every other-world in the design table and stores them in the
 * inventory. Req fills the user id and appends each table world id to the request. Ack hands the
 * parsed list to SetNewEssenceList on success. The data class also reads its production timing
 * from the table. remainTime combines the last production time with the table's first or repeat
 * production minutes.
 */
using System;
using System.Collections.Generic;
using LitJson;

public class GetNewEssenceParamInput : WWWParamInput
{
    /// <summary>
    /// Filled by Req from the other-world table, not by the caller.
    /// </summary>
    public List<int> _worldIdList = new List<int>();
}

public class GetNewEssenceParamOutput : WWWParamOutput
{
    /// <summary>
    /// No initializer, so it is null unless the response supplies the list.
    /// </summary>
    public List<NewEssenceData> _essenceDataList;
}

[Serializable]
public class NewEssenceData
{
    /// <summary>
    /// By C# numbering, None is 0, Produce 1, Excavate 2, Transport 3 and Max 4.
    /// </summary>
    public enum StatType
    {
        None = 0,
        Produce,
        Excavate,
        Transport,
        Max,
    }

    public long _idx;
    public int _essenceId;
    public int _makeCount;
    public int _makeItemType;
    public long _makeItemValue;
    public double _lastProduceTimeDouble;
    /// <summary>
    /// Recomputed from the double on every read; as a property it is not one of the fields
    /// JsonUtility fills.
    /// </summary>
    public System.DateTime _lastProduceTime
    {
        get { return Util.gettimeof64bit(_lastProduceTimeDouble); }
    }
    public short _needStatType;
    public int _materialItemType;
    public long _materialItemValue;
    public bool _isClosed;
    public System.DateTime _limitTime;  // 닫히는 시간(서버시간)
    public double _limitTimeDouble;
    /// <summary>
    /// Converts _limitTimeDouble on each read and also writes the result into _limitTime, so
    /// reading this keeps that field current.
    /// </summary>
    public System.DateTime LIMIT_TIME
    {
        get
        {
            _limitTime = Util.gettimeof64bit(_limitTimeDouble);
            return _limitTime;
        }
    }
    public short _essenceState;

    // 추출 파견 정보
    public List<NewEssenceUser> _userList = new List<NewEssenceUser>();

    /// <summary>
    /// Linear search returning the first entry with a matching id. A negative id returns null
    /// without searching, and null is also returned when nothing matches.
    /// </summary>
    public NewEssenceUser GetEventEssenceUser(int userId)
    {
        NewEssenceUser user = null;
        if (0 > userId)
        {
            return user;
        }

        foreach (NewEssenceUser searchUser in _userList)
        {
            if (searchUser._userId == userId)
            {
                user = searchUser;
                break;
            }
        }

        return user;
    }

    /// <summary>
    /// Uses the table's first production minutes when _makeCount is 0 and the repeat minutes
    /// otherwise, then subtracts the current time as UTC plus 9 hours. Example: last production at
    /// 12:00, 30 repeat minutes and a current time of 12:10 give 20 minutes; once past due the
    /// result is negative.
    /// </summary>
    public TimeSpan remainTime {
        get {
            var e = TableManager.Instance.getNewEssenceProduction(_essenceId);
            if (_makeCount == 0) return _lastProduceTime.AddMinutes(e._makeFirstTime) - System.DateTime.UtcNow.AddHours(9);
            else return _lastProduceTime.AddMinutes(e._makeTime) - System.DateTime.UtcNow.AddHours(9);
        }
    }
}

[Serializable]
public class NewEssenceUser
{
    public int _userId;
    public int _slot;
    public int _charStat;
    public short _remainCount;
    public long _charIdx;
    public long _getEssence;

    /// <summary>
    /// Zeroes every field; JsonUtility deserialization and list building rely on this parameterless
    /// form.
    /// </summary>
    public NewEssenceUser()
    {
        _userId = 0;
        _slot = 0;
        _charIdx = 0;
        _charStat = 0;
        _remainCount = 0;
        _getEssence = 0;
    }

    /// <summary>
    /// Only the user id and slot are required; the rest default to 0.
    /// </summary>
    public NewEssenceUser(int userId, int slot, long charIdx = 0, int charStat = 0, short remainCount = 0, long getEssence = 0)
    {
        _userId = userId;
        _slot = slot;
        _charIdx = charIdx;
        _charStat = charStat;
        _remainCount = remainCount;
        _getEssence = getEssence;
    }
}
    
public class WWWGetNewEssence : WWWData
{
    private string _baseURL = "content/newEssence/getNewEssence/";
    public GetNewEssenceParamInput _inputParam = new GetNewEssenceParamInput();
    public GetNewEssenceParamOutput _outputParam = new GetNewEssenceParamOutput();

    public WWWGetNewEssence() { }

    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;
        // One id is appended per other-world table row, added to whatever the list already holds.
        List<DesignOtherWorld> listOtherWorld = TableManager.Instance.getOtherWorldList();
        foreach (DesignOtherWorld otherWorldData in listOtherWorld)
        {
            // The table id is cast to int to match the request list's element type.
            _inputParam._worldIdList.Add((int)otherWorldData._id);
        }

        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        _outputParam = UnityEngine.JsonUtility.FromJson<GetNewEssenceParamOutput>(response);

        if (_outputParam._result != WWWData.STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        // The list is replaced only on success; a failed result leaves the stored essences as they
        // were.
        Global.Instance.GetInventory().SetNewEssenceList(_outputParam._essenceDataList);
        return _outputParam;
    }
}
