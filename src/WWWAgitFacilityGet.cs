/*
 * Fetches one agit facility for the current user and applies the reply to shared Global game data
 * and the UI. Req fills the user id and registers Ack as the result callback before the base
 * request runs. Ack keeps the active-facility and build-supporter maps, both keyed by the facility
 * _idx, in step with the reply. It then stores the facility through SetAgitInfo and opens or
 * refreshes the facility popup and the agit scene. A list-update result skips all of that: only
 * the scene's AgitChangeInfo runs, and the caller sees STATE_SUCCESS.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class WWWAgitFacilityGet : WWWData
{
	private string _baseURL = "content/guild/AgitFacilityGet/";

	public AgitFacilityGetParamInput _inputParam = new AgitFacilityGetParamInput();
	public AgitFacilityGetParamOutput _outputParam = new AgitFacilityGetParamOutput();

	public override void Req()
	{
		this._inputParam._userId = Global.Instance._GameData._userId;
		this._webFormat = WebConnector.getWebFormat(this._baseURL, this._inputParam, new WebConnector.WebResult(Ack), false, 3, true, string.Empty);

		base.Req();
	}


	public WWWParamOutput Ack(string jsonData)
	{
		this._outputParam = JsonUtility.FromJson<AgitFacilityGetParamOutput>(jsonData);
		AgitFacilityGetParamOutput outputParam = this._outputParam;

		GuildAgitScene agitScene = SceneDirector.GetCurScene() as GuildAgitScene;

        // The list-update code is rewritten to STATE_SUCCESS so the caller gets a success result,
        // and no facility data from this reply is applied.
        if (this._outputParam._result == WWWData.STATE.STATE_AGIT_FACILITY_LIST_UPDATE)
        {
            if (agitScene != null)
                agitScene.AgitChangeInfo();

            this._outputParam._result = WWWData.STATE.STATE_SUCCESS;
            return this._outputParam;
        }

        if (this._outputParam._result != WWWData.STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return this._outputParam;
		}

		// This conversion must run before the active check below, which compares the converted
		// _timeActive against the clock.
		this._outputParam._data._timeActive = Util.gettimeof64bit(this._outputParam._data._timeActiveDouble);

		if (outputParam._data._isActive)
		{
			// A facility stays in the active map only while its time is at or after current UTC
			// plus nine hours. An existing key is left as it is, so its stored facility id is not
			// overwritten.
			if(outputParam._data._timeActive >= System.DateTime.UtcNow.AddHours(9))
			{
				if(!Global.Instance._GameData._agit._facilityActiveList.ContainsKey(outputParam._data._idx))
				{
					Global.Instance._GameData._agit._facilityActiveList.Add(outputParam._data._idx, outputParam._data._facilityId);
                }
            }	
			else
            {
				if (Global.Instance._GameData._agit._facilityActiveList.ContainsKey(outputParam._data._idx))
					Global.Instance._GameData._agit._facilityActiveList.Remove(outputParam._data._idx);
			}
		}
		else
		{
			if (Global.Instance._GameData._agit._facilityActiveList.ContainsKey(outputParam._data._idx))
				Global.Instance._GameData._agit._facilityActiveList.Remove(outputParam._data._idx);
		}

		// A supporter character index above zero is recorded under the facility _idx, and zero or
		// below drops any entry for that facility.
		if (0 < outputParam._dataSupport._charIdx)
		{
			if (!Global.Instance._GameData._agit._facilityBuildSupporterCharacterList.ContainsKey(outputParam._data._idx))
			{
				Global.Instance._GameData._agit._facilityBuildSupporterCharacterList.Add(outputParam._data._idx, outputParam._dataSupport._charIdx);
			}
		}
		else
		{
			if (Global.Instance._GameData._agit._facilityBuildSupporterCharacterList.ContainsKey(outputParam._data._idx))
				Global.Instance._GameData._agit._facilityBuildSupporterCharacterList.Remove(outputParam._data._idx);
		}

		Global.Instance._GameData._agit.SetAgitInfo(outputParam._data);
		PopupGuildAgitFacility facilityScript = PopupManager.Instance.GetPopupScript<PopupGuildAgitFacility>(PopupManager.PopupType.GuildAgitFacility);
		// An open popup is re-initialised in place and its refresh flag cleared; otherwise a new
		// popup is shown and initialised.
		if (facilityScript != null)
		{
			facilityScript.InitPopup(outputParam._data, outputParam._dataSupport);
			facilityScript._isRefresh = false;
		}
		else
		{
			facilityScript = PopupManager.Instance.Show<PopupGuildAgitFacility>(PopupManager.PopupType.GuildAgitFacility, Define.PopupAnimation.Open, true);
			facilityScript.InitPopup(outputParam._data, outputParam._dataSupport);
		}

		if (agitScene != null)
		{
			agitScene.UpdateFacilityState(outputParam._data._slot);
			agitScene.UpdateAgitSkillBuff();
		}

		return this._outputParam;
	}
}
