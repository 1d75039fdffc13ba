/*
 * Starts a facility build in the guild hideout; on success the new facility, with its active time
 * converted, and the guild data go to SetAgitInfo, the facility shop closes and a present hideout
 * scene leaves its select mode and redraws facilities and money.
 */
using UnityEngine;

/// <summary>
/// Starts building a facility in the guild hideout.
/// </summary>
public class WWWAgitFacilityBuild : WWWData
{
	private string _baseURL = "content/guild/AgitFacilityBuild/";

	public AgitFacilityBuildParamInput _inputParam = new AgitFacilityBuildParamInput();
	public AgitFacilityBuildParamOutput _outputParam = new AgitFacilityBuildParamOutput();

	public override void Req()
	{
		this._inputParam._userId = Global.Instance._GameData._userId;
		this._webFormat = WebConnector.getWebFormat(this._baseURL, this._inputParam, new WebConnector.WebResult(Ack), false, 3, true, string.Empty);

		base.Req();
	}

	public WWWParamOutput Ack(string jsonData)
	{
		this._outputParam = JsonUtility.FromJson<AgitFacilityBuildParamOutput>(jsonData);

		if (this._outputParam._result != WWWData.STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return this._outputParam;
		}

		// The reply carries the active time as a double; it is turned into _timeActive before
		// SetAgitInfo receives the facility.
		this._outputParam._data._timeActive = Util.gettimeof64bit(this._outputParam._data._timeActiveDouble);
		Global.Instance._GameData._agit.SetAgitInfo(this._outputParam._data);
		Global.Instance._GameData._agit.SetAgitInfo(this._outputParam._dataGuild);

		PopupManager.Instance.Close(PopupManager.PopupType.GuildAgitFacilityShop);

		GuildAgitScene agitScene = SceneDirector.GetCurScene() as GuildAgitScene;
		if (agitScene != null)
		{
			// Select mode goes back to None before the facility list is redrawn.
			agitScene.SetSelectMode(GuildAgitScene.SelectMode.None);
			agitScene.UpdateFacilityList();
			agitScene.UpdateMoneyInfo();
		}

		return this._outputParam;
	}
}
