/*
 * Request and reply payloads for enchanting one monster with one material; the reply carries the
 * resulting gold and currency totals.
 */
using UnityEngine;
using System.Collections.Generic;

//-------------------------------------------------------------
public class EnchantMonsterParamInput : WWWParamInput
{
	public long	_baseIdx;
	public long	_materialIdx;
}

//-------------------------------------------------------------
public class EnchantMonsterParamOutput : WWWParamOutput
{
	public long			_gold;
	public List<long>	_currency = new List<long>();
}
