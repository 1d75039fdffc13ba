using UnityEngine;

/// <summary>
/// Loads which facilities of the player's guild hideout are running, for their buffs.
/// </summary>
public class WWWAgitFacilityActiveGet : WWWData
{
	private string _baseURL = "content/guild/AgitFacilityActiveGet/";

	public AgitFacilityActiveGetParamInput _inputParam = new AgitFacilityActiveGetParamInput();
	public AgitFacilityActiveGetParamOutput _outputParam = new AgitFacilityActiveGetParamOutput();

	public override void Req()
	{
		this._inputParam._userId = Global.Instance._GameData._userId;
		this._inputParam._guildId = Global.Instance._GameData._guildId;
		this._webFormat = WebConnector.getWebFormat(this._baseURL, this._inputParam, new WebConnector.WebResult(Ack), false, 3, true, string.Empty);

		base.Req();
	}

	/// <summary>
	/// Rebuilds the active map; a facility counts while its active time is not past (UTC+9).
	/// </summary>
	public WWWParamOutput Ack(string jsonData)
	{
		this._outputParam = JsonUtility.FromJson<AgitFacilityActiveGetParamOutput>(jsonData);

		if (this._outputParam._result != WWWData.STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return this._outputParam;
		}

		Global.Instance._GameData._agit._facilityActiveList.Clear();
		foreach (AgitFacilityPramOutPutData data in this._outputParam._data)
		{
			data._timeActive = Util.gettimeof64bit(data._timeActiveDouble);
			if (data._isActive && data._timeActive >= System.DateTime.UtcNow.AddHours(9))
			{
				Global.Instance._GameData._agit._facilityActiveList[data._idx] = data._facilityId;
			}
		}

		return this._outputParam;
	}
}
