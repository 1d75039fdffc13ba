/*
 * Loads friend lists for the current user and pushes the chosen ones into the friends manager,
 * then refreshes the friends popup and the world menu where present. The caller sets
 * _inputParam._type before Req to choose which lists the reply updates.
 */
using UnityEngine;

public class WWWGetFriendsList : WWWData
{
	private string _baseURL = "content/friends/getFriendsList/";
	public GetFriendsListParamInput _inputParam = new GetFriendsListParamInput();
	public GetFriendsListParamOutput _outputParam = new GetFriendsListParamOutput();
	
	public WWWGetFriendsList()
	{
	}
	
	public override void Req()
	{   
		this._inputParam._userId = Global.Instance._GameData._userId;
		this._webFormat = WebConnector.getWebFormat(this._baseURL, this._inputParam, new WebConnector.WebResult(this.Ack), false, 3, true, string.Empty);
		base.Req();
	}
	
	public WWWParamOutput Ack(string response)
	{
        this._outputParam = JsonUtility.FromJson<GetFriendsListParamOutput>(response);
		if (this._outputParam._result != WWWData.STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return this._outputParam;
		}
		// _type 0 updates the _list pair, 1 the _reqlist pair, 2 the _recvlist pair and 5 all
		// three. Each chosen list is cleared before it is set. Any other value updates no list but
		// still refreshes the UI below.
		if (this._inputParam._type == 0 || this._inputParam._type == 5)
		{
			Global.Instance._friendsManager.ClearFriendsList();
			Global.Instance._friendsManager.setFriendsList(this._outputParam._list, this._outputParam._leaderList);
		}
		if (this._inputParam._type == 1 || this._inputParam._type == 5)
		{
			Global.Instance._friendsManager.ClearReqFriendsList();
			Global.Instance._friendsManager.setReqFriendsList(this._outputParam._reqlist, this._outputParam._reqleaderList);
		}
		if (this._inputParam._type == 2 || this._inputParam._type == 5)
		{
			Global.Instance._friendsManager.ClearRecvFriendsList();
			Global.Instance._friendsManager.setRecvFriendsList(this._outputParam._recvlist, this._outputParam._recvleaderList);
		}
		// The popup refreshes only when its script exists, and the menu only when the current
		// scene is a WorldScene.
		PopupFriends popup = PopupManager.Instance.GetPopupScript<PopupFriends>(PopupManager.PopupType.Friends);
		if (null != popup)
		{
			popup.UpdateFriendList();
		}
		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		if (worldScene != null)
		{
			worldScene._globalMenu.UpdateNewFriends();
		}
		return this._outputParam;
	}
}
