/*
 * Fetches one guild tab's contents and routes them by tab: chat rows to the chat popup, boss
 * records to the boss popup, and boss state into game data. Req stamps the user id and registers
 * Ack. On success Ack updates each popup only when it is open and the reply's _tab matches that
 * popup's tab. Boss state is synced only when the reply concerns the player's own guild, after
 * which the guild popup's AP and the world scene's boss icon are refreshed.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
public class WWWGetGuildTabList : WWWData
{
	/** url path */
	private string _baseURL = "content/guild/getGuildTabList/";

	public GetGuildTabListParamInput 	_inputParam 			= new GetGuildTabListParamInput();
	public GetGuildTabListParamOutput	_outputParam 			= new GetGuildTabListParamOutput();

	public WWWGetGuildTabList()
		: base()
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
		_outputParam = JsonUtility.FromJson<GetGuildTabListParamOutput>(response);
		if (_outputParam._result != WWWData.STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

        GameObject _popupObject = PopupManager.Instance.GetPopup(PopupManager.PopupType.GuildChat);
        if (null != _popupObject && _outputParam._tab == (byte)PopupGuildChat.eGuildTab.Chatting)
        {
            PopupGuildChat _popup = _popupObject.GetComponent<PopupGuildChat>();
            // The second argument is true only when _lastChatIdx is above zero; a value of 0
            // passes false.
            _popup.UpdateList(_outputParam._chatList, 0 < _outputParam._lastChatIdx);
        }

        _popupObject = PopupManager.Instance.GetPopup(PopupManager.PopupType.GuildBoss);
		// Checked against the boss popup's own tab enum, so a chat reply does not reach this popup
		// even when it is open.
		if(null != _popupObject && _outputParam._tab == (byte)PopupGuildBoss.eGuildTab.Record)
		{
			PopupGuildBoss _popup = _popupObject.GetComponent<PopupGuildBoss>();
			_popup.UpdateList(_outputParam._bossList);
		}

        // A reply for another guild leaves the player's stored boss data and icons untouched.
        if (Global.Instance._GameData._guildId == _outputParam._guildId)
        {
            Global.Instance._GameData.SetGuildNewBossData(_outputParam._isNewBossReward, _outputParam._newBossSchedule);

            PopupGuild _guildPopup = PopupManager.Instance.GetPopupScript<PopupGuild>(PopupManager.PopupType.Guild);
            if (null != _guildPopup)
            {
                _guildPopup.UpdateBossAP();
            }

            // Each as cast is null unless the current scene is that type, so only the active
            // scene's menu is refreshed.
            WorldScene _worldScene = SceneDirector.GetCurScene() as WorldScene;
            if (_worldScene != null)
            {
                _worldScene._globalMenu.UpdateBossIcon();
            }

            OtherWorldScene _otherWorldScene = SceneDirector.GetCurScene() as OtherWorldScene;
            if (_otherWorldScene != null)
            {
                _otherWorldScene._globalMenu.UpdateBossIcon();
            }
        }

		return _outputParam;		
	}
}
