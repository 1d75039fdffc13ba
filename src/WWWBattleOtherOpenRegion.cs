/*
 * Sends a battle on a tile of another world and applies the reply. Req fills only the user id,
 * adds the friends manager's battle fields, and registers Ack. On success Ack saves the
 * participating characters under an option key built from the world id. It then checks fallen
 * characters against the returned wait times and sends three progress counters. Next it copies
 * gold and currencies, stores the reply as battle data and focuses the returned tile. When _win is
 * not 2 it also converts and stores the tile's fort limit and marks the tile as the opened region.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleOtherOpenRegionParamInput : BattleSimulationParamInput
{
    public long _worldIdx;
    public int _worldId;
    public long _cityIdx;
    public int _cityId;
    public long _tileIdx;
    public int _tileId;
}


public class BattleOtherOpenRegionParamOutput : BattleSimulationParamOutput
{
    public long _worldIdx;
    public int _worldId;
    public int _cityId;
    public long _tileIdx;
    public int _tileId;
    public long _gold;
    /// <summary>
    /// Tile state returned by the server; Ack stores it only when _win is not 2.
    /// </summary>
    public TilePramOutPutData _tileResultParam = new TilePramOutPutData();
    /// <summary>
    /// Per-character wait times that Ack passes to the union manager with the world id.
    /// </summary>
    public List<WaitBattleTimeData> _waitBattleTimeList = new List<WaitBattleTimeData>();
}


public class WWWBattleOtherOpenRegion : WWWData
{
    string _baseURL = "content/otherbattle/battleOtherOpenRegion/";

    public BattleOtherOpenRegionParamInput _inputParam = new BattleOtherOpenRegionParamInput();
    public BattleOtherOpenRegionParamOutput _outputParam = new BattleOtherOpenRegionParamOutput();

    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;

        Global.Instance._friendsManager.SetBattleParam(_inputParam);
        
        // Unlike the other requests here, passes false as a fourth argument to getWebFormat and
        // leaves _battleType as the caller set it.
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack, false);
        
        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<BattleOtherOpenRegionParamOutput>(response);

        if (_outputParam._result != STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");

            return _outputParam;
        }

        string value = string.Empty;
        foreach (long charIdx in _outputParam._charIdxList)
        {
            if (string.IsNullOrEmpty(value))
            {
                value = string.Format("{0}", charIdx);
            }
            else
            {
                value = string.Format("{0},{1}", value, charIdx);
            }
        }

        // The key ends with the world id, e.g. world 3 gives "BattleOtherWorldCharList3", so each
        // world keeps its own list; monster indices are not saved.
        Option.SetOption("BattleOtherWorldCharList" + _outputParam._worldId, value);

        UnionManager.Instance.CheckOtherWorldDiedCharacter(_outputParam._waitBattleTimeList, _outputParam._worldId);

        // All three progress counters are sent for any successful reply, before the win check.
        WWWMissionProgress.SendProgress(DesignMission.Condition.Battle_Monster, 1);
        UnionManager.Instance.SendProgress(DesignUnion.Condition.Battle_Monster, 0, 1);
        WWWMissionProgress.SendProgress(DesignMission.Condition.OtherWorld_MonsterBattle, 1);

        Global.Instance._GameData._gold = _outputParam._gold;
        Global.Instance._GameData._cash = _outputParam._cash;
        Global.Instance._GameData._eventCash = _outputParam._eventCash;
        Global.Instance._GameData._actionPoint = _outputParam._actionPoint;
        Global.Instance._battleData = null;
        Global.Instance._battleData = _outputParam;
        Global.Instance._GameData._worldOpenRegionID = 0;
        // The focus tile is set from the reply whether the battle was won or lost.
        Global.Instance._GameData._focusOtherWorldTileID = _outputParam._tileId;

        if (Global.Instance._battleData._win != 2)
        {
            // The fort limit arrives as a double and is converted with Util.gettimeof64bit before
            // the tile goes into the inventory.
            _outputParam._tileResultParam._fortLimit = Util.gettimeof64bit(_outputParam._tileResultParam._fortLimitDouble);
            Global.Instance.GetInventory().SetOtherWorldTile(_outputParam._tileResultParam);

            // For other worlds the opened-region id holds the tile id, not the world id, and stays
            // 0 after a loss.
            Global.Instance._GameData._worldOpenRegionID = _outputParam._tileId;
        }
        
        Global.Instance._friendsManager.EndFriendsBattle(_outputParam._friendsBattleTimeList, Global.Instance._battleData._win);
        return _outputParam;
    }
}
