/*
 * Recalculates an event essence and merges its participant list into local data. Req first fills
 * the skip list with user ids already stored for this essence, so the request carries them. Ack
 * stores the essence, adds the returned users along with that same skip list, and refreshes the
 * world marker. It also updates the event or invite sanctum popup when that popup shows this
 * essence and detail data was requested. InitDataLoad queues a fresh instance with detail data
 * off.
 */
using UnityEngine;
using System.Collections.Generic;

public class CalcEventEssenceParamInput : WWWParamInput
{
	public long _eventEssenceIdx = 0;

	public bool _isDetailData = false;
	public List<int> _skipUserIdList = new List<int>();
}

public class CalcEventEssenceParamOutput : WWWParamOutput
{
	public List<NewEssenceUserDetail> _userList;
	public NewEssenceData _essenceData = new NewEssenceData ();
}

public class WWWCalcEventEssence : WWWData
{
	string _baseURL = "content/eventEssence/calcEventEssence/";
	public CalcEventEssenceParamInput _inputParam = new CalcEventEssenceParamInput ();
	public CalcEventEssenceParamOutput _outputParam = new CalcEventEssenceParamOutput ();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		// The list is passed by ref, so the list on the input object is the one sent and later
		// reused in Ack.
		Global.Instance._GameData._inviteEssenceUserData.FindExistUserIdList (_inputParam._eventEssenceIdx, ref _inputParam._skipUserIdList);

		_webFormat = WebConnector.getWebFormat( _baseURL, _inputParam, Ack );
		base.Req();
	}

	public WWWParamOutput Ack( string response )
	{
		_outputParam = JsonUtility.FromJson<CalcEventEssenceParamOutput> (response);

		if( _outputParam._result != STATE.STATE_SUCCESS )
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// A null essence block ends processing after a success result, without touching inventory
		// or any view.
		if( null == _outputParam._essenceData )
			return _outputParam;

			
		Global.Instance.GetInventory().SetEventEssence( _outputParam._essenceData );
		// The skip list given here is the one filled in Req, so known users and the newly returned
		// ones are handled together.
		Global.Instance._GameData._inviteEssenceUserData.Add( _outputParam._userList, _inputParam._skipUserIdList );

		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		if( null != worldScene )
		{
			WorldManager worldManager = worldScene.GetWorldManager();
			if( null != worldManager )
			{
				World world = Global.Instance.GetInventory().GetWorldByEventEssenceIdx( _outputParam._essenceData._idx );
				if( null != world ) 
				{
					worldManager.UpdateWorldEventEssenceState( world._worldId );
				}
			}
		}

		PopupEventSanctum eventSanctum = PopupManager.Instance.GetPopupScript<PopupEventSanctum> (PopupManager.PopupType.EventSanctum);
		if (null != eventSanctum) 
		{
			// Popups refresh only for requests made with _isDetailData set; summary requests such
			// as InitDataLoad's leave them unchanged.
			if (eventSanctum._sanctumIdx == _outputParam._essenceData._idx && true == _inputParam._isDetailData) 
			{
				eventSanctum.UpdateSanctumInfo (_outputParam._userList);
			}
		}

		PopupInviteSanctum inviteSanctum = PopupManager.Instance.GetPopupScript<PopupInviteSanctum> (PopupManager.PopupType.InviteSanctum);
		if (null != inviteSanctum) 
		{
			if (inviteSanctum._sanctumIdx == _outputParam._essenceData._idx && true == _inputParam._isDetailData) 
			{
				inviteSanctum.UpdateSanctumInfo (_outputParam._userList);
			}
		}
		

		return _outputParam;
	}

	public override bool isIndicator ()
	{
		return false;
	}

	/// <summary>
	/// Creates and sends a separate request through WebConnector rather than this instance, so this
	/// object's own fields stay unchanged.
	/// </summary>
	public void InitDataLoad( long eventEssenceIdx )
	{
		WWWCalcEventEssence www = WebConnector.Instance.Add<WWWCalcEventEssence>();
		www._inputParam._eventEssenceIdx = eventEssenceIdx;
		www._inputParam._isDetailData = false;
		www.Req ();
	}
}
