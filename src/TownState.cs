/*
 * Holds one town's state from the server: ten character slots, the calendar position and the
 * report time, all copied in by SetTownState.
 */
using System;

public class TownState
{
    public int _townId;
    public long _charSlot1;
    public long _charSlot2;
    public long _charSlot3;
    public long _charSlot4;
    public long _charSlot5;
    public long _charSlot6;
    public long _charSlot7;
    public long _charSlot8;
    public long _charSlot9;
    public long _charSlot10;
    public int _year;
    public byte _cycle;
    public byte _month;
    public byte _turn; //0~4
    public long _totalTurn;
    public DateTime _reportTime;
    public double _reportTimeDouble;
    public string _townName;

    public TownState()
    {
    }

    /// <summary>
    /// Copies every field from data after rebuilding data._reportTime from _reportTimeDouble, read
    /// as milliseconds since 1970-01-01. For example, 86400000 gives 1970-01-02 00:00, and any
    /// value below 1 gives the default DateTime instead. The rebuilt time is written into data
    /// first, so the copy below uses it rather than what data held before.
    /// </summary>
    public void SetTownState(TownStatePramOutPutData data)
    {
        // 소수점으로 들어온 경우 UTC로 변경하여 dateTime 처리
        data._reportTime = (1 > data._reportTimeDouble) ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(data._reportTimeDouble);

        _townId = data._townId;
        _charSlot1 = data._charSlot1;
        _charSlot2 = data._charSlot2;
        _charSlot3 = data._charSlot3;
        _charSlot4 = data._charSlot4;
        _charSlot5 = data._charSlot5;
        _charSlot6 = data._charSlot6;
        _charSlot7 = data._charSlot7;
        _charSlot8 = data._charSlot8;
        _charSlot9 = data._charSlot9;
        _charSlot10 = data._charSlot10;
        _year = data._year;
        _cycle = data._cycle;
        _month = data._month;
        _turn = data._turn; //0~4
        _totalTurn = data._totalTurn;
        _reportTime = data._reportTime;
        _reportTimeDouble = data._reportTimeDouble;
        _townName = data._townName;
    }

    public DesignTown GetDesignTown()
    {
        return TableManager.Instance.GetTown(_townId);
    }
}
