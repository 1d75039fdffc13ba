/*
 * Invests in a union to raise its level and, on success, applies the new level locally and
 * refreshes the union popups. Ack merges the returned items and sets the cached union's _level to
 * _unionLevel when the manager knows that union. It then updates the union list and detail popups
 * and shows the invest effect for _unionId.
 */
using UnityEngine;
using System.Collections.Generic;


///////////////////////////////////////////////////////////////////////////////////
//유니온 성장 처리 요청
public class WWWUnionInvest: WWWData
{
	string _baseURL = "content/union/unionInvest/";

	public UnionInvestParamInput _inputParam = new UnionInvestParamInput();
	public UnionInvestParamOutput _outputParam = new UnionInvestParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}
	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<UnionInvestParamOutput>(response);
		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}



		Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);
		// If the manager has no entry for _unionId, the level is not stored and the detail popup
		// receives null.
		UnionDataParam union = UnionManager.Instance.GetUnion (_outputParam._unionId);
		if (union != null) 
			union._level = _outputParam._unionLevel;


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
				popup.UpdateUnionDetail(union);
			}
		}

		{

			// Unlike the two refreshes above, this popup is opened with Show rather than only
			// updated when already open.
			PopupFxUnionInvestComplete unionInvestPopup = PopupManager.Instance.Show<PopupFxUnionInvestComplete>(PopupManager.PopupType.FX_UnionInvest_Complete);
			if (null != unionInvestPopup)
			{
				unionInvestPopup.InitPopup(_outputParam._unionId);
			}
		}

		return _outputParam;
	}

}
//===============================================================================
//유니온 성장 처리.UnionInvest
public class UnionInvestParamInput : WWWParamInput
{
	public int _unionId; // typeId
}

public class UnionInvestParamOutput : WWWParamOutput
{
	public int _unionId;
	public short _unionLevel;
	public List<Item> _itemList = new List<Item>();
}
//유니온 성장 처리.UnionInvest
///////////////////////////////////////////////////////////////////////////////////
