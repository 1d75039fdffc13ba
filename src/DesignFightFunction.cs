using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 스킬 전투 함수 테이블
/// </summary>
public class DesignFightFunction
{
	/// <summary>
	/// size is the entry count, not a real area.
	/// </summary>
	public enum targetArea
	{
		enemy = 0,
		mine,
		size,
	}
	/// <summary>
	/// size is the entry count. none is never matched in OnTargetFilter.
	/// </summary>
	public enum targetFilterType
	{
		none = 0,
		fightType,
		campType,
		monsterType,
		attributeType,
		bossType,
		country,
		size,
	}

	// _rangeType seen from player 1: 2 reaches behind (allies), 3 ahead (enemies).
	public enum eRangeType
	{
		AllyRange = 2,
		EnemyRange = 3,
	}

	// _targetPriorityList key 4 (the one the sort keys leave out): the caster itself.
	public enum ePriorityTarget
	{
		Caster = 4,
	}

	/// <summary>
	/// 인덱스
	/// </summary>
	public int _index;
	/// <summary>
	/// 전투에 사용되는 함수 타입
	/// </summary>
	public int _type;
	/// <summary>
	/// 대상 팀 구분
	/// </summary>
	public byte _targetTeam;
	/// <summary>
	/// 대상 개수
	/// </summary>
	public byte _targetCount;
	/// <summary>
	/// 대상 지역(0이면 적 팀, 1이면 아군 팀)
	/// </summary>
	public int _targetArea;
	/// <summary>
	/// 대상 우선 순위
	/// </summary>
	public List<byte> _targetPriorityList = new List<byte>();
	/// <summary>
	/// 전투 형태 우선 순위
	/// </summary>
	public List<byte> _targetFightTypePriorityList = new List<byte>();
	/// <summary>
	/// 공격의 조건에 따라서 적용되는 사거리. true면 공격 사거리, false면 추적 사거리
	/// </summary>
	public bool _isAttackDistance;
	/// <summary>
	/// 감지 범위
	/// </summary>
	public int _range;
	/// <summary>
	/// 범위 타입
	/// </summary>
	public byte _rangeType;
	/// <summary>
	/// 스킬 이펙트 인덱스
	/// </summary>
	public List<int> _skillEffectList = new List<int>();
	/// <summary>
	/// 함수 적용 값
	/// </summary>
	public List<float> _valueList = new List<float>();
	/// <summary>
	/// 타게팅 제거 될 대상들(필터링 타입)
	/// </summary>
	public Dictionary<targetFilterType, List<int>> _targetFilterList = new Dictionary<targetFilterType, List<int>>();
	/// <summary>
	/// 전투력의 N 분의 1만큼만 공격력, 방어력에 더해야 한다.
	/// </summary>
	public bool _isDivide;
	
	/// <summary>
	/// Returns true when the object matches any value under any filter type, meaning it is removed
	/// from targeting. Filters combine with OR. An empty dictionary filters nothing.
	/// </summary>
	public bool OnTargetFilter(AliveObject obj)
	{
		foreach (var pair in _targetFilterList)
		{
			var filterType = pair.Key;
			var valueList = pair.Value;
			switch (filterType)
			{
				case targetFilterType.fightType://원거리, 근거리 타입
				{
					// The fight type enum is cast to int to compare it with table ids.
					if (valueList.Contains(obj.getFightType()))
					{
						return true;
					}
					break;
				}
				case targetFilterType.campType://상위타입 캠프
				{
					if (valueList.Contains(obj.getCamp()))
					{
						return true;
					}
					break;
				}
				case targetFilterType.monsterType://상위타입 몬스터
				{
					if (valueList.Contains(obj.getMonsterType()))
					{
						return true;
					}
					break;
				}
				case targetFilterType.attributeType://상위 타입 속성
				{
					if (valueList.Contains(obj.getAttributeType()))
					{
						return true;
					}
					break;
				}
				case targetFilterType.bossType://보스
				{
					if (valueList.Contains((int)obj.getBossType()))
					{
						return true;
					}
					break;
				}
                case targetFilterType.country://국가
                {
                    if(valueList.Contains(obj.getCountry()))
                    {
                        return true;
                    }
                    break;
                }
			}
		}
		return false;
	}
}
