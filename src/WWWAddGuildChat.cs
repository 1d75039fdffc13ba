/*
 * Posts a guild chat line with the player's user and guild ids. Nothing from the reply is kept; on
 * success only the guild popup, if one is returned, is told to add the chat.
 */
using UnityEngine;

/// <summary>
/// Sends a chat line to the guild; the open guild popup then reloads its chat tab.
/// </summary>
public class WWWAddGuildChat : WWWData
{
	private string _baseURL = "content/guild/addGuildChat/";

	public AddGuildChatParamInput _inputParam = new AddGuildChatParamInput();
	public AddGuildChatParamOutput _outputParam = new AddGuildChatParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		_inputParam._guildId = Global.Instance._GameData._guildId;

		// Ack converts to WebResult as a method group, and the other arguments keep their
		// defaults.
		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<AddGuildChatParamOutput>(response);
		if (_outputParam._result != WWWData.STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		PopupGuild popup = PopupManager.Instance.GetPopupScript<PopupGuild>(PopupManager.PopupType.Guild);
		if (popup != null)
		{
			popup.AddChat();
		}
		return _outputParam;
	}
}
