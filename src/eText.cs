/// <summary>
/// Named string table ids of the confirmation messages that requests show.
/// </summary>
public enum eText
{
	Town_Msg_1 = 60947,		// 정상 수령하였습니다.
	PVP_ok_party = 60948,	// 설정 완료되었습니다.
}
