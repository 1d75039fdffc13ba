/*
 * Fetches server profiles for the player's app friends and copies them onto the friend objects
 * held by FacebookManager. The caller fills _idList, and Req adds the user id. Ack matches each
 * returned entry to a friend by _id, marks the friend as loaded and copies or defaults its fields.
 * After the loop it hands the whole reply to the friends popup if that popup is open.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GetFriendsInfoParamInput : WWWParamInput
{
	/// <summary>
	/// Not filled by Req; the caller supplies the friend ids to look up.
	/// </summary>
	public List<string> _idList = new List<string>();
}

public class GetFriendsInfoParamOutput : WWWParamOutput
{
	public List<GetFriendsInfoData> _dataList	= new List<GetFriendsInfoData>();
}

[Serializable]
public class GetFriendsInfoData
{
	public string _id;
	public int _userId;
	public string _userName;
	public int _honorPoint;
	public double _lastLogoutTime;
	public int _rankPoint;
	public int _titleId;
}

public class WWWGetFriendsInfo : WWWData
{
	private string _baseURL = "content/account/getFriendsInfo/";
	public GetFriendsInfoParamInput _inputParam = new GetFriendsInfoParamInput();
	public GetFriendsInfoParamOutput _outputParam = new GetFriendsInfoParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		_webFormat = WebConnector.getWebFormat( _baseURL, _inputParam, new WebConnector.WebResult( Ack ) );

		// 베이스 호출
		base.Req();
	}

	public WWWParamOutput Ack( string response )
	{
		_outputParam = JsonUtility.FromJson<GetFriendsInfoParamOutput>( response );
		if ( _outputParam._result != STATE.STATE_SUCCESS )
		{
			Log.Error( "response content error" );

			return _outputParam;
		}

		FacebookManager.Friend friend = null;
		foreach( var data in _outputParam._dataList)
		{
			// Entries are matched by _id; a reply entry with no matching app friend is skipped.
			friend = FacebookManager.Instance.GetAppFriend(data._id);
			if(friend == null)
				continue;
			
			// Set before the branch, so a friend counts as loaded even without play history.
			friend._isLoadServerData = true;
			friend._userId = data._userId;
			
			// UserId = -1 인 경우는 플레이 이력이 없는 유저이다.
			if(friend._userId == -1)
			{
				// Fixed defaults replace the server fields: an empty name, honor 1, zero rank and
				// title, and a logout time of the current UTC plus nine hours.
				friend._userName = string.Empty;
				friend._honorPoint = 1;
				friend._lastLogoutTime = DateTime.UtcNow.AddHours(9);
				friend._ranking = 0;
				friend._titleId = 0;
			}
			else
			{
				friend._userName = data._userName;
				friend._honorPoint = data._honorPoint;
				// The server sends milliseconds added to the 1970 epoch, so a value of 86,400,000
				// lands one day after it.
				friend._lastLogoutTime = new DateTime(1970, 1, 1).AddMilliseconds(data._lastLogoutTime);
				friend._ranking = data._rankPoint;
				friend._titleId = data._titleId;
			}
		}

		// The popup is refreshed once, after every friend has been updated.
		PopupFriends popupFriends = PopupManager.Instance.GetPopupScript<PopupFriends>( PopupManager.PopupType.Friends );
		if( popupFriends != null )
		{			
			popupFriends.RecvServerData(_outputParam);
		}
		
		return _outputParam;
	}
}
