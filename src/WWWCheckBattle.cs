using UnityEngine;
using System.Collections.Generic;

#region 구조체
/// <summary>
/// Carries two full sets of battle data, one from the server and one from the client, so both
/// simulations can be compared.
/// </summary>
public class CheckBattleParamInput : BattleSimulationParamInput
{
	//#시뮬레이션 타입
	public enum eType
	{
		none = 0,
		missCount,						//미스 확률 체크 몇번 검사할 것인가
		missResult,						//두 전투의 승리자가 두번다 같을 것인가
		serverBattle,
		size,
	};

	public eType _type = eType.none;

	//#전투 데이타
	public Battle.BattleType _battleTypeServer;
	public bool _orderServer					= false; //선공 판정  true 1번이 선공, false 2번이 선공
	public int _player1Server					= 0;
	public int _player2Server					= 0;
	/// <summary>
	/// Winner value is 0 when undecided, 1 for player1 and 2 for player2; the client field uses the
	/// same scheme.
	/// </summary>
	public int _winServer						= 0;	//!< 승자 id 0 미정 / 1 player1 / 2 player2
	public decimal _timeServer							= 0;
	public int _startFightRandomSeedServer		= 0;	//시뮬레이션 시작할 때 설정
	public int _listDataCountServer				= 0;
	public List<BattleObject> _initPlayer1ObjectListServer; //실제 전투 오브젝트 정보
	public List<BattleObject> _initPlayer2ObjectListServer; //실제 전투 오브젝트 정보

	public Battle.BattleType _battleTypeClient;
	public bool _orderClient					= false; //선공 판정  true 1번이 선공, false 2번이 선공
	public int _player1Client					= 0;
	public int _player2Client					= 0;
	public int _winClient						= 0;	//!< 승자 id 0 미정 / 1 player1 / 2 player2
	public decimal _timeClient							= 0;
	public int _startFightRandomSeedClient		= 0;	//시뮬레이션 시작할 때 설정
	public int _listDataCountClient				= 0;
	public List<BattleObject> _initPlayer1ObjectListClient; //실제 전투 오브젝트 정보
	public List<BattleObject> _initPlayer2ObjectListClient; //실제 전투 오브젝트 정보
}

public class CheckBattleParamOutput : BattleSimulationParamOutput
{
}

#endregion

/// <summary>
/// Sends a battle check and only parses the reply; nothing local changes, whatever the result.
/// </summary>
public class WWWCheckBattle : WWWData
{
	/// <summary>
	/// Static instance field, not assigned anywhere in this class.
	/// </summary>
	static public WWWCheckBattle www = null;

	string _baseURL = "content/battle/checkBattle/";
	public CheckBattleParamInput _inputParam = new CheckBattleParamInput();
	public CheckBattleParamOutput _outputParam = new CheckBattleParamOutput();

	public WWWCheckBattle()
	{}

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		
		_webFormat = WebConnector.getWebFormat(_baseURL,
		                                       _inputParam,
		                                       Ack,
		                                       false,
		                                       3,
		                                       true);
		
		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<CheckBattleParamOutput>(response);

		return _outputParam;
	}
}
