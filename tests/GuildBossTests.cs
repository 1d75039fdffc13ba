using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>The guild boss: the boss tab of the guild popup, its HP and rage shares, the fight.</summary>
public class GuildBossTests
{
	const string Boss = "Guild/Boss/IsBoss/";

	/// <summary>Now on the server's clock (UTC+9), in ms since 1970.</summary>
	static long Now() { return (long)(System.DateTime.UtcNow.AddHours(9) - new System.DateTime(1970, 1, 1)).TotalMilliseconds; }

	/// <summary>
	/// In guild 5 with the guild popup open, then its Boss tab answered by the given schedule of
	/// boss 1501 (table HP 3000, schedule 2) and the player's rage.
	/// </summary>
	void OpenBossTab(string schedule, int userRage, params (string, string)[] files)
	{
		OpenBossTab(schedule, userRage, "", files);
	}

	/// <summary>As above, with more fields of the tab's reply (e.g. the reward flag).</summary>
	void OpenBossTab(string schedule, int userRage, string reply, params (string, string)[] files)
	{
		Play.Serve(files.Concat(new[] { ("content/guild/getGuildId.json", "{\"_result\":0,\"_guildId\":5,\"_guildName\":\"Wolves\"}"),
			("content/guild/getGuildInfo.json", "{\"_result\":0,\"_position\":3,\"_data\":{\"_guildId\":5,\"_guildName\":\"Wolves\",\"_joinWay\":1,\"_nationId\":1,\"_member\":12}}") }).ToArray());
		Play.StartGame();
		Assert.True(Host.Click("Menus/Guild"));
		Play.Click("GuildMenu", 1.5f);
		Play.Serve(files.Concat(new[] { ("content/guild/getGuildTabList.json", "{\"_result\":0,\"_tab\":2," + reply + "\"_newBossAP\":3,\"_newBossAPTimeDouble\":" + Now() + ",\"_newBossSchedule\":{\"_guildId\":5,\"_schedule\":2,\"_bossId\":1501,\"_lv\":1," + schedule + "},\"_newBossUser\":{\"_rage\":" + userRage + "}}") }).ToArray());
		Play.Click("ChattingBoss/Boss");
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// In the fight the tab shows the boss's HP against the table HP × HP_BALANCE (3000), the
	/// percent truncated; no HP left shows 0. Its countdown is to the fight's end.
	/// </summary>
	[Theory]
	[InlineData(1500, "50%")]
	[InlineData(2997, "99%")]
	[InlineData(0, "0%")]
	public void BossTabShowsTheHpShare(int hp, string percent)
	{
		OpenBossTab("\"_state\":2,\"_hp\":" + hp, 0);
		Assert.Equal(2, Global.Instance._GameData._newBossSchedule._state);
		Assert.Equal(percent, Label(Boss + "BossHpInfo/HpLabel"));
		Assert.Equal(hp + "/3000", Label(Boss + "BossHpInfo/HpText"));
		Assert.Equal("3", Label(Boss + "ApInfo/Ap"));
		Assert.Equal("Ends in", Label(Boss + "AutoStartInfo/StaticLabel"));
	}

	/// <summary>While rage gathers, the tab shows the player's share of the guild's rage (30 of 120 is 25%).</summary>
	[Fact]
	public void BossTabShowsTheRageShare()
	{
		OpenBossTab("\"_state\":1,\"_rage\":120,\"_rageMin\":30", 30);
		Assert.Equal("30 (25%)", Label(Boss + "RageInfo/MyPoint"));
		Assert.True(GameObject.Find("Root").transform.Find("PopupRoot/Popup_Guild_Parent/" + Boss + "AutoStartInfo").gameObject.activeSelf);
	}

	/// <summary>
	/// With the guild's rage past its minimum the master's TryBtn, after the confirmation, starts the fight; the boss
	/// tab is asked again and shows the fight (HP and AP).
	/// </summary>
	[Fact]
	public void MasterStartsTheFightOnceRageIsFull()
	{
		OpenBossTab("\"_state\":1,\"_rage\":120,\"_rageMin\":30", 30, ("content/guild/getGuildTabList.2.json", "{\"_result\":0,\"_tab\":2,\"_newBossAP\":3,\"_newBossAPTimeDouble\":" + Now() +
			",\"_newBossSchedule\":{\"_guildId\":5,\"_schedule\":2,\"_bossId\":1501,\"_lv\":1,\"_state\":2,\"_hp\":3000},\"_newBossUser\":{\"_rage\":30}}"));
		Play.Click("IsBoss/TryBtn");
		Assert.Equal("Start the boss battle?", Play.Label("MsgBox_Two/Msg"));
		Play.Click("Yes", 2f);
		Assert.Empty(EngineLoop.Errors);
		Assert.Equal(2, Global.Instance._GameData._newBossSchedule._state);
		Assert.Equal("3000/3000", Label(Boss + "BossHpInfo/HpText"));
	}

	/// <summary>
	/// In the fight TryBtn opens the party popup on the boss; after the confirmation the attack is
	/// sent with the party, its reply (boss HP left, AP spent) is stored and the battle is played.
	/// </summary>
	[Fact]
	public void AttackTheBossWithAParty()
	{
		OpenBossTab("\"_state\":2,\"_hp\":3000", 0, ("content/character/getCharacter.json", "{\"_result\":0,\"_listData\":[{\"_idx\":11,\"_characterId\":1101,\"_grade\":1,\"_level\":1}]}"),
			("content/battle/battleNewBossMonster.json", "{\"_result\":0,\"_battleType\":101,\"_win\":2,\"_player1\":1,\"_player2\":2,\"_startFightRandomSeed\":7,\"_lv\":1,\"_hp\":2600,\"_newBossAP\":2,\"_newBossAPTimeDouble\":" + Now() + ",\"_charIdxList\":[11]," +
			"\"_initPlayer1ObjectList\":[{\"_slot\":0,\"_isPlayer1\":true,\"_curHp\":1000,\"_maxHp\":1000,\"_characterData\":{\"_idx\":11,\"_designId\":1101,\"_grade\":1,\"_level\":1}}]," +
			"\"_initPlayer2ObjectList\":[{\"_slot\":0,\"_isPlayer1\":false,\"_curHp\":3000,\"_maxHp\":3000,\"_monsterData\":{\"_idx\":21,\"_designId\":1501}}]}"));
		Play.Click("IsBoss/TryBtn");
		Assert.True(Host.Click("ScrollView/Grid/0"));
		Assert.True(Host.Click("Battle/Occupy"));
		Play.Click("Yes", 3f);
		Assert.Empty(EngineLoop.Errors);
		Assert.Equal(2600, Global.Instance._GameData._newBossSchedule._hp);
		Assert.Equal(2, Global.Instance._GameData._newBossAP);
		Assert.Equal("Battle", EngineLoop.ActiveScene);
	}

	/// <summary>
	/// After the fight the boss tab claims the rewards: the items reach the inventory and the reward
	/// popup shows the boss level, the fighters, the rage share (37 of 120: 30%, truncated) and the
	/// damage rank, shown only for the first three.
	/// </summary>
	[Theory]
	[InlineData(2, "2")]
	[InlineData(5, "-")]
	public void RewardsAreClaimedAfterTheFight(int rank, string shownRank)
	{
		OpenBossTab("\"_state\":3,\"_timeDouble\":" + Now() + ",\"_restTimeValue\":60", 0, "\"_isNewBossReward\":true,",
			("content/guild/GetGuildNewBossReward.json", "{\"_result\":0,\"_medalReward\":50,\"_newBossAP\":10,\"_newBossAPTimeDouble\":" + Now() + ",\"_info\":{\"_lv\":3,\"_battleMemCnt\":8,\"_rage\":37,\"_sumRage\":120,\"_rank\":" + rank + "}," +
			"\"_lvRewards\":[{\"_id\":1,\"_count\":500}],\"_itemList\":[{\"_idx\":0,\"_designId\":1,\"_count\":10500}]}"));
		Assert.False(Global.Instance._GameData._isNewBossReward);
		Assert.Equal(10500, Global.Instance._GameData._gold);
		Assert.Equal("3", Label("GuildBoss_Reward/LvReward/Label"));
		Assert.Equal("8", Label("GuildBoss_Reward/PeopleReward/Label"));
		Assert.Equal("30", Label("GuildBoss_Reward/RageReward/Label"));
		Assert.Equal(shownRank, Label("GuildBoss_Reward/DealReward/Label"));
		Assert.Equal(1, GameObject.Find("Root").transform.Find("PopupRoot/Popup_GuildBoss_Reward_Parent/GuildBoss_Reward/LvReward/ScrollView/Grid").childCount);
	}

	/// <summary>In the fight BossRankingBtn lists the members by damage, rank 1 first, with the player's own row on top.</summary>
	[Fact]
	public void BossRankingListsTheMembersByDamage()
	{
		OpenBossTab("\"_state\":2,\"_hp\":3000", 0, ("content/rank/GetGuildNewBossRanking.json",
			"{\"_result\":0,\"_ranking\":[{\"_rank\":2,\"_userId\":1,\"_userName\":\"Guest\",\"_attack\":900},{\"_rank\":1,\"_userId\":7,\"_userName\":\"Ann\",\"_attack\":1500}]}"));
		Play.Click("IsBoss/BossRankingBtn");
		Assert.Empty(EngineLoop.Errors);
		Assert.Equal("Rank 2", Label("GuildBossRanking/MyInfo/Rank"));
		Assert.Equal("900", Label("GuildBossRanking/MyInfo/Deal"));
		Assert.Equal("1", GameObject.Find("Root").transform.Find("PopupRoot/Popup_GuildBossRanking_Parent/GuildBossRanking/ScrollView/Grid").GetChild(0).name);
		Assert.Equal("1,500", Label("GuildBossRanking/ScrollView/Grid/1/Deal"));
	}

	/// <summary>HistoryBtn shows the last boss of the guild: its level, the medals won and the top three damage dealers.</summary>
	[Fact]
	public void BossHistoryShowsTheLastBoss()
	{
		OpenBossTab("\"_state\":1,\"_rage\":0", 0, ("content/guild/GetGuildNewBossRecord.json",
			"{\"_result\":0,\"_data\":{\"_guildId\":5,\"_schedule\":2,\"_bossId\":1501,\"_lv\":4,\"_medal\":120,\"_rank1Name\":\"Ann\",\"_rank1Atk\":1500,\"_rank2Name\":\"Guest\",\"_rank2Atk\":900,\"_rank3Name\":\"Bob\",\"_rank3Atk\":10}}"));
		Play.Click("Boss/HistoryBtn");
		Assert.Empty(EngineLoop.Errors);
		Assert.Equal("4", Label("GuildBossHistory/IsInfo/BossInfo/Label"));
		Assert.Equal("120", Label("GuildBossHistory/IsInfo/MedalInfo/Label"));
		Assert.Equal("Ann", Label("GuildBossHistory/IsInfo/RankingInfo/1/Name"));
		Assert.Equal("10", Label("GuildBossHistory/IsInfo/RankingInfo/3/Deal"));
	}

	/// <summary>When the boss tab's next answer (its 2nd call) has a higher boss level (2 after 1), the killed boss and the next one are shown; OK closes it.</summary>
	[Fact]
	public void KilledBossShowsTheNextBoss()
	{
		OpenBossTab("\"_state\":2,\"_hp\":10", 0, ("content/guild/getGuildTabList.2.json", "{\"_result\":0,\"_tab\":2,\"_newBossAP\":3,\"_newBossAPTimeDouble\":" + Now() + ",\"_newBossSchedule\":{\"_guildId\":5,\"_schedule\":2,\"_bossId\":1501,\"_lv\":2,\"_state\":1,\"_rage\":0}}"));
		Play.Click("ChattingBoss/Boss");
		Assert.Empty(EngineLoop.Errors);
		PopupGuildBossKillNew popup = PopupManager.Instance.GetPopupScript<PopupGuildBossKillNew>(PopupManager.PopupType.GuildBossKill_New);
		Monster next = (Monster)popup.transform.Find("NextMonsterCard").GetComponentInChildren<MonsterCard>()._data;
		Assert.Equal((1501, 2), (next._designId, (int)next._enchantLevel));
		Assert.Equal(1, ((Monster)popup.transform.Find("MonsterCard").GetComponentInChildren<MonsterCard>()._data)._enchantLevel);
		Assert.True(Host.Click("GuildBossKill_New/OK"));
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.GuildBossKill_New));
	}

	/// <summary>RageGauge lists the schedule's rage steps: the summon minimum, then each division with its effect.</summary>
	[Fact]
	public void RagePointListsTheRageSteps()
	{
		OpenBossTab("\"_state\":1,\"_rage\":120,\"_rageMin\":30", 30);
		Play.Click("RageInfo/RageGauge", 0.5f);
		Assert.Equal("From 30 rage: +0\nFrom 40 rage: +1\nFrom 120 rage: +2", Label("GuildRagePoint/Msg"));
	}

	/// <summary>
	/// RewardBtn shows the schedule's reward table in its seven grids: guild, battle, rage, ranks 1-3 (by item
	/// type, the higher grade first) and the fixed item 206.
	/// </summary>
	[Fact]
	public void CurrentRewardShowsTheSchedulesTable()
	{
		OpenBossTab("\"_schedule\":3,\"_state\":1,\"_rage\":0", 0);
		Play.Click("Boss/RewardBtn", 0.5f);
		Assert.Empty(EngineLoop.Errors);
		Transform root = PopupManager.Instance.GetPopup(PopupManager.PopupType.GuildBoss_CurrentReward).transform.Find("GuideRoot/RankingRewardItem");
		Assert.Equal(new[] { 2, 1, 1, 3, 1, 1, 1 }, Enumerable.Range(0, 7).Select(i => root.GetChild(i).Find("ScrollView/Grid").childCount));
		Assert.Equal(new[] { 52, 1201, 1 }, root.GetChild(3).Find("ScrollView/Grid").GetComponentsInChildren<ItemCard>().Select(c => c._data._designId));
		Assert.Equal(206, root.GetChild(6).GetComponentInChildren<ItemCard>()._data._designId);
	}

	/// <summary>
	/// BattleRecordBtn shows the player's first boss fight: the boss's level and figures, a row per fighter with
	/// bars against the largest figure; Up pages to the next fight, and Down back.
	/// </summary>
	[Fact]
	public void BattleRecordPagesThroughTheFights()
	{
		OpenBossTab("\"_state\":2,\"_hp\":3000", 0, ("content/guild/GetGuildNewBossBattleRecord.json",
			"{\"_result\":0,\"_list\":[{\"_char1\":1101,\"_char1Atk\":500,\"_char1Dam\":200,\"_char1Heal\":1000,\"_boss\":1501,\"_lv\":1,\"_bossAtk\":200,\"_bossDam\":500,\"_attackPoint\":7}," +
			"{\"_char1\":1101,\"_char1Atk\":900,\"_boss\":1501,\"_lv\":2,\"_bossAtk\":0,\"_bossDam\":900,\"_attackPoint\":9}]}"));
		Play.Click("Boss/BattleRecordBtn");
		Assert.Empty(EngineLoop.Errors);
		const string Meter = "GuildBoss_BattleResult_DamageMeter/";
		Assert.Equal("1", Label(Meter + "RightInfo/BossLv"));
		Assert.Equal("500", Label(Meter + "LeftInfo/Grid/1101/Slider1/Thumb/Label"));
		Assert.Equal(0.5f, PopupManager.Instance.GetPopup(PopupManager.PopupType.GuildBoss_BattleResult_DamageMeter).transform.Find("LeftInfo/Grid/1101/Slider1").GetComponent<UISlider>().value);
		Assert.False(Host.Click(Meter + "RightInfo/Condition/Down"));
		Assert.True(Host.Click(Meter + "RightInfo/Condition/Up"));
		Assert.Equal("2", Label(Meter + "RightInfo/BossLv"));
		Assert.Equal("9", Label(Meter + "RightInfo/BottomTxt/Point"));
		Assert.False(Host.Click(Meter + "RightInfo/Condition/Up"));
		Assert.True(Host.Click(Meter + "RightInfo/Condition/Down"));
		Assert.Equal("1", Label(Meter + "RightInfo/BossLv"));
	}
}
