/*
 * Toggles the lock on an event essence sanctum. On success the reply's items and essence data go
 * into the inventory. Then the world tile holding that essence and any open sanctum popup showing
 * it are refreshed. Three known states show a top message and are turned into success; other
 * failures are logged.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


//------------------------------------------------------------------------------ lockEventEssence 이벤트 정수의 안식처 토글
[System.Serializable]
public class LockEventEssenceParamInput : WWWParamInput
{
	public long _eventEssenceIdx;
};

[System.Serializable]
public class LockEventEssenceParamOutput : WWWParamOutput
{
    /// <summary>
    /// Essence state after the toggle. Its _idx picks the world to redraw and decides which open
    /// popups refresh.
    /// </summary>
    public NewEssenceData _essenceData = new NewEssenceData();
    public List<Item> _itemList = new List<Item>();
};

public class WWWLockEventEssence : WWWData
{
	string _baseURL = "content/eventEssence/lockEventEssence/";

	public LockEventEssenceParamInput _inputParam = new LockEventEssenceParamInput();
	public LockEventEssenceParamOutput _outputParam = new LockEventEssenceParamOutput();

	//------------------------------------------------------------------------------
	// Request HTTP
	//------------------------------------------------------------------------------
	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
		
		base.Req();
	}
	
	
	//------------------------------------------------------------------------------
	// Process response
	//------------------------------------------------------------------------------
	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<LockEventEssenceParamOutput>(response);

		if(_outputParam._result != WWWData.STATE.STATE_SUCCESS)
		{
			// The closed, full and determine states each show a short message and return success
			// without changing the inventory.
			if(_outputParam._result == WWWData.STATE.STATE_NEW_ESSENCE_ALREADY_CLOSED)	//정수의 안식처가 잠겨있음.
			{
				InstanceMsg.Instance.AddMsg(106421, InstanceMsg.Position.Top);
				
				_outputParam._result = global::WWWData.STATE.STATE_SUCCESS;
				return _outputParam;
			}
			else if(_outputParam._result == WWWData.STATE.STATE_NEW_ESSENCE_IS_FULL || _outputParam._result == WWWData.STATE.STATE_NEW_ESSENCE_DETERMINE)	//가용효율 최대치
			{
				InstanceMsg.Instance.AddMsg(106418, InstanceMsg.Position.Top);
				
				_outputParam._result = global::WWWData.STATE.STATE_SUCCESS;
				return _outputParam;
			}
			
			Log.Error("response content error");
			return _outputParam;
		}

		// Both the item changes and the new essence data are stored before any view is refreshed.
		Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);
		Global.Instance.GetInventory().SetEventEssence(_outputParam._essenceData);

		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		if(null != worldScene)
		{
			WorldManager wm = worldScene.GetWorldManager();
			if( null != wm)
			{
				// The world to redraw is found from the essence index in the reply, and is updated
				// by its world id.
				World world = Global.Instance.GetInventory().GetWorldByEventEssenceIdx(_outputParam._essenceData._idx);
				wm.UpdateWorldEventEssenceState(world._worldId);
			}
		}

		PopupEventSanctum popupScript = PopupManager.Instance.GetPopupScript<PopupEventSanctum>(PopupManager.PopupType.EventSanctum);
		// A popup refreshes only when it shows the same sanctum index as the reply, so a popup
		// open on another sanctum is left as it is.
		if(null != popupScript && _outputParam._essenceData._idx == popupScript._sanctumIdx)
		{
			popupScript.UpdateSanctumInfo();
			popupScript.UpdateLockReqForm();

		}

		// The invite popup gets the same two updates under the same index match.
		PopupInviteSanctum popupInviteSanctum = PopupManager.Instance.GetPopupScript<PopupInviteSanctum>(PopupManager.PopupType.InviteSanctum);
		if(null != popupInviteSanctum && _outputParam._essenceData._idx == popupInviteSanctum._sanctumIdx)
		{
			popupInviteSanctum.UpdateSanctumInfo();
			popupInviteSanctum.UpdateLockReqForm();			
		}
		
		
		return _outputParam;
	}
}
