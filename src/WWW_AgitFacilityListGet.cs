/*
 * Fetches the full facility list of the guild selected in the agit data and hands it to
 * SetAgitInfo. Req reads _curGuildID at send time, so that value must be set before Req is called.
 */
using UnityEngine;
using System.Collections.Generic;

public class AgitFacilityListGetParamInput : WWWParamInput
{
	public int _guildId;
}

public class AgitFacilityListGetParamOutput : WWWParamOutput
{
	public List<AgitFacilityPramOutPutData> _data = new List<AgitFacilityPramOutPutData>();
}

public class WWWAgitFacilityListGet : WWWData
{
	private string _baseURL = "content/guild/AgitFacilityListGet/";

	public AgitFacilityListGetParamInput _inputParam = new AgitFacilityListGetParamInput();
	public AgitFacilityListGetParamOutput _outputParam = new AgitFacilityListGetParamOutput();

	public override void Req()
	{
		this._inputParam._userId = Global.Instance._GameData._userId;
		this._inputParam._guildId = Global.Instance._GameData._agit._curGuildID;
		this._webFormat = WebConnector.getWebFormat(this._baseURL, this._inputParam, new WebConnector.WebResult(Ack), false, 3, true, string.Empty);

		base.Req();
	}


	public WWWParamOutput Ack(string jsonData)
	{
		this._outputParam = JsonUtility.FromJson<AgitFacilityListGetParamOutput>(jsonData);
		AgitFacilityListGetParamOutput outputParam = this._outputParam;

		// On any non-success result the stored agit info is left unchanged, and the parsed reply
		// is still returned.
		if (this._outputParam._result != WWWData.STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return this._outputParam;
		}

		// The whole list goes in one call, and an empty list is passed on as it is.
		Global.Instance._GameData._agit.SetAgitInfo(outputParam._data);
		return this._outputParam;
	}
}
