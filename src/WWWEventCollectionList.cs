/*
 * Fetches event collections and rebuilds the game data's collection dictionary from them. Req
 * stamps the user id. Ack checks the result and clears the dictionary. It then converts each
 * entry's start and end doubles to DateTime and adds the entry under its _id.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;
//---------------------
// WWWEventCollectionList.cs
// 2021-04-08
//---------------------

// BaseURL : "content/Event/EventCollectionList/";

public class WWWEventCollectionList : WWWData
{
	string _baseURL = "content/Event/EventCollectionList/";
    public EventCollectionListParamInput _inputParam = new EventCollectionListParamInput();
	public EventCollectionListParamOutput _outputParam = new EventCollectionListParamOutput();

	// Request
	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		EventCollectionListParamInput inputParam = _inputParam;
		_webFormat = WebConnector.getWebFormat(_baseURL, inputParam, Ack);
		base.Req();
	}

	// Ack
	public WWWParamOutput Ack(string jsonData)
	{
		_outputParam = JsonUtility.FromJson<EventCollectionListParamOutput>(jsonData);

		EventCollectionListParamOutput outputParam = _outputParam;

		// check
		if (outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return outputParam;
		}

		// Set List
		Global.Instance._GameData._eventCollections.Clear();

		foreach (DesignCollection data in outputParam._list)
		{
			data._startTime = Util.gettimeof64bit(data._startTimeDouble);
			data._endTime	= Util.gettimeof64bit(data._endTimeDouble);

			// On a duplicate id the first entry is kept. Later duplicates still get their times
			// converted but are not stored; for example, ids 5, 7, 5 leave two entries.
			if (Global.Instance._GameData._eventCollections.ContainsKey(data._id))
				continue;

			Global.Instance._GameData._eventCollections.Add(data._id, data);
		}

		return outputParam;
	}
}
