using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using UnityEngine;
using Xunit;

/// <summary>
/// The battle engine and its battle types: WWWBattleLoader replays a server reply that the test gives (battle
/// type, seed, each side's monsters) on the shipped design tables with the test's own rows laid over.
/// </summary>
public class BattleTests : IDisposable
{
	readonly string _shipped = EngineLoop.ResourcesRoot;

	public void Dispose()
	{
		EngineLoop.Reset();
		EngineLoop.ResourcesRoot = _shipped;
	}

	// Monsters: 11 strong (type 7), 12 weak (type 8), 14 weak with defence, 15 strong and always critical (seed rows hold
	// 5000), 16 idle (never moves), 13 an idle field boss. All melee, size 40, reach 30, one hit a second.
	const string Unit = "level='10' honorLevel='1' attackType='1' attackSpeed='1' attackDistance='30' criticalDamage='15000' monsterSize='40'";
	static readonly string Monsters =
		"<Row index='11' hp='1000' attack='200' moveSpeed='100' type='7' " + Unit + "/>" +
		"<Row index='12' hp='300' attack='20' moveSpeed='100' type='8' " + Unit + "/>" +
		"<Row index='13' hp='300' attack='20' moveSpeed='0' isBoss='4' " + Unit + "/>" +
		"<Row index='14' hp='300' attack='20' moveSpeed='100' defense='1000' " + Unit + "/>" +
		"<Row index='15' hp='1000' attack='200' moveSpeed='100' criticalChance='10000' " + Unit + "/>" +
		"<Row index='16' hp='300' attack='20' moveSpeed='0' " + Unit + "/>";

	// The engine's own defaults for the defence formula, and stats taken at face value.
	const string Config =
		"<Row name='HP_BALANCE' value='1'/><Row name='ATTACK_BALANCE' value='1'/><Row name='DEFENSE_BALANCE' value='1'/>" +
		"<Row name='DEFENCE_MIN' value='0.01'/><Row name='DEFENCE_MAX' value='0.95'/><Row name='DEFENCE_DEFAULTMIN' value='0'/><Row name='DEFENCE_DEFAULTMAX' value='0.7'/>" +
		"<Row name='DEFENCE_LEVELBALANCE' value='5'/><Row name='DEFENCE_GAPBALANCE' value='0.02'/><Row name='DEFENCE_LEVELMIN' value='-0.6'/><Row name='DEFENCE_LEVELMAX' value='0.6'/>" +
		"<Row name='DEFENCE_RANGEBALANCE' value='2500'/><Row name='DEFENCE_CURVEBALANCE' value='1.05'/>" +
		"<Row name='DEFENCE_ENCHANTBALANCE' value='-1'/><Row name='DEFENCE_ENCHANTGAPBALANCE' value='0.05'/><Row name='DEFENCE_ENCHANTMIN' value='-0.15'/><Row name='DEFENCE_ENCHANTMAX' value='0.15'/>" +
		"<Row name='DEFENCE_ITEMENCHANTBALANCE' value='1'/><Row name='DEFENCE_ITEMENCHANTGAPBALANCE' value='0.03'/><Row name='DEFENCE_ITEMENCHANTMIN' value='-0.15'/><Row name='DEFENCE_ITEMENCHANTMAX' value='0.15'/>" +
		"<Row name='DEFENCE_ITEMATTRIBUTEBALANCE' value='1'/><Row name='DEFENCE_ITEMATTRIBUTEGAPBALANCE' value='0.02'/><Row name='DEFENCE_ITEMATTRIBUTEMIN' value='-0.1'/><Row name='DEFENCE_ITEMATTRIBUTEMAX' value='0.1'/>" +
		"<Row name='DEFENCE_HONORBALANCE' value='1'/><Row name='DEFENCE_HONORGAPBALANCE' value='0.03'/><Row name='DEFENCE_HONORMIN' value='-0.15'/><Row name='DEFENCE_HONORMAX' value='0.15'/>";

	static string Seeds()
	{
		StringBuilder rows = new StringBuilder();
		for (int i = 0; i <= 1000; i++)
		{
			rows.Append("<Row index='" + i + "'");
			for (int c = 1; c <= 10; c++) rows.Append(" character" + c + "='5000'");
			rows.Append("/>");
		}
		return rows.ToString();
	}

	/// <summary>
	/// The shipped design tables with the test's rows laid over (a row replaces the shipped one with the same
	/// first attribute), read by TableManager's own loaders as the login does.
	/// </summary>
	static void LoadTables(params (string table, string rows)[] tables)
	{
		string root = Path.Combine(Path.GetTempPath(), "battle-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.Combine(root, "XML"));
		foreach (string file in Directory.GetFiles(Path.Combine(EngineLoop.ResourcesRoot, "XML")))
			File.Copy(file, Path.Combine(root, "XML", Path.GetFileName(file)));
		List<(string, string)> all = new List<(string, string)> { ("monster", Monsters), ("gameConfig", Config), ("fightRandomSeed", Seeds()) };
		all.AddRange(tables);
		foreach ((string table, string rows) in all)
		{
			string path = Path.Combine(root, "XML", table + ".xml");
			XmlDocument doc = new XmlDocument();
			doc.Load(path);
			XmlDocument add = new XmlDocument();
			add.LoadXml("<Root>" + rows + "</Root>");
			foreach (XmlElement row in add.DocumentElement.ChildNodes)
			{
				XmlAttribute key = row.Attributes[0];
				foreach (XmlNode old in doc.DocumentElement.SelectNodes("Row[@" + key.Name + "='" + key.Value + "']"))
					doc.DocumentElement.RemoveChild(old);
				doc.DocumentElement.AppendChild(doc.ImportNode(row, true));
			}
			doc.Save(path);
		}
		EngineLoop.Reset();
		Debug.unityLogger.logEnabled = false;
		EngineLoop.ResourcesRoot = root;
		TableManager.Instance.InitData();
		foreach (TableManager.TableLoadDelegate load in TableManager.Instance.GetTableLoadList())
			for (IEnumerator e = load(); e.MoveNext();) { }
		TableManager.Instance.TableLoadEnd();
	}

	/// <summary>The server's reply to a battle request: type, seed, result, actions, each side's monsters (design, HP).</summary>
	static BattleSimulationParamOutput Reply(Battle.BattleType type, byte win, (int design, int hp)[] side1, (int design, int hp)[] side2, int actions = 0)
	{
		BattleSimulationParamOutput reply = new BattleSimulationParamOutput();
		reply._battleType = type;
		reply._startFightRandomSeed = 7;
		reply._win = win;
		reply._player1 = 1;
		reply._player2 = side2[0].design;
		reply._player1Obj = new BattlePlayer();
		reply._player2Obj = new BattlePlayer();
		reply._listData = new List<BattleActionFormat>();
		for (int i = 0; i < actions; i++) reply._listData.Add(new BattleActionFormat());
		reply._listDataCount = actions;
		reply._initPlayer1ObjectList = Units(side1);
		reply._initPlayer2ObjectList = Units(side2);
		return reply;
	}

	static List<BattleObject> Units((int design, int hp)[] side)
	{
		List<BattleObject> list = new List<BattleObject>();
		for (int i = 0; i < side.Length; i++)
			list.Add(new BattleObject { _slot = (byte)i, _curHp = side[i].hp, _monsterData = new Monster { _designId = side[i].design } });
		return list;
	}

	/// <summary>
	/// WWWBattleLoader replays the reply as it does once the battle request is answered; the battle data then holds
	/// the replay's actions. The replay's winner is the server's unless the loader reported a different one.
	/// </summary>
	static (List<BattleActionFormat> actions, int winner) Replay(BattleSimulationParamOutput reply)
	{
		WWWCheckBattle.www = null;
		Global.Instance._battleData = reply;
		new GameObject("Loader").AddComponent<WWWBattleLoader>().SetServerData();
		int winner = WWWCheckBattle.www == null ? reply._win : WWWCheckBattle.www._inputParam._winClient;
		return (Global.Instance._battleData._listData, winner);
	}

	/// <summary>Damage of each attack in the replay, as "time side damage" (side 1 or 2 attacking; '*' marks a critical).</summary>
	static List<string> Hits(List<BattleActionFormat> actions)
	{
		return actions.FindAll(a => a._type1 == (int)BattleActionFormat.ACTION_TYPE_1.ACTION_TYPE_1_ATTACK)
			.ConvertAll(a => a._time + " " + (a._actionObject._isPlayer1 ? 1 : 2) + " " + a._objectList[0]._changeHpAmount + (a._value2 == 1 ? "*" : ""));
	}

	// Each new battle class, as WWWBattleLoader creates it for its type. All but the guild boss battle
	// refuse a replay without actions (the defender fell before the fight): the loader then keeps the server's
	// own actions and reports nothing. The guild boss battle starts anyway, so its empty replay replaces the
	// server's and the different winner is reported.
	[Theory]
	[InlineData(Battle.BattleType.Battle_Catch_Monster, false)]
	[InlineData(Battle.BattleType.Battle_DungeonEventAttacked, false)]
	[InlineData(Battle.BattleType.Battle_Expedition, false)]
	[InlineData(Battle.BattleType.Battle_NewBossMonster, true)]
	[InlineData(Battle.BattleType.Battle_DimensionTower, false)]
	[InlineData(Battle.BattleType.Battle_DimensionFragment, false)]
	[InlineData(Battle.BattleType.Battle_DimensionCube, false)]
	[InlineData(Battle.BattleType.Battle_CoercionCancelOccupyDungeon, false)]
	[InlineData(Battle.BattleType.Battle_Other_Fortress, false)]
	[InlineData(Battle.BattleType.Battle_Other_Fortress_Boss, false)]
	public void LoaderReplaysEachBattleTypeOnlyWhenItsClassStarts(Battle.BattleType type, bool starts)
	{
		LoadTables();

		(List<BattleActionFormat> actions, int winner) = Replay(Reply(type, 2, new[] { (11, 1000) }, new[] { (12, 0) }, actions: 3));

		Assert.Equal(starts ? 0 : 3, actions.Count);
		Assert.Equal(starts ? 1 : 2, winner);
		Assert.Equal(starts ? CheckBattleParamInput.eType.missResult : (CheckBattleParamInput.eType?)null, WWWCheckBattle.www?._inputParam._type);
	}

	// A duel on seed 7. Both close in (100 a second from the field's ends) and strike at 3.4 s, one blow a
	// second (200 less the 1 % least defence); the weak unit falls to the second blow at 4.4 s, striking back once
	// more as it falls.
	[Fact]
	public void DuelIsFoughtBlowByBlowUntilOneSideFalls()
	{
		LoadTables();

		(List<BattleActionFormat> actions, int winner) = Replay(Reply(Battle.BattleType.Battle_Expedition, 1, new[] { (11, 1000) }, new[] { (12, 300) }));

		Assert.Equal(new[] { "3.4 1 198", "3.4 2 20", "4.4 1 198", "4.4 2 20" }, Hits(actions));
		Assert.Equal(1, winner);
		Assert.Equal(4.5m, Global.Instance._battleData._time);
		Assert.Null(WWWCheckBattle.www);
	}

	// The first blow each way. Defence takes at least 1 % off (200 -> 198); defence 1000 takes
	// 1000 / (1000 + 2500 - 1000^1.05) = 47.9 % off; a critical (chance above the seed row's 5000) deals critical
	// damage 15000 = x1.5; an advantage row of the attacker's monster type over the defender's adds its damage
	// value 5000 (+50 %) and takes its decline value 5000 (-50 %) off the blows coming back.
	[Theory]
	[InlineData(11, 12, "", "3.4 1 198|3.4 2 20")]
	[InlineData(11, 14, "", "3.4 1 104|3.4 2 20")]
	[InlineData(15, 12, "", "3.4 1 297*|3.4 2 20")]
	[InlineData(11, 12, "<Row id='1' strongType='3' strongValue='7' weakType='3' weakValue='8' damageValue='5000' declineValue='5000'/>", "3.4 1 297|3.4 2 10")]
	public void BlowsFollowDefenceCriticalAndAdvantage(int attacker, int defender, string advantage, string firstBlows)
	{
		LoadTables(("advantage", advantage));

		(List<BattleActionFormat> actions, int winner) = Replay(Reply(Battle.BattleType.Battle_Expedition, 1, new[] { (attacker, 1000) }, new[] { (defender, 300) }));

		Assert.Equal(firstBlows, string.Join("|", Hits(actions).GetRange(0, 2)));
		Assert.Equal(1, winner);
	}

	// Sides that never meet (idle units) are judged at the 90 s limit on their HP left: more HP wins, a
	// tie goes to the defender except in PVP (a draw); in fortress, guild boss and field boss battles the attacker
	// loses while the defender stands.
	[Theory]
	[InlineData(Battle.BattleType.Battle_Expedition, 16, 300, 200, 1)]
	[InlineData(Battle.BattleType.Battle_Expedition, 16, 200, 300, 2)]
	[InlineData(Battle.BattleType.Battle_Expedition, 16, 300, 300, 2)]
	[InlineData(Battle.BattleType.Battle_PVP, 16, 300, 300, 0)]
	[InlineData(Battle.BattleType.Battle_Other_Fortress, 16, 300, 200, 2)]
	[InlineData(Battle.BattleType.Battle_Other_Fortress_Boss, 16, 300, 200, 2)]
	[InlineData(Battle.BattleType.Battle_NewBossMonster, 16, 300, 200, 2)]
	[InlineData(Battle.BattleType.Battle_Catch_Monster, 16, 300, 200, 1)]
	[InlineData(Battle.BattleType.Battle_Catch_Monster, 13, 300, 200, 2)]
	public void TimeLimitJudgesByHpAndBattleType(Battle.BattleType type, int defender, int hp1, int hp2, int expected)
	{
		LoadTables();

		(List<BattleActionFormat> actions, int winner) = Replay(Reply(type, 0, new[] { (16, hp1) }, new[] { (defender, hp2) }));

		Assert.Equal(expected, winner);
		Assert.Empty(Hits(actions));
		Assert.Equal(90m, Global.Instance._battleData._time);
	}

	// Each new battle class set up by its own Initialize (its battle type picks the defender's lineup:
	// from the monster, dungeon, dimension, fragment or cube row the defender id names, or the units given) and
	// played to the end: the strong unit wins, and the class's reward is the honor row of its type (10 for a win);
	// none for the guild boss (its class grants none) nor the dungeon event attack (its type weighs no defender).
	[Theory]
	[InlineData("BattleCatchMonster", 12, false, 10)]
	[InlineData("BattleDungeonEventAttacked", 2, true, 0)]
	[InlineData("BattleExpedition", 5, true, 10)]
	[InlineData("BattleNewBossMonster", 12, false, 0)]
	[InlineData("BattleDimensionTower", 5, false, 10)]
	[InlineData("BattleDimensionFragment", 5, false, 10)]
	[InlineData("BattleDimensionCube", 5, false, 10)]
	[InlineData("BattleCoercionCancelOccupyDungeon", 5, false, 10)]
	[InlineData("BattleFortress", 2, true, 10)]
	[InlineData("BattleFortressBoss", 2, true, 10)]
	public void EachBattleClassBuildsItsDefenderAndGrantsItsHonor(string name, int defender, bool unitsGiven, int honor)
	{
		StringBuilder honorRows = new StringBuilder();
		foreach (Battle.BattleType type in Enum.GetValues(typeof(Battle.BattleType)))
			honorRows.Append("<Row index='" + (200 + (int)type) + "' type='" + (int)type + "' pointGapMin='-10' pointGapMax='10' getPoint='10'/>");
		LoadTables(("honorPoint", honorRows.ToString()), ("dungeon", "<Row index='5' honorLevel='1' defaultMonster='12'/>"),
			("dimension", "<Row id='5' monster='12'/>"), ("fragment", "<Row id='5' type='9' stage='1' monster1='12'/>"), ("cube", "<Row id='5' monsterID='12'/>"));
		Battle battle = (Battle)Activator.CreateInstance(typeof(Battle).Assembly.GetType(name));
		battle._startFightRandomSeed = 7;
		battle._player1._battleObjectList.Add(new BattleObject { _data = new Monster { _designId = 11 } });
		if (unitsGiven)
			battle._player2._battleObjectList.Add(new BattleObject { _data = new Monster { _designId = 12 } });

		Assert.True(battle.Initialize(1, "Player", 0, 0, 0, 0, defender, "Defender"));
		Assert.True(battle.Start());

		Assert.Equal(12, Assert.Single(battle._initPlayer2ObjectList)._data._designId);
		Assert.Equal(1, battle._player1._win);
		Assert.Equal(honor, battle._player1._battleReward._getHonorPoint);
	}

	// Unit 17 (as 11) starts with an increase_heal buff of 5000 on itself, and its blow is a vampire skill
	// healing it by the damage dealt: 198 and half as much again.
	[Fact]
	public void IncreaseHealBuffAddsToTheVampireHeal()
	{
		LoadTables(("monster", "<Row index='17' hp='1000' attack='200' moveSpeed='100' skill1='901' skill2='902' " + Unit + "/>"),
			("skill", "<Row index='901' level='1' battleType='0' activeCondition='0' activeConditionValue='0' condition='0' conditionValue='0' activeCount='1' fightFunction='901'/>" +
				"<Row index='902' level='1' battleType='0' activeCondition='0' activeConditionValue='0' condition='0' conditionValue='0' attackSpeedOn='1' fightFunction='902'/>"),
			("fightFunction", "<Row index='901' type='4' targetTeam='1' targetCount='1' targetPriority='4' value='41,0,100,0,5000,0'/>" +
				"<Row index='902' type='7' targetTeam='0' targetCount='1' targetPriority='0' isAttackDistance='1' value='10000,10000,0'/>"));

		List<BattleActionFormat> actions = Replay(Reply(Battle.BattleType.Battle_Expedition, 1, new[] { (17, 500) }, new[] { (12, 300) })).actions;

		Assert.Equal(297, actions.Find(a => a._value1 == 902)._value3);
	}

	// Unit 18 (as 12) starts with a shield of its attack (20) and halves the blows of fight type 1: the 198 blow of
	// unit 17 (as 11, of fight type 1) is cut by the shield to 178, then halved to 89.
	[Fact]
	public void FightTypeReductionAppliesToDamageLeftByTheShield()
	{
		LoadTables(("monster", "<Row index='17' hp='1000' attack='200' moveSpeed='100' fightType='1' " + Unit + "/>" +
				"<Row index='18' hp='300' attack='20' moveSpeed='100' skill1='901' " + Unit + "/>"),
			("skill", "<Row index='901' level='1' battleType='0' activeCondition='0' activeConditionValue='0' condition='0' conditionValue='0' activeCount='1' fightFunction='901'/>"),
			("fightFunction", "<Row index='901' type='4' targetTeam='1' targetCount='1' targetPriority='4' value='33,0,100,0,5000,0,21,0,100,0,10000,0'/>"));

		List<BattleActionFormat> actions = Replay(Reply(Battle.BattleType.Battle_Expedition, 1, new[] { (17, 1000) }, new[] { (18, 300) })).actions;

		Assert.Equal("3.4 1 89", Hits(actions).Find(h => h.StartsWith("3.4 1")));
	}
}
