/*
 * Runs a dungeon-occupation battle for a world and applies a successful result. Ack converts
 * monster timestamps and logs analytics named after the dungeon the world was searching. It drops
 * the world's ads entry when the response asks for it, saves party lists, applies items and
 * currencies, and publishes the output as _battleData. On a non-lost battle it stores the updated
 * world, new dungeon and caught monsters and records the occupied dungeon index. It also sends
 * occupation progress by dungeon grade and type before the shared battle progress.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BattleBattleOccupyParamInput : BattleSimulationParamInput
{
    public long _worldIdx;
    public int _worldId;
    public int _findDungeonId;

    public long _closeAds;
}

public class BattleBattleOccupyParamOutput : BattleSimulationParamOutput
{
    public long _worldIdx;
    public int _worldId;
    public long _gold;
    public long _closeAds;
    public GetDungeonPramOutPutData _dataDungeon = new GetDungeonPramOutPutData();
    public GetWorldPramOutPutData _data = new GetWorldPramOutPutData();
    public List<Item> _itemList = new List<Item>();
    public List<BattleOpenRegionMonsterPramOutPutData> _listMonData = new List<BattleOpenRegionMonsterPramOutPutData>();
}

public class WWWBattleOccupyDungeon : WWWData
{
    string _baseURL = "content/battle/battleOccupyDungeon/";

    public BattleBattleOccupyParamInput _inputParam = new BattleBattleOccupyParamInput();
    public BattleBattleOccupyParamOutput _outputParam = new BattleBattleOccupyParamOutput();

    public override void Req()
    {   
        _inputParam._userId = Global.Instance._GameData._userId;
        _inputParam._battleType = Battle.BattleType.Battle_Occupy_Dungeon;
        Global.Instance._friendsManager.SetBattleParam(_inputParam);
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, new WebConnector.WebResult(Ack), true);
        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<BattleBattleOccupyParamOutput>(response);

        if (_outputParam._result != STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        // Same epoch conversion as the world timers below: values under 1 become
        // default(DateTime).
        foreach (BattleOpenRegionMonsterPramOutPutData data in _outputParam._listMonData)
        {
            data._firstmetTime = (data._firstmetTimeDouble < 1) ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(data._firstmetTimeDouble);
        }
        
        // The world is read before SetWorld below updates it, so dgD is the dungeon the world was
        // searching when the battle began.
        World world = Global.Instance.GetInventory().GetWorld(_outputParam._worldId);
        DesignDungeon dgD = TableManager.Instance.GetDungeon( world._findDungeonId );
        if( _outputParam._win != 2 )
        {
            AnalyticsIntegration.Instance.LogRetention( "battle_occupydungeon_win", TableManager.String( dgD._name ) );
        }
        else
        {
            AnalyticsIntegration.Instance.LogRetention( "battle_occupydungeon_lose", TableManager.String( dgD._name ) );
        }

        UnionManager.Instance.CheckBattleUnionList( _outputParam );
        UnionManager.Instance.CheckChange_Battle_Character( _outputParam );

        // A positive _closeAds removes this world id from the ads list; 0 or a negative value
        // leaves it.
        if( _outputParam._closeAds > 0 )
        {
            Global.Instance._GameData._dungeonAdsList.Remove( _outputParam._worldId );
        }

        string charList = string.Empty;
        foreach( long id in _outputParam._charIdxList )
        {
            if( string.IsNullOrEmpty( charList ) )
            {
                charList = string.Format( "{0}", id );
            }
            else
            {
                charList = string.Format( "{0},{1}", charList, id );
            }
        }
        Option.SetOption( Option.OptionType.BattleCharList, charList );

        string monList = string.Empty;
        foreach( long id in _outputParam._monIdxList )
        {
            if( string.IsNullOrEmpty( monList ) )
            {
                monList = string.Format( "{0}", id );
            }
            else
            {
                monList = string.Format( "{0},{1}", monList, id );
            }
        }
        Option.SetOption( Option.OptionType.BattleMonList, monList );

        //### 아이템 지급이 있다면 추가처리
        Global.Instance._GameData._inventory.changeItemListData( _outputParam._itemList );

        Global.Instance._GameData._gold = _outputParam._gold;
        Global.Instance._GameData._cash = _outputParam._cash;
        Global.Instance._GameData._eventCash = _outputParam._eventCash;
        Global.Instance._GameData._actionPoint = _outputParam._actionPoint;
        Global.Instance._battleData = null;
        Global.Instance._battleData = _outputParam;
        // Cleared on every outcome and set again only for a non-lost battle, so a loss leaves 0.
        Global.Instance._GameData._occupyDungeonIdx = 0;

        if (Global.Instance._battleData._win != 2)
        {
            // Each world timer is converted from epoch milliseconds before SetWorld stores the
            // world.
            _outputParam._data._findDungeonLimit = _outputParam._data._findDungeonLimitDouble < 1 ? new DateTime() : new DateTime( 1970, 1, 1 ).AddMilliseconds( _outputParam._data._findDungeonLimitDouble );
            _outputParam._data._findMonsterLimit = _outputParam._data._findMonsterLimitDouble < 1 ? new DateTime() : new DateTime( 1970, 1, 1 ).AddMilliseconds( _outputParam._data._findMonsterLimitDouble );
            _outputParam._data._findEssenceUpdate = _outputParam._data._findEssenceUpdateDouble < 1 ? new DateTime() : new DateTime( 1970, 1, 1 ).AddMilliseconds( _outputParam._data._findEssenceUpdateDouble );

            Global.Instance._GameData._inventory.SetWorld( _outputParam._data );
            Global.Instance._GameData._inventory.AddDungeon(_outputParam._dataDungeon);
            Global.Instance._GameData._inventory.addMonsterListData(_outputParam._listMonData);


            // Holds the index of the dungeon just added, from the response's dungeon data.
            Global.Instance._GameData._occupyDungeonIdx = _outputParam._dataDungeon._idx;
            WWWMissionProgress.SendProgress(DesignMission.Condition.Dungeon_Occupy, 1);
            UnionManager.Instance.SendProgress(DesignUnion.Condition.Dungeon_Occupy, 0, 1);

            // The grade checks are cumulative: grade 5 sends both Grade_3 and Grade_5, grade 4
            // only Grade_3, and grade 2 neither.
            if (dgD._dungeonGrade >= 3)
            {
                WWWMissionProgress.SendProgress(DesignMission.Condition.Dungeon_Get_Grade_3, 1);
            }
            if (dgD._dungeonGrade >= 5)
            {
                WWWMissionProgress.SendProgress(DesignMission.Condition.Dungeon_Get_Grade_5, 1);
            }

            // Only Special and Fortress dungeon types send an extra union condition; other types
            // send none.
            if( dgD._type == DesignDungeon.Type.Special )
            {
                UnionManager.Instance.SendProgress( DesignUnion.Condition.Occupy_Special, 0, 1 );
            }
            else if( dgD._type == DesignDungeon.Type.Fortress )
            {
                UnionManager.Instance.SendProgress( DesignUnion.Condition.Occupy_Fortress, 0, 1 );
            }
        }

        // Sent for every successful battle, lost or not.
        WWWMissionProgress.SendProgress(DesignMission.Condition.Battle_Monster, 1);
        UnionManager.Instance.SendProgress(DesignUnion.Condition.Battle_Monster, 0, 1);
        PopupLevelRanking.ResetUpdateCur();
        Global.Instance._friendsManager.EndFriendsBattle( _outputParam._friendsBattleTimeList, Global.Instance._battleData._win );

        return _outputParam;
    }
}
