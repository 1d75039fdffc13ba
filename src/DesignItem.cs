using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One row of the item table.
/// </summary>
public class DesignItem
{
	public enum functionType {
		notexists = -1,
		none = 0,
		character = 1,
		monster = 2,
		gachaCharacter = 3,
		gachaMonster = 4,
		gachaItem = 5,
		explore = 6,
		chooseCharacter = 7,
		chooseMonster = 8,
		chooseEquipItem = 9,
		changeUserName = 10,
		characterPromotion = 11,
		characterEnchant = 12,
		size = 13,
	}

	public enum APType
	{
		None = 0,
		IntervalHour,
		JustHour,
		Day
	}

	public int _index;
	public int _name;                 //아이템 이름 index
	public int _grade;                //아이템 등급
	public int _type;                 //아이템 메인 타입(장비,소모품,조합,키)
	public int _detailType;           //아이템 서브 타입(장비 ,변신아이템,포션,명함,장신구,메달,낡은명함,토큰,공명명함,치장,악세사리)
	public string _folder;            //폴더 명 아이템 아이콘 이미지
	public string _atlas;             //아틀라스 파일 명 아이템 아이콘 이미지
	public string _image;             //이미지 파일명 아이템 아이콘 이미지
	public int _salePrice;            //판매시 버는 금액
	public int _banAuction;           //경매 불가능 처리(0이면 가능 1이면 불가)
	public int _auctionValue;         //경매시 기준 가격
	public int _auctionValueMin;      //경매시 낙찰 최소 가격 (낙찰받기 버튼 추가시 사용)
	public int _auctionValueMax;      // 경매시 낙찰 최대 가격 (낙찰받기 버튼 추가시 사용)
	public int _stackCount;           //최대 스택 수량
	public int _description;          //아이템 설명
	public functionType _useFunctionType;  //아이템 사용 타입
	public int _useFunctionValue;     //아이템 사용값(아이템 타입에따라 다르게 사용됨)
	public int _useFunctionCondition; //아이템 사용 조건값(아이템 타입에 따라 다르게 사용됨)
	public bool _isAlbum;             //앨범 갱신
	public int _automaticsStackCount; //자동 스택 제한 횟수(ex : 10이면 최대 10개까지만 자동 스택됨)
	public string _roundFolder;       //배경이미지 폴더(몬스터용)
	public string _roundAtlas;        //배경이미지 아틀라스(몬스터용)
	public string _roundImage;        //배경이미지 파일명(몬스터용)
	public APType _apType;           //행동력 버프 타입
	public Color _textColor;          //아이템 이름 컬러
	public List<DesignSkillFunction> _functionList = new List<DesignSkillFunction>();      //블레싱 스킬(블레싱 사용 아이템)
	public Dictionary<int,int>	_needOptionPlusItemList = new Dictionary<int, int>();       //강화에 필요한 아이템 리스트(강화 가능 아이템)
	public List<int> _skillList = new List<int>();                              //스킬 발동 아이템

	public bool isMaterial()
	{
		// True for indexes 11-999, except 201-210 and 701-800. For example, 205 and 750 give false
		// and 300 gives true.
		bool ret = this._index > 10 && this._index < 1000 && (this._index <= 200 || this._index >= 211) && (this._index < 701 || this._index > 800);
		return ret;
	}

	/// <summary>
	/// The object needs a UISprite and a child UILabel; either one missing throws.
	/// </summary>
	public void SetItemInfo(GameObject obj, int count)
	{
		UISprite spriteItem = obj.GetComponent<UISprite>();
		spriteItem.atlas = ResManager.GetAtlas(this._folder, this._atlas);
		spriteItem.spriteName = this._image;
		
		UILabel labelCount = obj.GetComponentInChildren<UILabel>();
		labelCount.text = count.ToString();
	}
	
	public void SetIcon(UISprite sprite)
	{
		if(sprite == null) return;

		sprite.atlas = ResManager.GetAtlas(this._folder, this._atlas);
		sprite.spriteName = this._image;
	}

	/// <summary>
	/// Items whose use type is notexists, size, none or explore cannot be used; every other type
	/// can.
	/// </summary>
	public bool isActive()
	{
		if (this._useFunctionType == DesignItem.functionType.notexists || this._useFunctionType == DesignItem.functionType.size || this._useFunctionType == DesignItem.functionType.none || this._useFunctionType == DesignItem.functionType.explore) {
			return false;
		}
		return true;
	}
}
