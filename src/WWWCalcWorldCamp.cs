/*
 * Recalculates a world camp and the world it sits in, then refreshes the camp views. Ack converts
 * the camp's time fields and stores the camp. It then converts three world timestamps from epoch
 * milliseconds and stores the world. Finally it updates the camp info popup and the world scene's
 * search report.
 */
using UnityEngine;
using System;

public class CalcWorldCampParamInput : WWWParamInput
{
	public long _campIdx = 0;
	public int _campId = 0;
	public int _worldId = 0;
}

public class CalcWorldCampParamOutput : WWWParamOutput
{
	public WorldCamp _camp = new WorldCamp ();
	public GetWorldPramOutPutData _data = new GetWorldPramOutPutData ();
}

public class WWWCalcWorldCamp : WWWData
{
	string _baseURL = "content/camp/calcCamp/";
	public CalcWorldCampParamInput _inputParam = new CalcWorldCampParamInput ();
	public CalcWorldCampParamOutput _outputParam = new CalcWorldCampParamOutput ();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
		base.Req();
	}

	public WWWParamOutput Ack( string response )
	{
		_outputParam = JsonUtility.FromJson<CalcWorldCampParamOutput> (response);

		if( _outputParam._result != STATE.STATE_SUCCESS )
		{
			Log.Error("response content error");
			return _outputParam;
		}

		
		// Called before SetCampData, so whatever it sets on the camp is in place when the camp is
		// stored.
		_outputParam._camp.ToDateTimeMebers();

		Global.Instance.GetInventory().SetCampData(_outputParam._camp);

		// Server times are milliseconds added to the epoch base in the code, and values below 1
		// give default(DateTime), which marks the time as unset. For example, 86400000 becomes one
		// day after the base, and 0 stays unset.
		_outputParam._data._findDungeonLimit = _outputParam._data._findDungeonLimitDouble < 1.0f ? new DateTime() :  new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findDungeonLimitDouble);
		_outputParam._data._findMonsterLimit = _outputParam._data._findMonsterLimitDouble < 1.0f ? new DateTime() :  new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findMonsterLimitDouble);
		_outputParam._data._findEssenceUpdate = _outputParam._data._findEssenceUpdateDouble < 1.0f ? new DateTime() :  new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findEssenceUpdateDouble);

		// The three conversions must come first, so the stored world data carries the DateTime
		// limits rather than defaults.
		Global.Instance._GameData._inventory.SetWorld(_outputParam._data);

		// 캠프정보 팝업이 있다면
		PopupCampInfo _campInfoPopup = PopupManager.Instance.GetPopupScript<PopupCampInfo> (PopupManager.PopupType.CampInfo);
		if (null != _campInfoPopup) 
		{
			_campInfoPopup.UpdatePopup ();
		}


		// The search report refreshes only when the world scene is current; in other scenes only
		// the popup above updates.
		WorldScene world = SceneDirector.GetCurScene() as WorldScene;
		if (world != null) 
		{
			world._globalMenu.UpdateSearchReport();
		}


		return _outputParam;
	}
}
