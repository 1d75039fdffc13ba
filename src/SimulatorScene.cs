/*
 * Loads the common game tables and then the simulator tables, pits every stored party matching
 * against every other in headless battles, and writes the outcomes to two XML files. InitScene
 * starts the coroutine chain LoadTable then LoadSimulatorTable, whose delayed TableLoadEnd sets
 * _tableLoad and unlocks the button handler. The Simulator button opens an input popup, and
 * Simulator(playCount) clears the shared result collections and runs StartSimulator.
 * StartSimulator fights each unordered party pair playCount times, filling per-match records in
 * _simulatorResult and per-party totals in _simulatorResultStatistics. EndSimulator is invoked
 * afterwards; it saves both XML files and clears _isSimulator so the buttons respond again.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;

public class SimulatorScene : SceneBase
{
	/// <summary>
	/// Set only by TableLoadEnd. While it is false, Message ignores every button, ReLoad included.
	/// </summary>
	private bool        _tableLoad;
	/// <summary>
	/// True from Simulator until EndSimulator runs, and Message ignores buttons for that whole
	/// span.
	/// </summary>
	private bool        _isSimulator;
	/// <summary>
	/// Number of battles fought per matchup in StartSimulator; EndSimulator resets it to 0.
	/// </summary>
	private int         _playCount;

	private string                                      _xmlFilePath = string.Empty;
	/// <summary>
	/// One entry per simulated party pair, in the order the pairs were fought; these become the
	/// MatchData rows of SimulatorResult.xml.
	/// </summary>
	private List<SimulatorResultData>                   _simulatorResult = new List<SimulatorResultData>();
	/// <summary>
	/// Per-party totals keyed by party id, summed over every matchup of that party, whether it
	/// played home or target.
	/// </summary>
	private Dictionary<int, SimulatorResultStatisticsData> _simulatorResultStatistics = new Dictionary<int, SimulatorResultStatisticsData>();
	/// <summary>
	/// Party id pairs already scheduled in the current run; CheckExistMatch both reads and extends
	/// it, so each pair is fought once.
	/// </summary>
	private List<SimulatorMatchingCheckData>            _simulatorMatchingCheckList = new List<SimulatorMatchingCheckData>();

	public override void InitScene()
	{
		InitSceneStart();

		// Results go under the project's data folder, and SaveResult creates this directory if it
		// is missing.
		_xmlFilePath = UnityEngine.Application.dataPath + "/Simulator/Result/";

		// The Message handler is given here by name as a string, not as a delegate.
		SceneDirector.BuildButtonMessage(_root, this, "Message");

		SceneDirector.Instance.InitSceneDirector();
		SoundManager.Instance.LoadSound();

        TableManager.Instance.LoadCommonLanguage();
		TableManager.Instance.InitData();

        SimulatorTableManager.Instance.InitData();

        // Table loading runs as a coroutine, so InitScene returns and InitSceneEnd runs before any
        // table is loaded; _tableLoad signals when loading is done.
        StartCoroutine(LoadTable());
		
		InitSceneEnd();
	}

    //-------------------------------------------------------------------------------------------------------
    private IEnumerator LoadTable()
    {
        Log("Start Table Load");

        yield return new WaitForEndOfFrame();

        // Each delegate yields a coroutine, and awaiting them one by one loads the tables strictly
        // in list order.
        List<TableManager.TableLoadDelegate> tableLoadList = TableManager.Instance.GetTableLoadList();
        foreach (TableManager.TableLoadDelegate del in tableLoadList)
        {
            yield return StartCoroutine(del());
        }

        Log("Table Load Complete");

        yield return new WaitForEndOfFrame();

        // Simulator tables start loading only after all common tables have finished.
        yield return StartCoroutine(LoadSimulatorTable());
    }

    //-------------------------------------------------------------------------------------------------------
    private IEnumerator LoadSimulatorTable()
    {
        Log("Start Simulator Data Load");

        yield return new WaitForEndOfFrame();

        List<TableManager.TableLoadDelegate> simulatorTableLoadList = SimulatorTableManager.Instance.GetTableLoadList();
        foreach (TableManager.TableLoadDelegate del in simulatorTableLoadList)
        {
            yield return StartCoroutine(del());
        }

		// Invoke calls TableLoadEnd by name after 0.1 s, so this string must match the method
		// name. ReLoad also reaches TableLoadEnd through this line.
		Invoke("TableLoadEnd", 0.1f);

        yield return null;
    }

	//-------------------------------------------------------------------------------------------------------
	private void TableLoadEnd()
	{
        // Both managers are finalized, and Global is re-initialized, on the first load and again
        // after every ReLoad.
        TableManager.Instance.TableLoadEnd();
        SimulatorTableManager.Instance.TableLoadEnd();
        Global.Instance.Init();

		_tableLoad = true;

        Log("Complete Simulator Initialize !!");
	}

    //-------------------------------------------------------------------------------------------------------
	public override void EnterScene()
	{
		EnterSceneStart();
		
		EnterSceneEnd();
	}

	//-------------------------------------------------------------------------------------------------------
	private void Message(UIButton btn)
	{
		// Buttons do nothing until tables finish loading and for the whole of a simulation run.
		if(_tableLoad == false)
			return;

		if(_isSimulator == true)
			return;

		// Buttons are told apart by their GameObject name, so scene objects must be named exactly
		// "Simulator" or "ReLoad"; any other name does nothing.
		if(btn.gameObject.name.Equals("Simulator"))
		{
		    PopupSimulatorInput popup = PopupManager.Instance.Show<PopupSimulatorInput>(PopupManager.PopupType.SimulatorInput, Define.PopupAnimation.Open, true);
		    popup.InitPopup();
		}
		else if(btn.gameObject.name.Equals("ReLoad"))
		{
		    // Clearing the flag locks out the buttons until the reload's TableLoadEnd sets it
		    // again. Only simulator tables are reloaded, not the common ones.
		    _tableLoad = false;
		    StartCoroutine(LoadSimulatorTable());
		}
	}

    //-------------------------------------------------------------------------------------------------------
    private void Log(string log)
    {
        // Timestamps are UTC shifted forward by nine hours, not the machine's local time.
        UnityEngine.Debug.Log(DateTime.UtcNow.AddHours(9).ToString() + "  " + log);
    }

    //-------------------------------------------------------------------------------------------------------
	public void Simulator(int playCount)
	{
		Log("Start Simulator playCount - " + playCount);

		// Simulator does not check _isSimulator itself. It clears all three collections, so
		// results of an earlier run are discarded, and SaveResult later overwrites the output
		// files.
		_simulatorResult.Clear();
		_simulatorResultStatistics.Clear();
		_simulatorMatchingCheckList.Clear();

		_isSimulator = true;
		_playCount = playCount;

		StartCoroutine(StartSimulator());
	}

	//-------------------------------------------------------------------------------------------------------
	private IEnumerator StartSimulator()
	{
		Log("Begin ---------------------------");
		
		BattlePvpTest       battleSimulation = null;

		SimulatorParty      simulatorPartyHome = null;
		SimulatorParty      simulatorPartyTarget = null;

		AliveObject         aliveObj = null;

		// Every ordered pair of matchings is visited, and CheckExistMatch drops the reverse of a
		// pair already seen. With matchings A, B and C the fights are A-B, A-C and B-C, and the
		// first-listed party plays home.
		Dictionary<int, SimulatorMatching>			matchingList = SimulatorTableManager.Instance.GetSimulatorMatchingList();
		// Counts simulated pairs from 1. Skipped pairs do not advance it, so MatchID values run 1,
		// 2, 3 without gaps.
		long  matchIdx = 1;

		foreach(KeyValuePair<int, SimulatorMatching> simulatorMatchingHome in matchingList)
		{
			foreach(KeyValuePair<int, SimulatorMatching> simulatorMatchingTarget in matchingList)
			{
				// A matching never fights itself. Pairs are compared by dictionary key here but by
				// party id in CheckExistMatch.
				if(simulatorMatchingHome.Key == simulatorMatchingTarget.Key)
					continue;

				// CheckExistMatch records the pair before the party lookups below, so a pair whose
				// party is missing is still marked as done.
				if(CheckExistMatch(simulatorMatchingHome.Value, simulatorMatchingTarget.Value) == true)
					continue;

				simulatorPartyHome = SimulatorTableManager.Instance.GetSimulatorParty(simulatorMatchingHome.Value._partyId);
				simulatorPartyTarget = SimulatorTableManager.Instance.GetSimulatorParty(simulatorMatchingTarget.Value._partyId);

				// break leaves only the inner loop: the remaining targets for this home matching
				// are skipped and the next home matching starts.
				if(simulatorPartyHome == null || simulatorPartyTarget == null)
					break;

				SimulatorResultData resultData = new SimulatorResultData();
				_simulatorResult.Add(resultData);

				resultData._matchIdx = matchIdx;
				resultData._homeResult._partyID = simulatorMatchingHome.Value._partyId;
				resultData._targetResult._partyID = simulatorMatchingTarget.Value._partyId;
				
				// The _logName values become the slot columns of the XML rows; they are captured
				// once per pair, not once per battle.
				foreach(SimulatorPartyInfo info in simulatorPartyHome._slot)
				{
					resultData._homeResult._partySlotList.Add(info._logName);
				}
				
				foreach(SimulatorPartyInfo info in simulatorPartyTarget._slot)
				{
					resultData._targetResult._partySlotList.Add(info._logName);
				}

				// All battles run synchronously inside this coroutine with no yield, so the whole
				// simulation completes within a single frame.
				for(int i = 0; i < _playCount; i++)
				{
					// A fresh battle and fresh units are built on every iteration, so no battle
					// object is reused between runs of the same pair.
					battleSimulation = new BattlePvpTest();

					foreach(SimulatorPartyInfo homePartyInfo in simulatorPartyHome._slot)
					{
						BattleObject battleObject = new BattleObject();
						if(homePartyInfo._isMonster == true)
						{
							// _isMonster decides whether the slot's _id is looked up as a monster
							// setting or as a character setting.
							aliveObj = MakeMonster( SimulatorTableManager.Instance.GetSimulatorMonsterSetting(homePartyInfo._id) );
						}
						else
						{
							aliveObj = MakeCharacter( SimulatorTableManager.Instance.GetSimulatorCharacterSetting(homePartyInfo._id) );
						}
						battleObject._data = aliveObj;

						// Home units go to player 1 and target units to player 2, in slot order.
						battleSimulation.getPlayer1()._battleObjectList.Add(battleObject);
					}
					
					foreach(SimulatorPartyInfo targetPartyInfo in simulatorPartyTarget._slot)
					{
						BattleObject battleObject = new BattleObject();
						if(targetPartyInfo._isMonster == true)
						{
							aliveObj = MakeMonster( SimulatorTableManager.Instance.GetSimulatorMonsterSetting(targetPartyInfo._id) );
						}
						else
						{
							aliveObj = MakeCharacter( SimulatorTableManager.Instance.GetSimulatorCharacterSetting(targetPartyInfo._id) );
						}
						battleObject._data = aliveObj;
						
						battleSimulation.getPlayer2()._battleObjectList.Add(battleObject);
					}

					battleSimulation.Initialize(0,
					                            string.Empty,
					                            0,
					                            0,
					                            0,
					                            0,
					                            0,
					                            string.Empty,
					                            0,
					                            0,
					                            0,
					                            0,
					                            0,
					                            0,
					                            0,
					                            0);

					// A battle whose Start returns false is skipped and counted nowhere, so a
					// pair's win, lose and draw counts can sum to less than _playCount.
					if(battleSimulation.Start() == false)
						continue;

					// _win is read from player 1's side: 0 is a draw, 1 a home win and 2 a home
					// loss, and the target gets the mirror result. Any other value is counted
					// nowhere.
					if(battleSimulation.getPlayer1()._win == 0)
					{
						resultData._homeResult._drawCount++;
						resultData._targetResult._drawCount++;

						// The statistics codes follow _win (0 draw, 1 win, 2 lose) and are applied
						// to each party from its own point of view.
						AddResultStatistics(simulatorPartyHome, 0);
						AddResultStatistics(simulatorPartyTarget, 0);
					}
					else if(battleSimulation.getPlayer1()._win == 1)
					{
						resultData._homeResult._winCount++;
						resultData._targetResult._loseCount++;

						AddResultStatistics(simulatorPartyHome, 1);
						AddResultStatistics(simulatorPartyTarget, 2);
					}
					else if(battleSimulation.getPlayer1()._win == 2)
					{
						resultData._homeResult._loseCount++;
						resultData._targetResult._winCount++;

						AddResultStatistics(simulatorPartyHome, 2);
						AddResultStatistics(simulatorPartyTarget, 1);
					}
				}

				matchIdx++;
				battleSimulation = null;
			}
		}

		Log("End ---------------------------");

        // EndSimulator is invoked by name 0.2 s later, and until then _isSimulator stays true and
        // the buttons stay blocked.
        Invoke("EndSimulator", 0.2f);

		yield return null;
	}

	//-------------------------------------------------------------------------------------------------------
	public void EndSimulator()
	{
		// Results are written before _isSimulator is cleared.
		SaveResult();

		_isSimulator = false;
		_playCount = 0;
	}

	//-------------------------------------------------------------------------------------------------------
	public void AddResultStatistics(SimulatorParty party, byte result)
	{
		SimulatorResultStatisticsData statisticsData = null;
		// Creates the party's totals the first time the party is seen, copying its slot log names,
		// then bumps the counter for result 0 (draw), 1 (win) or 2 (lose). Any other value creates
		// the entry but counts nothing.
		if(_simulatorResultStatistics.TryGetValue(party._partyId, out statisticsData) == false)
		{
			statisticsData = new SimulatorResultStatisticsData();
			statisticsData._partyId = party._partyId;

			foreach(SimulatorPartyInfo info in party._slot)
			{
				statisticsData._partySlotList.Add(info._logName);
			}

			_simulatorResultStatistics.Add(statisticsData._partyId, statisticsData);
		}

		if(result == 0)
		{
			statisticsData._drawCount++;
		}
		else if(result == 1)
		{
			statisticsData._winCount++;
		}
		else if(result == 2)
		{
			statisticsData._loseCount++;
		}
	}

	//-------------------------------------------------------------------------------------------------------
	private bool CheckExistMatch(SimulatorMatching a, SimulatorMatching b)
	{
		// Pairs match in either order, so (3, 5) also blocks (5, 3). The search is linear and
		// every new pair is appended, so the total cost grows quadratically with the number of
		// matchings.
		foreach(SimulatorMatchingCheckData checkData in _simulatorMatchingCheckList)
		{
			if(checkData._partyId1 == a._partyId && checkData._partyId2 == b._partyId)
				return true;
		
			if(checkData._partyId2 == a._partyId && checkData._partyId1 == b._partyId)
				return true;
		}

		// Reached only for an unseen pair. The pair is recorded as a side effect, so a second call
		// with the same pair returns true.
		SimulatorMatchingCheckData newData = new SimulatorMatchingCheckData();
		newData._partyId1 = a._partyId;
		newData._partyId2 = b._partyId;
		_simulatorMatchingCheckList.Add(newData);

		return false;
	}

	//-------------------------------------------------------------------------------------------------------
	private Character MakeCharacter(SimulatorCharacterSetting setting)
	{
		// Turns a simulator setting into a Character, with _isLock always forced to false.
		Character charObj = new Character();

		charObj._idx = setting._idx;
		charObj._designId = setting._designId;
		charObj._grade = setting._grade;
		charObj._level = setting._level;
		charObj._enchantLevel = setting._enchant;
		charObj._isLock = false;
		charObj._honorVestiture0 = setting._honorVestiture0;
		charObj._honorVestiture1 = setting._honorVestiture1;
		charObj._honorVestiture2 = setting._honorVestiture2;
		charObj._honorVestiture3 = setting._honorVestiture3;
		charObj._honorVestiture4 = setting._honorVestiture4;
		charObj._honorVestiture5 = setting._honorVestiture5;

		// Equipment fills _itemSlot1 to _itemSlot5 in list order. Items beyond the fifth are
		// dropped, and slots without an item are left unset.
		int slotIndex = 1;
		Item item = null;
		foreach(SimulatorItemSetting itemSetting in setting._equipItemList)
		{
			item = new Item();
			item._designId = itemSetting._designId;
			// Every equipped item is a single piece with _isCondition true and _isAttribution
			// false, whatever the setting says.
			item._count = 1;
			item._enchantLevel = itemSetting._enchant;
			item._magicId = itemSetting._magicId;
			item._magicClientId = itemSetting._magicClientId;
			item._isCondition = true;
			item._isAttribution = false;

			if(slotIndex == 1)
			{
				charObj._itemSlot1 = item;
			}
			else if(slotIndex == 2)
			{
				charObj._itemSlot2 = item;
			}
			else if(slotIndex == 3)
			{
				charObj._itemSlot3 = item;
			}
			else if(slotIndex == 4)
			{
				charObj._itemSlot4 = item;
			}
			else if(slotIndex == 5)
			{
				charObj._itemSlot5 = item;
			}

			slotIndex++;
		}

		// Skill levels map by index onto skills 1 to 5. Entries past index 4 are ignored, and
		// missing entries leave the field at its default.
		for(int i = 0; i < setting._skillLevel.Count; ++i)
		{
			if(i == 0)
			{
				charObj._skill1EnchantLevel = setting._skillLevel[i];
			}
			else if(i == 1)
			{
				charObj._skill2EnchantLevel = setting._skillLevel[i];
			}
			else if(i == 2)
			{
				charObj._skill3EnchantLevel = setting._skillLevel[i];
			}
			else if(i == 3)
			{
				charObj._skill4EnchantLevel = setting._skillLevel[i];
			}
			else if(i == 4)
			{
				charObj._skill5EnchantLevel = setting._skillLevel[i];
			}
		}

		return charObj;
	}

	//-------------------------------------------------------------------------------------------------------
	private Monster MakeMonster(SimulatorMonsterSetting setting)
	{
		// Monsters get fixed values: condition 1, count 1, and a first-met time of UTC plus nine
		// hours at build time.
		Monster monsterObj = new Monster();

		monsterObj._idx = setting._idx;
		monsterObj._designId = setting._designId;
		monsterObj._enchantLevel = setting._enchant;
		monsterObj._conditionId = 1;
		monsterObj._firstmetTime = DateTime.UtcNow.AddHours(9);
		monsterObj._firstmetTimeDouble = 1.0;
		monsterObj._count = 1;

		// Same index-to-skill mapping as MakeCharacter; at most five levels are used.
		for(int i = 0; i < setting._skillLevel.Count; ++i)
		{
			if(i == 0)
			{
				monsterObj._skill1EnchantLevel = setting._skillLevel[i];
			}
			else if(i == 1)
			{
				monsterObj._skill2EnchantLevel = setting._skillLevel[i];
			}
			else if(i == 2)
			{
				monsterObj._skill3EnchantLevel = setting._skillLevel[i];
			}
			else if(i == 3)
			{
				monsterObj._skill4EnchantLevel = setting._skillLevel[i];
			}
			else if(i == 4)
			{
				monsterObj._skill5EnchantLevel = setting._skillLevel[i];
			}
		}

		return monsterObj;
	}

	//-------------------------------------------------------------------------------------------------------
	private void SaveResult()
	{
		// The result folder is created on demand, so the first save also works when the folder
		// does not exist yet.
		DirectoryInfo tempDir = new DirectoryInfo(_xmlFilePath);
		if(tempDir.Exists == false)
		{
			tempDir.Create();
		}

		// The file name is fixed, so each run overwrites the previous results.
		string xmlFile = _xmlFilePath + "SimulatorResult.xml";

		XmlDocument doc = new XmlDocument();
		XmlElement root = doc.CreateElement("Root");
		doc.AppendChild(root);
		
		foreach(SimulatorResultData resultData in _simulatorResult)
		{
			XmlElement el = doc.CreateElement("MatchData");
			el.SetAttribute("MatchID", resultData._matchIdx.ToString());

			// Home and target attributes share one MatchData element and are told apart by their
			// Home or Target prefixes.
			AddAttributeResultData(el, resultData._homeResult, true);
			AddAttributeResultData(el, resultData._targetResult, false);

			root.AppendChild(el);
		}

		doc.Save(xmlFile);

		// Statistics are written only here, right after the match file.
		SaveResultStatistics();
	}

	//-------------------------------------------------------------------------------------------------------
	private void AddAttributeResultData(XmlElement resultElement, SimulatorResult resultData, bool isHome)
	{
		// Writes the party id, eight slot columns and the win, lose and draw counts, all prefixed
		// Home or Target. For example, a home party of three gets HomeSLOT1 to HomeSLOT3 filled
		// with log names and HomeSLOT4 to HomeSLOT8 set to "-".
		resultElement.SetAttribute(isHome ? "Home" : "Target", resultData._partyID.ToString());

		// The column count is fixed at eight, so slots past the eighth are not written.
		for(int i = 0; i < 8; ++i)
		{
			if(i >= resultData._partySlotList.Count)
			{
				resultElement.SetAttribute(isHome ? "HomeSLOT" + (i + 1) : "TargetSLOT" + (i + 1), "-");
			}
			else
			{
				resultElement.SetAttribute(isHome ? "HomeSLOT" + (i + 1) : "TargetSLOT" + (i + 1), resultData._partySlotList[i]);
			}
		}
		
		resultElement.SetAttribute(isHome ? "HomeWin" : "TargetWin", resultData._winCount.ToString());
		resultElement.SetAttribute(isHome ? "HomeLose" : "TargetLose", resultData._loseCount.ToString());
		resultElement.SetAttribute(isHome ? "HomeDraw" : "TargetDraw", resultData._drawCount.ToString());
	}

	//-------------------------------------------------------------------------------------------------------
	private void SaveResultStatistics()
	{
		// The list comes back sorted by win rate, so rank is just the list position starting at 1.
		// Tied rates get consecutive ranks in no guaranteed order.
		List<SimulatorResultStatisticsData> statisticsList = CalcSimulatorResultStatisticsData();
		string xmlFile = _xmlFilePath + "SimulatorResultStatistics.xml";
		
		XmlDocument doc = new XmlDocument();
		XmlElement root = doc.CreateElement("Root");
		doc.AppendChild(root);
		
		int rank = 1;
		foreach(SimulatorResultStatisticsData statisticData in statisticsList)
		{
			XmlElement el = doc.CreateElement("MatchData");
			el.SetAttribute("Rank", rank.ToString());
			el.SetAttribute("Party", statisticData._partyId.ToString());
			// Win rate is written with two decimals; for example 0.6 becomes 0.60.
			el.SetAttribute("WinRate", string.Format("{0:F2}", statisticData._winRate));
			
			for(int i = 0; i < 8; ++i)
			{
				if(i >= statisticData._partySlotList.Count)
				{
					el.SetAttribute("SLOT" + (i + 1), "-");
				}
				else
				{
					el.SetAttribute("SLOT" + (i + 1), statisticData._partySlotList[i]);
				}
			}

			el.SetAttribute("Win", statisticData._winCount.ToString());
			el.SetAttribute("Lose", statisticData._loseCount.ToString());
			el.SetAttribute("Draw", statisticData._drawCount.ToString());
			el.SetAttribute("Sum", statisticData._sumCount.ToString());
			
			root.AppendChild(el);
			
			rank++;
		}
		
		doc.Save(xmlFile);
	}

	//-------------------------------------------------------------------------------------------------------
	public List<SimulatorResultStatisticsData> CalcSimulatorResultStatisticsData()
	{
		List<SimulatorResultStatisticsData> sortList = new List<SimulatorResultStatisticsData>();
		// This also writes _sumCount and _winRate back into the stored objects, so those fields
		// are only valid after this call.
		foreach(SimulatorResultStatisticsData data in _simulatorResultStatistics.Values)
		{
			sortList.Add(data);
			
			data._sumCount = data._winCount + data._loseCount + data._drawCount;
			// Example: 3 wins, 1 loss and 1 draw give a sum of 5 and a rate of 0.6, so draws count
			// in the denominator. Entries made by the simulation always have a sum of at least 1.
			data._winRate = (float)data._winCount / data._sumCount;
		}

		sortList.Sort(delegate(SimulatorResultStatisticsData x, SimulatorResultStatisticsData y) 
        {
			// Comparing y with x sorts the highest win rate first.
			return y._winRate.CompareTo(x._winRate);
        }
		);

		return sortList;
	}

	//-------------------------------------------------------------------------------------------------------
	public override void InitSceneStart()
	{
		base.InitSceneStart();
	}

	//-------------------------------------------------------------------------------------------------------
	public override void InitSceneEnd()
	{
		base.InitSceneEnd();
	}

	//-------------------------------------------------------------------------------------------------------
	public override void EnterSceneStart()
	{
		base.EnterSceneStart();
	}

	//-------------------------------------------------------------------------------------------------------
	public override void EnterSceneEnd()
	{		
		base.EnterSceneEnd();
	}
}
