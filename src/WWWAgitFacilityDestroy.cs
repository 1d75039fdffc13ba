/*
 * Removes a facility from the guild hideout; on success it goes through RemoveFacility together
 * with its active and supporter entries, the facility popup closes and a present hideout scene
 * redraws its facility list and skill buff.
 */
using UnityEngine;

/// <summary>
/// Removes a facility (an expired one, or by the owner's choice) from the guild hideout.
/// </summary>
public class WWWAgitFacilityDestroy : WWWData
{
	private string _baseURL = "content/guild/AgitFacilityDestroy/";

	public AgitFacilityDestroyParamInput _inputParam = new AgitFacilityDestroyParamInput();
	public AgitFacilityDestroyParamOutput _outputParam = new AgitFacilityDestroyParamOutput();

	public override void Req()
	{
		this._inputParam._userId = Global.Instance._GameData._userId;
		this._webFormat = WebConnector.getWebFormat(this._baseURL, this._inputParam, new WebConnector.WebResult(Ack), false, 3, true, string.Empty);

		base.Req();
	}

	public WWWParamOutput Ack(string jsonData)
	{
		this._outputParam = JsonUtility.FromJson<AgitFacilityDestroyParamOutput>(jsonData);

		if (this._outputParam._result != WWWData.STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return this._outputParam;
		}

		Agit agit = Global.Instance._GameData._agit;
		// The index is taken from this request's own _inputParam, not from the reply.
		agit.RemoveFacility(this._inputParam._idx);
		agit._facilityActiveList.Remove(this._inputParam._idx);
		// All three entries share the same _idx, and all are removed before the popup closes and
		// the scene refreshes below.
		agit._facilityBuildSupporterCharacterList.Remove(this._inputParam._idx);

		PopupManager.Instance.Close(PopupManager.PopupType.GuildAgitFacility);

		GuildAgitScene agitScene = SceneDirector.GetCurScene() as GuildAgitScene;
		if (agitScene != null)
		{
			agitScene.UpdateFacilityList();
			agitScene.UpdateAgitSkillBuff();
		}

		return this._outputParam;
	}
}
