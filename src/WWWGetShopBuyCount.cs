/*
 * Downloads per-shop purchase counts for the current user and passes the whole list to the
 * inventory. Req puts the user ID into the input and registers Ack as the response handler. Ack
 * deserializes the reply with JsonUtility and forwards _dataList only when _result is success;
 * otherwise it logs and returns the parsed output.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

public class GetShopBuyCountParamInput : WWWParamInput
{

}

public class GetShopBuyCountParamOutput : WWWParamOutput
{
    public List<GetShopBuyCountData> _dataList = new List<GetShopBuyCountData>();
}

/// <summary>
/// One purchase-count row; [Serializable] is what lets JsonUtility fill these objects inside
/// _dataList.
/// </summary>
[Serializable]
public class GetShopBuyCountData
{
    public long _idx;
    public int _userId;
    public int _shopId;
    public int _count;
    /// <summary>
    /// JsonUtility does not serialize DateTime, so parsing leaves _limitTime at its default; the
    /// numeric _limitTimeDouble is the field the reply can fill.
    /// </summary>
    public DateTime _limitTime;
    public double _limitTimeDouble;
}

public class WWWGetShopBuyCount : WWWData
{
	private string _baseURL = "content/account/getShopBuyCount/";

    public GetShopBuyCountParamInput _inputParam = new GetShopBuyCountParamInput();
    public GetShopBuyCountParamOutput _outputParam = new GetShopBuyCountParamOutput();
    
    public override void Req()
	{
        _inputParam._userId = Global.Instance._GameData._userId;
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
        
        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<GetShopBuyCountParamOutput>(response);

        if (STATE.STATE_SUCCESS != _outputParam._result)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        // The list goes to the inventory in one call, not entry by entry.
        Global.Instance.GetInventory().AddShopBuyCount(_outputParam._dataList);

        return _outputParam; 
    }
}
