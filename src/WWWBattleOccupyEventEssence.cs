/*
 * Sends a battle request to occupy an event essence and applies the server's reply. Req fills the
 * user id and battle type, lets the friends manager add its battle fields, and registers Ack as
 * the response handler before handing off to base Req. Ack parses the JSON reply. Two event states
 * are handled in place and rewritten to success, while any other failure returns early. A
 * successful reply stores the participant lists as options, copies currencies into game data,
 * becomes the global battle data, ends the friends battle and loads the Battle scene.
 */
using UnityEngine;

public class BattleOccupyEventEssenceParamInput : BattleSimulationParamInput
{
    /// <summary>
    /// Ack's deleted-essence branch uses this index to drop the matching invite requests from game
    /// data.
    /// </summary>
    public long _eventEssenceIdx;      // 에센스 인덱스.
}


public class BattleOccupyEventEssenceParamOutput : BattleSimulationParamOutput
{
    public NewEssenceData _eventEssenceData = new NewEssenceData();
}


public class WWWBattleOccupyEventEssence : WWWData
{
    /// <summary>
    /// Relative endpoint path handed to getWebFormat together with the input and the Ack callback.
    /// </summary>
    string _baseURL = "content/battle/battleOccupyEventEssence/";

    public BattleOccupyEventEssenceParamInput _inputParam = new BattleOccupyEventEssenceParamInput();
    public BattleOccupyEventEssenceParamOutput _outputParam = new BattleOccupyEventEssenceParamOutput();



    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;
        _inputParam._battleType = BattleType.Battle_Occupy_EventEssence;
        
        Global.Instance._friendsManager.SetBattleParam(_inputParam);
        
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
        
        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<BattleOccupyEventEssenceParamOutput>(response);

        // Already occupied: the message box's button is wired to OnUpdateEssence, and a separate
        // request fetches fresh data for the essence index carried in the reply.
        if (_outputParam._result == STATE.STATE_EVENT_ALREADY_OCCUPY)
        {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 53771, OnUpdateEssence);

            WWWGetEventEssence WWW = WebConnector.Instance.Add<WWWGetEventEssence>();

            WWW._inputParam._eventEssenceIdxList.Add(_outputParam._eventEssenceData._idx);
            WWW.Req();

            // Rewritten to success so callers that check _result see no failure, even though no
            // battle data is stored and no scene loads on this path.
            _outputParam._result = STATE.STATE_SUCCESS;

            return _outputParam;
        }
        else if (_outputParam._result == STATE.STATE_EVENT_ESSENCE_DELETED)
        {
            // Deleted essence: pending invite requests for the index sent in the request are
            // removed, a top message is shown briefly, and the result is again rewritten to
            // success.
            Global.Instance._GameData.RemoveEventEssenceInviteRequestByEssenceIdx(_inputParam._eventEssenceIdx);

            InstanceMsg.Instance.AddMsg(53779, InstanceMsg.Position.Top, 1f);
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
        // Joins the indices with commas without a trailing separator, e.g. 3, 7, 9 becomes
        // "3,7,9"; an empty list stores an empty string.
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
        
        Global.Instance._GameData._cash = _outputParam._cash;
        Global.Instance._GameData._eventCash = _outputParam._eventCash;
        Global.Instance._GameData._actionPoint = _outputParam._actionPoint;
        Global.Instance._battleData = null;
        Global.Instance._battleData = _outputParam;

        Global.Instance._GameData._isBattlePVE = true;
        // The occupy battle counts as PVE and never marks an opened region, so the region id is
        // reset to 0 here.
        Global.Instance._GameData._worldOpenRegionID = 0;
        
        // The essence is stored in the inventory unless _win is 2, the value the open-region
        // request logs as a loss.
        if (Global.Instance._battleData._win != 2)
        {
            Global.Instance.GetInventory().SetEventEssence(_outputParam._eventEssenceData);

        }
        
        Global.Instance._friendsManager.EndFriendsBattle(_outputParam._friendsBattleTimeList, Global.Instance._battleData._win);
        
        // The Battle scene is loaded only on the success path, after _battleData already holds
        // this reply.
        SceneDirector.ChangeScene("Battle", SceneDirector.LoadingType.Normal);
        
        PopupLevelRanking.ResetUpdateCur();
        
        return _outputParam;
    }
    
    /// <summary>
    /// Button handler for the already-occupied message box: it closes the battle and occupy-invite
    /// popups first, then the box itself.
    /// </summary>
    public void OnUpdateEssence(GameObject popupObj, UIButton btn)
    {
        PopupManager.Instance.Close(PopupManager.PopupType.Battle, Define.PopupAnimation.Close);
        PopupManager.Instance.Close(PopupManager.PopupType.InviteSanctumOccupy, Define.PopupAnimation.Close);

        MsgBox.Instance.Close(popupObj);
    }
}
