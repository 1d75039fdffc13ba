/*
 * Requests the user's collection list from the server and rebuilds the shared collection index in
 * Global's game data from the reply. Req puts the current user id into the input and hands Ack to
 * the web connector as the response callback before sending. Ack parses the JSON and, only when
 * the result is a success, clears and refills _collections as a two-level map from entry type to
 * value to entry.
 */
using UnityEngine;
using System.Collections.Generic;


public class CollectionListParamInput : WWWParamInput
{
}

public class CollectionListParamOutput : WWWParamOutput
{
	public List<DesignCollection.DataCollection>			_list = new System.Collections.Generic.List<DesignCollection.DataCollection>();

}
public class WWWCollectionList : WWWData
{
	public CollectionListParamInput _inputParam = new CollectionListParamInput();
	public CollectionListParamOutput _outputParam = new CollectionListParamOutput();
	
	private string _baseURL = "content/Collection/CollectionList/";

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		CollectionListParamInput input = _inputParam;
		_webFormat = WebConnector.getWebFormat(_baseURL, input, Ack, false);
		base.Req();
	}

	public WWWParamOutput Ack(string jsonData)
	{
		_outputParam = JsonUtility.FromJson<CollectionListParamOutput>(jsonData);

		CollectionListParamOutput output = _outputParam;
		if (output._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return output;
		}

		// The clear comes after the result check, so a failed reply leaves the previously loaded
		// collections in place.
		Global.Instance._GameData._collections.Clear();

		Dictionary<int, DesignCollection.DataCollection> dicCollection;
		foreach (DesignCollection.DataCollection data in output._list)
		{
		    if (Global.Instance._GameData._collections.ContainsKey(data._type)){
                Global.Instance._GameData._collections.TryGetValue(data._type, out dicCollection);
            }
			else{
                dicCollection = new Dictionary<int, DesignCollection.DataCollection>();
                Global.Instance._GameData._collections.Add(data._type, dicCollection);
            }
            // Dictionary.Add throws when two entries share both _type and _value; for example,
            // entries (type 1, value 3) and (type 1, value 5) go into the same inner map.
            dicCollection.Add(data._value, data);
		}



		return output;
	}
}
