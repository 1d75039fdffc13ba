/*
 * Declares the request and reply shapes for an essence query. The input carries an open-popup flag
 * and an index list, and the reply returns indices with essence entries.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using LitJson;
public class GetEssenceParamInput : WWWParamInput
{
	public bool			_openPopup;
	public List<long>	_idxList = new List<long>();
}

public class GetEssenceParamOutput : WWWParamOutput
{
	public List<long>	_idxList = new List<long>();
	public List<Essence>	_essenceList = new List<Essence>();
}
