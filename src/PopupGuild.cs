/*
 * Runs a guild popup with a chat tab and a boss tab. InitPopup caches the UI nodes, requests guild
 * info and picks the first tab from the global boss state. The public Update* methods fill the
 * view from response data, and UpdateListChat and UpdateBoss also switch the visible tab through
 * ChangeTab. Tab data is fetched through UpdateTab, which allows one request per whole second, and
 * then RequestTab. While the boss tab is shown, Update ticks once a second to refresh the
 * countdowns and AP, and an expired countdown asks for the boss tab again. Message routes button
 * clicks by object name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupGuild : PopupBase
{
	public enum eChatType
	{
		none = 0,
		chat = 1,
		join = 2,
		leave = 3,
		voteStart = 4,
		voteEnd = 5,
		agitFacilityBuild = 6,
		agitFacilityDestroy = 7,
		agitFacilityActive = 8,
		max = 9,
	}
	public enum eJoinWay
	{
		none = 0,
		always = 1,
		recognition = 2,
	}
	public enum eTab
	{
		none = 0,
		chat = 1,
		boss = 2,
		max = 3,
	}
	public enum eTabState
	{
		none = 0,
		On = 1,
		Off = 2,
		max = 3,
	}
	private UILabel _name;
	private UILabel _introduction;
	private UILabel _memberCount;
	private UILabel _joinWay;
	private UISprite _nation;
	private PopupGuild.eTab _tab;
	/// <summary>
	/// Indexed by eTab value: slot 1 holds the chat root and slot 2 the boss root, and slot 0 stays
	/// empty.
	/// </summary>
	private GameObject[] _tabRoot = new GameObject[3];
	/// <summary>
	/// Indexed as [eTab, eTabState], so [tab, 1] is the On graphic and [tab, 2] the Off graphic.
	/// Row and column 0 are never filled.
	/// </summary>
	private GameObject[,] _tabButton = new GameObject[3, 3];
	private GameObject _noticeButton;
	private GameObject _chatButton;
	private UILabel _noticeLabel;
	private UIScrollView _listScrollViewChat;
	private UIGrid _listGridChat;
	private GameObject _listItemChat;
	/// <summary>
	/// Row objects currently in the chat grid. They are destroyed and rebuilt on every
	/// UpdateListChat.
	/// </summary>
	private List<GameObject> _itemListChat = new List<GameObject>();
	/// <summary>
	/// Chat records kept across calls, so each response only needs to carry new entries.
	/// </summary>
	private List<GetGuildTabChatPramOutPutData> _dataListChat = new List<GetGuildTabChatPramOutPutData>();
	/// <summary>
	/// Highest chat idx that has been rendered. RequestTab sends it, and it goes back to 0 when a
	/// response arrives with lastChatIdx 0.
	/// </summary>
	private long _lastChatIdx;
	private int _guildId;
	private PopupGuildDetail.ePosition _position;
	private GetGuildPramOutPutData _guildInfo;
	private UILabel _accumMedal;
	private GameObject _curEmblem;
	/// <summary>
	/// Countdown labels are set only while their countdown runs. UpdateTime nulls them when time is
	/// up, which stops further ticks and repeated requests.
	/// </summary>
	private UILabel _autoStartTime;
	private UILabel _runawayTime;
	private UILabel _ap;
	private UILabel _apTime;
	private bool _isVote;
	/// <summary>
	/// Seconds left until the next once-a-second boss refresh in Update.
	/// </summary>
	private float _refreshTime = 1f;
	/// <summary>
	/// Format template read from the HP label's own text the first time it is needed.
	/// </summary>
	private string formatHpText = string.Empty;
	public GetGuildVotePramOutPutData _voteData = new GetGuildVotePramOutPutData();
	/// <summary>
	/// Whole second of Time.time at the last accepted UpdateTab call. -1 means no call has been
	/// accepted yet.
	/// </summary>
	private int prevSeconds = -1;
	/// <summary>
	/// Remembered so the notice change request triggered by OnSubmitNotice can carry the button
	/// that opened the input.
	/// </summary>
	private UIButton _noticeBtn;
	/// <summary>
	/// Only the boss tab ticks, and on the chat tab _refreshTime keeps its value. Adding 1 instead
	/// of resetting keeps the cadence: with 0.1 left and a 0.3 s frame it drops to -0.2, ticks,
	/// then continues from 0.8.
	/// </summary>
	private void Update()
	{
		if (this._tab == PopupGuild.eTab.boss)
		{
			this._refreshTime -= Time.deltaTime;
			if (this._refreshTime <= 0f)
			{
				this.UpdateTime();
				this.UpdateBossAP();
				this._refreshTime += 1f;
			}
		}
	}
	/// <summary>
	/// All node lookups come before any request or tab switch, because ChangeTab and the Update*
	/// methods read these cached fields.
	/// </summary>
	public void InitPopup(int guildId)
	{
		PopupGuildRanking.ResetUpdateCur();
		this._guildId = guildId;
		Transform infoRoot = base.transform.Find("Info");
		Transform guildInfoRoot = base.transform.Find("GuildInfo");
		this._name = guildInfoRoot.Find("GuildName").Find("Label").GetComponent<UILabel>();
		this._introduction = infoRoot.Find("Introduction").Find("Label").GetComponent<UILabel>();
		this._introduction.text = string.Empty;
		this._memberCount = infoRoot.Find("Member").Find("Label").GetComponent<UILabel>();
		this._memberCount.text = string.Empty;
		this._joinWay = infoRoot.Find("JoinWay").Find("Label").GetComponent<UILabel>();
		this._joinWay.text = string.Empty;
		this._nation = infoRoot.Find("Location").Find("NationFlag").GetComponent<UISprite>();
		this._nation.spriteName = string.Empty;
		// The chat root starts shown and the boss root hidden. ChangeTab sets the final state once
		// tab data arrives.
		this._tabRoot[1] = base.transform.Find("Chatting").gameObject;
		this._tabRoot[1].gameObject.SetActive(true);
		this._tabRoot[2] = base.transform.Find("Boss").gameObject;
		this._tabRoot[2].gameObject.SetActive(false);
		this._tabButton[1, 1] = base.transform.Find("Buttons").Find("ChattingBoss").Find("Chatting").Find("On").gameObject;
		this._tabButton[1, 2] = base.transform.Find("Buttons").Find("ChattingBoss").Find("Chatting").Find("Off").gameObject;
		this._tabButton[2, 1] = base.transform.Find("Buttons").Find("ChattingBoss").Find("Boss").Find("On").gameObject;
		this._tabButton[2, 2] = base.transform.Find("Buttons").Find("ChattingBoss").Find("Boss").Find("Off").gameObject;
		this._noticeButton = base.transform.Find("Buttons").Find("NoticeBtn").gameObject;
		this._chatButton = base.transform.Find("Buttons").Find("ChatBtn").gameObject;
		this._noticeLabel = this._tabRoot[1].transform.Find("Notice").Find("Label").GetComponent<UILabel>();
		this._listScrollViewChat = this._tabRoot[1].transform.Find("ScrollView").GetComponent<UIScrollView>();
		this._listGridChat = this._listScrollViewChat.transform.Find("Grid").GetComponent<UIGrid>();
		this._listItemChat = ResManager.GetObject("Prefab/Object/", "Prefab_GuildChatItem");
		this._accumMedal = base.transform.Find("Medal").Find("Count").GetComponent<UILabel>();
		GameObject prefab = ResManager.GetObject("Prefab/Object/", "Prefab_GuildAgitEmblem");
		Transform parent = guildInfoRoot.Find("EmblemPosition");
		// Existing children are removed first, so calling InitPopup again does not stack a second
		// emblem.
		Util.RemoveChild(parent, true);
		this._curEmblem = NGUITools.AddChild(parent.gameObject, prefab);
		this._ap = base.transform.Find("Boss").Find("IsBoss").Find("ApInfo").Find("Ap").GetComponent<UILabel>();
		this._apTime = base.transform.Find("Boss").Find("IsBoss").Find("ApInfo").Find("TimeLabel").GetComponent<UILabel>();
		this.RequestInformation(false);
		bool opensOnBoss = false;
		// Boss state 1 (rage) or 2 (battle) opens on the boss tab. State 0 (no boss), 3 (runaway)
		// or any other value opens on chat.
		if (Global.Instance._GameData._newBossSchedule._state == 1 || Global.Instance._GameData._newBossSchedule._state == 2)
		{
			opensOnBoss = true;
		}
		if (opensOnBoss)
		{
			this.UpdateTab(PopupGuild.eTab.boss);
		}
		else
		{
			this.UpdateTab(PopupGuild.eTab.chat);
		}
		// Fills the AP labels at once instead of waiting for the first Update tick.
		this.UpdateBossAP();
	}
	/// <summary>
	/// Sends the guild id and the vote flag. The Vote button passes true when the user has already
	/// voted.
	/// </summary>
	public void RequestInformation(bool isOpenVote = false)
	{
		WWWGetGuildInfo wWWGetGuildInfo = WebConnector.Instance.Add<WWWGetGuildInfo>();
		wWWGetGuildInfo._inputParam._guildId = this._guildId;
		wWWGetGuildInfo._inputParam._isOpenVote = isOpenVote;
		wWWGetGuildInfo.Req();
	}
	/// <summary>
	/// Stores the caller's position and guild data. Later calls depend on both: ChangeTab uses the
	/// position for the notice button, and the notice and detail handlers use _guildInfo.
	/// </summary>
	public void UpdateInformation(GetGuildPramOutPutData data, PopupGuildDetail.ePosition position)
	{
		this._position = position;
		this._guildInfo = data;
		this._name.text = this._guildInfo._guildName;
		this._introduction.text = this._guildInfo._desc;
		// Shows members against the configured maximum, for example "12 / 30". int.Parse throws if
		// the config value is not numeric.
		this._memberCount.text = string.Format("{0} / {1}", this._guildInfo._member, int.Parse(TableManager.Instance.GetGameConfig("GUILD_MAXMEMBER")));
		// A join way of 1 (eJoinWay.always) shows string 60106. Every other value shows 60107.
		this._joinWay.text = ((this._guildInfo._joinWay != 1) ? TableManager.String(60107, 0) : TableManager.String(60106, 0));
		DesignNation nation = TableManager.Instance.getNation(this._guildInfo._nationId);
		this._nation.atlas = ResManager.GetAtlas(nation._folder, nation._atlas);
		this._nation.spriteName = nation._image;
		// Only the owner gets the Close button on the notice. Message treats that button as a
		// delete request because its parent is named Notice.
		if (this._position != PopupGuildDetail.ePosition.owner)
		{
			this._noticeLabel.transform.parent.Find("Close").gameObject.SetActive(false);
		}
		else
		{
			this._noticeLabel.transform.parent.Find("Close").gameObject.SetActive(true);
		}
		this._noticeLabel.text = this._guildInfo._notice;
		// An empty notice hides the whole notice panel, not just its text.
		if (string.IsNullOrEmpty(this._guildInfo._notice))
		{
			this._noticeLabel.transform.parent.gameObject.SetActive(false);
		}
		else
		{
			this._noticeLabel.transform.parent.gameObject.SetActive(true);
		}
		// N0 adds group separators with no decimals, for example 1234567 becomes "1,234,567" under
		// an English culture.
		this._accumMedal.text = string.Format("{0:N0}", this._guildInfo._accumMedal);
	}
	/// <summary>
	/// Rebuilds every row. New records go in front of the stored history, so stored [A, B] plus
	/// incoming [C] becomes [C, A, B], and rows are laid out in that order.
	/// </summary>
	public void UpdateListChat(List<GetGuildTabChatPramOutPutData> chatList, long lastChatIdx)
	{
		this.ChangeTab(PopupGuild.eTab.chat);
		using (List<GameObject>.Enumerator itemEnumerator = this._itemListChat.GetEnumerator())
		{
			while (itemEnumerator.MoveNext())
			{
				GameObject item = itemEnumerator.Current;
				UnityEngine.Object.DestroyImmediate(item);
			}
		}
		this._itemListChat.Clear();
		// A lastChatIdx argument of 0 means a full reload: history is dropped and the index
		// restarts from 0.
		if (lastChatIdx == 0L)
		{
			this._dataListChat.Clear();
			this._lastChatIdx = 0L;
		}
		List<GetGuildTabChatPramOutPutData> chats = new List<GetGuildTabChatPramOutPutData>();
		chats.AddRange(chatList);
		chats.AddRange(this._dataListChat);
		this._dataListChat.Clear();
		this._dataListChat.AddRange(chats);
		float contentHeight = 0f;
		int rowGap = 10;
		int otherChatHeight = 126;
		int myChatHeight = 126;
		int noticeHeight = 34;
		int chatOffsetY = 25;
		float firstHalfHeight = 0f;
		GameObject itemPrefab = this._listItemChat;
		using (List<GetGuildTabChatPramOutPutData>.Enumerator chatEnumerator = this._dataListChat.GetEnumerator())
		{
			while (chatEnumerator.MoveNext())
			{
				GetGuildTabChatPramOutPutData chat = chatEnumerator.Current;
				// Only types 1 to 8 get a row. Other records stay in _dataListChat but get no row
				// and do not move _lastChatIdx.
				if (chat._type != 1 && chat._type != 2 && chat._type != 3 && chat._type != 4 && chat._type != 5 && chat._type != 6 && chat._type != 7 && chat._type != 8)
				{
					continue;
				}
				GameObject row = NGUITools.AddChild(this._listGridChat.gameObject, itemPrefab);
				this._itemListChat.Add(row);
				// Tracks the largest idx among rendered rows, which RequestTab sends back as
				// _lastChatIdx.
				if (chat._idx > this._lastChatIdx)
				{
					this._lastChatIdx = chat._idx;
				}
				row.name = string.Format("{0}", chat._idx);
				float offsetY = 0f;
				float rowHeight = 0f;
				Transform rowRoot = null;
				UILabel textLabel = null;
				if (chat._type == 1)
				{
					// The user's own messages use the My layout and everyone else's use Other.
					// Both share the same height and offset.
					if (chat._userId != Global.Instance._GameData._userId)
					{
						rowRoot = row.transform.Find("Other");
						rowHeight = otherChatHeight;
						offsetY = chatOffsetY;
					}
					else
					{
						rowRoot = row.transform.Find("My");
						rowHeight = myChatHeight;
						offsetY = chatOffsetY;
					}
					UILabel nameLabel = rowRoot.Find("Name").GetComponent<UILabel>();
					nameLabel.text = chat._userName;
					textLabel = rowRoot.Find("Chatting").GetComponent<UILabel>();
					textLabel.text = chat._chat;
					UILabel timeLabel = rowRoot.Find("Time").GetComponent<UILabel>();
					// Today and yesterday come from UTC shifted forward nine hours, and _addTime
					// is compared with them as-is. Year and DayOfYear are both checked, so on Jan
					// 1 a Dec 31 message from the year before still counts as yesterday.
					DateTime utcNow = DateTime.UtcNow.AddHours(9.0);
					DateTime yesterday = utcNow.AddDays(-1.0);
					if (chat._addTime.Year == utcNow.Year && chat._addTime.DayOfYear == utcNow.DayOfYear)
					{
						// Today, yesterday and older messages each use their own string, and each
						// string receives hour and minute.
						timeLabel.text = string.Format(TableManager.String(60217, 0), chat._addTime.Hour, chat._addTime.Minute);
					}
					else if (chat._addTime.Year == yesterday.Year && chat._addTime.DayOfYear == yesterday.DayOfYear)
					{
						timeLabel.text = string.Format(TableManager.String(60218, 0), chat._addTime.Hour, chat._addTime.Minute);
					}
					else
					{
						timeLabel.text = string.Format(TableManager.String(60219, 0), chat._addTime.Hour, chat._addTime.Minute);
					}
				}
				else if (chat._type == 2 || chat._type == 3)
				{
					// Join and leave events share the Notice layout and differ only in their
					// string, which receives the user name.
					rowRoot = row.transform.Find("Notice");
					rowHeight = noticeHeight;
					textLabel = rowRoot.Find("Label").GetComponent<UILabel>();
					if (chat._type == 2)
					{
						textLabel.text = string.Format(TableManager.String(60417, 0), chat._userName);
					}
					else if (chat._type == 3)
					{
						textLabel.text = string.Format(TableManager.String(60418, 0), chat._userName);
					}
				}
				else if (chat._type == 4 || chat._type == 5)
				{
					// Vote start and end use the Vote layout with fixed strings that take no
					// arguments.
					rowRoot = row.transform.Find("Vote");
					rowHeight = noticeHeight;
					textLabel = rowRoot.Find("Label").GetComponent<UILabel>();
					if (chat._type == 4)
					{
						textLabel.text = string.Format(TableManager.String(60554, 0), new object[0]);
					}
					else if (chat._type == 5)
					{
						textLabel.text = string.Format(TableManager.String(60561, 0), new object[0]);
					}
				}
				else if (chat._type == 6 || chat._type == 7 || chat._type == 8)
				{
					rowRoot = row.transform.Find("Notice");
					rowHeight = noticeHeight;
					string facilityName = string.Empty;
					// For facility events the record's _userId field is used as the facility table
					// key. An unknown key leaves the name empty.
					DesignAgitFacility agitFacility = TableManager.Instance.GetAgitFacility(chat._userId);
					if (agitFacility != null)
					{
						facilityName = TableManager.String(agitFacility._name, 0);
					}
					textLabel = rowRoot.Find("Label").GetComponent<UILabel>();
					if (chat._type == 6)
					{
						textLabel.text = string.Format(TableManager.String(106991, 0), facilityName);
					}
					else if (chat._type == 7)
					{
						textLabel.text = string.Format(TableManager.String(106994, 0), facilityName);
					}
					else if (chat._type == 8)
					{
						textLabel.text = string.Format(TableManager.String(106993, 0), facilityName);
					}
				}
				// Only the layout chosen for this record is activated inside the row.
				rowRoot.gameObject.SetActive(true);
				// Rows stack upward from 0. Each row adds half its height before it is placed and
				// half after, then a gap of rowGap. Example: a chat row of height 126 followed by a
				// notice of height 34 puts the chat row at 63+25=88 and the notice at 136+17=153,
				// and the running total ends at 180.
				contentHeight += rowHeight / 2f;
				if (1f >= firstHalfHeight)
				{
					firstHalfHeight = rowHeight / 2f;
				}
				row.transform.localPosition = new Vector3(row.transform.localPosition.x, contentHeight + offsetY, row.transform.localPosition.z);
				contentHeight += rowHeight / 2f;
				contentHeight += rowGap;
			}
		}
		// Dragging is disabled while the content, minus the trailing gap, is under 560. Three chat
		// rows give 3*136-10=398, so the list stays fixed. Five rows give 670, so it scrolls.
		this._listScrollViewChat.ResetPosition();
		if (560f > contentHeight - rowGap)
		{
			this._listScrollViewChat.enabled = false;
		}
		else
		{
			this._listScrollViewChat.enabled = true;
		}
	}
	/// <summary>
	/// Uses the same nine-hour-shifted clock as the chat times. In state 1 the end is _rageTime
	/// plus _rageTimeValue minutes, and in state 2 it is _time plus _battleTimeValue minutes.
	/// </summary>
	private void UpdateTime()
	{
		DateTime now = DateTime.UtcNow.AddHours(9.0);
		if (this._autoStartTime != null)
		{
			if (Global.Instance._GameData._newBossSchedule._state == 1)
			{
				TimeSpan rageTimeLeft = Global.Instance._GameData._newBossSchedule._rageTime.AddMinutes((double)((float)Global.Instance._GameData._newBossSchedule._rageTimeValue)) - now;
				if (rageTimeLeft.TotalMilliseconds > 0.0)
				{
					// Over a day shows days and hours, for example 26 h gives 1 and 2. Over a
					// minute shows hours and minutes, for example 90 min gives 1 and 30. Anything
					// shorter shows the fixed string 60285.
					if (rageTimeLeft.TotalSeconds > 86400.0)
					{
						this._autoStartTime.text = string.Format(TableManager.String(60283, 0), rageTimeLeft.Days, rageTimeLeft.Hours);
					}
					else if (rageTimeLeft.TotalSeconds > 60.0)
					{
						this._autoStartTime.text = string.Format(TableManager.String(60566, 0), rageTimeLeft.Hours, rageTimeLeft.Minutes);
					}
					else
					{
						this._autoStartTime.text = TableManager.String(60285, 0);
					}
				}
				else
				{
					// Nulling the label before the request keeps later ticks from firing again.
					// RequestTab is called directly, so UpdateTab's one-second limit does not
					// apply.
					this._autoStartTime = null;
					this.RequestTab(PopupGuild.eTab.boss);
				}
			}
			else if (Global.Instance._GameData._newBossSchedule._state == 2)
			{
				TimeSpan battleTimeLeft = Global.Instance._GameData._newBossSchedule._time.AddMinutes((double)((float)Global.Instance._GameData._newBossSchedule._battleTimeValue)) - now;
				if (battleTimeLeft.TotalMilliseconds > 0.0)
				{
					if (battleTimeLeft.TotalSeconds > 86400.0)
					{
						this._autoStartTime.text = string.Format(TableManager.String(60283, 0), battleTimeLeft.Days, battleTimeLeft.Hours);
					}
					else if (battleTimeLeft.TotalSeconds > 60.0)
					{
						this._autoStartTime.text = string.Format(TableManager.String(60566, 0), battleTimeLeft.Hours, battleTimeLeft.Minutes);
					}
					else
					{
						this._autoStartTime.text = TableManager.String(60285, 0);
					}
				}
				else
				{
					this._autoStartTime = null;
					this.RequestTab(PopupGuild.eTab.boss);
				}
			}
		}
		if (this._runawayTime != null)
		{
			// The runaway end is _time plus _restTimeValue minutes. This check runs whenever the
			// label is set, whatever the current state.
			TimeSpan runawayTimeLeft = Global.Instance._GameData._newBossSchedule._time.AddMinutes((double)((float)Global.Instance._GameData._newBossSchedule._restTimeValue)) - now;
			if (runawayTimeLeft.TotalMilliseconds > 0.0)
			{
				this._runawayTime.text = string.Format(TableManager.String(60284, 0), runawayTimeLeft.Hours, runawayTimeLeft.Minutes);
			}
			else
			{
				this._runawayTime = null;
				this.RequestTab(PopupGuild.eTab.boss);
			}
		}
	}
	/// <summary>
	/// Returns until InitPopup has found both labels. At or above the configured tryPointLimit it
	/// shows string 60565. Below it, it shows the remaining time as minutes and seconds, for
	/// example 4 and 5 for 4:05.
	/// </summary>
	public void UpdateBossAP()
	{
		if (this._ap == null || this._apTime == null)
		{
			return;
		}
		int ap = Global.Instance._GameData._newBossAP;
		int apLimit = int.Parse(TableManager.Instance.GetGameConfig("tryPointLimit"));
		this._ap.text = ap.ToString();
		if (ap >= apLimit)
		{
			this._apTime.text = TableManager.String(60565, 0);
		}
		else
		{
			this._apTime.text = string.Format(TableManager.String(60566, 0), Global.Instance._GameData._newBossAPRemainTime.Minutes, Global.Instance._GameData._newBossAPRemainTime.Seconds);
		}
	}
	/// <summary>
	/// Clears both countdown labels first, so a countdown from an earlier state stops. Each state
	/// branch then sets only the label it needs.
	/// </summary>
	public void UpdateBoss(bool isNewBossReward, GetGuildTabNewBossPramOutPutData newBossSchedule, GetGuildTabNewBossUserPramOutPutData newBossUser)
	{
		this._runawayTime = null;
		this._autoStartTime = null;
		Transform bossRoot = this._tabRoot[2].transform;
		this.ChangeTab(PopupGuild.eTab.boss);
		if (newBossSchedule._state == 0)
		{
			bossRoot.Find("NoBoss").gameObject.SetActive(true);
			bossRoot.Find("IsBoss").gameObject.SetActive(false);
			bossRoot.Find("BossRunaway").gameObject.SetActive(false);
		}
		else
		{
			bossRoot.Find("NoBoss").gameObject.SetActive(false);
			UILabel label = null;
			UISprite sprite = null;
			DesignGuildBossSchedule guildBossSchedule = TableManager.Instance.GetGuildBossSchedule(newBossSchedule._schedule);
			DesignMonster monster = TableManager.Instance.GetMonster(newBossSchedule._bossId);
			Transform isBossRoot = bossRoot.Find("IsBoss");
			Transform runawayRoot = bossRoot.Find("BossRunaway");
			// AP info shows only during the battle state.
			isBossRoot.Find("ApInfo").gameObject.SetActive(newBossSchedule._state == 2);
			if (newBossSchedule._state == 3)
			{
				// State 3 shows the runaway panel and starts its countdown right away.
				isBossRoot.gameObject.SetActive(false);
				runawayRoot.gameObject.SetActive(true);
				this._runawayTime = runawayRoot.Find("TimeLabel").GetComponent<UILabel>();
				this.UpdateTime();
			}
			else
			{
				isBossRoot.gameObject.SetActive(true);
				runawayRoot.gameObject.SetActive(false);
				Transform rageInfo = isBossRoot.Find("RageInfo");
				Transform bossHpInfo = isBossRoot.Find("BossHpInfo");
				// The boss ranking button shows only during the battle state.
				isBossRoot.Find("BossRankingBtn").gameObject.SetActive(newBossSchedule._state == 2);
				sprite = isBossRoot.Find("BannerImage").GetComponent<UISprite>();
				sprite.atlas = ResManager.GetAtlas(guildBossSchedule._folder, guildBossSchedule._atlas);
				sprite.spriteName = guildBossSchedule._image;
				DesignWorldGroup worldGroup = TableManager.Instance.GetWorldGroup(guildBossSchedule._worldGroup);
				label = isBossRoot.Find("AreaName").GetComponent<UILabel>();
				label.text = TableManager.String(worldGroup._name, 0);
				label = isBossRoot.Find("BossName").GetComponent<UILabel>();
				label.text = TableManager.String(monster._name, 0);
				if (newBossSchedule._state == 1)
				{
					rageInfo.gameObject.SetActive(true);
					bossHpInfo.gameObject.SetActive(false);
					label = rageInfo.Find("MyPoint").GetComponent<UILabel>();
					float ragePercent = 1f;
					// The user's share of the total rage as a percentage: 30 of 120 gives 25. Zero
					// user rage skips the division.
					if (newBossUser._rage == 0)
					{
						ragePercent = 0f;
					}
					else
					{
						ragePercent = newBossUser._rage / (float)newBossSchedule._rage * 100f;
					}
					label.text = string.Format(TableManager.String(60282, 0), newBossUser._rage, ragePercent);
					label = rageInfo.Find("SumPoint").GetComponent<UILabel>();
					// String 60236 is used while the total rage is below the table maximum and
					// 60237 once it reaches it. Both receive the total and the maximum.
					label.text = string.Format(TableManager.String((newBossSchedule._rage < guildBossSchedule._rageEffectDivisionMax) ? 60236 : 60237, 0), newBossSchedule._rage, guildBossSchedule._rageEffectDivisionMax);
					UISlider slider = rageInfo.Find("Gauge").GetComponent<UISlider>();
					if (newBossSchedule._rage == 0)
					{
						slider.value = 0f;
					}
					else
					{
						// Fill is total rage over the maximum, for example 150 of 600 gives 0.25.
						slider.value = newBossSchedule._rage / (float)guildBossSchedule._rageEffectDivisionMax;
					}
					sprite = slider.gameObject.GetComponent<UISprite>();
					int colorIndex = guildBossSchedule.FindRageIndex(newBossSchedule._rage);
					// At or past the maximum the gauge uses a fixed gradient. Otherwise
					// FindRageIndex picks band 0 to 3, and any other index falls back to the last
					// gradient.
					if (newBossSchedule._rage >= guildBossSchedule._rageEffectDivisionMax)
					{
						sprite.gradientTop = Util.GetColor(255f, 1f, 1f);
						sprite.gradientBottom = Util.GetColor(94f, 0f, 0f);
					}
					else if (colorIndex == 0)
					{
						sprite.gradientTop = Util.GetColor(255f, 209f, 67f);
						sprite.gradientBottom = Util.GetColor(233f, 88f, 12f);
					}
					else if (colorIndex == 1)
					{
						sprite.gradientTop = Util.GetColor(172f, 255f, 65f);
						sprite.gradientBottom = Util.GetColor(66f, 171f, 1f);
					}
					else if (colorIndex == 2)
					{
						sprite.gradientTop = Util.GetColor(62f, 190f, 255f);
						sprite.gradientBottom = Util.GetColor(1f, 85f, 191f);
					}
					else if (colorIndex == 3)
					{
						sprite.gradientTop = Util.GetColor(187f, 58f, 255f);
						sprite.gradientBottom = Util.GetColor(106f, 1f, 186f);
					}
					else
					{
						sprite.gradientTop = Util.GetColor(255f, 94f, 0f);
						sprite.gradientBottom = Util.GetColor(155f, 3f, 1f);
					}
					float markerX = 0f;
					float gaugeWidth = slider.gameObject.GetComponent<UISprite>().width;
					Transform summonMarker = slider.transform.Find("MiniSummonMarker");
					// Places the summon marker at width times rageMin over the maximum: a width of
					// 400 with rageMin 150 of 600 puts it at 100.
					markerX = gaugeWidth * (newBossSchedule._rageMin / (float)guildBossSchedule._rageEffectDivisionMax);
					summonMarker.localPosition = new Vector3(markerX, summonMarker.localPosition.y, summonMarker.localPosition.z);
					colorIndex = 0;
					GameObject marker = null;
					// The template stays hidden and only serves as the source for clones. One
					// clone is made per rage effect and placed at its key's share of the width.
					GameObject markerTemplate = slider.transform.Find("RageMarker").gameObject;
					markerTemplate.SetActive(false);
					foreach (KeyValuePair<int, int> rageEffect in guildBossSchedule._rageEffects)
					{
						marker = NGUITools.AddChild(slider.gameObject, markerTemplate);
						marker.SetActive(true);
						marker.name = rageEffect.Key.ToString();
						markerX = gaugeWidth * (rageEffect.Key / (float)guildBossSchedule._rageEffectDivisionMax);
						// The fifth marker, colorIndex 4, is moved 14 units left. Colors follow
						// dictionary order, and the fifth marker and any after it share the last
						// color.
						marker.transform.localPosition = new Vector3(markerX - ((colorIndex == 4) ? 14 : 0), markerTemplate.transform.localPosition.y, markerTemplate.transform.localPosition.z);
						sprite = marker.GetComponent<UISprite>();
						if (colorIndex == 0)
						{
							sprite.color = Util.GetColor(165f, 255f, 78f);
						}
						else if (colorIndex == 1)
						{
							sprite.color = Util.GetColor(71f, 225f, 255f);
						}
						else if (colorIndex == 2)
						{
							sprite.color = Util.GetColor(248f, 100f, 255f);
						}
						else if (colorIndex == 3)
						{
							sprite.color = Util.GetColor(255f, 198f, 39f);
						}
						else
						{
							sprite.color = Util.GetColor(255f, 41f, 41f);
						}
						colorIndex++;
					}
					Transform autoStartInfo = isBossRoot.Find("AutoStartInfo");
					// The auto-start countdown appears only once the total rage has reached
					// rageMin.
					if (newBossSchedule._rage >= newBossSchedule._rageMin)
					{
						autoStartInfo.gameObject.SetActive(true);
						label = autoStartInfo.Find("StaticLabel").GetComponent<UILabel>();
						label.text = TableManager.String(60286, 0);
						this._autoStartTime = autoStartInfo.Find("TimeLabel").GetComponent<UILabel>();
						this.UpdateTime();
					}
					else
					{
						autoStartInfo.gameObject.SetActive(false);
					}
				}
				else if (newBossSchedule._state == 2)
				{
					rageInfo.gameObject.SetActive(false);
					bossHpInfo.gameObject.SetActive(true);
					label = bossHpInfo.Find("LevelLabel").GetComponent<UILabel>();
					label.text = newBossSchedule._lv.ToString();
					label = bossHpInfo.Find("HpLabel").GetComponent<UILabel>();
					UISlider hpSlider = bossHpInfo.Find("Gauge").GetComponent<UISlider>();
					long hp = newBossSchedule._hp;
					// Max HP is the table value for schedule and level multiplied by the
					// HP_BALANCE config.
					long maxHp = TableManager.Instance.GetGuildBossHp(newBossSchedule._schedule, newBossSchedule._lv) * Convert.ToInt32(TableManager.Instance.GetGameConfig("HP_BALANCE"));
					if (hp > 0L)
					{
						// The percentage is truncated by the int cast: 2499 of 10000 shows 24. HP
						// at or below 0 shows 0 and an empty gauge.
						float hpRate = hp / (float)maxHp;
						label.text = string.Format(TableManager.String(60594, 0), (int)(hpRate * 100f));
						hpSlider.value = hpRate;
					}
					else
					{
						label.text = string.Format(TableManager.String(60594, 0), 0);
						hpSlider.value = 0f;
					}
					label = bossHpInfo.Find("HpText").GetComponent<UILabel>();
					// The template is taken from the label's own text the first time. Later calls
					// format from the cached template, because the label text has already been
					// replaced by then.
					if (string.IsNullOrEmpty(this.formatHpText))
					{
						this.formatHpText = label.text;
					}
					label.text = string.Format(this.formatHpText, hp, maxHp);
					// In battle the same auto-start label counts down to the battle end, using
					// static string 60593.
					Transform autoStartInfo = isBossRoot.Find("AutoStartInfo");
					autoStartInfo.gameObject.SetActive(true);
					label = autoStartInfo.Find("StaticLabel").GetComponent<UILabel>();
					label.text = TableManager.String(60593, 0);
					this._autoStartTime = autoStartInfo.Find("TimeLabel").GetComponent<UILabel>();
					this.UpdateTime();
					UIButton tryButton = isBossRoot.Find("TryBtn").GetComponent<UIButton>();
					tryButton.isEnabled = true;
				}
			}
		}
		// The reward request is sent after the tab has been drawn.
		if (isNewBossReward)
		{
			WWWGetGuildNewBossReward wWWGetGuildNewBossReward = WebConnector.Instance.Add<WWWGetGuildNewBossReward>();
			wWWGetGuildNewBossReward.Req();
		}
	}
	/// <summary>
	/// The owner never sees the vote button. A vote with guild id 0 or type 0 counts as no vote and
	/// also hides it.
	/// </summary>
	public void UpdateVote(GetGuildVotePramOutPutData voteData, bool isVote)
	{
		this._voteData = voteData;
		this._isVote = isVote;
		GameObject voteButton = base.transform.Find("Buttons").Find("Vote").gameObject;
		if (this._position == PopupGuildDetail.ePosition.owner)
		{
			voteButton.SetActive(false);
			return;
		}
		if (this._voteData._guildId == 0 || this._voteData._type == 0)
		{
			voteButton.SetActive(false);
			return;
		}
		voteButton.SetActive(true);
		UILabel label = voteButton.transform.Find("Label").GetComponent<UILabel>();
		// A user who has voted, or who proposed the vote, sees the agree count against the limit.
		// Everyone else sees string 60555.
		if (this._isVote || this._voteData._proposerUserId == Global.Instance._GameData._userId)
		{
			label.text = string.Format(TableManager.String(60556, 0), this._voteData._agreeCount, this._voteData._agreeLimit);
		}
		else
		{
			label.text = TableManager.String(60555, 0);
		}
	}
	public void UpdateAgitInfo(AgitPramOutPutData agitInfo)
	{
		// Applies the colors to the emblem instance created in InitPopup.
		TableManager.Instance.UpdateGuildAgitEmblem(this._curEmblem, agitInfo._colorsLook, agitInfo._colorsPattern, agitInfo._colorsCOA);
	}
	/// <summary>
	/// The Notice parent check comes first, so the Close button under the notice panel asks to
	/// delete the notice instead of closing the popup.
	/// </summary>
	public override void Message(UIButton btn)
	{
		if (btn.transform.parent.name.Equals("Notice"))
		{
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, TableManager.String(60407, 0), new MsgBox.PopupMessage(this.OnNoticeDelete));
		}
		else if (btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close(base.gameObject, Define.PopupAnimation.Close);
		}
		else if (btn.gameObject.name.Equals("DetailBtn"))
		{
			// The detail popup opens only after UpdateInformation has stored guild data.
			if (this._guildInfo != null)
			{
				PopupGuildDetail popupGuildDetail = PopupManager.Instance.Show<PopupGuildDetail>(PopupManager.PopupType.GuildDetail, Define.PopupAnimation.Open, true);
				popupGuildDetail.InitPopup(this._guildId);
			}
		}
		else if (btn.gameObject.name.Equals("Chatting"))
		{
			this.UpdateTab(PopupGuild.eTab.chat);
		}
		else if (btn.gameObject.name.Equals("Boss"))
		{
			this.UpdateTab(PopupGuild.eTab.boss);
		}
		else if (btn.gameObject.name.Equals("ChatBtn"))
		{
			// The submit callback is bound by method name, so renaming OnSubmitChat or
			// OnSubmitNotice silently breaks it. Input is limited to 80 characters, the same limit
			// the submit handlers enforce.
			EventDelegate onSubmit = new EventDelegate(this, "OnSubmitChat");
			InstanceInput.Instance.Reset();
			InstanceInput.Instance.GetInput().characterLimit = 80;
			InstanceInput.Instance.SetOnSubmit(onSubmit);
			InstanceInput.Instance.Select();
		}
		else if (btn.gameObject.name.Equals("NoticeBtn"))
		{
			this._noticeBtn = btn;
			EventDelegate onSubmit = new EventDelegate(this, "OnSubmitNotice");
			InstanceInput.Instance.Reset();
			InstanceInput.Instance.GetInput().characterLimit = 80;
			InstanceInput.Instance.SetOnSubmit(onSubmit);
			InstanceInput.Instance.Select();
		}
		else if (btn.gameObject.name.Equals("RankingBtn"))
		{
			PopupGuildRanking popupGuildRanking = PopupManager.Instance.Show<PopupGuildRanking>(PopupManager.PopupType.GuildRanking, Define.PopupAnimation.Open, true);
			popupGuildRanking.InitPopup(this._guildId);
		}
		else if (btn.gameObject.name.Equals("Vote"))
		{
			// A user who has already voted triggers a new info request with the vote flag set.
			// Otherwise the vote popup opens directly with the stored vote data.
			if (this._isVote)
			{
				this.RequestInformation(true);
			}
			else
			{
				PopupGuildVote popupGuildVote = PopupManager.Instance.Show<PopupGuildVote>(PopupManager.PopupType.GuildVote, Define.PopupAnimation.Open, true);
				popupGuildVote.InitPopup(this._voteData, this._isVote);
			}
		}
		else if (btn.gameObject.name.Equals("HistoryBtn"))
		{
			WWWGetGuildNewBossRecord wWWGetGuildNewBossRecord = WebConnector.Instance.Add<WWWGetGuildNewBossRecord>();
			wWWGetGuildNewBossRecord._reqButton = btn;
			wWWGetGuildNewBossRecord.Req();
		}
		else if (btn.gameObject.name.Equals("BattleRecordBtn"))
		{
			WWWGetGuildNewBossBattleRecord wWWGetGuildNewBossBattleRecord = WebConnector.Instance.Add<WWWGetGuildNewBossBattleRecord>();
			wWWGetGuildNewBossBattleRecord._reqButton = btn;
			wWWGetGuildNewBossBattleRecord.Req();
		}
		else if (btn.gameObject.name.Equals("RewardBtn"))
		{
			PopupGuildBossCurrentReward popupGuildBossCurrentReward = PopupManager.Instance.Show<PopupGuildBossCurrentReward>(PopupManager.PopupType.GuildBoss_CurrentReward, Define.PopupAnimation.Open, true);
			popupGuildBossCurrentReward.InitPopup(Global.Instance._GameData._newBossSchedule._schedule);
		}
		else if (btn.gameObject.name.Equals("BossRankingBtn"))
		{
			WWWGetGuildNewBossRanking wWWGetGuildNewBossRanking = WebConnector.Instance.Add<WWWGetGuildNewBossRanking>();
			wWWGetGuildNewBossRanking._inputParam.schedule = Global.Instance._GameData._newBossSchedule._schedule;
			wWWGetGuildNewBossRanking._inputParam.cycle = Global.Instance._GameData._newBossSchedule._cycle;
			wWWGetGuildNewBossRanking._reqButton = btn;
			wWWGetGuildNewBossRanking.Req();
		}
		else if (btn.gameObject.name.Equals("TryBtn"))
		{
			// In the rage state only owner or sameOwner positions, with rage at or above rageMin,
			// get the start confirmation. Every other case shows message 60597.
			if (Global.Instance._GameData._newBossSchedule._state == 1)
			{
				bool canStart = false;
				if (this._position == PopupGuildDetail.ePosition.owner || this._position == PopupGuildDetail.ePosition.sameOwner)
				{
					canStart = true;
				}
				if (canStart)
				{
					if (Global.Instance._GameData._newBossSchedule._rage >= Global.Instance._GameData._newBossSchedule._rageMin)
					{
						MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 60267, new MsgBox.PopupMessage(this.callBackStartGuildNewBossBattle));
					}
					else
					{
						MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 60597, 0);
					}
				}
				else
				{
					MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 60597, 0);
				}
			}
			else if (Global.Instance._GameData._newBossSchedule._state == 2)
			{
				// In the battle state an AP of 0 or less shows message 60269 and opens no battle.
				int newBossAP = Global.Instance._GameData._newBossAP;
				if (newBossAP <= 0)
				{
					InstanceMsg.Instance.AddMsg(60269, InstanceMsg.Position.Top, 1f);
					return;
				}
				PopupBattle popupBattle = PopupManager.Instance.Show<PopupBattle>(PopupManager.PopupType.Battle, Define.PopupAnimation.Open, true);
				List<int> bossIds = new List<int>();
				bossIds.Add(Global.Instance._GameData._newBossSchedule._bossId);
				popupBattle.InitPopup(0, bossIds, Battle.BattleType.Battle_NewBossMonster, 0L, Global.Instance._GameData._newBossSchedule._bossId, null, null);
			}
		}
		else if (btn.gameObject.name.Equals("RageGauge"))
		{
			PopupGuildRagePoint popupGuildRagePoint = PopupManager.Instance.Show<PopupGuildRagePoint>(PopupManager.PopupType.GuildRagePoint, Define.PopupAnimation.Open, true);
			if (null != popupGuildRagePoint)
			{
				popupGuildRagePoint.InitPopup(Global.Instance._GameData._newBossSchedule._schedule);
			}
		}
		else if (btn.gameObject.name.Equals("AutoStartInfo") && Global.Instance._GameData._newBossSchedule._state == 1)
		{
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 60266, 0);
		}
	}
	/// <summary>
	/// A Yes click sends the start request. The box closes whatever the answer.
	/// </summary>
	private void callBackStartGuildNewBossBattle(GameObject obj, UIButton btn)
	{
		if (btn.gameObject.name.Equals("Yes"))
		{
			WWWStartGuildNewBossBattle wWWStartGuildNewBossBattle = WebConnector.Instance.Add<WWWStartGuildNewBossBattle>();
			wWWStartGuildNewBossBattle._reqButton = btn;
			wWWStartGuildNewBossBattle.Req();
		}
		MsgBox.Instance.Close(obj);
	}
	/// <summary>
	/// Uses the same no-vote test as UpdateVote: guild id 0 or type 0 shows message 53661 instead
	/// of opening the popup.
	/// </summary>
	public void OnUpdateVote()
	{
		if (this._voteData._guildId == 0 || this._voteData._type == 0)
		{
			InstanceMsg.Instance.AddMsg(53661, InstanceMsg.Position.Top, 1f);
		}
		else
		{
			PopupGuildVote popupGuildVote = PopupManager.Instance.Show<PopupGuildVote>(PopupManager.PopupType.GuildVote, Define.PopupAnimation.Open, true);
			popupGuildVote.InitPopup(this._voteData, this._isVote);
		}
	}
	/// <summary>
	/// Cuts the text to 80 characters, then drops an empty result. Text made only of spaces is
	/// still sent.
	/// </summary>
	public void OnSubmitChat()
	{
		string text = InstanceInput.Instance.GetString();
		if (80 < text.Length)
		{
			text = text.Substring(0, 80);
		}
		if (string.IsNullOrEmpty(text))
		{
			return;
		}
		WWWAddGuildChat wWWAddGuildChat = WebConnector.Instance.Add<WWWAddGuildChat>();
		wWWAddGuildChat._inputParam._chat = text;
		wWWAddGuildChat.Req();
	}
	public void AddChat()
	{
		// Goes through UpdateTab, so a refresh within the same second as the last accepted one is
		// dropped.
		this.UpdateTab(PopupGuild.eTab.chat);
	}
	/// <summary>
	/// Unchanged text sends nothing. Otherwise the stored guild info is updated before the request
	/// and sent whole. Empty text is allowed and clears the notice.
	/// </summary>
	public void OnSubmitNotice()
	{
		string text = InstanceInput.Instance.GetString();
		if (80 < text.Length)
		{
			text = text.Substring(0, 80);
		}
		if (this._guildInfo._notice.Equals(text))
		{
			return;
		}
		this._guildInfo._notice = text;
		WWWChangeGuild wWWChangeGuild = WebConnector.Instance.Add<WWWChangeGuild>();
		wWWChangeGuild._inputParam._data = this._guildInfo;
		wWWChangeGuild._reqButton = this._noticeBtn;
		wWWChangeGuild.Req();
	}
	/// <summary>
	/// The panel hides as soon as Yes is clicked. A request is sent only when there was notice text
	/// to clear.
	/// </summary>
	public void OnNoticeDelete(GameObject popupObj, UIButton btn)
	{
		if (btn.gameObject.name.Equals("Yes"))
		{
			this._noticeLabel.transform.parent.gameObject.SetActive(false);
			if (!string.IsNullOrEmpty(this._guildInfo._notice))
			{
				this._guildInfo._notice = string.Empty;
				WWWChangeGuild wWWChangeGuild = WebConnector.Instance.Add<WWWChangeGuild>();
				wWWChangeGuild._inputParam._data = this._guildInfo;
				wWWChangeGuild.Req();
			}
		}
		MsgBox.Instance.Close(popupObj);
	}
	public void UpdateTab()
	{
		this.UpdateTab(this._tab);
	}
	/// <summary>
	/// Accepts a call once the whole-second value of Time.time has moved on by at least 1. After a
	/// call accepted at 10.9 (stored as 10), a call at 10.95 is dropped and one at 11.05 passes.
	/// Dropped calls are not queued.
	/// </summary>
	public void UpdateTab(PopupGuild.eTab tab)
	{
		if (this.prevSeconds == -1 || 1 <= (int)Math.Truncate((double)Time.time) - this.prevSeconds)
		{
			this.prevSeconds = (int)Math.Truncate((double)Time.time);
		}
		else
		{
			return;
		}
		this.RequestTab(tab);
	}
	/// <summary>
	/// The tab goes out as its byte value, 1 or 2. _lastChatIdx is sent with every tab.
	/// </summary>
	public void RequestTab(PopupGuild.eTab tab)
	{
		WWWGetGuildTabList wWWGetGuildTabList = WebConnector.Instance.Add<WWWGetGuildTabList>();
		wWWGetGuildTabList._inputParam._guildId = this._guildId;
		wWWGetGuildTabList._inputParam._tab = (byte)tab;
		wWWGetGuildTabList._inputParam._lastChatIdx = this._lastChatIdx;
		wWWGetGuildTabList.Req();
	}
	/// <summary>
	/// Setting _tab also turns Update's boss timer on or off. The loop covers chat and boss and
	/// shows On for the active tab and Off for the other.
	/// </summary>
	public void ChangeTab(PopupGuild.eTab tab)
	{
		this._tab = tab;
		this._tabRoot[2].SetActive(this._tab == PopupGuild.eTab.boss);
		this._tabRoot[1].SetActive(this._tab == PopupGuild.eTab.chat);
		for (PopupGuild.eTab eTab = PopupGuild.eTab.chat; eTab < PopupGuild.eTab.max; eTab++)
		{
			this._tabButton[(int)eTab, 1].SetActive(eTab == this._tab);
			this._tabButton[(int)eTab, 2].SetActive(eTab != this._tab);
		}
		// The notice button needs both the chat tab and the owner position as last set by
		// UpdateInformation.
		this._noticeButton.gameObject.SetActive(this._tab == PopupGuild.eTab.chat && this._position == PopupGuildDetail.ePosition.owner);
		this._chatButton.gameObject.SetActive(this._tab == PopupGuild.eTab.chat);
	}
}
