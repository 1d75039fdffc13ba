/*
 * Requests another expedition reward round. On success it updates the inventory and action points,
 * closes the repeat warning popup, and passes the rewards and ad flag to the battle result popup.
 */
using UnityEngine;
using System.Collections.Generic;

//--------------------------------------------------------------------
public class ExpeditionAgainParamInput : WWWParamInput
{
}

public class ExpeditionAgainParamOutput : WWWParamOutput
{
	public short _actionPoint;
	public bool _isAds;
	public List<ExpeditionReward> _rewardList = new List<ExpeditionReward>();
	public List<Item> _itemList = new List<Item>();
}

//--------------------------------------------------------------------
public class WWWExpeditionAgain : WWWData
{
	string _baseURL = "content/Expedition/ExpeditionAgain/";

	// sending	
	public ExpeditionAgainParamInput _inputParam = new ExpeditionAgainParamInput();
	// recieve
	public ExpeditionAgainParamOutput _outputParam = new ExpeditionAgainParamOutput();	

	//--------------------------------------------------------------------
	public WWWExpeditionAgain() { }

	//--------------------------------------------------------------------
	public override void Req( )   
	{
		_inputParam._userId = Global.Instance._GameData._userId;		
	
		_webFormat = WebConnector.getWebFormat( _baseURL, _inputParam, Ack, false, 3, true );
	
		base.Req();
	}

	//--------------------------------------------------------------------
	public WWWParamOutput Ack( string response )
	{
		_outputParam = JsonUtility.FromJson<ExpeditionAgainParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error( "response content error" );
			return _outputParam;
		}

        // Counts returned items with design id 1, and union gold progress is sent only when every
        // item has that id. For example, 3 of 3 sends it and 2 of 3 does not, while an empty list
        // also sends it because 0 equals 0.
        int goldcount = 0;
        foreach(var iter in _outputParam._itemList)
        {
            if (iter._designId == 1)
            {
                goldcount++;
            }
        }

        if (goldcount == _outputParam._itemList.Count)
        {
            UnionManager.Instance.SendProgress(DesignUnion.Condition.Get_Expendition_Gold, 0, 1, false);
        }

        // Inventory Update!
        Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);

        // Action points are overwritten with the server value, not adjusted.
        Global.Instance._GameData._actionPoint = _outputParam._actionPoint;

        // Runs before the reward handoff, so the warning popup is already closed when the result
        // popup receives the rewards.
        PopupManager.Instance.Close(PopupManager.PopupType.ExpeditionAgainWarning, Define.PopupAnimation.Close);

        // The rewards are passed on only if the battle result popup is currently open.
        PopupExpeditionBattleResult popup = PopupManager.Instance.GetPopupScript<PopupExpeditionBattleResult>(PopupManager.PopupType.ExpeditionBattleResult);
        if (null != popup)
        {
            popup.OnAgainReward(_outputParam._rewardList, _outputParam._isAds);
        }

        return _outputParam;
	}

}
