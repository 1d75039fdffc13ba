/*
 * Proposes a guild vote of the given kind and refreshes the guild views with whatever the reply
 * is. Req stamps the user id and registers Ack. Ack shows a message when a proposal already
 * exists, forces the result to success, then refreshes the detail popup and adds chat to the guild
 * popup.
 */
using UnityEngine;

public class GuildVoteProposeParamInput : WWWParamInput
{
    /// <summary>
    /// Reuses the vote kinds from GuildVoteParamInput.eType, stored as a byte.
    /// </summary>
    public byte _type = (int)GuildVoteParamInput.eType.none;
}

public class GuildVoteProposeParamOutput : WWWParamOutput
{
}

public class WWWGuildVotePropose : WWWData
{
    private string _baseURL = "content/guild/guildVotePropose/";
    public GuildVoteProposeParamInput _inputParam = new GuildVoteProposeParamInput();
    public GuildVoteProposeParamOutput _outputParam = new GuildVoteProposeParamOutput();

    public WWWGuildVotePropose()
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
        _outputParam = JsonUtility.FromJson<GuildVoteProposeParamOutput>(response);

        // Of the failure results, only "already proposed" gets a user message (60552).
        if (_outputParam._result == STATE.STATE_GUILD_VOTE_PROPOSE_ALREADY)
        {
            InstanceMsg.Instance.AddMsg(60552, InstanceMsg.Position.Top);
        }

        // Every result is turned into success here, so other failures pass without a message or
        // log.
        _outputParam._result = WWWData.STATE.STATE_SUCCESS;

        GameObject popup_guild = PopupManager.Instance.GetPopup(PopupManager.PopupType.GuildDetail);
        if (popup_guild != null)
        {
            PopupGuildDetail script = popup_guild.GetComponent<PopupGuildDetail>();
            script.RequestInformation();
        }

        PopupGuild script_anno = PopupManager.Instance.GetPopupScript<PopupGuild>(PopupManager.PopupType.Guild);
        if (script_anno != null)
        {
            script_anno.AddChat();
        }

        return _outputParam;
    }
}
