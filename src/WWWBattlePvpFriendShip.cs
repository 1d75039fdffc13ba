/*
 * Sends a friendly PVP battle and applies the reply. Req fills the user id and the same Battle_PVP
 * type that ranked PVP uses, then registers Ack. On success Ack refreshes the top info bar when
 * the world scene is showing and stores the reply as battle data. It then runs the union battle
 * check, adds one guild friendship count, and ends the friends battle. It changes no currencies
 * and loads no scene.
 */
using UnityEngine;

public class BattlePvpFriendShipParamInput : BattleSimulationParamInput
{
    public byte _lastPartySlot;
    public MatchInfo _matchInfo = new MatchInfo();
}


/// <summary>
/// Adds nothing to the shared battle output; the fields Ack reads come from the base class.
/// </summary>
public class BattlePvpFriendShipParamOutput : BattleSimulationParamOutput
{
}

public class WWWBattlePvpFriendShip : WWWData
{
    string _baseURL = "content/battle/battlePvpFriendShip/";
    
    public BattlePvpFriendShipParamInput _inputParam = new BattlePvpFriendShipParamInput();
    public BattlePvpFriendShipParamOutput _outputParam = new BattlePvpFriendShipParamOutput();
    

    
    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;
        _inputParam._battleType = BattleType.Battle_PVP;
        
        Global.Instance._friendsManager.SetBattleParam(_inputParam);
        
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
        
        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<BattlePvpFriendShipParamOutput>(response);
        if (_outputParam._result != STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");

            return _outputParam;
        }

        // The "as" cast yields null when the current scene is not a WorldScene, so the top info is
        // refreshed only there.
        WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
        if (null != worldScene)
        {
            worldScene.UpdateTopInfo();
        }
        
        Global.Instance._battleData = null;
        Global.Instance._battleData = _outputParam;

        // 공격대 배틀 체크
        UnionManager.Instance.CheckBattleUnionList(_outputParam);

        // Adds one to the guild friendship count for every successful friendly battle, whatever
        // its outcome.
        UnionManager.Instance.SendProgress(DesignUnion.Condition.Guild_FriendShip_Count, 0, 1);

        Global.Instance._friendsManager.EndFriendsBattle(_outputParam._friendsBattleTimeList, Global.Instance._battleData._win);

        return _outputParam;
    }
}
