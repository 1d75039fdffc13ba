/*
 * Shows the current guild medal ranking, with the player's own guild summarized in a separate
 * MyRecord panel, and opens a guild's agit scene when a row is confirmed. The ranking list and its
 * fetched flag are static, so they outlive the popup, and later openings reuse the cached list
 * until ResetUpdate or ResetUpdateCur clears the flag. Request either redraws from the cache or
 * sends a web request and sets _isUpdateBlock, so UpdateTab ignores calls until UpdateList(List)
 * or ResetBlock clears it. Select and callbackGotoAgit handle row clicks through a confirmation
 * box.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupGuildRanking : PopupBase{
	Transform _myRecord = null;
	UILabel _myRecordRank = null;
	UILabel _myRecordName = null;
	UILabel _myRecordRecord = null;
	UISprite _myRecordNation = null;
	UILabel _myRecordMember = null;

	UIScrollView _scrollView = null;
	UIGrid _grid = null;
	GameObject _prefab = null;

	int _guildId = default(int);
	int _selectGuild = default(int);

	List<GameObject> _objList = new List<GameObject>();

	/// <summary>
	/// Both arrays have one slot, indexed by the Cur ranking type cast to int. Being static, the
	/// cache is shared by every instance.
	/// </summary>
	static bool[] _isUpdate = new bool[1];
	static List<GetGuildMedalRankingPramOutPutData>[] _ranking = new List<GetGuildMedalRankingPramOutPutData>[1];

	/// <summary>
	/// True while this instance waits for a ranking request; UpdateTab returns early while it is
	/// set.
	/// </summary>
	bool _isUpdateBlock = false;

	#region Public Method
	public void InitPopup(int guildId) {
		_guildId = guildId;
		_myRecord = transform.Find("MyRecord");
		_myRecordRank = _myRecord.Find("Ranking").GetComponent<UILabel>();
		_myRecordName = _myRecord.Find("Name").GetComponent<UILabel>();
		_myRecordRecord = _myRecord.Find("Record").GetComponent<UILabel>();
		_myRecordNation = _myRecord.Find("Nation").GetComponent<UISprite>();
		_myRecordMember = _myRecord.Find("MemberCount").GetComponent<UILabel>();

		_scrollView = transform.Find("ScrollView").GetComponent<UIScrollView>();
		_grid = _scrollView.transform.Find("Grid").GetComponent<UIGrid>();
		_prefab = ResManager.GetObject("Prefab/Object/", "Prefab_GuildRankingList");

		UpdateTab();
	}

	/// <summary>
	/// Clears the block without filling the cache, and shows message 63510 at the top for one
	/// second.
	/// </summary>
	public void ResetBlock() {
		_isUpdateBlock = false;

		InstanceMsg.Instance.AddMsg(63510, InstanceMsg.Position.Top, 1.0f);
	}

	public static void ResetUpdate() {
		_isUpdate[(int)GetGuildMedalRankingPramOutPutData.Type.Cur] = false;
	}
	public static void ResetUpdateCur() {
		_isUpdate[(int)GetGuildMedalRankingPramOutPutData.Type.Cur] = false;
	}
	
	public override void Message(UIButton btn) {
		if(btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close")) {
			PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
		}
	}

	public void UpdateTab() {
		if(_isUpdateBlock) {
			return;
		}

		Request();
	}
	#endregion

	#region Private Method

	public void Request() {

		// The week of the year is sent to the server along with the guild ID.
		int _curWeek = Util.getweekofyear();

		// Fetches when the flag is clear or nothing has been cached yet; otherwise redraws from
		// the static list.
		if(false == _isUpdate[(int)GetGuildMedalRankingPramOutPutData.Type.Cur] || null == _ranking[(int)GetGuildMedalRankingPramOutPutData.Type.Cur]) {
			// The cache flag is set before the response arrives; until a response fills the cache,
			// a later Request fetches again.
			_isUpdate[(int)GetGuildMedalRankingPramOutPutData.Type.Cur] = true;
			_isUpdateBlock = true;

			WWWGetGuildMedalRanking _www = WebConnector.Instance.Add<WWWGetGuildMedalRanking>();
			_www._inputParam._weekofyear = _curWeek;
			_www._inputParam._guildId = _guildId;
			_www.Req();
		} else {
			UpdateList();
		}
	}
	/// <summary>
	/// Replaces the cached contents in place, creating the list on first use, then redraws and
	/// lifts the block.
	/// </summary>
	public void UpdateList(List<GetGuildMedalRankingPramOutPutData> ranking) {
		if(null == _ranking[(int)GetGuildMedalRankingPramOutPutData.Type.Cur]) {
			_ranking[(int)GetGuildMedalRankingPramOutPutData.Type.Cur] = new List<GetGuildMedalRankingPramOutPutData>();
		}
		_ranking[(int)GetGuildMedalRankingPramOutPutData.Type.Cur].Clear();
		_ranking[(int)GetGuildMedalRankingPramOutPutData.Type.Cur].AddRange(ranking);

		UpdateList();

		_isUpdateBlock = false;
	}
	public void UpdateList() {
		foreach(GameObject _obj in _objList) {
			Destroy(_obj);
		}
		_objList.Clear();

		bool _isMyGuild = false;

		DesignNation _designNation = null;
		// Iterates the static cache; the loop variable shadows the _ranking field.
		foreach(GetGuildMedalRankingPramOutPutData _ranking in _ranking[(int)GetGuildMedalRankingPramOutPutData.Type.Cur]) {
			// A matching entry always fills the MyRecord panel. It also gets a row only when its
			// rank is 100 or better; for example, rank 150 appears in the panel alone.
			if(Global.Instance._GameData._guildId == _ranking._guildId) {
				_myRecordRank.text = string.Format(TableManager.String(63509), _ranking._rank);
				_myRecordName.text = _ranking._guildName;
				_designNation = TableManager.Instance.getNation(_ranking._nationId);
				_myRecordNation.atlas = ResManager.GetAtlas(_designNation._folder, _designNation._atlas);
				_myRecordNation.spriteName = _designNation._image;
				_myRecordMember.text = string.Format("{0}", _ranking._member);
				_myRecordRecord.text = string.Format("{0:N0}", _ranking._medal);
				_isMyGuild = true;

				if(100 < _ranking._rank) {
					continue;
				}
			}
			
			GameObject obj = NGUITools.AddChild(_grid.gameObject, _prefab);
			_objList.Add(obj);
			Transform setType = obj.transform.Find("On");
			setType.gameObject.SetActive(true);
			UILabel rank = setType.Find("Info").Find("Ranking").GetComponent<UILabel>();
			rank.text = string.Format(TableManager.String(60358), _ranking._rank);
			UILabel guildName = setType.Find("Info").Find("Name").GetComponent<UILabel>();
			guildName.text = _ranking._guildName;
			UISprite nationImg = setType.Find("Info").Find("Nation").GetComponent<UISprite>();
			_designNation = TableManager.Instance.getNation(_ranking._nationId);
			nationImg.atlas = ResManager.GetAtlas(_designNation._folder, _designNation._atlas);
			nationImg.spriteName = _designNation._image;
			UILabel member = setType.Find("Info").Find("MemberCount").GetComponent<UILabel>();
			member.text = string.Format("{0}", _ranking._member);
			UILabel medal = setType.Find("Info").Find("Record").GetComponent<UILabel>();
			medal.text = string.Format("{0:N0}", _ranking._medal);
			
			obj.transform.Find("Off").gameObject.SetActive(false);
			// The row name holds the guild ID, which Select parses back.
			obj.name = _ranking._guildId.ToString();
			SceneDirector.BuildButtonMessage(obj, this, "Select");
		}

		// No entry matched the player's guild, so the panel shows dashes and no flag.
		if(false == _isMyGuild) {
			_myRecordRank.text = "-";
			_myRecordName.text = "-";
			_myRecordNation.spriteName = string.Empty;
			_myRecordMember.text = "-";
			_myRecordRecord.text = "-";
		}

		_grid.Reposition();
		_scrollView.ResetPosition();
		_grid.enabled = true;
	}

	void Select(UIButton btn) {
		_selectGuild = int.Parse(btn.gameObject.name);
		UILabel _name = btn.transform.Find("On").Find("Info").Find("Name").GetComponent<UILabel>();

		// Asks for confirmation, using the guild name read from the clicked row's label.
		string _msg = string.Format(TableManager.String(53734), _name.text);
		MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, _msg, callbackGotoAgit);
	}

	/// <summary>
	/// On Yes, the selected guild becomes the agit's current guild before the scene change. The box
	/// closes whichever button was pressed.
	/// </summary>
	void callbackGotoAgit(GameObject obj, UIButton btn) {
        if (btn.gameObject.name.Equals("Yes"))
        {
			Global.Instance._GameData._agit._curGuildID = _selectGuild;
            SceneDirector.ChangeScene("GuildAgit", SceneDirector.LoadingType.Normal);
		}
		MsgBox.Instance.Close(obj);
	}
	#endregion
}
