/*
 * Loads union data and hands it to UnionManager. Req stamps the user ID and forces _unionId to 0
 * when UnionManager's _callGetUnion flag is false. On success, Ack stores the list and runs
 * UpdateState only when that flag is false. It then always reports the number of established
 * unions as progress.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

public class GetUnionParamInput : WWWParamInput
{
    public int _unionId;
}

public class GetUnionParamOutput : WWWParamOutput
{
    public List<UnionDataParam> _listData = new List<UnionDataParam>();
}

[Serializable]
public class UnionDataParam
{
    public int _unionId;
    public long _curValue;
    public long _lastValue;
    public bool _isEstablished;
    public short _level;
    public short _functionType;
}

public class WWWGetUnion : WWWData
{
	private string _baseURL = "content/union/getUnion/";

    public GetUnionParamInput _inputParam = new GetUnionParamInput();
    public GetUnionParamOutput _outputParam = new GetUnionParamOutput();
    
    public override void Req()
	{
        _inputParam._userId = Global.Instance._GameData._userId;

        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

        // With the flag false, any union ID a caller set is replaced by 0.
        if (!UnionManager.Instance._callGetUnion)
        {
            _inputParam._unionId = 0;
        }

        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<GetUnionParamOutput>(response);

        if (STATE.STATE_SUCCESS != _outputParam._result)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        // The flag is read before setUnionListData runs, and that value decides whether
        // UpdateState is called.
        bool isDefault = UnionManager.Instance._callGetUnion;

        UnionManager.Instance.setUnionListData(_outputParam._listData);

        if (!isDefault)
        {
            UnionManager.Instance.UpdateState();
        }
        
        // The progress value is the count of established unions taken after the new list has been
        // stored.
        UnionManager.Instance.SendFixProgressCount(DesignUnion.Condition.Establish_UnionCount, 0, UnionManager.Instance.GetEstablishedUnionList().Count);

        return _outputParam;
    }       
}
