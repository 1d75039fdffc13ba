using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>The guild base: the hall office, its level-up, facilities and their support.</summary>
public class GuildAgitTests
{
	/// <summary>Enters the own guild's base (level 101, 100 points) as its master, with the given files served.</summary>
	void EnterAgit(params (string, string)[] files)
	{
		Play.Serve(files.Concat(new[] { ("content/guild/getGuildId.json", "{\"_result\":0,\"_guildId\":5,\"_guildName\":\"Wolves\"}"),
			("content/guild/AgitGet.json", "{\"_result\":0,\"_position\":3,\"_data\":{\"_guildId\":5,\"_level\":101,\"_point\":100,\"_colorsLook\":1,\"_colorsPattern\":2,\"_colorsCOA\":3,\"_colorsCnt\":1},\"_dataGuild\":{\"_guildId\":5,\"_guildName\":\"Wolves\",\"_accumMedal\":1340}}") }).ToArray());
		Play.StartGame();
		Global.Instance._GameData._guildId = 5;
		Assert.True(Host.Click("Menus/Guild"));
		Play.Click("Agit", 3f);
		Assert.Equal("GuildAgit", EngineLoop.ActiveScene);
	}

	/// <summary>
	/// The hall office opens from the hall; its LevelUP shows the next level's cost (500 medals),
	/// whose LevelUP extends the base: the reply's level and medals are stored and shown.
	/// </summary>
	[Fact]
	public void MasterLevelsUpTheBase()
	{
		EnterAgit(("content/guild/AgitExtend.json", "{\"_result\":0,\"_data\":{\"_guildId\":5,\"_level\":102,\"_point\":100},\"_dataGuild\":{\"_guildId\":5,\"_guildName\":\"Wolves\",\"_accumMedal\":840}}"));
		Play.Click("GuildAgitFacility", 0.5f);
		Assert.Equal("Wolves", Label("GuildAgitOffice/GuildName/NameLabel"));
		Play.Click("GuildAgitOffice/LevelUP", 0.5f);
		Assert.Equal("3", Label("GuildAgitLevelUp/LevelUpInfo/TopInfo/Land/After"));
		Play.Click("GuildAgitLevelUp/LevelUP");
		Assert.Empty(EngineLoop.Errors);
		Assert.Equal(102, Global.Instance._GameData._agit._data._level);
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.GuildAgitLevelUp));
		Assert.Equal("840", Label("GuildAgitOffice/Medal/Count"));
		Assert.Equal("840", Label("AgitTopInfo/Medal/Count"));
	}

	/// <summary>The base's next level (102) costs 500 guild medals: the check passes from 500 accumulated medals on.</summary>
	[Theory]
	[InlineData(499, CheckConsume.eResult.result_require_Item)]
	[InlineData(500, CheckConsume.eResult.result_Completed)]
	public void LevelUpNeedsTheGuildsMedals(int medals, CheckConsume.eResult result)
	{
		Play.Serve();
		Play.StartGame();
		Global.Instance._GameData._agit._dataGuild._accumMedal = medals;
		CheckConsumeGuildAgitLevelUp check = new GameObject("ConsumeCondition").AddComponent<CheckConsumeGuildAgitLevelUp>();
		check.init(TableManager.Instance.GetTown(102), null);
		Assert.Equal(result, check.check());
	}

	/// <summary>
	/// The master taps an empty place of the base, picks the facility in the shop and constructs it:
	/// the built facility (under construction, 2 of 5 works: 20%) stands in that place and the medals are paid;
	/// a tap opens it with its equipment support.
	/// </summary>
	[Fact]
	public void MasterBuildsAFacilityOnAnEmptyPlace()
	{
		string built = "{\"_idx\":31,\"_guildId\":5,\"_facilityId\":1,\"_slot\":1,\"_workCnt\":2,\"_workMax\":5,\"_equipMax\":4,\"_timeLimitDouble\":" + Time(24) + "}";
		EnterAgit(("content/guild/AgitFacilityBuild.json", "{\"_result\":0,\"_data\":" + built + ",\"_dataGuild\":{\"_guildId\":5,\"_guildName\":\"Wolves\",\"_accumMedal\":1339}}"),
			("content/guild/AgitFacilityGet.json", "{\"_result\":0,\"_data\":" + built + "}"));
		Play.Click("FacilityPosition/1/Empty/Base/Select", 0.5f);
		Assert.Equal("AgitFacility 1", Label("GuildAgitFacilityShop/FacilityInfo/Name/Label"));
		Play.Click("GuildAgitFacilityShop/Construct");
		Assert.Empty(EngineLoop.Errors);
		Assert.Equal(1, Global.Instance._GameData._agit.GetFacilityCount(1));
		Assert.Equal("AgitFacility 1", Label("FacilityPosition/1/1/Name"));
		Assert.Equal("20%", Label("FacilityPosition/1/1/NowMaking/Progress/Label"));
		Assert.Equal("1,339", Label("AgitTopInfo/Medal/Count"));
		Play.Click("FacilityPosition/1/1");
		Assert.Empty(EngineLoop.Errors);
		Assert.Equal("0/4", Label("GuildAgitFacility/EquipmentSupport/CountLabel"));
	}

	/// <summary>
	/// The menu's Build opens the shop with no place chosen; Construct then offers the empty places of the base,
	/// and the tapped one (2) is where the facility is built.
	/// </summary>
	[Fact]
	public void MasterBuildsFromTheMenuOnAChosenPlace()
	{
		string built = "{\"_idx\":31,\"_guildId\":5,\"_facilityId\":1,\"_slot\":2,\"_workCnt\":2,\"_workMax\":5,\"_equipMax\":4,\"_timeLimitDouble\":" + Time(24) + "}";
		EnterAgit(("content/guild/AgitFacilityBuild.json", "{\"_result\":0,\"_data\":" + built + ",\"_dataGuild\":{\"_guildId\":5,\"_guildName\":\"Wolves\",\"_accumMedal\":1339}}"));
		Play.Click("AgitMenus/Build", 0.5f);
		Play.Click("GuildAgitFacilityShop/Construct", 0.5f);
		Play.Click("FacilityPosition/2/PosSelect/Base/Select");
		Assert.Empty(EngineLoop.Errors);
		Assert.Equal(1, Global.Instance._GameData._agit.GetFacility(2)._facilityId);
		Assert.Equal("AgitFacility 1", Label("FacilityPosition/2/2/Name"));
	}

	/// <summary>
	/// A facility's build progress: the work, equipment and material support, each as its share of
	/// the need weighted by AGIT_FACILITYBUILDRATE (0.5, 0.3, 0.2); materials count as their totals.
	/// </summary>
	[Theory]
	[InlineData(0, 0, 0, 0, 0f)]
	[InlineData(5, 0, 0, 0, 0.5f)]
	[InlineData(5, 4, 0, 0, 0.8f)]
	[InlineData(0, 0, 3, 7, 0.1f)]
	[InlineData(5, 4, 10, 10, 1f)]
	public void BuildProgressWeighsTheSupport(int work, int equip, int mat1, int mat2, float percent)
	{
		Play.Serve();
		Play.StartGame();
		AgitFacilityPramOutPutData data = new AgitFacilityPramOutPutData { _idx = 31, _slot = 1, _workCnt = work, _workMax = 5, _equipCnt = equip, _equipMax = 4 };
		data._matCnt.AddRange(new[] { mat1, mat2 });
		data._matMax.AddRange(new[] { 10, 10 });
		Global.Instance._GameData._agit.SetAgitInfo(data);
		Assert.Equal(percent, Global.Instance._GameData._agit.GetFacilityBuildPercent(1), 4);
	}

	/// <summary>
	/// The master picks another emblem look in the office's EmblemChange and pays its price (the
	/// second change: 100 medals) in the confirmation; the base keeps the reply's emblem and medals.
	/// </summary>
	[Fact]
	public void MasterChangesTheEmblem()
	{
		EnterAgit(("content/guild/AgitColorsChange.json", "{\"_result\":0,\"_data\":{\"_guildId\":5,\"_level\":101,\"_colorsLook\":4,\"_colorsPattern\":2,\"_colorsCOA\":3,\"_colorsCnt\":2},\"_dataGuild\":{\"_guildId\":5,\"_guildName\":\"Wolves\",\"_accumMedal\":1240}}"));
		Assert.True(Host.Click("GuildAgitFacility"));
		Play.Click("GuildAgitOffice/EmblemChange", 0.5f);
		Assert.Equal("100", Label("GuildAgitEmblemChange/Cost/Count"));
		Assert.True(Host.Click("LookChange/ItemScrollView/Grid/4/Image"));
		Play.Click("GuildAgitEmblemChange/OK", 0.5f);
		Play.Click("BuySell/Ok");
		Assert.Empty(EngineLoop.Errors);
		Assert.Equal(4, Global.Instance._GameData._agit._data._colorsLook);
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.GuildAgitEmblemChange));
		Assert.Equal("1,240", Label("AgitTopInfo/Medal/Count"));
	}

	/// <summary>Now on the server's clock (UTC+9) plus the given hours, in ms since 1970.</summary>
	static long Time(double hours) { return (long)(System.DateTime.UtcNow.AddHours(9 + hours) - new System.DateTime(1970, 1, 1)).TotalMilliseconds; }

	/// <summary>
	/// A facility under construction in place 1; its support counts and time limit (expired or not).
	/// </summary>
	static string Facility(double limitHours)
	{
		return "{\"_idx\":31,\"_guildId\":5,\"_facilityId\":2,\"_slot\":1,\"_workCnt\":5,\"_workMax\":5,\"_equipCnt\":1,\"_equipMax\":4,\"_matCnt\":[3,10],\"_matMax\":[10,10],\"_timeLimitDouble\":" + Time(limitHours) + "}";
	}

	/// <summary>
	/// Tapping a facility under construction opens it with its progress and support counts; the
	/// master removes it with Delete and the confirmation, and the place is empty again.
	/// </summary>
	[Fact]
	public void MasterOpensAndRemovesAFacility()
	{
		EnterAgit(("content/guild/AgitFacilityListGet.json", "{\"_result\":0,\"_data\":[" + Facility(24) + "]}"),
			("content/guild/AgitFacilityGet.json", "{\"_result\":0,\"_data\":" + Facility(24) + "}"));
		Play.Click("FacilityPosition/1/1");
		Assert.Equal("AgitFacility 1", Label("GuildAgitFacility/TopInfo/Label"));
		Assert.Equal("70%", Label("GuildAgitFacility/FacilityInfo/Point/Label"));
		Assert.Equal("1/4", Label("GuildAgitFacility/EquipmentSupport/CountLabel"));
		Assert.Equal("1/2", Label("GuildAgitFacility/MaterialSupport/CountLabel"));
		Assert.True(Host.Click("GuildAgitFacility/Delete"));
		Play.Click("Yes");
		Assert.Empty(EngineLoop.Errors);
		Assert.Equal(0, Global.Instance._GameData._agit.GetFacilityCount(-1));
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.GuildAgitFacility));
		Assert.NotNull(GameObject.Find("Root").transform.Find("Prefab_GuildAgitScene/BackgroundRoot/Agit/FacilityPosition/1/Empty"));
	}

	/// <summary>A facility past its time limit is removed when the master taps it, without opening it.</summary>
	[Fact]
	public void ExpiredFacilityIsRemovedOnTap()
	{
		EnterAgit(("content/guild/AgitFacilityListGet.json", "{\"_result\":0,\"_data\":[" + Facility(-1) + "]}"));
		Play.Click("FacilityPosition/1/1");
		Assert.Empty(EngineLoop.Errors);
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.GuildAgitFacility));
		Assert.Equal(0, Global.Instance._GameData._agit.GetFacilityCount(-1));
	}

	static string SupportRanking(string name, int point)
	{
		return "{\"_result\":0,\"_ranking\":[{\"_rank\":1,\"_userId\":7,\"_userName\":\"" + name + "\",\"_point\":" + point + "}]}";
	}

	/// <summary>Ranking lists this week's supporters of the base; the last-week tab asks for and lists the week before.</summary>
	[Fact]
	public void SupportRankingOfThisAndLastWeek()
	{
		EnterAgit(("content/rank/GetAgitFacilityBuildSupportRanking.json", SupportRanking("Ann", 1200)));
		PopupGuildFacilitySupportRanking.ResetUpdate();
		Play.Click("AgitMenus/Ranking");
		Assert.Equal("Ann", Label("ScrollView/Grid/SupportRankingPrefab/Name"));
		Assert.Equal("1,200 pt", Label("ScrollView/Grid/SupportRankingPrefab/Contribution"));
		Play.Serve(("content/rank/GetAgitFacilityBuildSupportRanking.json", SupportRanking("Bob", 300)));
		Play.Click("TabLastWeekRanking/Off");
		Assert.Empty(EngineLoop.Errors);
		Assert.Equal("Bob", Label("ScrollView/Grid/SupportRankingPrefab/Name"));
		Assert.True(GameObject.Find("Root").transform.Find("PopupRoot/Popup_GuildFacilitySupportRanking_Parent/GuildFacilitySupportRanking/TabLastWeekRanking/On").gameObject.activeSelf);
	}

	/// <summary>
	/// MaterialSupport's GoSupportBtn lists the facility's build items (3 of 10 given); LevelUP offers the owned
	/// materials of that grade and type, the divide popup stages all 6 owned (of the 7 still needed) and Fuel
	/// donates them: the reply's progress is shown and the materials leave the inventory.
	/// </summary>
	[Fact]
	public void MemberDonatesMaterials()
	{
		string after = Facility(24).Replace("[3,10]", "[9,10]");
		EnterAgit(("content/guild/AgitFacilityListGet.json", "{\"_result\":0,\"_data\":[" + Facility(24) + "]}"),
			("content/guild/AgitFacilityGet.json", "{\"_result\":0,\"_data\":" + Facility(24) + "}"),
			("content/item/getItem.json", "{\"_result\":0,\"_listData\":[{\"_idx\":41,\"_designId\":1201,\"_count\":6}]}"),
			("content/guild/AgitFacilityBuildSupport.json", "{\"_result\":0,\"_data\":" + after + ",\"_dataSupport\":{\"_lastSupportType\":3,\"_supportCnt\":1},\"_itemList\":[{\"_idx\":41,\"_designId\":1201,\"_count\":0}]}"));
		Play.Click("FacilityPosition/1/1");
		Play.Click("MaterialSupport/GoSupportBtn", 0.5f);
		Assert.Equal("3/10", Label("GuildFacilityMaterialSupport/ItemInfo/1/Count/Label"));
		Play.Click("ItemInfo/1/LevelUP", 0.5f);
		Assert.Equal("Supplied 3/10", Label("GuildAgitFuel/Info/TopLabel/RemainCountLabel"));
		Play.Click("ResourceList/Grid/Prefab_ItemCard", 0.5f);
		Play.Click("ItemDivide/OK", 0.5f);
		Assert.Equal("6/7", Label("GuildAgitFuel/Info/TopLabel/AmountLabel"));
		Play.Click("GuildAgitFuel/Fuel");
		Assert.Empty(EngineLoop.Errors);
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.GuildFacilityMaterialSupport));
		Assert.Equal("76%", Label("GuildAgitFacility/FacilityInfo/Point/Label"));
		Assert.Null(Global.Instance.GetInventory().GetItemFromItemId(1201));
	}

	/// <summary>
	/// In editor mode the master's tap on a facility opens its menu: move_circle and a tap on the free place 2
	/// move it there; flip_circle turns it around (direction 1, the icon mirrored).
	/// </summary>
	[Fact]
	public void MasterMovesAndFlipsAFacilityInEditorMode()
	{
		EnterAgit(("content/guild/AgitFacilityListGet.json", "{\"_result\":0,\"_data\":[" + Facility(24) + "]}"));
		Assert.True(Host.Click("EditorMode/Off"));
		Assert.True(Host.Click("FacilityPosition/1/1"));
		Assert.True(Host.Click("FacilityPosition/1/1/Menu/move_circle"));
		Play.Click("FacilityPosition/2/PosSelect/Base/Select");
		Assert.Empty(EngineLoop.Errors);
		Assert.Equal(31, Global.Instance._GameData._agit.GetFacility(2)._idx);
		Assert.Equal("AgitFacility 1", Label("FacilityPosition/2/2/Name"));
		Assert.True(Host.Click("FacilityPosition/2/2"));
		Play.Click("FacilityPosition/2/2/Menu/flip_circle");
		Assert.Empty(EngineLoop.Errors);
		Assert.Equal(1, Global.Instance._GameData._agit.GetFacility(2)._direction);
		Assert.Equal(UIBasicSprite.Flip.Horizontally, GameObject.Find("Root").transform.Find("Prefab_GuildAgitScene/BackgroundRoot/Agit/FacilityPosition/2/2/Icon").GetComponent<UISprite>().flip);
	}

	/// <summary>
	/// Buff counts and lists the skills of the base's active facilities (facility 1: skill 2) and describes the first.
	/// The active facility (24 h left) is not taken for expired: no Delete mark, and the master's tap opens it.
	/// </summary>
	[Fact]
	public void BuffListShowsTheActiveFacilitiesSkills()
	{
		string active = "{\"_idx\":31,\"_guildId\":5,\"_facilityId\":1,\"_slot\":1,\"_isActive\":true,\"_timeActiveDouble\":" + Time(24) + "}";
		EnterAgit(("content/guild/AgitFacilityListGet.json", "{\"_result\":0,\"_data\":[" + active + "]}"), ("content/guild/AgitFacilityGet.json", "{\"_result\":0,\"_data\":" + active + "}"));
		Assert.False(GameObject.Find("Root").transform.Find("Prefab_GuildAgitScene/BackgroundRoot/Agit/FacilityPosition/1/1/Delete").gameObject.activeSelf);
		Play.Click("FacilityPosition/1/1");
		Assert.Equal(1, Global.Instance._GameData._agit.GetFacilityCount(-1));
		Play.Click("GuildAgitFacility/Close", 0.5f);
		Assert.Equal("1", Label("AgitTopInfo/Buff/Label"));
		Play.Click("AgitTopInfo/Buff", 0.5f);
		Assert.Empty(EngineLoop.Errors);
		Assert.Equal("0", GameObject.Find("Root").transform.Find("PopupRoot/Popup_GuildAgitBuffList_Parent/GuildAgitBuffList/Info/SkillList/Grid").GetChild(0).name);
		Assert.Equal("skill fightFunctionDescription", Label("GuildAgitBuffList/Info/Skill/SkillDesc"));
	}

	/// <summary>
	/// CharacterSupport's GoSupportBtn lists the characters; the chosen one (stats over the need) is sent to work
	/// after Setting and the confirmation (its cooldown shown): the reply's work count is shown and the character
	/// is kept busy for the facility.
	/// </summary>
	[Fact]
	public void MemberSendsACharacterToWork()
	{
		string before = Facility(24).Replace("\"_workCnt\":5", "\"_workCnt\":2");
		EnterAgit(("content/guild/AgitFacilityListGet.json", "{\"_result\":0,\"_data\":[" + before + "]}"),
			("content/guild/AgitFacilityGet.json", "{\"_result\":0,\"_data\":" + before + "}"),
			("content/character/getCharacter.json", "{\"_result\":0,\"_listData\":[{\"_idx\":11,\"_characterId\":1302,\"_grade\":1,\"_level\":1}]}"),
			("content/guild/AgitFacilityBuildSupport.json", "{\"_result\":0,\"_data\":" + before.Replace("\"_workCnt\":2", "\"_workCnt\":3") + ",\"_dataSupport\":{\"_charIdx\":11,\"_lastSupportType\":1,\"_supportCnt\":1,\"_timeSupportDouble\":" + Time(1) + "}}"));
		Play.Click("FacilityPosition/1/1");
		Play.Click("CharacterSupport/GoSupportBtn", 0.5f);
		Assert.True(Host.Click("CharacterList/ScrollView/Col/0/0"));
		Play.Click("GuildAgitFacilityCharacter/Setting", 0.5f);
		Assert.Equal("Rest 1 min (1)", Label("GuildAgitFacilityConfirm/Msg"));
		Play.Click("GuildAgitFacilityConfirm/Yes");
		Assert.Empty(EngineLoop.Errors);
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.GuildAgitFacilityCharacter));
		Assert.Equal(11, Global.Instance._GameData._agit._facilityBuildSupporterCharacterList[31]);
		Assert.Equal("3/5", Label("GuildAgitFacility/CharacterSupport/CountLabel"));
	}

	/// <summary>
	/// EquipmentSupport's GoSupportBtn lists the owned equipment of the facility's grade and type, the first
	/// chosen; Sell_Auction and the confirmation donate it: the reply's count is shown, the item leaves the bag.
	/// </summary>
	[Fact]
	public void MemberDonatesEquipment()
	{
		EnterAgit(("content/guild/AgitFacilityListGet.json", "{\"_result\":0,\"_data\":[" + Facility(24) + "]}"),
			("content/guild/AgitFacilityGet.json", "{\"_result\":0,\"_data\":" + Facility(24) + "}"),
			("content/item/getItem.json", "{\"_result\":0,\"_listData\":[{\"_idx\":61,\"_designId\":1203,\"_count\":1}]}"),
			("content/guild/AgitFacilityBuildSupport.json", "{\"_result\":0,\"_data\":" + Facility(24).Replace("\"_equipCnt\":1", "\"_equipCnt\":2") + ",\"_dataSupport\":{\"_lastSupportType\":2,\"_supportCnt\":1},\"_itemList\":[{\"_idx\":61,\"_designId\":1203,\"_count\":0}]}"));
		Play.Click("FacilityPosition/1/1");
		Play.Click("EquipmentSupport/GoSupportBtn", 0.5f);
		Play.Click("ItemInfo/Sell_Auction", 0.5f);
		Assert.Equal("Rest 1 min", Label("GuildAgitFacilityConfirm/Msg"));
		Play.Click("GuildAgitFacilityConfirm/Yes");
		Assert.Empty(EngineLoop.Errors);
		Assert.Equal("2/4", Label("GuildAgitFacility/EquipmentSupport/CountLabel"));
		Assert.Null(Global.Instance.GetInventory().GetItemFromItemId(1203));
	}
}
