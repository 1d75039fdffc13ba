/*
 * Sends a facility move between two town slots. On success it writes the returned facility records
 * into the inventory and passes an open TownScene the list of slots that changed.
 */
using System.Collections.Generic;
using UnityEngine;

public class MoveFacilityParamParamInput : WWWParamInput
{
	public short _beforeSlot;
	public short _afterSlot;
}

public class MoveFacilityParamParamOutput : WWWParamOutput
{
    public GetTownPramOutPutData _beforeData = new GetTownPramOutPutData();
    public GetTownPramOutPutData _afterData = new GetTownPramOutPutData();
}

public class WWWFacilityMove : WWWData
{
	string _baseURL = "content/town/moveFacility/";

	public MoveFacilityParamParamInput _inputParam = new MoveFacilityParamParamInput();
	public MoveFacilityParamParamOutput _outputParam = new MoveFacilityParamParamOutput();

	public WWWFacilityMove() {}
	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<MoveFacilityParamParamOutput>(response);

		if(_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

        // An _idx above zero means the reply carries a facility record for the before slot; with
        // zero, only the after record is written.
        if ( _outputParam._beforeData._idx > 0 )
        {
            Global.Instance.GetInventory().SetTown(_outputParam._beforeData);
        }

		Global.Instance.GetInventory().SetTown(_outputParam._afterData);

		TownScene _townScene = SceneDirector.GetCurScene() as TownScene;
		if(_townScene != null)
		{
			_townScene.UpdateFacilityList();
            // The list is built before-then-after: a reply with a before record gives [beforeSlot,
            // afterSlot], and one without gives just [afterSlot].
            List<short> _listSlotInfo = new List<short>();
            
            if (_outputParam._beforeData._idx > 0 )
            {
                _listSlotInfo.Add(_outputParam._beforeData._slot);
            }

            _listSlotInfo.Add(_outputParam._afterData._slot);

            _townScene.FacilityMove(_listSlotInfo);
		}
		
		return _outputParam;
	}
}
