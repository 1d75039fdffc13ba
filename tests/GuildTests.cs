using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Guilds: the guild menu, the guild list, creating a guild.</summary>
public class GuildTests
{
	const string Search = "PopupRoot/Popup_GuildSearch_Parent/GuildSearch/ScrollView/Grid/5/";

	const string Guilds = "{\"_result\":0,\"_listData\":[{\"_guildId\":5,\"_guildName\":\"Wolves\",\"_joinWay\":1,\"_nationId\":1,\"_member\":12,\"_accumMedal\":340}]}";

	static void Click(string name)
	{
		Play.Click(name, 0.5f);
	}

	static string Label(string path)
	{
		return GameObject.Find("Root").transform.Find(path).GetComponent<UILabel>().text;
	}

	/// <summary>Logs in with the given files served and opens the guild menu's guild entry.</summary>
	void Open(params (string, string)[] files)
	{
		Play.Serve(files);
		Play.StartGame();
		Click("Menus/Guild");
		Click("GuildMenu");
	}

	/// <summary>Without a guild the menu opens the search popup, listing the server's guilds as rows.</summary>
	[Fact]
	public void GuildMenuWithoutGuildListsGuilds()
	{
		Open(("content/guild/getGuildId.json", "{\"_result\":0,\"_guildId\":0}"), ("content/guild/getGuild.json", Guilds));
		Assert.Empty(EngineLoop.Errors);
		Assert.Equal("Wolves", Label(Search + "Name"));
		Assert.Equal("Anyone can join", Label(Search + "JoinWay"));
		Assert.Equal("12/30", Label(Search + "MemberNumber"));
		Assert.Equal("340", Label(Search + "Score"));
	}

	const string Guild = "PopupRoot/Popup_Guild_Parent/Guild/";

	const string Info = "{\"_result\":0,\"_position\":1,\"_data\":{\"_guildId\":5,\"_guildName\":\"Wolves\",\"_joinWay\":1,\"_nationId\":1,\"_member\":12,\"_desc\":\"Hunters\",\"_accumMedal\":340}}";

	static string Chat(string line)
	{
		return "{\"_result\":0,\"_tab\":1,\"_chatList\":[{\"_idx\":3,\"_userId\":77,\"_type\":1,\"_chat\":\"" + line + "\",\"_userName\":\"Bo\"}]}";
	}

	/// <summary>
	/// In a guild the menu opens the guild popup with its info and the chat tab; a line typed after
	/// ChatBtn is posted and the chat tab reloads with the server's rows.
	/// </summary>
	[Fact]
	public void GuildMenuInGuildShowsInfoAndPostsChat()
	{
		Open(("content/guild/getGuildId.json", "{\"_result\":0,\"_guildId\":5,\"_guildName\":\"Wolves\"}"), ("content/guild/getGuildInfo.json", Info), ("content/guild/getGuildTabList.json", Chat("hello")));
		Assert.Empty(EngineLoop.Errors);
		Assert.Equal(5, Global.Instance._GameData._guildId);
		Assert.Equal("Wolves", Label(Guild + "GuildInfo/GuildName/Label"));
		Assert.Equal("12 / 30", Label(Guild + "Info/Member/Label"));
		Assert.Equal("Anyone can join", Label(Guild + "Info/JoinWay/Label"));
		Assert.Equal("hello", Label(Guild + "Chatting/ScrollView/Grid/3/Other/Chatting"));
		Play.Serve(("content/guild/getGuildTabList.json", Chat("hi all")));
		EngineLoop.RunSeconds(1f);
		Click("ChatBtn");
		Assert.True(Host.Type("InstantInput", "hi all"));
		InstanceInput.Instance.GetInput().Submit();
		EngineLoop.RunSeconds(1f);
		Assert.Equal("hi all", Label(Guild + "Chatting/ScrollView/Grid/3/Other/Chatting"));
	}

	/// <summary>
	/// Creating a guild: the search popup's Sell opens the form (its Nation the nation list; a name past 12 characters is
	/// refused with the allowed length), its OK the emblem choice, whose OK
	/// sends the request; the reply's gold and guild are stored and the guild popup replaces the forms.
	/// </summary>
	[Fact]
	public void CreateGuildStoresItAndOpensTheGuild()
	{
		Open(("content/guild/getGuildId.json", "{\"_result\":0,\"_guildId\":0}"), ("content/guild/getGuild.json", Guilds),
			("content/guild/createGuild.json", "{\"_result\":0,\"_gold\":9999,\"_data\":{\"_guildId\":5,\"_guildName\":\"Wolves\"},\"_dataAgit\":{}}"),
			("content/guild/getGuildInfo.json", Info));
		Click("Sell");
		Assert.True(Host.Type("GuildCreate/NameInput", "WolvesOfNorth"));
		Click("GuildCreate/OK");
		Assert.Equal("The guild name must be 2 to 12 characters long.", Play.Label("MsgBox_One/Msg"));
		Click("MsgBox_One/Yes");
		Assert.True(Host.Type("GuildCreate/NameInput", "Wolves"));
		Click("GuildCreate/Nation");
		Click("GuildNation/ScrollView/Grid/1");
		Click("GuildNation/OK");
		Click("GuildCreate/OK");
		Click("GuildAgitEmblemChange/OK");
		Assert.Empty(EngineLoop.Errors);
		Assert.Equal(9999, Global.Instance._GameData._gold);
		Assert.Equal(5, Global.Instance._GameData._guildId);
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.GuildSearch));
		Assert.Equal("Wolves", Label(Guild + "GuildInfo/GuildName/Label"));
	}

	/// <summary>The guild popup's RankingBtn lists the week's guilds by medals, the player's own guild in its MyRecord header.</summary>
	[Fact]
	public void RankingFromTheGuildShowsTheOwnGuild()
	{
		Open(("content/guild/getGuildId.json", "{\"_result\":0,\"_guildId\":5,\"_guildName\":\"Wolves\"}"), ("content/guild/getGuildInfo.json", Info), ("content/guild/getGuildTabList.json", Chat("hello")),
			("content/rank/getGuildMedalRanking.json", "{\"_result\":0,\"_ranking\":[{\"_rank\":1,\"_guildId\":9,\"_guildName\":\"Lions\",\"_nationId\":1,\"_member\":20,\"_medal\":5400},{\"_rank\":2,\"_guildId\":5,\"_guildName\":\"Wolves\",\"_nationId\":1,\"_member\":12,\"_medal\":340}]}"));
		Click("Guild/RankingBtn");
		Assert.Empty(EngineLoop.Errors);
		Assert.Equal("Rank 2", Play.Label("GuildRanking/MyRecord/Ranking"));
		Assert.Equal("Wolves", Play.Label("GuildRanking/MyRecord/Name"));
		Assert.Equal("5,400", Play.Label("GuildRanking/ScrollView/Grid/9/On/Info/Record"));
	}

	/// <summary>
	/// The guild menu's Agit enters the own guild's base: the scene loads the agit and the guild
	/// of the player's guild and shows its name and medals.
	/// </summary>
	[Fact]
	public void AgitEntersTheOwnGuildBase()
	{
		Play.Serve(("content/guild/getGuildId.json", "{\"_result\":0,\"_guildId\":5,\"_guildName\":\"Wolves\"}"),
			("content/guild/AgitGet.json", "{\"_result\":0,\"_position\":1,\"_data\":{\"_guildId\":5,\"_level\":101},\"_dataGuild\":{\"_guildId\":5,\"_guildName\":\"Wolves\",\"_accumMedal\":1340}}"));
		Play.StartGame();
		Global.Instance._GameData._guildId = 5;
		Click("Menus/Guild");
		Click("Agit");
		EngineLoop.RunSeconds(3f);
		Assert.Empty(EngineLoop.Errors);
		Assert.Equal("GuildAgit", EngineLoop.ActiveScene);
		Assert.True(Global.Instance._GameData._agit.CheckMyAgit());
		Assert.Equal("Wolves", Label("Prefab_GuildAgitScene/UI/AgitTopInfo/GuildName/Label"));
		Assert.Equal("1,340", Label("Prefab_GuildAgitScene/UI/AgitTopInfo/Medal/Count"));
	}

	const string Detail = "PopupRoot/Popup_GuildDetail_Parent/GuildDetail/";

	/// <summary>
	/// Joining: a guild's row opens its detail with Join; an open guild takes the player at once,
	/// so the reply's guild is stored and the guild popup replaces the search.
	/// </summary>
	[Fact]
	public void JoinOpenGuildOpensTheGuild()
	{
		Open(("content/guild/getGuildId.json", "{\"_result\":0,\"_guildId\":0}"), ("content/guild/getGuild.json", Guilds), ("content/guild/getGuildInfo.json", Info.Replace("\"_position\":1", "\"_position\":0")),
			("content/guild/joinGuild.json", "{\"_result\":0,\"_guildId\":5,\"_guildName\":\"Wolves\",\"_joinWay\":1}"));
		Click("Grid/5");
		Assert.Equal("Wolves", Label(Detail + "Info/Name"));
		EngineLoop.RunSeconds(1f);
		Click("GuildDetail/Join");
		EngineLoop.RunSeconds(1f);
		Assert.Empty(EngineLoop.Errors);
		Assert.Equal(5, Global.Instance._GameData._guildId);
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.GuildSearch));
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.GuildDetail));
		Assert.Equal("Wolves", Label(Guild + "GuildInfo/GuildName/Label"));
	}

	static string Members(params string[] rows)
	{
		return "{\"_result\":0,\"_guildId\":5,\"_listData\":[" + string.Join(",", rows) + "]}";
	}

	static string Member(int userId, string name, int position)
	{
		return "{\"_userId\":" + userId + ",\"_userName\":\"" + name + "\",\"_position\":" + position + "}";
	}

	/// <summary>In guild 5 as the given position, with the guild popup open, then its DetailBtn.</summary>
	void OpenDetail(int position, params (string, string)[] files)
	{
		Open(files.Concat(new[] { ("content/guild/getGuildId.json", "{\"_result\":0,\"_guildId\":5,\"_guildName\":\"Wolves\"}"),
			("content/guild/getGuildInfo.json", Info.Replace("\"_position\":1", "\"_position\":" + position + ",\"_newMemberCount\":1")),
			("content/guild/getGuildTabList.json", Chat("hello")) }).ToArray());
		EngineLoop.RunSeconds(1f);
		Click("DetailBtn");
		EngineLoop.RunSeconds(1f);
	}

	/// <summary>
	/// The master sees the applicants behind NewMember; Ok accepts one, and both lists reload:
	/// the new member stands in the member list, the applicant list is empty.
	/// </summary>
	[Fact]
	public void MasterAcceptsAnApplicant()
	{
		OpenDetail(3, ("content/guild/getGuildMemberList.json", Members(Member(1, "Guest", 3))),
			("content/guild/getGuildNewMemberList.json", Members(Member(88, "Cat", 0))));
		Assert.Equal("1", Label(Detail + "LeaderBtn/NewMember/Count"));
		Click("NewMember");
		Assert.Equal("Cat", Label("PopupRoot/Popup_GuildNewMember_Parent/GuildNewMember/ScrollView/Grid/88/Name"));
		Play.Serve(("content/guild/getGuildMemberList.json", Members(Member(1, "Guest", 3), Member(88, "Cat", 1))),
			("content/guild/getGuildNewMemberList.json", Members()), ("content/guild/getGuildInfo.json", Info.Replace("\"_position\":1", "\"_position\":3")));
		EngineLoop.RunSeconds(1f);
		Click("Grid/88/Ok");
		EngineLoop.RunSeconds(1f);
		Assert.Empty(EngineLoop.Errors);
		Assert.Equal("Cat", Label(Detail + "ScrollView/Grid/88/Name"));
		Assert.Null(GameObject.Find("Root").transform.Find("PopupRoot/Popup_GuildNewMember_Parent/GuildNewMember/ScrollView/Grid/88"));
		Assert.Equal("0", Label(Detail + "LeaderBtn/NewMember/Count"));
	}

	/// <summary>The master's join-mode change is sent when the detail closes; the guild popup shows the reply's mode.</summary>
	[Fact]
	public void MasterChangesTheJoinMode()
	{
		OpenDetail(3, ("content/guild/getGuildMemberList.json", Members(Member(1, "Guest", 3))),
			("content/guild/changeGuild.json", "{\"_result\":0,\"_data\":{\"_guildId\":5,\"_guildName\":\"Wolves\",\"_joinWay\":2,\"_nationId\":1,\"_member\":12}}"));
		Click("JoinCheck2");
		Click("GuildDetail/Close");
		EngineLoop.RunSeconds(1f);
		Assert.Empty(EngineLoop.Errors);
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.GuildDetail));
		Assert.Equal("Approval needed", Label(Guild + "Info/JoinWay/Label"));
	}

	/// <summary>A member leaves after the confirmation: the guild is cleared and the guild popups close.</summary>
	[Fact]
	public void MemberLeavesTheGuild()
	{
		OpenDetail(1, ("content/guild/getGuildMemberList.json", Members(Member(1, "Guest", 1))));
		Click("GuildDetail/Leave");
		Click("Yes");
		EngineLoop.RunSeconds(1f);
		Assert.Empty(EngineLoop.Errors);
		Assert.Equal(0, Global.Instance._GameData._guildId);
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.Guild));
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.GuildDetail));
	}

	static string WithVote(int proposer, int agree)
	{
		return Info.Replace("\"_position\":1", "\"_position\":1,\"_voteData\":{\"_guildId\":5,\"_type\":1,\"_proposerUserId\":" + proposer + ",\"_agreeCount\":" + agree + ",\"_agreeLimit\":5}");
	}

	/// <summary>
	/// A member proposes to replace a long-absent master from the member row's Vote; the guild
	/// info reloads and the guild popup's Vote shows the proposal's agree count.
	/// </summary>
	[Fact]
	public void MemberProposesToReplaceTheMaster()
	{
		OpenDetail(1, ("content/guild/getGuildMemberList.json", Members(Member(1, "Guest", 1), Member(99, "Old", 3), Member(7, "Ann", 1))));
		Play.Serve(("content/guild/getGuildInfo.json", WithVote(1, 1)), ("content/guild/getGuildTabList.json", Chat("vote")));
		Click("Grid/99/Vote");
		Click("Yes");
		EngineLoop.RunSeconds(1f);
		Assert.Empty(EngineLoop.Errors);
		Assert.Equal("Agree 1/5", Label(Guild + "Buttons/Vote/Label"));
	}

	/// <summary>A member agrees in the vote popup; the reply's count replaces the call to vote.</summary>
	[Fact]
	public void MemberVotesForTheProposal()
	{
		Open(("content/guild/getGuildId.json", "{\"_result\":0,\"_guildId\":5,\"_guildName\":\"Wolves\"}"), ("content/guild/getGuildInfo.json", WithVote(99, 2)),
			("content/guild/getGuildTabList.json", Chat("hello")), ("content/guild/guildVote.json", "{\"_result\":0,\"_isVote\":true,\"_voteData\":{\"_guildId\":5,\"_type\":1,\"_proposerUserId\":99,\"_agreeCount\":3,\"_agreeLimit\":5}}"));
		Assert.Equal("Vote now", Label(Guild + "Buttons/Vote/Label"));
		Click("Buttons/Vote");
		Click("GuildVote/Background/BeforeButton/Yes");
		Assert.Empty(EngineLoop.Errors);
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.GuildVote));
		Assert.Equal("Agree 3/5", Label(Guild + "Buttons/Vote/Label"));
	}

	/// <summary>
	/// The master promotes a member with Grade and bans another from the row menu after the
	/// confirmation; each reply reloads the member list from the server.
	/// </summary>
	[Fact]
	public void MasterPromotesAndBansMembers()
	{
		OpenDetail(3, ("content/guild/getGuildMemberList.json", Members(Member(1, "Guest", 3), Member(7, "Ann", 1), Member(8, "Bob", 1))));
		Assert.Equal("Member", Label(Detail + "ScrollView/Grid/7/Grade"));
		Play.Serve(("content/guild/getGuildMemberList.json", Members(Member(1, "Guest", 3), Member(7, "Ann", 2), Member(8, "Bob", 1))),
			("content/guild/getGuildInfo.json", Info.Replace("\"_position\":1", "\"_position\":3")));
		Click("Grid/7/Grade");
		EngineLoop.RunSeconds(1f);
		Assert.Equal("Sub-master", Label(Detail + "ScrollView/Grid/7/Grade"));
		Play.Serve(("content/guild/getGuildMemberList.json", Members(Member(1, "Guest", 3), Member(7, "Ann", 2))),
			("content/guild/getGuildInfo.json", Info.Replace("\"_position\":1", "\"_position\":3")));
		Click("Grid/8/MenuBtn");
		Click("Grid/8/MenuList/Ban");
		Click("Yes");
		EngineLoop.RunSeconds(1f);
		Assert.Empty(EngineLoop.Errors);
		Assert.Null(GameObject.Find("Root").transform.Find("PopupRoot/Popup_GuildDetail_Parent/GuildDetail/ScrollView/Grid/8"));
	}

	/// <summary>
	/// The search popup's RankingBtn lists the week's guilds by medals; choosing one and Yes visits
	/// that guild's base, shown without the master's menus.
	/// </summary>
	[Fact]
	public void RankingVisitsAnotherGuildsBase()
	{
		Open(("content/guild/getGuildId.json", "{\"_result\":0,\"_guildId\":0}"), ("content/guild/getGuild.json", Guilds),
			("content/rank/getGuildMedalRanking.json", "{\"_result\":0,\"_ranking\":[{\"_rank\":1,\"_guildId\":9,\"_guildName\":\"Lions\",\"_nationId\":1,\"_member\":20,\"_medal\":5400}]}"),
			("content/guild/AgitGet.json", "{\"_result\":0,\"_position\":0,\"_data\":{\"_guildId\":9,\"_level\":101},\"_dataGuild\":{\"_guildId\":9,\"_guildName\":\"Lions\",\"_accumMedal\":5400}}"));
		PopupGuildRanking.ResetUpdate();
		Click("GuildSearch/RankingBtn");
		Assert.Equal("5,400", Play.Label("GuildRanking/ScrollView/Grid/9/On/Info/Record"));
		Click("Grid/9");
		Click("Yes");
		EngineLoop.RunSeconds(3f);
		Assert.Empty(EngineLoop.Errors);
		Assert.Equal("GuildAgit", EngineLoop.ActiveScene);
		Assert.Equal(9, Global.Instance._GameData._agit._curGuildID);
		Assert.Equal("Lions", Label("Prefab_GuildAgitScene/UI/AgitTopInfo/GuildName/Label"));
		Assert.False(GameObject.Find("Root").transform.Find("Prefab_GuildAgitScene/UI/AgitMenus").gameObject.activeSelf);
	}

	/// <summary>A member's menu Friends sends that member a friend request; the request is kept as sent.</summary>
	[Fact]
	public void MemberMenuBefriendsAMember()
	{
		OpenDetail(1, ("content/guild/getGuildMemberList.json", Members(Member(1, "Guest", 1), Member(7, "Ann", 1))),
			("content/friends/requestFriends.json", "{\"_result\":0,\"_list\":[{\"_otherUserId\":7}]}"));
		Click("Grid/7/MenuBtn");
		Click("Grid/7/MenuList/Friends");
		EngineLoop.RunSeconds(1f);
		Assert.Empty(EngineLoop.Errors);
		Assert.NotNull(Global.Instance._friendsManager.GetFriendsData(FriendsManager.eFriendsType.request, 7));
	}
}
