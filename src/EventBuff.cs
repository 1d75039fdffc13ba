/*
 * Describes one buff with its kind, values, localized names and conditions. CheckCondition decides
 * whether the player context in EventBuffUserValue qualifies. Conditions combine with AND: each
 * recognized one must match, and malformed ones are ignored. Most test whether a user value
 * appears in the condition's integer list, while honor tests an inclusive range.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class EventBuff
{
	#region ENUM
	//버프 타입
	public enum type
	{
		none = 0,
		up_get_honor_point_amount,
		/// <summary>
		/// Values are grouped in blocks of ten per game system, and members without a number follow
		/// the previous one, so up_find_item_amount is 21 and up_catch_monster_ratio is 31.
		/// </summary>
		up_get_report_gold_amount = 5,

		down_explore_turn_amount = 15,
		up_find_item_ratio = 20,
		up_find_item_amount,

		up_find_monster_ratio = 30,
		up_catch_monster_ratio,
		up_monster_intimacy_amount,

		up_find_dungeon_find_ratio = 40,
		up_dungeon_reserves_amount,	// 던전 매장량 증가
		up_dungeon_production_amount,	// 던전 생산량 증가

		down_expedition_gold_price = 50,
		up_expedition_reward_amount,	// 원정 보상량 증가
		up_expedition_turn_amount,	// 원정 턴 수 증가

		up_essence_find_ratio = 60,
		up_essence_reserves_amount,
		up_specific_essence_find_ratio,	// 특정 정령 뽑기 확률 증가
		up_event_essence_find_ratio,	// 이벤트 정령 확률 증가
		up_event_invite_essence_find_ratio,

		up_generalStore_find_ratio = 70, //잡화 상점 품목 획득 확률 증가
		down_generalStore_gold_price,	//잡화 상점 골드 소비량 감소
		down_generalStore_cash_price,	//잡화 상점 루비 소비량 감소

		down_auction_charge_price = 80,	//경매장(거래소) 비용 감소.
		
		size,
	}

	//버프 조건 타입
	public enum condition
	{
		none = 0,

		condition_honor = 1,
		condition_battleType = 5,

		condition_worldId = 10,
		condition_worldGroup,

		condition_characterId = 20,
		condition_characterJobGrade,

		condition_itemId = 30,
		condition_itemGrade,

		condition_monsterId = 40,
		condition_monsterGrade,
		condition_monsterAttribute,
		condition_monsterCamp,

		condition_dungeonId = 50,
		condition_dungeonAttribute,
		condition_dungeonGrade,

		condition_essenceType = 60,

		condition_facilityId = 70,

		/// <summary>
		/// Equals 71, one past condition_facilityId; CheckCondition treats values at or above it as
		/// unknown and skips them, so new conditions must be declared before it.
		/// </summary>
		size,
	}
	#endregion

	//조건 최대 개수
	public const int _conditionMaxCount = 3;

	public string _name; //이벤트명
	public string _name_jpn;	// 인게임 이름 : 일본
	public string _name_eng;	// 인게임 이름 : 영어
	public string _name_chn;	// 인게임 이름 : 중국

	public int _orderNumber; //순서 번호
	public type _type; //버프 타입
	/// <summary>
	/// GetValue returns only the first entry and throws ArgumentOutOfRangeException if the list is
	/// empty.
	/// </summary>
	public List<int> _valueList = new List<int>(); //버프 수치
	public List<conditionData> _conditionList = new List<conditionData>(); //조건 리스트

	//조건 체크
	public bool CheckCondition(EventBuffUserValue userValue)
	{
		// With no conditions, the buff applies to every player.
		if (_conditionList.Count < 1)	return true;

		for (int i = 0; i < _conditionList.Count; ++i)
		{
			conditionData data = _conditionList[i];

			// Null entries, unknown types and empty value lists are skipped, so they never exclude
			// a player.
			if (data == null)	continue;
			if (data._conditionType <= condition.none || data._conditionType >= condition.size)	continue;	//타입 이상한건 패스

			List<int> value = data._conditionValueList;
			if (value == null || value.Count < 1)	continue;

			switch (data._conditionType)
			{
				case condition.condition_honor:
					// Honor needs exactly two values, read as an inclusive min and max; a list of
					// any other length fails the player.
					if (2 != value.Count)	return false;

					if (userValue._honorPoint < 1 && userValue._userId < 1)	return false;

					// Players with honor below 1 never pass, whatever the range.
					if (userValue._honorPoint < 1)	return false;

					int min = value[0];
					int max = value[1];

					// Example: range [100, 500] accepts 100, 300 and 500 but rejects 99 and 501.
					if (min > userValue._honorPoint || max < userValue._honorPoint)	return false;

					break;
				case condition.condition_battleType:
					// The battle type enum is compared by its integer value.
					if (!value.Contains((int)userValue._battleType))	return false;
					break;
				case condition.condition_worldId:
					if (!value.Contains(userValue._worldId))	return false;
					break;
				case condition.condition_worldGroup:
					// Derived properties resolve through design tables and return 0 for an unknown
					// id, so such a player passes only if 0 is listed.
					if (!value.Contains(userValue._worldGroup))	return false;
					break;
				case condition.condition_characterId:
					if (!value.Contains(userValue._characterId))	return false;
					break;
				case condition.condition_characterJobGrade:
					if (!value.Contains(userValue._characterJobGrade))	return false;
					break;
				case condition.condition_itemId:
					if (!value.Contains(userValue._itemId))	return false;
					break;
				case condition.condition_itemGrade:
					if (!value.Contains(userValue._itemGrade))	return false;
					break;
				case condition.condition_monsterId:
					if (!value.Contains(userValue._monsterId))	return false;
					break;
				case condition.condition_monsterGrade:
					if (!value.Contains(userValue._monsterGrade))	return false;
					break;
				case condition.condition_monsterAttribute:
					if (!value.Contains(userValue._monsterAttribute))	return false;
					break;
				case condition.condition_monsterCamp:
					if (!value.Contains(userValue._monsterCamp))	return false;
					break;
				case condition.condition_dungeonId:
					if (!value.Contains(userValue._dungeonId))	return false;
					break;
				case condition.condition_dungeonAttribute:
					if (!value.Contains(userValue._dungeonAttribute))	return false;
					break;
				case condition.condition_dungeonGrade:
					if (!value.Contains(userValue._dungeonGrade))	return false;
					break;
				case condition.condition_essenceType:
					if (!value.Contains(userValue._essenceType))	return false;
					break;
				case condition.condition_facilityId:
					if (!value.Contains(userValue._facilityId))	return false;
					break;
			}
		}

		return true;
	}

	//값 가져오기
	public int GetValue()
	{
		return _valueList[0];
	}

	[System.Serializable]
	public class conditionData
	{
		public condition _conditionType; //조건 타입
		public List<int> _conditionValueList = new List<int>(); //조건 수치
	}
}
