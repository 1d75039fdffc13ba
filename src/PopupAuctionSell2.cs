/*
 * Lets the player list an inventory item on the auction or, in buy mode, post an order for a
 * design item, choosing a unit price and a count. InitPopup must run first: it resolves the item,
 * fills the labels, captures format strings from the labels' initial text, derives the allowed
 * price range and wires the input and slider callbacks. Every count change (Plus, Minus, slider)
 * and every price edit ends in UpdateInformation, which recomputes total, commission and profit,
 * then UpdateUseCash for the listing charge. The OK button validates these values and opens a
 * PopupBuySell confirmation, OnSell sends the request with the total as price, and OnCompleteSell
 * refreshes the auction list and closes.
 */
using UnityEngine;
using System;

public class PopupAuctionSell2 : PopupBase
{
	/// <summary>
	/// Inventory index passed to InitPopup; it is sent in OnSell in buy mode as well.
	/// </summary>
	private long					_itemIdx			= 0L;
	private Item					_item				= null;
	private DesignItem				_designItem			= null;
	/// <summary>
	/// Format strings are read once from the labels' initial text so their placeholders survive
	/// repeated string.Format updates.
	/// </summary>
	private string					_marketPriceFormat	= string.Empty;
	private string					_sellCountFormat		= string.Empty;
	private string					_sellTexFormat		= string.Empty;
	private string					_sellProfitFormat	= string.Empty;
	private string					_sellChargeFormat	= string.Empty;
	private string					_sellPriceSumFormat	= string.Empty;
	/// <summary>
	/// Derived values; UpdateInformation resets all of them to zero when the typed price is empty,
	/// unparsable or below 1.
	/// </summary>
	private long					_itemPrice			= 0L;
	private long					_itemPriceSum		= 0L;
	private long					_itemTex			= 0L;
	private long					_itemProfit			= 0L;
	/// <summary>
	/// Cash fee for listing, set from AUCTION_REGISTERPRICE only when no action points remain.
	/// </summary>
	private int						_itemCharge			= 0;
	private ItemCard				_itemCard			= null;
	private UILabel					_grade				= null;
	private UILabel					_mainType			= null;
	private UILabel					_subType			= null;
	private UILabel					_marketPrice		= null;
	private UISprite				_marketPriceIcon	= null;
	private UILabel					_sellCount			= null;
	private UISlider				_sellCountSlider	= null;

	private EventDelegate			_buttonEvent		= null;
	private UILabel					_sellPrice			= null;
	private UIInput					_sellPriceInput		= null;
	private UILabel					_sellTex			= null;
	private UILabel					_sellProfit			= null;
	private UILabel					_sellCharge			= null;
	private UILabel					_sellPriceSum		= null;

	private bool 					_BUY				= false;
	/// <summary>
	/// Bounds are derived from the initial price in InitPopup, and OK checks the unit price against
	/// them.
	/// </summary>
	private long 					_marketPriceInit	= 0L;
	private long 					_minPrice			= 0L;
	private long 					_maxPrice			= 0L;
	/// <summary>
	/// Chosen count, kept within 1 and _item._count by every handler.
	/// </summary>
	private int						_sellCountValue		= 0;

	private UILabel					_chargeFreeLabel	= null;
	/// <summary>
	/// If action points remain, the charge label shows them through string 54413 and _itemCharge is
	/// left unchanged; otherwise the cash fee is read from config. The null check covers calls made
	/// before InitPopup has found the label.
	/// </summary>
	public void UpdateUseCash()
	{
		if(null == _sellCharge)
		{
			return;
		}
		short		actionPoint		= Global.Instance._GameData._auctionActionPoint;
		if(0 < actionPoint)
		{
			_sellCharge.text = string.Format(TableManager.String(54413), actionPoint);
		}
		else
		{
			_itemCharge = int.Parse(TableManager.Instance.GetGameConfig("AUCTION_REGISTERPRICE"));
			_sellCharge.text = string.Format(_sellChargeFormat, _itemCharge);
		}
	}

	/// <summary>
	/// In buy mode the inventory item is replaced by a new Item for itemId, so the slider picks
	/// from 1 to 100 instead of an owned stack size.
	/// </summary>
	public void InitPopup(long itemIdx, long marketPrice, bool BUY = false, int itemId = 0)
	{
		_itemIdx = itemIdx;
		_item = Global.Instance.GetInventory().GetItemData(_itemIdx);
		if(BUY)
		{
			_item			= new Item();
			_item._designId	= itemId;
			_item._count		= 1L;
			_item._isCondition	= true;
		}
		// The count is raised to 100 only after the design data is read from the count-1 item.
		_designItem = _item.getDesignData();

		if(BUY)
		{
			_item._count= 100L;
		}
		_sellCountValue = 1;

		DesignItemGrade designItemGrade = TableManager.Instance.GetDesignItemGrade(_designItem._grade);
		DesignItemType designItemType = TableManager.Instance.GetDesignItemType(_designItem._type, _designItem._detailType);

		Transform		itemInfo		= transform.FindChild("ItemInfo");
		Transform		positionCard	= itemInfo.FindChild("PositionCard");

		_grade				= itemInfo.FindChild("Grade").GetComponent<UILabel>();
		_mainType			= itemInfo.FindChild("Sort").GetComponent<UILabel>();
		_subType			= itemInfo.FindChild("SortDetail").GetComponent<UILabel>();
		_marketPrice		= itemInfo.FindChild("Price").GetComponent<UILabel>();
		// Captured before formatting, so later price updates still have the placeholder.
		_marketPriceFormat	= _marketPrice.text;
		_marketPriceIcon	= itemInfo.FindChild("Price").FindChild("Icon").GetComponent<UISprite>();

		GameObject				cardObject		= ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
		GameObject				childCard		= NGUITools.AddChild(positionCard.gameObject, cardObject);

		_itemCard	= childCard.GetComponent<ItemCard>();
		_itemCard.setCard(_item, BaseCard.CardType.Item_Auction_Sell, false);

		_grade.text		= string.Format(_grade.text, TableManager.String(designItemGrade._name));
		_mainType.text	= string.Format(_mainType.text, TableManager.String(designItemType._mainLanguageId));
		_subType.text	= string.Format(_subType.text, TableManager.String(designItemType._subLanguageId));

		// A market price below 1 shows string 54410 in place of a number and hides the currency
		// icon.
		if(1L > marketPrice)
		{
			_marketPrice.text = string.Format(_marketPrice.text, TableManager.String(54410));
			_marketPriceIcon.gameObject.SetActive(false);
		}
		else
		{
			_marketPrice.text = string.Format(_marketPriceFormat, marketPrice);
			_marketPriceIcon.gameObject.SetActive(true);
		}

		_BUY	= BUY;
		// Buy mode swaps the wording and hides Tex and Profit, although both values are still
		// computed.
		if(_BUY)
		{
			transform.FindChild("Desc").GetComponent<UILabel>().text					= TableManager.String(54451);
			transform.FindChild("Count").FindChild("StaticLabel").GetComponent<UILabel>().text	= TableManager.String(54452);
			transform.FindChild("Price").FindChild("StaticLabel").GetComponent<UILabel>().text	= TableManager.String(54453);

			transform.FindChild("Tex").gameObject.SetActive(false);
			transform.FindChild("Profit").gameObject.SetActive(false);
		}
		else
		{
			transform.FindChild("Desc").GetComponent<UILabel>().text					= TableManager.String(54401);
			transform.FindChild("Count").FindChild("StaticLabel").GetComponent<UILabel>().text	= TableManager.String(54403);
			transform.FindChild("Price").FindChild("StaticLabel").GetComponent<UILabel>().text	= TableManager.String(54404);

			transform.FindChild("Tex").gameObject.SetActive(true);
			transform.FindChild("Profit").gameObject.SetActive(true);
		}

		_sellPrice		= transform.FindChild("Price").FindChild("Input").FindChild("Label").GetComponent<UILabel>();
		_sellPriceInput	= transform.FindChild("Price").FindChild("Input").GetComponent<UIInput>();
		// Clearing before adding keeps a re-initialised popup from firing the handler more than
		// once.
		_sellPriceInput.onSubmit.Clear();
		EventDelegate priceOnSubmit = new EventDelegate(this, "OnSubmit");
		_sellPriceInput.onSubmit.Add(priceOnSubmit);

		_sellPriceInput.onChange.Clear();
		EventDelegate priceOnChange = new EventDelegate(this, "OnChange");
		_sellPriceInput.onChange.Add(priceOnChange);

		_sellTex			= transform.FindChild("Tex").FindChild("Label").GetComponent<UILabel>();
		_sellTexFormat		= _sellTex.text;
		_sellProfit			= transform.FindChild("Profit").FindChild("Label").GetComponent<UILabel>();
		_sellProfitFormat	= _sellProfit.text;
		_sellCharge			= transform.FindChild("Charge").FindChild("Label").GetComponent<UILabel>();
		_sellChargeFormat	= _sellCharge.text;

		_sellPriceSum		= transform.FindChild("PriceSum").FindChild("Label").GetComponent<UILabel>();
		_sellPriceSumFormat	= _sellPriceSum.text;

		_marketPriceInit	= marketPrice;
		// The starting price is the design's auction value when there is no market price,
		// otherwise the market price, and the input shows it through string 54411.
		if(1L > _marketPriceInit)
		{
			_sellPriceInput.label.text	= string.Format(TableManager.String(54411), _designItem._auctionValue);
			_sellPriceInput.value		= string.Format(TableManager.String(54411), _designItem._auctionValue);
			_itemPrice					= _designItem._auctionValue;
		}
		else
		{
			_sellPriceInput.label.text	= string.Format(TableManager.String(54411), _marketPriceInit);
			_sellPriceInput.value		= string.Format(TableManager.String(54411), _marketPriceInit);
			_itemPrice					= _marketPriceInit;
		}

		// The multiplier defaults to 1; for example a price of 1000 with AUCTION_LOWERLIMIT 0.5
		// gives a minimum of 500, with the fraction truncated.
		double one = 1;
		
		string		strLowerLimit	= string.Empty;
		strLowerLimit = TableManager.GameConfig("AUCTION_LOWERLIMIT");
		if(false == string.IsNullOrEmpty(strLowerLimit))
		{
			one	= Double.Parse(strLowerLimit);
		}
		_minPrice	= (long)Math.Truncate(_itemPrice * one);

		UILabel		_mimumPrice		= itemInfo.FindChild("MimumPrice").GetComponent<UILabel>();
		_mimumPrice.text	= string.Format(_mimumPrice.text, _minPrice);

		// Reset to 1 so a missing upper limit does not reuse the lower multiplier; 1000 with 2.0
		// gives a maximum of 2000.
		one = 1;
		string		strUpperLimit	= string.Empty;
		strUpperLimit = TableManager.GameConfig("AUCTION_UPPERLIMIT");
		if(false == string.IsNullOrEmpty(strUpperLimit))
		{
			one	= Double.Parse(strUpperLimit);
		}
		_maxPrice	= (long)Math.Truncate(_itemPrice * one);

		UILabel		_maximumPrice	= itemInfo.FindChild("MaximumPrice").GetComponent<UILabel>();
		_maximumPrice.text	= string.Format(_maximumPrice.text, _maxPrice);

		_sellCount			= transform.FindChild("Count").FindChild("Label").GetComponent<UILabel>();
		_sellCountFormat	= TableManager.String(54409);
		_sellCountSlider	= transform.FindChild("Count").FindChild("Slider").GetComponent<UISlider>();
		_buttonEvent		= new EventDelegate(this, "OnSliderChange");
		// The slider itself is bound as the argument that OnSliderChange receives.
		_buttonEvent.parameters[0] = Util.MakeParameter(_sellCountSlider, typeof(UISlider));
		_sellCountSlider.onChange.Clear();
		_sellCountSlider.onChange.Add(_buttonEvent);

		// A stack below 2 disables the slider; otherwise its start is 1/count, for example 0.1 for
		// a stack of 10.
		if(2L > _item._count)
		{
			_sellCountSlider.enabled= false;
		}
		else
		{
			_sellCountSlider.value		= (_sellCountValue == _item._count) ? 1.0f : (_sellCountValue / (float)_item._count);
		}
		// Called directly once so the count, total and derived labels show values before any user
		// input.
		OnSliderChange(_sellCountSlider);

		_chargeFreeLabel = transform.FindChild("ChargeFreeLabel").GetComponent<UILabel>();
		// Shows AUCTION_DEFAULTTICKET, parsed as an int, through string 54412.
		_chargeFreeLabel.text = string.Format(TableManager.String(54412), int.Parse(TableManager.Instance.GetGameConfig("AUCTION_DEFAULTTICKET")));
	}

	/// <summary>
	/// Handlers are chosen by the pressed button's GameObject name.
	/// </summary>
	public override void Message(UIButton btn)
	{
		if(btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close(gameObject);
		}
		else if(btn.gameObject.name.Equals("OK"))
		{
			// A price, total or profit below 1 shows message 54513; UpdateInformation has zeroed
			// all three for invalid input.
			if(1L > _itemPrice || 1L > _itemPriceSum || 1L > _itemProfit)
			{
				InstanceMsg.Instance.AddMsg(54513, InstanceMsg.Position.Center);
				return;
			}
			short		actionPoint		= Global.Instance._GameData._auctionActionPoint;
			// The cash fee is checked against cash plus event cash only when no action points are
			// left; a shortfall offers the shop through OnNotEnoughCash.
			if(0 >= actionPoint)
			{
				if(_itemCharge > Global.Instance._GameData._cash + Global.Instance._GameData._eventCash)
				{
					GameObject		popupObj	= MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 54509, OnNotEnoughCash);
					MsgBox.Instance.ChangeLabelButton(popupObj, 50541, 50501);
					return;
				}
			}

			// Buy mode also requires enough gold for the whole total.
			if(_BUY && _itemPriceSum > Global.Instance._GameData._gold)
			{
				InstanceMsg.Instance.AddMsg(53503, InstanceMsg.Position.Center);
				return;
			}

			// The bounds are checked against the unit price, not the total.
			if(_itemPrice < _minPrice)
			{
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 54414);
				return;
			}
			if(_itemPrice > _maxPrice)
			{
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 54415);
				return;
			}

			// The confirmation type depends on the mode, and the current _itemCharge is passed
			// with it.
			PopupBuySell	popup = PopupManager.Instance.Show<PopupBuySell>(PopupManager.PopupType.BuySell);
			if(_BUY)
			{
				popup.InitPopup(PopupBuySell.eType.auctionSellBUY, _itemCharge, 2);
			}
			else
			{
				popup.InitPopup(PopupBuySell.eType.auctionSell, _itemCharge, 2);
			}
		}
		else if(btn.gameObject.name.Equals("Plus"))
		{
			// Steps up and clamps to the stack size, so with a stack of 10 a value of 10 stays 10.
			int			sellCountValue		= _sellCountValue;
			sellCountValue		= (int)Math.Min(_item._count, ++sellCountValue);
			sellCountValue		= Math.Max(1, sellCountValue);

			_sellCount.text		= string.Format(_sellCountFormat, sellCountValue);
			_sellCountValue		= sellCountValue;
			// The slider callback is removed while its value is set, so OnSliderChange does not
			// fire and snap the count again.
			_sellCountSlider.onChange.Clear();
			_sellCountSlider.value	= (sellCountValue / (float)_item._count);
			_sellCountSlider.onChange.Add(_buttonEvent);

			_itemPriceSum		= _itemPrice * _sellCountValue;
			_sellPriceSum.text	= string.Format(_sellPriceSumFormat, _itemPriceSum);
			UpdateInformation();
		}
		else if(btn.gameObject.name.Equals("Minus"))
		{
			// Steps down with a floor of 1, so a count of 1 stays 1; the slider is then updated
			// the same way as for Plus.
			int			sellCountValue		= _sellCountValue;
			sellCountValue		= (int)Math.Min(_item._count, --sellCountValue);
			sellCountValue		= Math.Max(1, sellCountValue);

			_sellCount.text		= string.Format(_sellCountFormat, sellCountValue);

			_sellCountValue		= sellCountValue;
			_sellCountSlider.onChange.Clear();
			_sellCountSlider.value	= (sellCountValue / (float)_item._count);
			_sellCountSlider.onChange.Add(_buttonEvent);

			_sellCount.text		= string.Format(_sellCountFormat, sellCountValue);

			_itemPriceSum		= _itemPrice * _sellCountValue;
			_sellPriceSum.text	= string.Format(_sellPriceSumFormat, _itemPriceSum);
			UpdateInformation();
		}
	}

	/// <summary>
	/// Yes opens the Shop scene with the cash tab preselected; the message box closes whichever
	/// button was pressed.
	/// </summary>
	public void OnNotEnoughCash(GameObject popupObj, UIButton btn)
	{
		if(btn.gameObject.name.Equals("Yes"))
		{
			Global.Instance._GameData._initShopTab = PopupShop.Tab.TabCash;
			SceneDirector.ChangeScene("Shop");
		}
		MsgBox.Instance.Close(popupObj);
	}

	/// <summary>
	/// Parses the price from the input label after removing commas and spaces, since the display
	/// format may add them.
	/// </summary>
	public void UpdateInformation()
	{
		string	one	= _sellPriceInput.label.text;
		one	= one.Replace(",", string.Empty).Replace(" ", string.Empty);
		if(string.IsNullOrEmpty(one))
		{
			_sellTex.text		= string.Format(_sellTexFormat, 0);
			_sellProfit.text	= string.Format(_sellProfitFormat, 0);
			_sellCharge.text	= string.Format(_sellChargeFormat, 0);

			_itemPrice			= 0L;
			_itemPriceSum		= 0L;
			_itemTex			= 0L;
			_itemProfit			= 0L;
			_itemCharge			= 0;
			return;
		}

		// TryParse writes 0 into _itemPrice on failure, and the fields are zeroed explicitly as
		// well.
		if(false == long.TryParse(one, out _itemPrice))
		{
			_sellTex.text		= string.Format(_sellTexFormat, 0);
			_sellProfit.text	= string.Format(_sellProfitFormat, 0);
			_sellCharge.text	= string.Format(_sellChargeFormat, 0);

			_itemPrice			= 0L;
			_itemPriceSum		= 0L;
			_itemTex			= 0L;
			_itemProfit			= 0L;
			_itemCharge			= 0;
			return;
		}
		if(1L > _itemPrice)
		{
			_sellTex.text		= string.Format(_sellTexFormat, 0);
			_sellProfit.text	= string.Format(_sellProfitFormat, 0);
			_sellCharge.text	= string.Format(_sellChargeFormat, 0);

			_itemPrice			= 0L;
			_itemPriceSum		= 0L;
			_itemTex			= 0L;
			_itemProfit			= 0L;
			_itemCharge			= 0;
			return;
		}

		// Sum is unit price times chosen count; the Plus, Minus and slider handlers also set it
		// before calling this method.
		_itemPriceSum		= _itemPrice * _sellCountValue;
		_sellPriceSum.text	= string.Format(_sellPriceSumFormat, _itemPriceSum);

		// Commission is counted in ten-thousandths: a total of 50000 with AUCTION_COMMISSION 500
		// gives 2500 tax and 47500 profit. Math.Round uses banker's rounding on exact halves.
		_itemTex			= (long)Math.Round((1.0d * _itemPriceSum * int.Parse(TableManager.Instance.GetGameConfig("AUCTION_COMMISSION"))) / 10000);
		_itemProfit			= _itemPriceSum - _itemTex;

		_sellTex.text		= string.Format(_sellTexFormat, _itemTex);
		_sellProfit.text	= string.Format(_sellProfitFormat, _itemProfit);
		// Refreshes the charge label, which the invalid-input branches set to 0.
		UpdateUseCash();
	}

	/// <summary>
	/// Snaps the slider to whole counts: with a stack of 10, a value of 0.37 gives 3 and is written
	/// back as 0.3, and a value of 0 still gives 1.
	/// </summary>
	void OnSliderChange(UISlider slider)
	{
		// Detached while the value is written back, so the assignment does not call this method
		// again.
		_sellCountSlider.onChange.Clear();
		int		count	= (int)(1.0 * _item._count * slider.value);
		count			= (int)Math.Min(_item._count, count);
		count			= Math.Max(1, count);

		slider.value		= 1.0f * count / _item._count;
		_sellCountSlider.onChange.Add(_buttonEvent);
		_sellCount.text		= string.Format(_sellCountFormat, count);

		_sellCountValue		= count;

		_itemPriceSum		= _itemPrice * _sellCountValue;
		_sellPriceSum.text	= string.Format(_sellPriceSumFormat, _itemPriceSum);
		UpdateInformation();
	}
	public void OnSubmit()
	{
	}

	/// <summary>
	/// Clamps the typed price to between 0 and AUCTION_MAXSALEGOLD and rewrites the input through
	/// string 54411. Text that does not parse, such as "12a", becomes 0.
	/// </summary>
	public void OnChange()
	{
		string	one	= _sellPriceInput.label.text;
		one	= one.Replace(",", string.Empty).Replace(" ", string.Empty);
		if(string.IsNullOrEmpty(one))
		{
			UpdateInformation();
			return;
		}

		long	two	= 0L;
		if(false == long.TryParse(one, out two))
		{
			two	= 0L;
		}
		two						= Math.Max(two, 0L);
		two						= Math.Min(two, long.Parse(TableManager.Instance.GetGameConfig("AUCTION_MAXSALEGOLD")));
		_sellPriceInput.label.text	= string.Format(TableManager.String(54411), two);
		_sellPriceInput.value		= string.Format(TableManager.String(54411), two);

		// The price label colour is reset to opaque black on every edit.
		_sellPrice.color			= new Color(0f, 0f, 0f, 1f);

		UpdateInformation();
	}

	/// <summary>
	/// Sends the total (unit price times count) as _price together with the count; the design type
	/// goes in both _mainType, cast to byte, and _type.
	/// </summary>
	public void OnSell()
	{
		UpdateUseCash();
		WWWSellAuction	webContract = Global.Instance._webConnector.gameObject.AddComponent<WWWSellAuction>();
		webContract._inputParam._BUY = _BUY;
		webContract._inputParam._itemIdx = _itemIdx;
		webContract._inputParam._itemId = _designItem._index;
		webContract._inputParam._itemCount = _sellCountValue;
		webContract._inputParam._mainType= (byte)_designItem._type;
		webContract._inputParam._type= _designItem._type;
		webContract._inputParam._subType = _designItem._detailType;
		webContract._inputParam._price = _itemPriceSum;
		webContract.Req();
	}

	/// <summary>
	/// If the auction popup is open, its list is requested again before this popup closes and
	/// message 54507 is shown.
	/// </summary>
	public void OnCompleteSell()
	{
		UpdateUseCash();
		GameObject		auction			= PopupManager.Instance.GetPopup(PopupManager.PopupType.Auction); 
		if(null != auction)
		{
			PopupAuction			auctionComp		= auction.GetComponent<PopupAuction>();
			auctionComp.RequestUpdateList();
		}

		PopupManager.Instance.Close(gameObject);
		InstanceMsg.Instance.AddMsg(TableManager.String(54507), InstanceMsg.Position.Center);
	}

	public void OnFailSell()
	{

	}
}
