using UnityEngine;

//	수탁 - 수호방갑 설치 및 변경
public class ConstructWorldCampParamInput : WWWParamInput
{
	public int _campId;
	public int _worldId;
	public long _worldIdx;
	
	public ConstructWorldCampParamInput()	{}
}

/// <summary>
/// Reply with the new balances and the built or changed camp.
/// </summary>
public class ConstructWorldCampParamOutput : WWWParamOutput
{
	public long _gold;										//	보유 금화
	public int  _eventCash;									//	보유 이벤트 캐쉬
	public int  _cash;										//	보유 캐쉬
	public WorldCamp _camp = new WorldCamp();
}
