/*
 * Gives up the essence held in a world. The caller sets the world idx, the world id and the owner
 * flag. On a successful reply, Ack removes the essence for the returned world id from the
 * inventory, refreshes the search report popup if it is open, and closes the three supplier
 * popups. A failed reply changes nothing.
 */
using UnityEngine;
using System.Collections.Generic;		// Generic 모두 사용, List 포함.

/////////////////////////////////////////////////
/**
@class GiveUpEssenceParamInput
@brief 파라미터 - input
*/
public class GiveUpEssenceParamInput : WWWParamInput
{
	public long	_worldIdx;
	public int	_worldId;
	public bool	_isEssenceOwner;
}

/////////////////////////////////////////////////
/**
@class GiveUpEssenceParamOutput
@brief 파라미터 - output
*/
public class GiveUpEssenceParamOutput : WWWParamOutput
{
	public long	_worldIdx;
	public int	_worldId;
}

/////////////////////////////////////////////////
/**
@class WWWGiveUpEssence
@brief 에센스 포기하기
*/
public class WWWGiveUpEssence : WWWData
{
	private string _baseURL = "content/essence/giveUpEssence/";
	public  GiveUpEssenceParamInput  _inputParam;
	public  GiveUpEssenceParamOutput _outputParam;
	
	public WWWGiveUpEssence()
	{
		_inputParam  = new GiveUpEssenceParamInput();
		_outputParam = new GiveUpEssenceParamOutput();
	}
	
	override public void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, new WebConnector.WebResult(this.Ack));
		base.Req();
	}

	//Web 성공
	public WWWParamOutput Ack(string response)
	{  
		//Json 데이터 파싱
		_outputParam = JsonUtility.FromJson<GiveUpEssenceParamOutput>(response);
		
		//Data 에러 체크
		if(_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// Removal is keyed by the world id the server echoes back, not by the one that was sent.
		Global.Instance.GetInventory().RemoveEssence(_outputParam._worldId);

		// The refresh is skipped when GetPopupScript finds no search report popup.
		PopupSearchReport popupReport = PopupManager.Instance.GetPopupScript<PopupSearchReport>(PopupManager.PopupType.SearchReport);
		if (null != popupReport)
		{
			popupReport.UpdateReportState();
		}

		// Close is issued for all three supplier popup types, whichever of them is open.
		PopupManager.Instance.Close(PopupManager.PopupType.Supplier, Define.PopupAnimation.Close);
		PopupManager.Instance.Close(PopupManager.PopupType.SupplierOccupy, Define.PopupAnimation.Close);
		PopupManager.Instance.Close(PopupManager.PopupType.SupplierOld, Define.PopupAnimation.Close);

		return _outputParam;

	}
}
