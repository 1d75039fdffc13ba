/*
 * Lists guilds returned by a search request and routes its buttons to the create, detail and
 * ranking popups. InitPopup caches the list widgets, hooks the name input's submit and change
 * events, and requests the unfiltered list. RequestUpdateList sends the query. UpdateList rebuilds
 * the rows from the response and names each row with its guild ID, so a row click can open that
 * guild's detail popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupGuildSearch : PopupBase {
	GameObject _list = null;
	UIScrollView _listScrollView = null;
	UIGrid _listGrid = null;
	GameObject _listItem = null;
	UIInput _nameInput = null;
	UILabel _nameInputLabel = null;
	GameObject _nothing = null;

	List<GameObject> _itemList = new List<GameObject>();
	string _search = string.Empty;

	/// <summary>
	/// Whole second of Time.time at the last accepted Reset; -1 means none yet.
	/// </summary>
	int prevSeconds = -1;

	/// <summary>
	/// Row label templates, read from the first row's prefab text and reused for every later row.
	/// </summary>
	string _memberCountFormat = string.Empty;
	string _scoreFormat = string.Empty;
	
	public void InitPopup() {
		_listScrollView = transform.Find("ScrollView").GetComponent<UIScrollView>();
		_list = _listScrollView.transform.Find("Grid").gameObject;
		_listGrid = _list.GetComponent<UIGrid>();
		_listItem = ResManager.GetObject("Prefab/Object/", "Prefab_GuildSearchSet");
		_nameInput = transform.Find("Info").Find("NameInput").GetComponent<UIInput>();
		_nameInput.onSubmit.Clear();
		EventDelegate _actEvent = new EventDelegate(this, "OnSubmit");
		_nameInput.onSubmit.Add(_actEvent);
		
		_nameInput.onChange.Clear();
		_actEvent = new EventDelegate(this, "OnChange");
		_nameInput.onChange.Add(_actEvent);

		_nameInputLabel = _nameInput.transform.Find("Label").GetComponent<UILabel>();
		// The input label starts grey; OnChange turns it black once text is entered.
		_nameInputLabel.color = new Color(0.7019608f, 0.69411767f, 0.69411767f);

		_nothing = this.transform.Find("Nothing").gameObject;

		RequestUpdateList(string.Empty);
	}

	public void RequestUpdateList(string guildName) {
		WWWGetGuild _www = WebConnector.Instance.Add<WWWGetGuild>();
		// Both branches request 30 entries per page; an empty name sends an empty search string.
		if(string.IsNullOrEmpty(guildName)) {
			_www._inputParam._search = string.Empty;
			_www._inputParam._countPerPage = 30;			
		} else {
			_www._inputParam._search = guildName;
			_www._inputParam._countPerPage = 30;
		}
		
		_www.Req();
	}
	
	public override void Message(UIButton btn) {
		if(btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close")) {
			PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
		} else if(btn.gameObject.name.Equals("Sell")) {
			PopupGuildCreate _popup = PopupManager.Instance.Show<PopupGuildCreate>(PopupManager.PopupType.GuildCreate, Define.PopupAnimation.Open, true);
			_popup.InitPopup();
		} else if(btn.gameObject.name.Equals("Reset")) {
			// Reset is accepted at most once per whole second. With prevSeconds at 10, a press at
			// 10.9 gives 0 and is ignored, while one at 11.2 gives 1 and passes.
			if(-1 == prevSeconds || 1 <= (int)System.Math.Truncate(Time.time) - prevSeconds) {
				prevSeconds = (int)System.Math.Truncate(Time.time);
			} else {
				return;
			}

			RequestUpdateList(string.Empty);
		} else if(btn.gameObject.name.Equals("Search")) {
			_search = _nameInput.label.text;

			// Rejects an empty query and text equal to table string 60104, showing message 60402
			// instead.
			if(string.IsNullOrEmpty(_search) || _search.Equals(TableManager.String(60104))) {
				InstanceMsg.Instance.AddMsg(60402, InstanceMsg.Position.Center, 1.0f);
				return;
			}
			
			RequestUpdateList(_search);
		} else if(btn.transform.parent.name.Equals("Grid")) {
			int _guildId = int.Parse(btn.name);
			PopupGuildDetail _popup = PopupManager.Instance.Show<PopupGuildDetail>(PopupManager.PopupType.GuildDetail, Define.PopupAnimation.Open, true);
			_popup.InitPopup(_guildId);
		} else if(btn.gameObject.name.Equals("RankingBtn")) {
			PopupGuildRanking _popup = PopupManager.Instance.Show<PopupGuildRanking>(PopupManager.PopupType.GuildRanking, Define.PopupAnimation.Open, true);
			_popup.InitPopup(0);
		}
	}

	public void UpdateList(GetGuildParamOutput response) {
		foreach(GameObject _item in _itemList) {
			DestroyImmediate(_item);
		}
		_itemList.Clear();
		
		GameObject _setItem = _listItem;
		foreach(GetGuildPramOutPutData _item in response._listData) {
			GameObject _newSet = NGUITools.AddChild(_list, _setItem);
			_itemList.Add(_newSet);
			
			_newSet.name = string.Format("{0}", _item._guildId);
			// Nation
			UISprite _nationSprite = _newSet.transform.Find("NationFlag").GetComponent<UISprite>();
			DesignNation _designNation = TableManager.Instance.getNation(_item._nationId);
			if(null == _designNation) {
				_nationSprite.gameObject.SetActive(false);
			} else {
				_nationSprite.gameObject.SetActive(true);
				_nationSprite.atlas = ResManager.GetAtlas(_designNation._folder, _designNation._atlas);
				_nationSprite.spriteName = _designNation._image;
			}

			// Name
			UILabel _nameLabel = _newSet.transform.Find("Name").GetComponent<UILabel>();
			// The prefab's own name label text serves as the format string for the guild name.
			_nameLabel.text = string.Format(_nameLabel.text, _item._guildName);
			// JoinWay
			LanguageApply _joinWayLanguage = _newSet.transform.Find("JoinWay").GetComponent<LanguageApply>();
			// Join way 1 shows text 60106; any other value shows 60107.
			_joinWayLanguage._languageID = _item._joinWay == 1 ? 60106 : 60107;
			_joinWayLanguage.Apply();
			// MemberNumber
			UILabel _memberNumberLabel = _newSet.transform.Find("MemberNumber").GetComponent<UILabel>();
			if(string.IsNullOrEmpty(_memberCountFormat)) {
				_memberCountFormat = _memberNumberLabel.text;
			}
			// Formats the current member count against GUILD_MAXMEMBER from the game config, which
			// is parsed again for every row.
			_memberNumberLabel.text = string.Format(_memberCountFormat, _item._member, int.Parse(TableManager.Instance.GetGameConfig("GUILD_MAXMEMBER")));
			// Score
			UILabel _scoreLabel = _newSet.transform.Find("Score").GetComponent<UILabel>();
			if(string.IsNullOrEmpty(_scoreFormat)) {
				_scoreFormat = _scoreLabel.text;
			}
			_scoreLabel.text = string.Format(_scoreFormat, _item._accumMedal);

			SceneDirector.BuildButtonMessage(_newSet, this, "Message");
		}
		
		// With zero or one row the grid is not repositioned.
		if(1 < _itemList.Count) {
			_listGrid.Reposition();
		}

		_listScrollView.ResetPosition();

		// Below six rows scrolling is turned off.
		if(6 > _itemList.Count) {
			_listScrollView.enabled = false;
		} else {
			_listScrollView.enabled = true;
		}

		// With no rows the Nothing object is shown; otherwise it is hidden.
		if(1 > _itemList.Count) {
			_nothing.SetActive(true);
		} else {
			_nothing.SetActive(false);
		}
	}
	
	public void OnSubmit() {
	}
	
	public void OnChange() {
		// Leaves the colour unchanged while the text is empty.
		string _msg = _nameInput.label.text;
		if(string.IsNullOrEmpty(_msg)) {
			
		} else {
			_nameInputLabel.color = new Color(0f, 0f, 0f);
		}
	}
}
