/*
 * Fetches the full list of collection ids that were already rewarded and mirrors it into the game
 * data. Req sends only the user id. Ack replaces the local set with the returned list, so each
 * call is a full resync rather than a merge.
 */
using UnityEngine;
using System.Collections.Generic;

public class CollectionRewardListParamInput : WWWParamInput
{
	public CollectionRewardListParamInput()
	{

	}
}

public class CollectionRewardListParamOutput : WWWParamOutput
{
    public List<int> _list = new List<int>();

	public CollectionRewardListParamOutput()
	{

	}
}

public class WWWCollectionRewardList : WWWData
{
    private string _baseURL = "content/Collection/CollectionRewardList/";

    public CollectionRewardListParamInput _inputParam = new CollectionRewardListParamInput();
    public CollectionRewardListParamOutput _outputParam = new CollectionRewardListParamOutput();

    public override void Req()
    {
		_inputParam._userId = Global.Instance._GameData._userId;
		
		CollectionRewardListParamInput input = this._inputParam;
		this._webFormat = WebConnector.getWebFormat (_baseURL, input, new WebConnector.WebResult (this.Ack), false, 3, true, string.Empty);
		
		base.Req();
    }
	
    public WWWParamOutput Ack(string jsonData)
	{
		this._outputParam = JsonUtility.FromJson<CollectionRewardListParamOutput>(jsonData);
		
		WWWParamOutput output = this._outputParam;
		
		if(output._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return output;
		}
		
		// Clear before AddRange makes this a replacement: with local [3, 5] and server [5, 7] the
		// result is [5, 7]. On failure the old list stays.
		Global.Instance._GameData._collectionRewards.Clear ();
		Global.Instance._GameData._collectionRewards.AddRange (this._outputParam._list);
		
		return this._outputParam;
	}
}
