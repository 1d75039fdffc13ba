using System;
using UnityEngine;

/// <summary>
/// One facility in a town slot. Init, both Copy methods and this field list must change together
/// when a field is added.
/// </summary>
public class Town
{
    public long _idx = 0; //) DB key
    public short _slot = 0;	//) 몇번째 slot에 있는 시설인지
    public int _facilityId = 0;	//) 시설의 고유 DB ID
    public short _level;	//) 시설의 레벨
    public byte _direction = 0;	//) 시설의 방향?
    public short _type = 0; //)시설의 특수 타입. 그림자 시설같은거에 쓰임.
    public long _period = 0;	//) 이 시설에서 noti를 항상 보내줘야 하는 주기(ex. 월드 노티의 경우 주기적으로 RewardPossession 해줘야 함)
    public long _profit = 0;	//) 이 시설의 수익. 이 수익을 더해서 자원 요청했는지 // 영지 백업으로 사용하던것을 세력ource 에 대한 Delta 값으로 사용
    public bool _isEnable = false;	//) 이 시설이 활성화 되어있는지
    public DateTime _time; // 서버에서 생성 되었다 변경된시간
    public double _timeDouble = 0;
    public long _value = 0; //) 이 시설의 수익에서 timeStamp를 뺀 값

    public Town()
    {
    }
    public DesignFacility GetDesignFacility()
    {
        return TableManager.Instance.GetFacility(_facilityId);
    }

    /// <summary>
    /// Resets to a level-1 facility stamped with the current UTC+9 time. _direction keeps its
    /// previous value.
    /// </summary>
    public void Init()
    {
        _idx = 0; //) DB key
        _slot = 0;	//) 몇번째 slot에 있는 시설인지
        _facilityId = 0;	//) 시설의 고유 DB ID
        _level = 1;	//) 시설의 레벨
        _type = 0; //) 타운타입
        _period = 0;	//) 이 시설에서 noti를 항상 보내줘야 하는 주기(ex. 월드 노티의 경우 주기적으로 RewardPossession 해줘야 함)
        _profit = 0;	//) 이 시설의 수익. 이 수익을 더해서 자원 요청했는지 // 영지 백업으로 사용하던것을 세력source 에 대한 Delta 값으로 사용
        _isEnable = false;	//) 이 시설이 활성화 되어있는지
        _time = DateTime.UtcNow.AddHours(9d);
        // _timeDouble is derived from _time here. Keep the two in step whenever either changes.
        _timeDouble = Util.gettimeof64bit(_time);
        _value = 0; //) 이 시설의 수익에서 timeStamp를 뺀 값
    }

    /// <summary>
    /// Writes this facility into data. The overload below reads data back into this one.
    /// </summary>
    public void Copy(ref GetTownPramOutPutData data)
    {
        data._idx = _idx; //) DB key
        data._slot = _slot;	//) 몇번째 slot에 있는 시설인지
        data._facilityId = _facilityId;	//) 시설의 고유 DB ID
        data._level = _level;	//) 시설의 레벨
        data._direction = _direction;	//) 시설의 방향?
        data._type = _type;
        data._period = _period;	//) 이 시설에서 noti를 항상 보내줘야 하는 주기(ex. 월드 노티의 경우 주기적으로 RewardPossession 해줘야 함)
        data._profit = _profit;	//) 이 시설의 수익. 이 수익을 더해서 자원 요청했는지 // 영지 백업으로 사용하던것을 세력source 에 대한 Delta 값으로 사용
        data._isEnable = _isEnable;	//) 이 시설이 활성화 되어있는지
        data._time = _time;
        data._timeDouble = _timeDouble;
        data._value = _value; //) 이 시설의 수익에서 timeStamp를 뺀 값
    }

    public void Copy(GetTownPramOutPutData data)
    {
        _idx = data._idx; //) DB key
        _slot = data._slot;	//) 몇번째 slot에 있는 시설인지
        _facilityId = data._facilityId;	//) 시설의 고유 DB ID
        _level = data._level;	//) 시설의 레벨
        _direction = data._direction;	//) 시설의 방향?
        _type = data._type;
        _period = data._period;	//) 이 시설에서 noti를 항상 보내줘야 하는 주기(ex. 월드 노티의 경우 주기적으로 RewardPossession 해줘야 함)
        _profit = data._profit;  //) 이 시설의 수익. 이 수익을 더해서 자원 요청했는지 // 영지 백업으로 사용하던것을 세력source 에 대한 Delta 값으로 사용
        _isEnable = data._isEnable;	//) 이 시설이 활성화 되어있는지
        _time = data._time;
        _timeDouble = data._timeDouble;
        _value = data._value; //) 이 시설의 수익에서 timeStamp를 뺀 값
    }

}
