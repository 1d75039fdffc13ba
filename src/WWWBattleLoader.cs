/*
 * Prepares the data for a battle scene and checks a client replay against what the server sent.
 * Init works out the battle type, either from the exact class of Global.Instance._battleWWWData or
 * from Global.Instance._battleData. For the two test types, Init runs the whole fight on the
 * client through CalcBattle and SetOwnerObject. When loading ends, CompletedLoad either rebuilds
 * the server's battle with SetServerData or copies the client result with SetClientData.
 * SetServerData may replace the load list with a WWWServerBattle request and may create a
 * WWWCheckBattle report; isAddtionServerBattle makes the first choice and counts each yes in
 * Global.Instance._invalidBattleCount.
 */
using UnityEngine;
using System.Collections.Generic;

public class WWWBattleLoader : WWWLoader {

    /// <summary>
    /// Battle type for this load, set in Init; it picks the path taken by Init, CalcBattle and
    /// CompletedLoad.
    /// </summary>
    private Battle.BattleType _battleType;
    /// <summary>
    /// Result of the last client simulation. It is written only when CalcBattle reaches its end,
    /// and SetClientData copies it into Global.Instance._battleData.
    /// </summary>
    private BattleSimulationParamOutput _clientOutput;

    public WWWBattleLoader()
    {
    }

    /// <summary>
    /// Puts this loader into WebConnector.Instance._WWWLoader, skipping the add when the list
    /// already holds it so the entry is never duplicated.
    /// </summary>
    private void Awake()
    {
        if (!WebConnector.Instance._WWWLoader.Contains(this))
        {
            WebConnector.Instance._WWWLoader.Add(this);
        }
    }

    /// <summary>
    /// Server battle types skip CalcBattle because the || short-circuits. Any other type runs
    /// CalcBattle, which returns true only for Battle_PVP_TEST and Battle_Other_TEST when their
    /// fight starts. If neither holds, no load starts and the CheckNet popup path runs instead.
    /// </summary>
    public override void Init()
    {
        setRetryMaxCount(0);

        // A request object stored in Global takes priority; the type is read from the stored
        // battle output only when there is none.
        if (null != Global.Instance._battleWWWData)
        {
            setBattleType();
        }
        else
        {
            _battleType = Global.Instance._battleData._battleType;
        }

        bool isCalcBattle = Battle.isServerBattle(_battleType);
        bool isCalc = isCalcBattle || CalcBattle();

        // Reached when the type is not a server battle and CalcBattle returned false, for example
        // for any type other than the two test types that isServerBattle rejects.
        if (!isCalc)
        {
            PopupCheckNet popupCheckNet = PopupManager.Instance.GetPopupScript<PopupCheckNet>(PopupManager.PopupType.CheckNet);
            // If a CheckNet popup already exists in ChangeScene_Block or ChangeScene_Time, Init
            // returns without showing another popup and without calling base.Init.
            if (null != popupCheckNet)
            {
                if (popupCheckNet.getState() == PopupCheckNet.eState.ChangeScene_Block)
                {
                    return;
                }
                else if (popupCheckNet.getState() == PopupCheckNet.eState.ChangeScene_Time)
                {
                    return;
                }
            }

            // Opens the CheckNet popup in the ChangeScene state. base.Init is not called on this
            // path, so nothing is loaded.
            popupCheckNet = PopupManager.Instance.Show<PopupCheckNet>(PopupManager.PopupType.CheckNet, Define.PopupAnimation.Open, true);
            popupCheckNet.InitPopup(PopupCheckNet.eState.ChangeScene, null, string.Empty, 0, 3, string.Empty, WWWErrorCode.CODE.NONE);
        }
        else
        {
            // For these three types the load list is not refilled here, so base.Init runs with
            // whatever _LoadDataList already holds. Every other type, including the
            // client-calculated test types, loads Global.Instance._battleWWWData.
            if (!_battleType.Equals(Battle.BattleType.Battle_NewBossMonster) &&
                !_battleType.Equals(Battle.BattleType.Battle_Occupy_Essence) &&
                !_battleType.Equals(Battle.BattleType.Battle_Occupy_EventEssence))
            {//wwwserver battle 데이터는 서버 동기화 후 실행할것.
                AddData();
            }
            base.Init();
        }
    }

    /// <summary>
    /// Makes the battle request kept in Global.Instance._battleWWWData the only entry of the load
    /// list.
    /// </summary>
    public override void AddData()
    {
        _LoadDataList.Clear();

        // 서버 데이터
        _LoadDataList.Add(Global.Instance._battleWWWData);
    }

	/// <summary>
	/// Second completion hook; it appends the server's extra list data through
	/// SetServerBattleListData.
	/// </summary>
	public override void CompletedLoad2()
	{
		SetServerBattleListData();
	}

    /// <summary>
    /// Creates a WWWServerBattle request for the current battle output and stores it as
    /// Global.Instance._battleWWWDataByValidation. It then makes that request the only entry of the
    /// load list, dropping whatever AddData put there. SetServerData calls this when
    /// isAddtionServerBattle returns true.
    /// </summary>
    private void RequireServerBattle()
    {
		WWWServerBattle www = WebConnector.Instance.Add<WWWServerBattle>();
		www._inputParam._battleData = Global.Instance._battleData;

		Global.Instance._battleWWWDataByValidation = www;

        _LoadDataList.Clear();
        _LoadDataList.Add(Global.Instance._battleWWWDataByValidation);
    }

    /// <summary>
    /// Chooses how Global.Instance._battleData is finished once loading is done: server types are
    /// replayed and checked, other types take the client result from CalcBattle. With
    /// WWWBattleTest._isOnlyServerData set, neither runs and the data stays as received.
    /// </summary>
    public override void CompletedLoad()
    {
		if(WWWBattleTest._isOnlyServerData)
		{
			return;
		}	

        if (Battle.isServerBattle(_battleType))
        {
            SetServerData();
        }
        else
        {
            SetClientData();
        }
    }

    /// <summary>
    /// Maps the exact runtime class of Global.Instance._battleWWWData to a battle type; the typeof
    /// equality never matches a subclass. If no branch matches, _battleType keeps its previous
    /// value. Both cube request classes map to Battle_DimensionCube.
    /// </summary>
    private void setBattleType()
    {
        if (typeof(WWWBattleNewBossMonster) == Global.Instance._battleWWWData.GetType())
        {
            _battleType = Battle.BattleType.Battle_NewBossMonster;
        }
        else if (typeof(WWWBattleCatchMonster) == Global.Instance._battleWWWData.GetType())
        {
            _battleType = Battle.BattleType.Battle_Catch_Monster;
        }
        else if (typeof(WWWBattleDungeonEventAttacked) == Global.Instance._battleWWWData.GetType())
        {
            _battleType = Battle.BattleType.Battle_DungeonEventAttacked;
        }
        else if (typeof(WWWBattleExpedition) == Global.Instance._battleWWWData.GetType())
        {
            _battleType = Battle.BattleType.Battle_Expedition;
        }
        else if (typeof(WWWBattleOccupyDungeon) == Global.Instance._battleWWWData.GetType())
        {
            _battleType = Battle.BattleType.Battle_Occupy_Dungeon;
        }
        else if (typeof(WWWBattleOccupyEssence) == Global.Instance._battleWWWData.GetType())
        {
            _battleType = Battle.BattleType.Battle_Occupy_Essence;
        }
        else if (typeof(WWWBattleOpenRegion) == Global.Instance._battleWWWData.GetType())
        {
            _battleType = Battle.BattleType.Battle_Open_Region;
        }
        else if (typeof(WWWBattlePvp) == Global.Instance._battleWWWData.GetType())
        {
            _battleType = Battle.BattleType.Battle_PVP;
        }        
        else if (typeof(WWWBattlePvpFriendShip) == Global.Instance._battleWWWData.GetType())
        {
            _battleType = Battle.BattleType.Battle_PVP_FriendShip;
        }
        // WWWBattleTest
        else if( typeof(WWWBattleTest) == Global.Instance._battleWWWData.GetType() )
        {
            _battleType = Battle.BattleType.Battle_PVP_TEST;
        }
        // WWWBattleOtherWorldTest
        else if( typeof(WWWBattleOtherWorldTest) == Global.Instance._battleWWWData.GetType() )
        {
            _battleType = Battle.BattleType.Battle_Other_TEST;
        }
        // WWWBattleDimension
        else if( typeof(WWWBattleDimension) == Global.Instance._battleWWWData.GetType() )
        {
            _battleType = Battle.BattleType.Battle_DimensionTower;
        }
        // WWWBattleDimensionFragment
        else if( typeof(WWWBattleDimensionFragment) == Global.Instance._battleWWWData.GetType() )
        {
            _battleType = Battle.BattleType.Battle_DimensionFragment;
        }
        // WWWBattleDimensionCube
        else if( typeof(WWWBattleDimensionCube) == Global.Instance._battleWWWData.GetType() )
        {
            _battleType = Battle.BattleType.Battle_DimensionCube;
        }
        // WWWBattleDimensionEventCube
        else if( typeof(WWWBattleDimensionEventCube) == Global.Instance._battleWWWData.GetType() )
        {
            _battleType = Battle.BattleType.Battle_DimensionCube;
        }
        else if( typeof(WWWBattleCoercionCancelOccupyDungeon) == Global.Instance._battleWWWData.GetType() )
        {
            _battleType = Battle.BattleType.Battle_CoercionCancelOccupyDungeon;
        }
        else if( typeof(WWWBattleOtherOpenRegion) == Global.Instance._battleWWWData.GetType() )
        {
            _battleType = Battle.BattleType.Battle_Other_Open_Region;
        }
        else if( typeof(WWWBattleFortress) == Global.Instance._battleWWWData.GetType() )
        {
            // The type comes from the request's own input param, so SetServerData needs a case for
            // whatever value that param holds.
            WWWBattleFortress battleWWW = Global.Instance._battleWWWData as WWWBattleFortress;
            _battleType = battleWWW._inputParam._battleType;
        }                    
        else if( typeof(WWWBattleOccupyEventEssence) == Global.Instance._battleWWWData.GetType() )
        {
            _battleType = Battle.BattleType.Battle_Occupy_EventEssence;
        }
    }

    /// <summary>
    /// Runs the fight on the client for Battle_PVP_TEST and Battle_Other_TEST, and returns false
    /// for every other type or when Start fails. It runs once, or 100 times when
    /// WWWBattleTest._isBattle100 is set, building a fresh Battle and param each round. Only the
    /// last round's battle and param feed _clientOutput and the param fields written at the end;
    /// earlier rounds count only toward the tallies.
    /// </summary>
    public bool CalcBattle()
    {
		int calcBattleCount = 1;
		if(WWWBattleTest._isBattle100)
		{
			calcBattleCount = 100;
		}

		int player1WinCount = 0;
		int player2WinCount = 0;
		int drawWinCount = 0;

		Battle battle = null;
		BattleSimulationParamInput param = null;
		for(int i=0; i<calcBattleCount; i++)
		{
			battle = null;
			param = null;
			
	        switch (_battleType)
	        {
	            case Battle.BattleType.Battle_PVP_TEST:
					{
						// Player1 gets the user's units through SetOwnerObject. Player2 is filled
						// from _charIdxList2 and then _monIdxList2 of the same test param, each
						// entry looked up in the owner's inventory and copied with Copy().
						param = ((WWWBattleTest)Global.Instance._battleWWWData)._inputParam;
						battle = new BattlePvpTest();
						SetOwnerObject(battle, param);
							
						foreach (long idx in (param as BattleTestParamInput)._charIdxList2)
				        {
				            BattleObject battleObject = new BattleObject();
				            
				            Character characterData = Global.Instance._GameData._inventory.GetCharacterDataOnlyOwner(idx).Copy();
				            battleObject._data = characterData;
				            battle.getPlayer2()._battleObjectList.Add(battleObject);
				        }

				        foreach (long idx in (param as BattleTestParamInput)._monIdxList2)
				        {
				            BattleObject battleObject = new BattleObject();
				            
				            Monster monsterData = Global.Instance._GameData._inventory.GetMonsterDataOnlyOwner(idx).Copy();
				            battleObject._data = monsterData;
				            battle.getPlayer2()._battleObjectList.Add(battleObject);
				        }

						battle.Initialize(0, string.Empty, 0, 0, 0, 0, 0, string.Empty, 0, 0, 0, 0,  0,  0,  0,  0);
					}
					break;
	            // Same steps as the PVP test case, but with BattleOtherTest and
	            // BattleOtherWorldTestParamInput; for this battle class SetOwnerObject takes the
	            // lord data from the param.
	            case Battle.BattleType.Battle_Other_TEST:
					{
						param = ((WWWBattleOtherWorldTest)Global.Instance._battleWWWData)._inputParam;
						
						battle = new BattleOtherTest();
						
						SetOwnerObject(battle, param);
							
						foreach (long idx in (param as BattleOtherWorldTestParamInput)._charIdxList2)
						{
							BattleObject battleObject = new BattleObject();
							
							Character characterData = Global.Instance._GameData._inventory.GetCharacterDataOnlyOwner(idx).Copy();
							battleObject._data = characterData;
							battle.getPlayer2()._battleObjectList.Add(battleObject);
						}

						foreach (long idx in (param as BattleOtherWorldTestParamInput)._monIdxList2)
						{
							BattleObject battleObject = new BattleObject();
							
							Monster monsterData = Global.Instance._GameData._inventory.GetMonsterDataOnlyOwner(idx).Copy();
							battleObject._data = monsterData;
							battle.getPlayer2()._battleObjectList.Add(battleObject);
						}
							
						battle.Initialize(0, string.Empty, 0, 0, 0, 0, 0, string.Empty, 0, 0, 0, 0,  0,  0,  0,  0);
					}
					break;
				// No other type is simulated here, so Init falls through to the CheckNet popup.
				default:
					{
						return false;
					}
	        }

			// A failed start returns false before any tally or output is written, even in a later
			// round of a 100-round run.
			if(battle.Start() == false)
			{
				return false;
			}

			// Tallies player1's _win: 0 goes to drawWinCount, 1 to player1WinCount and 2 to
			// player2WinCount, and any other value is not counted. For example, 100 rounds with 60
			// ones, 30 twos and 10 zeros publish win 60, lose 30 and draw 10.
			if(battle.getPlayer1()._win == 0)
			{
				drawWinCount++;
			}
			else if(battle.getPlayer1()._win == 1)
			{
				player1WinCount++;
			}
			else if(battle.getPlayer1()._win == 2)
			{
				player2WinCount++;
			}
		}

		// The tallies are published to WWWBattleTest only in the 100-round mode.
		if(WWWBattleTest._isBattle100)
		{
			WWWBattleTest._isBattle100WinCount = player1WinCount;
			WWWBattleTest._isBattle100LoseCount = player2WinCount;
			WWWBattleTest._isBattle100DrawCount = drawWinCount;
		}

		// battle is non-null here because the default case has already returned; the output
		// reflects the last round only.
		_clientOutput = new BattleSimulationParamOutput();
		_clientOutput.setResponseData(battle, false);
		
		// param is the request's own _inputParam, so the request later loaded by base.Init carries
		// the client's win values, time, start seed and list count.
		param._player1Win = battle._player1._win;
		param._player2Win = battle._player2._win;
		
		param._time = (double)_clientOutput._time;
		param._startFightRandomSeed = _clientOutput._startFightRandomSeed;
		param._listCount = _clientOutput._listData.Count;

		Debug.Log("fightRandomSeed : " + param._startFightRandomSeed);
		
        return true;
    }

    /// <summary>
    ///  전투에 참가할 캐릭터, 몬스터 데이터 셋팅 ( 유저 )
    /// </summary>
    /// <param name="battleSimulation"></param>
    /// <param name="param"></param>
    private void SetOwnerObject(Battle battleSimulation, BattleSimulationParamInput param)
    {
        // Player1's list is filled in a fixed order: owned characters from _charIdxList, then the
        // lord if _lordIdx is above 0, then owned monsters from _monIdxList. Each owned unit is a
        // Copy() of its inventory entry.
        foreach (long idx in param._charIdxList)
        {
            BattleObject battleObject = new BattleObject();
            
            Character characterData = Global.Instance._GameData._inventory.GetCharacterDataOnlyOwner(idx).Copy();
            battleObject._data = characterData;
            battleSimulation.getPlayer1()._battleObjectList.Add(battleObject);
        }

        // A _lordIdx of 0 or below adds no lord. The lord data comes from the param for
        // BattleOtherTest, and otherwise from the other-town param stored in the inventory.
        if (0 < param._lordIdx)
        {
            List<int> skillIdList = new List<int>();
            List<byte> skillEnchantLevel = new List<byte>();
            LordData lordData = null;
            
            // 다른 유저의 타운 정보 받아온 걸 찾는 것.
            if (battleSimulation is BattleOtherTest)
            {
                BattleOtherWorldTestParamInput otherPram = (BattleOtherWorldTestParamInput)param;
                lordData = otherPram._lordData;
            }
            else
            {
                lordData = Global.Instance.GetInventory().GetOtherTownParam()._lordData;
            }

            BattleObject battleObject = new BattleObject();
            
            // Ten skill levels go into a byte list, so each one must fit the 0–255 byte range.
            skillEnchantLevel.Add((byte)lordData._skillLevel1);
            skillEnchantLevel.Add((byte)lordData._skillLevel2);
            skillEnchantLevel.Add((byte)lordData._skillLevel3);
            skillEnchantLevel.Add((byte)lordData._skillLevel4);
            skillEnchantLevel.Add((byte)lordData._skillLevel5);
            skillEnchantLevel.Add((byte)lordData._skillLevel6);
            skillEnchantLevel.Add((byte)lordData._skillLevel7);
            skillEnchantLevel.Add((byte)lordData._skillLevel8);
            skillEnchantLevel.Add((byte)lordData._skillLevel9);
            skillEnchantLevel.Add((byte)lordData._skillLevel10);
            
            skillIdList.Clear();
            // Five active skill ids are passed to SetActiveSkillList in slot order.
            skillIdList.Add(lordData._activeSkillId1);
            skillIdList.Add(lordData._activeSkillId2);
            skillIdList.Add(lordData._activeSkillId3);
            skillIdList.Add(lordData._activeSkillId4);
            skillIdList.Add(lordData._activeSkillId5);
            
            // The lord takes part as a Character built from LordData: grade fixed at 7, the lord's
            // level, its _lordIdx as _idx and its _lordId as _designId.
            Character characterData = new Character();
            characterData._grade = 7;
            characterData._level = lordData._level;
            
            battleObject._data = characterData;
            
            battleObject._data._idx = lordData._lordIdx;
            battleObject._data._designId = lordData._lordId;
            characterData.SetActiveSkillList(skillIdList);
            
            // Levels are read back by list position, so index 0 is _skillLevel1 and index 9 is
            // _skillLevel10.
            battleObject._data._skill1EnchantLevel = skillEnchantLevel[0];
            battleObject._data._skill2EnchantLevel = skillEnchantLevel[1];
            battleObject._data._skill3EnchantLevel = skillEnchantLevel[2];
            battleObject._data._skill4EnchantLevel = skillEnchantLevel[3];
            battleObject._data._skill5EnchantLevel = skillEnchantLevel[4];
            battleObject._data._skill6EnchantLevel = skillEnchantLevel[5];
            battleObject._data._skill7EnchantLevel = skillEnchantLevel[6];
            battleObject._data._skill8EnchantLevel = skillEnchantLevel[7];
            battleObject._data._skill9EnchantLevel = skillEnchantLevel[8];
            battleObject._data._skill10EnchantLevel = skillEnchantLevel[9];
            
            battleSimulation.getPlayer1()._battleObjectList.Add(battleObject);
        }

        foreach (long idx in param._monIdxList)
        {
            BattleObject battleObject = new BattleObject();
            
            Monster monsterData = Global.Instance._GameData._inventory.GetMonsterDataOnlyOwner(idx).Copy();
            battleObject._data = monsterData;
            battleSimulation.getPlayer1()._battleObjectList.Add(battleObject);
        }
    }

    /// <summary>
    /// Rebuilds and runs the battle described by Global.Instance._battleData on the client, then
    /// rewrites that output. Player fields are swapped when _order is set, and the unit lists, time
    /// and damage meter are taken from the replay. _listData then holds either the replay's list or
    /// nothing, depending on isAddtionServerBattle. Nothing happens when _battleData is null.
    /// </summary>
    public void SetServerData()
    {
        if (Global.Instance._battleData != null)
        {
            BattleSimulationParamOutput battleSimulationParamOutput = Global.Instance._battleData;

    	    Battle battleSimulation = null;

            // decimal(10, 0, 0, false, 1) is 10 scaled by 10^-1, i.e. 1.0, the size ratio for both
            // sides unless the cube case replaces it.
            decimal sizeRatio1 = new decimal(10, 0, 0, false, 1);
            decimal sizeRatio2 = new decimal(10, 0, 0, false, 1);
            
            // A battle type with no case here leaves battleSimulation null, and the assignments
            // below then fail, so every type routed to this method needs a case.
            switch (battleSimulationParamOutput._battleType)
            {
                case Battle.BattleType.Battle_Catch_Monster:
                    battleSimulation = new BattleCatchMonster();
                    break;
                case Battle.BattleType.Battle_Occupy_Dungeon:
                    battleSimulation = new BattleOccupyDungeon();
                    break;
                case Battle.BattleType.Battle_Open_Region:
                    battleSimulation = new BattleOpenRegion();
                    break;
                case Battle.BattleType.Battle_DungeonEventAttacked:
                    battleSimulation = new BattleDungeonEventAttacked();
                    break;
                case Battle.BattleType.Battle_Expedition:
                    battleSimulation = new BattleExpedition();
                    break;
                case Battle.BattleType.Battle_NewBossMonster:
                    battleSimulation = new BattleNewBossMonster();
                    break;
                case Battle.BattleType.Battle_PVP:
                    battleSimulation = new BattlePvp();
                    break;
                case Battle.BattleType.Battle_PVP_TEST:
                    battleSimulation = new BattlePvpTest();
                    break;
                case Battle.BattleType.Battle_Other_TEST:
                    battleSimulation = new BattleOtherTest();
                    break;
                case Battle.BattleType.Battle_PVP_FriendShip:
                    battleSimulation = new BattlePvpFriendShip();
                    break;
                case Battle.BattleType.Battle_Occupy_Essence:
                    battleSimulation = new BattleOccupyEssence();
                    break;
                case Battle.BattleType.Battle_DimensionTower:
                    battleSimulation = new BattleDimensionTower();
                    break;
                case Battle.BattleType.Battle_DimensionFragment:
                    battleSimulation = new BattleDimensionFragment();
                    break;   
                case Battle.BattleType.Battle_CoercionCancelOccupyDungeon:
                    battleSimulation = new BattleCoercionCancelOccupyDungeon();
                    break;                                 
                case Battle.BattleType.Battle_Other_Open_Region:
                    battleSimulation = new BattleOtherOpenRegion();
                    break;                   
                case Battle.BattleType.Battle_Other_Fortress:
                    {
                        battleSimulation = new BattleFortress();
                    }
                    break;
                case Battle.BattleType.Battle_Other_Fortress_Boss:
                    {
                        battleSimulation = new BattleFortressBoss();
                    }
                    break;
                case Battle.BattleType.Battle_DimensionCube:
                    {
                        battleSimulation = new BattleDimensionCube();

                        // decimal.Parse throws on a config value it cannot read as a number. A
                        // value equal to zero, such as "0" or "0.0", is replaced by 1.0, because
                        // decimal equality compares values and not scale.
                        sizeRatio1 = decimal.Parse(TableManager.Instance.GetGameConfig("DIMENSIONCUBESIZERATIO_USER"));
                        if (sizeRatio1 == new decimal(0, 0, 0, false, 1))
                        {
                            sizeRatio1 = new decimal(10, 0, 0, false, 1);
                        }
                        
                        sizeRatio2 = decimal.Parse(TableManager.Instance.GetGameConfig("DIMENSIONCUBESIZERATIO_ENEMY"));
                        if (sizeRatio2 == new decimal(0, 0, 0, false, 1))
                        {
                            sizeRatio2 = new decimal(10, 0, 0, false, 1);
                        }
                    }   
                    break;      
                case Battle.BattleType.Battle_Occupy_EventEssence:
                    battleSimulation = new BattleOccupyEventEssence();
                    break;                                   
            }

            // Order, type and start seed are taken from the server output, and then each player is
            // linked to the battle and to its enemy.
            battleSimulation._order = battleSimulationParamOutput._order;
            battleSimulation._battleType = battleSimulationParamOutput._battleType;
            battleSimulation._startFightRandomSeed = battleSimulationParamOutput._startFightRandomSeed;

            battleSimulation._player1 = battleSimulation.getPlayer1();
            battleSimulation._player1._battle = battleSimulation;
            battleSimulation._player1._enemyPlayer = battleSimulation.getPlayer2();
            battleSimulation._player1._userId = battleSimulationParamOutput._player1;
            battleSimulation._player1._additionSkillList = battleSimulationParamOutput._player1AdditionSkillList;
            battleSimulation._initPlayer1ObjectList.AddRange(battleSimulationParamOutput._initPlayer1ObjectList);

            battleSimulation._player2 = battleSimulation.getPlayer2();
            battleSimulation._player2._battle = battleSimulation;
            battleSimulation._player2._enemyPlayer = battleSimulation.getPlayer1();
            battleSimulation._player2._userId = battleSimulationParamOutput._player2;
            battleSimulation._player2._additionSkillList = battleSimulationParamOutput._player2AdditionSkillList;
            battleSimulation._initPlayer2ObjectList.AddRange(battleSimulationParamOutput._initPlayer2ObjectList);
            
            // Each server-sent unit becomes a new BattleObject for player1. Character or monster
            // data whose _designId is 0 is first set to null on the server object. _curHp is
            // assigned after initialize, so the server's value replaces whatever initialize set,
            // and initObj._moveSpeed is written back from the rebuilt data.
            foreach (BattleObject initObj in battleSimulationParamOutput._initPlayer1ObjectList)
            {
                if (initObj._characterData != null && initObj._characterData._designId == 0)
                {
                    initObj._characterData = null;
                }

                if (initObj._monsterData != null && initObj._monsterData._designId == 0)
                {
                    initObj._monsterData = null;
                }

                BattleObject battleObject = new BattleObject();

                battleObject._slot = initObj._slot;
                battleObject._data = initObj._data;
        
                battleObject._player = battleSimulation.getPlayer1();
                battleObject._data._sizeRatio = sizeRatio1;
                
                battleObject._data._industryDataList = initObj._data._initIndustryDataList;
                battleObject._data._unionDataList = initObj._data._initUnionDataList;
    
                battleObject._player._battle = battleSimulation;
                battleObject._player._enemyPlayer = battleSimulation.getPlayer2();
            
                battleObject.initialize(battleSimulation._battleType, battleObject._player);
                // Side 1, the unit's slot and the total unit count on that side decide the
                // position; player2's loop passes side 2.
                battleObject.initializePosition(battleObject._player, 1, battleObject._slot, battleSimulationParamOutput._initPlayer1ObjectList.Count);

                battleObject._curHp = initObj._curHp;
                initObj._moveSpeed = (decimal)battleObject._data.getMoveSpeed();
                
                battleSimulation.getPlayer1()._battleObjectList.Add(battleObject);
            }
            
            // Same steps for player2, using sizeRatio2 and player1 as the enemy.
            foreach (BattleObject initObj in battleSimulationParamOutput._initPlayer2ObjectList)
            {
                if (initObj._characterData != null && initObj._characterData._designId == 0)
                {
                    initObj._characterData = null;
                }

                if (initObj._monsterData != null && initObj._monsterData._designId == 0)
                {
                    initObj._monsterData = null;
                }

                BattleObject battleObject = new BattleObject();

                battleObject._slot = initObj._slot;
                battleObject._data = initObj._data;
        
                battleObject._player = battleSimulation.getPlayer2();
                battleObject._data._sizeRatio = sizeRatio2;
                
                battleObject._data._industryDataList = initObj._data._initIndustryDataList;
                battleObject._data._unionDataList = initObj._data._initUnionDataList;
    
                battleObject._player._battle = battleSimulation;
                battleObject._player._enemyPlayer = battleSimulation.getPlayer1();
            
                battleObject.initialize(battleSimulation._battleType, battleObject._player);
                battleObject.initializePosition(battleObject._player, 2, battleObject._slot, battleSimulationParamOutput._initPlayer2ObjectList.Count);

                battleObject._curHp = initObj._curHp;
                initObj._moveSpeed = (decimal)battleObject._data.getMoveSpeed();
                
                battleSimulation.getPlayer2()._battleObjectList.Add(battleObject);
            }

            // A replay that fails to start only logs and returns. No check battle is created and
            // the output keeps the server's lists.
            if (battleSimulation.Start() == false)
            {
                Log.Normal("battleSimulateion failed");
                return;
            }
            
            // Any earlier check-battle request is destroyed first, so the static
            // WWWCheckBattle.www holds at most the one created below.
            if (null != WWWCheckBattle.www)
            {
                GameObject.Destroy(WWWCheckBattle.www);
                WWWCheckBattle.www = null;
            }

            // 서버에서 번복 시킨경우 에디터에서만 확인 가능하므로 번복해서 체크배틀 Request 날리지 않고 제일 처음받아온 실행결과를 함께 보내줌
            if (battleSimulation._order == true)
            {
                // With _order set, the output's player ids, title ids, names, total max hp and
                // initial unit lists trade places, and each output player object takes the other
                // side's replay units. Everything written to the check request below therefore
                // uses the swapped values.
                int userId = battleSimulationParamOutput._player1;
                battleSimulationParamOutput._player1 = battleSimulationParamOutput._player2;
                battleSimulationParamOutput._player2 = userId;
                
                int titleId = battleSimulationParamOutput._player1TitleId;
                battleSimulationParamOutput._player1TitleId = battleSimulationParamOutput._player2TitleId;
                battleSimulationParamOutput._player2TitleId = titleId;

                string userName = battleSimulationParamOutput._player1Name;
                battleSimulationParamOutput._player1Name = battleSimulationParamOutput._player2Name;
                battleSimulationParamOutput._player2Name = userName;
                
                decimal totalMaxHp = battleSimulationParamOutput._player1TotalMaxHp;
                battleSimulationParamOutput._player1TotalMaxHp = battleSimulationParamOutput._player2TotalMaxHp;
                battleSimulationParamOutput._player2TotalMaxHp = totalMaxHp;
                
                List<BattleObject> initPlayerObj = battleSimulationParamOutput._initPlayer1ObjectList;
                battleSimulationParamOutput._initPlayer1ObjectList = battleSimulationParamOutput._initPlayer2ObjectList;
                battleSimulationParamOutput._initPlayer2ObjectList = initPlayerObj;

                battleSimulationParamOutput._player1Obj._battleObjectList = battleSimulation._player2._battleObjectList;
                battleSimulationParamOutput._player2Obj._battleObjectList = battleSimulation._player1._battleObjectList;
            }
            else
            {
                battleSimulationParamOutput._player1Obj._battleObjectList = battleSimulation._player1._battleObjectList;
                battleSimulationParamOutput._player2Obj._battleObjectList = battleSimulation._player2._battleObjectList;
            }
            
            // _time is overwritten with the replay time before the check request reads it below.
            battleSimulationParamOutput._time = battleSimulation._time;
            battleSimulationParamOutput._battleDamageMeter = battleSimulation._battleDamageMeter;

            // 설정되어 있는 서버의 리스트 제거
            battleSimulationParamOutput._listData.Clear();

            bool caseRequireExecServBattle = false;

            // 특정 조건(재도전 횟수초과, 전투 카운터 이상, 승리 패배 이상)은 서버 배틀 실행
            if (isAddtionServerBattle(battleSimulationParamOutput, battleSimulation))
            {
                caseRequireExecServBattle = true;
            }
            else
            {
                // Only a replay that needs no extra server battle supplies the list data;
                // otherwise _listData stays empty here.
                battleSimulationParamOutput._listData.AddRange(battleSimulation._listData);
            }

            if (caseRequireExecServBattle == true)
            {
                // Replaces _LoadDataList with a WWWServerBattle request for this output.
                RequireServerBattle();
            }

            // A check battle is requested when an extra server battle is required, when the
            // replay's winner differs from the server's _win, or when the list counts differ by
            // more than 100. For example, a server _listDataCount of 500 against 380 replay
            // entries gives 120; with matching wins the type is missCount. A difference of exactly
            // 100 sends nothing.
            if (caseRequireExecServBattle == true ||
                Mathf.Abs(battleSimulationParamOutput._listDataCount - battleSimulation._listData.Count) > 100 ||
                battleSimulationParamOutput._win != battleSimulation._player1._win)
            {
                // 체크 배틀 요청
                WWWCheckBattle.www = WebConnector.Instance.Add<WWWCheckBattle>();

                // The report type follows a fixed priority: serverBattle, then missResult, then
                // missCount.
                if (caseRequireExecServBattle == true)
                {
                    WWWCheckBattle.www._inputParam._type = CheckBattleParamInput.eType.serverBattle;
                }
                else if (battleSimulationParamOutput._win != battleSimulation._player1._win)
                {
                    WWWCheckBattle.www._inputParam._type = CheckBattleParamInput.eType.missResult;
                }
                else if (Mathf.Abs(battleSimulationParamOutput._listDataCount - battleSimulation._listData.Count) > 100)
                {
                    WWWCheckBattle.www._inputParam._type = CheckBattleParamInput.eType.missCount;
                }
                else
                {
                    WWWCheckBattle.www._inputParam._type = CheckBattleParamInput.eType.none;
                }

                // 서버 데이터
                WWWCheckBattle.www._inputParam._battleTypeServer = battleSimulationParamOutput._battleType;
                // The server fields come from the output after any _order swap, and _timeServer
                // already holds the replay time set above.
                WWWCheckBattle.www._inputParam._player1Server = battleSimulationParamOutput._player1;
                WWWCheckBattle.www._inputParam._player2Server = battleSimulationParamOutput._player2;
                WWWCheckBattle.www._inputParam._winServer = battleSimulationParamOutput._win;
                WWWCheckBattle.www._inputParam._timeServer = battleSimulationParamOutput._time;
                WWWCheckBattle.www._inputParam._startFightRandomSeedServer = battleSimulationParamOutput._startFightRandomSeed;
                WWWCheckBattle.www._inputParam._initPlayer1ObjectListServer = battleSimulationParamOutput._initPlayer1ObjectList;
                WWWCheckBattle.www._inputParam._initPlayer2ObjectListServer = battleSimulationParamOutput._initPlayer2ObjectList;
                WWWCheckBattle.www._inputParam._listDataCountServer = battleSimulationParamOutput._listDataCount;

                // 클라이언트 데이터
                BattleSimulationParamOutput checkBattleSimulationParamOutput = new BattleSimulationParamOutput();
                // The client side is a fresh output filled from the replay. Its _userId is the
                // output's player1 after any swap.
                checkBattleSimulationParamOutput._userId = battleSimulationParamOutput._player1;
                checkBattleSimulationParamOutput.setResponseData(battleSimulation, true);
                
                WWWCheckBattle.www._inputParam._battleTypeClient = checkBattleSimulationParamOutput._battleType;
                WWWCheckBattle.www._inputParam._player1Client = checkBattleSimulationParamOutput._player1;
                WWWCheckBattle.www._inputParam._player2Client = checkBattleSimulationParamOutput._player2;
                WWWCheckBattle.www._inputParam._winClient = checkBattleSimulationParamOutput._win;
                WWWCheckBattle.www._inputParam._timeClient = checkBattleSimulationParamOutput._time;
                WWWCheckBattle.www._inputParam._startFightRandomSeedClient = checkBattleSimulationParamOutput._startFightRandomSeed;
                // The client unit lists are the replay's battle object lists after the fight, not
                // the initial lists.
                WWWCheckBattle.www._inputParam._initPlayer1ObjectListClient = battleSimulation.getPlayer1()._battleObjectList;
                WWWCheckBattle.www._inputParam._initPlayer2ObjectListClient = battleSimulation.getPlayer2()._battleObjectList;
                WWWCheckBattle.www._inputParam._listDataCountClient = checkBattleSimulationParamOutput._listDataCount;
            }
        }
    }

	/// <summary>
	/// Appends the list data of Global.Instance._battleDataFromServer to
	/// Global.Instance._battleData. When _battleDataFromServer is null nothing happens; otherwise
	/// _battleData must be set. Each call appends again, so two calls add the entries twice.
	/// </summary>
	public void SetServerBattleListData()
	{
		if (Global.Instance._battleDataFromServer != null)
		{
			// 설정되어 있는 서버의 리스트 추가

			Global.Instance._battleData._listData.AddRange(Global.Instance._battleDataFromServer._listData);
		}
	}

    /// <summary>
    /// Copies the client simulation from _clientOutput into Global.Instance._battleData: hp totals,
    /// initial lists, added skills, time, seed, player objects, result, list data and damage meter.
    /// Player ids and names keep their values. When reached through CompletedLoad, _clientOutput is
    /// set, because the client path only reaches base.Init after CalcBattle returned true.
    /// </summary>
    public void SetClientData()
    {
        if (Global.Instance._battleData != null)
        {
            BattleSimulationParamOutput battleSimulationParamOutput = Global.Instance._battleData;
            battleSimulationParamOutput._player1TotalMaxHp = _clientOutput._player1TotalMaxHp;
            battleSimulationParamOutput._player2TotalMaxHp = _clientOutput._player2TotalMaxHp;
            battleSimulationParamOutput._initPlayer1ObjectList = _clientOutput._initPlayer1ObjectList;
            battleSimulationParamOutput._initPlayer2ObjectList = _clientOutput._initPlayer2ObjectList;
            battleSimulationParamOutput._player1AdditionSkillList = _clientOutput._player1AdditionSkillList;
            battleSimulationParamOutput._player2AdditionSkillList = _clientOutput._player2AdditionSkillList;
            battleSimulationParamOutput._time = _clientOutput._time;
            battleSimulationParamOutput._startFightRandomSeed = _clientOutput._startFightRandomSeed;
            battleSimulationParamOutput._player1Obj = _clientOutput._player1Obj;
            battleSimulationParamOutput._player2Obj = _clientOutput._player2Obj;
            battleSimulationParamOutput._win = _clientOutput._win;
            battleSimulationParamOutput._listData = _clientOutput._listData;
            battleSimulationParamOutput._battleDamageMeter = _clientOutput._battleDamageMeter;
        }
    }

    /// <param name="serverData"></param>
    /// <param name="clientBattleData"></param>
    /// <returns></returns>
    private bool isAddtionServerBattle(BattleSimulationParamOutput serverData, Battle clientBattleData)
    {
        // Becomes true only in the type checks below. The disabled flag, the skip list and the
        // counter limit above each return false before the config type is read.
        bool isRequire = false;
        
        if (serverData._battleConfig._isAdditionServerBattle == false)
        {
            // 추가서버배틀 허용하지 않음 : 서버 배틀 요청 false
            return isRequire;
        }

        // 추가서버배틀 숨김 대상 ( 배틀 타입 )
        if (serverData._battleConfig._skipBattleTypeList.Contains(clientBattleData._battleType))
        {
            // 서버배틀 숨김 대상과 맞음 : 서버 배틀 요청 false
            return isRequire;
        }
        
        // 이미 서버 배틀을 많이 실행함
        if (Global.Instance._invalidBattleCount > serverData._battleConfig._maxInvalidBattleCount)
        {
            // 서버 배틀 요청 false
            return isRequire;
        }
        
        // 서버 배틀 요청 조건
        if (serverData._battleConfig._type == BattleSimulationParamOutput.BattleConfig.eType.clientDifferent)
        {
            // clientDifferent: any difference between the server's _win and the replay's player1
            // _win requires the server battle.
            if (serverData._win != clientBattleData._player1._win)
            {
                isRequire = true;
            }
        }
        else if (serverData._battleConfig._type == BattleSimulationParamOutput.BattleConfig.eType.clientWin)
        {
            if (serverData._win != clientBattleData._player1._win)
            {
                // clientWin needs a difference and a replay _win of 1 or 2. For example, server 0
                // with replay 1 requires it, and server 1 with replay 2 does too, but a replay of
                // 0 never does.
                if (clientBattleData._player1._win == 1 ||
                    clientBattleData._player1._win == 2) // 승 또는 무승부
                {
                    isRequire = true;
                }
            }
        }
        else if (serverData._battleConfig._type == BattleSimulationParamOutput.BattleConfig.eType.clientLose)
        {
            if (serverData._win != clientBattleData._player1._win)
            {
                // clientLose is the same check with a replay _win of 0 or 2.
                if (clientBattleData._player1._win == 0 ||
                    clientBattleData._player1._win == 2) // 패 또는 무승부
                {
                    isRequire = true;
                }
            }
        }
        else if (serverData._battleConfig._type == BattleSimulationParamOutput.BattleConfig.eType.all)
        {
            // all requires the server battle whatever the results; a config type matching none of
            // the four branches requires none.
            isRequire = true;
        }

        if (isRequire == true)
        {
            // The counter rises only here. Because the limit check uses a strict >, a count equal
            // to _maxInvalidBattleCount still passes. With a limit of 3 and a counter starting at
            // 0, four yes answers (counts 0 to 3) are possible before it refuses.
            Global.Instance._invalidBattleCount++;
        }
            
        return isRequire;
    }
}
