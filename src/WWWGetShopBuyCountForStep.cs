/*
 * Downloads the current user's step purchase records (shop ID, count and buy time) and hands the
 * list to the inventory. Req stamps the user ID and registers Ack as the callback. Ack parses the
 * JSON reply, logs and returns on a failed result, and otherwise passes the whole _dataList to
 * AddShopBuyCountForStep.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

public class GetShopBuyCountForStepParamInput : WWWParamInput
{

}

public class GetShopBuyCountForStepParamOutput : WWWParamOutput
{
    public List<GetShopBuyCountForStepData> _dataList = new List<GetShopBuyCountForStepData>();
}

[Serializable]
public class GetShopBuyCountForStepData
{    
    public int _shopId;
    public int _count;
    /// <summary>
    /// JsonUtility cannot fill a DateTime, so _buyTime stays at its default after parsing; the time
    /// that parsing can set arrives in _buyTimeDouble.
    /// </summary>
    public DateTime _buyTime;
    public double _buyTimeDouble;
}

public class WWWGetShopBuyCountForStep : WWWData
{
	private string _baseURL = "content/account/getShopBuyCountForStep/";

    public GetShopBuyCountForStepParamInput _inputParam = new GetShopBuyCountForStepParamInput();
    public GetShopBuyCountForStepParamOutput _outputParam = new GetShopBuyCountForStepParamOutput();
    
    public override void Req()
	{
        _inputParam._userId = Global.Instance._GameData._userId;
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
        
        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<GetShopBuyCountForStepParamOutput>(response);

        if (STATE.STATE_SUCCESS != _outputParam._result)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        // Reached only on success; an empty list is still forwarded.
        Global.Instance.GetInventory().AddShopBuyCountForStep(_outputParam._dataList);

        return _outputParam; 
    }       
}
