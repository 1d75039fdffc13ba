/*
 * Toggles the lock on a new essence sanctum. It follows the same steps as the event essence
 * handler but works with other-world tiles and the sanctum popup. On success the reply's items and
 * essence data are stored, then the tile holding the sanctum and an open sanctum popup showing it
 * are refreshed. The known closed, full and determine states show a message and are returned as
 * success.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//------------------------------------------------------------------------------ lockNewEssence 신규 정수의 안식처 토글
[System.Serializable]
public class LockNewEssenceParamInput : WWWParamInput
{
	public long _newEssenceIdx;
};

[System.Serializable]
public class LockNewEssenceParamOutput : WWWParamOutput
{
    public NewEssenceData _essenceData = new NewEssenceData();
    public List<Item> _itemList = new List<Item>();
};

public class WWWLockNewEssence : WWWData
{
	string _baseURL = "content/newEssence/lockNewEssence/";

	public LockNewEssenceParamInput _inputParam = new LockNewEssenceParamInput();
	public LockNewEssenceParamOutput _outputParam = new LockNewEssenceParamOutput();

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
		_outputParam = JsonUtility.FromJson<LockNewEssenceParamOutput>(response);

		if(_outputParam._result != WWWData.STATE.STATE_SUCCESS)
		{
			if(_outputParam._result == WWWData.STATE.STATE_NEW_ESSENCE_ALREADY_CLOSED)	//정수의 안식처가 잠겨있음.
			{
				// The closed state uses its own message id here, different from the one in the
				// event essence handler.
				InstanceMsg.Instance.AddMsg(106419, InstanceMsg.Position.Top);
				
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

		// The inventory is updated before any view is refreshed.
		Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);
		Global.Instance.GetInventory().SetNewEssence(_outputParam._essenceData);

		// Only when the current scene is an other-world scene is the tile found by its sanctum
		// index and redrawn by its tile id.
		OtherWorldScene otherWorldScene = SceneDirector.GetCurScene() as OtherWorldScene;
		if(null != otherWorldScene)
		{
			OtherWorldManager otherWorldManager = otherWorldScene.GetOtherWorldManager();
			OtherWorldTile ot = Global.Instance.GetInventory().GetOtherWorldBySanctumIdx(_outputParam._essenceData._idx);
			otherWorldManager.UpdateWorldState(ot._tileId);
		}

		PopupSanctum popupScript = PopupManager.Instance.GetPopupScript<PopupSanctum>(PopupManager.PopupType.Sanctum);
		// The sanctum popup refreshes only if it shows the sanctum whose index came back in the
		// reply.
		if(null != popupScript && _outputParam._essenceData._idx == popupScript._sanctumIdx)
		{
			popupScript.UpdateSanctumInfo();
			popupScript.UpdateLockReqForm();
		}
		
		return _outputParam;
	}
}
