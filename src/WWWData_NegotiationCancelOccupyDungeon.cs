/*
 * Sends the request that cancels a dungeon occupation through negotiation and applies the reply.
 * Req fills in the user id and hands the input, with Ack as the callback, to WebConnector. Ack
 * parses the JSON and, on a non-success result, only logs and returns. Otherwise it logs an
 * analytics event for the dungeon, stores the world data and items, and drops the world's ad entry
 * when the reply asks. It then closes the occupy and destroy popups and opens the reward popup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NegotiationCancelOccupyDungeonParamInput : WWWParamInput
{
    public long _worldIdx;
    public int _worldId;
    /// <summary>
    /// Ack reads the reply's own _closeAds, not this request value.
    /// </summary>
    public long _closeAds;
}

public class NegotiationCancelOccupyDungeonParamOutput : WWWParamOutput
{
    public long _worldIdx;
    public int _worldId;

    public List<Item> _itemList = new List<Item>();

    public GetWorldPramOutPutData _data = new GetWorldPramOutPutData();

    public long _closeAds;
}

public class WWWNegotiationCancelOccupyDungeon : WWWData
{
    private string _baseURL = "content/world/negotiationCancelOccupyDungeon/";

    public NegotiationCancelOccupyDungeonParamInput _inputParam = new NegotiationCancelOccupyDungeonParamInput();
    public NegotiationCancelOccupyDungeonParamOutput _outputParam = new NegotiationCancelOccupyDungeonParamOutput();

    public WWWNegotiationCancelOccupyDungeon() : base()
    {

    }


    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;

        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

        base.Req();
    }


    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<NegotiationCancelOccupyDungeonParamOutput>(response);

        if (_outputParam._result != STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        // The world is looked up before SetWorld, so _findDungeonId is still the one held before
        // this reply is applied.
        World world = Global.Instance.GetInventory().GetWorld(_outputParam._worldId);
        DesignDungeon dungeon = TableManager.Instance.GetDungeon(world._findDungeonId);
        AnalyticsIntegration.Instance.LogRetention("battle_occupydungeon_negotiation", TableManager.String(dungeon._name));

        // 데이터 다시 세팅
        _outputParam._data._findDungeonLimit = 1>_outputParam._data._findDungeonLimitDouble  ? new DateTime():(new DateTime(1970, 1, 1)).AddMilliseconds(_outputParam._data._findDungeonLimitDouble);
        // As on the line above, a millisecond count below 1 gives a default DateTime; otherwise it
        // is added to 1970-01-01, so 86400000 becomes 1970-01-02 00:00.
        _outputParam._data._findMonsterLimit = 1 > _outputParam._data._findMonsterLimitDouble  ? new DateTime() : (new DateTime(1970, 1, 1)).AddMilliseconds(_outputParam._data._findMonsterLimitDouble);
        _outputParam._data._findEssenceUpdate = 1 > _outputParam._data._findEssenceUpdateDouble  ? new DateTime() : (new DateTime(1970, 1, 1)).AddMilliseconds(_outputParam._data._findEssenceUpdateDouble);

        // The times are converted first because SetWorld stores this same _data object.
        Global.Instance._GameData._inventory.SetWorld(_outputParam._data);

        Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);

        if (_outputParam._closeAds > 0)
        {
            // Only a positive _closeAds removes this world's entry; zero or a negative value
            // leaves the list unchanged.
            Global.Instance._GameData._dungeonAdsList.Remove(_outputParam._worldId);
        }

        PopupSearchReport searchReport = PopupManager.Instance.GetPopupScript<PopupSearchReport>(PopupManager.PopupType.SearchReport);
        if (null != searchReport)
            searchReport.UpdateReportState();

        PopupManager.Instance.Close(PopupManager.PopupType.DungeonOccupy);
        PopupManager.Instance.Close(PopupManager.PopupType.DungeonFortressOccupy);
        PopupManager.Instance.Close(PopupManager.PopupType.DungeonDestroy);

        PopupDungeonDestroyReward popup = PopupManager.Instance.Show<PopupDungeonDestroyReward>(PopupManager.PopupType.DungeonDestroyReward, Define.PopupAnimation.None, true);
        // InitPopup gets true and the dungeon's table index; the ad-driven negotiation in
        // WWWPlayAds passes an extra true.
        popup.InitPopup(true, dungeon._index);

        WWWMissionProgress.SendProgress(DesignMission.Condition.Dungeon_Nagotiate, 1);

        return _outputParam;
    }
}
