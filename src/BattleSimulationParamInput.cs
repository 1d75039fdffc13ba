/*
 * Serializable battle request payload that every request input in this document extends; each Req
 * fills _userId and, except the other-world request, also _battleType.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class BattleSimulationParamInput : WWWParamInput
{
    public BattleType _battleType;
    public List<long> _charIdxList = new List<long>();
    public List<long> _monIdxList = new List<long>();
    public List<LeaderObject> _leaderObjectList = new List<LeaderObject>();
    public byte _player1Win;
    public byte _player2Win;
    public long _lordIdx;
    public double _time;
    public int _startFightRandomSeed;
    public int _listCount;
}
