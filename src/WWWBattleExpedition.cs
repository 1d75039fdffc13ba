/*
 * Runs an expedition battle request and applies a successful result. Req stamps the user id and
 * battle type, lets the friends manager add its fields and hands the response to Ack. Ack logs a
 * win or lose analytics event named after the expedition dungeon and saves the party lists to
 * options. It applies item changes and currencies, publishes the output as _battleData and marks
 * expedition state as changed. It also stores the reward list, then reports mission and union
 * progress before ending the friends battle.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BattleExpeditionParamInput : BattleSimulationParamInput
{
    public long _dungeonIdx;
    public int _dungeonId;
    public List<long> _enemyMonsterIDList = new List<long>();
}

public class BattleExpeditionParamOutput : BattleSimulationParamOutput
{
    public long _dungeonIdx;
    public bool _isAds;
    public List<Item> _itemList = new List<Item>();
    public List<ExpeditionReward> _rewardList = new List<ExpeditionReward>();
}

public class WWWBattleExpedition : WWWData
{
    string _baseURL = "content/battle/battleExpedition/";

    public BattleExpeditionParamInput _inputParam = new BattleExpeditionParamInput();
    public BattleExpeditionParamOutput _outputParam = new BattleExpeditionParamOutput();

    public override void Req()
    {   
        _inputParam._userId = Global.Instance._GameData._userId;
        _inputParam._battleType = Battle.BattleType.Battle_Expedition;
        Global.Instance._friendsManager.SetBattleParam(_inputParam);
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, new WebConnector.WebResult(Ack), true);
        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<BattleExpeditionParamOutput>(response);

        if (_outputParam._result != STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }
        
        // The dungeon is looked up by the index the server returned, here only to name it in
        // analytics; _win == 2 is logged as a loss and every other value as a win.
        Dungeon dg = Global.Instance._GameData._expeditionInfo.GetDungeon( _outputParam._dungeonIdx );
        DesignDungeon dgD = dg.GetDesignDungeon();
        if( _outputParam._win != 2 )
        {
            AnalyticsIntegration.Instance.LogRetention( "battle_expedition_win", TableManager.String( dgD._name ) );
        }
        else
        {
            AnalyticsIntegration.Instance.LogRetention( "battle_expedition_lose", TableManager.String( dgD._name ) );
        }

        UnionManager.Instance.CheckBattleUnionList( _outputParam );
        UnionManager.Instance.CheckChange_Battle_Character( _outputParam );

        // Same comma-joined format as the monster list below: no separator before the first id,
        // and an empty string when the list is empty.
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

        Global.Instance._GameData._cash = _outputParam._cash;
        Global.Instance._GameData._eventCash = _outputParam._eventCash;
        Global.Instance._GameData._actionPoint = _outputParam._actionPoint;
        Global.Instance._battleData = null;
        // Set before the win check below, which reads the outcome from _battleData rather than
        // from _outputParam.
        Global.Instance._battleData = _outputParam;
        // Both expedition flags are raised on every successful response, whatever the outcome.
        Global.Instance._GameData._expeditionInfo._isExpeditionChange = true;
        Global.Instance._GameData._isExepdition = true;
        // Replaces the inventory's expedition reward list and ads flag with the values from this
        // response.
        Global.Instance.GetInventory()._expeditionRewardList = _outputParam._rewardList;
        Global.Instance.GetInventory()._expeditionIsAds = _outputParam._isAds;

        // Expedition_Win progress counts only outcomes other than 2, while the Battle_Monster
        // progress below counts every successful battle.
        if( Global.Instance._battleData._win != 2 )
        {
            WWWMissionProgress.SendProgress( DesignMission.Condition.Expedition_Win, 1 );
            UnionManager.Instance.SendProgress( DesignUnion.Condition.Expedition_Win, 0, 1 );
        }
        
        WWWMissionProgress.SendProgress( DesignMission.Condition.Battle_Monster, 1 );
        UnionManager.Instance.SendProgress( DesignUnion.Condition.Battle_Monster, 0, 1 );
        PopupLevelRanking.ResetUpdateCur();
        Global.Instance._friendsManager.EndFriendsBattle( _outputParam._friendsBattleTimeList, Global.Instance._battleData._win );

        return _outputParam;
    }
}

/// <summary>
/// One expedition reward entry, an item id and its count; marked Serializable so JsonUtility can
/// fill it inside _rewardList.
/// </summary>
[Serializable]
public class ExpeditionReward
{
    public int _itemId;
    public int _itemCount;
}
