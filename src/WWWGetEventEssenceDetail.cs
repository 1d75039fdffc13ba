/*
 * Loads one event essence's detail from the server and shows the matching sanctum popup. Req sends
 * the user id together with the user ids already cached for the essence index, and the same skip
 * list is handed back to the invite data store in Ack. On success Ack stores the essence in the
 * inventory, merges the returned users and opens a popup chosen by _essenceState. It then works
 * out whether the next production is already due and, if so, starts a WWWCalcEventEssence request.
 * Failures are logged and returned without touching game state.
 */
using UnityEngine;
using System;

public class WWWGetEventEssenceDetail : WWWData
{
	/// <summary>
	/// Returned by isIndicator, so no indicator is shown unless a caller sets this true before Req.
	/// </summary>
	public bool isCreateIndicator = false;

	private string _baseURL = "content/eventEssence/getEventEssenceDetail/";
	public GetEventEssenceDetailParamInput _inputParam = new GetEventEssenceDetailParamInput();
	public GetEventEssenceDetailParamOutput _outputParam = new GetEventEssenceDetailParamOutput();

	public override void Req() {
		_inputParam._userId = Global.Instance._GameData._userId;
        // Fills _skipUserIdList from the cache for _eventEssenceIdx, so the caller must set the
        // index before Req.
        Global.Instance._GameData._inviteEssenceUserData.FindExistUserIdList(this._inputParam._eventEssenceIdx, ref this._inputParam._skipUserIdList);
		_webFormat = WebConnector.getWebFormat( _baseURL, _inputParam, new WebConnector.WebResult( Ack ) );

		// 베이스 호출
		base.Req();
	}

	public WWWParamOutput Ack( string response )
	{
		_outputParam = JsonUtility.FromJson<GetEventEssenceDetailParamOutput>( response );
		if ( _outputParam._result != STATE.STATE_SUCCESS )
		{
			Log.Error( "response content error" );

			return _outputParam;
		}

		// Read from the parsed response; its essence id, make count and last produce time drive
		// the timer check below.
		NewEssenceData prevData = _outputParam._essenceData;

		Global.Instance.GetInventory().SetEventEssence(_outputParam._essenceData);

        Global.Instance._GameData._inviteEssenceUserData.Add(_outputParam._userList, _inputParam._skipUserIdList);

		// State 1 opens the production popup with the whole response, 2 the occupy popup with only
		// the index, 3 the invite popup; any other state opens none.
		if(_outputParam._essenceData._essenceState == 1)
		{
			PopupEventSanctum popupEventSanctum = PopupManager.Instance.Show<PopupEventSanctum>( PopupManager.PopupType.EventSanctum );
			popupEventSanctum.InitPopup(_outputParam);
		}
		else if(_outputParam._essenceData._essenceState == 2)
		{
			PopupInviteSanctumOccupy popupInviteSanctum = PopupManager.Instance.Show<PopupInviteSanctumOccupy>( PopupManager.PopupType.InviteSanctumOccupy );
			popupInviteSanctum.InitPopup(_outputParam._eventEssenceIdx);
		}
		else if(_outputParam._essenceData._essenceState == 3)
		{
			PopupInviteSanctum popupInviteSanctum = PopupManager.Instance.Show<PopupInviteSanctum>( PopupManager.PopupType.InviteSanctum );
			popupInviteSanctum.InitPopup(_outputParam);
		}

		int needTime1 = 0;
		int needTime2 = 0;
		// The time table follows the same state: the production table for 1, the invite table for
		// 2 and 3; other states leave both times at 0.
		if(_outputParam._essenceData._essenceState == 1)
		{
			DesignEventEssenceProduction eventEssenceData = TableManager.Instance.getEventEssenceProduction(prevData._essenceId);
			needTime1 = eventEssenceData._makeFirstTime;
			needTime2 = eventEssenceData._makeTime;
		}
		else if(_outputParam._essenceData._essenceState == 2 ||
				_outputParam._essenceData._essenceState == 3)
		{
			DesignEventEssenceInvite eventEssenceData = TableManager.Instance.getEventEssenceInvite(prevData._essenceId);
			needTime1 = eventEssenceData._makeFirstTime;
			needTime2 = eventEssenceData._makeTime;
		}
		
		TimeSpan t;
		// The first production waits _makeFirstTime minutes and later ones _makeTime, counted from
		// _lastProduceTime against UTC shifted nine hours ahead. Example: last produce 12:00 with
		// make count 0 and a first time of 30 is due at 12:30, so at 12:40 t is minus ten minutes.
		if(prevData._makeCount == 0)
		{
			t = prevData._lastProduceTime.AddMinutes(needTime1) - DateTime.UtcNow.AddHours(9);
		}
		else
		{
			t = prevData._lastProduceTime.AddMinutes(needTime2) - DateTime.UtcNow.AddHours(9);
		}

		// A due or overdue timer asks the server to settle the essence at once and requests detail
		// data back.
		if(t.TotalSeconds <= 0f)
		{
			WWWCalcEventEssence www = WebConnector.Instance.Add<WWWCalcEventEssence>();
			www._inputParam._eventEssenceIdx = _outputParam._eventEssenceIdx;
			www._inputParam._isDetailData = true;
			www.Req();
		}
		
		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		if(null != worldScene)
		{
			worldScene.UpdateEssenceCount();
		}
		
		return _outputParam;
	}

	public override bool isIndicator()
	{
		return isCreateIndicator;
	}
}
