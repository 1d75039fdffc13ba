/*
 * Opens an event random box, paid either with cash or with items, and shows the rewards. Ack
 * handles one specific result code by closing the box popup, showing a message and reporting
 * success. On a normal success it updates balances or inventory according to the payment type,
 * records the box's open time once, and opens the reward popup.
 */
using UnityEngine;
using System.Collections.Generic;

//--------------------------------------------------------------------
public class EventRandomboxOpenParamInput : WWWParamInput
{
    public System.DateTime _checkTime;
    public double _checkTimeDouble;
    public int _boxId;
    public bool _isCashOpen;
}

public class EventRandomboxOpenParamOutput : WWWParamOutput
{
    public int _cash;
    public int _eventCash;
    public List<Item> _itemList = new List<Item>();
    public List<Item> _rewardList = new List<Item>();
    public RandomboxEventPramOutPutData _openData = new RandomboxEventPramOutPutData();
}

//--------------------------------------------------------------------
public class WWWEventRandomboxOpen : WWWData
{
    string _baseURL = "content/Event/EventRandomboxOpen/";

    // sending	
    public EventRandomboxOpenParamInput _inputParam = new EventRandomboxOpenParamInput();
    // recieve	
    public EventRandomboxOpenParamOutput _outputParam = new EventRandomboxOpenParamOutput();

    //--------------------------------------------------------------------
    public WWWEventRandomboxOpen() { }

    //--------------------------------------------------------------------
    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack, false, 3, true);

        base.Req();
    }

    //--------------------------------------------------------------------
    public WWWParamOutput Ack(string res)
    {
        _outputParam = JsonUtility.FromJson<EventRandomboxOpenParamOutput>(res);

        // This result is rewritten to success after the message, so anything checking _result
        // afterwards sees success even though no balances, open list or reward popup were updated.
        if (_outputParam._result == STATE.STATE_GUILD_VOTE_PROPOSE_ALREADY)
        {
            PopupManager.Instance.Close(PopupManager.PopupType.EventBox, Define.PopupAnimation.Close);
			
			InstanceMsg.Instance.AddMsg(53676, InstanceMsg.Position.Top, 1.0f);
			
            _outputParam._result = STATE.STATE_SUCCESS;

            return _outputParam;
        }
        else if (_outputParam._result != STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        // The request's flag, not the response, picks the branch: a cash open copies both balances
        // and refreshes the money display, while an item open passes the returned items to the
        // inventory.
        if (_inputParam._isCashOpen == true)
        {
            AnalyticsIntegration.Instance.LogRetention("randombox_open_cash");

            Global.Instance._GameData._cash = _outputParam._cash;
            Global.Instance._GameData._eventCash = _outputParam._eventCash;
            SceneDirector.Instance.UpdateMoneyInfo();
        }
        else
        {
            AnalyticsIntegration.Instance.LogRetention("randombox_open");

            Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);
        }

        // Only a box id not yet in the open list is recorded, with _openTime derived from the
        // double first; a box already recorded keeps its earlier entry.
        if (!Global.Instance._GameData._randomboxEventOpenList.ContainsKey(_outputParam._openData._boxId))
        {
            _outputParam._openData._openTime = Util.gettimeof64bit(_outputParam._openData._openTimeDouble);
            Global.Instance._GameData._randomboxEventOpenList.Add(_outputParam._openData._boxId, _outputParam._openData);
        }

        PopupEventBoxReward popup = PopupManager.Instance.Show<PopupEventBoxReward>(PopupManager.PopupType.EventBoxReward, Define.PopupAnimation.Open, true);
        popup.InitPopup(_outputParam._rewardList);

        return _outputParam;
    }
}
