/*
 * Loads the busy build supporters of the player's guild hideout and rebuilds the
 * facility-to-character map from the reply's two parallel lists.
 */
using UnityEngine;

/// <summary>
/// Loads which of the player's characters are busy supporting hideout builds.
/// </summary>
public class WWWAgitFacilityBuildSupporterGet : WWWData
{
	private string _baseURL = "content/guild/AgitFacilityBuildSupporterGet/";

	public AgitFacilityBuildSupporterGetParamInput _inputParam = new AgitFacilityBuildSupporterGetParamInput();
	public AgitFacilityBuildSupporterGetParamOutput _outputParam = new AgitFacilityBuildSupporterGetParamOutput();

	public override void Req()
	{
		this._inputParam._userId = Global.Instance._GameData._userId;
		this._inputParam._guildId = Global.Instance._GameData._guildId;
		this._webFormat = WebConnector.getWebFormat(this._baseURL, this._inputParam, new WebConnector.WebResult(Ack), false, 3, true, string.Empty);

		base.Req();
	}

	public WWWParamOutput Ack(string jsonData)
	{
		this._outputParam = JsonUtility.FromJson<AgitFacilityBuildSupporterGetParamOutput>(jsonData);

		if (this._outputParam._result != WWWData.STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return this._outputParam;
		}

		// Cleared first, so supporters missing from the reply no longer count as busy and an empty
		// reply leaves the map empty.
		Global.Instance._GameData._agit._facilityBuildSupporterCharacterList.Clear();
		// Pairs run to the end of the shorter list, e.g. 3 facility indexes and 2 character
		// indexes store 2 entries; a repeated facility index keeps the later character.
		for (int i = 0; i < this._outputParam._facilityIdxList.Count && i < this._outputParam._charIdxList.Count; ++i)
		{
			Global.Instance._GameData._agit._facilityBuildSupporterCharacterList[this._outputParam._facilityIdxList[i]] = this._outputParam._charIdxList[i];
		}

		return this._outputParam;
	}
}
