/*
 * Fetches a weekly guild medal ranking and hands the rows to the guild ranking popup if it is
 * open. Req fills in the user id and registers Ack. Ack deserializes the reply and, on success,
 * passes the _ranking list to the popup's UpdateList.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GetGuildMedalRankingParamInput : WWWParamInput
{
	public int			_weekofyear;
	public int			_guildId;
}
            
public class GetGuildMedalRankingParamOutput : WWWParamOutput
{
	public int											_weekofyear;
	public int											_guildId;

	public List<GetGuildMedalRankingPramOutPutData> 	_ranking 		= new List<GetGuildMedalRankingPramOutPutData>();
}

[Serializable]
public class GetGuildMedalRankingPramOutPutData
{
	// Ranking lists the guild ranking popup keeps; only the current one.
	public enum Type
	{
		Cur = 0,
	}

	public int										_rank;
	public int										_guildId;
	public string									_guildName;
	public int										_nationId;
	/// <summary>
	/// Both counters start at zero, which is also what they hold when the reply leaves them out.
	/// </summary>
	public short									_member				= 0;
	public long										_medal				= 0;
}

public class WWWGetGuildMedalRanking : WWWData
{
	/** url path */
	private string _baseURL = "content/rank/getGuildMedalRanking/";

	public GetGuildMedalRankingParamInput 	_inputParam 			= new GetGuildMedalRankingParamInput();
	public GetGuildMedalRankingParamOutput	_outputParam 			= new GetGuildMedalRankingParamOutput();

	public WWWGetGuildMedalRanking()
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
		_outputParam = JsonUtility.FromJson<GetGuildMedalRankingParamOutput>(response);

		// Looked up before the result check so the failure path can also reach the popup through
		// ResetBlock.
		PopupGuildRanking _popup = PopupManager.Instance.GetPopupScript<PopupGuildRanking>(PopupManager.PopupType.GuildRanking);
        if (_outputParam._result != WWWData.STATE.STATE_SUCCESS)
        {
            if (null != _popup)
            {
                // Called only on a failed reply, so the popup is not left blocked after an error.
                _popup.ResetBlock();
            }

			Log.Error("response content error");
			return _outputParam;
		}

        if (null != _popup)
        {
            _popup.UpdateList(_outputParam._ranking);
        }

		return _outputParam;		
	}
}
