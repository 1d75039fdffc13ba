/*
 * Looks up the player's guild and opens the next guild or PvP popup. Req sends the user id, and
 * the caller may set _isOpenGuild. On success Ack stores the guild id and name in game data and
 * resets boss reward state when the player has no guild. It then opens the PvP ranking popup, the
 * guild popup or the guild search popup, in that order of preference.
 */
using UnityEngine;

public class WWWGetGuildId : WWWData
{
	/** url path */
	private string _baseURL = "content/guild/getGuildId/";

	public GetGuildIdParamInput _inputParam = new GetGuildIdParamInput();
	public GetGuildIdParamOutput _outputParam = new GetGuildIdParamOutput();
	public WWWGetGuildId()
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
		_outputParam = JsonUtility.FromJson<GetGuildIdParamOutput>(response);
		if (_outputParam._result != WWWData.STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance._GameData._guildId = _outputParam._guildId;
		Global.Instance._GameData._guildName = _outputParam._guildName;

		// No guild, meaning an id of zero or less, clears the new boss reward flag and refreshes
		// the boss icon on whichever of the two scene types is current.
		if (Global.Instance._GameData._guildId <= 0)
		{
            Global.Instance._GameData._isNewBossReward = false;

            WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
			if (worldScene != null)
            {
				worldScene._globalMenu.UpdateBossIcon();
            }

            OtherWorldScene otherWorldScene = SceneDirector.GetCurScene() as OtherWorldScene;
			if (otherWorldScene != null)
            {
				otherWorldScene._globalMenu.UpdateBossIcon();
            }
		}

        // Ranking data already held in the popup's static field, while the PvP popup is open,
        // takes priority, and no guild popup is shown.
        if (PopupPvpRanking._listData != null && PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.Pvp) == true)
        {
            PopupPvpRanking _popup = PopupManager.Instance.Show<PopupPvpRanking>(PopupManager.PopupType.PvpRanking, Define.PopupAnimation.Open);
            _popup.InitPopup();
        }
        else
        {
            // A guild member gets the guild popup and a Guild_Join progress of 1 each time this
            // path runs; a non-member sees the search popup only when _isOpenGuild was set.
            if (0 < Global.Instance._GameData._guildId)
            {
                PopupGuild _popup = PopupManager.Instance.Show<PopupGuild>(PopupManager.PopupType.Guild, Define.PopupAnimation.Open);
				_popup.InitPopup(Global.Instance._GameData._guildId);

				WWWMissionProgress.SendProgress(DesignMission.Condition.Guild_Join, 1);
            }
            else if (_inputParam._isOpenGuild == true)
            {
                PopupGuildSearch _popup = PopupManager.Instance.Show<PopupGuildSearch>(PopupManager.PopupType.GuildSearch, Define.PopupAnimation.Open);
                _popup.InitPopup();
            }
        }

		return _outputParam;
	}
}
