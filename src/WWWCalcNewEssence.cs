/*
 * Recalculates a new essence and pushes the result to inventory and to any screen showing it. Ack
 * stores the essence data, then in the other-world scene updates the tile that holds this essence.
 * It also refreshes the sanctum popup when its index matches. Unlike the event essence call, the
 * popup refresh does not depend on _isDetailData.
 */
using UnityEngine;
using System.Collections.Generic;

public class CalcNewEssenceParamInput : WWWParamInput
{
	public int _worldId = 0;
	public int _cityId = 0;
	public long _newEssenceIdx = 0;
	public int _newEssenceId = 0;

	public bool _isDetailData = false;
}

public class CalcNewEssenceParamOutput : WWWParamOutput
{
	public List<NewEssenceUserDetail> _userList;
	public NewEssenceData _essenceData = new NewEssenceData ();
}

public class WWWCalcNewEssence : WWWData
{
	string _baseURL = "content/newEssence/calcNewEssence/";
	public CalcNewEssenceParamInput _inputParam = new CalcNewEssenceParamInput ();
	public CalcNewEssenceParamOutput _outputParam = new CalcNewEssenceParamOutput ();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
		base.Req();
	}

	public WWWParamOutput Ack( string response )
	{
		_outputParam = JsonUtility.FromJson<CalcNewEssenceParamOutput> (response);

		if( _outputParam._result != STATE.STATE_SUCCESS )
		{
			Log.Error("response content error");
			return _outputParam;
		}
			
		// The essence is stored before any view refresh, so the scene and popup read the new data.
		Global.Instance.GetInventory().SetNewEssence( _outputParam._essenceData );

		OtherWorldScene otherWorldScene = SceneDirector.GetCurScene () as OtherWorldScene;
		if (null != otherWorldScene) 
		{
			OtherWorldManager _otherWorldManager = otherWorldScene.GetOtherWorldManager ();
			// The tile is looked up by the essence's index, and only that tile's id is passed on
			// for a state update.
			OtherWorldTile _otherWorldTile = Global.Instance.GetInventory().GetOtherWorldBySanctumIdx(_outputParam._essenceData._idx);
			_otherWorldManager.UpdateWorldState (_otherWorldTile._tileId);
		}

		PopupSanctum mainSanctum = PopupManager.Instance.GetPopupScript<PopupSanctum> (PopupManager.PopupType.Sanctum);
		if (null != mainSanctum) 
		{
			// Only a popup showing this same essence index takes the returned user list.
			if (mainSanctum._sanctumIdx == _outputParam._essenceData._idx) 
			{
				mainSanctum.UpdateSanctumInfo (_outputParam._userList);
			}
		}

		return _outputParam;
	}
		
	//캘캑은 인디케이터가 보이지 않는 요청임.
	public override bool isIndicator ()
	{
		return false;
	}
}
