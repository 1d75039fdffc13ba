/*
 * Establishes a union on the server and applies the reply to the union manager, progress tracking,
 * popups and any function the union grants. Ack merges the reply into an existing union or adds
 * it, then reports the count of established unions. It refreshes the union list and make popups
 * and shows an establish effect. Finally it applies the design level's function and checks for a
 * linked title.
 */
using UnityEngine;
using System;
using Newtonsoft.Json;

///////////////////////////////////////////////////////////////////////////////////
//유니온 계시 처리 요청
public class WWWUnionEstablish : WWWData
{
	string _baseURL = "content/union/unionEstablish/";

	public UnionEstablishParamInput _inputParam = new UnionEstablishParamInput();
	public UnionEstablishParamOutput _outputParam = new UnionEstablishParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}
	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<UnionEstablishParamOutput>(response);
		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}
		
		// An existing entry is updated in place, field by field, so other holders of that object
		// see the new values; a missing one is added as the received object.
		UnionDataParam union = UnionManager.Instance.GetUnion (_outputParam._union._unionId);
		if (union == null)
		{
			UnionManager.Instance.Add (_outputParam._union);
			union = _outputParam._union;
		}
		else
		{
			union._isEstablished = _outputParam._union._isEstablished;
			union._curValue = _outputParam._union._curValue;
			union._level = _outputParam._union._level;
			union._lastValue = _outputParam._union._lastValue;
			union._functionType = _outputParam._union._functionType;
		}

		// The third argument is the size of the established list after the merge above, so this
		// union is counted once its _isEstablished is set.
		UnionManager.Instance.SendFixProgressCount (DesignUnion.Condition.Establish_UnionCount, 0, 
			UnionManager.Instance.GetEstablishedUnionList ().Count);


		{
			PopupUnion_New popup = PopupManager.Instance.GetPopupScript<PopupUnion_New>(PopupManager.PopupType.Union_New);
			if(null != popup)
			{
				popup.UpdateUnionList();
			}
		}

		{
			PopupUnionMake popup = PopupManager.Instance.GetPopupScript<PopupUnionMake>(PopupManager.PopupType.UnionMake);
			if(null != popup)
			{
				popup.UpdatePopup();
			}
		}

		{
			PopupFxUnionEstablishComplete popup = PopupManager.Instance.Show<PopupFxUnionEstablishComplete>(PopupManager.PopupType.FX_UnionEstablish_Complete);
			if (null != popup)
			{
				popup.InitPopup(union._unionId);
			}
		}

		DesignUnionLevel design = TableManager.Instance.GetDesignUnionLevel (_outputParam._union._unionId);
		// Search_Max_Count refreshes the world scene's top info. Auction_Free_Charge adds the
		// value at _InvestList[union._level] to the auction action points, cast to short, so level
		// 2 reads entry 2.
		if (design._functionType == DesignUnionLevel.FunctionType.Search_Max_Count) 
		{
			WorldScene curScene = SceneDirector.GetCurScene() as WorldScene;
			if (curScene != null) 
			{
				curScene.UpdateTopInfo ();
			}
		} 
		else if (design._functionType == DesignUnionLevel.FunctionType.Auction_Free_Charge) 
			Global.Instance._GameData._auctionActionPoint += (short)design._InvestList[union._level]._functionValue;


		{
			//타이틀에 연결된 유니온 건설인 경우 체크
			var titleId = TableManager.Instance.CheckTitleCondition(DesignTitle.GetType.Union, _outputParam._union._unionId);
			// CheckTitleCondition yields a title id, and only positive ids produce a notice.
			if (titleId > 0)
			{
				QuickNotice.Instance.AddNewTitleNotice(titleId);
			}	
		}

		return _outputParam;
	}
}
//===============================================================================
//유니온 계시 처리.UnionEstablish
public class UnionEstablishParamInput : WWWParamInput
{
	public int _unionId; // typeId
}

public class UnionEstablishParamOutput : WWWParamOutput
{
	public UnionDataParam _union;
}
//유니온 계시 처리.UnionEstablish
///////////////////////////////////////////////////////////////////////////////////
