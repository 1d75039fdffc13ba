/*
 * Asks the server to run scheduled calculations for a city and applies the results according to
 * the current scene. In the world scene it stores city info when _isCalc is set, stores guardposts
 * and refreshes the world map popup. In the other-world scene it also stores fortresses and tiles,
 * then refreshes town, tile and watch house views. In any other scene nothing is stored, but the
 * fortress mission progress is still sent.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CalcScheduleParamInput : WWWParamInput
{
	public int _worldId = 0;
	public int _cityId = 0;

	public long _cityIdx = 0;
}

public class CalcScheduleParamOutput : WWWParamOutput
{
	/// <summary>
	/// Set by the server when a city calculation took place; only then is _cityInfo written to
	/// inventory.
	/// </summary>
	public bool _isCalc = false;
	public CityInfoData _cityInfo = new CityInfoData();
	public List<GuardpostPramOutPutData> _guardpostList = new List<GuardpostPramOutPutData>();
	public List<TilePramOutPutData> _tileList = new List<TilePramOutPutData>();
	public List<FortressData> _fortList = new List<FortressData>();
}

public class WWWCalcSchedule : WWWData
{
	string _baseURL = "content/otherworld/CalcSchedule/";
	public CalcScheduleParamInput _inputParam = new CalcScheduleParamInput();
	public CalcScheduleParamOutput _outputParam = new CalcScheduleParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
		base.Req();
	}

	public WWWParamOutput Ack(string res)
	{
		_outputParam = JsonUtility.FromJson<CalcScheduleParamOutput> (res);
		var output = _outputParam;

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		SceneBase curSceneBase = SceneDirector.GetCurScene();
		if (curSceneBase is WorldScene)
		{
			WorldScene world = curSceneBase as WorldScene;

			// When _isCalc is false the city info is not stored, yet its _worldId still feeds the
			// world map update below.
			if (output._isCalc) {
				Global.Instance.GetInventory().SetCityInfo (output._cityInfo);
				world.UpdateOtherWorldNew ();
			}
				
			foreach (GuardpostPramOutPutData guardpostData in output._guardpostList) {
				Global.Instance.GetInventory ().SetGuardPost (guardpostData);
			}

			// Runs after every guardpost is stored, so the check sees the new data.
			UnionManager.Instance.CheckGuardPostCount ();

			PopupWorldMap worldMapPopup = PopupManager.Instance.GetPopupScript<PopupWorldMap> (PopupManager.PopupType.WorldMap);
			if (worldMapPopup != null)
				worldMapPopup.UpdateNew (output._cityInfo._worldId);
		}
		else if (curSceneBase is OtherWorldScene)
		{
			OtherWorldScene curWorld = curSceneBase as OtherWorldScene;

			if (output._isCalc) {
				Global.Instance.GetInventory().SetCityInfo (output._cityInfo);
			}

			foreach (GuardpostPramOutPutData guardpostData in output._guardpostList) {
				Global.Instance.GetInventory().SetGuardPost (guardpostData);
			}

			UnionManager.Instance.CheckGuardPostCount ();

			// Fortresses and tiles are stored only in this scene branch.
			foreach (FortressData fortressData in output._fortList) {
				Global.Instance.GetInventory ().SetFortress (fortressData);
			}

			// other world 
			foreach (TilePramOutPutData tileData in output._tileList) {
				Global.Instance.GetInventory().SetOtherWorldTile(tileData);
			}

			// Town and tile states are refreshed only after all fortress and tile data above is
			// stored.
			OtherWorldManager worldManager = curWorld.GetOtherWorldManager();
			worldManager.UpdateTownState();
			worldManager.UpdateWorldState(-1);

			PopupWatchHouse watchHousePopup = PopupManager.Instance.GetPopupScript<PopupWatchHouse>(PopupManager.PopupType.WatchHouse);
			if (watchHousePopup != null)
				watchHousePopup.UpdateInfo();

		}
			
		// Sent in every scene, counting the fortresses in the reply even when no branch stored
		// them. For example, three returned fortresses report 3.
		if (output._fortList.Count > 0)
			WWWMissionProgress.SendProgress (DesignMission.Condition.Fortress_Find, output._fortList.Count);


		return _outputParam;
	}

	public override bool isIndicator ()
	{
		return false;
	}

}
