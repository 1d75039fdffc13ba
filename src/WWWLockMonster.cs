/*
 * Sends a lock or unlock request for one monster. On success the server's lock state is written to
 * the inventory, and an open monster popup re-sorts its list and redraws the selection. Failures
 * are logged and leave local data unchanged.
 */
using UnityEngine;
using System;


//------------------------------------------------------------------------------
// lockMonster
//------------------------------------------------------------------------------
[System.Serializable]
public class LockMonsterParamInput : WWWParamInput
{
	public enum eType
	{
		none,
		eLock,		
		eUnLock,
		size
	};
	/// <summary>
	/// This is the requested action only; the stored lock state comes from the reply's _isLock.
	/// </summary>
	public eType _type;
	
	public long _Idx;
};

[System.Serializable]
public class LockMonsterParamOutput : WWWParamOutput
{
	public long _Idx;
	public bool _isLock;
};

public class WWWLockMonster : WWWData
{
	string _baseURL = "content/monster/lockMonster/";
	
	public LockMonsterParamInput _inputParam = new LockMonsterParamInput();
	public LockMonsterParamOutput _outputParam = new LockMonsterParamOutput();
	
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
		_outputParam = JsonUtility.FromJson<LockMonsterParamOutput>(response);
		
		if(_outputParam._result != WWWData.STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}
		
		//몬스터 데이타 갱신.
		Global.Instance._GameData._inventory.setMonsterLock(_outputParam._Idx, _outputParam._isLock);
		
		// This is null when the monster popup is not open, and then no UI is touched.
		PopupMonster popup = PopupManager.Instance.GetPopupScript<PopupMonster>(PopupManager.PopupType.Monster);
		if(popup != null)
		{
			// The list is re-sorted with the max filter and both flags false before the selected
			// monster is redrawn.
			popup.getMonsterList().onSortAndFilter(MonsterListSort.listFilter.max, false, false);
			popup.UpdateSelectMonster();
		}
		
		return _outputParam;
	}
}
