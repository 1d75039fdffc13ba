/// <summary>
/// 우편
/// </summary>
public class DesignMailBox
{
	/// <summary>
	/// The values are stored in the table, so existing numbers must not change.
	/// </summary>
	public enum eDescriptionType
	{
		none = 0,
		Auction_Buy = 1,
		/// <summary>
		/// Auction entries continue implicitly, from 2 to 5.
		/// </summary>
		Auction_Sell_Cancel,
		Auction_Sell,
		Auction_Return,
		Auction_Charge,

		GM_Event_Reward = 11,
		System_Attendance = 12,
		System_Login_Reward = 13,
		System_Tutorial = 14,
		System_Scenario = 15,
		System_Ranking = 16,
		GM_Vita = 17,
		GM_Betazone = 18,
		System_Attend = 19,

		Shop_Buy = 21,

        // 연합 후원 메일 발송
        GM_Vita_Support = 31,

        // 운영자 생성 지급
        GM_Create = 32,

        GM_Viscount = 33,
		Essence_GetEssence = 41,

		/// <summary>
		/// Monthly_N equals 1000 + N, for N from 1 to 30. The implicit numbering relies on the
		/// entries staying in order.
		/// </summary>
		Monthly = 1000,
        Monthly_1,
        Monthly_2,
        Monthly_3,
        Monthly_4,
        Monthly_5,
        Monthly_6,
        Monthly_7,
        Monthly_8,
        Monthly_9,
        Monthly_10,
        Monthly_11,
        Monthly_12,
        Monthly_13,
        Monthly_14,
        Monthly_15,
        Monthly_16,
        Monthly_17,
        Monthly_18,
        Monthly_19,
        Monthly_20,
        Monthly_21,
        Monthly_22,
        Monthly_23,
        Monthly_24,
        Monthly_25,
        Monthly_26,
        Monthly_27,
        Monthly_28,
        Monthly_29,
        Monthly_30,

        /// <summary>
        /// size follows Monthly_30, so it equals 1031.
        /// </summary>
        size
	}

	/// <summary>
	/// 우편 타입
	/// </summary>
	public int _type;
	/// <summary>
	/// 발신자
	/// </summary>
	public int _addresser;
	/// <summary>
	/// 내용
	/// </summary>
	public int _description;
	/// <summary>
	/// 이미지 폴더
	/// </summary>
	public string _folder;
	/// <summary>
	/// 이미지 Atlas
	/// </summary>
	public string _atlas;
	/// <summary>
	/// 이미지 image
	/// </summary>
	public string _image;
	/// <summary>
	/// 시간
	/// </summary>
	public int _time;
}
