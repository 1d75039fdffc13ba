using UnityEngine;
using Xunit;

/// <summary>
/// Fortresses of the other world: opened from their tile, then abandoned, helped by a
/// bought siege, or attacked stage by stage.
/// </summary>
public class FortressTests
{
	const string Popup = "PopupRoot/Popup_Fortress_Parent/Fortress/";

	static string Limit() { return ((long)(System.DateTime.UtcNow.AddHours(9).AddMinutes(150) - new System.DateTime(1970, 1, 1)).TotalMilliseconds).ToString(); }

	static string Fort(string extra = "")
	{
		return "{\"_fortIdx\":21,\"_fortId\":1,\"_worldId\":1,\"_cityId\":1,\"_tileIdx\":11,\"_tileId\":1,\"_stageLevel\":2,\"_state\":1,\"_timeLimitDouble\":" + Limit() + extra + "}";
	}

	static Transform Root() { return GameObject.Find("Root").transform; }

	/// <summary>Enters world 1 with fortress 21 on tile 1 and opens it from the tile.</summary>
	static void OpenFortress(params (string, string)[] replies)
	{
		var files = new System.Collections.Generic.List<(string, string)> {
			("content/otherworld/GetTile.json", OtherWorldTests.Tiles(",\"_fortIdx\":21,\"_fortId\":1,\"_fortLimitDouble\":" + Limit())),
			("content/otherworld/getFortress.json", "{\"_result\":0,\"_fortressDataList\":[" + Fort() + "]}") };
		files.AddRange(replies);
		OtherWorldTests.Enter(files.ToArray());
		Play.Click("Tile1/FortressObj/Fortress");
	}

	[Fact]
	public void CancelAbandonsTheFortressAndClosesItsPopup()
	{
		OpenFortress(("content/otherworld/cancelFortress.json", "{\"_result\":0,\"_tileData\":{\"_idx\":11,\"_worldId\":1,\"_cityId\":1,\"_tileId\":1,\"_state\":1}}"));
		Assert.True(Host.Click("Fortress/Cancel"));
		Play.Click("MsgBox_Two/Yes", 2);
		Assert.Null(Global.Instance.GetInventory().GetFortress(21));
		Assert.Null(PopupManager.Instance.GetPopupScript<PopupFortress>(PopupManager.PopupType.Fortress));
		Assert.Equal(0, Global.Instance.GetInventory().GetOtherWorldTile(1)._fortIdx);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void BoughtSiegeShowsTheSiegeInsteadOfTheBuyButton()
	{
		OpenFortress(("content/otherworld/setFortressSiegeState.json", "{\"_result\":0,\"_fortressData\":" + Fort(",\"_isSiege\":true") + "}"));
		Assert.True(Root().Find(Popup + "CatchMonsterBtn").gameObject.activeSelf);
		Assert.True(Host.Click("Fortress/CatchMonsterBtn"));
		Play.Click("BuySell/Ok", 2);
		Assert.True(Global.Instance.GetInventory().GetFortress(21)._isSiege);
		Assert.False(Root().Find(Popup + "CatchMonsterBtn").gameObject.activeSelf);
		Assert.True(Root().Find(Popup + "CatchMonsterUI").gameObject.activeSelf);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// A fortress stage (or its boss, in the boss popup) is fought with a registered character and
	/// the lord; the last stage ends the fortress, and back on the map its neutralization is
	/// announced (the notice clears the fortress id) before its rewards are shown.
	/// </summary>
	[Theory]
	[InlineData(false, 16, "OtherWorldBattle", "BattleStart")]
	[InlineData(true, 17, "OtherWorldBattle_Boss", "Occupy")]
	public void LastStageWonEndsTheFortressAndShowsItsRewards(bool boss, int battleType, string popup, string start)
	{
		WinLastStage(boss, battleType, popup, start, "");
		Assert.Equal(0, Global.Instance._GameData._fortressNeutralizationID);
		Assert.Equal(12000, Global.Instance._GameData._gold);
		Assert.Equal("11", Option.GetOption("BattleOtherWorldCharList1", ""));
		Assert.Equal(1, Root().Find("PopupRoot/Popup_FortressBattleReward_Parent/FortressBattleReward/Reward/Grid").childCount);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// Monsters caught in the won stage are shown back on the map before the rewards; Sell, confirmed,
	/// sells them all (sellMonster) and the rewards follow.
	/// </summary>
	[Fact]
	public void CaughtFortressMonstersAreSold()
	{
		WinLastStage(false, 16, "OtherWorldBattle", "BattleStart", ",\"_listMonData\":[{\"_idx\":41,\"_monsterId\":1301}]",
			("content/monster/sellMonster.json", "{\"_result\":0,\"_listData\":[41]}"));
		Assert.Equal(1, Root().Find("PopupRoot/Popup_FortressGetMonster_Parent/FortressGetMonster/Reward/Grid").childCount);
		Assert.NotNull(Global.Instance.GetInventory().GetMonsterData(41));
		Assert.True(Host.Click("FortressGetMonster/Sell"));
		Play.Click("BuySell/Ok", 2);
		Assert.Null(Global.Instance.GetInventory().GetMonsterData(41));
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.FortressGetMonster));
		Assert.NotNull(PopupManager.Instance.GetPopup(PopupManager.PopupType.FortressBattleReward));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// With the battle popup's skip box checked the stage's battle is not played: the result shows
	/// at once, the choice is kept for the next fortress battle, and the rewards follow on the map.
	/// </summary>
	[Fact]
	public void CheckedSkipShowsTheStagesResultAtOnce()
	{
		Option.SetOption(Option.OptionType.BattleSkip_Fortress, "0");
		PickForLastStage(false, 16, "OtherWorldBattle", "");
		Play.Click("BattleSkip/CheckBox");
		Play.Click("OtherWorldBattle/BattleStart", 5);
		Assert.Equal("Battle", EngineLoop.ActiveScene);
		Assert.Null(Root().Find("Prefab_BattleScene"));
		Assert.NotNull(PopupManager.Instance.GetPopup(PopupManager.PopupType.BattleResult));
		Assert.Equal("1", Option.GetOption(Option.OptionType.BattleSkip_Fortress, "0"));
		Play.Click("BattleResult/Close", 5);
		Assert.Equal(12000, Global.Instance._GameData._gold);
		Assert.NotNull(PopupManager.Instance.GetPopup(PopupManager.PopupType.FortressBattleReward));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>Wins the last stage (or boss) of fortress 21 with character 11 and returns to the map.</summary>
	static void WinLastStage(bool boss, int battleType, string popup, string start, string caught, params (string, string)[] replies)
	{
		PickForLastStage(boss, battleType, popup, caught, replies);
		Play.Click(popup + "/" + start, 20);
		Assert.Equal("Battle", EngineLoop.ActiveScene);
		Assert.Equal((Battle.BattleType)battleType, Global.Instance._battleData._battleType);
		Play.Click("BattleResult/Close", 5);
		Assert.Equal("OtherWorld", EngineLoop.ActiveScene);
	}

	/// <summary>Opens the last stage (or boss) of fortress 21 and picks character 11 in its battle popup.</summary>
	static void PickForLastStage(bool boss, int battleType, string popup, string caught, params (string, string)[] replies)
	{
		var files = new System.Collections.Generic.List<(string, string)> {
			("content/otherworld/getFortress.json", "{\"_result\":0,\"_fortressDataList\":[" + Fort(",\"_isBoss\":" + (boss ? "true" : "false") + ",\"_fortressMonsterList\":[{\"_monsterId\":1301,\"_monsterHp\":300}]") + "]}"),
			("content/character/getCharacter.json", "{\"_result\":0,\"_listData\":[{\"_idx\":11,\"_characterId\":1101,\"_grade\":1,\"_level\":1}]}"),
			("content/otherworld/getOtherTown.json", "{\"_result\":0,\"_worldId\":1,\"_cityId\":1,\"_lordData\":{\"_lordIdx\":3,\"_lordId\":1,\"_level\":1},\"_registrationData\":{\"_registrationIdx\":4,\"_registrationId\":1,\"_level\":1,\"_characterList\":[11]}}"),
			("content/otherworld/getRegistration.json", "{\"_result\":0,\"_registrationParam\":[{\"_worldId\":1,\"_cityId\":1,\"_registrationData\":{\"_registrationIdx\":4,\"_registrationId\":1,\"_level\":1,\"_characterList\":[11]}}]}"),
			("content/otherbattle/battleFortress.json", "{\"_result\":0,\"_battleType\":" + battleType + ",\"_win\":1,\"_player1\":1,\"_player2\":2,\"_startFightRandomSeed\":7,\"_worldId\":1,\"_tileId\":1,\"_fortressIdx\":21,\"_fortressId\":1,\"_gold\":12000,"
				+ "\"_rewardList\":[{\"_itemId\":2,\"_itemCount\":10}],\"_fortressData\":{\"_fortIdx\":21,\"_state\":2},\"_charIdxList\":[11],"
				+ "\"_initPlayer1ObjectList\":[{\"_slot\":0,\"_isPlayer1\":true,\"_curHp\":1000,\"_maxHp\":1000,\"_characterData\":{\"_idx\":11,\"_designId\":1101,\"_grade\":1,\"_level\":1}}],"
				+ "\"_initPlayer2ObjectList\":[{\"_slot\":0,\"_isPlayer1\":false,\"_curHp\":300,\"_maxHp\":300,\"_monsterData\":{\"_idx\":0,\"_designId\":1301}}]" + caught + "}") };
		files.AddRange(replies);
		OpenFortress(files.ToArray());
		Play.Click("Fortress/Occupy");
		Assert.Equal("Stage 2", Play.Label(popup + "/StageLabel"));
		Assert.True(Host.Click("ScrollView/Grid/0"));
	}
}
