/*
 * Runs an auction listing popup that either lists an inventory item for sale or, in BUY mode,
 * sends a request built from a design id. InitPopup must run first: it finds every label, saves
 * their text as format templates, works out the allowed price band from the market price, and
 * wires the price input and count slider to OnChange and OnSliderChange. Those handlers and the
 * Plus and Minus buttons all lead into UpdateInformation. It recomputes total, commission and
 * profit into shared fields, then calls UpdateUseCash for the registration charge. OK checks those
 * fields and opens a confirmation popup, OnSell sends the web request from the same fields, and
 * OnCompleteSell reloads the auction list and closes.
 */
using UnityEngine;

public class PopupAuctionSell : PopupBase
{
	private long _itemIdx;
	private Item _item;
	private DesignItem _designItem;
	
	private long _itemPrice;
	private long _itemPriceSum;
	/// <summary>
	/// Commission on _itemPriceSum, taken from AUCTION_COMMISSION in units of 1/10000; _itemProfit
	/// is the sum minus this.
	/// </summary>
	private long _itemTex;
	private long _itemProfit;
	/// <summary>
	/// Registration charge. UpdateUseCash sets it from AUCTION_REGISTERPRICE only when no free
	/// action points remain, and UpdateUseCash leaves it unchanged while free uses are left.
	/// </summary>
	private int _itemCharge;

	private ItemCard _itemCard;

	private UILabel _grade;
	private UILabel _mainType;
	private UILabel _subType;
	private UILabel _marketPrice;
	private UISprite _marketPriceIcon;

	private UILabel _sellCount;
	private UISlider _sellCountSlider;
	
	private EventDelegate _buttonEvent;

	private UILabel _sellPrice;
	private UIInput _sellPriceInput;

	private UILabel _sellTex;
	private UILabel _sellCharge;
	private UILabel _sellProfit;
	private UILabel _sellPriceSum;

	private UILabel _chargeFreeLabel;

	/// <summary>
	/// Format templates. All except _sellCountFormat are copied from the label's text in InitPopup
	/// before anything is written to it, so later updates format into the saved template rather
	/// than into already formatted text.
	/// </summary>
	private string _marketPriceFormat = string.Empty;
	private string _sellCountFormat = string.Empty;
	private string _sellTexFormat = string.Empty;
	private string _sellProfitFormat = string.Empty;
	private string _sellChargeFormat = string.Empty;
	private string _sellPriceSumFormat = string.Empty;

	/// <summary>
	/// Chooses the card type, the static texts, whether the Tex and Profit rows show, the gold
	/// check on OK and the request flag.
	/// </summary>
	private bool _BUY = false;
	/// <summary>
	/// Price band set in InitPopup and checked only when OK is pressed; the input itself accepts
	/// prices outside it.
	/// </summary>
	private long _minPrice = 0;
	private long _maxPrice = 0;

	/// <summary>
	/// The count slider spans min(stack, 100) units, so a stack of 250 can be listed at most 100 at
	/// a time.
	/// </summary>
	private const int MAX_COUNT = 100;
	private int _sellCountValue = 0;

	/// <summary>
	/// When auction action points remain, shows their count and leaves _itemCharge alone; otherwise
	/// loads the registration price into _itemCharge and shows it. Does nothing until InitPopup has
	/// found the Charge label.
	/// </summary>
	public void UpdateUseCash()
	{
		if ( null == _sellCharge )
			return;

		short apCount = Global.Instance._GameData._auctionActionPoint;
		if ( 0 < apCount )
		{			
			_sellCharge.text = string.Format(TableManager.String(54413), apCount);
		}
		else
		{
			_itemCharge = int.Parse(TableManager.Instance.GetGameConfig("AUCTION_REGISTERPRICE"));
			_sellCharge.text = string.Format(_sellChargeFormat, _itemCharge);
		}
	}

	/// <summary>
	/// Must run before any handler, because all UI references and the price band are set here.
	/// marketPrice seeds both the input and the band.
	/// </summary>
	public void InitPopup(long itemIdx, long marketPrice, bool BUY=false, int itemId=0) 
	{
		_itemIdx = itemIdx;
		_item = Global.Instance.GetInventory().GetItemData(_itemIdx);

		if ( BUY )
		{
			_item = new Item();
			_item._designId = itemId;
			_item._count = 1;
			_item._isCondition = true;
		}

		_designItem = _item.getDesignData();

		if ( BUY )
		{
			// Once the design is known, the buy quantity range becomes one full stack.
			_item._count = _designItem._stackCount;
		}

		_sellCountValue = 1;						//판매 개수

		DesignItemGrade itemGrade = TableManager.Instance.GetDesignItemGrade(_designItem._grade);
		DesignItemType itemType = TableManager.Instance.GetDesignItemType(_designItem._type, _designItem._detailType);

		Transform itemInfo = transform.Find("ItemInfo");
		Transform positionCard = itemInfo.Find("PositionCard");
		_grade = itemInfo.Find("Grade").GetComponent<UILabel>();
		_mainType = itemInfo.Find("Sort").GetComponent<UILabel>();
		_subType = itemInfo.Find("SortDetail").GetComponent<UILabel>();
		_marketPrice = itemInfo.Find("Price").GetComponent<UILabel>();
		_marketPriceFormat = _marketPrice.text;

		_marketPriceIcon = itemInfo.Find("Price").Find("Icon").GetComponent<UISprite>();

		GameObject cardObj = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
		GameObject itemCardObj = NGUITools.AddChild(positionCard.gameObject, cardObj);
		_itemCard = itemCardObj.GetComponent<ItemCard>();
		if ( BUY )
		{
			_itemCard.setCard(_item, BaseCard.CardType.Item_Auction_Sell_BUY, false, null);
		}
		else
		{
			_itemCard.setCard(_item, BaseCard.CardType.Item_Auction_Sell, false, null);
		}

		// These labels' own text is the template, so each one is formatted in place.
		_grade.text = string.Format(_grade.text, TableManager.String(itemGrade._name));
		_mainType.text = string.Format(_mainType.text, TableManager.String(itemType._mainLanguageId));
		_subType.text = string.Format(_subType.text, TableManager.String(itemType._subLanguageId));

		_BUY = BUY;

		if ( _BUY )
		{
			transform.Find("Desc").GetComponent<UILabel>().text		= TableManager.String(54451);
			transform.Find("Count").Find("StaticLabel").GetComponent<UILabel>().text	= TableManager.String(54452);
			transform.Find("Price").Find("StaticLabel").GetComponent<UILabel>().text	= TableManager.String(54453);

			transform.Find("Tex").gameObject.SetActive(false);
			transform.Find("Profit").gameObject.SetActive(false);
		}
		else
		{
			transform.Find("Desc").GetComponent<UILabel>().text		= TableManager.String(54401);
			transform.Find("Count").Find("StaticLabel").GetComponent<UILabel>().text	= TableManager.String(54403);
			transform.Find("Price").Find("StaticLabel").GetComponent<UILabel>().text	= TableManager.String(54404);

			transform.Find("Tex").gameObject.SetActive(true);
			transform.Find("Profit").gameObject.SetActive(true);
		}
		
		_sellPrice = transform.Find("Price").Find("Input").Find("Label").GetComponent<UILabel>();
		_sellPriceInput = transform.Find("Price").Find("Input").GetComponent<UIInput>();
		// Listeners are cleared before adding so each event has exactly one handler. EventDelegate
		// binds by method name, so renaming OnSubmit or OnChange breaks the binding.
		_sellPriceInput.onSubmit.Clear();
		EventDelegate myEventDelegate = new EventDelegate(this, "OnSubmit");
		_sellPriceInput.onSubmit.Add(myEventDelegate);
		_sellPriceInput.onChange.Clear();
		myEventDelegate = new EventDelegate(this, "OnChange");
		_sellPriceInput.onChange.Add(myEventDelegate);

		_sellTex = transform.Find("Tex").Find("Label").GetComponent<UILabel>();
		_sellTexFormat = _sellTex.text;
		_sellProfit = transform.Find("Profit").Find("Label").GetComponent<UILabel>();
		_sellProfitFormat = _sellProfit.text;
		_sellCharge = transform.Find("Charge").Find("Label").GetComponent<UILabel>();
		_sellChargeFormat = _sellCharge.text;
		_sellPriceSum = transform.Find("PriceSum").Find("Label").GetComponent<UILabel>();
		_sellPriceSumFormat = _sellPriceSum.text;

		_sellPriceInput.label.text = string.Format(TableManager.String(54411), marketPrice);
		_sellPriceInput.value = string.Format(TableManager.String(54411), marketPrice);

		_itemPrice = marketPrice;

		_marketPrice.text = string.Format(_marketPriceFormat, _itemPrice);
		_marketPriceIcon.gameObject.SetActive(true);

		UILabel minPrice;
		// A missing config leaves the factor at 1.0, which makes that bound equal to the market
		// price.
		double lowerlimit = 1.0;
		string lowerlimitStr = string.Empty;
		lowerlimitStr = TableManager.GameConfig("AUCTION_LOWERLIMIT");
		if ( !string.IsNullOrEmpty(lowerlimitStr) )
		{
			lowerlimit = double.Parse(lowerlimitStr);
		}
		// Truncates toward zero: market price 999 with a lower limit of 0.55 gives 549.45, stored
		// as 549.
		_minPrice = (long)( System.Math.Truncate( _itemPrice * lowerlimit ) );
		minPrice = itemInfo.Find("MimumPrice").GetComponent<UILabel>();
		minPrice.text = string.Format(minPrice.text, _minPrice);

		UILabel maxPrice;
		double upperlimit = 1.0;
		string upperlimitStr = string.Empty;
		upperlimitStr = TableManager.GameConfig("AUCTION_UPPERLIMIT");
		if ( !string.IsNullOrEmpty(upperlimitStr) )
		{
			upperlimit = double.Parse(upperlimitStr);
		}
		// Same rule for the ceiling: 1000 with 1.5 gives 1500.
		_maxPrice = (long)( System.Math.Truncate( _itemPrice * upperlimit ) );
		maxPrice = itemInfo.Find("MaximumPrice").GetComponent<UILabel>();
		maxPrice.text = string.Format(maxPrice.text, _maxPrice);

		_sellCount= transform.Find("Count").Find("Label").GetComponent<UILabel>();
		_sellCountFormat = TableManager.String(54409);
		_sellCountSlider = transform.Find("Count").Find("Slider").GetComponent<UISlider>();
		// Kept in a field so Plus, Minus and OnSliderChange can detach and re-attach the same
		// delegate around their own slider writes. Its one parameter passes the slider to
		// OnSliderChange.
		_buttonEvent = new EventDelegate();
		_buttonEvent.Set(this, "OnSliderChange");
		_buttonEvent.parameters[0] = Util.MakeParameter(_sellCountSlider, typeof(UISlider));

		_sellCountSlider.onChange.Clear();
		_sellCountSlider.onChange.Add(_buttonEvent);

		// A single item cannot vary the count, so the slider is disabled. Otherwise the thumb
		// starts at one unit of the stack, e.g. 0.1 for a stack of 10.
		if ( 2 > _item._count )
		{
			_sellCountSlider.enabled = false;
		}
		else
		{
			_sellCountSlider.value = ( _sellCountValue == _item._count )? 1 : (_sellCountValue / (float)_item._count);
		}
		// Called by hand once so the count label, _sellCountValue and the price fields are filled
		// before any input.
		OnSliderChange(_sellCountSlider);
		// The free allowance shown is AUCTION_DEFAULTTICKET adjusted by the union's
		// Auction_Free_Charge function.
		int chargeFreeUnionValue = UnionManager.CalcUnionValue(int.Parse(TableManager.Instance.GetGameConfig("AUCTION_DEFAULTTICKET")), DesignUnionLevel.FunctionType.Auction_Free_Charge, 0);
		_chargeFreeLabel = transform.Find("ChargeFreeLabel").GetComponent<UILabel>();
		_chargeFreeLabel.text = string.Format(TableManager.String(54412), chargeFreeUnionValue);
	}

	/// <summary>
	/// Dispatches on the pressed button's GameObject name, so the prefab's button names must match
	/// these strings.
	/// </summary>
	public override void Message(UIButton btn)
	{
		if ( btn.gameObject.name.Equals("Close") )
		{		
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if ( btn.gameObject.name.Equals("OK") )
		{
			// UpdateInformation leaves these at zero for an empty, unparsable or non-positive
			// price, so OK stops here in those cases.
			if ( 1 > _itemPrice || 1 > _itemPriceSum || 1 > _itemProfit )
			{
				InstanceMsg.Instance.AddMsg(54513, InstanceMsg.Position.Center, 1.0f);
				return;
			}

			//잔여수수료무료사용횟수 있을시에는 건너 뛴다.
			short APHad = Global.Instance._GameData._auctionActionPoint;
			// Cash plus event cash must cover _itemCharge. If not, a two-button box is shown and
			// its answer goes to OnNotEnoughCash.
			if ( 1 > APHad && _itemCharge > Global.Instance._GameData._cash + Global.Instance._GameData._eventCash )
			{
				GameObject popup = MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 54509, OnNotEnoughCash);
				MsgBox.Instance.ChangeLabelButton(popup, 50541, 50501);
				return;
			}

			if ( _BUY )
			{
				// In BUY mode the whole total, not the unit price, must be covered by gold on
				// hand.
				if (_itemPriceSum > Global.Instance._GameData._gold)
				{
					//골드가 모자른....
					InstanceMsg.Instance.AddMsg(53503, InstanceMsg.Position.Center, 1.0f);
					return;				
				}
			}

			// The band is checked against the unit price, so it holds per item whatever the count.
			if ( _itemPrice < _minPrice )
			{
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 54414);
				return;
			}

			if ( _itemPrice > _maxPrice )
			{
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 54415);
				return;
			}

			// Nothing is sent here. OnSell builds the request from the fields as they stand when
			// it runs.
			PopupBuySell popupBuySell = PopupManager.Instance.Show<PopupBuySell>(PopupManager.PopupType.BuySell, Define.PopupAnimation.Open, true);
			if ( _BUY )
			{
				popupBuySell.InitPopup(PopupBuySell.eType.auctionSellBUY, _itemCharge, 2);			//골드사용
			}
			else
			{
				popupBuySell.InitPopup(PopupBuySell.eType.auctionSell, _itemCharge, 2);
			}
		}
		else if ( btn.gameObject.name.Equals("Plus") )
		{
			int count = _sellCountValue;
			count++;
			// Held to [1, min(stack, 100)]: with a stack of 5 already at 5, Plus keeps 5.
			count = System.Math.Min((int)System.Math.Min(_item._count, MAX_COUNT), count);
			count = System.Math.Max(1, count);
			_sellCount.text = string.Format(_sellCountFormat, count);
			_sellCountValue = count;

			// Detaching the listener while the thumb moves stops OnSliderChange from re-running.
			// The thumb lands at count over range, e.g. 37 of 100 gives 0.37.
			_sellCountSlider.onChange.Clear();
			_sellCountSlider.value = (count / (float)System.Math.Min(_item._count, MAX_COUNT));
			_sellCountSlider.onChange.Add(_buttonEvent);

			UpdateInformation();
		}
		else if ( btn.gameObject.name.Equals("Minus") )
		{
			int count = _sellCountValue;
			count--;
			// Same clamp; at count 1, Minus keeps 1.
			count = System.Math.Min((int)System.Math.Min(_item._count, MAX_COUNT), count);
			count = System.Math.Max(1, count);
			_sellCount.text = string.Format(_sellCountFormat, count);
			_sellCountValue = count;

			_sellCountSlider.onChange.Clear();
			_sellCountSlider.value = (count / (float)System.Math.Min(_item._count, MAX_COUNT));
			_sellCountSlider.onChange.Add(_buttonEvent);

			UpdateInformation();
		}
		else if ( btn.gameObject.name.Equals("Minimum") )
		{
			// Only _itemPrice and the input are rewritten; the totals change when
			// UpdateInformation next parses the label.
			_itemPrice = _minPrice;
			_sellPriceInput.label.text = string.Format(TableManager.String(54411), _itemPrice);
			_sellPriceInput.value = string.Format(TableManager.String(54411), _itemPrice);
		}
		else if ( btn.gameObject.name.Equals("Maximum") )
		{
			_itemPrice = _maxPrice;
			_sellPriceInput.label.text = string.Format(TableManager.String(54411), _itemPrice);
			_sellPriceInput.value = string.Format(TableManager.String(54411), _itemPrice);
		}
	}

	/// <summary>
	/// Yes opens the quick shop with argument 2; the box is closed either way.
	/// </summary>
	public void OnNotEnoughCash(GameObject popupObj, UIButton btn)
	{
		if ( btn.gameObject.name.Equals("Yes") )
		{
			PopupQuickShopList.QuickShop(2);
		}
		MsgBox.Instance.Close(popupObj);
	}
	
	/// <summary>
	/// Reads the price from the input label, not from _itemPrice, so whatever last wrote the label
	/// is what gets used.
	/// </summary>
	public void UpdateInformation()
	{
		string priceStr = _sellPriceInput.label.text;
		// Commas and spaces are removed so a formatted number parses with long.TryParse.
		priceStr = priceStr.Replace(",", string.Empty).Replace(" ", string.Empty);

		// Empty, unparsable and non-positive prices zero every field that the OK button checks.
		if ( string.IsNullOrEmpty(priceStr) )
		{
			_sellTex.text = string.Format(_sellTexFormat, 0);
			_sellProfit.text = string.Format(_sellProfitFormat, 0);
			_sellCharge.text = string.Format(_sellChargeFormat, 0);
			_itemPrice = 0;
			_itemPriceSum = 0;
			_itemTex = 0;
			_itemProfit = 0;
			_itemCharge = 0;
			return;
		}

		if (!long.TryParse(priceStr, out _itemPrice) )
		{
			_sellTex.text = string.Format(_sellTexFormat, 0);
			_sellProfit.text = string.Format(_sellProfitFormat, 0);
			_sellCharge.text = string.Format(_sellChargeFormat, 0);
			_itemPrice = 0;
			_itemPriceSum = 0;
			_itemTex = 0;
			_itemProfit = 0;
			_itemCharge = 0;
			return;
		}

		if ( 1 > _itemPrice )
		{
			_sellTex.text = string.Format(_sellTexFormat, 0);
			_sellProfit.text = string.Format(_sellProfitFormat, 0);
			_sellCharge.text = string.Format(_sellChargeFormat, 0);
			_itemPrice = 0;
			_itemPriceSum = 0;
			_itemTex = 0;
			_itemProfit = 0;
			_itemCharge = 0;
			return;
		}

		_itemPriceSum = _itemPrice * _sellCountValue;
		_sellPriceSum.text = string.Format(_sellPriceSumFormat, _itemPriceSum);
		// Math.Round rounds halves to even. Example: price 1500, count 3 and commission 500 give a
		// sum of 4500, tax round(4500*500/10000.0) = 225 and profit 4275.
		_itemTex = (long)System.Math.Round( _itemPriceSum * int.Parse(TableManager.Instance.GetGameConfig("AUCTION_COMMISSION")) / 10000.0 );
		_itemProfit = _itemPriceSum - _itemTex;

		_sellTex.text = string.Format(_sellTexFormat, _itemTex);
		_sellProfit.text = string.Format(_sellProfitFormat, _itemProfit);

		// Reloads _itemCharge on each valid price when no free uses remain, after a reset branch
		// may have zeroed it.
		UpdateUseCash();
	}

	/// <summary>
	/// Turns the slider position into a whole count. With a range of 100 and value 0.376, (int)
	/// truncates 37.6 to 37 and the thumb snaps to 0.37; a value of 0 still gives 1.
	/// </summary>
	private void OnSliderChange(UISlider slider)
	{
		// Detaching first stops the snap assignment below from calling this handler again.
		_sellCountSlider.onChange.Clear();
		int count = (int)(System.Math.Min(_item._count, MAX_COUNT) * slider.value);
		count = System.Math.Min((int)_item._count, count);
		count = System.Math.Max(1, count);
		slider.value = (count / (float)System.Math.Min(_item._count, MAX_COUNT) );
		_sellCountSlider.onChange.Add(_buttonEvent);

		_sellCount.text = string.Format(_sellCountFormat, count);
		_sellCountValue = count;

		UpdateInformation();
	}

	public void OnSubmit()
	{
		
	}

	/// <summary>
	/// Non-numeric text becomes 0, the value is held to [0, AUCTION_MAXSALEGOLD] and written back
	/// in display format. An empty field stays empty and is still recomputed.
	/// </summary>
	public void OnChange()
	{
		string priceStr = _sellPriceInput.label.text;
		priceStr = priceStr.Replace(",", string.Empty).Replace(" ", string.Empty);
		if ( !string.IsNullOrEmpty(priceStr) )
		{
			long count = 0;

			if (!long.TryParse(priceStr, out count) )
			{
				count = 0;
			}
			
			count = System.Math.Max(count, 0);
			count = System.Math.Min(count, long.Parse(TableManager.Instance.GetGameConfig("AUCTION_MAXSALEGOLD")));

			_sellPriceInput.label.text = string.Format(TableManager.String(54411), count);
			_sellPriceInput.value = string.Format(TableManager.String(54411), count);
			_sellPrice.color = new Color(0, 0, 0, 1);
		}
		
		UpdateInformation();
	}

	public void OnSell()
	{
		//다른곳에서 이템이 사용되어 판매가 불가능할수 있다.
		
		byte enchantLevel = 0;
		int magicId = 0;
		int magicClientId = 0;
		if ( !_BUY )
		{
			Item item = Global.Instance.GetInventory().GetItemData(_itemIdx);
			// If the item has left the inventory, nothing is sent and no message is shown.
			if ( null == item )
			{
				return;
			}
			enchantLevel = item._enchantLevel;
			magicId = item._magicId;
			magicClientId = item._magicClientId;
		}

		// Refreshes _itemCharge just before the request is built.
		UpdateUseCash();

		WWWSellAuction www = WebConnector.Instance.Add<WWWSellAuction>();
		www._inputParam._BUY = _BUY;
		www._inputParam._itemIdx = _itemIdx;
		www._inputParam._itemId = _designItem._index;
		www._inputParam._itemCount = _sellCountValue;
		www._inputParam._mainType = (byte)_designItem._type;
		www._inputParam._type = _designItem._type;
		www._inputParam._subType = _designItem._detailType;
		www._inputParam._enchantLevel = enchantLevel;
		www._inputParam._magicId = magicId;
		www._inputParam._magicClientId = magicClientId;
		// The price sent is the total for all _sellCountValue items, e.g. 4500 for 3 at 1500.
		www._inputParam._price = _itemPriceSum;
		www.Req();
	}
	
	/// <summary>
	/// Asks an open auction list popup to reload with -1 and null, then closes this popup and shows
	/// the completion message.
	/// </summary>
	public void OnCompleteSell()
	{
		UpdateUseCash();
		GameObject auction = PopupManager.Instance.GetPopup(PopupManager.PopupType.Auction);
		if ( null != auction )
		{
			PopupAuction popAuction = auction.GetComponent<PopupAuction>();
			popAuction.RequestUpdateList(-1, null);
		}

		PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		InstanceMsg.Instance.AddMsg(TableManager.String(54507), InstanceMsg.Position.Center, 1.0f);
	}

	public void OnFailSell()
	{
	}
}
