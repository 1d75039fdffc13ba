/*
 * Fetches one trade center's data and leaves it in _outputParam for the caller. Req sets only the
 * user ID, so the world, city and trade center fields must be filled before Req is called. On
 * success, Ack turns the millisecond update time into a DateTime; nothing is stored globally.
 */
using UnityEngine;

using System;

public class GetTradeCenterParamInput : WWWParamInput
{
    /// <summary>
    /// Req does not touch these four fields; whatever the caller set is what gets sent.
    /// </summary>
    public int _worldId;
    public int _cityId;
    public long _tradeCenterIdx;
    public int _tradeCenterId;
}

public class GetTradeCenterParamOutput : WWWParamOutput
{
    public int _worldId;
    public int _cityId;
    public long _tradeCenterIdx;
    public int _tradeCenterId;
    public TradeCenterData _tradeCenterData = new TradeCenterData();     
}

[Serializable]
public class TradeCenterData
{
    public long _idx;
    public int _id;
    public short _level;
    public short _remainTradeCount;
    public DateTime _remainTradeUpdateTime = new DateTime();
    public double _remainTradeUpdateTimeDouble; 
    public string _strItemTypeList;
    public string _strItemCountList;
}

public class WWWGetTradeCenter : WWWData
{
	private string _baseURL = "content/otherworld/getTradeCenter/";

    public GetTradeCenterParamInput _inputParam = new GetTradeCenterParamInput();
    public GetTradeCenterParamOutput _outputParam = new GetTradeCenterParamOutput();
    
    public override void Req()
	{
        _inputParam._userId = Global.Instance._GameData._userId;

        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
        
        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<GetTradeCenterParamOutput>(response);

        if (STATE.STATE_SUCCESS != _outputParam._result)
        {
            Log.Error("response content error");
            return _outputParam;
        }
        // JsonUtility leaves the DateTime at its default, so it is rebuilt here from the double.
        // The same helper name, given the double, returns the DateTime.
        _outputParam._tradeCenterData._remainTradeUpdateTime = Util.gettimeof64bit(_outputParam._tradeCenterData._remainTradeUpdateTimeDouble);
        return _outputParam;
    }       
}
