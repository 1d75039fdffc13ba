/*
 * Sends a hideout emblem colour change; on success the reply's hideout and guild data are passed
 * to SetAgitInfo, the emblem change popup is closed and a present hideout scene redraws the
 * hideout and money.
 */
using UnityEngine;

/// <summary>
/// Changes the guild hideout's emblem colours.
/// </summary>
public class WWWAgitColorsChange : WWWData
{
	private string _baseURL = "content/guild/AgitColorsChange/";

	public AgitColorsChangeParamInput _inputParam = new AgitColorsChangeParamInput();
	public AgitColorsChangeParamOutput _outputParam = new AgitColorsChangeParamOutput();

	public override void Req()
	{
		// Only the user id is set here; the colours must already be in _inputParam, since
		// getWebFormat on the next line serializes it.
		this._inputParam._userId = Global.Instance._GameData._userId;
		this._webFormat = WebConnector.getWebFormat(this._baseURL, this._inputParam, new WebConnector.WebResult(Ack), false, 3, true, string.Empty);

		base.Req();
	}

	public WWWParamOutput Ack(string jsonData)
	{
		this._outputParam = JsonUtility.FromJson<AgitColorsChangeParamOutput>(jsonData);

		if (this._outputParam._result != WWWData.STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return this._outputParam;
		}

		// _data and _dataGuild each go through SetAgitInfo, _data first.
		Global.Instance._GameData._agit.SetAgitInfo(this._outputParam._data);
		Global.Instance._GameData._agit.SetAgitInfo(this._outputParam._dataGuild);

		PopupManager.Instance.Close(PopupManager.PopupType.GuildAgitEmblemChange);

		GuildAgitScene agitScene = SceneDirector.GetCurScene() as GuildAgitScene;
		if (agitScene != null)
		{
			agitScene.UpdateAgitInfo();
			agitScene.UpdateMoneyInfo();
		}

		return this._outputParam;
	}
}
