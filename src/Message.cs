/// <summary>
/// Named string table ids of messages shown by code.
/// </summary>
public static class Message
{
	public enum string_index
	{
		STR_NOT_COUNT_GOLD = 53503,				// 골드 부족
		STR_ITEM_CHOOSEGET_NOTSEL = 53666,		// 선택한 보상 없음
		STR_NOT_COUNT_CASH = 60010,				// 캐시 부족
		STR_LIMIT_TOTAL_COUNT_ERROR = 60945,	// 구매 제한 횟수 초과
		STR_NOREMOVE_FILTER = 60946,			// 고정 필터는 해제할 수 없음
	}
}
