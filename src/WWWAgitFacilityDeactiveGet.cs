/*
 * Asks whether any facility of the player's guild hideout has stopped, stores the reply's flag and
 * refreshes the hideout notice of the global menu in the world or other-world scene.
 */
using UnityEngine;

/// <summary>
/// Loads whether a facility of the player's guild hideout stopped, for the menu's hideout notice.
/// </summary>
public class WWWAgitFacilityDeactiveGet : WWWData
{
	private string _baseURL = "content/guild/AgitFacilityDeactiveGet/";

	public AgitFacilityDeactiveGetParamInput _inputParam = new AgitFacilityDeactiveGetParamInput();
	public AgitFacilityDeactiveGetParamOutput _outputParam = new AgitFacilityDeactiveGetParamOutput();

	public override void Req()
	{
		this._inputParam._userId = Global.Instance._GameData._userId;
		this._inputParam._guildId = Global.Instance._GameData._guildId;
		this._webFormat = WebConnector.getWebFormat(this._baseURL, this._inputParam, new WebConnector.WebResult(Ack), false, 3, true, string.Empty);

		base.Req();
	}

	public WWWParamOutput Ack(string jsonData)
	{
		this._outputParam = JsonUtility.FromJson<AgitFacilityDeactiveGetParamOutput>(jsonData);

		if (this._outputParam._result != WWWData.STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return this._outputParam;
		}

		// Stored before either menu refresh; in a scene that is neither WorldScene nor
		// OtherWorldScene only this flag changes.
		Global.Instance._GameData._agit._facilityDeactiveExist = this._outputParam._isExist;

		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		if (worldScene != null)
		{
			worldScene._globalMenu.UpdateAgitNotice();
		}

		// Both casts test the same current scene, and each refresh runs only when its cast
		// succeeds.
		OtherWorldScene otherWorldScene = SceneDirector.GetCurScene() as OtherWorldScene;
		if (otherWorldScene != null)
		{
			otherWorldScene._globalMenu.UpdateAgitNotice();
		}

		return this._outputParam;
	}
}
