/*
 * Starts a guild boss battle on the server and, on success, has an open guild popup reload its
 * boss tab. Req sets only the user id, and the input and output types add no fields of their own.
 */
using UnityEngine;

///////////////////////////////////////////////////////////////////////////////////
//길드 보스 전투 시작 요청
public class WWWStartGuildNewBossBattle : WWWData
{
	string _baseURL = "content/guild/StartGuildNewBossBattle/";
	public StartGuildNewBossBattleParamInput _inputParam = new StartGuildNewBossBattleParamInput();
	public StartGuildNewBossBattleParamOutput _outputParam = new StartGuildNewBossBattleParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}
	public WWWParamOutput Ack(string jsonData)
	{
		_outputParam = JsonUtility.FromJson<StartGuildNewBossBattleParamOutput>(jsonData);
		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		PopupGuild popup = PopupManager.Instance.GetPopupScript<PopupGuild>(PopupManager.PopupType.Guild);
		// With no guild popup open nothing is refreshed, and the reply is still returned.
		if(popup != null)
		{
			popup.RequestTab(PopupGuild.eTab.boss);
		}

		return _outputParam;
	}
}
//===============================================================================
//길드 보스 전투 시작.StartGuildBossBattle
public class StartGuildNewBossBattleParamInput : WWWParamInput
{
}

public class StartGuildNewBossBattleParamOutput : WWWParamOutput
{
}
//길드 보스 전투 시작.StartGuildBossBattle
///////////////////////////////////////////////////////////////////////////////////
