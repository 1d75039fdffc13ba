/*
 * Runs an essence-occupation battle and applies a successful result before switching to the Battle
 * scene. Two server states make Ack show a message and request a fresh essence update for the same
 * world, then report success without applying a result. Otherwise Ack saves party lists, applies
 * items and currencies and publishes the output as _battleData. It decides from the world's known
 * essence whether the fight was PVE. Only when _win is 1 does it record the occupied essence,
 * refresh world timers and remove the world's essence. It then ends the friends battle and changes
 * scene.
 */
using UnityEngine;

public class WWWBattleOccupyEssence : WWWData
{
    string _baseURL = "content/battle/battleOccupyEssence/";

    public BattleOccupyEssenceParamInput _inputParam = new BattleOccupyEssenceParamInput();
    public BattleOccupyEssenceParamOutput _outputParam = new BattleOccupyEssenceParamOutput();



    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;
        _inputParam._battleType = BattleType.Battle_Occupy_Essence;
        
        Global.Instance._friendsManager.SetBattleParam(_inputParam);
        
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
        
        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<BattleOccupyEssenceParamOutput>(response);
        
        // Both states get the same handling: message 102307, whose button closes the occupation
        // popups, plus a WWWUpdateEssence request for the same world.
        if (_outputParam._result == STATE.STATE_ESSENCE_UPDATE)
        {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 102307, OnUpdateEssence);
            
            WWWUpdateEssence WWW = WebConnector.Instance.Add<WWWUpdateEssence>();
            
            WWW._inputParam._worldIdx = _outputParam._worldIdx;
            WWW._inputParam._worldId = _outputParam._worldId;
            WWW.Req();
            
            // _result is rewritten to success, so the caller sees a successful return although no
            // battle state was applied.
            _outputParam._result = STATE.STATE_SUCCESS;
            
            return _outputParam;
        }
        else if (_outputParam._result == STATE.STATE_ESSENCE_DEFENCE_NOT_YET)
        {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 102307, OnUpdateEssence);

            WWWUpdateEssence WWW = WebConnector.Instance.Add<WWWUpdateEssence>();

            WWW._inputParam._worldIdx = _outputParam._worldIdx;
            WWW._inputParam._worldId = _outputParam._worldId;
            WWW.Req();

            _outputParam._result = STATE.STATE_SUCCESS;

            return _outputParam;
        }
        
        if (_outputParam._result != STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            
            return _outputParam;
        }
        
        // 공격대 배틀 체크
        UnionManager.Instance.CheckBattleUnionList(_outputParam);
        // 변경된 캐릭터 확인
        UnionManager.Instance.CheckChange_Battle_Character(_outputParam);
        
        // 배틀에 참여한 캐릭터, 몬스터 리스트 저장
        string value = string.Empty;
        // The same string variable builds both lists: character ids first, for example "4,7".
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
        
        // value must be cleared here, or the monster ids would be appended to the saved character
        // list.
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
        
        Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);
        Global.Instance._GameData._gold = _outputParam._gold;
        Global.Instance._GameData._cash = _outputParam._cash;
        Global.Instance._GameData._eventCash = _outputParam._eventCash;
        
        // Refreshes the world scene's top info after the currency fields are updated, only when
        // the current scene is a WorldScene.
        WorldScene scene = SceneDirector.GetCurScene() as WorldScene;
        if (null != scene)
        {
            scene.UpdateTopInfo();
        }
        
        Global.Instance._battleData = null;
        Global.Instance._battleData = _outputParam;
        
        // Set when the world's essence exists but has no owner with a positive user id; it selects
        // the "_new" analytics event names below.
        bool isOldEssence = false;
        
        Global.Instance._GameData._isBattlePVE = true;
        // The essence is looked up before the win branch removes it: an owner user id above 0
        // makes the battle non-PVE, otherwise it stays PVE.
        World w = Global.Instance.GetInventory().GetWorld(_outputParam._worldId);
        if (null != w)
        {
            Essence essence = Global.Instance.GetInventory().GetEssence(w._findEssenceIdx);
            if (null != essence)
            {
                if (0 < essence._owner._userId)
                {
                    Global.Instance._GameData._isBattlePVE = false;
                }
                else
                {
                    isOldEssence = true;
                }
            }
        }
        
        // Cleared on every outcome and set again only on a win, so a draw or loss leaves all three
        // at 0.
        Global.Instance._GameData._occupyEssenceId = 0;
        Global.Instance._GameData._occupyEssenceCount = 0;
        Global.Instance._GameData._occupyEssenceIdx = 0;
        
        // Here only _win == 1 counts as a win; a 0 falls into the lose branch with any other
        // value.
        if (Global.Instance._battleData._win != 1)
        {
            // The analytics label joins table string 102113 formatted with the production level
            // and the production name, separated by a space.
            DesignEssenceProduction production = TableManager.Instance.getEssenceProduction(_outputParam._essence._essenceId);
            if (null != production)
            {
                if (true == isOldEssence)
                {
                    AnalyticsIntegration.Instance.LogRetention("battle_occupyessence_lose_new", string.Format("{0} {1}", string.Format(TableManager.String(102113), production._level), TableManager.String(production._name)));
                }
                else
                {
                    AnalyticsIntegration.Instance.LogRetention("battle_occupyessence_lose", string.Format("{0} {1}", string.Format(TableManager.String(102113), production._level), TableManager.String(production._name)));
                }
            }
        }
        else
        {
            DesignEssenceProduction production = TableManager.Instance.getEssenceProduction(_outputParam._essence._essenceId);
            if (null != production)
            {
                if (true == isOldEssence)
                {
                    AnalyticsIntegration.Instance.LogRetention("battle_occupyessence_win_new", string.Format("{0} {1}", string.Format(TableManager.String(102113), production._level), TableManager.String(production._name)));
                }
                else
                {
                    AnalyticsIntegration.Instance.LogRetention("battle_occupyessence_win", string.Format("{0} {1}", string.Format(TableManager.String(102113), production._level), TableManager.String(production._name)));
                }
            }

            Global.Instance._GameData._occupyEssenceId = _outputParam._essence._essenceId;
            Global.Instance._GameData._occupyEssenceCount = _outputParam._getEssence;
            Global.Instance._GameData._occupyEssenceIdx = _outputParam._essence._idx;
            
            // World timers are converted from epoch milliseconds, values under 1 becoming
            // default(DateTime), before SetWorld stores the world.
            _outputParam._data._findDungeonLimit = 1 > _outputParam._data._findDungeonLimitDouble ? new System.DateTime() : new System.DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findDungeonLimitDouble);
            _outputParam._data._findMonsterLimit = 1 > _outputParam._data._findMonsterLimitDouble ? new System.DateTime() : new System.DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findMonsterLimitDouble);
            _outputParam._data._findEssenceUpdate = 1 > _outputParam._data._findEssenceUpdateDouble ? new System.DateTime() : new System.DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findEssenceUpdateDouble);
            
            Global.Instance.GetInventory().SetWorld(_outputParam._data);
            
            // 에센스 정보 삭제
            Global.Instance.GetInventory().RemoveEssence(_outputParam._data._worldId);
            
            // The world's essence state is redrawn only when the last scene was "World" and the
            // current scene is a WorldScene.
            if (SceneDirector.GetLastScene().Equals("World") && null != scene)
            {
                WorldManager manager = scene.GetWorldManager();
                if (null != manager)
                {
                    manager.UpdateWorldEssenceState(_outputParam._worldId);
                }
            }
        }        
        
        // Ends the friends battle before the Battle scene is loaded, on every successful outcome.
        Global.Instance._friendsManager.EndFriendsBattle(_outputParam._friendsBattleTimeList, Global.Instance._battleData._win);
        
        SceneDirector.ChangeScene("Battle", SceneDirector.LoadingType.Normal);
        
        PopupLevelRanking.ResetUpdateCur();
        
        return _outputParam;
    }
    
    /// <summary>
    /// Button handler for the essence-update message: closes the battle and both supplier popups
    /// with the close animation, then the message box.
    /// </summary>
    public void OnUpdateEssence(GameObject popupObj, UIButton btn)
    {
        PopupManager.Instance.Close(PopupManager.PopupType.Battle, Define.PopupAnimation.Close);
        PopupManager.Instance.Close(PopupManager.PopupType.SupplierOccupy, Define.PopupAnimation.Close);
        PopupManager.Instance.Close(PopupManager.PopupType.SupplierOld, Define.PopupAnimation.Close);
        
        MsgBox.Instance.Close(popupObj);
    }
}
