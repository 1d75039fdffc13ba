/*
 * Fetches the gacha combine list for the current user and, on success, hands it to the gacha
 * manager.
 */
using System.Collections.Generic;
using UnityEngine;

public class GetCombineListParamInput : WWWParamInput
{
	
}
public class GetCombineListParamOutput : WWWParamOutput
{
	public List<GachaCombine> _list = new List<GachaCombine>();
}

public class WWWGetCombineList : WWWData
{
	private string _baseURL = "content/Gacha/GetCombineList/";
    public GetCombineListParamInput _inputParam = new GetCombineListParamInput();
    public GetCombineListParamOutput _outputParam = new GetCombineListParamOutput();
	
	public WWWGetCombineList()
	{
	}
	
	/// <summary>
	/// Only the user id is sent, since the input declares no fields of its own.
	/// </summary>
	public override void Req()
	{  
        this._inputParam._userId = Global.Instance._GameData._userId;
        this._webFormat = WebConnector.getWebFormat(this._baseURL, this._inputParam, new WebConnector.WebResult(this.Ack), false, 3, true, string.Empty);
        base.Req();
	}
	
	/// <summary>
	/// Parses the reply; a non-success result is logged and returned with the manager left
	/// unchanged.
	/// </summary>
	public WWWParamOutput Ack(string response)
	{
        this._outputParam = JsonUtility.FromJson<GetCombineListParamOutput>(response);
        if (this._outputParam._result != WWWData.STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return this._outputParam;
        }
        // Passes true as the second argument, as WWWGetGachaList does for its group setter.
        Global.Instance._gachaManager.SetGachaCombineList(this._outputParam._list, true);

        return this._outputParam;
    }
}
