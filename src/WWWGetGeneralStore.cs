/*
 * Loads or closes the general store offer and refreshes the world scene around it. The
 * parameterless Req always asks for Get, while Req(type) can send Leave. On success Ack replaces
 * the inventory's store data with the reply and converts its start and end strings to DateTime. A
 * Leave reply also logs a retention event, closes the store popup and reports mission progress.
 * Both types then re-run the world scene's dungeon and store checks.
 */
using UnityEngine;
using System;

public class GetGeneralStoreParamInput : WWWParamInput
{
	public enum eType
	{
		Get = 0,	// 가져오기
		Leave = 1,	// 알림창나감
	}

	public eType	_type;
}

public class GetGeneralStoreParamOutput : WWWParamOutput
{
	public GeneralStore _generalStoreData	= new GeneralStore();
}


public class WWWGetGeneralStore : WWWData
{
	private string _baseURL = "content/item/getGeneralStore/";
	public GetGeneralStoreParamInput _inputParam = new GetGeneralStoreParamInput();
	public GetGeneralStoreParamOutput _outputParam = new GetGeneralStoreParamOutput();
	
	public override void Req() 
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		// Always Get; use the overload below to send Leave.
		_inputParam._type = GetGeneralStoreParamInput.eType.Get;
		_webFormat = WebConnector.getWebFormat( _baseURL, _inputParam, new WebConnector.WebResult( Ack ) );
		
		// 베이스 호출
		base.Req();
	}

	public void Req(GetGeneralStoreParamInput.eType type) 
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		_inputParam._type = type;
		_webFormat = WebConnector.getWebFormat( _baseURL, _inputParam, new WebConnector.WebResult( Ack ) );
		
		// 베이스 호출
		base.Req();
	}
	
	public WWWParamOutput Ack( string response )
	{
		_outputParam = JsonUtility.FromJson<GetGeneralStoreParamOutput>( response );
		if ( _outputParam._result != STATE.STATE_SUCCESS )
		{
			Log.Error("response content error");
			
			return _outputParam;
		}

		// Only successful Leave requests are logged for retention analytics.
		if (_inputParam._type == GetGeneralStoreParamInput.eType.Leave)
		{
			AnalyticsIntegration.Instance.LogRetention("generalstore_leave");
		}

		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		
		// 데이타 셋팅
		Global.Instance._GameData._inventory._generalStore = _outputParam._generalStoreData;
		// Convert.ToDateTime parses with the current culture and throws FormatException on
		// unreadable text, which would stop Ack before the popup and scene updates.
		Global.Instance._GameData._inventory._generalStore._startTime = System.Convert.ToDateTime(Global.Instance._GameData._inventory._generalStore._strStartTime);
		Global.Instance._GameData._inventory._generalStore._endTime = System.Convert.ToDateTime(Global.Instance._GameData._inventory._generalStore._strEndTime);

		if (_inputParam._type == GetGeneralStoreParamInput.eType.Leave)
		{
			// 알림창이 켜져있을 경우 알림창을 끈다.
			GameObject popup = PopupManager.Instance.GetPopup( PopupManager.PopupType.GeneralStore );
			if( null != popup )
			{
				PopupGeneralStore storeTimerPopup = popup.gameObject.GetComponent<PopupGeneralStore>();
				if( null != storeTimerPopup )
				{
					storeTimerPopup.recvLeave();
				}
			}
        
			// Leave also reports progress for the general store leave mission condition.
			WWWMissionProgress.SendProgress(DesignMission.Condition.GeneralStore_Leave);
		}

		// Runs for both types after the new store times are stored, so the scene checks read the
		// updated data.
		if(null != worldScene)
		{
			worldScene.CheckDungeonEvent();
			worldScene.CheckGeneralStore();
		}

		return _outputParam;
	}
}
