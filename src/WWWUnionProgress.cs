/*
 * Sends union progress and, on success, hands the returned union to UnionManager.Progress. It then
 * resets the auction action points when that union is established with the Auction_Free_Charge
 * function. Afterwards it refreshes the union list, detail and make popups if they are open. Req
 * sets only the user id, and the caller fills _dataParam.
 */
using UnityEngine;
using System;
using Newtonsoft.Json;


///////////////////////////////////////////////////////////////////////////////////
//유니온 진행 처리
public class WWWUnionProgress: WWWData
{
	///////////////////////////////////////////////////////////////////////////////////
	//프로퍼티
	///////////////////////////////////////////////////////////////////////////////////
	string _baseURL = "content/union/unionProgress/";

	public UnionProgressParamInput _inputParam = new UnionProgressParamInput();
	public UnionProgressParamOutput _outputParam = new UnionProgressParamOutput();
	///////////////////////////////////////////////////////////////////////////////////
	//WWW처리
	///////////////////////////////////////////////////////////////////////////////////
	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}
	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<UnionProgressParamOutput>(response);
		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		UnionDataParam res_union = _outputParam._dataParam;


		UnionManager.Instance.Progress (res_union);

		// Both conditions must hold, and the function type is compared after casting the enum to
		// short.
		if (_outputParam._dataParam._isEstablished == true 
			&& _outputParam._dataParam._functionType == (short)DesignUnionLevel.FunctionType.Auction_Free_Charge)
		{
			// Level 0 is skipped because the table index is _level - 1, so level 3 reads
			// _InvestList[2]; the points are assigned, not added.
			if (_outputParam._dataParam._level > 0) {
				DesignUnionLevel union = TableManager.Instance.GetDesignUnionLevel (_outputParam._dataParam._unionId);
				Global.Instance._GameData._auctionActionPoint =
					(short)union._InvestList [_outputParam._dataParam._level - 1]._functionValue;
			}
		}

		
		{
			PopupUnion_New popup = PopupManager.Instance.GetPopupScript<PopupUnion_New>(PopupManager.PopupType.Union_New);
			if(null != popup)
			{
				popup.UpdateUnionList();
			}
		}

		{
			PopupUnionDetail popup = PopupManager.Instance.GetPopupScript<PopupUnionDetail>(PopupManager.PopupType.UnionDetail);
			if(null != popup)
			{
				// The detail popup gets the manager's entry, looked up after Progress, rather than
				// res_union itself.
				popup.UpdateUnionDetail(UnionManager.Instance.GetUnion(_outputParam._dataParam._unionId));
			}
		}

		{
			PopupUnionMake popup = PopupManager.Instance.GetPopupScript<PopupUnionMake>(PopupManager.PopupType.UnionMake);
			if(null != popup)
			{
				popup.UpdatePopup();
			}
		}

		return _outputParam;
	}
}

//===============================================================================
public class UnionProgressParamInput : WWWParamInput
{
	/// <summary>
	/// Union state sent to the server; Req leaves it as the caller set it.
	/// </summary>
	public UnionDataParam _dataParam = new UnionDataParam();
}

public class UnionProgressParamOutput : WWWParamOutput
{
	public UnionDataParam _dataParam = new UnionDataParam();
}
///////////////////////////////////////////////////////////////////////////////////
