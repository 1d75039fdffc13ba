/*
 * Drives the PvP lobby popup: it fills rank, weekly countdown, reward and defence-party panels
 * from the shared game data, sends ranking, record and reward requests, and runs the auto-PvP
 * toggle. InitPopup must run first, because it builds the tab table, adds the ranking list
 * components and sets the flag that lets Update refresh the screen every 40 seconds. Button
 * presses reach Message or SelectTab by GameObject name, and ranking responses come back through
 * CallBack. A coroutine redraws gold and action points every half second. Most values are read
 * from Global.Instance._GameData, and every time comparison uses UtcNow shifted by nine hours.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;

public class PopupPvp : PopupBase {
	/// <summary>
	/// Update does nothing until InitPopup has finished and set this, so the periodic refresh never
	/// runs on controls that are not found yet.
	/// </summary>
	private bool _init = false;		// 초기화 여부
	/// <summary>
	/// Seconds since the last periodic refresh; it goes back to zero after each refresh.
	/// </summary>
	private float _time = 0f;		// 갱신 시간 확인용
	/// <summary>
	/// Check mark of the auto-PvP toggle; updatePvpInfo looks it up again on each refresh, so
	/// ChangeAutoPVP and onSearch depend on updatePvpInfo having run once.
	/// </summary>
	public GameObject _autoPVPCheck;
	
	private float _refreshTime = 40f;	// PvP 정보를 갱신하는 예약시간 (1초단위)
	
	private Transform _selectedTab;							// 선택한 탭
	/// <summary>
	/// Keys are the tab GameObject names; SelectTab looks them up by the name of the pressed
	/// button's parent.
	/// </summary>
	private Dictionary<string, Transform> _tabList = new Dictionary<string, Transform>();	// 탭 목록
	
	/// <summary>
	/// Both lists are added at runtime in InitPopup, and CallBack fills them from ranking
	/// responses.
	/// </summary>
	public PvpRankingList _pvpRankingList;
	public PvpRankingList _pvpMyRankingList;
	
	private UILabel _moneyLabel;
	private UILabel _apLabel;
	private UILabel _timeLabel;
	
	void Update()
	{
		// 로딩을 아직 못했으면 처리하지 않는다.
		if (!_init)
			return;
		
		// Time is added only after init. After a refresh the count restarts at zero, not at the
		// overshoot, so each cycle runs slightly longer than 40 seconds.
		_time += Time.deltaTime;
		
		// 예약시간이 되었으면 갱신한다.
		if (_time > _refreshTime) {
			// PvP info runs first because it also re-finds _autoPVPCheck and rebuilds the defence
			// party before the reward panel and rank fetch are updated.
			updatePvpInfo();			// pvp 정보 갱신
			updateRewardInfo();			// 보상 정보 갱신
			updateRefreshTime();		// 새로고침 시간 체크 및 랭킹리스트 갱신
			_time = 0f;
		}
	}
	
	/// <summary>
	/// 팝업 초기화
	/// </summary>
	public void InitPopup()
	{
		// pvp 정보 갱신
		updatePvpInfo();
		// May queue a my-rank web request when the rank refresh helper reports that it is due.
		updateRefreshTime();
		// pvpRecord 새 글 체크
		checkNewRecord(true);
		
		// 처음에 보상정보 보여주도록 설정.
		base.transform.Find("RewardInfo").gameObject.SetActive(true);
		
		// 상단 정보 갱신 시작
		StartCoroutine("updateTopInfo");
		
		// 자동 PVP 시작
		if (Global.Instance._GameData._isAutoPVPStart == true)
		{	
			// When an auto run was already set to start, the auto popup opens at once with no
			// animation and begins searching two seconds later.
			PopupPvpAuto pop = PopupManager.Instance.Show<PopupPvpAuto>(PopupManager.PopupType.PvpAuto, Define.PopupAnimation.None, false);
			pop.InitPopup(PopupPvpAuto.Type.Normal);
			pop.Invoke("GotoSearching", 2f);
		}
		
		// 각종 컨트롤 찾기.
		// tab 버튼 설정
		_tabList.Add("TabReward", base.transform.Find("TabReward"));
		_tabList.Add("TabTopRank", base.transform.Find("TabTopRank"));
		_tabList.Add("TabMyRack", base.transform.Find("TabMyRack"));
		// The reward tab starts selected, which matches the RewardInfo panel made visible above.
		_selectedTab = _tabList["TabReward"];
		
		// 랭킹정보 패널은 미리 만들어놓는다.
		Transform topRankInfo = base.transform.Find("TopRankInfo");
		Transform myRankInfo = base.transform.Find("MyRankInfo");
		// The components are added here rather than found, so a second InitPopup call would add a
		// second pair to the same panels.
		_pvpRankingList = topRankInfo.gameObject.AddComponent<PvpRankingList>();
		_pvpMyRankingList = myRankInfo.gameObject.AddComponent<PvpRankingList>();
		_pvpMyRankingList._isLockMore = true;	// 더보기는 TOP50인 경우만 허용
		
		// 클릭시  "SelectTab" 호출되도록 설정.
		foreach (Transform tr in _tabList.Values) {
			// Each tab's button sends its press to SelectTab on this popup.
			SceneDirector.BuildButtonMessage(tr.gameObject, this, "SelectTab");
		}
		
		// 보상정보의 주석을 설정한다.
		UILabel label = null;
		label = base.transform.Find("RewardInfo").Find("WeeklyGrade").Find("Button").Find("Label").GetComponent<UILabel>();
		// All four reward panels get the same formatted label with the argument 6 at first;
		// updateRewardItem later overwrites whichever label it uses.
		label.text = string.Format(TableManager.String(58008), 6);		// %d일
		
		label = base.transform.Find("RewardInfo").Find("WeeklyRanking").Find("Button").Find("Label").GetComponent<UILabel>();
		label.text = string.Format(TableManager.String(58008), 6);
		
		label = base.transform.Find("RewardInfo").Find("WeeklyPlay").Find("Button").Find("Label").GetComponent<UILabel>();
		label.text = string.Format(TableManager.String(58008), 6);
		
		label = base.transform.Find("RewardInfo").Find("DailyGrade").Find("Button").Find("Label").GetComponent<UILabel>();
		label.text = string.Format(TableManager.String(58008), 6);
		
		// 보상 정보 갱신
		updateRewardInfo();
		
		// 초기화 완료
		_init = true;
	}
	
	/// <summary>
	/// pvp 정보 갱신
	/// </summary>
	public void updatePvpInfo()
	{
		Transform pvpInfo = base.transform.Find("PvpInfo");
		Transform topInfo = pvpInfo.Find("TopInfo");
		Transform bottomInfo = pvpInfo.Find("BottomInfo");
		Transform holdRanking = pvpInfo.Find("HoldRanking");
		
		UILabel weeklyLabel = topInfo.Find("GraphLabel").GetComponent<UILabel>();
		UILabel gradeLabel = bottomInfo.Find("GradeLabel").GetComponent<UILabel>();
		UILabel rankingLabel = bottomInfo.Find("RankingLabel").GetComponent<UILabel>();
		UILabel historyLabel = bottomInfo.Find("HistoryLabel").GetComponent<UILabel>();
		GameObject downWarning  = bottomInfo.transform.Find("Warning").gameObject;
		
		// 현재 내 랭크 정보와 다음 랭크 정보
		DesignRankingMode rankMode = TableManager.Instance.getRankByPoint(Global.Instance._GameData._curPvpInfo._rankPoint);
		DesignRankingMode afterRankMode = TableManager.Instance.getAfterRankByPoint(Global.Instance._GameData._curPvpInfo._rankPoint);
		// 승급포인트 표시
		UISlider rankupSlider = topInfo.transform.Find("Slider").GetComponent<UISlider>();
		UILabel rankupLabel = topInfo.transform.Find("Label").GetComponent<UILabel>();
		if (afterRankMode != null) {
			rankupLabel.text = string.Format(TableManager.String(58031), Global.Instance._GameData._curPvpInfo._rankPoint, afterRankMode._rankAccumulatePoint);
			// Progress inside the current band: points 1250, band start 1000, next band 1500 give
			// 250 / 500.0 = 0.5. The cast makes the division floating point.
			rankupSlider.value = (Global.Instance._GameData._curPvpInfo._rankPoint - rankMode._rankAccumulatePoint) / (float)(afterRankMode._rankAccumulatePoint - rankMode._rankAccumulatePoint);
		}
		else {
			// At the top rank the bar stays full and the label shows the rank name with the raw
			// points.
			rankupSlider.value = 1f;
			rankupLabel.text = string.Format("{0} ({1})", TableManager.String(rankMode._rankName), Global.Instance._GameData._curPvpInfo._rankPoint);
		}
		
		// 명예 정보
		// 주간 정보
		TimeSpan diffStart = DateTime.UtcNow.AddHours(9) - Global.Instance._GameData._curPvpInfo._startTime;
		TimeSpan diffEnd = Global.Instance._GameData._curPvpInfo._endTime - DateTime.UtcNow.AddHours(9);
		
		// Day counts from one: a season started 2.5 days ago gives Days 2, shown as day 3.
		int day = diffStart.Days + 1;
		
		weeklyLabel.text = string.Format(TableManager.String(58012), day);
		
		// While the server is settling rankings, the countdown is replaced and the bottom stats
		// give way to the HoldRanking panel.
		if (Util.isRankCalcTime(Global.Instance._GameData._curPvpInfo._endTime))
		{
			weeklyLabel.text = string.Empty;
			weeklyLabel.text = TableManager.String(58021);
			bottomInfo.gameObject.SetActive(false);
			holdRanking.gameObject.SetActive(true);
		}
		else
		{
			// The largest non-zero unit wins: 1 day 5 hours shows days, 0 days 3 hours shows
			// hours. Under a minute a separate string is shown, and at zero or past the end the
			// settling string is shown.
			if (diffEnd.Days > 0) {
				weeklyLabel.text = string.Format(TableManager.String(58013), diffEnd.Days);
			}
			else if (diffEnd.Hours > 0) {
				weeklyLabel.text = string.Format(TableManager.String(58014), diffEnd.Hours);
			}
			else if (diffEnd.Minutes > 0) {
				weeklyLabel.text = string.Format(TableManager.String(58015), diffEnd.Minutes);
			}
			else if (diffEnd.Seconds > 0) {
				weeklyLabel.text = TableManager.String(58020);
			}
			else {
				weeklyLabel.text = TableManager.String(58021);
			}
			
			bottomInfo.gameObject.SetActive(true);
			holdRanking.gameObject.SetActive(false);
		}
		
		// A rank of 0 is treated as unranked and shown with two joined strings instead of a
		// number.
		if( Global.Instance._GameData._curPvpInfo._rank == 0 )
		{
			rankingLabel.text = TableManager.String(58201) + " " + TableManager.String(8201);
		}
		else
		{
			rankingLabel.text = string.Format(TableManager.String(58016), Global.Instance._GameData._curPvpInfo._rank);
		}
		gradeLabel.text = TableManager.String(rankMode._rankName);
		// Points shown in the history line are floored at 1000, so a stored 800 is shown as 1000.
		historyLabel.text = string.Format(TableManager.String(58017), 
			Math.Max(1000, Global.Instance._GameData._curPvpInfo._rankPoint),
			Global.Instance._GameData._curPvpInfo._winCount,
			Global.Instance._GameData._curPvpInfo._loseCount,
			Global.Instance._GameData._curPvpInfo._drawCount);
		// The warning shows once the player has one or more demotion-counted losses.
		downWarning.SetActive(Global.Instance._GameData._curPvpInfo._degradeLoseCount >= 1);
		
		// 랭크 마크 세팅
		DesignHonor honorMode = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
		UISprite sprite = pvpInfo.Find("Mark").GetComponent<UISprite>();
		honorMode.AddGradeIcon(sprite);
		
		// 자동 PVP 체크 부분
		_autoPVPCheck = bottomInfo.Find("AutoPVP").Find("CheckOn").gameObject;
		_autoPVPCheck.SetActive(Global.Instance._GameData._isAutoPVP);
		
		// The defence party is rebuilt on every PvP refresh, so party changes made in other popups
		// show up within one cycle.
		updateDefenceList();
	}
	
	/// <summary>
	/// The New mark shows when the server's latest record index is ahead of the last index the
	/// client saw. The pop-up message is added only when isInstanceMsg is true, which InitPopup
	/// passes.
	/// </summary>
	public void checkNewRecord(bool isInstanceMsg = false)
	{
		// 로컬과 서버의 로그인 시간을 비교해서 새 글이 있는지 보여줌.
		if (Global.Instance._GameData._curPvpInfo._lastRecordIdx > Global.Instance._GameData._curPvpInfo._updateRecordIdx) {
			//new 마크 보여준다.
			if (isInstanceMsg == true)
				InstanceMsg.Instance.AddMsg(TableManager.String(53553), InstanceMsg.Position.Center, 1f);
			transform.Find("PvpInfo").Find("RecordButton").Find("New").gameObject.SetActive(true);
		} else {
			// new 마크 지운다.
			transform.Find("PvpInfo").Find("RecordButton").Find("New").gameObject.SetActive(false);
		}
	}
	
	public void updateRewardInfo()
	{
		// The weekly grade and rank panels use last week's data only while last week had a rank
		// and that reward is unclaimed; otherwise they show this week.
		bool weeklyGradeNew = false;
		bool weeklyRankNew = false;
		if( Global.Instance._GameData._prevPvpInfo._rank != 0 )
		{
			weeklyGradeNew = !Global.Instance._GameData._prevPvpInfo._isWeeklyGradeReward ? true : false;
			weeklyRankNew = !Global.Instance._GameData._prevPvpInfo._isWeeklyRankingReward ? true : false;
		}
		updateRewardItem(DesignRankingReward.eType.weeklyGrade, weeklyGradeNew);
		updateRewardItem(DesignRankingReward.eType.weeklyRank, weeklyRankNew);
		// Play and daily-grade rewards always use the current week.
		updateRewardItem(DesignRankingReward.eType.weeklyPlay, false);
		updateRewardItem(DesignRankingReward.eType.dailyGrade, false);
	}
	
	/// <summary>
	/// 새로고침 시간 체크 및 랭킹리스트 갱신
	/// </summary>
	private void updateRefreshTime()
	{
		// The stored fetch time is passed by ref so the helper can update it when it reports that
		// a refresh is due.
		if (Util.isRefreshRankTime(Global.Instance._GameData._curPvpInfo._endTime, ref Global.Instance._GameData._getPvpRankTime)) {	
			WWWGetPvpMyRank www = WebConnector.Instance.Add<WWWGetPvpMyRank>();
			www.Req();
		}
	}
	
	/// <summary>
	/// 보상 아이템 정보 갱신
	/// </summary>
	private void updateRewardItem(DesignRankingReward.eType type, bool isPrevWeek)
	{
		// Holds last week's or this week's PvP data, as isPrevWeek decides; every count, point and
		// time below is read from it.
		PvpInfo mode = null;
		Transform rewardInfoItem = null;
		bool isRewardBtn = false;
		if (isPrevWeek) {
			mode = Global.Instance._GameData._prevPvpInfo;
		} else {
			mode = Global.Instance._GameData._curPvpInfo;
		}
		
		// Despite its name this is the week data's attack count, and it gates both the daily-grade
		// and weekly-play rewards.
		int dailyAttackCount = mode._attackCount;
		
		if (type == DesignRankingReward.eType.weeklyGrade) {
			rewardInfoItem = base.transform.Find("RewardInfo").Find("WeeklyGrade");
		}
		else if (type == DesignRankingReward.eType.weeklyRank) {
			rewardInfoItem = base.transform.Find("RewardInfo").Find("WeeklyRanking");
		}
		else if( type == DesignRankingReward.eType.weeklyPlay )
		{
			rewardInfoItem = base.transform.Find("RewardInfo").Find("WeeklyPlay");
		}
		else if( type == DesignRankingReward.eType.dailyGrade )
		{
			rewardInfoItem = base.transform.Find("RewardInfo").Find("DailyGrade");
		}
		
		// Each reward panel must contain these four children, or the lookups below throw.
		UILabel rankingLabel = rewardInfoItem.Find("RankingLabel").GetComponent<UILabel>();
		UIGrid itemGrid = rewardInfoItem.Find("ItemList").Find("Grid").GetComponent<UIGrid>();
		Transform recvButton = rewardInfoItem.Find("RecvButton");
		Transform button = rewardInfoItem.Find("Button");
		
		// 현재 랭크 정보
		DesignRankingMode rankMode = TableManager.Instance.getRankByPoint(mode._rankPoint);
		
		DesignRankingReward tempDesignReward = null;
		// 보상 설정 & 등급, 랭킹정보 세팅
		if (type == DesignRankingReward.eType.weeklyGrade) {
			tempDesignReward = TableManager.Instance.getWeeklyGradeReward(mode._rankPoint);
			rankingLabel.text = TableManager.String(rankMode._rankName);
		}
		else if (type == DesignRankingReward.eType.weeklyRank) {	// 랭킹보상은 전체 유저수가 달라서 체크해야한다.
			// Ranking rewards depend on both rank and total player count, so the same rank can
			// earn different rewards in weeks with different player totals.
			tempDesignReward = TableManager.Instance.getWeeklyRankReward(mode._rank, mode._rankTotalCount);
			if( mode._rank == 0 )
			{
				rankingLabel.text = TableManager.String(58201) + " " + TableManager.String(8201);
			}
			else
			{
				rankingLabel.text = string.Format(TableManager.String(58006), mode._rank);
			}
		}
		else if( type == DesignRankingReward.eType.weeklyPlay )
		{
			tempDesignReward = TableManager.Instance.getWeeklyPlayReward(dailyAttackCount);
			// Shown as attacks so far against the fixed goal of 10 used in the claim check below.
			rankingLabel.text = string.Format(TableManager.String(58007), dailyAttackCount, 10);
		}
		else if( type == DesignRankingReward.eType.dailyGrade )
		{
			tempDesignReward = TableManager.Instance.getDailyGradeReward(mode._rankPoint);
			rankingLabel.text = TableManager.String(rankMode._rankName);
		}
		
		// 받을 수 있는지 체크
		if( type == DesignRankingReward.eType.dailyGrade )
		{
			// Passes unless the last daily claim falls on today's date on the UTC+9 clock. A claim
			// on 3/31 checked on 4/1 passes through the month test, and one a year ago on the same
			// day passes through the year test.
			if( 
			   ((mode._dailyGradeRewardTime.Month == DateTime.UtcNow.AddHours(9).Month && mode._dailyGradeRewardTime.Day != DateTime.UtcNow.AddHours(9).Day) ||
			   (mode._dailyGradeRewardTime.Month != DateTime.UtcNow.AddHours(9).Month || mode._dailyGradeRewardTime.Year != DateTime.UtcNow.AddHours(9).Year)) )
			{
				// A daily claim also needs at least one attack in the data used.
				if( dailyAttackCount > 0 )
				{
					isRewardBtn = true;
				}
			}
		}
		else if( type == DesignRankingReward.eType.weeklyPlay ) {
			if( !mode._isWeeklyPlayReward ) {
				if( dailyAttackCount >= 10 ) {
					isRewardBtn = true;
				}
			}
		}
		else if( isPrevWeek ) {
			if( type == DesignRankingReward.eType.weeklyGrade ) {
				if( !mode._isWeeklyGradeReward ) {
					isRewardBtn = true;
				}
			}
			else if( type == DesignRankingReward.eType.weeklyRank ) {
				if( !mode._isWeeklyRankingReward ) {
					isRewardBtn = true;
				}
			}
		}
		
		// 남은 시간 or 정산중 체크
		UILabel buttonLabel = null;
		if (isRewardBtn) {
			buttonLabel = recvButton.transform.Find("Label").GetComponent<UILabel>();
			buttonLabel.text = TableManager.String(58011); //"보상 받기"
		}
		else {
			//현재 보상 추가에 따라서 버튼 레이블의 설정
			buttonLabel = button.transform.Find("Label").GetComponent<UILabel>();
			// Time to the end of the data's season; the daily branch below replaces it with time
			// to the next midnight.
			TimeSpan restTime = mode._endTime - DateTime.UtcNow.AddHours(9);
			
			if( type == DesignRankingReward.eType.dailyGrade )
			{
				bool isNoAttack = false;
				if( 
				   ((mode._dailyGradeRewardTime.Month == DateTime.UtcNow.AddHours(9).Month && mode._dailyGradeRewardTime.Day != DateTime.UtcNow.AddHours(9).Day) ||
				   (mode._dailyGradeRewardTime.Month != DateTime.UtcNow.AddHours(9).Month || mode._dailyGradeRewardTime.Year != DateTime.UtcNow.AddHours(9).Year)) )
				{
					// With the day not yet claimed and no attack made, the no-attack text is shown
					// instead of a countdown.
					if( dailyAttackCount < 1 ) {
						buttonLabel.text = TableManager.String(58022);
						isNoAttack = true;
					}
				}
				if( !isNoAttack )
				{
					// Midnight of tomorrow on the UTC+9 clock minus now: at 21:30 this is 2h30m,
					// so the hours string is used. Under one minute no branch matches and the
					// label keeps its previous text.
					restTime = new DateTime(DateTime.UtcNow.AddHours(9).AddDays(1).Year, DateTime.UtcNow.AddHours(9).AddDays(1).Month, DateTime.UtcNow.AddHours(9).AddDays(1).Day) - DateTime.UtcNow.AddHours(9); 
					if (restTime.Days > 0)
						buttonLabel.text = string.Format(TableManager.String(58008), restTime.Days);
					else if (restTime.Hours > 0)
						buttonLabel.text = string.Format(TableManager.String(58009), restTime.Hours);
					else if (restTime.Minutes > 0)
						buttonLabel.text = string.Format(TableManager.String(58010), restTime.Minutes);
				}
			}
			else if( type == DesignRankingReward.eType.weeklyPlay )
			{
				// Below 10 attacks the panel shows the unmet-condition text; at 10 or more, with
				// the reward already claimed, it counts down to season end.
				if( dailyAttackCount < 10 ) {
					buttonLabel.text = TableManager.String(58022);
				}
				else {
					if (restTime.Days > 0)
						buttonLabel.text = string.Format(TableManager.String(58008), restTime.Days);
					else if (restTime.Hours > 0)
						buttonLabel.text = string.Format(TableManager.String(58009), restTime.Hours);
					else if (restTime.Minutes > 0)
						buttonLabel.text = string.Format(TableManager.String(58010), restTime.Minutes);
				}
			}
			else
			{
				if (restTime.Days > 0)
					buttonLabel.text = string.Format(TableManager.String(58008), restTime.Days);
				else if (restTime.Hours > 0)
					buttonLabel.text = string.Format(TableManager.String(58009), restTime.Hours);
				else if (restTime.Minutes > 0)
					buttonLabel.text = string.Format(TableManager.String(58010), restTime.Minutes);
			}
		}
		
		// 서버 체크
		if (Util.isRankCalcTime(Global.Instance._GameData._curPvpInfo._endTime))
		{
			isRewardBtn = false;
			
			buttonLabel = button.transform.Find("Label").GetComponent<UILabel>();
			buttonLabel.text = TableManager.String(58021);
			recvButton.gameObject.SetActive(false);
			button.gameObject.SetActive(true);
		}
		else
		{
			recvButton.gameObject.SetActive(isRewardBtn);
			button.gameObject.SetActive(!isRewardBtn);
		}
		
		// The item grid is rebuilt even when the claim state did not change.
		updateItemList(itemGrid, tempDesignReward);
	}
	
	/// <summary>
	/// 아이템 리스트 갱신
	/// </summary>
	private void updateItemList(UIGrid grid, DesignRankingReward designReward)
	{
		// Old cards are cleared before the reward's items are added. designReward must be
		// non-null, and _rewardValue must have an entry for every _rewardItem index.
		Util.RemoveChild(grid.transform, true);
		// 등급 별로 상
		for (int i = 0; i < designReward._rewardItem.Count; ++i) {
			DesignItem temp = TableManager.Instance.GetDesignItem(designReward._rewardItem[i]);
			// Items missing from the item table are skipped. Their counts are still paired by the
			// shared index i, so the other items keep the right quantity.
			if (temp != null)
			{
				GameObject card = NGUITools.AddChild(grid.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard"));
				ItemCard itemCard = card.GetComponent<ItemCard>();
				
				Item item = new Item();
				item._designId = temp._index;
				item._count = designReward._rewardValue[i];
				item._isCondition = true;
				itemCard.setCard(item, BaseCard.CardType.Item_Normal, false, null);
			}
		}
		
		// Repositioning lays out the new cards in the grid.
		grid.Reposition();
	}
	
	/// <summary>
	/// 방어시 내 파티 갱신
	/// </summary>
	public void updateDefenceList()
	{
		// Gathers up to five characters and one monster from the saved PvP party, skipping slots
		// whose index is not found in the inventory.
		List<BaseObject> myParty = new List<BaseObject>();
		// 0~5번슬롯 캐릭터 추가
		if( Global.Instance._GameData._inventory.GetCharacterData(Global.Instance._GameData._pvpParty._characterIdx1) != null )
			myParty.Add(Global.Instance._GameData._inventory.GetCharacterData(Global.Instance._GameData._pvpParty._characterIdx1));
		if( Global.Instance._GameData._inventory.GetCharacterData(Global.Instance._GameData._pvpParty._characterIdx2) != null )
			myParty.Add(Global.Instance._GameData._inventory.GetCharacterData(Global.Instance._GameData._pvpParty._characterIdx2));
		if( Global.Instance._GameData._inventory.GetCharacterData(Global.Instance._GameData._pvpParty._characterIdx3) != null )
			myParty.Add(Global.Instance._GameData._inventory.GetCharacterData(Global.Instance._GameData._pvpParty._characterIdx3));
		if( Global.Instance._GameData._inventory.GetCharacterData(Global.Instance._GameData._pvpParty._characterIdx4) != null )
			myParty.Add(Global.Instance._GameData._inventory.GetCharacterData(Global.Instance._GameData._pvpParty._characterIdx4));
		if( Global.Instance._GameData._inventory.GetCharacterData(Global.Instance._GameData._pvpParty._characterIdx5) != null )
			myParty.Add(Global.Instance._GameData._inventory.GetCharacterData(Global.Instance._GameData._pvpParty._characterIdx5));
		
		// 몬스터 추가
		if( Global.Instance._GameData._inventory.GetMonsterData(Global.Instance._GameData._pvpParty._monsterIdx1) != null )
			myParty.Add(Global.Instance._GameData._inventory.GetMonsterData(Global.Instance._GameData._pvpParty._monsterIdx1));
		
		UIGrid grid = base.transform.Find("PvpInfo").Find("DefenseParty").GetComponentInChildren<UIGrid>();
		Util.RemoveChild(grid.transform, true);
		
		// After sorting the monster is last, so with all five character slots filled it falls past
		// the five cards built below and is not shown.
		myParty.Sort(SortByAvgStatA);
		
		// 빈 자리 채우기
		GameObject cardPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCharacterCard");
		// Five empty cards named 0 to 4 are made first, so every slot shows even when the party is
		// short.
		for (int i = 0; i < 5; i++)
		{
			GameObject card = NGUITools.AddChild(grid.gameObject, cardPrefab);
			card.name = i.ToString();
			
			BaseCard itemCard = card.GetComponent<ItemCharacterCard>();
			itemCard.setCard(null, BaseCard.CardType.Item_Normal, false, null);
		}
		
		// 가져온 배열에 아이템 만들고
		for (int i = 0; i < 5; i++)
		{
			// Slots past the party size get null and keep an Item with only the condition flag
			// set.
			BaseObject obj = (myParty.Count > i) ? myParty[i] : null;		// 비어있는 슬롯이면 null을 대입한다.
			GameObject gameObject = grid.GetChild(i).gameObject;
			BaseCard itemCard = null;
			
			Item item = new Item();
			if (obj is Character) {
				// Card ids are built from the design id: a character with design id 12 and grade 3
				// gives 100000 + 1200 + 3 = 101203, and a monster with design id 7 gives 200007.
				item._designId = 100000 + ((obj)._designId * 100) + ((obj as Character)._grade);
				item._enchantLevel = obj._enchantLevel;
			} 
			else if (obj is Monster) {
				item._designId = 200000 + (obj)._designId;
				item._enchantLevel = obj._enchantLevel;
			}
			gameObject.name = i.ToString();
			item._isCondition = true;
		
		
			// 아이템 카드에 정보 설정하고
			itemCard = gameObject.GetComponent<ItemCharacterCard>();
			if (obj is Character)
			{
				// 베스팅 추가
				Character objChar = obj as Character;
				(itemCard as ItemCharacterCard).setCard(item, BaseCard.CardType.Item_Normal, false, null, objChar._honorVestiture0, objChar._honorVestiture1, objChar._honorVestiture2, objChar._honorVestiture3, objChar._honorVestiture4, objChar._honorVestiture5);
			}
			else {
				itemCard.setCard(item, BaseCard.CardType.Item_Normal, false, null);
			}
			// Every slot, empty or filled, opens the party change popup when pressed.
			SceneDirector.BuildButtonMessage(itemCard.gameObject, this, "GoPartyChange");
		}
		
		grid.Reposition();
	}
	
	private void GoPartyChange(UIButton btn) {
		
		// Presses without a button are ignored.
		if( btn == null ) {
			return;
		}
		PopupPvpPartyChange pop = PopupManager.Instance.Show<PopupPvpPartyChange>(PopupManager.PopupType.PvpPartyChange, Define.PopupAnimation.Open, true);
		pop.InitPopup();
	}
	
	private int SortByAvgStatA(BaseObject a, BaseObject b) {
		int val = 0;
		// 몬스터는 뒤로
		val = (a is Monster).CompareTo(b is Monster);
		
		// 능력치 내림차순 정렬
		if (val == 0)
		{
			// Arguments are swapped so the higher average stat sorts first; equal stats then fall
			// back to design id, highest first. Both objects must be AliveObject or these calls
			// throw.
			val = (b as AliveObject).getAvgStatA().CompareTo((a as AliveObject).getAvgStatA());
		}
		// 인덱스 내림차순 정렬
		if (val == 0)
		{
			val = (b as AliveObject)._designId.CompareTo((a as AliveObject)._designId);
		}
		return val;
	}
	
	/// <summary>
	/// 탭 메시지 처리
	/// </summary>
	public void SelectTab(UIButton btn)
	{
		// Tab buttons are children of the tab objects, so the parent's name is the _tabList key;
		// presses from any other parent are ignored.
		string message = btn.transform.parent.name;
		if (!_tabList.ContainsKey (message)) {
			return;	
		}
		
		// 라벨 표시 처리
		if (null != _selectedTab)
		{
			_selectedTab.Find("On").gameObject.SetActive(false);
			_selectedTab.Find("Off").gameObject.SetActive(true);
		}
		_selectedTab = _tabList[message];
		_selectedTab.Find("On").gameObject.SetActive(true);
		_selectedTab.Find("Off").gameObject.SetActive(false);
		
		Transform rewardInfo = base.transform.Find("RewardInfo");
		Transform topRankInfo = base.transform.Find("TopRankInfo");
		Transform myRankInfo = base.transform.Find("MyRankInfo");
		
		// All three panels are hidden first, so only the chosen tab's panel is visible afterwards.
		rewardInfo.gameObject.SetActive(false);
		topRankInfo.gameObject.SetActive(false);
		myRankInfo.gameObject.SetActive(false);
		
		if (message.Equals("TabReward")) {
			updateRewardInfo();
			rewardInfo.gameObject.SetActive(true);
		}
		else if (message.Equals("TabTopRank")) {
			// The top ranking is fetched only while its list is empty, so later visits reuse the
			// loaded data. CallBack receives the response.
			if (_pvpRankingList.isEmpty()) {
				// The shared page counter restarts so CallBack treats the response as the first
				// page and calls Init instead of appending.
				Global.Instance._loadedPageNumberPvp = 0;
				// 네트워크에 최초 접근함.
				WWWGetPvpRank2 www = WebConnector.Instance.Add<WWWGetPvpRank2>();	
				www._inputParam._loadedPageNumber = 0;
				www._inputParam._startRank = 0;
				www._inputParam._isMyRank = false;
				www._reqButton = btn;
				www.Req();
			}
			topRankInfo.gameObject.SetActive(true);
		}
		else if (message.Equals("TabMyRack")) {
			if (_pvpMyRankingList.isEmpty()) {
				PvpInfo mode = Global.Instance._GameData._curPvpInfo;
				// 네트워크에 최초 접근함.
				WWWGetPvpRank2 www = WebConnector.Instance.Add<WWWGetPvpRank2>();
				www._inputParam._loadedPageNumber = 0;
				// Asks for a window of 20 ranks either side of the player's own rank, with the
				// start clamped at zero: rank 5 gives 0 to 25, and unranked (0) gives 0 to 20.
				www._inputParam._startRank = mode._rank - 20;
				www._inputParam._endRank = mode._rank + 20;
				if (www._inputParam._startRank < 0)
					www._inputParam._startRank = 0;
				www._inputParam._isMyRank = true;
				www._reqButton = btn;
				www.Req();
			}
			myRankInfo.gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// 랭킹 UI 메시지 수신
	/// </summary>
	public override void Message(UIButton btn)
	{
		// Dispatch is by the pressed button's GameObject name; names that match no branch do
		// nothing.
		if (btn.gameObject.name.Equals ("Close")) {
			// 팝업 닫을 때 자동 pvp 해제
			Global.Instance._GameData.ResetAutoPVP();
			
			PopupManager.Instance.Close(base.gameObject, Define.PopupAnimation.Close);
		}
		// 랭킹 클릭했을 경우
		else if (btn.gameObject.name .Equals ("RankingButton")) {
			// Ranking, record and reward requests are refused with a message while rankings are
			// settling.
			if (Util.isRankCalcTime(Global.Instance._GameData._curPvpInfo._endTime))
			{
				InstanceMsg.Instance.AddMsg(TableManager.String(58021), InstanceMsg.Position.Center, 1f);
				return;
			}
			// 로드된 페이지 갯수 초기화
			Global.Instance._loadedPageNumberPvp = 0;
			// 네트워크에 최초 접근함.
			WWWGetPvpRank www = WebConnector.Instance.Add<WWWGetPvpRank> ();
			www._reqButton = btn;
			www.Req();
		}
		else if (btn.gameObject.name .Equals ("RecordButton")) {
			if (Util.isRankCalcTime(Global.Instance._GameData._curPvpInfo._endTime))
			{
				InstanceMsg.Instance.AddMsg(TableManager.String(58021), InstanceMsg.Position.Center, 1f);
				return;
			}
			// 로드된 페이지 갯수 초기화
			Global.Instance._loadedPageNumberPvpRecord = 0;
			// 네트워크에 최초 접근함.
			WWWGetPvpRecord www = WebConnector.Instance.Add<WWWGetPvpRecord> ();
			www._reqButton = btn;
			www.Req();
		}
		else if (btn.gameObject.name .Equals ("GradeButton")) {
			PopupPvpGradeInfo pop = PopupManager.Instance.Show<PopupPvpGradeInfo>(PopupManager.PopupType.PvpGradeInfo, Define.PopupAnimation.Open, true);
			pop.InitPopup();
		}
		// 시작 버튼 눌렀음.
		else if (btn.gameObject.name .Equals ("Ready")) {
				// 공격 캐릭터가 5명 미만이면 확인 후 시작하도록 함.
				int listCount = Global.Instance.GetInventory().getCharacterList(Inventory.CharacterListSort.Attack).Count;
				// With fewer than five attack characters, the search starts only after the player
				// confirms, through callBackMsg.
				if (listCount < 5) {
					MsgBox.Instance.Show (MsgBox.MSGBOXTYPE.MsgBox_Two, string.Format(TableManager.String(58510), listCount), callBackMsg);
					return;
				}
				onSearch();
		}	
		else if (btn.gameObject.name.Equals ("InfoButton"))
		{
			// The size value stands for no match and is passed on as is when the parent name is
			// none of the four panels.
			DesignRankingReward.eType type = DesignRankingReward.eType.size;
			
			if(btn.transform.parent.name.Equals("WeeklyGrade")) {
				type = DesignRankingReward.eType.weeklyGrade;
			}
			else if(btn.transform.parent.name.Equals("WeeklyRanking")) {
				type = DesignRankingReward.eType.weeklyRank;
			}
			else if(btn.transform.parent.name.Equals("WeeklyPlay"))
			{
				type = DesignRankingReward.eType.weeklyPlay;
			}
			else if(btn.transform.parent.name.Equals("DailyGrade"))
			{
				type = DesignRankingReward.eType.dailyGrade;
			}
			
			PopupPvpReward pop = PopupManager.Instance.Show<PopupPvpReward>(PopupManager.PopupType.PvpReward, Define.PopupAnimation.Open, true);
			pop.InitPopup(type);
		}
		else if (btn.gameObject.name.Equals ("RecvButton")) {
			if (Util.isRankCalcTime(Global.Instance._GameData._curPvpInfo._endTime))
			{
				InstanceMsg.Instance.AddMsg(TableManager.String(58021), InstanceMsg.Position.Center, 1f);
				return;
			}
			int itemMax = Global.Instance._GameData.getItemInventoryMax();
			int itemCount = Global.Instance._GameData._inventory.GetItemCount();
			// Claims are refused while the item inventory is full; the message shows the current
			// count against the limit.
			if (Global.Instance._GameData.isItemFull(0))
			{
				InstanceMsg.Instance.AddMsg(string.Format(TableManager.String(52540),itemCount,itemMax), InstanceMsg.Position.Center, 1f);
				return;
			}
			
			// 네트워크에 최초 접근함.
			WWWGetPvpReward www = WebConnector.Instance.Add<WWWGetPvpReward>();
			www._reqButton = btn;
			Transform parents = btn.transform.parent;
			
			// The reward type comes from the panel the claim button sits in; if the parent name
			// matches none of the four, no request is sent.
			if(parents.name.Equals("WeeklyGrade")) {
				www.Req(DesignRankingReward.eType.weeklyGrade);
			}
			else if(parents.name.Equals("WeeklyRanking")) {
				www.Req(DesignRankingReward.eType.weeklyRank);
			}
			else if(parents.name.Equals("WeeklyPlay"))
			{
				www.Req(DesignRankingReward.eType.weeklyPlay);
			}
			else if(parents.name.Equals("DailyGrade"))
			{
				www.Req(DesignRankingReward.eType.dailyGrade);
			}
		}
		else if( btn.gameObject.name.Equals("PartyChange") )
		{
			PopupPvpPartyChange pop = PopupManager.Instance.Show<PopupPvpPartyChange>(PopupManager.PopupType.PvpPartyChange, Define.PopupAnimation.Open, true);
			pop.InitPopup();
		}
		else if( btn.gameObject.name.Equals("AutoPVP") )
		{
			ChangeAutoPVP();
		}
	}
	
	private void onSearch() {			
		// Searching needs at least one action point. With auto-PvP on, the player confirms through
		// callBackAutoPVP before an auto run starts.
		if (Global.Instance._GameData._pvpActionPoint > 0)
		{
			if (Global.Instance._GameData._isAutoPVP)
			{
				// 자동 PVP 예약
				MsgBox.Instance.Show (MsgBox.MSGBOXTYPE.MsgBox_Two, 58485, callBackAutoPVP);
			}
			else
			{
				// 현재 파티 체크하러 넘어가기 전에 일단 로딩바 잠깐 보여줌.
				PopupPvpSearching pop = PopupManager.Instance.Show<PopupPvpSearching>(PopupManager.PopupType.PvpSearching, Define.PopupAnimation.Open, true);
				// The matching popup is started directly, consuming action points with zero extra
				// values.
				pop.InitPopup(PopupPvpReady.eMatchType.pvp, PvpMatchingInput.eConsumeType.ap, 0, 0);// PopupPvpReady 파티쪽은 미리 저장했으므로 그냥 넘김
			}
		}
		else
		{
			// 취소 처리
			PopupPvpAuto.CancelAuto(false);
			_autoPVPCheck.SetActive(false);
			
			// 1회 자동구매.
			DesignRankingMode rankMode = TableManager.Instance.getRankByPoint(Global.Instance._GameData._curPvpInfo._rankPoint);
			PopupBuySell pop = PopupManager.Instance.Show<PopupBuySell>(PopupManager.PopupType.BuySell, Define.PopupAnimation.Open, true);
			pop.InitPopup(PopupBuySell.eType.goldMatching, rankMode._goldPlayPrice, 1);
		}
	}
	
	private void callBackMsg(GameObject obj, UIButton btn) {
		// Only Yes continues to the search; any other button just closes the box.
		if (btn.gameObject.name.Equals ("Yes")) {
			onSearch();
		}
		MsgBox.Instance.Close(obj);
	}
	
	private IEnumerator updateTopInfo()
	{
		// Labels are found once; the loop then redraws them every half second for as long as the
		// coroutine runs.
		_moneyLabel = transform.Find("Money").Find("Count").GetComponent<UILabel>();
		_apLabel = transform.Find("Ticket").Find("Count").GetComponent<UILabel>();
		_timeLabel = transform.Find("Ticket").Find("Time").GetComponent<UILabel>();
		
		while (true)
		{
			_moneyLabel.text = string.Format("{0:N0}", Global.Instance._GameData._gold);
			
			// The maximum is read and parsed from the game config on every pass, so int.Parse
			// throws if that value is not a whole number.
			int apMax = int.Parse(TableManager.Instance.GetGameConfig("RANKING_MAXTICKET"));
			
			// Below the maximum the colour tag sits after the count and the regen timer shows as
			// minutes and seconds; at the maximum the whole text is tinted and the timer is
			// hidden.
			if (Global.Instance._GameData._pvpActionPoint < apMax){
				_apLabel.text = string.Format("{0} [519BFFFF]/ {1}", Global.Instance._GameData._pvpActionPoint, apMax);
				_timeLabel.text = string.Format ("{0:00}:{1:00}", Global.Instance._GameData._pvpActionPointRemainTime.Minutes, Global.Instance._GameData._pvpActionPointRemainTime.Seconds);
				transform.Find("Ticket").Find("Time").gameObject.SetActive(true);
			}
			else {
				_apLabel.text = string.Format("[519BFFFF] {0} / {1}", Global.Instance._GameData._pvpActionPoint, apMax);
				transform.Find("Ticket").Find("Time").gameObject.SetActive(false);
			}
			yield return new WaitForSeconds (0.5f);
		}
	}
	
	
	private void ChangeAutoPVP()
	{
		// Only the client flag and check mark flip here; no request is sent.
		Global.Instance._GameData._isAutoPVP = !Global.Instance._GameData._isAutoPVP;
		_autoPVPCheck.SetActive(Global.Instance._GameData._isAutoPVP);
	}
	
	private void callBackAutoPVP(GameObject obj, UIButton btn)
	{
		if (btn.gameObject.name.Equals("Yes")) {
			// Yes marks the auto run as started and opens the auto popup, which calls
			// GotoSearching after two seconds, as InitPopup does when reopened.
			Global.Instance._GameData._isAutoPVPStart = true;
			
			PopupPvpAuto pop = PopupManager.Instance.Show<PopupPvpAuto>(PopupManager.PopupType.PvpAuto, Define.PopupAnimation.None, false);
			pop.InitPopup(PopupPvpAuto.Type.Normal);
			pop.Invoke("GotoSearching", 2f);
		}
		else
		{
			// Any other answer clears auto-PvP and its check mark.
			Global.Instance._GameData.ResetAutoPVP();
			_autoPVPCheck.SetActive(false);
		}
		
		MsgBox.Instance.Close(obj);
	}
	
	public void CallBack(GetPvpRank2ParamOutput response)
	{
		// My-rank responses replace that list from the returned start rank and scroll it to the
		// player's own row.
		if( response._isMyRank ) {
			_pvpMyRankingList.Init(response._listData, response._startRank);
			_pvpMyRankingList.MoveMyRank();
        }
        else {
			// Top-rank responses start a new list on page 0 and are appended after that. The page
			// counter moves on after each response, so SelectTab and RankingButton reset it to
			// zero before a fresh first request.
			if( Global.Instance._loadedPageNumberPvp == 0 ) {
				_pvpRankingList.Init(response._listData, 0);
			}
			else {
				_pvpRankingList.recvEnd(response._listData);
			}
			++Global.Instance._loadedPageNumberPvp;
		}
	}
}
