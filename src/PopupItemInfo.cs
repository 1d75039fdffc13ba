/*
 * Shows the player's item inventory in a popup, with a detail panel for one selected item and
 * mode-dependent action buttons for selling, upgrading, using or auctioning it. InitPopup builds
 * the list and the detail card, and the list's selection callback, SelectItem, feeds the card
 * through UpdateItemInfo. UpdateItemInfo refills the labels and the button set from the selected
 * item's design data. Message routes button presses by GameObject name. Using an item may first
 * need a confirmation box, so the pending request is kept in _www until OnItemUse sends it.
 * OnSellBack re-enters the list after the sell popup closes.
 */
using UnityEngine;
using System;
using LitJson;

public class PopupItemInfo : PopupBase
{
	private ItemList		_listScript;
	private ItemCard		_InfoCard;

	/// <summary>
	/// Set once by InitPopup; auction mode shows only the auction button, and UpdateItemInfo leaves
	/// the buttons alone in that mode.
	/// </summary>
	private bool			_isAuction;
	private GameObject 		_btnSell;
	private GameObject		_btnSellUpgrade;
	private GameObject 		_btnAuction;
	private GameObject		_btnUse;
	private ItemCardDropToolTip	_itemDropToolTip;

	/// <summary>
	/// The use-item request built in Message; it is kept between the Use press and the Yes of the
	/// confirmation box so that OnItemUse can send the reduced count.
	/// </summary>
	private WWWUseItem 		_www;
	
	/// <summary>
	/// Must run before any other method here, because it creates the list and card that every other
	/// method reads and finds the four button objects.
	/// </summary>
	public void InitPopup(bool isAuction = false)
	{
		_isAuction = isAuction;

		GameObject go = NGUITools.AddChild(transform.Find ("PositionList").gameObject, ResManager.GetObject ("Prefab/Object/", "Prefab_ItemList"));
		go.name = "ItemList";
		GameObject cardGo = NGUITools.AddChild(transform.Find ("Info").Find("PositionCard").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard"));
		cardGo.name = "ItemCard";
		
		_listScript = go.AddComponent<ItemList> ();
		_listScript.init (BaseCard.CardType.Item_Inventory_SelectItem, 7, 1, SelectItem, false);
		_listScript._isCheckNewMark = true;
		
		_InfoCard = cardGo.GetComponent<ItemCard> ();

		UIPanel panel = this.gameObject.GetComponent<UIPanel> ();
		// Offsets the list's own panel depth by the popup's depth so the list draws above the
		// popup; for example, popup 10 plus list 2 gives 12.
		_listScript.getScrollView ().panel.depth = panel.depth + _listScript.getScrollView ().panel.depth;
		
		_btnSell = transform.Find ("Sell").gameObject;
		_btnSellUpgrade = transform.Find ("Sell_Upgrade").gameObject;
		_btnAuction = transform.Find ("Sell_Auction").gameObject;
		_btnUse = transform.Find ("Sell_Use").gameObject;
		
		if (_isAuction) {
			// Auction mode hides the list's "Extend" control as well as every button except
			// auction.
			_listScript.transform.Find("TopButton").Find("ListCount").Find("Extend").gameObject.SetActive(false);
			_btnAuction.SetActive(true);
			_btnSell.SetActive(false);
			_btnSellUpgrade.SetActive(false);
			_btnUse.SetActive(false);
		} else {
			_btnSell.SetActive (false);
			_btnSellUpgrade.SetActive(true);
			_btnAuction.SetActive(false);
			_btnUse.SetActive(false);
		}

		_itemDropToolTip = gameObject.AddComponent<ItemCardDropToolTip>();
		// Lifts the tooltip five depth steps above this popup's panel, on top of whatever depth
		// the component starts with.
		_itemDropToolTip._panelDepth += gameObject.GetComponent<UIPanel>().depth + 5;
		// UpdateItemInfo runs first with an empty card to clear the labels, then OnSellBack either
		// shows the empty-inventory view or schedules the first card's selection.
		UpdateItemInfo();
		OnSellBack ();
	}

	public void initList() {
		_listScript.initList(false, true);
	}
	
	public void SelectItem( UIButton btn, BaseObject data)
	{
		_InfoCard._data = data;
		UpdateItemInfo();
	}
	
	public void UpdateItemInfo(long deleteIdx = 0)
	{
		// After an item is removed from the inventory, the caller passes its index; if the card
		// still shows that item, the card is cleared so it no longer points at a deleted item.
		if (deleteIdx != 0 && _InfoCard.getState() && _InfoCard._data._idx == deleteIdx) {
			_InfoCard._data = null;
		}
		_InfoCard.setCard(_InfoCard._data as Item, BaseCard.CardType.Item_Inventory_Selected, false, _itemDropToolTip);

		Transform infoTop = transform.Find ("Info").Find ("TopLabel").transform;
		Transform infoDesc = transform.Find ("Info").Find ("ItemDescInfo").transform;
		
		UILabel name		= infoTop.Find("Name").GetComponent<UILabel>();
		UILabel grade		= infoTop.Find("Grade").Find("Label").GetComponent<UILabel>();
		UILabel mainType	= infoTop.Find("MainType").Find("Label").GetComponent<UILabel>();
		UILabel subType		= infoTop.Find("SubType").Find("Label").GetComponent<UILabel>();
		GameObject sellInfo	= infoTop.Find("SellInfo").gameObject;
		UILabel info		= infoTop.Find("AuctionInfo").GetComponent<UILabel>();

		UIScrollView effect = infoDesc.Find ("Equip").GetComponent<UIScrollView> ();
		UILabel effectDesc	= effect.transform.Find ("Label").GetComponent<UILabel>();

		sellInfo.SetActive(false);
		info.gameObject.SetActive(false);

		// Outside auction mode, the default button set is reset on every refresh, and the selected
		// item's kind may change it further below.
		if (!_isAuction) {
			_btnSell.SetActive(false);
			_btnSellUpgrade.SetActive(true);
			_btnUse.SetActive(false);
		}
		
		// getState is false when the card holds no item, so all labels are cleared.
		if (!_InfoCard.getState()) {
			name.text		= string.Empty;
			grade.text		= string.Empty;
			mainType.text	= string.Empty;
			subType.text	= string.Empty;
			effectDesc.text	= string.Empty;
		} else {
			Item item = _InfoCard._data as Item;
			DesignItem itemData = item.getDesignData();
			DesignItemGrade gradeData = TableManager.Instance.GetDesignItemGrade(itemData._grade);
			DesignItemType typeData = TableManager.Instance.GetDesignItemType(itemData._type, itemData._detailType);

			if(itemData == null || gradeData == null || typeData == null)
				return;

			name.text = item.getName();
			grade.text = TableManager.String(gradeData._name);
			mainType.text = TableManager.String(typeData._mainLanguageId);
			subType.text = TableManager.String(typeData._subLanguageId);
			effectDesc.text = TableManager.Instance.GetEquipAbilityLanguage(item,false);

			effect.ResetPosition();

			// The sell notice is shown only for items with no sale price.
			if(itemData._salePrice == 0)
				sellInfo.SetActive(true);
			// Auction-ban value 0 hides the notice; 1, 2 and 3 each pick their own text, and an
			// attributed item always takes the same text as value 1.
			if(itemData._banAuction == 0)
				info.gameObject.SetActive(false);
			else
			{
				info.gameObject.SetActive(true);
				
				if(itemData._banAuction == 1 || item._isAttribution)
				{
					info.text = TableManager.String(52555);
				}
				else if(itemData._banAuction == 2)
				{
					info.text = TableManager.String(52607);
				}
				else if(itemData._banAuction == 3)
				{
					info.text = TableManager.String(52608);
				}
			}
			
			// A usable item swaps upgrade for use; a type 1 item keeps upgrade.
			if(!_isAuction)
			{
				if(itemData.isActive())
				{
					_btnSell.SetActive(false);
					_btnSellUpgrade.SetActive(false);
					_btnUse.SetActive(true);
				}
				else if(itemData._type == 1)
				{
					_btnSell.SetActive(false);
					_btnSellUpgrade.SetActive(true);
				}
			}
		}
	}
	
	public ItemList getItemList()
	{
		return _listScript;
	}
	
	public override void Message( UIButton btn )
	{
		// Buttons are told apart only by their GameObject name, so renaming a button in the prefab
		// breaks its branch here.
		if( btn.gameObject.name.Equals("Close") || btn.gameObject.name.Equals("Exit"))
		{
			PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
		}
		else if(btn.gameObject.name.Equals("Sell")) //판매하기
		{
			PopupItemSell popup = PopupManager.Instance.Show<PopupItemSell>(PopupManager.PopupType.ItemSell, Define.PopupAnimation.Open);
			popup.InitPopup();
		}
		else if(btn.gameObject.name.Equals("Upgrade")) //장비일 경우 강화하기
		{
			if(null != _InfoCard._data)
			{
				PopupItemUpgrade popup = PopupManager.Instance.Show<PopupItemUpgrade>(PopupManager.PopupType.ItemUpgrade, Define.PopupAnimation.Open);
				Item item = _InfoCard._data as Item;
				DesignItem itemData = item.getDesignData();

				// Only type 1 items pass their index, so the upgrade popup opens on that item; any
				// other item, or no selection, opens it with 0.
				if(itemData._type == 1)
					popup.InitPopup(item._idx);
				else
					popup.InitPopup(0);
			}
			else
			{
				PopupItemUpgrade popup = PopupManager.Instance.Show<PopupItemUpgrade>(PopupManager.PopupType.ItemUpgrade, Define.PopupAnimation.Open);
				popup.InitPopup(0);
			}
		}
		else if(btn.gameObject.name.Equals("Use")) //사용하기
		{
			if(null == _InfoCard)
				return;

			if(_InfoCard._data == null)
				return;

			Item item = _InfoCard._data as Item;			

			int maxCounter = 0;
			int curCounter = 0;
			int isSpaceCounter = 0;

			long useCount = item._count;			
			
			// Any earlier request component is destroyed before a new one is made, so only the
			// latest use request can be sent by OnItemUse.
			UnityEngine.Object.DestroyImmediate(_www);
			_www = WebConnector.Instance.Add<WWWUseItem>();
			_www._inputParam._useItem = _InfoCard._data as Item;
			_www._inputParam._count = useCount;

			// Character, monster and gacha item uses each check free space in their own inventory
			// before the whole stack is sent.
			if (item.getDesignData()._useFunctionType == DesignItem.functionType.character ||
                item.getDesignData()._useFunctionType == DesignItem.functionType.gachaCharacter) 
			{
				maxCounter = Global.Instance._GameData.getCharacterInventoryMax();
				curCounter = Global.Instance._GameData._inventory.GetCharacterCount();
				// Free space is clamped at zero; for example, max 100 and current 98 gives 2, and
				// a stack of 5 then takes the partial-use branch.
				isSpaceCounter = Math.Max(0, maxCounter - curCounter);
				
				// 공간 체크 
				if (isSpaceCounter < 1) 
				{
					if (Global.Instance._GameData.isCharacterFull((int)item._count))
					{
						InstanceMsg.Instance.AddMsg(TableManager.String(100016), InstanceMsg.Position.Center, 1f);
						return;
					}
				}
				else if (isSpaceCounter < item._count)
				{
					if (Global.Instance._GameData.isCharacterFull((int)item._count))
					{
						// Only as many as fit are used; the box shows that count, and the request
						// is sent only if the player answers Yes in OnItemUse.
						useCount = isSpaceCounter;
						_www._inputParam._count = useCount;
						MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, string.Format(TableManager.String(53577), useCount), OnItemUse);
						return;
					}
				}
			}
			else if (item.getDesignData()._useFunctionType == DesignItem.functionType.monster ||
                item.getDesignData()._useFunctionType == DesignItem.functionType.gachaMonster) 
			{
				maxCounter = Global.Instance._GameData.getMonsterInventoryMax();
				curCounter = Global.Instance._GameData._inventory.GetMonsterCount();
				isSpaceCounter = Math.Max(0, maxCounter - curCounter);
				
				// 공간 체크 
				if (isSpaceCounter < 1) 
				{
					if (Global.Instance._GameData.isMonsterFull((int)item._count))
					{
						InstanceMsg.Instance.AddMsg(TableManager.String(100017), InstanceMsg.Position.Center, 1f);
						return;
					}
				}
				else if (isSpaceCounter < item._count)
				{
					if (Global.Instance._GameData.isMonsterFull((int)item._count))
					{
						useCount = isSpaceCounter;
						_www._inputParam._count = useCount;
						MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, string.Format(TableManager.String(53577), useCount), OnItemUse);
						return;
					}
				}
			}
			else if(item.getDesignData()._useFunctionType == DesignItem.functionType.gachaItem)
			{
				maxCounter = Global.Instance._GameData.getItemInventoryMax();
				curCounter = Global.Instance._GameData._inventory.GetItemCount();
				isSpaceCounter = Math.Max(0, maxCounter - curCounter);
				
				// 공간 체크 
				if (isSpaceCounter < 1) 
				{
					if (Global.Instance._GameData.isItemFull((int)item._count))
					{
						InstanceMsg.Instance.AddMsg(TableManager.String(53562), InstanceMsg.Position.Center, 1f);
						return;
					}
				}
				else if (isSpaceCounter < item._count)
				{
					if (Global.Instance._GameData.isItemFull((int)item._count))
					{
						useCount = isSpaceCounter;
						_www._inputParam._count = useCount;
						MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, string.Format(TableManager.String(53577), useCount), OnItemUse);
						return;
					}
				}
			}
			else if(item.getDesignData()._useFunctionType == DesignItem.functionType.changeUserName) // 이름변경하기
			{
				// Name-change items hand the item to the name-input popup and never send the use
				// request from here.
				PopupNameInput popup = PopupManager.Instance.Show<PopupNameInput>(PopupManager.PopupType.NameInput, Define.PopupAnimation.Open);
				popup._item = _InfoCard._data as Item; 
				popup.InitPopup();
				return;
			}
			
			// When no space check returns early, the whole stack count is sent, with the pressed
			// button attached to the request.
			if(useCount > 0)
			{
				_www._reqButton = btn;
				_www.Req();
			}
		}
		else if(btn.gameObject.name.Equals("Sell_Auction"))
		{
			if (_InfoCard._data == null)
				return;

			Item data = _InfoCard._data as Item;
			DesignItem designData = data.getDesignData();

			// Auction-ban values 1 and 3, or an attributed item, block listing; value 2 does not
			// block it here.
			if(designData._banAuction == 1 || designData._banAuction == 3 || data._isAttribution)
			{
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 54512);	
				return;
			}
			if(designData._type == 1 && data._isAttribution)
			{
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 53657);	
				return;
			}			
			// Items whose index is in the enchant-fail list need an extra Yes before they go to
			// the auction popup.
			if (checkEnchantFail(ref data))
			{
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 53708, OnEnchantFailEquipConfirm);	
				return;
			}

			// The sale goes through the auction popup only if it is open; otherwise nothing
			// happens.
			GameObject pg = PopupManager.Instance.GetPopup(PopupManager.PopupType.Auction);
			if(null != pg)
			{
				PopupAuction script = pg.GetComponent<PopupAuction>();
				script.SellItem(data._idx, btn);	
			}			
		}
	}

	public bool checkEnchantFail(ref Item data)
	{
		bool ret = false;
		// Index 0 is treated as no item and never matches.
		if (0 < data._idx && Global.Instance._GameData._enchantItemFailList.ContainsKey(data._idx)) {
			ret = true;
		}
		return ret;
	}
	
	public void OnEnchantFailEquipConfirm( GameObject popupObj, UIButton btn)
	{
		if (btn.gameObject.name.Equals("Yes"))
		{
			GameObject pg = PopupManager.Instance.GetPopup(PopupManager.PopupType.Auction);
			if(null != pg)
			{
				// Reads the card at confirmation time, so the item sent is whatever the card shows
				// when Yes is pressed.
				Item item = _InfoCard._data as Item;
				PopupAuction script = pg.GetComponent<PopupAuction>();
				script.SellItem(item._idx, btn);	
			}			
		}
		MsgBox.Instance.Close(popupObj);
	}
	
	public void OnItemUse( GameObject popupObj, UIButton btn)
	{
		// Both callbacks close the message box whatever the answer; only Yes sends the request.
		if (btn.gameObject.name.Equals("Yes"))
		{
			if(null != _www)
				_www.Req();
		}
		MsgBox.Instance.Close(popupObj);
	}
	
	public void OnSellBack()
	{
		// With an empty inventory the detail panel and all four buttons are hidden; otherwise the
		// list's FirstCardSelect is called by name after 0.21 seconds.
		if (1 > Global.Instance.GetInventory().getItemList().Count) 
		{
			transform.Find("NoItem").gameObject.SetActive(true);
			transform.Find("Info").gameObject.SetActive(false);
			_btnSell.SetActive(false);
			_btnAuction.SetActive(false);
			_btnUse.SetActive(false);
			_btnSellUpgrade.SetActive(false);
			return;
		}
		_listScript.Invoke("FirstCardSelect", 0.21f);
	}
}
