/*
 * Loads the full per-item enchant failure record from the server and replaces the client copy. Req
 * stamps the user id and sends. On success, Ack clears the stored record and adds every entry from
 * the reply, keyed by its item index. WWWEnchantItem then keeps the record current after each
 * attempt.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//-------------------------------------------------------------
public class EnchantItemFailListParamInput : WWWParamInput
{
}

//-------------------------------------------------------------
public class EnchantItemFailListParamOutput : WWWParamOutput
{
	public List<EnchantItemFailListPramOutPutData>	_list = new List<EnchantItemFailListPramOutPutData>();
}

//-------------------------------------------------------------
[System.Serializable]
public class EnchantItemFailListPramOutPutData
{
	/// <summary>
	/// Key of the record; WWWEnchantItem finds and removes entries by this index.
	/// </summary>
	public long _itemIdx;
	public int _userId;
	public int _itemId;	// 실패 아이템 ID
	public byte _enchantLevel;
	public short _fail;	// 실패 횟수
	public bool _isSuccess;
} 

//-------------------------------------------------------------
public class WWWEnchantItemFailList : WWWData
{
	private string _baseURL = "content/item/enchantItemFailList/";

	public EnchantItemFailListParamInput	_inputParam = new EnchantItemFailListParamInput();
	public EnchantItemFailListParamOutput	_outputParam = new EnchantItemFailListParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		// Unlike the enchant requests, this one passes extra connector options, false and 3.
		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, new WebConnector.WebResult(Ack), false, 3);

		base.Req();
	}

	public WWWParamOutput Ack(string jsonData)
	{
		_outputParam = JsonUtility.FromJson<EnchantItemFailListParamOutput>(jsonData);
		EnchantItemFailListParamOutput response = _outputParam;
	
		// On failure, the existing record is kept as it is rather than cleared.
		if ( _outputParam._result != STATE.STATE_SUCCESS ) {
			Log.Error("response content error");
			return _outputParam;
		}

		// reset
		Global.Instance._GameData._enchantItemFailList.Clear();

		// Entries are keyed by item index, and an empty list leaves the record empty.
		foreach ( EnchantItemFailListPramOutPutData data in response._list )
			Global.Instance._GameData._enchantItemFailList.Add(data._itemIdx, data);
		return _outputParam;
	}
}
