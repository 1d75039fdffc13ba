/*
 * Fetches per-world close-ads indices and rebuilds a game-data map from world id to index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using LitJson;
public class GetDungeonCloseAdsParamInput : WWWParamInput
{
}

public class GetDungeonCloseAdsParamOutput : WWWParamOutput
{
	public List<DungeonCloseAdsData>	_closeAdsList = new List<DungeonCloseAdsData>();
}

[Serializable]
public class DungeonCloseAdsData
{
	public int			_worldId;
	public long			_closeAdsIdx;
}

public class WWWGetDungeonCloseAds : WWWData 
{
	string _baseURL = "content/world/getDungeonCloseAds/";
	public GetDungeonCloseAdsParamInput _inputParam = new GetDungeonCloseAdsParamInput();
	public GetDungeonCloseAdsParamOutput _outputParam = new GetDungeonCloseAdsParamOutput();

	public WWWGetDungeonCloseAds()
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
		// The map is cleared and rebuilt from the reply's list without looking at _result, so an
		// empty list leaves the map empty.
		_outputParam = JsonUtility.FromJson<GetDungeonCloseAdsParamOutput>(response);
		Global.Instance._GameData._dungeonAdsList.Clear();
		foreach(DungeonCloseAdsData info in _outputParam._closeAdsList)
		{
			// The indexer overwrites existing keys, so when a world id repeats, the last entry
			// wins.
			Global.Instance._GameData._dungeonAdsList[info._worldId] = info._closeAdsIdx;
		}

		return _outputParam;
	}
}
