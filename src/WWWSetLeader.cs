/*
 * Sets the player's leader on the server. On success it keeps the returned summary as the player's
 * own leader info and refreshes the leader card and the world menu.
 */
using UnityEngine;

public class SetLeaderParamInput : WWWParamInput
{ 
    public long _characterIdx;
    public long _monsterIdx;
    public int _honorPoint;
    public string _userName;
}

public class SetLeaderParamOutput : WWWParamOutput
{
    public LeaderInfo _leaderInfo = new LeaderInfo();
}

public class WWWSetLeader : WWWData
{
    private string _baseURL = "content/leader/setLeader/";
    public SetLeaderParamInput _inputParam = new SetLeaderParamInput();
    public SetLeaderParamOutput _outputParam = new SetLeaderParamOutput();

    public WWWSetLeader()
    {
    }

    /// <summary>
    /// The caller fills the unit ids, honor point and name first; Req adds only the user id.
    /// </summary>
    public override void Req()
    {
        this._inputParam._userId = Global.Instance._GameData._userId;
        this._webFormat = WebConnector.getWebFormat(this._baseURL, this._inputParam, new WebConnector.WebResult(this.Ack), false, 3, true, string.Empty);
        base.Req();
    }

    /// <summary>
    /// A non-success reply is logged and returned, and the stored leader info stays as it was.
    /// </summary>
    public WWWParamOutput Ack(string response)
    {
        this._outputParam = JsonUtility.FromJson<SetLeaderParamOutput>(response);
        if (this._outputParam._result != WWWData.STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return this._outputParam;
        }

        // The server's summary replaces the game data's leader info reference outright.
        Global.Instance._GameData._myLeaderInfo = this._outputParam._leaderInfo;

        PopupFriends popup = PopupManager.Instance.GetPopupScript<PopupFriends>(PopupManager.PopupType.Friends);
        if (null != popup)
        {
            popup.UpdateMyLeaderCard();
        }
        // The world menu updates only when the current scene is a WorldScene.
        WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
        if (worldScene != null)
        {
            worldScene._globalMenu.UpdateNoLeader();
        }
        return this._outputParam;
    }
}
