/*
 * Fetches the free gacha group list for the current user and passes it to the gacha manager on
 * success.
 */
using System.Collections.Generic;
using UnityEngine;

public class GetFreeGachaListParamInput : WWWParamInput
{  
}
public class GetFreeGachaListParamOutput : WWWParamOutput
{
	public List<GachaGroup> _list = new List<GachaGroup>();
}

public class WWWGetFreeGachaList : WWWData
{
	private string _baseURL = "content/Gacha/GetFreeGachaList/";
    public GetFreeGachaListParamInput _inputParam = new GetFreeGachaListParamInput();
    public GetFreeGachaListParamOutput _outputParam = new GetFreeGachaListParamOutput();
	
	public WWWGetFreeGachaList()
	{
	}
	
	/// <summary>
	/// Sends only the user id, since the input declares no fields of its own.
	/// </summary>
	public override void Req()
	{
        this._inputParam._userId = Global.Instance._GameData._userId;
        this._webFormat = WebConnector.getWebFormat(this._baseURL, this._inputParam, new WebConnector.WebResult(this.Ack), false, 3, true, string.Empty);
        base.Req();
	}
	
	/// <summary>
	/// A non-success reply is logged and returned without reaching the manager.
	/// </summary>
	public WWWParamOutput Ack(string response)
	{
        this._outputParam = JsonUtility.FromJson<GetFreeGachaListParamOutput>(response);
        if (this._outputParam._result != WWWData.STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return this._outputParam;
        }
        // Same setter as WWWGetGachaList but with false as the second argument, so the two replies
        // reach the manager with different flags.
        Global.Instance._gachaManager.SetGachaGroupList(this._outputParam._list, false);

        return this._outputParam;
	}
}
