/*
 * Asks the server for an expedition match. When a user comes back, it applies the new balances and
 * requests that user's world data; with no match it retries itself while the attempt counter
 * allows. An event-not-synced result is handled by closing the wait popup, showing a message,
 * refetching event buffs and reporting success.
 */
using UnityEngine;
using System;

[Serializable]
public class WWWExpeditionMatching : WWWData
{
    private string _baseURL = "content/Expedition/ExpeditionMatching/";
    public ExpeditionMatchingParamInput _inputParam = new ExpeditionMatchingParamInput();
    public ExpeditionMatchingParamOutput _outputParam = new ExpeditionMatchingParamOutput();

    public override void Req()
    {
        // A request with _reqCount 1 sends no previous user, while any other count sends the
        // cached expedition user id.
        _inputParam._userId = Global.Instance._GameData._userId;
        // first request 
        if (_inputParam._reqCount == 1)
            _inputParam._prevExpeditionUserId = 0;
        else
            _inputParam._prevExpeditionUserId = Global.Instance._GameData._expeditionInfo._userId;

        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack, false, 3, true, string.Empty);
        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<ExpeditionMatchingParamOutput>(response);

        if (_outputParam._result == WWWData.STATE.STATE_EVENT_NOT_SYNC)
        {
            _outputParam._result = WWWData.STATE.STATE_SUCCESS;

            var popup = PopupManager.Instance.GetPopupScript<PopupInteractionWait>(PopupManager.PopupType.InteractionWait);
            if (null != popup)
            {
                popup.ClosePopup();
            }

            InstanceMsg.Instance.AddMsg(53778, InstanceMsg.Position.Top);

            WWWGetEventBuff get_event_buff = WebConnector.Instance.Add<WWWGetEventBuff>();
            get_event_buff.Req();

            return _outputParam;
        }

        if (_outputParam._result != WWWData.STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }
        
        if (_outputParam._expeditionUserId > 0)
        {
            Global.Instance._GameData._gold = _outputParam._gold;
            Global.Instance._GameData._cash = _outputParam._cash;
            Global.Instance._GameData._eventCash = _outputParam._eventCash;
            Global.Instance._GameData._actionPoint = _outputParam._actionPoint;

            // 공통 다음 프로세스
            var get_worlduser = WebConnector.Instance.Add<WWWGetWorldUser>();
            get_worlduser._inputParam._otherUserId = _outputParam._expeditionUserId;
            get_worlduser._inputParam._step = 1;
            get_worlduser._inputParam._type = 2; // 2. 원정 ( 날짜시간 검사 완화 )

            get_worlduser.Req();
        }
        else if (_inputParam._reqCount <= 10)
        {
            // do again
            var www = WebConnector.Instance.Add<WWWExpeditionMatching>();
            // The counter is incremented on this request and copied to the new one. So a failed
            // attempt at 10 queues one at 11, and that one ends the chain if it also finds no one;
            // the gold value is carried over unchanged.
            www._inputParam._reqCount = ++_inputParam._reqCount;
            www._inputParam._reqGold = _inputParam._reqGold;
            
            // The retry's Req copies this cached id into its previous user field, so zeroing it
            // here makes the retry send 0.
            Global.Instance._GameData._expeditionInfo._userId = 0;

            www.Req();
        }
        return _outputParam;
    }
}
