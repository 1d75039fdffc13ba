/*
 * Loads the user's suppressors and stores each one in the inventory. Req stamps the user ID and
 * registers Ack. Ack parses the JSON list and, on success, calls SetSuppressorData once per entry.
 * SuppressorData pairs a DateTime with a millisecond double and keeps the two in step through a
 * property.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

public class GetSuppressorParamInput : WWWParamInput
{
}

public class GetSuppressorParamOutput : WWWParamOutput
{
    public List<SuppressorData> _suppressorDataList = new List<SuppressorData>();    
}

[Serializable]
public class SuppressorData
{
    
    /// <summary>
    /// Values for _state, which is stored as a raw short because the enum's underlying type is
    /// short.
    /// </summary>
    public enum SuppressorState : short
    {
        STOP, //멈춤
        LEVEL_UP,//레벨업 중  
        RUNNING,//구동 중
    }
    
    public long _idx;
    public int _suppressorId;
    public long _worldIdx;
    public int _worldId;
    public long _characterIdx;
    public int _stabilityPoint;
    public int _stabilityPointLimit;
    public int _stabilityLevel;
    public int _setMaterial;
    
    public short _state;
    
    /// <summary>
    /// JsonUtility does not fill DateTime fields, so after parsing this stays new DateTime() unless
    /// code sets it through _lastUpdateTime.
    /// </summary>
    public DateTime lastUpdateTime = new DateTime();
    public double _lastUpdateTimeDouble;
    public bool _isBoost;


    /// <summary>
    /// Setting the property also recomputes _lastUpdateTimeDouble through Util.gettimeof64bit.
    /// Writing lastUpdateTime directly leaves the double stale.
    /// </summary>
    public DateTime _lastUpdateTime
    {
        get { return lastUpdateTime; }
        set
        {          
            lastUpdateTime = value;
            _lastUpdateTimeDouble = Util.gettimeof64bit(lastUpdateTime);            
        }
    }
}

public class WWWGetSuppressor : WWWData
{
	private string _baseURL = "content/suppressor/getSuppressor/";

    public GetSuppressorParamInput _inputParam = new GetSuppressorParamInput();
    public GetSuppressorParamOutput _outputParam = new GetSuppressorParamOutput();
    
    public override void Req()
	{
        _inputParam._userId = Global.Instance._GameData._userId;

        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<GetSuppressorParamOutput>(response);

        if (STATE.STATE_SUCCESS != _outputParam._result)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        // Each entry is passed on its own; an empty list changes nothing in the inventory.
        foreach (SuppressorData info in _outputParam._suppressorDataList)
        {            
            Global.Instance.GetInventory().SetSuppressorData(info);             
        }

        return _outputParam;
    }       
}
