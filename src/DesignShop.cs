using System;
using System.Collections.Generic;

/// <summary>
/// 기존 보상 테이블 + 상점 테이블
/// </summary>

public class DesignShop
{
	/// <summary>
	/// Size closes the main categories 1 to 5. QuickShop sits outside that range at 11, so loops
	/// bounded by Size never reach it.
	/// </summary>
	public enum Category
	{
		None = 0,
		Package = 1,
		Cash = 2,
		Etc = 3,
		Temp = 4,
		Event = 5,
		Size = 6,

		QuickShop = 11,
		
	}

	/// <summary>
	/// TimeCount applies both the time window and the count limit.
	/// </summary>
	public enum LimitedType
	{
		None = 0,
		Time = 1,
		Count = 2,
		TimeCount = 3,
	}

	/// <summary>
	/// This is the period unit used when _limitedType involves time.
	/// </summary>
	public enum LimitedTimeType
	{
		None = 0,
		Hour = 1,
		Day = 2,
		Week = 3,
		Month = 4,
	}

	/// <summary>
	/// Montyly is spelled as it stands. Renaming the member breaks references to it, though the
	/// value 1 is what the data stores.
	/// </summary>
	public enum FunctionType
	{
		None = 0,
        Montyly	= 1,
        AddCamp = 2,
        ChangeName = 10,
	}

	// _imageType: the product image is an atlas sprite or the card of the item whose id is _image.
	public enum ImageType
	{
		Sprite = 1,
		Item = 2,
	}

    /// <summary>
    /// 패키지 구성 아이템 정보
    /// </summary>
    public class PackageData
    {
        /// <summary>
        /// This is the item id in the package.
        /// </summary>
        public int _id;
        /// <summary>
        /// This is the quantity of that item.
        /// </summary>
        public int _value;
    }


    /// <summary>
    /// 기존 인덱스
    /// </summary>
    public int _id;
	/// <summary>
	/// 상품 타입 (1 패키지, 2 캐쉬판매, 3 기타, 4 임시, 5 이벤트)
	/// </summary>
	public int _category;
	/// <summary>
	/// 카테고리 정렬 순서
	/// </summary>
	public int _order;
	/// <summary>
	/// 이벤트 상품 카테고리 정렬 순서
	/// </summary>
	public int _promotionOrder;
	/// <summary>
	/// 상품 판매가능 시간
	/// </summary>
	public DateTime _startTime;
	/// <summary>
	/// 상품 판매가능 종료
	/// </summary>
	public DateTime _endTime;
	/// <summary>
	/// 상품명 (string)
	/// </summary>
	public int _name;
	/// <summary>
	/// 짧은 상품 설명 (string)
	/// </summary>
	public int _description;
	/// <summary>
	/// 긴 상품 설명 (string)
	/// </summary>
	public int _longDescription;
    /// <summary>
    /// 상품 판매에 필요한 명예의 전당 레벨
    /// </summary>
    public int _needHonor;
	/// <summary>
	/// 해당 명예의 전당 레벨 이상이 되면 구매 불가
	/// </summary>
	public int _maxHonor;
	/// <summary>
	/// 캐시샵 전용 제한 타입(0 : 없음, 1.시간 2.회수 3.회수/시간)
	/// </summary>
	public LimitedType _limitedType;
    /// <summary>
    /// 제한 회수
    /// </summary>
    public int _limitedCount;
	/// <summary>
	/// 캐시샵 전용 제한 시간 타입(1 : 시 2.일 3.주 4.월) 
	/// </summary>
	public LimitedTimeType _limitedTime;
	/// <summary>
	/// 캐시샵 전용 환급 공지(string)
	/// </summary>
	public int _refundNotice;
    /// <summary>
    /// 판매 타입
    /// </summary>
    public int _sellType;
    /// <summary>
    /// 판매 가격
    /// </summary>
    public int _price;
    /// <summary>
    /// 보상 아이템 타입
    /// </summary>
    public int _itemType;
	/// <summary>
	/// 해당 타입별 고유 인덱스
	/// </summary>
	public int _itemValue;
    /// <summary>
    /// 아이템 보너스 수량
    /// </summary>
    public int _itemBonusValue;
	/// <summary>
	/// 해당 이미지 Atlas Folder
	/// </summary>
	public string _folder;
	/// <summary>
	/// 해당 이미지 Atlas
	/// </summary>
	public string _atlas;
	/// <summary>
	/// 해당 이미지 image
	/// </summary>
	public string _image;
	/// <summary>
	/// 해당 이미지 라벨 오버레이
	/// </summary>
	public string _label;
	/// <summary>
	/// 기능을 추가할때 사용
	/// </summary>
	public FunctionType _functionType;
	/// <summary>
	/// 기능값
	/// </summary>
	public int _functionValue;
    /// <summary>
    /// IOS 인앱 상품 코드
    /// </summary>
    public int _iosProductId;
    /// <summary>
    /// 안드로이드 인앱 상품 코드
    /// </summary>
    public int _androidProductId;
    /// <summary>
    /// 원스토어 인앱 상품 코드 
    /// </summary>
    public int _oneStoreProductId;
    /// <summary>
    /// 아이템이나 캐릭터 정보 출력(true : 정보, false : 수량, 이펙트)
    /// </summary>
    public bool _informationType;
    /// <summary>
    /// 배수
    /// </summary>
    public int _multiple;
	/// <summary>
	/// 이미지 형태
	/// </summary>
	public int _imageType;
    /// <summary>
    /// 보상 번들 그룹
    /// </summary>
    public int _stepGroup;
    /// <summary>
    /// 보상 번들 순서
    /// </summary>
    public int _step;
    /// <summary>
    /// 보상 획득 값
    /// </summary>
    public int _stepCompleteValue;
    /// <summary>
    /// 우편함 ID
    /// </summary>
    public int _mailboxId;
    /// <summary>
    /// 패키지 구성 아이템
    /// </summary>
    public List<PackageData> _packageItem = new List<PackageData>();
}
