/*
 * Requests a facility rotation and, on success, stores the server's direction byte on the
 * inventory facility at the returned slot, then asks an open TownScene to redraw that slot.
 */
using UnityEngine;

public class RotateFacilityParamParamInput : WWWParamInput
{
	public int _facilityId;
	public short _slot;
}

public class RotateFacilityParamParamOutput : WWWParamOutput
{
	public int _facilityId;
	public short _slot;
	public byte _direction;
}

public class WWWFacilityRotate : WWWData
{
	string _baseURL = "content/town/rotateFacility/";

	public RotateFacilityParamParamInput _inputParam = new RotateFacilityParamParamInput();
	public RotateFacilityParamParamOutput _outputParam = new RotateFacilityParamParamOutput();

	public WWWFacilityRotate() {}
	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<RotateFacilityParamParamOutput>(response);

		if(_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// The slot and direction come from the reply, not from _inputParam, so the stored state
		// matches what the server applied.
		Town town = Global.Instance.GetInventory().GetTownFacility(_outputParam._slot);
		town._direction = _outputParam._direction;
		
		TownScene _townScene = SceneDirector.GetCurScene() as TownScene;
		if(_townScene != null)
		{
			_townScene.FacilityRotate(_outputParam._slot);
		}
		
		return _outputParam;
	}
}
