/*
 * Shows one production facility as a popup: a grid of item cards for every production recipe of
 * the facility's type, a detail panel for the selected recipe, a craft count slider and the
 * player's currency totals. InitPopup must run first, because it caches the buttons, labels and
 * consume checker that later calls use. Card selection, level-ups and button presses all go
 * through initProduction and UpdateInformation, which read the shared _selectedId and rebuild the
 * UI. The chosen craft count is kept in _craftCountValue and pushed to CheckConsume, so the cost
 * shown and the count sent with the craft request stay the same.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class PopupFacility2 : PopupBase
{
	/// <summary>
	/// Maps each production index to its card in the list grid, so the selected card can be
	/// highlighted and the previous one cleared; rebuilt on every initProduction.
	/// </summary>
	private Dictionary<int, ItemCard>	_cardList = new Dictionary<int, ItemCard>();

	private Transform				_infoOn;
	private Transform				_infoOff;

	// popup가 가리키는 facility id
	private int						_facilityId;
	
	// 선택된 item card를 informaiton에 보여줌
	private int						_selectedId;
	/// <summary>
	/// Design id of the item the selected recipe produces, 0 when nothing is selected; passed to
	/// the upgrade popup.
	/// </summary>
	private int						_selectedItemId;
	/// <summary>
	/// Clone of the selected item's card shown in the information panel; destroyed and replaced
	/// each time UpdateInformation runs.
	/// </summary>
	private GameObject				_selectedCard;
	/// <summary>
	/// True when the selected recipe needs an industry the player does not own or has not enabled;
	/// this blocks the make button.
	/// </summary>
	private bool					_checkIndustry;
	CheckConsumeFacility			_checkConsumeScript;

	UISlider						_craftCountSlider;
	UILabel							_craftCountLb;
	EventDelegate					_buttonEvent;
	string							_craftCountFormat		= string.Empty;
	/// <summary>
	/// Number of items to craft in one request, kept between 1 and MAX_CRAFT_COUNT by every path
	/// that changes it.
	/// </summary>
	int								_craftCountValue = 1;
	private const int				MAX_CRAFT_COUNT			= 100;	// 최대 제작 개수


	// 생산 가능 버튼이랑 불능 버튼 기본 처리
	private GameObject				_makeBtn;
	private GameObject				_notMakeBtn;

	// 화폐 정보
	private UILabel					_moneyLabel;
	private	UILabel					_cashLabel;
	private	UILabel					_essenceLabel;

	// Use this for initialization
	public void InitPopup(int facilityId, int selectedId = 0)
	{
		_facilityId			= facilityId;

		// Only one of these two buttons is shown at a time, depending on whether the facility
		// level reaches the selected recipe's level.
		_makeBtn			= transform.Find("MakeItemBtn").gameObject;
		_notMakeBtn			= transform.Find("NotEnoughLVBtn").gameObject;

		DesignFacility			des			= TableManager.Instance.GetFacility(_facilityId);
		
		// 철거 가능한 건물이면 보여줌
		if( des._canDemolish == true )
		{
			transform.Find("Demolish").gameObject.SetActive( true );
		}
		else
		{
			transform.Find("Demolish").gameObject.SetActive( false );
		}

		// All recipes share the facility's production type, and the town entry supplies the
		// current level that gates each recipe.
		List<DesignProduction>  productionList	= TableManager.Instance.GetProductionByType( des._productionType );
		Town					townFacility	= Global.Instance.GetInventory().GetTownFacility( _facilityId );

		// 건물의 이름
		UILabel					label			= transform.Find("Title").Find("Label").GetComponent<UILabel>();
		label.text								= TableManager.String( des._name );

		// 건물 아이콘
		UISprite				icon			= transform.Find("TopInfo").Find("FacilityIcon").GetComponent<UISprite>();
		icon.atlas								= ResManager.GetAtlas( des._folder, des._atlas );
		icon.spriteName							= des._image;

		// 건물 아이콘 밑에 이름
		label									= transform.Find("TopInfo").Find("FacilityIcon").Find("Label").GetComponent<UILabel>();
		label.text								= TableManager.String( des._name );

		//생산 필요 자원
		_checkConsumeScript = transform.Find("Infomation").Find("On").Find("Resource").Find("ConsumeCondition").GetComponent<CheckConsumeFacility>();

		// 건물 레벨
		label									= transform.Find("TopInfo").Find("Level").Find("Label").GetComponent<UILabel>();
		label.text								= string.Format("{0}", townFacility._level );


		// A caller passes an item design id, not a recipe index, so it is turned into the matching
		// recipe's index here; if no recipe makes that item, _selectedId stays as it was.
		if( 0 < selectedId )
		{
			foreach( DesignProduction p in productionList )
			{
				if( p._productionItem == selectedId )
				{
					_selectedId					= p._index;
					break;
				}
			}
		}

		// initProduction must run before UpdateInformation, since it fills _cardList and picks a
		// default selection when none is set.
		initProduction( productionList, townFacility );

		_infoOn									= transform.Find("Infomation").Find("On");
		_infoOff								= transform.Find("Infomation").Find("Off");
		UpdateInformation();

		_moneyLabel = transform.Find("Money").Find("Count").GetComponent<UILabel>( );
		_cashLabel = transform.Find("Cash").Find("Count").GetComponent<UILabel>( );
		_essenceLabel = transform.Find("Essence").Find("Count").GetComponent<UILabel>( );

		// Requires the three currency labels found just above.
		UpdateMoneyInfo();
	}

	public void UpdateMoneyInfo( )
	{
		_moneyLabel.text = string.Format( "{0:N0}", Global.Instance._GameData._gold );
		// The cash shown is the sum of normal and event cash; N0 adds thousands separators with no
		// decimals.
		_cashLabel.text = string.Format( "{0:N0}", ( Global.Instance._GameData._cash + Global.Instance._GameData._eventCash )  );
		_essenceLabel.text = string.Format( "{0:N0}", Global.Instance._GameData._currency.GetCurrency( Currency.eCurrency.essence5 )  );
	}

	// 건물 레벨업
	public void OnFacilityLevelUp()
	{
		// Rebuilds the cards and detail panel so recipes unlocked by the new level lose their
		// level marker and the make button can appear; _selectedId is kept.
		DesignFacility			des			= TableManager.Instance.GetFacility(_facilityId);
		List<DesignProduction>  productionList	= TableManager.Instance.GetProductionByType( des._productionType );
		Town					townFacility	= Global.Instance.GetInventory().GetTownFacility( _facilityId );

		// 건물 레벨
		UILabel					label			= transform.Find("TopInfo").Find("Level").Find("Label").GetComponent<UILabel>();
		label.text								= string.Format("{0}", townFacility._level );

		initProduction( productionList, townFacility );
		UpdateInformation();
	}

	private void initProduction( List<DesignProduction> list, Town townFacility )
	{
		// Cards are recreated from scratch each call, so the old lookup entries and grid children
		// are removed first.
		_cardList.Clear();

		GameObject				itemCardPrefab			= ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
		UIScrollView			scroll								= transform.Find("ItemList").Find("ScrollView").GetComponent<UIScrollView>();
		UIGrid					grid						= scroll.transform.Find("Grid").GetComponent<UIGrid>();
		Util.RemoveChild( grid.transform, true );
		foreach (DesignProduction p in list)
		{
			GameObject			itemCardObj					= NGUITools.AddChild(grid.gameObject, itemCardPrefab);
			// The card's GameObject name holds the recipe index; SelectItem parses it back with
			// int.Parse.
			itemCardObj.name								= string.Format("{0}", p._index);
			ItemCard			script						= itemCardObj.GetComponent<ItemCard>();

			// A duplicate recipe index keeps only the first card in the lookup.
			if(!_cardList.ContainsKey(p._index))
			{
				_cardList.Add(p._index, script);
			}
			
			Item				item						= new Item();
			item._designId										= p._productionItem;
			item._count											= p._productionItemValue;
			item._isCondition									= true;

			script.setCard( item, BaseCard.CardType.Item_Facility, false, null );

			// Locked recipes show their required level on the card; -1 marks a recipe the current
			// level can already make.
			if( townFacility._level < p._level )
			{
				script.setFacilityLevel( p._level );
			}
			else
			{
				script.setFacilityLevel( -1 );
			}

			SceneDirector.BuildButtonMessage( itemCardObj, this, "SelectItem" );

			// With no selection yet, the first recipe in the list becomes selected; later recipes
			// do not change it.
			if( _selectedId == 0 )
			{
				_selectedId = p._index;
			}
		}

		// Grid and scroll view are re-laid out after all children are added, so the list starts at
		// its top.
		grid.Reposition();
		scroll.ResetPosition();
	}

	// index인 item에 대한 informaiton을 보여줌
	public void UpdateInformation()
	{
		// With no recipe selected, the empty "Off" panel is shown in place of the details.
		if( _selectedId == 0 )
		{
			_selectedItemId								= 0;

			_infoOn.gameObject.SetActive( false );
			_infoOff.gameObject.SetActive( true );
			return;
		}

		DesignProduction		production				= TableManager.Instance.GetProduction( _selectedId );
		_selectedItemId								= production._productionItem;
		DesignItem				designItem				= TableManager.Instance.GetDesignItem( production._productionItem );
		DesignItemGrade			grade					= TableManager.Instance.GetDesignItemGrade( designItem._grade );
		DesignItemType			detailType				= TableManager.Instance.GetDesignItemType( designItem._type, designItem._detailType );

		// item name
		UILabel					label					= _infoOn.Find("Name").Find("Label").GetComponent<UILabel>();
		label.text										= string.Format("{0}", TableManager.String( designItem._name ) );


		// item  icon
		GameObject				itemCardPrefab			= ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
		Transform				parent					= _infoOn.Find("ItemInfo").Find( "ItemCard" );
		if( null != _selectedCard )
		{
			// Destroy removes the old card at the end of the frame, so only one detail card
			// remains after this call.
			UnityEngine.Object.Destroy( _selectedCard );
		}

		GameObject				itemCardObj				= NGUITools.AddChild(parent.gameObject, itemCardPrefab);
		_selectedCard									= itemCardObj;
		itemCardObj.name								= string.Format("{0}", _selectedId);
		ItemCard				script					= itemCardObj.GetComponent<ItemCard>();

		Item					item					= new Item();
		item._designId										= production._productionItem;
		item._count											= production._productionItemValue;
		item._isCondition									= true;

		script.setCard( item, BaseCard.CardType.Item_Normal, false, null );

		// item type
		label											= _infoOn.Find("ItemInfo").Find("Type").GetComponent<UILabel>();
		label.text										= string.Format("{0}", TableManager.String( grade._name ) );

		// item information 1
		label											= _infoOn.Find("ItemInfo").Find("Info1").GetComponent<UILabel>();
		label.text										= string.Format( "{0}", TableManager.String( detailType._mainLanguageId ) );
		
		// item information 2
		label											= _infoOn.Find("ItemInfo").Find("Info2").GetComponent<UILabel>();
		label.text										= string.Format( "{0}", TableManager.String( detailType._subLanguageId ) );

		// item information 3
		label											= _infoOn.Find("ItemInfo").Find("Info3").GetComponent<UILabel>();
		// The table string is a format whose placeholder takes the player's current count of this
		// item.
		label.text										= string.Format( TableManager.String( 52605 ), Global.Instance.GetInventory().GetItemCount( production._productionItem ) );

		GameObject				sellInfo				= _infoOn.Find("ItemInfo").Find("SellInfo").gameObject;
		GameObject				infoObj					= _infoOn.Find("ItemInfo").Find("ActionInfo").gameObject;

		// sell info
		if( designItem._salePrice == 0 )
		{
			sellInfo.SetActive( true );
		}
		else
		{
			sellInfo.SetActive( false );
		}

		// item information 4
		label									= infoObj.GetComponent<UILabel>();
		// Values 1, 2 and 3 each pick their own auction text; 0 hides the line.
		if( designItem._banAuction == 0 )
		{
			infoObj.SetActive( false );
		}
		else
		{
			infoObj.SetActive( true );

			if( designItem._banAuction == 1 ) 
			{
				label.text							= TableManager.String( 52555 );
			}
			else if ( designItem._banAuction == 2 ) 
			{
				label.text							= TableManager.String( 52607 );
			}
			else if ( designItem._banAuction == 3 ) 
			{
				label.text							= TableManager.String( 52608 );
			}
		}

		// need industry info
		Transform				conditionParent			= _infoOn.Find("Condition");
		if( 0 < production._needIndustry )
		{
			conditionParent.gameObject.SetActive( true );
			label									= conditionParent.Find("Label").GetComponent<UILabel>();

			Industry			inv						= Global.Instance.GetInventory().GetIndustry( production._needIndustry );
			DesignIndustry		desIndustry				= TableManager.Instance.getIndustry( production._needIndustry );
			// The industry name is drawn in red with NGUI's color markup when it is missing or
			// disabled, and that state is remembered for the make button.
			if( null != inv && inv._isEnable )
			{
				label.text = TableManager.String( desIndustry._name );
				_checkIndustry = false;
			}
			else
			{
				label.text = string.Format( "[ff0000]{0}[-]", TableManager.String( desIndustry._name ) );
				_checkIndustry = true;
			}
		}
		else
		{
			_checkIndustry = false;
			conditionParent.gameObject.SetActive( false );
		}

		// The consume checker is pointed at the new recipe before the count slider resets, so the
		// cost refresh in InitSlider applies to it.
		_checkConsumeScript.init( production, this );

		_infoOn.gameObject.SetActive( true );
		_infoOff.gameObject.SetActive( false );

		if( _cardList.ContainsKey(_selectedId))
		{
			ItemCard			selectedCard			= null;
			_cardList.TryGetValue( _selectedId, out selectedCard );
			selectedCard.Select( true );
		}

		Town					townFacility			= Global.Instance.GetInventory().GetTownFacility( _facilityId );
		// Below the recipe's level, the make button is swapped for the not-enough-level button.
		if( townFacility._level < production._level )
		{
			_makeBtn.SetActive( false );
			_notMakeBtn.SetActive( true );
		}
		else
		{
			_makeBtn.SetActive( true );
			_notMakeBtn.SetActive( false );
		}

		// Each new selection resets the craft count to 1.
		InitSlider();
	}

	// item card를 선택했을때 불림
	public void SelectItem( UIButton btn )
	{
		// Clicking the already selected card does nothing.
		int			idx								= int.Parse( btn.gameObject.name );
		if(idx != _selectedId)
		{
			if(0 < _selectedId && _cardList.ContainsKey(_selectedId))
			{
				ItemCard		pastCard			= null;
				_cardList.TryGetValue(_selectedId, out pastCard);
				
				pastCard.Select(false);
			}
			
			_selectedId								= idx;
			
			UpdateInformation();

			InitSlider();
		}
	}
	
	public override void Message( UIButton btn )
	{
		// The shared consume multiplier is reset to 1 before closing, so a later view does not
		// start with this popup's count.
		if( btn.gameObject.name.Equals("Close") )	// popup 창 닫기
		{
			CheckConsume.refreshMultipleConsume( 1 );
			PopupManager.Instance.Close( this.gameObject, Define.PopupAnimation.Close );
		}
		else if( btn.gameObject.name.Equals("MakeItemBtn") )	// item 만들기 버튼
		{
			// The make request goes through checks in order: selection, facility level, industry,
			// resource cost for the chosen count, then inventory space; the first that fails stops
			// it.
			if(1 > _selectedId)
			{
				InstanceMsg.Instance.AddMsg("Not Selected !!!",  InstanceMsg.Position.Center, 1);
			}
			else
			{
				// 만들수 있는 레벨인지 체크
				DesignProduction		production		= TableManager.Instance.GetProduction( _selectedId );
				Town					townFacility	= Global.Instance.GetInventory().GetTownFacility( _facilityId );
				if( townFacility._level < production._level )
				{
					return;
				}

				// 산업건물이 활성화 되어 있는지
				if( _checkIndustry )
				{
					InstanceMsg.Instance.AddMsg( 53578, InstanceMsg.Position.Top, 1 );
					return;
				}

				CheckConsume.eResult	checkvalue	= _checkConsumeScript.check( _craftCountValue );
				if( checkvalue != CheckConsume.eResult.result_Completed )
				{
					MsgBox.Instance.Show( MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String( 53503 ), null );
					return;
				}

				// item이 꽉차 있는지 확인
				if( Global.Instance._GameData.isItemFull() )
				{
					MsgBox.Instance.Show( MsgBox.MSGBOXTYPE.MsgBox_One, 53547 );
					return;
				}

				// The request carries the button so the web layer can refer to it; the chosen
				// craft count goes with the recipe and facility ids.
				WWWProductionTown		www				= WebConnector.Instance.Add<WWWProductionTown>();
				www._inputParam._facilityId				= _facilityId;
				www._inputParam._productionId			= _selectedId;
				www._reqButton							= btn;

				www._inputParam._craftCount				= _craftCountValue;
				www.Req();
			}
		}
		else if( btn.gameObject.name.Equals("Demolish") )	// 철거
		{
			MsgBox.Instance.Show( MsgBox.MSGBOXTYPE.MsgBox_Two, 53555, OnDemolish );
		}
		else if( btn.gameObject.name.Equals("Upgrade") )	// 업그레이드
		{
			Town					townFacility	= Global.Instance.GetInventory().GetTownFacility( _facilityId );
			// At or above the table's maximum level, a message is shown and no upgrade popup
			// opens.
			if( TableManager.Instance.GetFacilityMaxLevel( _facilityId ) <= townFacility._level )	// 최대 레벨이라는 메시지
			{
				InstanceMsg.Instance.AddMsg( 53554, InstanceMsg.Position.Top, 1 );
				return;
			}

			PopupFacilityUpgrade		popup			= PopupManager.Instance.Show<PopupFacilityUpgrade>( PopupManager.PopupType.FacilityUpgrade, Define.PopupAnimation.Open );
			popup.InitPopup( townFacility._slot, _facilityId, _selectedItemId );
		}
		else if( btn.gameObject.name.Equals("Plus") )
		{
			// Plus and minus step by one and clamp to 1..100; e.g. Plus at 100 gives 101, then
			// 100, and Minus at 1 gives 0, then 1.
			int				count					= _craftCountValue;
			count++;
			count 									= Math.Min( MAX_CRAFT_COUNT, count ); 
			count 									= Math.Max( 1, count );
			_craftCountLb.text						= string.Format( _craftCountFormat, count );

			_craftCountValue						= count;
			
			// The change listener is removed while the slider is moved in code, so OnSliderChange
			// does not run again and overwrite the count; it is added back right after.
			_craftCountSlider.onChange.Clear( );
			// The slider's 0..1 range stands for counts 0..100, so count 37 sets 0.37.
			_craftCountSlider.value					= count / 100f;
			_craftCountSlider.onChange.Add( _buttonEvent );

			CheckConsume.refreshMultipleConsume( _craftCountValue );
		}
		else if( btn.gameObject.name.Equals("Minus") )
		{
			int				count					= _craftCountValue;
			count--;
			count 									= Math.Min( MAX_CRAFT_COUNT, count ); 
			count 									= Math.Max( 1, count );
			_craftCountLb.text						= string.Format( _craftCountFormat, count );

			_craftCountValue						= count;

			_craftCountSlider.onChange.Clear( );
			_craftCountSlider.value					= count / 100f;
			_craftCountSlider.onChange.Add( _buttonEvent );

			CheckConsume.refreshMultipleConsume( _craftCountValue );
		}
	}

	public	void OnDemolish( GameObject popupObj, UIButton btn )
	{
		// Only the "Yes" button sends a demolish request; any other button just closes the box.
		if( btn.gameObject.name.Equals("Yes") )	// 철거 버튼 누르기
		{
			Town					townFacility	= Global.Instance.GetInventory().GetTownFacility( _facilityId );
			// No request is sent for a missing facility or one with idx 0; the message box still
			// closes.
			if( null == townFacility || townFacility._idx == 0 )
			{
				MsgBox.Instance.Close( popupObj );
				return;
			}
			
			WWWDestoryFacility		www				= WebConnector.Instance.Add<WWWDestoryFacility>();
			www._inputParam._data._idx				= townFacility._idx;
			www._inputParam._data._slot				= townFacility._slot;
			www._inputParam._data._facilityId		= townFacility._facilityId;
			www._inputParam._data._level			= townFacility._level;
			www.Req();
		}

		MsgBox.Instance.Close( popupObj );
	}

	private void InitSlider()
	{
		Transform			slider					= base.transform.Find("Infomation").Find("On").Find("CountSlider");

		DesignFacility		facilityDesign			= TableManager.Instance.GetFacility( _facilityId );

		// Only facilities of design type 11 get the count slider; for the others it is hidden and
		// the slider fields are left as they were.
		if( facilityDesign._type  != 11 )
		{
			slider.gameObject.SetActive( false );
			return;
		}

		_craftCountLb							= slider.Find("Label").GetComponent<UILabel>();
		// Table string used as the format for the count label, with the count as its single
		// argument.
		_craftCountFormat						= TableManager.String( 51268 );

		_craftCountSlider						= slider.Find("Slider").GetComponent<UISlider>();
		// The delegate calls OnSliderChange with the slider itself as its parameter.
		_buttonEvent							= new EventDelegate( this, "OnSliderChange" );
		_buttonEvent.parameters[ 0 ]			= Util.MakeParameter( _craftCountSlider, typeof( UISlider ) );

		_craftCountSlider.onChange.Clear();
		_craftCountSlider.onChange.Add( _buttonEvent );
		// The slider starts at 0 while the count starts at 1; the first drag sets a count from the
		// slider position.
		_craftCountSlider.value					= 0;
		_craftCountValue						= 1;

		_craftCountLb.text						= string.Format( _craftCountFormat, _craftCountValue );

		CheckConsume.refreshMultipleConsume( _craftCountValue );
	}

	private void OnSliderChange( UISlider slider )
	{
		// The listener is detached while the slider is snapped to a whole count, so the value
		// change here does not call this method again.
		_craftCountSlider.onChange.Clear();

		int				newValue	= 1;
		// Position is truncated and clamped to 1..100; e.g. 0.257 gives 25 and snaps to 0.25, and
		// 0 gives 1 and snaps to 0.01.
		newValue = (int)( 100f * slider.value );
		newValue = Math.Min( MAX_CRAFT_COUNT, newValue );
		newValue = Math.Max( 1, newValue );
		if( newValue > 0 )
		{
			slider.value			= newValue / 100f;
		}
		_craftCountSlider.onChange.Add( _buttonEvent );

		_craftCountLb.text		= string.Format( _craftCountFormat, newValue );
		_craftCountValue		= newValue;

		// Pushes the new count to CheckConsume so the resources shown match the count the make
		// request will send.
		CheckConsume.refreshMultipleConsume( _craftCountValue );
	}
}
