using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>
/// Event sanctums.
/// </summary>
public class SanctumTests
{
	/// <summary>Sanctum 41 (design 2: 5 runs of 360 item 1, 2 of item 51 a run) on region 2, run once; the player (stat 50, 1 run booked) shares it with users 7 (30) and 8 (10).</summary>
	static string Essence(int myRuns, int myChar = 101)
	{
		return "{\"_idx\":41,\"_essenceId\":2,\"_makeCount\":1,\"_makeItemType\":1,\"_needStatType\":1,\"_materialItemType\":51,\"_materialItemValue\":2,\"_lastProduceTimeDouble\":4102444800000,\"_limitTimeDouble\":4102444800000,\"_essenceState\":1,\"_userList\":["
			+ "{\"_userId\":1,\"_slot\":0,\"_charIdx\":" + myChar + ",\"_charStat\":50,\"_remainCount\":" + myRuns + "},{\"_userId\":7,\"_slot\":1,\"_charIdx\":901,\"_charStat\":30,\"_remainCount\":1},{\"_userId\":8,\"_slot\":2,\"_charIdx\":902,\"_charStat\":10,\"_remainCount\":1}]}";
	}

	static string Detail(int myRuns, int myChar = 101)
	{
		return "{\"_result\":0,\"_eventEssenceIdx\":41,\"_essenceData\":" + Essence(myRuns, myChar) + ",\"_userList\":["
			+ "{\"_userId\":1,\"_slot\":0,\"_charIdx\":101,\"_character\":{\"_idx\":101,\"_designId\":1101,\"_grade\":1,\"_level\":1}},"
			+ "{\"_userId\":7,\"_slot\":1,\"_charIdx\":901,\"_character\":{\"_idx\":901,\"_designId\":1301,\"_grade\":1,\"_level\":1}},"
			+ "{\"_userId\":8,\"_slot\":2,\"_charIdx\":902,\"_character\":{\"_idx\":902,\"_designId\":1302,\"_grade\":1,\"_level\":1}}]}";
	}

	static void OpenSanctum(int stock, params (string, string)[] more)
	{
		Play.Serve(System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Concat(new[] {
			("content/world/getWorld.json", "{\"_result\":0,\"_listData\":[{\"_idx\":1,\"_worldId\":1,\"_state\":4},{\"_idx\":2,\"_worldId\":2,\"_state\":4,\"_eventEssenceIdx\":41}]}"),
			("content/eventEssence/getEventEssence.json", "{\"_result\":0,\"_eventEssenceDataList\":[" + Essence(1) + "]}"),
			("content/eventEssence/calcEventEssence.json", "{\"_result\":0,\"_essenceData\":" + Essence(1) + "}"),
			("content/eventEssence/getEventEssenceDetail.json", Detail(1)),
			("content/eventEssence/attendEventEssence.json", Detail(4).Replace("\"_result\":0,", "\"_result\":0,\"_itemList\":[{\"_idx\":51,\"_designId\":51,\"_count\":" + (stock - 6) + "}],")),
			("content/item/getItem.json", "{\"_result\":0,\"_listData\":[{\"_idx\":51,\"_designId\":51,\"_count\":" + stock + "}]}"),
			("content/eventEssence/deployEventEssence.json", Detail(1, 103)),
			("content/character/getCharacter.json", "{\"_result\":0,\"_listData\":[{\"_idx\":101,\"_characterId\":1101,\"_grade\":1,\"_level\":1},{\"_idx\":102,\"_characterId\":1301,\"_grade\":1,\"_level\":1},{\"_idx\":103,\"_characterId\":1302,\"_grade\":1,\"_level\":1}]}")}, more)));
		Play.StartGame();
		Play.Click("Area2/DungeonPosition/SanctumObj/Sanctum");
	}

	/// <summary>The sanctum on the map opens PopupEventSanctum: runs left, yield a run, and each slot's share of it by stat (rank bonus 100 each: 140, 120, 100 of 360).</summary>
	[Fact]
	public void OpenASanctum()
	{
		OpenSanctum(10);
		Assert.Equal("4 of 5 runs left", Label("EventSanctum/BottomInfo/CountLabel"));
		Assert.Equal("360 a run", Label("EventSanctum/BottomInfo/AmountLabel"));
		Assert.Equal("140", Label("EventSanctum/BottomInfo/3/Player1/Amount"));
		Assert.Equal("120", Label("EventSanctum/BottomInfo/3/Player2/Amount"));
		Assert.Equal("100", Label("EventSanctum/BottomInfo/3/Player3/Amount"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>JoinBtn opens PopupEventSanctumJoin; Plus stops at the runs left (5 - 1 made - 1 booked = 3); OK checks 2 of item 51 a run against the stock (CheckConsumeSanctumAttend) and only then books them (attendEventEssence), applying the items.</summary>
	[Theory]
	[InlineData(10, 4)]
	[InlineData(5, 5)]
	public void JoinASanctum(int stock, int left)
	{
		OpenSanctum(stock);
		Assert.True(Host.Click("EventSanctum/JoinBtn"));
		for (int i = 0; i < 3; i++) { Assert.True(Host.Click("EventSanctumJoin/Plus")); EngineLoop.RunSeconds(1); }
		Assert.Equal("3", Label("EventSanctumJoin/Count/Label"));
		Play.Click("EventSanctumJoin/OK");
		Assert.Equal(left, Global.Instance.GetInventory().GetItemFromItemId(51)._count);
		Assert.Equal(stock == left, PopupManager.Instance.GetPopup(PopupManager.PopupType.EventSanctumJoin) != null);
		Assert.Equal(stock == left ? 1 : 4, Global.Instance.GetInventory().GetEventEssence(41).GetEventEssenceUser(1)._remainCount);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>The player's slot card opens PopupEventSanctumCharacter on the placed character 101 (produce 2); it previews the share against users 7 (30) and 8 (10) with the rank bonus (100 each): 100 of 336, so 29% and 107 of the 360 a run. Character 103 picked from the list and Setting send deployEventEssence; the reply places it.</summary>
	[Fact]
	public void PlaceASanctumCharacter()
	{
		OpenSanctum(10);
		Play.Click("EventSanctum/BottomInfo/3/Player1/CharacterCardPosition/SelectedCard");
		Assert.Equal(2, Global.Instance.GetInventory().GetCharacterData(101).getProduce());
		Assert.Equal("29% share", Label("EventSanctumCharacter/EssenceInfo/ShareLabel"));
		Assert.Equal("107 for you a run", Label("EventSanctumCharacter/EssenceInfo/GainLabel"));
		Assert.Equal("Produce 1 needed", Label("EventSanctumCharacter/EssenceInfo/LimitLabel"));
		CharacterCard card = System.Linq.Enumerable.First(GameObject.Find("PositionCharacterList").GetComponentsInChildren<CharacterCard>(), c => c._data != null && c._data._idx == 103);
		card.gameObject.SendMessage("OnClick");
		Play.Click("EventSanctumCharacter/Setting");
		Assert.Equal(103, Global.Instance.GetInventory().GetEventEssence(41).GetEventEssenceUser(1)._charIdx);
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.EventSanctumCharacter));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>Block offers the lock for design 2's blockade (10 gems) in PopupBuySell; Ok refuses while the shares are taken (3 users; the check reads newEssenceProduction 2's maxCurrentShare, 2), else sends lockEventEssence and the closed site hides Block.</summary>
	[Theory]
	[InlineData(true, false)]
	[InlineData(false, true)]
	public void LockASanctum(bool full, bool locked)
	{
		string others = ",{\"_userId\":7,\"_slot\":1,\"_charIdx\":901,\"_charStat\":30,\"_remainCount\":1},{\"_userId\":8,\"_slot\":2,\"_charIdx\":902,\"_charStat\":10,\"_remainCount\":1}";
		string one = Essence(1).Replace(others, "");
		string site = full ? Essence(1) : one;
		OpenSanctum(10, ("content/eventEssence/getEventEssenceDetail.json", full ? Detail(1) : Detail(1).Replace(others, "")),
			("content/eventEssence/getEventEssence.json", "{\"_result\":0,\"_eventEssenceDataList\":[" + site + "]}"),
			("content/eventEssence/calcEventEssence.json", "{\"_result\":0,\"_essenceData\":" + site + "}"),
			("content/eventEssence/lockEventEssence.json", "{\"_result\":0,\"_essenceData\":" + one.Replace("\"_essenceState\":1", "\"_essenceState\":1,\"_isClosed\":true") + "}"));
		Global.Instance._GameData._cash = 100;
		Assert.True(Host.Click("EventSanctum/Block"));
		Play.Click("BuySell/Ok");
		Assert.Equal(locked, Global.Instance.GetInventory().GetEventEssence(41)._isClosed);
		Assert.Equal(!locked, Host.Click("EventSanctum/Block"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>Cancel asks first; Yes closes the site (closeEventEssence): it leaves the inventory and region 2, and the view closes.</summary>
	[Fact]
	public void CloseASanctum()
	{
		OpenSanctum(10, ("content/eventEssence/closeEventEssence.json", "{\"_result\":0,\"_worldId\":2}"));
		Assert.True(Host.Click("EventSanctum/Cancel"));
		Play.Click("Yes");
		Assert.Null(Global.Instance.GetInventory().GetEventEssence(41));
		Assert.Equal(0, Global.Instance.GetInventory().GetWorld(2)._eventEssenceIdx);
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.EventSanctum));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>The site's list, calc and detail replies with sanctum 41 in the given state (2: capturable, 3: shared, from table eventEssenceInvite 2).</summary>
	static (string, string)[] InState(int state)
	{
		string site = Essence(1).Replace("\"_essenceState\":1", "\"_essenceState\":" + state);
		return new[] {
			("content/eventEssence/getEventEssence.json", "{\"_result\":0,\"_eventEssenceDataList\":[" + site + "]}"),
			("content/eventEssence/calcEventEssence.json", "{\"_result\":0,\"_essenceData\":" + site + "}"),
			("content/eventEssence/getEventEssenceDetail.json", Detail(1).Replace("\"_essenceState\":1", "\"_essenceState\":" + state)) };
	}

	/// <summary>A capturable site (state 2) opens PopupInviteSanctumOccupy with design 2's defenders (1301, 1302); Occupy opens PopupBattle on them, character 101 is picked and Occupy sends battleOccupyEventEssence: the won site, now shared (state 3), is stored, the battle plays back and its result's Close returns to World.</summary>
	[Fact]
	public void CaptureASanctumByBattle()
	{
		string won = Essence(1).Replace("\"_essenceState\":1", "\"_essenceState\":3");
		OpenSanctum(10, InState(2).Append(
			("content/battle/battleOccupyEventEssence.json", "{\"_result\":0,\"_battleType\":18,\"_win\":1,\"_player1\":1,\"_player2\":2,\"_startFightRandomSeed\":7,\"_cash\":5,\"_charIdxList\":[101],\"_eventEssenceData\":" + won + ","
				+ "\"_initPlayer1ObjectList\":[{\"_slot\":0,\"_isPlayer1\":true,\"_curHp\":1000,\"_maxHp\":1000,\"_characterData\":{\"_idx\":101,\"_designId\":1101,\"_grade\":1,\"_level\":1}}],"
				+ "\"_initPlayer2ObjectList\":[{\"_slot\":0,\"_isPlayer1\":false,\"_curHp\":300,\"_maxHp\":300,\"_monsterData\":{\"_idx\":21,\"_designId\":1301}}]}")).ToArray());
		Assert.Equal(2, GameObject.Find("InviteSanctumOccupy").transform.Find("BottomInfo/MonsterCardPosition").childCount);
		Play.Click("InviteSanctumOccupy/Occupy");
		Assert.True(Host.Click("ScrollView/Grid/0"));
		Play.Click("Battle/Occupy", 20);
		Assert.Equal("Battle", EngineLoop.ActiveScene);
		Assert.Equal(5, Global.Instance._GameData._cash);
		Assert.Equal(3, Global.Instance.GetInventory().GetEventEssence(41)._essenceState);
		Play.Serve(InState(3));
		Play.Click("BattleResult/Close", 5);
		Assert.Equal("World", EngineLoop.ActiveScene);
		Assert.Equal(3, Global.Instance.GetInventory().GetEventEssence(41)._essenceState);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>User 7 (Bo) invited the player (request 5) to share sanctum 43 (sanctum 41's data, state 3); the World loader fetches it (GetEventEssenceRequest) and the world menu's InviteSacntum opens PopupInviteSanctumList on it.</summary>
	static void OpenInvites(bool accepted, string site, params (string, string)[] more)
	{
		Play.Serve(new[] {
			("content/eventEssence/GetEventEssenceRequest.json", "{\"_result\":0,\"_requestList\":[" + Request(accepted) + "],\"_essenceList\":[" + site + "]}"),
			("content/character/getCharacter.json", "{\"_result\":0,\"_listData\":[{\"_idx\":101,\"_characterId\":1101,\"_grade\":1,\"_level\":1}]}")}.Concat(more).ToArray());
		Play.StartGame();
		Play.Click("Background/InviteSacntum");
		Assert.Equal("Invited by Bo", Label("InviteSanctumList/5/Info/Name"));
	}

	static string Request(bool accepted, long site = 43)
	{
		return "{\"_idx\":5,\"_eseenceIdx\":" + site + ",\"_otherUserId\":7,\"_otherUserName\":\"Bo\",\"_isAccept\":" + (accepted ? "true" : "false") + ",\"_strCreateTime\":\"2026-01-01 00:00:00\",\"_strBlockTime\":\"2026-01-01 00:00:00\"}";
	}

	static string Shared(int state = 3) { return Essence(1).Replace(":41,", ":43,").Replace("\"_essenceState\":1", "\"_essenceState\":" + state); }

	/// <summary>An open invitation shows Accept and Reject (its card no collect or close badge): Accept sends acceptEventEssence and the accepted request and site replace it (the slot shows it under way); Reject sends rejectEventEssence and the request leaves, the slot waiting again.</summary>
	[Theory]
	[InlineData("Accept", "acceptEventEssence")]
	[InlineData("Reject", "rejectEventEssence")]
	public void AnswerAnInvitation(string button, string request)
	{
		OpenInvites(false, Shared(), ("content/eventEssence/" + request + ".json", "{\"_result\":0,\"_requestList\":[" + Request(true) + "],\"_essenceList\":[" + Shared() + "]}"));
		Assert.DoesNotContain("SanctumCardPosition/5/NoReward", Host.Show());
		Assert.DoesNotContain("SanctumCardPosition/5/RewardTouch", Host.Show());
		Play.Click("InviteSanctumList/5/Info/" + button);
		bool accept = button == "Accept";
		Assert.Equal(accept, Global.Instance._GameData.FindEventEssenceInviteRequest(5)?._isAccept == true);
		Assert.Equal(accept, Label("InviteSanctumList/5/Info/IngLabel") != null);
		Assert.Equal(!accept, GameObject.Find("InviteSanctumList").transform.Find("5/WatingInvite").gameObject.activeSelf);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>On an accepted site the card offers RewardTouch while the player has 30 to collect (getEventEssenceProduction: the items are applied and +30 plays on the list), or NoReward once all 5 runs are made with nothing left (closeInviteEventEssence: the site leaves the invitation).</summary>
	[Theory]
	[InlineData(30, 1)]
	[InlineData(0, 5)]
	public void CollectOrCloseAnInvitedSite(int toCollect, int made)
	{
		string site = Shared().Replace("\"_makeCount\":1", "\"_makeCount\":" + made).Replace("\"_remainCount\":1}", "\"_remainCount\":1,\"_getEssence\":" + toCollect + "}");
		OpenInvites(true, site, ("content/eventEssence/getEventEssenceProduction.json", "{\"_result\":0,\"_getEssence\":30,\"_itemList\":[{\"_idx\":1,\"_designId\":1,\"_count\":130}],\"_essenceData\":" + Shared() + "}"),
			("content/eventEssence/closeInviteEventEssence.json", "{\"_result\":0,\"_requestList\":[" + Request(true, 0) + "]}"));
		Play.Click("InviteSanctumList/5/Info/SanctumCardPosition/5/" + (toCollect > 0 ? "RewardTouch" : "NoReward"), 0.05f);
		if (toCollect > 0)
		{
			Assert.Equal(130, Global.Instance.GetInventory().GetItemFromItemId(1)._count);
			Assert.Equal("+30", Label("InviteSanctumList/Prefab_ExpeditionVisitorReward/Reward/Label"));
		}
		else Assert.Null(Global.Instance._GameData.FindEventEssenceInviteRequestData(43));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>The accepted site's card opens it by its state: Sanctum a shared one (state 3) in PopupInviteSanctum, NotOccupy a capturable one (state 2) in PopupInviteSanctumOccupy; in either Cancel asks first and Yes gives the invited site up (giveUpEventEssence): the invitation loses it and the view closes.</summary>
	[Theory]
	[InlineData(3, "Sanctum", PopupManager.PopupType.InviteSanctum)]
	[InlineData(2, "NotOccupy", PopupManager.PopupType.InviteSanctumOccupy)]
	public void GiveUpAnInvitedSite(int state, string button, PopupManager.PopupType popup)
	{
		OpenInvites(true, Shared(state), ("content/eventEssence/getEventEssenceDetail.json", Detail(1).Replace(":41,", ":43,").Replace("\"_essenceState\":1", "\"_essenceState\":" + state)),
			("content/eventEssence/giveUpEventEssence.json", "{\"_result\":0,\"_requestList\":[" + Request(true, 0) + "]}"));
		Play.Click("InviteSanctumList/5/Info/SanctumCardPosition/5/" + button);
		Assert.True(Host.Click(popup + "/Cancel"));
		Play.Click("Yes");
		Assert.Null(Global.Instance._GameData.FindEventEssenceInviteRequestData(43));
		Assert.Null(PopupManager.Instance.GetPopup(popup));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>The own shared site (state 3) opens PopupInviteSanctum; with a share free (users 1 and 7 of 3) Invite asks, Yes opens PopupFriends on its sanctum tab and a friend's SelectBattle sends requestEventEssence (sent); with all 3 shares taken Invite refuses at once.</summary>
	[Theory]
	[InlineData(false, "Invitation sent")]
	[InlineData(true, "No share left on this sanctum")]
	public void InviteAFriendToASite(bool full, string message)
	{
		string eighth = ",{\"_userId\":8,\"_slot\":2,\"_charIdx\":902,\"_charStat\":10,\"_remainCount\":1}";
		OpenSanctum(10, InState(3).Select(f => (f.Item1, full ? f.Item2 : f.Item2.Replace(eighth, ""))).Append(("content/friends/getFriendsList.json", "{\"_result\":0,\"_list\":[{\"_otherUserId\":9,\"_strCreateTime\":\"2026-01-02 00:00:00\"}],\"_leaderList\":[{\"_userId\":9,\"_userName\":\"Cy\",\"_honorPoint\":50,\"_strChangeTime\":\"2026-01-01 00:00:00\"}]}")).ToArray());
		Assert.True(Host.Click("InviteSanctum/Invite"));
		Assert.Equal(!full, Host.Click("Yes"));
		EngineLoop.RunSeconds(0.4f);
		Assert.Equal(!full, Host.Click("Friends/Btn/BattleFriendBtn/SelectBattle"));
		EngineLoop.RunSeconds(0.4f);
		Assert.Equal(message, Label("Prefab_InstanceMsg/Msg"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>With 30 to collect the own site on the map shows RewardTouch; it sends getEventEssenceProduction, whose items and emptied site are applied, and the badge goes.</summary>
	[Fact]
	public void CollectASanctumsProduction()
	{
		string ready = Essence(1).Replace("\"_charStat\":50,\"_remainCount\":1}", "\"_charStat\":50,\"_remainCount\":1,\"_getEssence\":30}");
		OpenSanctum(10, ("content/eventEssence/getEventEssence.json", "{\"_result\":0,\"_eventEssenceDataList\":[" + ready + "]}"), ("content/eventEssence/getEventEssenceDetail.json", Detail(1).Replace(Essence(1), ready)),
			("content/eventEssence/calcEventEssence.json", "{\"_result\":0,\"_essenceData\":" + ready + "}"),
			("content/eventEssence/getEventEssenceProduction.json", "{\"_result\":0,\"_getEssence\":30,\"_itemList\":[{\"_idx\":1,\"_designId\":1,\"_count\":130}],\"_essenceData\":" + Essence(1) + "}"));
		Play.Click("Area2/DungeonPosition/SanctumObj/RewardTouch");
		Assert.Equal(130, Global.Instance.GetInventory().GetItemFromItemId(1)._count);
		Assert.Equal(0, Global.Instance.GetInventory().GetEventEssence(41).GetEventEssenceUser(1)._getEssence);
		Assert.False(Host.Click("Area2/DungeonPosition/SanctumObj/RewardTouch"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>The login sends getInviteEventEssenceProduction: the collected items and the invited site it names are applied.</summary>
	[Fact]
	public void LoadInvitedSiteProductionAtLogin()
	{
		Play.Serve(("content/eventEssence/getInviteEventEssenceProduction.json", "{\"_result\":0,\"_getEssence\":30,\"_itemList\":[{\"_idx\":51,\"_designId\":51,\"_count\":7}],\"_essenceData\":" + Shared() + "}"));
		Play.StartGame();
		Assert.Equal(7, Global.Instance.GetInventory().GetItemFromItemId(51)._count);
		Assert.Equal(3, Global.Instance.GetInventory().GetEventEssence(43)._essenceState);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>On the own shared site (state 3) the player's card opens PopupEventSanctumCharacter on invite design 2: its need (5 produce) shows red against character 101's 2, no share is shown, and the yield a run is the invite balance formula over the 3 users: trunc((2 * 0.0001)^0.0001 * 360 * 3^0.0001 + 1) = 360.</summary>
	[Fact]
	public void PreviewASharedSiteCharacter()
	{
		OpenSanctum(10, InState(3));
		Play.Click("InviteSanctum/BottomInfo/3/Player1/CharacterCardPosition/SelectedCard");
		Assert.Equal("Shared sanctum", Label("EventSanctumCharacter/Title/Label"));
		Assert.Equal("Produce power, shared", Label("EventSanctumCharacter/EssenceInfo/SanctumTypeLabel"));
		Assert.Equal("[FF0000]Produce 5 needed[-]", Label("EventSanctumCharacter/EssenceInfo/LimitLabel"));
		Assert.Equal("360 a run", Label("EventSanctumCharacter/EssenceInfo/AmountLabel"));
		Assert.Null(Label("EventSanctumCharacter/EssenceInfo/ShareLabel"));
		Assert.Equal("360 for you a run", Label("EventSanctumCharacter/EssenceInfo/GainLabel"));
		Assert.Empty(EngineLoop.Errors);
	}
}
