/*
 * Carries a finished battle's data back as a request output. setResponseData copies the players,
 * initial objects, seed, damage meter and action list out of a Battle, then takes the match
 * results of whichever player matches _userId. BattleConfig holds the settings for server-side
 * battle checking that travel with this output. WWWBattleSimulation pairs an input with this
 * output, but its Req only forwards to the base class and its Ack hands back _outputParam as it
 * stands, so the returned contents are whatever setResponseData or direct field writes left there.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class BattleSimulationParamOutput : WWWParamOutput
{
    public BattleSimulationParamOutput()
    {
    }

    public void setResponseData(Battle battle, bool isBattleListClear = true)
    {
        _battleType = battle._battleType;
        _order = battle._order;
        _player1 = battle.getPlayer1()._userId;
        _player2 = battle.getPlayer2()._userId;
        _player1TitleId = battle.getPlayer1()._titleId;
        _player2TitleId = battle.getPlayer2()._titleId;
        _player1Name = battle.getPlayer1()._name;
        _player2Name = battle.getPlayer2()._name;
        _player1TotalMaxHp = battle.getPlayer1()._totalMaxHp;
        _player2TotalMaxHp = battle.getPlayer2()._totalMaxHp;
        _initPlayer1ObjectList = battle._initPlayer1ObjectList;
        _initPlayer2ObjectList = battle._initPlayer2ObjectList;
        _player1AdditionSkillList = battle.getPlayer1()._additionSkillList;
        _player2AdditionSkillList = battle.getPlayer2()._additionSkillList;
        _time = battle._time;
        _startFightRandomSeed = battle._startFightRandomSeed;
        // The player objects are kept whole as well as split into the separate id, title, name and
        // HP fields above.
        _player1Obj = battle.getPlayer1();
        _player2Obj = battle.getPlayer2();

        _battleDamageMeter = battle._battleDamageMeter;
        // _listData now references the Battle's own list, so the Clear below also empties
        // battle._listData. _listDataCount is taken first so the count survives: 40 actions leave
        // _listDataCount at 40 and both lists empty. Pass false to keep the actions.
        _listData = battle._listData;
        _listDataCount = _listData.Count<BattleActionFormat>();
        if (isBattleListClear)
        {
            _listData.Clear();
        }

        //매치 정보에 대한 데이타.
        if (_userId == battle.getPlayer1()._userId)
        {
            _win = battle.getPlayer1()._win;
            _maxHonorPoint = battle.getPlayer1()._maxHonorPoint;
            _curHonorPoint = battle.getPlayer1()._curHonorPoint;

            _curindustryPoint = battle.getPlayer1()._curIndustryPoint;
            _maxindustryPoint = battle.getPlayer1()._maxIndustryPoint;

            _battleReward = battle.getPlayer1()._battleReward;
        }
        else
        {
            _win = battle.getPlayer2()._win;
            _maxHonorPoint = battle.getPlayer2()._maxHonorPoint;
            _curHonorPoint = battle.getPlayer2()._curHonorPoint;

            _curindustryPoint = battle.getPlayer2()._curIndustryPoint;
            _maxindustryPoint = battle.getPlayer2()._maxIndustryPoint;

            _battleReward = battle.getPlayer2()._battleReward;
        }
    }

    [System.Serializable]
    public class BattleConfig
    {
        /// <summary>
        /// missing is 0, so a new BattleConfig starts as missing until _type is set. size follows
        /// the last value and equals 5, the number of real types.
        /// </summary>
        public enum eType
        {
            missing         = 0,    // config를 못 불러왔을 경우.
            clientWin   = 1,    // 클라 승리 타입
            clientLose  = 2,    // 클라 패배 타입.
            all         = 3,    // 대결 타입 전부 검사.
            clientDifferent = 4,    // server battle when the results differ.
            size,
        }

        public eType _type;

        public bool _isAdditionServerBattle = true; // 추가 서버 검증 실시여부.
        public List<Battle.BattleType> _skipBattleTypeList = new List<Battle.BattleType>(); // 서버 검증을 하지 않을 배틀 타입.
        public int _maxInvalidBattleCount = 5;  // 최대 비정상 대결 감지횟수.
    }

    public BattleConfig _battleConfig = new BattleConfig();

    public Battle.BattleType _battleType = Battle.BattleType.Battle_None;

    public long _lordIdx = 0;

    public int _cash = 0;
    public int _eventCash = 0;
    public short _actionPoint = 0;

    public bool _order = false;
    public int _player1 = 0;
    public int _player2 = 0;

    public int _player1TitleId = 0;
    public int _player2TitleId = 0;

    public string _player1Name;
    public string _player2Name;

    public decimal _player1TotalMaxHp = 0;
    public decimal _player2TotalMaxHp = 0;
    public decimal _time = 0;

    public List<long> _charIdxList = new List<long>();
    public List<long> _monIdxList = new List<long>();

    public List<BattleCharacterBonusData> _bonusCharacterValue = new List<BattleCharacterBonusData>();

    public List<int> _player1AdditionSkillList = new List<int>();
    public List<int> _player2AdditionSkillList = new List<int>();

    public int _startFightRandomSeed = 0;

    /// <summary>
    /// Stored as the byte value of a BattleResultState, starting at NONE until setResponseData
    /// copies the chosen player's result.
    /// </summary>
    public byte _win = (byte)Battle.BattleResultState.NONE;

    public int _maxHonorPoint = 0;
    public int _curHonorPoint = 0;

    public int _curindustryPoint = 0;
    public int _maxindustryPoint = 0;

    public int _bonusType = 0;
    public long _bonusValue = 0;

    public BattleReward _battleReward = null;

    public BattlePlayer _player1Obj = null;
    public BattlePlayer _player2Obj = null;

    public List<BattleObject> _initPlayer1ObjectList = null;
    public List<BattleObject> _initPlayer2ObjectList = null;

    /// <summary>
    /// Null until setResponseData runs; it then references the Battle's list rather than a copy.
    /// </summary>
    public List<BattleActionFormat> _listData = null;
    public int _listDataCount = 0;

    public BattleDamageMeter _battleDamageMeter = null;

    public List<FriendsBattleTime> _friendsBattleTimeList = new List<FriendsBattleTime>();   // 친구워 주최자, 참가자 시간 정보.
}

public class WWWBattleSimulation : WWWData
{
    public WWWBattleSimulation()
    {
    }

    public override void Req()
    {
		base.Req ();
    }

    public WWWParamOutput Ack(string response)
    {
        return _outputParam;
    }

    public BattleSimulationParamInput _inputParam = new BattleSimulationParamInput();
    public BattleSimulationParamOutput _outputParam = new BattleSimulationParamOutput();
}
