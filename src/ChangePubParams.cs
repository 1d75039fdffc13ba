/*
 * Request and response shapes for the pub change call; the response carries currency totals, an
 * update time in epoch milliseconds and the new character list.
 */
using System;
using LitJson;
using System.Collections.Generic;

public class ChangetPubParamInput : WWWParamInput
{
	public bool _useCash = false;
}

public class ChangePubParamOutput : WWWParamOutput
{
	public bool _useCash = false;
	public int _cash = 0;
	public int _eventCash = 0;
	public DateTime _updateTime = DateTime.MinValue;
	public double _updateTimeDouble = 0;
	public List<GetPubPramOutPutData> _charList = new List<GetPubPramOutPutData>();
}
