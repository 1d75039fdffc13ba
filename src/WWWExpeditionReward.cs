/*
 * Claims expedition rewards for one dungeon. Req sends the user id plus whatever dungeon index and
 * count the caller set on the input. Ack applies the returned gold, cash, event cash and action
 * points, announces the claimed count, and clears the dungeon's pending expedition count on the
 * world map.
 */
using UnityEngine;
using System;

[Serializable]
public class ExpeditionRewardParamInput : WWWParamInput
{
    public long _dungeonIdx;
    public short _expeditionCount;
}

[Serializable]
public class ExpeditionRewardParamOutput : WWWParamOutput
{
    public long _dungeonIdx;
    public short _expeditionCount;
    public int _expeditionGold;
    public long _gold;
    public int _cash;
    public int _eventCash;
    public short _actionPoint;
}

[Serializable]
public class WWWExpeditionReward : WWWData
{
    private string _baseURL = "content/Expedition/ExpeditionReward/";

    public ExpeditionRewardParamInput _inputParam = new ExpeditionRewardParamInput();
    public ExpeditionRewardParamOutput _outputParam = new ExpeditionRewardParamOutput();

    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;

        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack, false, 3, true, string.Empty);
        base.Req();
    }
    
    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<ExpeditionRewardParamOutput>(response);

        if (_outputParam._result != WWWData.STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        Global.Instance._GameData._gold = _outputParam._gold;
        Global.Instance._GameData._cash = _outputParam._cash;
        Global.Instance._GameData._eventCash = _outputParam._eventCash;
        Global.Instance._GameData._actionPoint = _outputParam._actionPoint;

        // This may be null if the local inventory lacks the returned dungeon index; the balances
        // above are applied regardless.
        Dungeon _dungeon = Global.Instance.GetInventory().GetDungeon(_outputParam._dungeonIdx);

        // The announcement depends only on the count, so it shows even when the dungeon isn't
        // found locally; a count of 0 shows nothing.
        if (0 < _outputParam._expeditionCount)
        {
            string _rewardString = string.Format(TableManager.String(62253), _outputParam._expeditionCount);
            InstanceMsg.Instance.AddMsg(_rewardString, InstanceMsg.Position.Top);
        }

        WorldScene _scene = SceneDirector.GetCurScene() as WorldScene;

        // The local count is reset only when the dungeon is known and the count is positive. The
        // map update additionally needs the current scene to be a WorldScene.
        if (_dungeon != null && 0 < _outputParam._expeditionCount)
        {
            _dungeon._expeditionCount = 0;

            if (_scene != null)
            {
                WorldManager _worldManager = _scene.GetWorldManager();
                _worldManager.UpdateDungeonExpedition(_dungeon._worldId, _outputParam._expeditionCount, _outputParam._expeditionGold);
            }
        }

        return _outputParam;
    }
}
