/*
 * Drives a guild detail popup that shows one guild's profile and its member list, and turns button
 * presses into web requests. InitPopup(guildId) finds the UI parts and asks for the guild info.
 * UpdateInformation(response) stores the reply, fills the labels, sets which controls the viewer's
 * position allows, and then asks for the member list. UpdateList builds one row per member, and
 * each row is named after its user id so that Message can recover the id from the pressed button.
 * For an owner, edits to join way, nation and description go into the _guildInfoAfter working
 * copy. They are compared with _guildInfo and sent only when the popup is closed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupGuildDetail : PopupBase
{
	/// <summary>
	/// Viewer's relation to the shown guild. It comes from the guild info reply and chooses which
	/// buttons and edit controls UpdateDetailType shows.
	/// </summary>
	public enum ePosition
	{
		none = 0,
		member,
		sameOwner,
		owner,
	}

	UILabel _name = null;
	UIInput _nameInput = null;
	UILabel _nameInputLabel = null;
	BoxCollider _nameInputCol = null;
	UILabel _memberCount = null;
	GameObject _joinWay1 = null;
	GameObject _joinWay2 = null;
	UILabel _joinWay = null;
	UILabel _score = null;
	UILabel _newCount = null;
	UISprite _nation = null;
	UIButton _nationBtn = null;
	GameObject _list = null;
	UIScrollView _listScrollView = null;
	UIGrid _listGrid = null;
	GameObject _listItem = null;

	/// <summary>
	/// The three format strings are read from their labels' text in the prefab the first time
	/// InitPopup runs. They are then reused with string.Format.
	/// </summary>
	string _memberCountFormat = string.Empty;
	string _scoreFormat = string.Empty;
	string _newCountFormat = string.Empty;

	List<GameObject> _itemList = new List<GameObject>();
	List<GetGuildMemberPramOutPutData> _dataList = new List<GetGuildMemberPramOutPutData>();

	ePosition _detailType = ePosition.none;
	int _guildId = 0;
	GetGuildPramOutPutData _guildInfo = null;
	/// <summary>
	/// Working copy of the editable guild fields. It is filled in UpdateInformation and changed by
	/// UpdateJoinWay, SetNationId and the close handler, then compared against _guildInfo to decide
	/// whether a change request is needed.
	/// </summary>
	GetGuildPramOutPutData _guildInfoAfter = null;
	int _newMemberCount = 0;
	/// <summary>
	/// Sum of _medal over the boss kill entries in the last guild info reply. It is shown in the
	/// score label.
	/// </summary>
	int _medal = 0;

	/// <summary>
	/// Despite its name, this holds the user id of the last pressed member row, which OnBan sends.
	/// </summary>
	int _selectedItemIdx = 0;

	GetGuildVotePramOutPutData _voteData = new GetGuildVotePramOutPutData();

	public void InitPopup()
	{
		// Finds every child by a fixed hierarchy path, so renaming a node in the prefab makes Find
		// return null and the following GetComponent call throw.
		_name = transform.Find("Info/Name").GetComponent<UILabel>();

		_nameInput = transform.Find("Info/Introduction").GetComponent<UIInput>();
		_nameInput.onSubmit.Clear();
		EventDelegate del = new EventDelegate(this, "OnSubmit");
		_nameInput.onSubmit.Add(del);
		_nameInput.onChange.Clear();
		del = new EventDelegate(this, "OnChange");
		_nameInput.onChange.Add(del);
		_nameInputLabel = _nameInput.transform.Find("Label").GetComponent<UILabel>();
		// Grey text marks the description as empty or placeholder. OnChange and UpdateInformation
		// switch it to white once real text is present.
		_nameInputLabel.color = new Color(179f / 255f, 177f / 255f, 177f / 255f);
		_nameInputCol = _nameInput.GetComponent<BoxCollider>();

		_memberCount = transform.Find("Info/Member/Label").GetComponent<UILabel>();
		// Each format is captured only while the cached string is empty, because the label is
		// cleared right after. A second InitPopup call would otherwise read an empty text and lose
		// the format.
		if (string.IsNullOrEmpty(_memberCountFormat))
		{
			_memberCountFormat = _memberCount.text;
		}
		_memberCount.text = string.Empty;
		_joinWay1 = transform.Find("Info/JoinWay/JoinCheck1/Check").gameObject;
		_joinWay2 = transform.Find("Info/JoinWay/JoinCheck2/Check").gameObject;
		_joinWay = transform.Find("Info/JoinWay/Label").GetComponent<UILabel>();
		_score = transform.Find("Info/Point/Label").GetComponent<UILabel>();
		if (string.IsNullOrEmpty(_scoreFormat))
		{
			_scoreFormat = _score.text;
		}
		_score.text = string.Empty;

		_newCount = transform.Find("LeaderBtn/NewMember/Count").GetComponent<UILabel>();
		if (string.IsNullOrEmpty(_newCountFormat))
		{
			_newCountFormat = _newCount.text;
		}
		_newCount.text = string.Empty;

		_nation = transform.Find("Info/Location/NationFlag").GetComponent<UISprite>();
		_nationBtn = _nation.GetComponent<UIButton>();

		_listScrollView = transform.Find("ScrollView").GetComponent<UIScrollView>();
		_list = _listScrollView.transform.Find("Grid").gameObject;
		_listGrid = _list.GetComponent<UIGrid>();
		// Row prefab that UpdateList clones for each member.
		_listItem = ResManager.GetObject("Prefab/Object/", "Prefab_GuildMemberSet");
	}

	/// <summary>
	/// Needs _guildInfo, so it only works after UpdateInformation(response) has stored a reply. A
	/// _joinWay of 1 ticks the first check box; any other value ticks the second.
	/// </summary>
	public void UpdateDetailType()
	{
		_joinWay1.SetActive(_guildInfo._joinWay == 1 ? true : false);
		_joinWay2.SetActive(_guildInfo._joinWay == 1 ? false : true);
		_joinWay.text = _guildInfo._joinWay == 1 ? TableManager.String(60106) : TableManager.String(60107);
		
		// Only owner enables the description input, the nation button and the join way check
		// boxes. The other positions see the join way as a read-only label. sameOwner and owner
		// also get the leader buttons with the new member count.
		if (_detailType == ePosition.none)
		{
			_nameInputCol.enabled = false;
			_nameInput.enabled = false;
			_nationBtn.enabled = false;
			transform.Find("Join").gameObject.SetActive(true);
			transform.Find("Leave").gameObject.SetActive(false);
			transform.Find("LeaderBtn").gameObject.SetActive(false);
			_joinWay1.transform.parent.gameObject.SetActive(false);
			_joinWay2.transform.parent.gameObject.SetActive(false);
			_joinWay.gameObject.SetActive(true);
		}
		else if (_detailType == ePosition.member)
		{
			_nameInputCol.enabled = false;
			_nameInput.enabled = false;
			_nationBtn.enabled = false;
			transform.Find("Join").gameObject.SetActive(false);
			transform.Find("Leave").gameObject.SetActive(true);
			transform.Find("LeaderBtn").gameObject.SetActive(false);
			_joinWay1.transform.parent.gameObject.SetActive(false);
			_joinWay2.transform.parent.gameObject.SetActive(false);
			_joinWay.gameObject.SetActive(true);
		}
		else if (_detailType == ePosition.sameOwner)
		{
			_nameInputCol.enabled = false;
			_nameInput.enabled = false;
			_nationBtn.enabled = false;
			transform.Find("Join").gameObject.SetActive(false);
			transform.Find("Leave").gameObject.SetActive(false);
			transform.Find("LeaderBtn").gameObject.SetActive(true);
			_newCount.text = string.Format(_newCountFormat, _newMemberCount);
			_joinWay1.transform.parent.gameObject.SetActive(false);
			_joinWay2.transform.parent.gameObject.SetActive(false);
			_joinWay.gameObject.SetActive(true);
		}
		else if (_detailType == ePosition.owner)
		{
			_nameInputCol.enabled = true;
			_nameInput.enabled = true;
			_nationBtn.enabled = true;
			transform.Find("Join").gameObject.SetActive(false);
			transform.Find("Leave").gameObject.SetActive(false);
			transform.Find("LeaderBtn").gameObject.SetActive(true);
			_newCount.text = string.Format(_newCountFormat, _newMemberCount);
			_joinWay1.transform.parent.gameObject.SetActive(true);
			_joinWay2.transform.parent.gameObject.SetActive(true);
			_joinWay.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Entry point that stores the id, binds the UI, and starts the guild info request. The rest of
	/// the popup is filled once that reply reaches UpdateInformation(response).
	/// </summary>
	public void InitPopup(int guildId)
	{
		_guildId = guildId;

		InitPopup();
		RequestInformation();
	}

	public void RequestInformation()
	{
		WWWGetGuildInfo www = WebConnector.Instance.Add<WWWGetGuildInfo>();
		www._inputParam._guildId = _guildId;
		www.Req();
	}

	/// <summary>
	/// Copies the fields into a new working object so later edits do not touch _guildInfo, then
	/// fills the labels and chains on to UpdateDetailType and RequestList.
	/// </summary>
	public void UpdateInformation()
	{
		_guildInfoAfter = new GetGuildPramOutPutData();
		_guildInfoAfter._guildId = _guildInfo._guildId;
		_guildInfoAfter._guildName = _guildInfo._guildName;
		_guildInfoAfter._joinWay = _guildInfo._joinWay;
		_guildInfoAfter._nationId = _guildInfo._nationId;
		_guildInfoAfter._member = _guildInfo._member;
		_guildInfoAfter._desc = _guildInfo._desc;
		_guildInfoAfter._notice = _guildInfo._notice;

		_name.text = _guildInfo._guildName;
		if (! string.IsNullOrEmpty(_guildInfo._desc))
		{
			_nameInput.label.text = _guildInfo._desc;
			_nameInput.value = _guildInfo._desc;
			_nameInputLabel.color = new Color(255f / 255f, 255f / 255f, 255f / 255f);
		}
		else
		{
			// With no description, an owner sees placeholder text 60310 in the input. The close
			// handler treats that text as unchanged and sends it as empty.
			if (_detailType == ePosition.owner)
			{
				_nameInput.label.text = TableManager.String(60310);
				_nameInput.value = TableManager.String(60310);
			}
			else
			{
				_nameInput.label.text = string.Empty;
				_nameInput.value = string.Empty;
			}
		}
		// Member label shows current members against the GUILD_MAXMEMBER config value, which must
		// parse as an int.
		_memberCount.text = string.Format(_memberCountFormat, _guildInfo._member, int.Parse(TableManager.Instance.GetGameConfig("GUILD_MAXMEMBER")));
		_score.text = string.Format(_scoreFormat, _medal);

		// Goes through SetNationId so the flag sprite and the working copy's nation are set
		// together.
		SetNationId(_guildInfoAfter._nationId);

		UpdateDetailType();

		RequestList();
	}

	/// <summary>
	/// Converts the position through its string form; a numeric position such as 3 parses to owner.
	/// _medal is reset before summing, so a repeated reply does not add onto the old total.
	/// </summary>
	public void UpdateInformation(GetGuildInfoParamOutput response)
	{
		_detailType = (ePosition)Enum.Parse(typeof(ePosition), response._position.ToString());
		_guildInfo = response._data;
		_newMemberCount = response._newMemberCount;

		_medal = 0;
		foreach (GetGuildBossKillPramOutPutData killData in response._listData)
		{
			_medal += killData._medal;
		}

		_voteData = response._voteData;

		UpdateInformation();
	}

	/// <summary>
	/// Routes presses by button name. Popup-level buttons come first. Presses inside member rows
	/// are then found by an ancestor named Grid.
	/// </summary>
	public override void Message(UIButton btn)
	{
		// A Close inside a row's MenuList only collapses that menu, so it is excluded here and
		// handled in the row branch below.
		if (btn.gameObject.name.Equals("No") || (btn.gameObject.name.Equals("Close") && !btn.transform.parent.name.Equals("MenuList")))
		{
			string strName = _nameInput.label.text;
			_guildInfoAfter._desc = strName;

			// A change request is sent only if join way or nation changed, or the description
			// differs and is not the placeholder. Otherwise the popup just closes.
			if (_guildInfo._joinWay != _guildInfoAfter._joinWay
				|| _guildInfo._nationId != _guildInfoAfter._nationId
				|| (!_guildInfo._desc.Equals(_guildInfoAfter._desc) && !_guildInfoAfter._desc.Equals(TableManager.String(60310))))
			{
				// Descriptions are capped at 80 characters; a 95-character text keeps its first
				// 80.
				if (80 < _guildInfoAfter._desc.Length)
				{
					_guildInfoAfter._desc = _guildInfoAfter._desc.Substring(0, 80);
				}
				if (_guildInfoAfter._desc.Equals(TableManager.String(60310)))
				{
					_guildInfoAfter._desc = string.Empty;
				}

				WWWChangeGuild www = WebConnector.Instance.Add<WWWChangeGuild>();
				www._inputParam._data = _guildInfoAfter;
				www._reqButton = btn;
				www.Req();
			}
			else
			{
				PopupManager.Instance.Close(gameObject);
			}
		}
		else if (btn.gameObject.name.Equals("JoinCheck1"))
		{
			UpdateJoinWay(PopupGuild.eJoinWay.always);
		}
		else if (btn.gameObject.name.Equals("JoinCheck2"))
		{
			UpdateJoinWay(PopupGuild.eJoinWay.recognition);
		}
		else if (btn.gameObject.name.Equals("NationFlag"))
		{
			PopupGuildNation popup = PopupManager.Instance.Show<PopupGuildNation>(PopupManager.PopupType.GuildNation);
			popup.InitPopup(_guildInfoAfter._nationId);
		}
		else if (btn.gameObject.name.Equals("NewMember"))
		{
			PopupGuildNewMember popup = PopupManager.Instance.Show<PopupGuildNewMember>(PopupManager.PopupType.GuildNewMember);
			popup.InitPopup(_guildInfo._guildId);
		}
		else if (btn.gameObject.name.Equals("Leave"))
		{
			// A guild id below 1 means the player is not in a guild, so there is nothing to leave.
			if (1 > Global.Instance._GameData._guildId)
			{
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, "guild not join");
				return;
			}
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, string.Format(TableManager.String(60414), _guildInfo._guildName), OnLeave);
		}
		else if (btn.gameObject.name.Equals("Join"))
		{
			// A player already in a guild cannot join another; all guild popups are closed after
			// the notice.
			if (0 < Global.Instance._GameData._guildId)
			{
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 60230);
				PopupManager.Instance.Close(PopupManager.PopupType.Guild);
				PopupManager.Instance.Close(PopupManager.PopupType.GuildDetail);
				PopupManager.Instance.Close(PopupManager.PopupType.GuildCreate);
				PopupManager.Instance.Close(PopupManager.PopupType.GuildSearch);

				return;
			}
			
			WWWJoinGuild www = WebConnector.Instance.Add<WWWJoinGuild>();
			www._inputParam._guildId = _guildInfo._guildId;
			www._reqButton = btn;
			www.Req();
		}
		else if (btn.transform.parent.parent.name.Equals("Grid") || btn.transform.parent.parent.parent.name.Equals("Grid"))	//list btn
		{
			int userId = 0;
			if (btn.transform.parent.parent.name.Equals("Grid"))
			{
				userId = int.Parse(btn.transform.parent.name);
			}
			else if (btn.transform.parent.parent.parent.name.Equals("Grid"))
			{
				userId = int.Parse(btn.transform.parent.parent.name);
			}

			_selectedItemIdx = userId;

			if ( btn.gameObject.name.Equals("GoMap"))
			{
				Global.Instance._GameData._isWorldGuildDetailPopup = _guildId;
				btn.isEnabled = false;
				WWWGetWorldUser www = WebConnector.Instance.Add<WWWGetWorldUser>();
				www._inputParam._otherUserId = userId;
				www._inputParam._step		 = 1;
				www._inputParam._type		 = 1;
				www.Req();
			}
			else if (btn.gameObject.name.Equals("Ban"))
			{
				string name = string.Empty;
				foreach (var data in _dataList)
				{
					if (userId == data._userId)
					{
						name = data._userName;
						break;
					}
				}
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, string.Format(TableManager.String(60406), name), OnBan);
			}
			else if (btn.gameObject.name.Equals("Grade"))
			{
				byte position = 0;
				foreach (var data in _dataList)
				{
					if (userId == data._userId)
					{
						position = data._position;
						break;
					}
				}

				WWWChangeGuildMemberPosition www = WebConnector.Instance.Add<WWWChangeGuildMemberPosition>();
				www._inputParam._guildMemberUserId = userId;
				// Toggles the grade: a member at position 1 is set to 2, and any other position is
				// set to 1.
				www._inputParam._position = position == 1 ? (byte)2 : (byte)1;
				www._reqButton = btn;
				www.Req();
			}
			else if (btn.gameObject.name.Equals("VS"))
			{
				Global.Instance._GameData._isWorldGuildDetailPopup = _guildId;
				PopupPvpSearching popup = PopupManager.Instance.Show<PopupPvpSearching>(PopupManager.PopupType.PvpSearching);
				popup.InitPopup(PopupPvpReady.eMatchType.guild_friendShip, PvpMatchingInput.eConsumeType.none, 0, userId);
			}
			else if (btn.gameObject.name.Equals("Vote"))
			{
				string name = string.Empty;
				DateTime loginDt = new DateTime();
				foreach (var data in _dataList)
				{
					if (userId == data._userId)
					{
						name = data._userName;
						loginDt = data._lastLogoutTime;
						break;
					}
				}
				// Days since last logout are truncated, so 10.7 days counts as 10. The rate is
				// taken from the first vote table entry, in table order, whose _day is at most
				// that count.
				DateTime nowDt = (DateTime.UtcNow).AddHours(9.0);
				TimeSpan timeSpan = nowDt - loginDt;

				int intTotalday = (int)System.Math.Truncate(timeSpan.TotalDays);

				int rate = 0;
				foreach (var data in TableManager.Instance._lstGuildVote)
				{
					if (intTotalday >= data._day)
					{
						rate = data._rate;
						break;
					}
				}
				// No matching table entry leaves rate at 0 and the press is ignored without a
				// message.
				if (rate == 0)
				{
					return;
				}
				
				string loginDate = btn.transform.parent.Find("LoginDate").GetComponent<UILabel>().text;
				// The member count minus two is multiplied by the rate in integer arithmetic,
				// divided by 10000.0 and rounded up. For 12 members and rate 5000: 10*5000/10000.0
				// = 5.0, so 5 votes. With two or fewer members the result is 0 or less and the
				// notice below is shown.
				short requiredVote = (short)(System.Math.Ceiling((_dataList.Count - 2) * rate / 10000.0));

				if (1 > requiredVote)
				{
					MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(53679));
					return;
				}

				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, string.Format(TableManager.String(60551), name, loginDate, requiredVote), OnVote);
			}
			else if (btn.gameObject.name.Equals("MenuBtn"))
			{
				Transform menuListTr = null;
				// Collapses every row's menu first, so only the pressed row's menu stays open.
				foreach (GameObject item in _itemList)
				{
					menuListTr = item.transform.Find("MenuList");
					if (null != menuListTr)
					{
						menuListTr.gameObject.SetActive(false);
					}
				}
				menuListTr = btn.transform.parent.Find("MenuList");
				if (null != menuListTr)
				{
					menuListTr.gameObject.SetActive(true);
				}
			}
			else if (btn.gameObject.name.Equals("Close") && btn.transform.parent.name.Equals("MenuList"))
			{
				btn.transform.parent.gameObject.SetActive(false);
			}
			else if (btn.gameObject.name.Equals("Friends"))
			{
				// Friend handling runs in this order: daily limit, already a friend, incoming
				// request to accept, recent outgoing request, and finally a new request.
				if (!Global.Instance._friendsManager.CheckDailyRequestCount())
				{
					InstanceMsg.Instance.AddMsg(63311, InstanceMsg.Position.Top);
					return;
				}

				FriendsData findData = Global.Instance._friendsManager.GetFriendsData(FriendsManager.eFriendsType.normal, userId);
				if (findData != null)
				{
					InstanceMsg.Instance.AddMsg(63312, InstanceMsg.Position.Top);
					Global.Instance._friendsManager.RemoveRecommendData(findData._friendsData._otherUserId);
					return;
				}
				
				findData = Global.Instance._friendsManager.GetFriendsData(FriendsManager.eFriendsType.receive, userId);
				// An incoming request is accepted only if the normal friend list is still below
				// the _maxFriend of the player's honor grade.
				if (findData != null)
				{
					DesignHonor resultHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
					List<FriendsData> normalFriendList = Global.Instance._friendsManager.GetFriendsList(FriendsManager.eFriendsType.normal);
					if (normalFriendList.Count >= resultHonor._maxFriend)
					{
						InstanceMsg.Instance.AddMsg(63308, InstanceMsg.Position.Top);
					}
					else
					{
						WWWAcceptFriends www = WebConnector.Instance.Add<WWWAcceptFriends>();
						www._inputParam._otherUserId = userId;
						www._reqButton = btn;
						www.Req();
					}
					return;
				}

				findData = Global.Instance._friendsManager.GetFriendsData(FriendsManager.eFriendsType.request, userId);
				if (findData != null)
				{
					DateTime nowDt = (DateTime.UtcNow).AddHours(9.0);
					TimeSpan timeSpan = nowDt - findData._friendsData._createTime;
					// An earlier outgoing request that is at most 24 days old blocks a new one. An
					// older one falls through and is sent again.
					if (timeSpan.TotalDays <= 24.0)
					{
						InstanceMsg.Instance.AddMsg(63313, InstanceMsg.Position.Top);
						Global.Instance._friendsManager.RemoveRecommendData(findData._friendsData._otherUserId);
						return;
					}
				}

				WWWRequestFriends www2 = WebConnector.Instance.Add<WWWRequestFriends>();
				www2._inputParam._userName = Global.Instance._GameData._userName;
				www2._inputParam._honorPoint = Global.Instance._GameData._honorPoint;
				www2._inputParam._otherUserId = userId;
				www2._reqButton = btn;
				www2.Req();
			}
		}
	}

	/// <summary>
	/// Bans the member whose id Message stored in _selectedItemIdx. The MsgBox is closed whichever
	/// button was pressed.
	/// </summary>
	public void OnBan(GameObject popupObj, UIButton btn)
	{
		if (btn.gameObject.name.Equals("Yes"))
		{
			WWWBanGuildMember www = WebConnector.Instance.Add<WWWBanGuildMember>();
			www._inputParam._guildMemberUserId = _selectedItemIdx;
			www.Req();
		}

		MsgBox.Instance.Close(popupObj);
	}

	public void OnVote(GameObject popupObj, UIButton btn)
	{
		if (btn.gameObject.name.Equals("Yes"))
		{
			WWWGuildVotePropose www = WebConnector.Instance.Add<WWWGuildVotePropose>();
			www._inputParam._type = 1;
			www.Req();
		}

		MsgBox.Instance.Close(popupObj);
	}

	/// <summary>
	/// btn may be null; the request then carries no _reqButton.
	/// </summary>
	public void SendLeave(UIButton btn)
	{
		WWWLeaveGuildMember www = WebConnector.Instance.Add<WWWLeaveGuildMember>();
		www._inputParam._guildId = _guildInfo._guildId;
		if (null != btn)
		{
			www._reqButton = btn;
		}
		www.Req();
	}

	/// <summary>
	/// leftSec is the remaining cooldown: coolTime minus seconds since _guildJoinCntDate, with both
	/// clamped at 0. For 1000 s elapsed and a 3600 s cooldown, 2600 s remain. The warning is shown
	/// only when the daily join count has reached GUILDLEAVE_DAYLIMIT and time remains.
	/// </summary>
	public void OnLeave(GameObject popupObj, UIButton btn)
	{
		if (btn.gameObject.name.Equals("Yes"))
		{
			bool isCoolTime = false;
			DateTime nowTime = (DateTime.UtcNow).AddHours(9.0);
			TimeSpan timeSpan = nowTime - Global.Instance._GameData._userGameInfo._guildJoinCntDate;
			int leftSec = (int)timeSpan.TotalSeconds;
			leftSec = Math.Max(0, leftSec);
			int coolTime = int.Parse(TableManager.GameConfig("GUILDLEAVE_COOLTIME"));
			leftSec = coolTime - leftSec;
			leftSec = Math.Max(0, leftSec);

			int maxDailyCnt = int.Parse(TableManager.GameConfig("GUILDLEAVE_DAYLIMIT"));
			if (maxDailyCnt <= Global.Instance._GameData._userGameInfo._guildJoinCnt && 0 < leftSec)
			{
				isCoolTime = true;
			}

			if (isCoolTime)
			{
				string msg = string.Empty;
				// Remaining time is shown in the largest whole unit. 7300 s gives 2 hours; 2600 s
				// gives 43 minutes, by integer division.
				if (3600 <= leftSec)
				{
					msg = string.Format(TableManager.String(60231) + "\n\n" + TableManager.String(60232), leftSec / 3600);
				}
				else if (60 <= leftSec)
				{
					msg = string.Format(TableManager.String(60231) + "\n\n" + TableManager.String(60233), leftSec / 60);
				}
				else
				{
					msg = string.Format(TableManager.String(60231) + "\n\n" + TableManager.String(60234), leftSec);
				}
				// Even during the cooldown the player may confirm, and OnLeaveTry then sends the
				// leave request anyway.
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, msg, OnLeaveTry);
			}
			else
			{
				SendLeave(btn);
			}
		}

		MsgBox.Instance.Close(popupObj);
	}
	public void OnLeaveTry(GameObject popupObj, UIButton btn)
	{
		if (btn.gameObject.name.Equals("Yes"))
		{
			SendLeave(btn);
		}
		MsgBox.Instance.Close(popupObj);
	}

	/// <summary>
	/// Changes only the working copy and the check marks; nothing is sent until the popup is
	/// closed.
	/// </summary>
	public void UpdateJoinWay(PopupGuild.eJoinWay joinWay)
	{
		_guildInfoAfter._joinWay = (byte)joinWay;
		_joinWay1.SetActive(_guildInfoAfter._joinWay == 1 ? true : false);
		_joinWay2.SetActive(_guildInfoAfter._joinWay == 1 ? false : true);
	}

	public void SetNationId(int nationId)
	{
		_guildInfoAfter._nationId = nationId;
		
		DesignNation designNation = TableManager.Instance.getNation(_guildInfoAfter._nationId);
		_nation.atlas = ResManager.GetAtlas(designNation._folder, designNation._atlas);
		_nation.spriteName = designNation._image;
		// The button's normal sprite is set too, so the button shows the new flag in its normal
		// state.
		_nationBtn.normalSprite = _nation.spriteName;
	}

	public void RequestList()
	{
		WWWGetGuildMemberList www = WebConnector.Instance.Add<WWWGetGuildMemberList>();
		www._inputParam._guildId = _guildId;
		www.Req();
	}

	/// <summary>
	/// Rebuilds the whole list: old rows are destroyed immediately, and both lists are cleared so
	/// that _itemList and _dataList stay index-aligned with the reply order.
	/// </summary>
	public void UpdateList(GetGuildMemberListParamOutput response)
	{
		foreach (GameObject item in _itemList)
		{
			GameObject.DestroyImmediate(item);
		}
		_itemList.Clear();
		_dataList.Clear();

		GameObject itemPrefab = _listItem;

		foreach (var data in response._listData)
		{
			GameObject addItem = NGUITools.AddChild(_list, itemPrefab);
			_itemList.Add(addItem);
			_dataList.Add(data);
			addItem.name = string.Format("{0}",data._userId);

			UILabel countLabel = addItem.transform.Find("Number/Label").GetComponent<UILabel>();
			// Row number is the 1-based position in the reply. Only the first three rows keep a
			// ranking badge; later rows hide the background.
			countLabel.text = string.Format("{0}", _itemList.Count);
			UISprite countBackSprite = addItem.transform.Find("Number/Background").GetComponent<UISprite>();

			if (_itemList.Count == 1)
			{
				countBackSprite.spriteName = "Ranking_1st";
			}
			else if (_itemList.Count == 2)
			{
				countBackSprite.spriteName = "Ranking_2nd";
			}
			else if (_itemList.Count == 3)
			{
				countBackSprite.spriteName = "Ranking_3rd";
			}
			else
			{
				countBackSprite.gameObject.SetActive(false);
			}

			DesignTitle title = TableManager.Instance.GetTitle(data._titleId);
			UILabel titleName = addItem.transform.Find("TitleName").GetComponent<UILabel>();
			titleName.text = title == null ? "-" : TableManager.String(title._name);
			
			UILabel name = addItem.transform.Find("Name").GetComponent<UILabel>();
			name.text = data._userName;
			
			UILabel grade = addItem.transform.Find("Grade").GetComponent<UILabel>();
			grade.text = data._position == 3 ? TableManager.String(60306) : (data._position == 2 ? TableManager.String(60307) : TableManager.String(60308));
			
			UILabel honor = addItem.transform.Find("Honor").GetComponent<UILabel>();
			DesignHonor honorData = TableManager.Instance.GetDesignHonorByPoint(data._honor);
			honor.text = string.Format("{0} {1}", TableManager.String(honorData._name), TableManager.String(honorData._subName));
			
			UILabel score = addItem.transform.Find("Score").GetComponent<UILabel>();
			// This reuses the header's _scoreFormat, so it reads the row label only if the header
			// format was never captured.
			if (string.IsNullOrEmpty(_scoreFormat))
			{
				_scoreFormat = score.text;
			}
			score.text = string.Format(_scoreFormat, data._guildMedal);
			
			UILabel loginDate = addItem.transform.Find("LoginDate").GetComponent<UILabel>();
			DateTime nowDt = (DateTime.UtcNow).AddHours(9.0);
			TimeSpan timeSpan = nowDt - data._lastLogoutTime;
			// Last logout is shown as a fixed text from 30 days on, as days from 1 day, as hours
			// from 1 hour, and otherwise as another fixed text.
			if (30.0 <= timeSpan.TotalDays)
			{
				loginDate.text = TableManager.String(60316);
			}
			else if (1.0 <= timeSpan.TotalDays)
			{
				loginDate.text = string.Format(TableManager.String(60315), timeSpan.TotalDays);
			}
			else if (1.0 <= timeSpan.TotalHours)
			{
				loginDate.text = string.Format(TableManager.String(60314), timeSpan.TotalHours);
			}
			else
			{
				loginDate.text = TableManager.String(60317);
			}

			// 드롭다운 메뉴
			Transform menuList = addItem.transform.Find("MenuList");

			// The grade toggle works only for an owner viewing their own guild, and never on the
			// viewer's own row.
			if (response._guildId != Global.Instance._GameData._guildId || _detailType != ePosition.owner || data._userId == Global.Instance._GameData._userId)
			{
				UIButton gradeBtn = addItem.transform.Find("Grade").GetComponent<UIButton>();
				gradeBtn.enabled = false;
				gradeBtn.transform.Find("MemberButton").gameObject.SetActive(false);
			}
			// Ban is hidden outside the viewer's guild, for plain members and on the viewer's own
			// row. A sameOwner may ban only rows at position 1.
			if (response._guildId != Global.Instance._GameData._guildId || _detailType == ePosition.member || data._userId == Global.Instance._GameData._userId
				|| (_detailType == ePosition.sameOwner && data._position != 1))
			{
				menuList.Find("Ban").gameObject.SetActive(false);
			}

			// Vote shows only when no vote is active, the member's logout age reaches
			// _minGuildVote, the viewer is not the owner, and the row is position 3.
			if (_voteData._guildId == 0 && _voteData._type == 0
				&& timeSpan.TotalDays >= TableManager.Instance._minGuildVote && _detailType != ePosition.owner
				&& data._position == 3)
			{
				addItem.transform.Find("Vote").gameObject.SetActive(true);
			}
			else
			{
				addItem.transform.Find("Vote").gameObject.SetActive(false);
			}

			// Rows outside the viewer's guild, and the viewer's own row, lose GoMap, VS, Ban and
			// Vote. This overrides the Ban and Vote choices above.
			if (response._guildId == Global.Instance._GameData._guildId && data._userId != Global.Instance._GameData._userId)
			{
				menuList.Find("GoMap").gameObject.SetActive(true);
				menuList.Find("VS").gameObject.SetActive(true);
			}
			else
			{
				menuList.Find("GoMap").gameObject.SetActive(false);
				menuList.Find("VS").gameObject.SetActive(false);
				menuList.Find("Ban").gameObject.SetActive(false);
				addItem.transform.Find("Vote").gameObject.SetActive(false);
			}

			// 친구추가
			bool isFriends = true;
			// Friend add is offered for everyone except the viewer and existing normal friends.
			if (data._userId == Global.Instance._GameData._userId || null != Global.Instance._friendsManager.GetFriendsData(FriendsManager.eFriendsType.normal, data._userId))
			{
				isFriends = false;
			}
			menuList.Find("Friends").gameObject.SetActive(isFriends);

			// 드롭다운 메뉴 토글
			if (data._userId == Global.Instance._GameData._userId)
			{
				addItem.transform.Find("MenuBtn").gameObject.SetActive(false);
			}
			else
			{
				addItem.transform.Find("MenuBtn").gameObject.SetActive(true);
			}
			
			// 클릭 이벤트 지정
			SceneDirector.BuildButtonMessage(addItem, this, "Message");
		}
		
		// Rows are repositioned only when there are at least two, and scrolling is turned off for
		// fewer than seven rows.
		if (1 < _itemList.Count)
		{
			_listGrid.Reposition();
		}
		_listScrollView.ResetPosition();

		if (7 > _itemList.Count)
		{
			_listScrollView.enabled = false;
		}
		else
		{
			_listScrollView.enabled = true;
		}
	}

	public void OnSubmit()
	{
	}

	/// <summary>
	/// Ignores empty text, so a cleared input keeps its current color. Non-empty text turns white
	/// and is cut to 80 characters, the same cap the close handler uses.
	/// </summary>
	public void OnChange()
	{
		string strDesc = _nameInput.label.text;

		if (string.IsNullOrEmpty(strDesc))
		{
			return;
		}

		_nameInputLabel.color = new Color(255f / 255f, 255f / 255f, 255f / 255f);

		if (80 < strDesc.Length)
		{
			_nameInput.label.text = strDesc.Substring(0, 80);
			_nameInput.value = strDesc.Substring(0, 80);
		}
	}
}
