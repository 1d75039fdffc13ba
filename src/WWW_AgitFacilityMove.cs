/*
 * Sends a facility move or rotate for the guild agit and, on success, mirrors the change into the
 * locally cached facility data and the current agit scene. Ack reads the slots from _inputParam,
 * so that request object must stay unchanged until the reply arrives. Local data is only updated
 * when the agit scene is the current scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class AgitFacilityMoveParamInput : WWWParamInput
{
	public int _guildId;
	public short _beforeSlot;
	public short _afterSlot;
	public byte _direction;
}

public class AgitFacilityMoveParamOutput : WWWParamOutput
{
}

public class WWWAgitFacilityMove : WWWData
{
	private string _baseURL = "content/guild/AgitFacilityMove/";

	public AgitFacilityMoveParamInput _inputParam = new AgitFacilityMoveParamInput();
	public AgitFacilityMoveParamOutput _outputParam = new AgitFacilityMoveParamOutput();

	public override void Req()
	{
		this._inputParam._userId = Global.Instance._GameData._userId;
		this._webFormat = WebConnector.getWebFormat(this._baseURL, this._inputParam, new WebConnector.WebResult(Ack), false, 3, true, string.Empty);

		base.Req();
	}


	public WWWParamOutput Ack(string jsonData)
	{
		this._outputParam = JsonUtility.FromJson<AgitFacilityMoveParamOutput>(jsonData);
		AgitFacilityMoveParamInput inputParam = this._inputParam;

		if (this._outputParam._result != WWWData.STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return this._outputParam;
		}

		GuildAgitScene agitScene = SceneDirector.GetCurScene() as GuildAgitScene;
		if (agitScene != null)
		{
			// An _afterSlot of 0 means rotate in place: direction 0 becomes 1, and any other
			// value, such as 1 or 2, becomes 0.
			if (inputParam._afterSlot == 0)
			{
				AgitFacilityPramOutPutData data = Global.Instance._GameData._agit.GetFacility(inputParam._beforeSlot);
				data._direction = data._direction == 0 ? (byte)1 : (byte)0;
				agitScene.FacilityRotate(inputParam._beforeSlot);
				return this._outputParam;
			}

			AgitFacilityPramOutPutData beforeData = Global.Instance._GameData._agit.GetFacility(inputParam._beforeSlot);
			AgitFacilityPramOutPutData afterData = Global.Instance._GameData._agit.GetFacility(inputParam._afterSlot);

			// The two slots are swapped. For example, before 3 and after 5 with a facility at 5
			// gives changed slots [5, 3], while an empty slot 5 gives [5] only.
			beforeData._slot = inputParam._afterSlot;

			if (afterData != null)
				afterData._slot = inputParam._beforeSlot;

			agitScene.UpdateFacilityList();

			List<short> changeIdxList = new List<short>();
			changeIdxList.Add(inputParam._afterSlot);
			if (afterData != null)
				changeIdxList.Add(inputParam._beforeSlot);

			agitScene.FacilityMove(changeIdxList);
		}

		return this._outputParam;
	}
}
