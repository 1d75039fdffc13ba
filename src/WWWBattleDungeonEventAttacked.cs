/*
 * Sends a dungeon-event battle request and applies a successful result to shared game state. Req
 * fills in the user id and battle type, lets the friends manager add its fields, and registers Ack
 * as the response handler. Ack records the party lists in options and copies currencies. It then
 * publishes the output as Global.Instance._battleData and removes the dungeon event when it no
 * longer exists or the battle was not lost. Last, it reports progress and ends the friends battle
 * with the outcome.
 */
using UnityEngine;
using System.Collections.Generic;

public class WWWBattleDungeonEventAttacked : WWWData
{
    string _baseURL = "content/battle/battleDungeonEventAttacked/";

    public BattleDungeonEventAttackedParamInput _inputParam = new BattleDungeonEventAttackedParamInput();
    public BattleDungeonEventAttackedParamOutput _outputParam = new BattleDungeonEventAttackedParamOutput();

    public override void Req()
    {   
        // Overwrites any user id or battle type the caller set; SetBattleParam then adds
        // friends-battle fields to the same input object.
        _inputParam._userId = Global.Instance._GameData._userId;
        _inputParam._battleType = Battle.BattleType.Battle_DungeonEventAttacked;
        Global.Instance._friendsManager.SetBattleParam(_inputParam);
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, new WebConnector.WebResult(Ack), true);
        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<BattleDungeonEventAttackedParamOutput>(response);

        // On a non-success result nothing below runs, so options, currencies and _battleData keep
        // their pre-request values.
        if (_outputParam._result != STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }
        UnionManager.Instance.CheckBattleUnionList( _outputParam );
        UnionManager.Instance.CheckChange_Battle_Character( _outputParam );

        // Joins character indexes with commas and no trailing separator: ids 5, 9 and 12 give
        // "5,9,12", and an empty list stores an empty string.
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

        Global.Instance._GameData._cash = _outputParam._cash;
        Global.Instance._GameData._eventCash = _outputParam._eventCash;
        Global.Instance._GameData._actionPoint = _outputParam._actionPoint;
        Global.Instance._battleData = null;
        // The _win check and EndFriendsBattle below read the outcome from _battleData, which is
        // now this output.
        Global.Instance._battleData = _outputParam;

        WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
        if ( worldScene != null )
        {
            worldScene.CheckDungeonEvent();
        }
        // When the event no longer exists, its local entry is dropped, message 60708 is set for
        // the world map top, and the World scene is forcibly reloaded.
        if( _outputParam._notExists )
        {
            //다른 플레이어가 단독토벌을 가서 던전 카운트가 0이거나 돌파하여 지역이 공개되어 변경 되었음.
            if(Global.Instance._GameData._inventory._dicDungeonEvent.ContainsKey(_outputParam._dungeonIdx) == true)
            {
                Global.Instance._GameData._inventory._dicDungeonEvent.Remove(_outputParam._dungeonIdx);
            }
            Global.Instance._GameData._worldMapTopInstanceMsg = 60708;//현재 지역에서는 더이상 등장하지 않는 입니다.
            SceneDirector.Instance.ForceChangeScene("World", SceneDirector.LoadingType.Normal);
        }
        else if( Global.Instance._battleData._win != 2 )
        {
            // Any _win other than 2 remembers the attacked dungeon index and drops its event
            // entry; with _win == 2 the entry is kept.
            Global.Instance._GameData._dungeonEventAttackedIdx = _outputParam._dungeonIdx;
            if(Global.Instance._GameData._inventory._dicDungeonEvent.ContainsKey(_outputParam._dungeonIdx) == true)
            {
                Global.Instance._GameData._inventory._dicDungeonEvent.Remove(_outputParam._dungeonIdx);
            }
        }
        
        WWWMissionProgress.SendProgress( DesignMission.Condition.Battle_Monster, 1 );
        UnionManager.Instance.SendProgress( DesignUnion.Condition.Battle_Monster, 0, 1 );
        PopupLevelRanking.ResetUpdateCur();

        // worldScene was captured before any scene change above, so town state is refreshed only
        // when the scene was a WorldScene at that point.
        if( worldScene != null )
        {
            WorldManager worldMgr = worldScene.GetWorldManager();
            worldMgr.UpdateTownState();
        }
        Global.Instance._friendsManager.EndFriendsBattle( _outputParam._friendsBattleTimeList, Global.Instance._battleData._win );

        return _outputParam;
    }
}
