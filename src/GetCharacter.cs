/*
 * Requests the user's character list and, on a success result, hands the whole parsed list to the
 * inventory through setCharacterListData. Req only sets the user id before base.Req. Any other
 * result is logged and returned without touching the inventory.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using LitJson;
public class GetCharacterParamInput : WWWParamInput
{
}

public class GetCharacterParamOutput : WWWParamOutput
{
	public List<GetCharacterPramOutPutData>	_listData = new List<GetCharacterPramOutPutData>();
}

/// <summary>
/// Marked Serializable so JsonUtility can fill list elements of this type. Each entry carries five
/// item slots, five skill enchant levels and six honor vestiture bytes.
/// </summary>
[Serializable]
public class GetCharacterPramOutPutData
{
	public long			_idx;
	public int			_characterId;
	public int			_grade;
	public int			_level;
	public byte			_enchantLevel;
	public Item			_itemSlot1;
	public Item			_itemSlot2;
	public Item			_itemSlot3;
	public Item			_itemSlot4;
	public Item			_itemSlot5;
	public bool			_isLock;
	public byte			_skill1EnchantLevel;
	public byte			_skill2EnchantLevel;
	public byte			_skill3EnchantLevel;
	public byte			_skill4EnchantLevel;
	public byte			_skill5EnchantLevel;
	public byte			_honorVestiture0;
	public byte			_honorVestiture1;
	public byte			_honorVestiture2;
	public byte			_honorVestiture3;
	public byte			_honorVestiture4;
	public byte			_honorVestiture5;
}

public class WWWGetCharacter : WWWData 
{
	string _baseURL = "content/character/getCharacter/";
	public GetCharacterParamInput _inputParam = new GetCharacterParamInput();
	public GetCharacterParamOutput _outputParam = new GetCharacterParamOutput();
	
	public WWWGetCharacter()
	{
	}

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		
		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam,new WebConnector.WebResult( Ack));
		base.Req ();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<GetCharacterParamOutput>(response);
		
		if(_outputParam._result != WWWData.STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// Nothing is filtered or converted here; the parsed list goes to the inventory as is.
		Global.Instance._GameData._inventory.setCharacterListData(_outputParam._listData);
		
		return _outputParam;
	}
}
