/*
 * Sends the battle that opens a world region and applies the reply. Req fills the user id and
 * battle type, adds the friends manager's battle fields, and registers Ack. On success Ack logs a
 * win or loss to analytics with the world name, and saves the participant lists as comma-joined
 * options. It then copies items, gold, currencies and action points into game data and makes the
 * reply the global battle data. Only when _win is not 2 does it convert the world's time fields,
 * store the world and mark the region as opened. Mission and union progress for a monster battle
 * are sent either way.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleOpenRegionParamInput : BattleSimulationParamInput
{
    public long _worldIdx;
    public int _worldId;
}


public class BattleOpenRegionParamOutput : BattleSimulationParamOutput
{
    public long _worldIdx;
    public int _worldId;
    public long _gold;
    public List<Item> _itemList = new List<Item>();
    public GetWorldPramOutPutData _data = new GetWorldPramOutPutData();
}

/// <summary>
/// Serializable monster record holding five skill enchant levels and a first-met time kept both as
/// a DateTime and as a double.
/// </summary>
[System.Serializable]
public class BattleOpenRegionMonsterPramOutPutData
{
    public long _idx;
    public int _monsterId;
    public int _conditionId;
    public byte _enchantLevel;
    public System.DateTime _firstmetTime;
    public double _firstmetTimeDouble;
    public byte _skill1EnchantLevel;
    public byte _skill2EnchantLevel;
    public byte _skill3EnchantLevel;
    public byte _skill4EnchantLevel;
    public byte _skill5EnchantLevel;
}

public class WWWBattleOpenRegion : WWWData
{
    string _baseURL = "content/battle/battleOpenRegion/";

    public BattleOpenRegionParamInput _inputParam = new BattleOpenRegionParamInput();
    public BattleOpenRegionParamOutput _outputParam = new BattleOpenRegionParamOutput();

    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;
        _inputParam._battleType = BattleType.Battle_Open_Region;

        Global.Instance._friendsManager.SetBattleParam(_inputParam);
        
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
        
        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<BattleOpenRegionParamOutput>(response);
        if (_outputParam._result != STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            
            return _outputParam;
        }

        // The world row is looked up by the id the server returns and is used here only for its
        // name in the analytics events.
        DesignWorld worldTable = TableManager.Instance.GetWorld(_outputParam._worldId);
        // _win equal to 2 is logged as a loss; every other value, including 0, is logged as a win.
        if (_outputParam._win != 2)
        {
            AnalyticsIntegration.Instance.LogRetention("battle_openregion_win", TableManager.String(worldTable._name));
        }
        else
        {
            AnalyticsIntegration.Instance.LogRetention("battle_openregion_lose", TableManager.String(worldTable._name));
        }

        // 공격대 배틀 체크
        UnionManager.Instance.CheckBattleUnionList(_outputParam);
        // 변경된 캐릭터 확인
        UnionManager.Instance.CheckChange_Battle_Character(_outputParam);

        // 배틀에 참여한 캐릭터, 몬스터 리스트 저장
        string value = string.Empty;
        foreach(long charIdx in _outputParam._charIdxList)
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
        Option.SetOption(Option.OptionType.BattleCharList, value);

        value = string.Empty;
        foreach(long monIdx in _outputParam._monIdxList)
        {
            if (string.IsNullOrEmpty(value))
            {
                value = string.Format("{0}", monIdx);
            }
            else
            {
                value = string.Format("{0},{1}", value, monIdx);
            }
        }
        Option.SetOption(Option.OptionType.BattleMonList, value);

        // The server's item list, gold, cash, event cash and action points replace the local
        // values rather than being added to them.
        Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);
        Global.Instance._GameData._gold = _outputParam._gold;
        Global.Instance._GameData._cash = _outputParam._cash;
        Global.Instance._GameData._eventCash = _outputParam._eventCash;
        Global.Instance._GameData._actionPoint = _outputParam._actionPoint;
        Global.Instance._battleData = null;
        Global.Instance._battleData = _outputParam;
        // Reset to 0 first, so after a loss no region stays marked as opened; the win branch below
        // sets the world id.
        Global.Instance._GameData._worldOpenRegionID = 0;

        if (Global.Instance._battleData._win != 2)
        {
            // Each limit value below 1 gives a default DateTime; otherwise it is read as
            // milliseconds after the Unix epoch, e.g. 86400000 becomes exactly one day after the
            // epoch.
            _outputParam._data._findDungeonLimit = 1 > _outputParam._data._findDungeonLimitDouble ? new System.DateTime() : new System.DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findDungeonLimitDouble);
            _outputParam._data._findMonsterLimit = 1 > _outputParam._data._findMonsterLimitDouble ? new System.DateTime() : new System.DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findMonsterLimitDouble);
            _outputParam._data._findEssenceUpdate = 1 > _outputParam._data._findEssenceUpdateDouble ? new System.DateTime() : new System.DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findEssenceUpdateDouble);
            
            // The world is stored only after its DateTime fields are filled from their double
            // counterparts.
            Global.Instance._GameData._inventory.SetWorld(_outputParam._data);

            Global.Instance._GameData._worldOpenRegionID = _outputParam._worldId;

            // Defense progress counts only battles whose _win is not 2, while the Battle_Monster
            // progress below counts every successful reply.
            WWWMissionProgress.SendProgress(DesignMission.Condition.Battle_MonsterDefense, 1);
        }

        // The friends battle is closed with the battle's _win value, whether the battle was won or
        // lost.
        Global.Instance._friendsManager.EndFriendsBattle(_outputParam._friendsBattleTimeList, Global.Instance._battleData._win);
        
        WWWMissionProgress.SendProgress(DesignMission.Condition.Battle_Monster, 1);
        UnionManager.Instance.SendProgress(DesignUnion.Condition.Battle_Monster, 0, 1);

        PopupLevelRanking.ResetUpdateCur();

        return _outputParam;
    }
}
