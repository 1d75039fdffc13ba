/*
 * Collects production from an invited event essence and applies it locally. Req adds the user id
 * to the essence index and id and registers Ack as the callback. On success Ack merges the
 * returned items into the inventory, then hands the returned essence data to the inventory through
 * SetEventEssence. On failure it logs and leaves both untouched.
 */
using UnityEngine;
using System.Collections.Generic;

public class GetInviteEventEssenceProductionParamInput : WWWParamInput
{
	public long _eventEssenceIdx;
	public int _eventEssenceId;

	public GetInviteEventEssenceProductionParamInput()
	{

	}
}

public class GetInviteEventEssenceProductionParamOutput : WWWParamOutput
{
	public long _getEssence;
	public NewEssenceData _essenceData = new NewEssenceData();
	public List<Item> _itemList = new List<Item>();

	public GetInviteEventEssenceProductionParamOutput()
	{

	}
}

public class WWWGetInviteEventEssenceProduction : WWWData
{
    private string _baseURL = "content/eventEssence/getInviteEventEssenceProduction/";
	
	public GetInviteEventEssenceProductionParamInput _inputParam 	= new GetInviteEventEssenceProductionParamInput();
	public GetInviteEventEssenceProductionParamOutput _outputParam	= new GetInviteEventEssenceProductionParamOutput();

    public override void Req()
    {
		_inputParam._userId = Global.Instance._GameData._userId;

        this._webFormat = WebConnector.getWebFormat(this._baseURL, this._inputParam, new WebConnector.WebResult(this.Ack), false, 3, true);

        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        this._outputParam = JsonUtility.FromJson<GetInviteEventEssenceProductionParamOutput>(response);

        if (_outputParam._result != STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

		// Both updates come from one reply: the items are applied first, then the essence, and a
		// failed result returns before either.
		Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);
		Global.Instance.GetInventory().SetEventEssence(_outputParam._essenceData);

        return _outputParam;
    }
}
