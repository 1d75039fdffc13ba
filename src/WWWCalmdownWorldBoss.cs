/*
 * Sends a request to calm a world boss and applies the reply. On success Ack closes the find
 * monster popup and converts the world's three epoch-millisecond timestamps. It then stores the
 * world and the new gold balance. Last, it refreshes the world scene's top info and the search
 * report popup.
 */
using UnityEngine;
using System;

public class CalmdownWorldBossParamInput : WWWParamInput
{
	public long _bossIdx = 0;
	public int _bossId = 0;
	public long _worldIdx = 0;
	public int _worldId = 0;
}

public class CalmdownWorldBossParamOutput : WWWParamOutput
{
	/// <summary>
	/// The user's full gold balance after the action, written straight over the local value.
	/// </summary>
	public long _gold = 0;
	public GetWorldPramOutPutData _data = new GetWorldPramOutPutData ();
}

public class WWWCalmdownWorldBoss : WWWData
{
	string _baseURL = "content/world/CalmdownWorldBoss/";
	public CalmdownWorldBossParamInput _inputParam = new CalmdownWorldBossParamInput ();
	public CalmdownWorldBossParamOutput _outputParam = new CalmdownWorldBossParamOutput ();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
		base.Req();
	}

	public WWWParamOutput Ack( string response )
	{
		_outputParam = JsonUtility.FromJson<CalmdownWorldBossParamOutput> (response);

		if( _outputParam._result != STATE.STATE_SUCCESS )
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// Closed only on success; a failed reply returns above and leaves the popup open.
		PopupManager.Instance.Close (PopupManager.PopupType.FindMonster, Define.PopupAnimation.Close);

		// Values below 1 ms mean unset and give default(DateTime). Other values add to the epoch
		// base; for example, 1500 gives the base plus 1.5 seconds.
		_outputParam._data._findDungeonLimit = _outputParam._data._findDungeonLimitDouble < 1.0f ? new DateTime() :  new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findDungeonLimitDouble);
		_outputParam._data._findMonsterLimit = _outputParam._data._findMonsterLimitDouble < 1.0f ? new DateTime() :  new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findMonsterLimitDouble);
		_outputParam._data._findEssenceUpdate = _outputParam._data._findEssenceUpdateDouble < 1.0f ? new DateTime() :  new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findEssenceUpdateDouble);

		Global.Instance.GetInventory().SetWorld(_outputParam._data);
		
		// Gold is replaced with the server value, not adjusted, and is set before the top info
		// refresh below reads it.
		Global.Instance._GameData._gold = _outputParam._gold;

		WorldScene world = SceneDirector.GetCurScene() as WorldScene;
		if (world != null)
		{
			world.UpdateTopInfo ();
		}

		// The report refresh runs in any scene if the popup is open.
		PopupSearchReport popupSearchReport = PopupManager.Instance.GetPopupScript<PopupSearchReport> (PopupManager.PopupType.SearchReport);
		if (null != popupSearchReport) 
		{
			popupSearchReport.UpdateReportState ();
		}

		return _outputParam;
	}
}
