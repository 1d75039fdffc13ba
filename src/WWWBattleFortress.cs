/*
 * Runs an other-world fortress battle and applies a successful result. Ack converts first-met
 * timestamps of caught monsters and saves the party list under a per-world option key. It applies
 * items, mission progress and currencies, and publishes the output as _battleData. Only when the
 * battle was not lost does it store the fortress, tile, rewards and caught monsters and send catch
 * progress. It then stores the fortress data again on every outcome and ends the friends battle.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BattleFortressParamInput : BattleSimulationParamInput
{
    public long _worldIdx;
    public int _worldId;
    public long _cityIdx;
    public int _cityId;
    public long _tileIdx;
    public int _tileId;
    public long _fortressIdx;
    public int _fortressId;
    public bool _isboss;
}

public class BattleFortressParamOutput : BattleSimulationParamOutput
{
    public long _worldIdx;
    public int _worldId;
    public int _cityId;
    public long _tileIdx;
    public int _tileId;
    public long _fortressIdx;
    public int _fortressId;
    public long _gold;
    public List<Item> _itemList = new List<Item>();
    public List<FortressReward> _rewardList = new List<FortressReward>();
    public FortressData _fortressData = new FortressData();
    public List<WaitBattleTimeData> _waitBattleTimeList = new List<WaitBattleTimeData>();

    public TilePramOutPutData _tileData = new TilePramOutPutData();
    public List<BattleOpenRegionMonsterPramOutPutData> _listMonData = new List<BattleOpenRegionMonsterPramOutPutData>();
}

/// <summary>
/// One fortress reward entry, an item id and its count; Serializable so JsonUtility can fill
/// _rewardList and so it can be appended to _fortressRewardList.
/// </summary>
[Serializable]
public class FortressReward
{
    public int _itemId;
    public int _itemCount;
}

public class WWWBattleFortress : WWWData
{
    string _baseURL = "content/otherbattle/battleFortress/";

    public BattleFortressParamInput _inputParam = new BattleFortressParamInput();
    public BattleFortressParamOutput _outputParam = new BattleFortressParamOutput();

    public override void Req()
    {   
        _inputParam._userId = Global.Instance._GameData._userId;
        Global.Instance._friendsManager.SetBattleParam(_inputParam);
        // No _battleType is written here, so the input keeps whatever value the caller assigned.
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, new WebConnector.WebResult(Ack), false);
        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<BattleFortressParamOutput>(response);

        if (_outputParam._result != STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        // Millisecond timestamps are turned into DateTime from the Unix epoch: 1000 gives one
        // second past the epoch, and anything below 1 becomes default(DateTime).
        foreach (BattleOpenRegionMonsterPramOutPutData data in _outputParam._listMonData)
        {
            data._firstmetTime = (data._firstmetTimeDouble < 1) ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(data._firstmetTimeDouble);
        }

        // bMonster is true only when the battle was not lost and at least one monster came back.
        bool bMonster = false;
        //수성 성공했지만 잡은 몬스터가 있을경우.
        if (_outputParam._win != 2 && 0 < _outputParam._listMonData.Count)
            bMonster = true;

        if(bMonster)
        {
            // Only the first caught monster's grade is sent to analytics, even when several were
            // caught.
            DesignMonster data = TableManager.Instance.GetMonster(_outputParam._listMonData[0]._monsterId);
            AnalyticsIntegration.Instance.LogRetention("battle_catchmonster_otherworld_success", data._grade.ToString());
        }
        //리젼 캐릭터 리스트
        string charList = string.Empty;
        foreach (long id in _outputParam._charIdxList)
        {
            if (string.IsNullOrEmpty(charList))
            {
                charList = string.Format("{0}", id);
            }
            else
            {
                charList = string.Format("{0},{1}", charList, id);
            }
        }
        // The key includes the world id, so each world keeps its own character list: world 3 uses
        // "BattleOtherWorldCharList3". No monster list is saved for fortress battles.
        Option.SetOption("BattleOtherWorldCharList" + _outputParam._worldId, charList);


        //### 아이템 지급이 있다면 추가처리
        Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);


        WWWMissionProgress.SendProgress(DesignMission.Condition.Battle_Monster, 1);
        UnionManager.Instance.SendProgress(DesignUnion.Condition.Battle_Monster, 0, 1);
        WWWMissionProgress.SendProgress(DesignMission.Condition.OtherWorld_MonsterBattle, 1);

        UnionManager.Instance.CheckOtherWorldDiedCharacter( _outputParam._waitBattleTimeList, _outputParam._worldId );

        // Gold is copied here as well, unlike the dungeon-event and expedition handlers.
        Global.Instance._GameData._gold = _outputParam._gold;
        Global.Instance._GameData._cash = _outputParam._cash;
        Global.Instance._GameData._eventCash = _outputParam._eventCash;
        Global.Instance._GameData._actionPoint = _outputParam._actionPoint;
        Global.Instance._battleData = null;
        Global.Instance._battleData = _outputParam;
        Global.Instance._GameData._focusOtherWorldTileID = _outputParam._tileId;
        
        // Set on every successful battle and reset to 0 below only when a non-lost battle returns
        // rewards.
        Global.Instance._GameData._openfortressIdx = _outputParam._fortressIdx;


        if (Global.Instance._battleData._win != 2)
        {
            // The limit is converted from its numeric form with Util.gettimeof64bit before the
            // fortress is stored.
            _outputParam._fortressData._timeLimit = Util.gettimeof64bit(_outputParam._fortressData._timeLimitDouble);
            Global.Instance.GetInventory().SetFortress(_outputParam._fortressData);
            // The tile is stored only when the response carries a tile with a positive index.
            if(0 < _outputParam._tileData._idx)
            {
                Global.Instance.GetInventory().SetOtherWorldTile(_outputParam._tileData);
            }

            //보상지급 결과물이 있다면 추가
            if(0 < _outputParam._rewardList.Count)
            {
                Global.Instance._GameData._openfortressIdx = 0;
                Global.Instance._GameData._fortressNeutralizationID = _outputParam._fortressId;
                // Rewards are appended to what _fortressRewardList already holds, whereas
                // _fortressGetMonsterList below is cleared first and holds only this battle's
                // monsters.
                Global.Instance._GameData._fortressRewardList.AddRange(_outputParam._rewardList);
                WWWMissionProgress.SendProgress(DesignMission.Condition.Fortress_Reward, 1);
            }

            Global.Instance._GameData._inventory.addMonsterListData(_outputParam._listMonData);
            Global.Instance._GameData._fortressGetMonsterList.Clear();
            Global.Instance._GameData._fortressGetMonsterList.AddRange(_outputParam._listMonData);

            DesignMonster monData = null;
            // Each caught monster sends one Monster_Catch_Grade step at its own grade and updates
            // the monster collection with its enchant level.
            foreach (BattleOpenRegionMonsterPramOutPutData data in _outputParam._listMonData)
            {
                monData = TableManager.Instance.GetMonster(data._monsterId);
                WWWMissionProgress.SendProgress(DesignMission.Condition.Monster_Catch_Grade, 1, false, monData._grade);
                CollectionFunc.UpdateCollection( DesignCollection.eCollectType.eMonster,
                                                 data._monsterId,
                                                 0, 0,
                                                 data._enchantLevel );
            }

            // Monster_Catch progress is sent once with the whole count, so three caught monsters
            // add 3 in a single call.
            if (0 < _outputParam._listMonData.Count)
            {
                WWWMissionProgress.SendProgress(DesignMission.Condition.Monster_Catch, _outputParam._listMonData.Count);
                UnionManager.Instance.SendProgress(DesignUnion.Condition.Monster_Catch, 0, _outputParam._listMonData.Count);
            }
        }

        // Stores the fortress data on every outcome; on a non-lost battle this is a second call
        // after the limit conversion above.
        Global.Instance.GetInventory().SetFortress(_outputParam._fortressData);

        Global.Instance._friendsManager.EndFriendsBattle( _outputParam._friendsBattleTimeList, Global.Instance._battleData._win );

        return _outputParam;
    }
}
