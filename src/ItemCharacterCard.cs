/*
 * Renders one item as a card in many list and reward screens. setCard stores up to six per-slot
 * honor values, runs base.setCard, decides the on/off state, then fills the main face and the
 * optional child overlays. setCardSubInfo first hides every child named in eControlChild, then
 * turns some back on. isChildState is a per-card-type whitelist that also gates the public setters
 * callers use afterwards, such as setProhibition, setIntimacy and Select. Honor is drawn from the
 * per-slot values, or from _totalHonorVestiture when that is positive. The three-argument setCard
 * overload sets that total before delegating so the honor overlay sees it.
 */
using UnityEngine;
using System;

public class ItemCharacterCard : BaseCard
{
	public DesignItem _designItem;
	/// <summary>
	/// The names double as child object names, because setCardSubInfo looks children up by
	/// ToString; None and Size only bound that loop. A child whose object name differs from every
	/// enum name is not hidden by the loop.
	/// </summary>
	enum eControlChild
	{
		None				= 0,
		New					,
		Select				,
		Prohibition			,
		Plus				,
		Rumor				,
		DungeonLevelUp		,
		StackLabel			,
		Intimacy			,			
		DropInfo			,
		CharacterProduce	,	//캐릭터 생산 Stat
		FacilityLevel		,			
		Size				,
	}
	
	/// <summary>
	/// Six per-slot honor values; setChildHonor adds them up when no positive total is set.
	/// </summary>
	private byte _honorVestiture0;
	private byte _honorVestiture1;
	private byte _honorVestiture2;
	private byte _honorVestiture3;
	private byte _honorVestiture4;
	private byte _honorVestiture5;
	/// <summary>
	/// A positive value replaces the per-slot sum. The longer setCard overload never writes it, so
	/// a value set earlier stays for later calls on the same card.
	/// </summary>
	private Int16 _totalHonorVestiture;
	/// <summary>
	/// Filled from StackLabel's text the first time that label is reached while this field is
	/// empty.
	/// </summary>
	private System.String stackLabelFormat = System.String.Empty;

	/// <summary>
	/// The per-slot honor bytes default to 0 here, so only the total can make the honor overlay
	/// appear.
	/// </summary>
	public void setCard( Item data, CardType type, Int16 totalHonorVestiture, bool isDetail = false, BaseCardToolTip toolTipScript = null )
	{
		_totalHonorVestiture = totalHonorVestiture;
		setCard( data, type, isDetail, toolTipScript );
	}

	/// <summary>
	/// base.setCard runs first, and the honor fields are assigned before setCardMainInfo because
	/// setChildHonor, called at its end, reads them.
	/// </summary>
	public void setCard( Item data, CardType type,  bool isDetail = false, BaseCardToolTip toolTipScript = null, byte honorVestiture0 = 0, byte honorVestiture1 = 0, byte honorVestiture2 = 0, byte honorVestiture3 = 0, byte honorVestiture4 = 0, byte honorVestiture5 = 0 )
	{
		base.setCard( data, type, isDetail, toolTipScript );
		_honorVestiture0			= honorVestiture0;
		_honorVestiture1			= honorVestiture1;
		_honorVestiture2			= honorVestiture2;
		_honorVestiture3			= honorVestiture3;
		_honorVestiture4			= honorVestiture4;
		_honorVestiture5			= honorVestiture5;

		bool isState		= getState();
		setCardState( isState );
		setCardMainInfo();
		setCardSubInfo();
	}

	protected override void setCardMainInfo()
	{
		// Without a design row the image, name and honor overlay are left as they were.
		if( _designItem == null )
		{
			return;
		}

		Transform tr			= transform.Find("On");
		UISprite cardImage		= tr.Find("Image").GetComponent<UISprite>();
		UISprite gradeCardImage	= tr.Find("background").GetComponent<UISprite>();
		UILabel itemName		= tr.Find("NameLabel").GetComponent<UILabel>();

		// 아이템 이미지
		cardImage.atlas			= ResManager.GetAtlas( _designItem._folder, _designItem._atlas );
		cardImage.spriteName	= _designItem._image;
		
		// 아이템 등급 이미지
		DesignItemGrade itemGradeData	= TableManager.Instance.GetDesignItemGrade( _designItem._grade );
		gradeCardImage.atlas	= ResManager.GetAtlas( itemGradeData._folder, itemGradeData._atlas );
		gradeCardImage.spriteName	= itemGradeData._image;

		// 부가 아이콘
		UISprite gradeHeadIcon		= tr.Find("HeadBG").GetComponent<UISprite>();
		gradeHeadIcon.gameObject.SetActive( false );
		// The grade head icon is shown only when the grade row names a grade image.
		if( itemGradeData._gradeImage.Length > 0 )
		{
			gradeHeadIcon.gameObject.SetActive( true );
			gradeHeadIcon.atlas		= ResManager.GetAtlas( itemGradeData._gradeImageFolder, itemGradeData._gradeImageAtlas );
			gradeHeadIcon.spriteName	= itemGradeData._gradeImage;
		}

		// 아이템 이름
		string itemNameString		= TableManager.String( _designItem._name );
		// A name of five or more characters is cut to its first four plus "..": a six-character
		// name becomes four characters and "..", while a four-character name stays whole. The
		// grade's _nameLabel is written in front, and "[-]" closes that NGUI color markup.
		if( itemNameString.Length >= 5 )
		{
			itemNameString			= itemNameString.Substring( 0, 4 );
			itemNameString			+= "..";
		}
		itemName.text				= string.Format("{1}{0}[-]", itemNameString, itemGradeData._nameLabel );		

		GameObject enchantIcon		= transform.Find("On").Find("Enchant").gameObject;
		GameObject attrIcon			= transform.Find("On").Find("Enchant_Equip").gameObject;
		enchantIcon.SetActive( false );
		attrIcon.SetActive( false );
		// Enchant and attribution icons are considered only for design type 1 with data present;
		// both are hidden first so a reused card does not keep old icons.
		if( _designItem._type == 1 && _data != null )
		{
			Item item				= _data as Item;
			if( item._magicId > 0 )
			{
				enchantIcon.SetActive( true );
			}

			if( item._isAttribution == true )
			{
				attrIcon.SetActive(	true );
			}
		}

		setChildHonor();
	}

	protected override void setCardSubInfo()
	{
		Transform onTr			= transform.Find("On");
		Transform offTr			= transform.Find("Off");
		// Each enum child is searched under On first and then under Off, so a name that exists
		// under both only hides the On copy.
		for( eControlChild child = eControlChild.None; child < eControlChild.Size; ++child )
		{
			Transform childTr	= onTr.Find( child.ToString() );
			if( childTr == null )
			{
				childTr			= offTr.Find( child.ToString() );
			}

			if( null != childTr )
			{
				childTr.gameObject.SetActive( false );
			}
		}

		// Only children allowed for this card type are turned back on; the others stay hidden from
		// the loop above.
		if( isChildState( eControlChild.StackLabel ) == true )
		{
			setStackLabel();
		}
		
		if( isChildState( eControlChild.New ) == true )
		{
			setChildNew();
		}
		
		if( isChildState( eControlChild.Plus ) == true )
		{
			setChildPlus();
		}
		
		if( isChildState( eControlChild.Rumor ) == true )
		{
			setChildRumor();
		}
	}

	/// <summary>
	/// Leaves _designItem null when there is no data, which setCardMainInfo and getState then treat
	/// as "no design row".
	/// </summary>
	protected override void getDesignData()
	{
		_designItem	= null;
		if( _data != null )
		{
			_designItem		= (_data as Item).getDesignData();
		}
	}

	//new 표시
	private void setChildNew()
	{
		if( _data == null )
		{
			return;
		}
		
		GameObject childObj			= transform.Find("On").Find("New").gameObject;
		if( _data._isNew == true )
		{
			childObj.SetActive( true );
		}
	}

	//스택표시
	private void setStackLabel()
	{
		if( _data == null )
		{
			return;
		}
		
		GameObject childObj			= transform.Find("On").Find("StackLabel").gameObject;

		if( null == childObj )
		{
			return;
		}

		GameObject childUpCnt			= transform.Find("On").Find("UpgradeCount").gameObject;

		if( null == childUpCnt )
		{
			return;
		}

		UILabel labelObj			= childObj.GetComponent<UILabel>();
		UILabel labelUpCnt			= childUpCnt.GetComponent<UILabel>();

		if (string.IsNullOrEmpty(stackLabelFormat)) {
			stackLabelFormat = labelObj.text;
		}

		Item ItemData				= _data as Item;
		DesignItem itemData			= ItemData.getDesignData();
		if( itemData != null )
		{
			// An item with a design row shows UpgradeCount instead of StackLabel: enchant level 0
			// gives an empty text, and level 3 gives "+3".
			childObj.SetActive(		false );
			childUpCnt.SetActive(	true );
			if( ItemData._enchantLevel == 0 )
			{
				labelUpCnt.text			= System.String.Empty;
			}
			else
			{
				labelUpCnt.text			= "+" + ItemData._enchantLevel;
			}
		}
	}
	
	//사용 금지표시
	public override void setProhibition( bool isProhibition, long count = -1 )
	{
		// This setter and the ones below do nothing when isChildState rejects the child for the
		// current _cardType, so callers can call them for any card.
		if( isChildState( eControlChild.Prohibition ) == true )
		{
			setChildProhibition( isProhibition, count );
		}
	}
	
	//애정도 아이템표시
	public override void setIntimacy( Int32 intimacyID )
	{
		if( isChildState( eControlChild.Intimacy ) == true )
		{
			setChildIntimacy( intimacyID );
		}
	}

	//드랍 정보
	public void setDropInfo( Int32 intimacyID )
	{
		if( isChildState( eControlChild.DropInfo ) == true )
		{
			setChildDropInfo( intimacyID );
		}
	}
	
	//던전 레벨업
	public override void setDungeonLevelUp( bool isDungeonLevelUp )
	{
		if( isChildState( eControlChild.DungeonLevelUp ) == true )
		{
			setChildDungeonLevelUp( isDungeonLevelUp );
		}
	}

	//캐릭퍼 생산 Stat 표시
	public void setCharacterProduce( bool isResource, Int32 stat )
	{
		if( isChildState( eControlChild.CharacterProduce ) == true )
		{
			setChildCharacterStat( isResource, stat );
		}
	}

	//시설 레벨 표시
	public void setFacilityLevel( Int32 level )
	{
		if( isChildState( eControlChild.FacilityLevel ) == true )
		{
			setChildFacilityLevel( level );
		}
	}
	
	//선택 표시
	public override void Select( bool isSelect )
	{
		if( isChildState( eControlChild.Select ) == true )
		{
			setChildSelect( isSelect );
		}
	}
	
	//이름 숨기기
	public void HideName()
	{
		Transform tr		= transform.Find("On");
		tr.Find("NameLabel").gameObject.SetActive( false );
	}
	
	//선택시 아이템 표시
	private void setChildSelect( bool isSelect )
	{
		if( _data == null )
		{
			return;
		}
		
		GameObject childObj			= transform.Find("On").Find("Select").gameObject;
		if( isSelect == true )
		{
			childObj.SetActive( true );
		}
		else
		{
			childObj.SetActive( false );
		}
	}
	
	private void setChildPlus()
	{
		// Plus is an Off-side overlay, shown only while the card is in its off state.
		if( getState() == false )
		{
			GameObject childObj			= transform.Find("Off").Find("Plus").gameObject;
			childObj.SetActive( true );
		}
	}
	
	// 소문 표시
	private void setChildRumor()
	{
		if( _data == null )
		{
			return;
		}

		GameObject childObj			= transform.Find("On").Find("Rumor").gameObject;
		if( (_data as Item)._isRumor == true )
		{
			childObj.SetActive( true );
		}
		else
		{
			childObj.SetActive( false );
		}
	}
	
	//사용 금지표시
	private void setChildProhibition( bool isProhibition = false, long count = -1 )
	{
		if( _data == null )
		{
			return;
		}
		
		Item itemData				= _data as Item;
		if( itemData == null )
		{
			return;
		}
		
		if( _designItem == null )
		{
			return;
		}
	
		// 판매목록에서 가격이 0이면 표시해준다.(판매할수 없다)
		if( _cardType == CardType.Item_Sell_SelectItem )
		{
			DesignItem itemDS				= (_data as Item).getDesignData();
			if( itemDS == null )
			{
			return;
			}
			if( itemDS._salePrice == 0 )
			{
				isProhibition = true;
			}
		}
		GameObject childObj			= transform.Find("On").Find("Prohibition").gameObject;
		// With the default count of -1, or design id 1, 2 or 201 to 210, only the overlay is
		// toggled. Otherwise StackLabel shows "count / needed", for example count 3 and _count 5
		// gives "[FF0000]3 / 5[-]" in red, while count 5 or more is shown plain.
		if( count == -1 || itemData._designId == 1 || itemData._designId == 2 
			|| ( 200 < itemData._designId && itemData._designId < 211 )  )
		{
			childObj.SetActive( isProhibition );
		}
		else
		{
			childObj.SetActive( false );
			UILabel labelObj			= transform.Find("On").Find("StackLabel").GetComponent<UILabel>();
			labelObj.gameObject.SetActive( true );
			if (string.IsNullOrEmpty(stackLabelFormat)) {
				stackLabelFormat = labelObj.text;
			}
			//보유량이 넉넉하면
			if( count >= itemData._count )
			{
				labelObj.text = String.Format( "{0} / {1}", count, itemData._count );
			}
			//부족하면
			else
			{
				labelObj.text = String.Format( "[FF0000]{0} / {1}[-]", count, itemData._count);
			}
		}
	}
	
	//애정도 표시
	private void setChildIntimacy( Int32 intimacyID )
	{
		if( _data == null )
		{
			return;
		}
		
		Item itemData				= _data as Item;
		if( itemData == null )
		{
			return;
		}
		
		if( _designItem == null )
		{
			return;
		}
		
		GameObject childObj			= transform.Find("On").Find("Intimacy").gameObject;
		// Intimacy ids of 0 or below hide the overlay.
		if( intimacyID > 0 )
		{
			childObj.SetActive( true );
			UILabel label				= childObj.transform.Find("StaticLabel").GetComponent<UILabel>();
			label.text					= TableManager.Instance.GetIntimacyString( intimacyID );
		}
		else
		{
			childObj.SetActive( false );
		}
	}

	//던젼 레벨업표시
	private void setChildDungeonLevelUp( bool isDungeonLevelUp )
	{
		if( _data == null )
		{
			return;
		}
		GameObject childObj			= transform.Find("On").Find("DungeonLvUP").gameObject;
		childObj.SetActive( isDungeonLevelUp );
	}

	//캐릭터 생산 Stat
	private void setChildCharacterStat( bool isResource, Int32 stat )
	{
		if( _data == null )
		{
			return;
		}

		GameObject childObj			= transform.Find("On").Find("CharacterProduce").gameObject;
		// A stat of 0 is still shown; only negative values hide it. isResource picks string 52823,
		// otherwise 52824.
		if( stat >= 0 )
		{
			childObj.SetActive( true );
			UILabel label			= childObj.transform.Find("StaticLabel").GetComponent<UILabel>();
			if( isResource == true )
			{
				label.text = String.Format( TableManager.String( 52823 ), stat );
			}
			else
			{
				label.text = String.Format( TableManager.String( 52824 ), stat );
			}
		}
		else
		{
			childObj.SetActive( false );
		}
	}

	//아이템 드랍 정보
	private void setChildDropInfo( Int32 intimacyID )
	{
		if( _data == null )
		{
			return;
		}
		GameObject childObj	= transform.Find("On").Find("DropIntimacy").gameObject;
		if ( intimacyID > 0 )
		{
			childObj.SetActive( true );
			UILabel label		= childObj.transform.Find("Label").GetComponent<UILabel>();
			label.text			= TableManager.Instance.GetIntimacyString( intimacyID );
		}
		else
		{
			childObj.SetActive( false );
		}
	}

	//시설 레벨 표시
	private void setChildFacilityLevel( Int32 level )
	{
		if( _data == null )
		{
			return;
		}
		GameObject childObj	= transform.Find("On").Find("FacilityLevel").gameObject;
		// Levels of 0 or below hide the overlay; level 4 shows "Level 4".
		if ( level > 0 )
		{
			childObj.SetActive( true );
			UILabel label		= childObj.transform.Find("Label").GetComponent<UILabel>();
			label.text			= "Level "+level;
		}
		else
		{
			childObj.SetActive( false );
		}
	}


	//설계도 심닳 안된 아이템
	public void setHiddonItem()
	{
		// Forces the On side visible with its Hidden overlay, whatever getState decided.
		transform.Find("Off").gameObject.SetActive( false );
		Transform tr					= transform.Find("On");
		tr.gameObject.SetActive(		true );
		tr.Find("Hidden").gameObject.SetActive( true );
	}

	//영웅심 표시
	private void setChildHonor()
	{
		GameObject childObj = transform.Find("On").Find("Honor").gameObject;
		if ( _data == null )
		{
			childObj.SetActive(false);
			return;
		}

		// Six bytes sum to at most 1530, which fits Int16. Slots 10, 0 and 5 give 15, but a total
		// of 40 replaces that with 40; a result of 0 hides the overlay.
		Int16 honor = 0;

		honor += _honorVestiture0;
		honor += _honorVestiture1;
		honor += _honorVestiture2;
		honor += _honorVestiture3;
		honor += _honorVestiture4;
		honor += _honorVestiture5;

		if( _totalHonorVestiture > 0 )
		{
			honor = _totalHonorVestiture;
		}

		if( honor == 0 )
		{
			childObj.SetActive(false);
		}
		else
		{
			UILabel labelObj				= childObj.transform.Find("Label").GetComponent<UILabel>();
			labelObj.text					= honor.ToString();

			// The honor value itself is the lookup key for the icon row.
			DesignHonor designData				= TableManager.Instance.GetDesignHonor( honor ); 
			UISprite imageObj					= childObj.transform.Find("Icon").GetComponent<UISprite>();
			imageObj.atlas						= ResManager.GetAtlas( designData._cardFolder, designData._cardAtlas );
			imageObj.spriteName					= designData._cardImage;
			childObj.SetActive(true);
		}
	}

	public void setBan(bool isBan)
	{
		GameObject childObj				= transform.Find("On").Find("Ban").gameObject;
		if ( _data == null )
		{
			childObj.SetActive(false);
		}
		// The final call decides visibility, so the overlay ends as isBan even when _data is null.
		childObj.SetActive(isBan);
	}

	public void setNeedUse(bool isNeedUse)
	{
		GameObject childObj				= transform.Find("On").Find("NeedUse").gameObject;
		if ( _data == null )
		{
			childObj.SetActive(false);
		}
		// As in setBan, isNeedUse alone decides the final visibility.
		childObj.SetActive(isNeedUse);
	}

	//아이템 ON OFF상태
	public override bool getState()
	{
		// With no data the card is on if a design row exists. With data, an Item whose
		// _isCondition is false and whose _idx is 0 is off, as is one with no design row.
		if( _data == null )
		{
			if( _designItem == null )
			{
				return false;
			}
		}
		else
		{
			Item itemData			= _data as Item;
			if( itemData._isCondition == false && itemData._idx == 0 )
			{
				return false;
			}

			if( _designItem == null )
			{
				return false;
			}
		}
		return true;
	}
	
	//표시할 자식인가?
	private bool isChildState( eControlChild child )
	{	
		// Any pairing not listed, and every child for Item_Auction_Sell_BUY, returns false. For
		// example, Item_Dungeon allows Prohibition, DungeonLevelUp, StackLabel and
		// CharacterProduce.
		switch( _cardType )
		{
		//	리스트형.
		case CardType.Item_Facility:{
			if( child ==eControlChild.Select ) return true;
			if( child ==eControlChild.StackLabel ) return true;
			if( child ==eControlChild.FacilityLevel ) return true;
			}break;
		case CardType.Item_AlchemySelectItem:{
			if( child ==eControlChild.Select ) return true;
			if( child ==eControlChild.FacilityLevel ) return true;
			}break;
		case CardType.Item_Inventory_SelectItem:{
			if( child ==eControlChild.New ) return true;
			if( child ==eControlChild.Select ) return true;
			if( child ==eControlChild.StackLabel ) return true;
			}break;
		case CardType.Item_Sell_SelectItem:{
			if( child ==eControlChild.New ) return true;
			if( child ==eControlChild.Prohibition ) return true;
			if( child ==eControlChild.StackLabel ) return true;
			}break;
		case CardType.Item_Check_Condition:{
			if( child ==eControlChild.Prohibition ) return true;
			if( child ==eControlChild.StackLabel ) return true;
			}break;
		case CardType.Item_Expedition_Reward:{
			if( child ==eControlChild.Prohibition ) return true;
			if( child ==eControlChild.StackLabel ) return true;
			}break;
		case CardType.Item_Character_Inventory:
		case CardType.Item_Character_Inventory_ToolTip:{
			if( child ==eControlChild.Plus ) return true;
			if( child ==eControlChild.StackLabel ) return true;
			}break;
		case CardType.Item_mail:{
			if( child ==eControlChild.StackLabel ) return true;
			}break;
		case CardType.Item_Explore:{ // - tooltip 상태에서 선택된 화면.
			if( child ==eControlChild.Rumor ) return true;
			if( child ==eControlChild.StackLabel ) return true;
			}break;
		case CardType.Item_ExploreReward:{
			if( child ==eControlChild.Rumor ) return true;
			if( child ==eControlChild.StackLabel ) return true;
			if( child ==eControlChild.Intimacy ) return true;
			}break;
		case CardType.Item_Reward:{
			if( child ==eControlChild.Prohibition ) return true;
			if( child ==eControlChild.StackLabel ) return true;
			}break;
		case CardType.Item_Dungeon:{
			if( child ==eControlChild.Prohibition ) return true;
			if( child ==eControlChild.DungeonLevelUp ) return true;
			if( child ==eControlChild.StackLabel ) return true;
			if( child ==eControlChild.CharacterProduce ) return true;
			}break;
		case CardType.Item_DungeonOccupy:{
			if( child ==eControlChild.Prohibition ) return true;
			if( child ==eControlChild.DungeonLevelUp ) return true;
			if( child ==eControlChild.StackLabel ) return true;
			}break;
		case CardType.Item_Normal:
		{
			if( child == eControlChild.StackLabel )
			{
				return true;
			}
		}break;
		case CardType.Item_Auction_Sell:
		{
			if( child == eControlChild.StackLabel )
			{
				return true;
			}
		}break;
		case CardType.Item_Auction_Sell_BUY:
		{
		}break;
		case CardType.Item_Sell_Selected:
		{
			if( child == eControlChild.StackLabel )
			{
				return true;
			}
		}break;
		case CardType.Item_Inventory_Selected:
		{
			if( child == eControlChild.StackLabel )
			{
				return true;
			}
		}break;
		case CardType.Item_EquipIventory_SelectItem:
		{
			if( child == eControlChild.StackLabel )
			{
				return true;
			}
		}break;
		case CardType.Item_SearchDrop:
		{
			if( child == eControlChild.Rumor )
			{
				return true;
			}
			if( child == eControlChild.StackLabel )
			{
				return true;
			}
			if( child == eControlChild.DropInfo )
			{
				return true;
			}
		}break;
		case CardType.Item_Report:
		{
			if( child == eControlChild.StackLabel )
			{
				return true;
			}
		}break;
		case CardType.Item_BossDrop:
		{
			if( child == eControlChild.StackLabel )
			{
				return true;
			}
		}break;
		case CardType.Item_RandomboxDrop:
		{
			if( child == eControlChild.StackLabel )
			{
				return true;
			}
		}break;
		case CardType.Item_Shop_ETC:
		{
			if( child == eControlChild.StackLabel )
			{
				return true;
			}
			
		}break;
		case CardType.Item_Upgrade:
		case CardType.Item_Enchant:
		{
			if( child == eControlChild.StackLabel )
			{
				return true;
			}
			if( child == eControlChild.Plus )
			{
				return true;
			}
		}break;
		case CardType.Item_Upgrade_Select:
		{
			if( child == eControlChild.StackLabel )
			{
				return true;
			}
			
			if( child == eControlChild.Select )
			{
				return true;
			}
		}break;

		}
		return false;
	}

	//(판매하기 강화창에 사용됨)
	protected override void duplicateCard( bool isValid, float scaleTime )
	{
		// Acts only when the card carries an ItemSellDuplicate component, the design sale price is
		// nonzero and isValid is true.
		if( _data == null )
		{
			return;
		}
		Item item				= _data as Item;
		if( item == null )
		{
			return;
		}
		ItemSellDuplicate script = gameObject.GetComponent<ItemSellDuplicate>();
		if( null != script )
		{
			if( item.getDesignData()._salePrice != 0 && isValid == true )
			{
				// The copy at 1.1 scale and the release of the owner list's scroll press happen
				// only while _validDuplicateCheck is false. Once it is true, later calls only
				// update the scale.
				if( _validDuplicateCheck == false )
				{
					_validDuplicateCheck		= true;
					script.Copy( new Vector3( 1.1f,
					                          1.1f,
					                          0f ) );

					if( null != _ownerList )
					{
						_ownerList.getScrollView().Press( false );
					}
				}
				script.updateScale( scaleTime );
			}
		}
	}
}
