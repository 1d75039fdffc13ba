/*
 * Sends support for a hideout facility build and applies the reply: the facility goes to
 * SetAgitInfo with its active time converted, the item list is replaced, a supporting character is
 * recorded, the character and material popups close, and the facility popup and the scene's slot
 * refresh where present.
 */
using UnityEngine;

/// <summary>
/// Supports a hideout facility build with a character, an equipment item or materials.
/// </summary>
public class WWWAgitFacilityBuildSupport : WWWData
{
	private string _baseURL = "content/guild/AgitFacilityBuildSupport/";

	public AgitFacilityBuildSupportParamInput _inputParam = new AgitFacilityBuildSupportParamInput();
	public AgitFacilityBuildSupportParamOutput _outputParam = new AgitFacilityBuildSupportParamOutput();

	public override void Req()
	{
		this._inputParam._userId = Global.Instance._GameData._userId;
		this._webFormat = WebConnector.getWebFormat(this._baseURL, this._inputParam, new WebConnector.WebResult(Ack), false, 3, true, string.Empty);

		base.Req();
	}

	public WWWParamOutput Ack(string jsonData)
	{
		this._outputParam = JsonUtility.FromJson<AgitFacilityBuildSupportParamOutput>(jsonData);
		// The same object as _outputParam, under a shorter name.
		AgitFacilityBuildSupportParamOutput outputParam = this._outputParam;

		if (this._outputParam._result != WWWData.STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return this._outputParam;
		}

		// The conversion comes before SetAgitInfo so the facility it receives already has
		// _timeActive.
		outputParam._data._timeActive = Util.gettimeof64bit(outputParam._data._timeActiveDouble);
		Global.Instance._GameData._agit.SetAgitInfo(outputParam._data);
		Global.Instance.GetInventory().changeItemListData(outputParam._itemList);

		// A character sent to the build is kept busy until the support ends.
		if (0 < outputParam._dataSupport._charIdx)
		{
			// Keyed by the facility's _idx, so each facility holds one supporter and a later
			// support overwrites it; a _charIdx of 0 or below leaves the map as it was.
			Global.Instance._GameData._agit._facilityBuildSupporterCharacterList[outputParam._data._idx] = outputParam._dataSupport._charIdx;
		}

		PopupManager.Instance.Close(PopupManager.PopupType.GuildAgitFacilityCharacter);
		PopupManager.Instance.Close(PopupManager.PopupType.GuildFacilityMaterialSupport);

		PopupGuildAgitFacility facilityScript = PopupManager.Instance.GetPopupScript<PopupGuildAgitFacility>(PopupManager.PopupType.GuildAgitFacility);
		if (facilityScript != null)
		{
			facilityScript.InitPopup(outputParam._data, outputParam._dataSupport);
		}

		GuildAgitScene agitScene = SceneDirector.GetCurScene() as GuildAgitScene;
		if (agitScene != null)
		{
			agitScene.UpdateFacilityState(outputParam._data._slot);
		}

		return this._outputParam;
	}
}
