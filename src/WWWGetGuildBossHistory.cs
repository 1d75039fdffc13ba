/*
 * Fetches the help history of one guild boss and leaves it in _outputParam. Req fills only the
 * user id, so the caller sets _bossIdx and _bossId first. Ack parses the reply and logs on
 * failure, but changes no game state either way. Callers read the boss summary and the list of
 * participant records from the returned object.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GetGuildBossHistoryParamInput : WWWParamInput
{
	public long _bossIdx;
	public int _bossId;
}

public class GetGuildBossHistoryParamOutput : WWWParamOutput
{
	public long _bossIdx;
	public int _bossId;
	public int _finder;
	/// <summary>
	/// The boss's hp together with the summed hp dealt by helpers, as the server reports them.
	/// </summary>
	public long _hp;
	public long _sumHelpHp;
	/// <summary>
	/// Flags about the player's own involvement, copied straight from the reply.
	/// </summary>
	public bool _existMyRecord;
	public bool _alreadyBattle;
	public short _myHelpCount;
	public List<GetGuildBossHistoryPramOutPutData> _list = new List<GetGuildBossHistoryPramOutPutData>();
}

/// <summary>
/// One record per participant, with up to five character slots spelled out as numbered fields
/// instead of arrays. JsonUtility maps fields by exact name, so any rename here breaks parsing of
/// the matching JSON key.
/// </summary>
[Serializable]
public class GetGuildBossHistoryPramOutPutData
{
	public byte _rank;
	public int _honorPoint;
	public string _userName;
	public long _helpHp;
	public long _idx;
	public long _bossIdx;
	public int _guildId;
	public int _userId;
	public int _battlePoint;
	/// <summary>
	/// Slot fields come in groups of id, grade, level and enchant level, numbered 1 to 5.
	/// </summary>
	public int _charId1;
	public int _charGrade1;
	public int _charLv1;
	public byte _charEnchantLevel1;
	public int _charId2;
	public int _charGrade2;
	public int _charLv2;
	public byte _charEnchantLevel2;
	public int _charId3;
	public int _charGrade3;
	public int _charLv3;
	public byte _charEnchantLevel3;
	public int _charId4;
	public int _charGrade4;
	public int _charLv4;
	public byte _charEnchantLevel4;
	public int _charId5;
	public int _charGrade5;
	public int _charLv5;
	public byte _charEnchantLevel5;
	/// <summary>
	/// These bytes form a grid: the trailing _1 to _5 follows the slot numbering, and the leading 0
	/// to 5 gives six values per slot, thirty in all.
	/// </summary>
	public byte _charHonorVesiture0_1;
	public byte _charHonorVesiture1_1;
	public byte _charHonorVesiture2_1;
	public byte _charHonorVesiture3_1;
	public byte _charHonorVesiture4_1;
	public byte _charHonorVesiture5_1;
	public byte _charHonorVesiture0_2;
	public byte _charHonorVesiture1_2;
	public byte _charHonorVesiture2_2;
	public byte _charHonorVesiture3_2;
	public byte _charHonorVesiture4_2;
	public byte _charHonorVesiture5_2;
	public byte _charHonorVesiture0_3;
	public byte _charHonorVesiture1_3;
	public byte _charHonorVesiture2_3;
	public byte _charHonorVesiture3_3;
	public byte _charHonorVesiture4_3;
	public byte _charHonorVesiture5_3;
	public byte _charHonorVesiture0_4;
	public byte _charHonorVesiture1_4;
	public byte _charHonorVesiture2_4;
	public byte _charHonorVesiture3_4;
	public byte _charHonorVesiture4_4;
	public byte _charHonorVesiture5_4;
	public byte _charHonorVesiture0_5;
	public byte _charHonorVesiture1_5;
	public byte _charHonorVesiture2_5;
	public byte _charHonorVesiture3_5;
	public byte _charHonorVesiture4_5;
	public byte _charHonorVesiture5_5;
}

public class WWWGetGuildBossHistory : WWWData
{
	private string _baseURL = "content/guild/getGuildBossHistory/";
	public GetGuildBossHistoryParamInput _inputParam = new GetGuildBossHistoryParamInput();
	public GetGuildBossHistoryParamOutput _outputParam = new GetGuildBossHistoryParamOutput();
	
	public override void Req() 
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		_webFormat = WebConnector.getWebFormat( _baseURL, _inputParam, new WebConnector.WebResult( Ack ) );
		
		// 베이스 호출
		base.Req();
	}
	
	public WWWParamOutput Ack( string response )
	{
		_outputParam = JsonUtility.FromJson<GetGuildBossHistoryParamOutput>( response );
		// json -> class
		if ( _outputParam._result != STATE.STATE_SUCCESS )
		{
			Log.Error("response content error");
			
			return _outputParam;
		}	
		
		return _outputParam;
	}
}
