/*
 * Refreshes only the storage totals and last indices for the normal, auction and master storages,
 * without loading any items. Req stamps the user ID and registers Ack. Ack parses the reply and
 * writes all six values to the inventory only on success.
 */
using UnityEngine;


public class GetStorageCountParamInput : WWWParamInput
{

}

public class GetStorageCountParamOutput : WWWParamOutput
{
    public int _normalStorageCount;
    public int _auctionStorageCount;
    public int _masterStorageCount;
    public int _normalStorageLastIdx;
    public int _auctionStorageLastIdx;
    public int _masterStorageLastIdx;
}

public class WWWGetStorageCount : WWWData
{
	private string _baseURL = "content/Storage/getStorageCount/";

    public GetStorageCountParamInput _inputParam = new GetStorageCountParamInput();
    public GetStorageCountParamOutput _outputParam = new GetStorageCountParamOutput();
    
    public override void Req()
	{
        _inputParam._userId = Global.Instance._GameData._userId;
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<GetStorageCountParamOutput>(response);

        // A time-interval result is logged at normal level and returns before the inventory is
        // touched. Every other non-success result is logged as an error.
        if (_outputParam._result == STATE.STATE_TIME_INTERVAL_ABNORMAL_STORAGE_COUNT)
        {
            Log.Normal("response content error - STATE_TIME_INTERVAL_ABNORMAL");
            return _outputParam;
        }
        else if (_outputParam._result != STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        // The same setStorageCount call as the full storage load, so both requests leave the
        // inventory totals in the same form.
        Global.Instance.GetInventory().setStorageCount(
            _outputParam._normalStorageCount,
            _outputParam._auctionStorageCount,
            _outputParam._masterStorageCount, 
            _outputParam._normalStorageLastIdx,
            _outputParam._auctionStorageLastIdx,
            _outputParam._masterStorageLastIdx);
        
        return _outputParam;
    }
}
