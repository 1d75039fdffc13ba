/*
 * Lets the player split an item stack by choosing how many to take, from 1 up to a maximum, with a
 * slider or Up and Down buttons. The before card holds the remainder and the after card the taken
 * amount, and the two always add up to the maximum. OnSliderChange and the buttons update both
 * counts, then UpdateCount redraws the labels, scaled when the item matches one of the recommended
 * item ids. OK passes the after card's item to the caller's delegate and closes.
 */
using UnityEngine;

public class PopupItemDivide : PopupBase
{
	public delegate void resultDelegate(Item resultData);

	ItemCard _beforeItemCard;
	ItemCard _afterItemCard;
	UILabel _beforeCountLabel;
	UILabel _afterCountLabel;
	UISlider _sellCountSlider;
	EventDelegate _buttonEvent;
	resultDelegate _delegate;

	Item _item;
	/// <summary>
	/// Total being split; a negative argument to InitPopup means the item's own count is used.
	/// </summary>
	long _maxItemCount;

	/// <summary>
	/// Read at the end of InitPopup, so it must be set before InitPopup is called.
	/// </summary>
	public bool _supplierOldLabelShow;
	int _sellCountValue;

	/// <summary>
	/// Both recommended ids default to -1 and change the displayed counts only when set through the
	/// matching init method.
	/// </summary>
	public int _suppressorRecommendItemID = -1;
	public int _agitFacilityRecommendItemID = -1;

	public void InitPopupSuppressor(int suppressorRecommendItemID, Item item, resultDelegate resultDelegate, long maxitemCount = -1)
	{
		_suppressorRecommendItemID = suppressorRecommendItemID;
		InitPopup(item, resultDelegate, maxitemCount);
	}
	public void InitPopupAgitFacility(int recommendItemID, Item item, resultDelegate resultDelegate, long maxitemCount = -1)
	{
		_agitFacilityRecommendItemID = recommendItemID;
		InitPopup(item, resultDelegate, maxitemCount);
	}
	public void InitPopup(Item item, resultDelegate resultDelegate, long maxitemCount = -1)
	{
		_item = item;
		if( maxitemCount < 0)
		{
			_maxItemCount = _item._count;
		}
		else
		{
			_maxItemCount = maxitemCount;
		}

		GameObject cardObject;
		cardObject = NGUITools.AddChild(this.transform.Find("PositionBefore").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard"));
		cardObject.name = string.Format("BeforeItemCard");
		_beforeItemCard = cardObject.GetComponent<ItemCard>();
		_beforeItemCard._data = item.Copy();

		cardObject = NGUITools.AddChild(this.transform.Find("PositionAfter").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard"));
		cardObject.name = string.Format("AfterItemCard");
		_beforeCountLabel = this.transform.Find("PositionBefore").Find("Count").GetComponent<UILabel>();
		_afterCountLabel = this.transform.Find("PositionAfter").Find("Count").GetComponent<UILabel>();
		_afterItemCard = cardObject.GetComponent<ItemCard>();
		_afterItemCard._data = item.Copy();


		(_afterItemCard._data as Item)._count = _maxItemCount;
		(_beforeItemCard._data as Item)._count = 0;

		UpdateCount();

		_beforeItemCard.setCard(_beforeItemCard._data, BaseCard.CardType.Item_Normal);
		_afterItemCard.setCard(_afterItemCard._data, BaseCard.CardType.Item_Normal);

		_sellCountSlider = this.transform.Find("Slider").GetComponent<UISlider>();
		_buttonEvent = new EventDelegate();
		_buttonEvent.Set(this, "OnSliderChange");
		_buttonEvent.parameters[0] = Util.MakeParameter(_sellCountSlider, typeof(UISlider));
		_sellCountSlider.onChange.Clear();
		_sellCountSlider.onChange.Add(_buttonEvent);

		// With fewer than two items there is nothing to divide, so the slider is disabled;
		// otherwise it starts at full.
		if( _maxItemCount < 2)
		{
			_sellCountSlider.enabled = false;
		}
		else
		{
			_sellCountSlider.value = 1.0f;
		}

		OnSliderChange(_sellCountSlider);
		_delegate = resultDelegate;
		this.transform.Find("SupplierOldLabel").gameObject.SetActive(_supplierOldLabelShow);
	}

	void OnSliderChange(UISlider slider)
	{
		// Listeners are removed while the slider is snapped to a whole count so that setting
		// slider.value does not call this handler again.
		_sellCountSlider.onChange.Clear();
		// Converts the slider fraction to a count between 1 and the maximum: with 10 items, 0.37
		// gives 3 and snaps the slider to 0.3, while 0.05 gives 0 and is raised to 1.
		int val = (int)(_maxItemCount * slider.value);
		val = System.Math.Min((int)_maxItemCount, val);
		val = System.Math.Max(1, val);
		
		slider.value = (float)(val / (float)_maxItemCount);
		_sellCountSlider.onChange.Add(_buttonEvent);

		_sellCountValue = val;

		Item restItem = _beforeItemCard._data as Item;
		Item takenItem = _afterItemCard._data as Item;
		restItem._count = _maxItemCount - _sellCountValue;
		takenItem._count = _sellCountValue;

		UpdateCount();

		_beforeItemCard.setCard(_beforeItemCard._data, BaseCard.CardType.Item_Normal);
		_afterItemCard.setCard(_afterItemCard._data, BaseCard.CardType.Item_Normal);
	}
	void UpdateCount()
	{
		if( (_beforeItemCard._data as Item)._designId == _suppressorRecommendItemID )
		{
			_beforeCountLabel.text = string.Format("{0:N0}", (_beforeItemCard._data as Item)._count*PopupSuppressorFuel._recommendItemValue);
			_afterCountLabel.text = string.Format("{0:N0}", (_afterItemCard._data as Item)._count*PopupSuppressorFuel._recommendItemValue);
		}
		else if( (_beforeItemCard._data as Item)._designId == _agitFacilityRecommendItemID )
		{
			// Scales the count by a game config factor and adds 0.05 before truncating: 3 items
			// with factor 1.5 give 4.55, shown as 4.
			double factor = (_beforeItemCard._data as Item)._count;
			factor *= double.Parse(TableManager.GameConfig("AGIT_RECOMMENDBUILDITEMVALANCE"));
			long value = (long)System.Math.Truncate(factor+0.05);
			_beforeCountLabel.text = string.Format("{0:N0}", value);

			factor = (_afterItemCard._data as Item)._count;
			factor *= double.Parse(TableManager.GameConfig("AGIT_RECOMMENDBUILDITEMVALANCE"));
			value = (long)System.Math.Truncate(factor+0.05);
			_afterCountLabel.text = string.Format("{0:N0}", value);
		}
		else
		{
			// N0 formatting adds group separators and no decimals.
			_beforeCountLabel.text = string.Format("{0:N0}", (_beforeItemCard._data as Item)._count);
			_afterCountLabel.text = string.Format("{0:N0}", (_afterItemCard._data as Item)._count);
		}
	}

	public override void Message(UIButton btn)
	{				
		if (btn.gameObject.name.Equals("Close"))
		{
			// On close, the supplier fuel and item sell popups, when open, have their item lists
			// refreshed.
			PopupSupplierFuel supplierFuelPopup = PopupManager.Instance.GetPopupScript<PopupSupplierFuel>(PopupManager.PopupType.SupplierFuel);
			if(null != supplierFuelPopup)
			{
				supplierFuelPopup.getItemList().initList(false, true);
			}

			PopupItemSell itemSellPopup = PopupManager.Instance.GetPopupScript<PopupItemSell>(PopupManager.PopupType.ItemSell);
			if( null != itemSellPopup )
			{
				itemSellPopup.getItemList().initList(false, true);
			}
			PopupManager.Instance.Close (this.gameObject, Define.PopupAnimation.Close);
		}
		else if(btn.gameObject.name.Equals("Up"))
		{
			Item restItem = _beforeItemCard._data as Item;
			Item takenItem = _afterItemCard._data as Item;
			// Moves one item from the remainder to the taken count, only while some remain.
			if(restItem._count > 0)
			{
				restItem._count--;
				takenItem._count++;

				UpdateCount();

				_beforeItemCard.setCard(_beforeItemCard._data, BaseCard.CardType.Item_Normal);
				_afterItemCard.setCard(_afterItemCard._data, BaseCard.CardType.Item_Normal);
			}
			_sellCountValue = (int)takenItem._count;

			int val = _sellCountValue;
			val = System.Math.Min((int)_maxItemCount, val);
			val = System.Math.Max(1, val);


			_sellCountValue = val;
			// Syncs the slider to the new count with listeners removed, so the handler does not
			// recompute the counts.
			_sellCountSlider.onChange.Clear();
			_sellCountSlider.value = (float)(val / (float)_maxItemCount);
			_sellCountSlider.onChange.Add(_buttonEvent);
		}
		else if(btn.gameObject.name.Equals("Down"))
		{
			Item restItem = _beforeItemCard._data as Item;
			Item takenItem = _afterItemCard._data as Item;
			// Moves one back only while more than one is taken, keeping the minimum of 1.
			if(takenItem._count > 1)
			{
				restItem._count++;
				takenItem._count--;
				
				UpdateCount();

				_beforeItemCard.setCard(_beforeItemCard._data, BaseCard.CardType.Item_Normal);
				_afterItemCard.setCard(_afterItemCard._data, BaseCard.CardType.Item_Normal);
			}
			_sellCountValue = (int)takenItem._count;
			int val = _sellCountValue;
			val = System.Math.Min((int)_maxItemCount, val);
			val = System.Math.Max(1, val);

			_sellCountValue = val;
			_sellCountSlider.onChange.Clear();
			_sellCountSlider.value = (float)(val / (float)_maxItemCount);
			_sellCountSlider.onChange.Add(_buttonEvent);
		}
		else if(btn.gameObject.name.Equals("OK"))
		{
			// Hands the after card's item, whose count is the chosen amount, to the delegate given
			// to InitPopup.
			_delegate((_afterItemCard._data as Item));
			PopupManager.Instance.Close (this.gameObject, Define.PopupAnimation.Close);
		}
	}
}
