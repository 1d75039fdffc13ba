/*
 * Runs a guild boss battle request and, on success, applies the result and switches to the Battle
 * scene. Three server states mean the boss schedule has moved on: Ack shows a message whose button
 * closes the battle popup and reopens the guild boss tab. It then reports success without applying
 * a result. Otherwise Ack logs analytics for the scheduled boss and copies currencies. It saves
 * the boss level from before the fight, takes the new boss AP, level and HP, and sends one batched
 * union progress request.
 */
using UnityEngine;
using System;

public class BattleNewBossMonsterParamInput : BattleSimulationParamInput
{
    public byte _lastPartySlot;
    public int _schedule;
    public int _cycle;
    public int _lv;
}

public class BattleNewBossMonsterParamOutput : BattleSimulationParamOutput
{
    public int _newBossAP;
    public DateTime _newBossAPTime;
    /// <summary>
    /// Ack reads only this numeric form and converts it with Util.gettimeof64bit into
    /// GameData._newBossAPTime.
    /// </summary>
    public double _newBossAPTimeDouble;
    public int _lv;
    public long _hp;
}

public class WWWBattleNewBossMonster : WWWData
{
    string _baseURL = "content/battle/battleNewBossMonster/";

    public BattleNewBossMonsterParamInput _inputParam = new BattleNewBossMonsterParamInput();
    public BattleNewBossMonsterParamOutput _outputParam = new BattleNewBossMonsterParamOutput();

    public override void Req()
    {   
        _inputParam._userId = Global.Instance._GameData._userId;
        Global.Instance._friendsManager.SetBattleParam(_inputParam);
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, new WebConnector.WebResult(Ack), true);
        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<BattleNewBossMonsterParamOutput>(response);

        // The three schedule-related states are handled the same way: message 60595 with
        // callBackUpdate as its button handler.
        if( _outputParam._result == STATE.STATE_NEWBOSSMONSTER_CALC_NOT_YET )
        {
            MsgBox.Instance.Show( MsgBox.MSGBOXTYPE.MsgBox_One, 60595, callBackUpdate );
            // _result is rewritten to success, so the caller sees a successful return although no
            // battle state below was applied.
            _outputParam._result = STATE.STATE_SUCCESS;
            return _outputParam;
        }
        else if( _outputParam._result == STATE.STATE_NEWBOSSMONSTER_UPDATE )
        {
            MsgBox.Instance.Show( MsgBox.MSGBOXTYPE.MsgBox_One, 60595, callBackUpdate );
            _outputParam._result = STATE.STATE_SUCCESS;
            return _outputParam;
        }
        else if( _outputParam._result == STATE.STATE_NEWBOSSMONSTER_IS_REWARD )
        {
            MsgBox.Instance.Show( MsgBox.MSGBOXTYPE.MsgBox_One, 60595, callBackUpdate );
            _outputParam._result = STATE.STATE_SUCCESS;
            return _outputParam;
        }
        else if (_outputParam._result != STATE.STATE_SUCCESS)
        {
            // For any other failure the battle popup, if open, has _isBattleStart cleared and no
            // result is applied.
            Log.Error("response content error");
            PopupBattle popup = PopupManager.Instance.GetPopupScript<PopupBattle>( PopupManager.PopupType.Battle );
            if( null != popup ) 
            {
                popup._isBattleStart = false;
            }
            return _outputParam;
        }

        // The boss comes from the current schedule, not the response; _win 1 is logged as a win, 0
        // as a draw and any other value as a loss.
        DesignMonster data = TableManager.Instance.GetMonster( Global.Instance._GameData._newBossSchedule._bossId );
        if( _outputParam._win == 1 )
        {
            AnalyticsIntegration.Instance.LogRetention( "battle_boss_win", TableManager.String( data._name ) );
        }
        else if(_outputParam._win == 0)
        {
            AnalyticsIntegration.Instance.LogRetention( "battle_boss_draw", TableManager.String( data._name ) );
        }
        else
        {
            AnalyticsIntegration.Instance.LogRetention( "battle_boss_lose", TableManager.String( data._name ) );
        }

        UnionManager.Instance.CheckBattleUnionList( _outputParam );
        UnionManager.Instance.CheckChange_Battle_Character( _outputParam );

        Global.Instance._GameData._cash = _outputParam._cash;
        Global.Instance._GameData._eventCash = _outputParam._eventCash;
        Global.Instance._GameData._actionPoint = _outputParam._actionPoint;
        Global.Instance._battleData = null;
        Global.Instance._battleData = _outputParam;
        Global.Instance._isBossBattle = true;
        // Must be read before the next lines overwrite the schedule level with the response's _lv.
        Global.Instance._GameData._battleBeforeNewBossLevel = Global.Instance._GameData._newBossSchedule._lv;

        Global.Instance._GameData._newBossAP = _outputParam._newBossAP;
        Global.Instance._GameData._newBossAPTime = Util.gettimeof64bit( _outputParam._newBossAPTimeDouble );
        Global.Instance._GameData._newBossSchedule._lv = _outputParam._lv;
        Global.Instance._GameData._newBossSchedule._hp = _outputParam._hp;

        // Union conditions below are collected in this list and sent together by the single Req
        // call further down.
        WWWUnionProgressList wwwList = WebConnector.Instance.Add<WWWUnionProgressList>();
        
        if( _outputParam._win == 2 )
        {
            // Only boss ids 702 and 703 add a lose condition, each its own; a loss against any
            // other boss adds none.
            if( Global.Instance._GameData._newBossSchedule._bossId == 702 )
            {
                wwwList.Add( DesignUnion.Condition.Boss_Lose_Crowd, 0, 1 );
            }
            else if( Global.Instance._GameData._newBossSchedule._bossId == 703 )
            {
                wwwList.Add( DesignUnion.Condition.Boss_Lose_Ashwood, 0, 1 );
            }
        }

        WWWMissionProgress.SendProgress( DesignMission.Condition.Battle_Monster, 1 );
        wwwList.Add( DesignUnion.Condition.Battle_Monster, 0, 1 );
        // The boss-related popups are closed before the scene changes to Battle.
        PopupManager.Instance.Close( PopupManager.PopupType.FindMonster );
        PopupManager.Instance.Close( PopupManager.PopupType.Guild );
        PopupManager.Instance.Close( PopupManager.PopupType.Battle );

        WWWMissionProgress.SendProgress( DesignMission.Condition.Battle_Boss, 1 );
        wwwList.Add( DesignUnion.Condition.Battle_Boss, 0, 1 );
        wwwList.Req();

        // Marks the battle as PVE before loading the Battle scene.
        Global.Instance._GameData._isBattlePVE = true;
        SceneDirector.ChangeScene( "Battle" );
        PopupLevelRanking.ResetUpdateCur();
        Global.Instance._friendsManager.EndFriendsBattle( _outputParam._friendsBattleTimeList, Global.Instance._battleData._win ); 

        return _outputParam;
    }

    /// <summary>
    /// Button handler for the schedule message: closes the battle popup, asks an open guild popup
    /// to show its boss tab, then closes the message box.
    /// </summary>
    void callBackUpdate( GameObject obj, UIButton btn )
    {
        PopupManager.Instance.Close( PopupManager.PopupType.Battle );
        PopupGuild popup = PopupManager.Instance.GetPopupScript<PopupGuild>( PopupManager.PopupType.Guild );
        if( popup != null)
        {
            popup.RequestTab( PopupGuild.eTab.boss );
        }
        MsgBox.Instance.Close( obj );
    }
}
