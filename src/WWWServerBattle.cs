/*
 * Requests a server-run battle and stores the parsed reply in
 * Global.Instance._battleDataFromServer. Req sets the user id and passes an extra true to
 * getWebFormat. Ack parses the reply with Newtonsoft's JsonConvert rather than JsonUtility.
 */
using UnityEngine;
using Newtonsoft.Json;

///////////////////////////////////////////////////////////////////////////////////
//서버 인스턴스 요청
public class WWWServerBattle : WWWData
{
	string _baseURL = "content/battle/serverBattle/";
	public ServerBattleParamInput _inputParam = new ServerBattleParamInput();
	public ServerBattleParamOutput _outputParam = new ServerBattleParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack, true);

		base.Req();
	}
	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonConvert.DeserializeObject<ServerBattleParamOutput>(response);
		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance._battleDataFromServer = null;
		// On success the global field is replaced by this reply; on failure it keeps its previous
		// value.
		Global.Instance._battleDataFromServer = _outputParam;
		return _outputParam;
	}

}
//===============================================================================
//서버 인스턴스 요청.ServerBattle
public class ServerBattleParamInput : BattleSimulationParamInput
{
	/// <summary>
	/// Battle data sent along with the inherited simulation input fields.
	/// </summary>
	public BattleSimulationParamOutput _battleData = new BattleSimulationParamOutput();
}

public class ServerBattleParamOutput : BattleSimulationParamOutput
{
}
//서버 인스턴스 요청.ServerBattle
///////////////////////////////////////////////////////////////////////////////////
