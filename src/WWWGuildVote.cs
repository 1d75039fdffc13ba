/*
 * Sends the user's vote on a guild vote and applies the reply to the open guild popups. Req stamps
 * the user id and registers Ack as the reply handler. Ack closes the vote and detail popups first,
 * then splits on the result. Both branches refresh the guild popup and show a top message.
 */
using UnityEngine;

public class GuildVoteParamInput : WWWParamInput
{
    public enum eType
    {
        none = 0,
        guildMasterChange = 1,

        size
    }

    /// <summary>
    /// Carried as a byte cast from eType; besides none and the size sentinel, guildMasterChange is
    /// the only kind defined.
    /// </summary>
    public byte _type = (int)eType.none;

    public bool _isAgree = false;
}

public class GuildVoteParamOutput : WWWParamOutput
{
    public bool _isVote;

    public GetGuildVotePramOutPutData _voteData = new GetGuildVotePramOutPutData();
}

public class WWWGuildVote : WWWData
{
    private string _baseURL = "content/guild/guildVote/";
    public GuildVoteParamInput _inputParam = new GuildVoteParamInput();
    public GuildVoteParamOutput _outputParam = new GuildVoteParamOutput();

    public WWWGuildVote()
    {
    }

    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;

        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<GuildVoteParamOutput>(response);

        // These popups close before the result is checked, so they close on failure as well as on
        // success.
        PopupManager.Instance.Close(PopupManager.PopupType.GuildVote, Define.PopupAnimation.Close);

        PopupManager.Instance.Close(PopupManager.PopupType.GuildDetail, Define.PopupAnimation.Close);

        PopupGuild popup_guild = PopupManager.Instance.GetPopupScript<PopupGuild>(PopupManager.PopupType.Guild);

        if(_outputParam._result != WWWData.STATE.STATE_SUCCESS)
        {
            // After this rewrite the caller sees success, while the failure is still reported here
            // through message 53663 and a guild refresh.
            _outputParam._result = WWWData.STATE.STATE_SUCCESS;

            if (popup_guild != null)
            {
                popup_guild.AddChat();

                popup_guild.RequestInformation();
            }

            InstanceMsg.Instance.AddMsg(53663, InstanceMsg.Position.Top);

            return _outputParam;
        }

        if (popup_guild != null)
        {
            // The +1 counts this agreeing vote, because the popup's vote data is only refreshed by
            // UpdateVote below; with _agreeCount 2 and _agreeLimit 3, an agree reaches 3 and adds
            // a chat entry.
            if (_inputParam._isAgree == true && popup_guild._voteData._agreeCount + 1 >= popup_guild._voteData._agreeLimit)
            {
                popup_guild.AddChat();
            }

            popup_guild.UpdateVote(_outputParam._voteData, _outputParam._isVote);
        }

        InstanceMsg.Instance.AddMsg(53662, InstanceMsg.Position.Top);

        return _outputParam;
    }
}
