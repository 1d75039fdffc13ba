/*
 * Lists pending guild join requests and lets the member accept or reject each one. InitPopup
 * stores the guild ID, caches the list widgets and sends a list request. UpdateList rebuilds the
 * rows from a response, names each row with the applicant's user ID and keeps the response entries
 * in _dataList. Row buttons parse that ID back from the row name and send a join request that
 * carries the clicked button.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupGuildNewMember : PopupBase {
	GameObject _list = null;
	UIScrollView _listScrollView = null;
	UIGrid _listGrid = null;
	GameObject _listItem = null;

	int _guildId = 0;

	List<GameObject> _itemList = new List<GameObject>();
	List<GetGuildNewMemberPramOutPutData> _dataList = new List<GetGuildNewMemberPramOutPutData>();

	public void InitPopup(int guildId) {
		_guildId = guildId;
		_listScrollView = transform.Find("ScrollView").GetComponent<UIScrollView>();
		_list = _listScrollView.transform.Find("Grid").gameObject;
		_listGrid = _list.GetComponent<UIGrid>();
		_listItem = ResManager.GetObject("Prefab/Object/", "Prefab_GuildNewSet");

		RequestList();
	}

	public override void Message(UIButton btn) {
        if (btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.transform.parent.parent.name.Equals("Grid"))
        {
			// Row buttons sit one level below the row, so the grandparent is the grid and the
			// parent's name is the user ID.
			int _userId = int.Parse(btn.transform.parent.name);
			WWWJoinGuildMember _www = WebConnector.Instance.Add<WWWJoinGuildMember>();

			_www._inputParam._guildMemberUserId = _userId;
			if(btn.gameObject.name.Equals("Ok")) {
				_www._inputParam._isAccept = true;
			} else if(btn.gameObject.name.Equals("Ban")) {
				_www._inputParam._isAccept = false;
			}
			_www._reqButton = btn;
			_www.Req();
		}
	}

	public void RequestList() {
		WWWGetGuildNewMemberList _www = WebConnector.Instance.Add<WWWGetGuildNewMemberList>();
		_www._inputParam._guildId = _guildId;
		
		_www.Req();
	}
	
	public void UpdateList(GetGuildNewMemberListParamOutput response) {
		foreach(GameObject _item in _itemList) {
			// DestroyImmediate removes the old rows at once rather than at the end of the frame,
			// so they are gone before the grid repositions.
			DestroyImmediate(_item);
		}
		_itemList.Clear();
		_dataList.Clear();

		GameObject _setItem = _listItem;
		foreach(GetGuildNewMemberPramOutPutData _item in response._listData) {
			GameObject _newSet = NGUITools.AddChild(_list, _setItem);
			_itemList.Add(_newSet);
			_dataList.Add(_item);
			
			_newSet.name = string.Format("{0}", _item._userId);
			// Name
			UILabel _acquireLabel = _newSet.transform.Find("Name").GetComponent<UILabel>();
			_acquireLabel.text = _item._userName;
			// Honor
			UILabel _honorLabel = _newSet.transform.Find("Honor").GetComponent<UILabel>();
			DesignHonor _designHonor = TableManager.Instance.GetDesignHonorByPoint(_item._honor);
			_honorLabel.text = string.Format("{0}", TableManager.String(_designHonor._name));

			SceneDirector.BuildButtonMessage(_newSet, this, "Message");
		}

		// With zero or one row the grid is not repositioned.
		if(1 < _itemList.Count) {
			_listGrid.Reposition();
		}

		_listScrollView.ResetPosition();

		// Below six rows scrolling is turned off; for example, five rows stay fixed while six can
		// scroll.
		if(6 > _itemList.Count) {
			_listScrollView.enabled = false;
		} else {
			_listScrollView.enabled = true;
		}
	}

	/// <summary>
	/// Searches the last response in order and returns an empty string when the ID is not in it.
	/// </summary>
	public string GetUserName(int userId) {
		string _return = string.Empty;
		foreach(GetGuildNewMemberPramOutPutData _item in _dataList) {
			if(_item._userId == userId) {
				_return = _item._userName;
				break;
			}
		}

		return _return;
	}
}
