/*
 * Runs a quick expedition on the server and folds the result into the shared game data. Req stamps
 * the current user id on an otherwise empty input and hands Ack to the web connector as its
 * callback. Ack parses the JSON and turns a not-match status into a shown message plus success. On
 * success it overwrites the inventory items, action points, reward list and quick-expedition
 * fields in Global's game data, then raises the quick-expedition flag.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class ExpeditionQuickParamInput : WWWParamInput
{

}

[Serializable]
public class ExpeditionQuickParamOutput : WWWParamOutput
{
    public short _actionPoint;
    public int _dungeonId;
    public string _userName;
    public int _honorPoint;
    public List<ExpeditionReward> _rewardList = new List<ExpeditionReward>();
    public List<Item> _itemList = new List<Item>();
}

[Serializable]
public class WWWExpeditionQuick : WWWData
{
    private string _baseURL = "content/Expedition/ExpeditionQuick/";
    public ExpeditionQuickParamInput _inputParam = new ExpeditionQuickParamInput();
    public ExpeditionQuickParamOutput _outputParam = new ExpeditionQuickParamOutput();

    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;

        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack, false, 3, true, string.Empty);
        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<ExpeditionQuickParamOutput>(response);

        // The not-match status is rewritten to success after the wait and warning popups are
        // closed, so the caller treats it as handled rather than as an error.
        if (_outputParam._result == WWWData.STATE.STATE_EXPEDITION_NOT_MATCH)
        {
            PopupManager.Instance.Close(PopupManager.PopupType.InteractionWait, Define.PopupAnimation.Close);
            PopupManager.Instance.Close(PopupManager.PopupType.ExpeditionQuickWarning, Define.PopupAnimation.Close);
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 53698);
            _outputParam._result = WWWData.STATE.STATE_SUCCESS;
            return _outputParam;
        }

        if (_outputParam._result != WWWData.STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        // Counts items whose design id is 1. Union progress fires only when every item matches,
        // which includes an empty list (0 == 0); a single non-matching item among three blocks it.
        int cnt = 0;
        foreach (Item item in _outputParam._itemList)
        {
            if (item._designId == 1)
                cnt++;
        }
        if (cnt == _outputParam._itemList.Count)
            UnionManager.Instance.SendProgress(DesignUnion.Condition.Get_Expendition_Gold, 0, 1);


        Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);
        Global.Instance._GameData._actionPoint = _outputParam._actionPoint;
        // Clear followed by AddRange replaces the stored rewards instead of appending them to the
        // previous run's list.
        Global.Instance._GameData._rewardList.Clear();
        Global.Instance._GameData._rewardList.AddRange(_outputParam._rewardList);
        Global.Instance._GameData._expeditionQuick_dungeonId = _outputParam._dungeonId;
        Global.Instance._GameData._expeditionQuick_userName = _outputParam._userName;
        Global.Instance._GameData._expeditionQuick_honorPoint = _outputParam._honorPoint;
        Global.Instance._GameData._isExpeditionQuick = true;

        // A schedule request is sent only when no WWWSchedule component is attached to the
        // connector's game object.
        var ws = WebConnector.Instance.gameObject.GetComponent<WWWSchedule>();
        if (ws == null)
            WebConnector.Instance.SendSchedule();

        return _outputParam;
    }
}
