using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

/// <summary>Guilds (issue 17): the guild menu, the guild list, creating a guild.</summary>
public class GuildTests
{
	readonly ITestOutputHelper _out;
	public GuildTests(ITestOutputHelper output) { _out = output; }

	void Dump()
	{
		_out.WriteLine(EngineLoop.ActiveScene + " errors " + EngineLoop.Errors.Count);
		foreach (var e in EngineLoop.Errors) { var x = e.InnerException ?? e; _out.WriteLine(x.GetType().Name + ": " + x.Message + "\n" + x.StackTrace); }
		_out.WriteLine(Host.Show());
	}

	const string Search = "PopupRoot/Popup_GuildSearch_Parent/GuildSearch/ScrollView/Grid/5/";

	const string Guilds = "{\"_result\":0,\"_listData\":[{\"_guildId\":5,\"_guildName\":\"Wolves\",\"_joinWay\":1,\"_nationId\":1,\"_member\":12,\"_accumMedal\":340}]}";

	static void Click(string name)
	{
		Assert.True(Host.Click(name), name);
		EngineLoop.RunSeconds(0.5f);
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
		Dump();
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
		Dump();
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
	/// Creating a guild: the search popup's Sell opens the form, its OK the emblem choice, whose OK
	/// sends the request; the reply's gold and guild are stored and the guild popup replaces the forms.
	/// </summary>
	[Fact]
	public void CreateGuildStoresItAndOpensTheGuild()
	{
		Open(("content/guild/getGuildId.json", "{\"_result\":0,\"_guildId\":0}"), ("content/guild/getGuild.json", Guilds),
			("content/guild/createGuild.json", "{\"_result\":0,\"_gold\":9999,\"_data\":{\"_guildId\":5,\"_guildName\":\"Wolves\"},\"_dataAgit\":{}}"),
			("content/guild/getGuildInfo.json", Info));
		Click("Sell");
		Assert.True(Host.Type("GuildCreate/NameInput", "Wolves"));
		Click("GuildCreate/OK");
		Click("GuildAgitEmblemChange/OK");
		Dump();
		Assert.Empty(EngineLoop.Errors);
		Assert.Equal(9999, Global.Instance._GameData._gold);
		Assert.Equal(5, Global.Instance._GameData._guildId);
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.GuildSearch));
		Assert.Equal("Wolves", Label(Guild + "GuildInfo/GuildName/Label"));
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
		Dump();
		Assert.Empty(EngineLoop.Errors);
		Assert.Equal("GuildAgit", EngineLoop.ActiveScene);
		Assert.True(Global.Instance._GameData._agit.CheckMyAgit());
		Assert.Equal("Wolves", Label("Prefab_GuildAgitScene/UI/AgitTopInfo/GuildName/Label"));
		Assert.Equal("1,340", Label("Prefab_GuildAgitScene/UI/AgitTopInfo/Medal/Count"));
	}
}
