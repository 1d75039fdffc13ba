/*
 * Fetches the gacha group list for the current user and stores it in the gacha manager on success.
 */
using System.Collections.Generic;
using UnityEngine;

public class GetGachaListParamInput : WWWParamInput
{
	
}
public class GetGachaListParamOutput : WWWParamOutput
{
	public List<GachaGroup> _list = new List<GachaGroup>();
}

public class WWWGetGachaList : WWWData
{
	private string _baseURL = "content/Gacha/GetGachaList/";
    public GetGachaListParamInput _inputParam = new GetGachaListParamInput();
    public GetGachaListParamOutput _outputParam = new GetGachaListParamOutput();
	
	public WWWGetGachaList()
	{
	}
	
	/// <summary>
	/// Only the user id is filled in before packaging; the input declares no other fields.
	/// </summary>
	public override void Req()
	{  
        this._inputParam._userId = Global.Instance._GameData._userId;
        this._webFormat = WebConnector.getWebFormat(this._baseURL, this._inputParam, new WebConnector.WebResult(this.Ack), false, 3, true, string.Empty);
        base.Req();
	}
	
	/// <summary>
	/// On a non-success result the error is logged and the parsed reply returned without storing
	/// it.
	/// </summary>
	public WWWParamOutput Ack(string response)
	{
        this._outputParam = JsonUtility.FromJson<GetGachaListParamOutput>(response);
        if (this._outputParam._result != WWWData.STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return this._outputParam;
        }
        // True here, where WWWGetFreeGachaList passes false to the same setter.
        Global.Instance._gachaManager.SetGachaGroupList(this._outputParam._list, true);

        return this._outputParam;
    }
}
