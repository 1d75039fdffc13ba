/*
 * Claims a collection reward and applies the result on the client. Req adds the user id and sends
 * the input with Ack as the callback. On success Ack merges changed items into the inventory,
 * records the collection id as rewarded, refreshes an open collection list and shows the reward
 * popup. It then checks for a newly earned title and starts a storage count request; on failure
 * nothing is changed.
 */
using UnityEngine;

public class WWWCollectionReward : WWWData
{
    private string _baseURL = "content/Collection/CollectionReward/";

    public CollectionRewardParamInput _inputParam = new CollectionRewardParamInput();
    public CollectionRewardParamOutput _outputParam = new CollectionRewardParamOutput();

    public override void Req()
    {
		_inputParam._userId = Global.Instance._GameData._userId;
		
		CollectionRewardParamInput input = this._inputParam;
		this._webFormat = WebConnector.getWebFormat (_baseURL, input, new WebConnector.WebResult (this.Ack), false, 3, true, string.Empty);
		
		base.Req();
    }
	
    public WWWParamOutput Ack(string jsonData)
	{
		this._outputParam = JsonUtility.FromJson<CollectionRewardParamOutput>(jsonData);
		
		CollectionRewardParamInput input = this._inputParam;
		CollectionRewardParamOutput output = this._outputParam;
		
		if(output._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return output;
		}
		
        Global.Instance._GameData._inventory.changeItemListData(this._outputParam._itemList);
		// The id comes from the input, so _inputParam._collectionId must still hold the claimed id
		// when the reply arrives.
		Global.Instance._GameData._collectionRewards.Add (input._collectionId);
		
		PopupCollection script = PopupManager.Instance.GetPopupScript<PopupCollection>(PopupManager.PopupType.Collection);
		if(script != null)
		{
			script.UpdateList(false);
		}
		PopupCollectionGetReward script2 = PopupManager.Instance.Show<PopupCollectionGetReward>(PopupManager.PopupType.CollectionGetReward, Define.PopupAnimation.Open, true);
		if(script2 != null)
		{
			script2.InitPopup(input._collectionId);
		}
		
		int resultTitle = TableManager.Instance.CheckTitleCondition(DesignTitle.GetType.Collection, input._collectionId);
		// A title id above zero means a title condition was met; zero or less shows no notice.
		if(resultTitle > 0)
		{
			QuickNotice.Instance.AddNewTitleNotice(resultTitle);
		}
		
		// Issued last, after the item list has been changed above.
		WWWGetStorageCount req = WebConnector.Instance.Add<WWWGetStorageCount>();
		req.Req();
		
		return output;
	}
}
