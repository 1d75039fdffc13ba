using UnityEngine;
using Xunit;

/// <summary>
/// Missions: the mission popup from the world menu's mission icon, claiming rewards, the
/// jumps to the screens that fulfil a mission, and the progress the client reports.
/// </summary>
public class MissionTests
{
	const string Popup = "PopupRoot/Popup_Mission_Parent/Mission/";
	const string Rows = Popup + "MissionStepList/ScrollView/Wrap/";

	static string Missions(string list)
	{
		return "{\"_result\":0,\"_listData\":[" + list + "]}";
	}

	/// <summary>Logs in with the given mission records, then taps the world menu's icon of the group (1 unless named).</summary>
	static void OpenMissions(string list, params (string path, string text)[] replies) { OpenMissions(list, "1", replies); }

	static void OpenMissions(string list, string group, params (string path, string text)[] replies)
	{
		var files = new System.Collections.Generic.List<(string, string)>(replies) { ("content/mission/getMission.json", Missions(list)) };
		Play.Serve(files.ToArray());
		Play.StartGame();
		Play.Click("Mission/" + group);
	}

	static GameObject Find(string path)
	{
		return GameObject.Find("Root").transform.Find(path).gameObject;
	}

	static string Label(string path)
	{
		return Find(path).GetComponent<UILabel>().text;
	}

	[Fact]
	public void MissionPopupShowsTheStepAndClaimsACompletedMission()
	{
		OpenMissions("{\"_missionID\":1,\"_curValue\":3,\"_maxValue\":3},{\"_missionID\":2,\"_curValue\":0,\"_maxValue\":1}",
			("content/mission/missionReward.json", "{\"_result\":0,\"_missionID\":1,\"_itemList\":[{\"_idx\":0,\"_designId\":2,\"_count\":60}]}"));
		Assert.Equal("Adventurer's Path", Label(Popup + "Name/Label"));
		Assert.Equal("3 / 3", Label(Rows + "1/ProgressLabel"));
		Assert.Equal("Gem x10", Label(Rows + "1/RewardLabel"));
		Assert.Equal("0 / 1", Label(Rows + "2/ProgressLabel"));
		Assert.True(Find(Popup + "MissionStepList/Step/StepGrid/1/New").activeSelf);
		Assert.False(Find(Popup + "MissionStepList/Step/StepGrid/3").activeSelf);

		Play.Click("Wrap/1/GetReward");

		Assert.Equal(60, Global.Instance._GameData._eventCash);
		Assert.True(Global.Instance.GetInventory().GetMission(1)._isReward);
		Assert.True(Find(Rows + "1/RewardClear").activeSelf);
		Assert.Equal("Defeat 3 monsters", Label("PopupRoot/Popup_MissionRewardGet_Parent/MissionRewardGet/Label"));
		Assert.False(Find(Popup + "MissionStepList/Step/StepGrid/1/New").activeSelf);
		// Mission 1 earns title 1204: it is announced as new.
		Assert.Contains(1204, Global.Instance._GameData._newTitleList);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// The group's reward, once every mission of it is claimed: the claim marks the group and the
	/// world menu drops its icon.
	/// </summary>
	[Fact]
	public void GroupRewardIsClaimedAndTheIconLeavesTheMenu()
	{
		OpenMissions("{\"_missionID\":1,\"_curValue\":3,\"_maxValue\":3,\"_isReward\":true},{\"_missionID\":2,\"_curValue\":1,\"_maxValue\":1,\"_isReward\":true},"
			+ "{\"_missionID\":3,\"_curValue\":2,\"_maxValue\":2,\"_isReward\":true},{\"_isGroup\":true,\"_missionID\":1,\"_curValue\":1,\"_maxValue\":1}",
			("content/mission/missionReward.json", "{\"_result\":0,\"_isGroup\":true,\"_missionID\":1,\"_itemList\":[{\"_idx\":0,\"_designId\":2,\"_count\":80}]}"));
		Assert.True(Find(Popup + "CompleteReward/GetReward").activeSelf);

		Play.Click("CompleteReward/GetReward");

		Assert.Equal(80, Global.Instance._GameData._eventCash);
		Assert.True(Global.Instance.GetInventory().CheckAllMissionGroupReward(1));
		Assert.True(Find(Popup + "CompleteReward/RewardClear").activeSelf);
		Assert.Equal("Mission group complete!", Label("PopupRoot/Popup_MissionRewardGet_Parent/MissionRewardGet/Label"));
		Assert.Null(Find("GlobalMenu/Background/Mission").transform.Find("1"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// The daily group (3) opens in the daily popup, whose notice counts down to the reset at
	/// midnight (UTC+9); its mission claimed yesterday is open again.
	/// </summary>
	[Fact]
	public void DailyGroupCountsDownToItsResetAndReopensYesterdaysMission()
	{
		double yesterday = (System.DateTime.UtcNow.AddHours(9).AddDays(-1) - new System.DateTime(1970, 1, 1)).TotalMilliseconds;
		OpenMissions("{\"_missionID\":5,\"_curValue\":1,\"_maxValue\":1,\"_isReward\":true,\"_progressTime\":" + (long)yesterday + "}", "3");
		const string Daily = "PopupRoot/Popup_MissionDaily_Parent/MissionDaily/";

		Assert.Matches(@"^Resets in \d+h \d+m$", Label(Daily + "ResetNotice/Label"));
		Assert.Equal("Fight 1 PvP battle", Label(Daily + "NoStepList/ScrollView/Wrap/5/Desc"));
		Assert.Equal("0 / 1", Label(Daily + "NoStepList/ScrollView/Wrap/5/ProgressLabel"));
		Assert.True(Find(Daily + "NoStepList/ScrollView/Wrap/5/GoMission").activeSelf);
		Assert.False(Find(Daily + "NoStepList/ScrollView/Wrap/5/RewardClear").activeSelf);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>The beginner group's icon (2) shows its notice until it opens the beginner popup.</summary>
	[Fact]
	public void BeginnerGroupOpensItsPopupAndClearsTheNotice()
	{
		Play.Serve(("content/mission/getMission.json", Missions("")));
		Play.StartGame();
		Assert.True(Find("GlobalMenu/Background/Mission/2/Notice").activeSelf);

		Play.Click("Mission/2");

		Assert.Equal("Join a guild", Label("PopupRoot/Popup_MissionBeginner_Parent/MissionBeginner/MissionStepList/ScrollView/Wrap/4/Desc"));
		Assert.False(Find("GlobalMenu/Background/Mission/2/Notice").activeSelf);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>GoMission opens the popup its row links to (5: the monster list) and closes the mission popup.</summary>
	[Fact]
	public void GoMissionOpensTheLinkedScreen()
	{
		OpenMissions("");
		Play.Click("Wrap/1/GoMission");

		Assert.NotNull(PopupManager.Instance.GetPopupScript<PopupMonster>(PopupManager.PopupType.Monster));
		Assert.Null(PopupManager.Instance.GetPopupScript<PopupMission>(PopupManager.PopupType.Mission));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// Reported progress that the server counts as complete raises the mission's quick notice on
	/// the world map; its GotoMission claims the reward.
	/// </summary>
	[Fact]
	public void CompletedProgressRaisesANoticeThatClaimsTheReward()
	{
		Play.Serve(("content/mission/missionProgress.json", "{\"_result\":0,\"_missionID\":1,\"_curValue\":3,\"_maxValue\":3}"),
			("content/mission/missionReward.json", "{\"_result\":0,\"_missionID\":1,\"_itemList\":[{\"_idx\":0,\"_designId\":2,\"_count\":60}]}"));
		Play.StartGame();
		WWWMissionProgress.SendProgress(DesignMission.Condition.Battle_Monster, 3);
		EngineLoop.RunSeconds(2);

		Assert.Equal(3, Global.Instance.GetInventory().GetMission(1)._curValue);
		Assert.Equal("Defeat 3 monsters", Label("QuickNotice/Prefab_MissionQuickNotice/Root/Desc"));
		Play.Click("Prefab_MissionQuickNotice/GotoMission", 2);
		Assert.Equal(60, Global.Instance._GameData._eventCash);
		Assert.True(Global.Instance.GetInventory().GetMission(1)._isReward);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// SendProgress for "defeat 3 monsters" (mission 1): adds to the stored value or keeps the larger
	/// fixed value, caps at the target, and sends nothing for a claimed or full mission, a target
	/// above the checked value, or a group out of its dates.
	/// </summary>
	[Theory]
	[InlineData("", 5, false, 0, false, 3)]
	[InlineData("{\"_missionID\":1,\"_curValue\":1,\"_maxValue\":3}", 1, false, 0, false, 2)]
	[InlineData("{\"_missionID\":1,\"_curValue\":2,\"_maxValue\":3}", 1, true, 0, false, 2)]
	[InlineData("{\"_missionID\":1,\"_curValue\":1,\"_maxValue\":3}", 2, true, 0, false, 2)]
	[InlineData("{\"_missionID\":1,\"_curValue\":1,\"_maxValue\":3,\"_isReward\":true}", 1, false, 0, false, -1)]
	[InlineData("{\"_missionID\":1,\"_curValue\":3,\"_maxValue\":3}", 1, false, 0, false, -1)]
	[InlineData("{\"_missionID\":1,\"_curValue\":1,\"_maxValue\":3}", 1, false, 2, false, -1)]
	[InlineData("", 1, false, 0, true, -1)]
	public void SendProgressCapsAndSkips(string records, int value, bool isFix, int check, bool ended, int sent)
	{
		Play.Serve(("content/mission/getMission.json", Missions(records)));
		Play.StartGame();
		if (ended)
			TableManager.Instance.GetMissionGroup(1)._endTime = System.DateTime.UtcNow.AddHours(8);

		WWWMissionProgress.SendProgress(DesignMission.Condition.Battle_Monster, value, isFix, check);

		WWWMissionProgress[] requests = WebConnector.Instance.GetComponents<WWWMissionProgress>();
		if (sent < 0)
		{
			Assert.Empty(requests);
			return;
		}
		Assert.Single(requests);
		Assert.Equal(1, requests[0]._inputParam._missionID);
		Assert.Equal(sent, requests[0]._inputParam._curValue);
	}

	/// <summary>
	/// A step lists missions ready to claim first, then those in progress, then the claimed; the
	/// New mark (CheckMissionGroupReward) shows while a finished mission of an open step, or the
	/// finished group, is unclaimed.
	/// </summary>
	[Theory]
	[InlineData("{\"_missionID\":2,\"_curValue\":1,\"_maxValue\":1}", 1, "2,1", true, false)]
	[InlineData("{\"_missionID\":1,\"_curValue\":3,\"_maxValue\":3,\"_isReward\":true},{\"_missionID\":2,\"_curValue\":0,\"_maxValue\":1}", 1, "2,1", false, false)]
	[InlineData("{\"_missionID\":1,\"_curValue\":3,\"_maxValue\":3,\"_isReward\":true},{\"_missionID\":2,\"_curValue\":1,\"_maxValue\":1,\"_isReward\":true},{\"_missionID\":3,\"_curValue\":2,\"_maxValue\":2}", 2, "3", true, false)]
	[InlineData("{\"_missionID\":1,\"_curValue\":3,\"_maxValue\":3,\"_isReward\":true},{\"_missionID\":2,\"_curValue\":1,\"_maxValue\":1,\"_isReward\":true},{\"_missionID\":3,\"_curValue\":2,\"_maxValue\":2,\"_isReward\":true},{\"_isGroup\":true,\"_missionID\":1}", 2, "3", true, false)]
	[InlineData("{\"_missionID\":1,\"_curValue\":3,\"_maxValue\":3,\"_isReward\":true},{\"_missionID\":2,\"_curValue\":1,\"_maxValue\":1,\"_isReward\":true},{\"_missionID\":3,\"_curValue\":2,\"_maxValue\":2,\"_isReward\":true},{\"_isGroup\":true,\"_missionID\":1,\"_isReward\":true}", 2, "3", false, true)]
	public void StepListAndRewardMarks(string records, int step, string order, bool reward, bool allClaimed)
	{
		Play.Serve(("content/mission/getMission.json", Missions(records)));
		Play.StartGame();
		Inventory inventory = Global.Instance.GetInventory();
		DesignMissionGroup group = TableManager.Instance.GetMissionGroup(1);

		Assert.Equal(step, inventory.GetMissionGroupLastStep(1));
		Assert.Equal(order, string.Join(",", inventory.GetMissionListFromStepSort(group, step).ConvertAll(m => m._id)));
		Assert.Equal(reward, inventory.CheckMissionGroupReward(1));
		Assert.Equal(allClaimed, inventory.CheckAllMissionGroupReward(1));
	}
}
