/*
 * Shows a store of up to ten items in a two-column scroll list that wraps around, and lets the
 * player buy an item, leave the store or watch an ad to refresh it. The items come from the
 * player's inventory store data and the design tables. setStoreList turns the ten sell-item ids
 * into a dictionary keyed by slot number 0-9 and skips slots that have no store row or no item
 * design. initList and the UpdateList callback then lay out the remaining entries by list
 * position. Because skipped slots leave gaps, each buy or state lookup converts a list position
 * back to a slot key. recvEnd and OnAdsRefresh reread the shared store data and rebuild the list,
 * while recvLeave closes the popup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class PopupGeneralStore : PopupBase
{
	/// <summary>
	/// Maps a slot key 0-9 to its store design row. Keys can have gaps, so list positions come from
	/// the dictionary's size and enumeration order, not from its keys.
	/// </summary>
	Dictionary<int, DesignGeneralStore> _dicGeneralStore = new Dictionary<int, DesignGeneralStore>();
	UIScrollView _scrollView;
	GameObject _ColItem;
	/// <summary>
	/// Shared store state from the player's inventory: ten sell-item ids, ten per-slot flags and
	/// the event time. It is reassigned on every refresh.
	/// </summary>
	GeneralStore _storeData;

	UILabel _moneyLabel;
	UILabel _cashLabel;
	UILabel _ticketLabel;
	UILabel _timeLabel;

	/// <summary>
	/// Number of item slots per scroll row. InitPopup, initList and UpdateList all rely on it, so
	/// changing it changes the row count, the slot names and how many shop slots the row template
	/// holds.
	/// </summary>
	const int _countEachLine = 2;
	/// <summary>
	/// Slot key, not list position, of the item waiting for confirmation. SelectItem sets it and
	/// OnBuy reads it.
	/// </summary>
	int _selectidx;

	GameObject _ads;

	ItemCardToolTip _itemToolTip;
	/// <summary>
	/// True while an ad is shown or its result is pending. It blocks Close and a second Ads press
	/// until OnAds (result 0), OnAdsRefresh or OnAdsFail clears it.
	/// </summary>
	bool isAds;

	public PopupGeneralStore()
	{
	}

	public void InitPopup()
	{
		_storeData = Global.Instance._GameData._inventory._generalStore;
		// Outside the event window the popup closes at once and none of the list setup below runs.
		if(_storeData.isEventTime() == false)
		{
			PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
			return;
		}

		_itemToolTip = gameObject.AddComponent<ItemCardToolTip>();
		// Places the tooltip above this popup by adding the panel depth plus 5 to the tooltip's
		// own depth.
		_itemToolTip._panelDepth += gameObject.GetComponent<UIPanel>().depth + 5;

		_scrollView = transform.Find("PositionGachaList").Find("GachaList").Find("ScrollView").GetComponent<UIScrollView>();
		
		//아이템 리스트
		GameObject shopRow = ResManager.GetObject("Prefab/Object/", "Prefab_GeneralShopItem");

		_ColItem = transform.Find("PositionGachaList").Find("GachaList").Find("ScrollView").Find("Row").Find("Col").gameObject;
		// Duplicates the Row/Col object from the scroll view under GachaList; the copy becomes the
		// row template that the wrap content clones.
		_ColItem = NGUITools.AddChild (transform.Find ("PositionGachaList").Find ("GachaList").gameObject, _ColItem);
		
		_moneyLabel = transform.Find("Money").Find("Count").GetComponent<UILabel>();
		_cashLabel = transform.Find("Cash").Find("Count").GetComponent<UILabel>();
		_ticketLabel = transform.Find("Ticket").Find("Count").GetComponent<UILabel>();
		
		GameObject card = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
		
		GameObject newItem = null;
		// Fills the template with one shop slot per column, each holding an item card. Card
		// colliders stay off until UpdateShopInfo gives the card data.
		for(int i=0; i<_countEachLine; i++)
		{
			GameObject newShopRow = NGUITools.AddChild(_ColItem, shopRow);
			newShopRow.SetActive(true);
			
			newItem = NGUITools.AddChild(newShopRow.transform.Find("ItemPosition").gameObject, card);
			newItem.GetComponent<BoxCollider>().enabled = false;
		}

		_timeLabel = transform.Find("Human").Find("Say").Find("Label").GetComponent<UILabel>();

		// Routes button presses under the template to SelectItem. The wiring happens before the
		// template is hidden and cloned.
		SceneDirector.BuildButtonMessage(_ColItem,this,"SelectItem");
		_ColItem.SetActive(false);

		_ads = transform.Find("Ads").gameObject;
		UpdateAdsButton();

		// setStoreList must run before initList, because initList sizes the list from the
		// dictionary that setStoreList fills.
		setStoreList();
		initList();
		UpdateMoneyInfo();
		updateTime();
	}

	/// <summary>
	/// Row count is the item count divided by the row width, rounded up, with a minimum of one. For
	/// example, 5 items give 2 rows plus 1 for the remainder, so 3 rows; 0 items still give 1 row,
	/// whose slots UpdateList hides. With isInit true the wrap content is built from the template;
	/// with false the existing list is only resized.
	/// </summary>
	public void initList(bool isInit = true)
	{
		int count = 0;
		count = getStoreCount() / _countEachLine;
		if(getStoreCount() % _countEachLine != 0) {
			count++;
		}

		count = System.Math.Max(count, 1);

		if(isInit == true)
		{
			Util.SetupWrapContentItem(_scrollView, _ColItem, count, UpdateList);
		}
		else
		{
			Util.UpdateWrapContentItem(_scrollView, count, UpdateList);
		}
	}

	/// <summary>
	/// Wrap-content callback that fills one visible row. realIndex is made non-negative, and the
	/// row's slots get list positions index * 2 + i, so row 2 holds positions 4 and 5. Each slot is
	/// renamed to its position, which SelectItem converts back to an int. Positions past the item
	/// count, and items whose design is missing, are hidden.
	/// </summary>
	void UpdateList(GameObject obj,int wrapIndex, int realIndex)
	{
		int index = Mathf.Abs(realIndex);
		int countIndex = index * _countEachLine;
		
		obj.name = index.ToString ();
		Transform item = null;
		for(int i=0; i<_countEachLine; i++)
		{
			item = obj.transform.GetChild(i);
			item.name = Convert.ToString (countIndex+ i);
			item.gameObject.SetActive(true);
			
			DesignGeneralStore data = null;
			bool isState = false;
			if(countIndex+i < getStoreCount() )
			{
				data = getStore(countIndex + i);
				isState = getStoreState(countIndex + i);
				bool isSlot = UpdateShopInfo(item, data, isState);
				if(isSlot == false)
				{
					item.gameObject.SetActive(false);
				}
			}
			else
			{
				item.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Fills one slot from a store row and returns false when the item design is missing, so the
	/// caller hides the slot. Need-item type 1 prices in gold and types 2 and 3 in gems, each with
	/// its own event discount. Type 0 is free with cost 0. Any other type shows the table price
	/// unchanged and leaves the cost icon as it was.
	/// </summary>
	bool UpdateShopInfo(Transform obj, DesignGeneralStore storeData, bool isState)
	{
		DesignItem design = TableManager.Instance.GetDesignItem(storeData._itemType);
		if(design == null) {
			return false;
		}
		
		UILabel Name = obj.Find("Name").GetComponent<UILabel>();
		UILabel Description = obj.Find("Description").GetComponent<UILabel>();
		UILabel Cost = obj.Find("Cost").Find("Label").GetComponent<UILabel>();
		UISprite Type = obj.Find("Cost").Find("Icon").GetComponent<UISprite>();
		Transform Prohibition = obj.Find("Prohibition");

		Name.text = string.Format("{0}",TableManager.String(design._name));
		Description.text = string.Format("x {0}", storeData._itemValue);
		obj.Find("Free").gameObject.SetActive(false);
        
		ItemCard item = obj.Find("ItemPosition").GetChild(0).GetComponent<ItemCard>();
		
		Item newItem = new Item();
		newItem._designId = storeData._itemType;
		newItem._count = storeData._itemValue;
		newItem._isCondition = true;
		item.setCard(newItem, BaseCard.CardType.Item_GeneralStore, false, _itemToolTip);
		BoxCollider boxcollider = item.GetComponent<BoxCollider>();
		// The card's collider was disabled when the card was created in InitPopup; it is turned on
		// once the card has data.
		if(null != boxcollider)
		{
			boxcollider.enabled = true;
		}
		
		int cost = storeData._needItemValue;
		int upNum = 0;
		if(storeData._needItemType == 1) 
		{
			Type.spriteName = "resourceicon-gold";
			
			upNum = Global.Instance._eventBuffManager.GetBuffValue(EventBuff.type.down_generalStore_gold_price , new EventBuffUserValue(){_honorPoint = Global.Instance._GameData._honorPoint});
			if(upNum > 0) {
				// upNum is a discount in ten-thousandths. For example, cost 1000 with upNum 2500
				// loses 1000 * 0.25 = 250 and shows 750. The reduction is truncated and the result
				// is clamped at zero.
				cost -= Math.Max(0 , (int)Math.Truncate((cost * (upNum / 10000f))));
				cost = Math.Max(0,cost);
			}
		}
		else if(storeData._needItemType == 2 || storeData._needItemType == 3)
		{
			Type.spriteName = "resourceicon-gem";
			
			upNum = Global.Instance._eventBuffManager.GetBuffValue(EventBuff.type.down_generalStore_cash_price , new EventBuffUserValue(){_honorPoint = Global.Instance._GameData._honorPoint});
			if(upNum > 0) {
				cost -= Math.Max(0 , (int)Math.Truncate((cost * (upNum / 10000f))));
				cost = Math.Max(0,cost);
			}
		}
		else if(storeData._needItemType == 0) //무료!
		{
			cost = 0;
			obj.Find("Free").gameObject.SetActive(true);
			
			Transform cashBack = obj.Find("Free");
			UILabel cashNum = cashBack.GetComponent<UILabel>();
			
			cashNum.text = string.Format("{0}", 1);
		}

		// The event marker shows only when a discount applied. Free items never set upNum, so the
		// marker stays hidden for them.
		obj.Find("Event").gameObject.SetActive(upNum > 0);
		Cost.text = string.Format("{0:N0}",cost);
		// A slot whose flag is set gets the Prohibition overlay, and SelectItem ignores presses on
		// it.
		if(isState == true)
		{
			Prohibition.gameObject.SetActive(true);
		}
		else
		{
			Prohibition.gameObject.SetActive(false);
		}
		
		return true;
	}
	
	/// <summary>
	/// Handles a press on a slot. Presses that reach an ItemCard are ignored, so only the slot
	/// itself starts a purchase. The button name is the list position set in UpdateList. A full
	/// item inventory, a flagged slot or too little money stops the purchase before the
	/// confirmation box opens with OnBuy.
	/// </summary>
	void SelectItem(UIButton btn)
	{
		ItemCard card = btn.GetComponent<ItemCard>();
		if(null != card)
		{
			return;
		}
		
		int idx = Convert.ToInt32 (btn.name);
		Log.Normal (idx);

		if(Global.Instance._GameData.isItemFull(0) == true)
		{
			InstanceMsg.Instance.AddMsg (TableManager.String(52740),InstanceMsg.Position.Center, 1f);
			return;
		}
		
		DesignGeneralStore data = getStore(idx);
		bool isState = getStoreState(idx);

		// The key is stored before the checks below. If slot 1 was skipped in setStoreList, list
		// position 1 resolves to key 2, which OnBuy sends to the server.
		_selectidx = getStoreKey (idx); //DB index값이 필요함. 리스트의 인덱스가 아니라!
		
		if(data == null)
		{
			InstanceMsg.Instance.AddMsg ("invalid Data",InstanceMsg.Position.Center, 1f);
			return;
		}
		
		if(isState == true)
		{
			return;
		}
		
		if(buyCheck(data) == false)
		{
			return;
		}
		
		MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two,TableManager.String(54501), OnBuy);
	}

	/// <summary>
	/// Runs when the confirmation box closes. On Yes it recomputes the cost with the same truncated
	/// discount formula as UpdateShopInfo, using the gold discount for need-item type 1 and the
	/// cash discount for every other type. It then sends the slot key as a byte (0-9) with that
	/// cost. The box closes whichever button was pressed.
	/// </summary>
	public void OnBuy(GameObject popupObj, UIButton btn)
	{
		if( btn.gameObject.name.Equals("Yes"))
		{
			DesignGeneralStore selectdata = _dicGeneralStore[_selectidx];
			int cost = selectdata._needItemValue;
			EventBuff.type buffType = EventBuff.type.none;

			if(selectdata._needItemType == 1)
				buffType = EventBuff.type.down_generalStore_gold_price;
			else
				buffType = EventBuff.type.down_generalStore_cash_price;

			int upNum = Global.Instance._eventBuffManager.GetBuffValue(buffType , new EventBuffUserValue(){_honorPoint = Global.Instance._GameData._honorPoint});
			if(upNum > 0) {
				cost -= Math.Max(0 , (int)Math.Truncate((cost * (upNum / 10000f))));
				cost = Math.Max(0,cost);
			}

			WWWBuyGeneralStore 	inst = WebConnector.Instance.Add<WWWBuyGeneralStore>();
			inst._inputParam._slot = (byte)_selectidx;
			inst._inputParam._reqCost = cost; 
			inst.Req();
		}
		MsgBox.Instance.Close(popupObj);
	}

	/// <summary>
	/// On Yes it sends a leave request. This popup stays open here; recvLeave is what closes it.
	/// </summary>
	public void OnLeave(GameObject popupObj, UIButton btn)
	{
		if( btn.gameObject.name.Equals("Yes"))
		{
			WWWGetGeneralStore 	inst = WebConnector.Instance.Add<WWWGetGeneralStore>();
			inst.Req(GetGeneralStoreParamInput.eType.Leave);
		}
		MsgBox.Instance.Close(popupObj);
	}

	/// <summary>
	/// Close is ignored while an ad is pending. Ads acts only when at least one of the ten slot
	/// flags is set, the same rule that shows the Ads button, and isAds stops a second press from
	/// starting another ad.
	/// </summary>
	public override void Message(UIButton btn)
	{
		if( btn.gameObject.name.Equals("Close") )
		{
			if(isAds == true)
			{
				return;
			}
			PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
		}
		else if(btn.gameObject.name.Equals("Leave") )
		{
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two,TableManager.String(62011), OnLeave);
		} 
		else if(btn.gameObject.name.Equals("Ads") )
		{
			if(_storeData._isGeneralStore1 || _storeData._isGeneralStore2 || _storeData._isGeneralStore3 || _storeData._isGeneralStore4 || _storeData._isGeneralStore5
			   || _storeData._isGeneralStore6 || _storeData._isGeneralStore7 || _storeData._isGeneralStore8 || _storeData._isGeneralStore9 || _storeData._isGeneralStore10)
			{
				if(isAds == true)
				{
					return;
				}
				
				isAds = true;
				AdsIntegration.Instance.Show(AdsIntegration.eType.generalstore_refresh_all, OnAds);
			}
		}
		Log.Normal (btn.name);
	}

	/// <summary>
	/// Callback for the message that OnAds shows on result 2. It still sends the type 4 ad request
	/// before closing the box.
	/// </summary>
	public void OnAdsNotShow(GameObject popupObj, UIButton btn)
	{
		WWWPlayAds 	inst = WebConnector.Instance.Add<WWWPlayAds>();
		
		inst._inputParam._type = 4;
		inst.Req();
		
		MsgBox.Instance.Close(popupObj);
	}

	/// <summary>
	/// Result 0 clears isAds and shows a message. Result 2 shows another message whose callback
	/// sends the request. Any other result sends the type 4 ad request at once. On the last two
	/// paths isAds stays set until OnAdsRefresh or OnAdsFail.
	/// </summary>
	public void OnAds(int isShow)
	{
		if(isShow == 0)
		{
			isAds = false;
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 53603);
			return;
		}
		else if(isShow == 2)
		{
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 53604, OnAdsNotShow);
			return;
		}
		
		WWWPlayAds 	inst = WebConnector.Instance.Add<WWWPlayAds>();
		
		inst._inputParam._type = 4;
		inst.Req();
	}

	/// <summary>
	/// Rereads the shared store data and rebuilds the list in place with initList(false); isAds is
	/// cleared last.
	/// </summary>
	public void OnAdsRefresh()
	{
		_storeData = Global.Instance._GameData._inventory._generalStore;
		setStoreList();
		initList(false);
		UpdateAdsButton();
		isAds = false;
	}

	public void OnAdsFail()
	{
		isAds = false;
	}

	/// <summary>
	/// The Ads button is hidden once the refresh flag is set. Otherwise it is shown only when at
	/// least one of the ten slot flags is set. activeSelf is checked so that SetActive is called
	/// only on a change.
	/// </summary>
	public void UpdateAdsButton()
	{
		if(Global.Instance._GameData._isGeneralStoreRefresh == true)
		{
			if(_ads.activeSelf == true)
			{
				_ads.SetActive(false);
			}
			return;
		}

		if(_storeData._isGeneralStore1 || _storeData._isGeneralStore2 || _storeData._isGeneralStore3 || _storeData._isGeneralStore4 || _storeData._isGeneralStore5
		   || _storeData._isGeneralStore6 || _storeData._isGeneralStore7 || _storeData._isGeneralStore8 || _storeData._isGeneralStore9 || _storeData._isGeneralStore10)
		{
			if(_ads.activeSelf == false)
			{
				_ads.SetActive(true);
			}
		}
		else
		{
			if(_ads.activeSelf == true)
			{
				_ads.SetActive(false);
			}
		}
	}

	public void recvLeave()
	{
		PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
	}

	/// <summary>
	/// Compares the undiscounted table price with gold for need-item type 1, or with cash plus
	/// event cash for any other type. When the player holds less, it shows string 53503 and returns
	/// false.
	/// </summary>
	bool buyCheck(DesignGeneralStore data)
	{
		string errMsg = string.Empty;
	
		int cost = data._needItemValue;
		long havingCost = 0;
		if(data._needItemType == 1)
		{
			havingCost = Global.Instance._GameData._gold;
		}
		else
		{
			havingCost = Global.Instance._GameData._cash + Global.Instance._GameData._eventCash;
		}
		
		if(havingCost < cost)
		{
			errMsg = TableManager.String(53503);
		}

		if(errMsg.Length > 0)
		{
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, errMsg);
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// Counts use N0 formatting, so 1234567 shows with group separators as 1,234,567 in an English
	/// culture. The cash label adds event cash, as buyCheck does.
	/// </summary>
	public void UpdateMoneyInfo()
	{
		_moneyLabel.text = string.Format("{0:N0}",Global.Instance._GameData._gold);
		_cashLabel.text = string.Format("{0:N0}",Global.Instance._GameData._cash+Global.Instance._GameData._eventCash);
		_ticketLabel.text = string.Format("{0:N0}",Global.Instance._GameData._actionPoint);
	}
	
	/// <summary>
	/// Rereads store data and refreshes money, list and Ads button. setStoreList runs before
	/// initList(false) so that the row count matches the new dictionary.
	/// </summary>
	public void recvEnd()
	{
		_storeData = Global.Instance._GameData._inventory._generalStore;
		
		setStoreList();
		UpdateMoneyInfo();
		initList(false);
		UpdateAdsButton();
	}

	/// <summary>
	/// Hours and Minutes are TimeSpan components, not totals. For example, 2 h 40 min shows the
	/// hours text with 2, 40 min shows the minutes text with 40, and less than a minute shows
	/// string 62004. InitPopup is what calls this method.
	/// </summary>
	void updateTime()
	{
		if(_storeData.getSpanTime().Hours > 0)
		{
			_timeLabel.text = string.Format(TableManager.String(62002), _storeData.getSpanTime().Hours);
		}
		else if(_storeData.getSpanTime().Minutes > 0)
		{
			_timeLabel.text = string.Format(TableManager.String(62003), Math.Max(0 ,_storeData.getSpanTime().Minutes));
		}
		else
		{
			_timeLabel.text = TableManager.String(62004);
		}
	}

	/// <summary>
	/// Each of the ten sell-item ids maps to slot key 0-9. An id is added only when both its store
	/// row and its item design exist, so keys can have gaps but are added in ascending order.
	/// </summary>
	void setStoreList()
	{
		_dicGeneralStore.Clear();

		DesignGeneralStore generalStore = TableManager.Instance.getDesignGeneralStore(_storeData._sellItem1);
		if(generalStore != null) {
			DesignItem di = TableManager.Instance.GetDesignItem(generalStore._itemType);
			if(di != null) {
				_dicGeneralStore.Add(0, generalStore);
			}
		}
		
		generalStore = TableManager.Instance.getDesignGeneralStore(_storeData._sellItem2);
		if(generalStore != null) {
			DesignItem di = TableManager.Instance.GetDesignItem(generalStore._itemType);
			if(di != null) {
				_dicGeneralStore.Add(1, generalStore);
			}
		}

		generalStore = TableManager.Instance.getDesignGeneralStore(_storeData._sellItem3);
		if(generalStore != null) {
			DesignItem di = TableManager.Instance.GetDesignItem(generalStore._itemType);
			if(di != null) {
				_dicGeneralStore.Add(2, generalStore);
			}
		}

		generalStore = TableManager.Instance.getDesignGeneralStore(_storeData._sellItem4);
		if(generalStore != null) {
			DesignItem di = TableManager.Instance.GetDesignItem(generalStore._itemType);
			if(di != null) {
				_dicGeneralStore.Add(3, generalStore);
			}
		}
		
		generalStore = TableManager.Instance.getDesignGeneralStore(_storeData._sellItem5);
		if(generalStore != null) {
			DesignItem di = TableManager.Instance.GetDesignItem(generalStore._itemType);
			if(di != null) {
				_dicGeneralStore.Add(4, generalStore);
			}
		}
		
		generalStore = TableManager.Instance.getDesignGeneralStore(_storeData._sellItem6);
		if(generalStore != null) {
			DesignItem di = TableManager.Instance.GetDesignItem(generalStore._itemType);
			if(di != null) {
				_dicGeneralStore.Add(5, generalStore);
			}
		}
		
		generalStore = TableManager.Instance.getDesignGeneralStore(_storeData._sellItem7);
		if(generalStore != null) {
			DesignItem di = TableManager.Instance.GetDesignItem(generalStore._itemType);
			if(di != null) {
				_dicGeneralStore.Add(6, generalStore);
			}
		}
		
		generalStore = TableManager.Instance.getDesignGeneralStore(_storeData._sellItem8);
		if(generalStore != null) {
			DesignItem di = TableManager.Instance.GetDesignItem(generalStore._itemType);
			if(di != null) {
				_dicGeneralStore.Add(7, generalStore);
			}
		}
		
		generalStore = TableManager.Instance.getDesignGeneralStore(_storeData._sellItem9);
		if(generalStore != null) {
			DesignItem di = TableManager.Instance.GetDesignItem(generalStore._itemType);
			if(di != null) {
				_dicGeneralStore.Add(8, generalStore);
			}
		}
		
		generalStore = TableManager.Instance.getDesignGeneralStore(_storeData._sellItem10);
		if(generalStore != null) {
			DesignItem di = TableManager.Instance.GetDesignItem(generalStore._itemType);
			if(di != null) {
				_dicGeneralStore.Add(9, generalStore);
			}
		}
	}

	int getStoreCount()
	{
		return _dicGeneralStore.Count;
	}

	/// <summary>
	/// Copies the values to an array and indexes it by list position. A position at or past the
	/// count throws IndexOutOfRangeException rather than returning null.
	/// </summary>
	DesignGeneralStore getStore(int index)
	{
		DesignGeneralStore result = _dicGeneralStore.Values.ToArray <DesignGeneralStore>()[index];
		return result;
	}

	/// <summary>
	/// Takes the entry at the list position, then finds the first entry with the same design _index
	/// and returns that slot's flag. If two slots hold the same store row, both positions report
	/// the flag of the first matching entry.
	/// </summary>
	bool getStoreState(int index)
	{
		bool result = false;
		DesignGeneralStore targetData = _dicGeneralStore.Values.ToArray <DesignGeneralStore>()[index];
		foreach(KeyValuePair<int, DesignGeneralStore> data in _dicGeneralStore)
		{
			if(targetData._index == data.Value._index)
			{
				if(data.Key == 0)
					result = _storeData._isGeneralStore1;
				if(data.Key == 1)
					result = _storeData._isGeneralStore2;
				if(data.Key == 2)
					result = _storeData._isGeneralStore3;
				if(data.Key == 3)
					result = _storeData._isGeneralStore4;
				if(data.Key == 4)
					result = _storeData._isGeneralStore5;
				if(data.Key == 5)
					result = _storeData._isGeneralStore6;
				if(data.Key == 6)
					result = _storeData._isGeneralStore7;
				if(data.Key == 7)
					result = _storeData._isGeneralStore8;
				if(data.Key == 8)
					result = _storeData._isGeneralStore9;
				if(data.Key == 9)
					result = _storeData._isGeneralStore10;
				break;
			}
		}

		return result;
	}

	/// <summary>
	/// Uses the same lookup as getStoreState but returns the key. For example, with one store row
	/// in slots 3 and 7, both positions give key 3.
	/// </summary>
	int getStoreKey(int index)
	{
		int result = 0;
		DesignGeneralStore targetData = _dicGeneralStore.Values.ToArray <DesignGeneralStore>()[index];
		foreach(KeyValuePair<int, DesignGeneralStore> data in _dicGeneralStore)
		{
			if(targetData._index == data.Value._index)
			{
				result = data.Key;
				break;
			}
		}
		return result;
	}
}
