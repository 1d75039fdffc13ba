/*
 * Levels up the guild hideout; on success it passes the reply's hideout and guild data to
 * SetAgitInfo, closes the level-up popup and refreshes the office popup and hideout scene where
 * present, the scene also redrawing its facility list.
 */
using UnityEngine;

/// <summary>
/// Levels up the guild hideout.
/// </summary>
public class WWWAgitExtend : WWWData
{
	private string _baseURL = "content/guild/AgitExtend/";

	public AgitExtendParamInput _inputParam = new AgitExtendParamInput();
	public AgitExtendParamOutput _outputParam = new AgitExtendParamOutput();

	public override void Req()
	{
		this._inputParam._userId = Global.Instance._GameData._userId;
		this._webFormat = WebConnector.getWebFormat(this._baseURL, this._inputParam, new WebConnector.WebResult(Ack), false, 3, true, string.Empty);

		base.Req();
	}

	public WWWParamOutput Ack(string jsonData)
	{
		this._outputParam = JsonUtility.FromJson<AgitExtendParamOutput>(jsonData);

		if (this._outputParam._result != WWWData.STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return this._outputParam;
		}

		Global.Instance._GameData._agit.SetAgitInfo(this._outputParam._data);
		Global.Instance._GameData._agit.SetAgitInfo(this._outputParam._dataGuild);

		// Only the level-up popup is closed; the office popup below stays open and is refreshed.
		PopupManager.Instance.Close(PopupManager.PopupType.GuildAgitLevelUp);

		PopupGuildAgitOffice office = PopupManager.Instance.GetPopupScript<PopupGuildAgitOffice>(PopupManager.PopupType.GuildAgitOffice);
		if (office != null)
		{
			office.UpdateAgitInfo();
			office.UpdateMoneyInfo();
		}

		// The as cast gives null unless the current scene is a GuildAgitScene, so elsewhere only
		// the data passed to SetAgitInfo changes.
		GuildAgitScene agitScene = SceneDirector.GetCurScene() as GuildAgitScene;
		if (agitScene != null)
		{
			agitScene.UpdateAgitInfo();
			agitScene.UpdateFacilityList();
			agitScene.UpdateMoneyInfo();
		}

		return this._outputParam;
	}
}
