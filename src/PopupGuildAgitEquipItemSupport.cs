/*
 * Lets the player pick an equipment item from an ItemList set up for agit facility support, and
 * shows the picked item in an ItemCard with its name, grade, type, description and sale or auction
 * notes. InitPopup builds the list and the card and passes SelectItem as the list's selection
 * callback, so each pick refreshes UpdateItemInfo. Of the four action buttons, only Sell_Auction
 * is turned on, and Message uses it to begin the support. An item with an enchant level or magic
 * id above zero first needs a Yes in a message box, and then PopupGuildAgitFacilityConfirm opens
 * with the support count. OnSupport sends WWWAgitFacilityBuildSupport built from the facility
 * record and the picked item.
 */
using UnityEngine;
using System;

public class PopupGuildAgitEquipItemSupport : PopupBase
{
	DesignAgitFacility 	 _designAgitFacility = null;
	/// <summary>
	/// Facility record whose idx, guild id, slot and facility id go into the support request.
	/// </summary>
	AgitFacilityPramOutPutData 		_data = null;
	/// <summary>
	/// Only its _supportCnt is read here, and it is passed to the confirm popup.
	/// </summary>
	AgitFacilitySupportPramOutPutData _dataSupport = null;

	ItemList			 			_listScript 	  = null;
	ItemCard						_InfoCard		  = null;

	GameObject						_btnSell		= null;
	GameObject						_btnSellUpgrade	= null;
	GameObject						_btnAuction		= null;
	GameObject						_btnUse			= null;

	ItemCardDropToolTip 			_itemDropToolTip	= null;

	public void InitPopup(AgitFacilityPramOutPutData data, AgitFacilitySupportPramOutPutData dataSupport)
	{			
		_data = data;
		_dataSupport = dataSupport;

		_designAgitFacility =  TableManager.Instance.GetAgitFacility(_data._facilityId);

		// 리스트
		GameObject stoneListObj = NGUITools.AddChild(transform.Find("PositionList").gameObject, ResManager.GetObject("Prefab/Object/","Prefab_ItemList"));
		stoneListObj.name = "ItemList";
		
		// 정보
		GameObject infoCardObj = NGUITools.AddChild(transform.Find("Info").Find("PositionCard").gameObject, ResManager.GetObject("Prefab/Object/","Prefab_ItemCard"));
		infoCardObj.name = "ItemCard";

		_listScript = stoneListObj.AddComponent<ItemList>();
		_listScript.initAgitSupport(_designAgitFacility, 7, 1, new ObjectList.selectDelegate(SelectItem)); // 7은 레벨
		_listScript._isCheckNewMark = true; 
		
		_InfoCard = infoCardObj.GetComponent<ItemCard>();

		UIPanel panel = gameObject.GetComponent<UIPanel>();  
		// Offsets the list's panel depth by this popup's depth so that the list keeps its relative
		// layer. For example, popup depth 10 and list depth 2 give 12.
		_listScript.getScrollView().panel.depth = panel.depth + _listScript.getScrollView().panel.depth;
		
		_btnSell =  transform.Find("Sell").gameObject;
		_btnSellUpgrade =  transform.Find("Sell_Upgrade").gameObject;
		_btnAuction =  transform.Find("Sell_Auction").gameObject;
		_btnUse =  transform.Find("Sell_Use").gameObject;

		_listScript.transform.Find("TopButton").Find("ListCount").Find("Extend").gameObject.SetActive(false);
		
		_btnAuction.SetActive(true);
		_btnSell.SetActive(false); 
		_btnSellUpgrade.SetActive(false);
		_btnUse.SetActive(false);

		_itemDropToolTip = gameObject.AddComponent<ItemCardDropToolTip>();
		// Raises the tooltip's panel depth to 5 above this popup's depth, added to its own value.
		_itemDropToolTip._panelDepth += gameObject.GetComponent<UIPanel>().depth + 5;
		
		// 최초 display
		UpdateItemInfo();
		OnSellBack(); // 버튼 관리를 해줘야함
	}

	/// <summary>
	/// List callback: stores the picked object on the card and redraws the details.
	/// </summary>
	public void SelectItem(UIButton btn, BaseObject data)
	{
		_InfoCard._data = data;
		UpdateItemInfo();
	}

	/// <summary>
	/// A nonzero deleteIdx clears the card only when it currently shows that item. The default of 0
	/// just redraws.
	/// </summary>
	public void UpdateItemInfo(long deleteIdx = 0)
	{		
		// 현재 아이템이 없을때, 판매나 경매 후, 화면이 변경되기 전 다른 정보를 변경시켜주지 않기 위해 state 체크 		
		if(0 != deleteIdx && _InfoCard.getState() && _InfoCard._data._idx == deleteIdx)
		{
			_InfoCard._data= null;
		}
		
		// The cast gives null when nothing is picked. getState then reports false and all labels
		// are blanked below.
		_InfoCard.setCard(_InfoCard._data as Item, BaseCard.CardType.Item_Inventory_Selected, false, _itemDropToolTip);

		// TopLabel
		Transform topInfo = transform.Find("Info").Find("TopLabel").transform;
		
		// desc
		Transform descInfo = transform.Find("Info").Find("ItemDescInfo").transform;	
		UILabel infoName = topInfo.Find("Name").GetComponent<UILabel>();		
		UILabel infoGrade = topInfo.Find("Grade").Find("Label").GetComponent<UILabel>();
		UILabel infoMainType = topInfo.Find("MainType").Find("Label").GetComponent<UILabel>();
		UILabel infoSubType = topInfo.Find("SubType").Find("Label").GetComponent<UILabel>();
		
		// 판매가능 / 불가능, 경매 정보
		GameObject infoSell = topInfo.Find("SellInfo").gameObject;
		UILabel infoAuction = topInfo.Find("AuctionInfo").GetComponent<UILabel>();	
		
		UIScrollView descScrollView = descInfo.Find("Equip").GetComponent<UIScrollView>();
		UILabel desc = descScrollView.transform.Find("Label").GetComponent<UILabel>();

		// Both notes start hidden and are shown below only when the design data calls for them.
		infoSell.SetActive(false);
		infoAuction.gameObject.SetActive(false);
		
		if(false == _InfoCard.getState())
		{
			infoName.text = string.Empty;
			infoGrade.text = string.Empty;
			infoMainType.text = string.Empty;
			infoSubType.text = string.Empty;
			desc.text = string.Empty;
		}		
		else				
		{			
			Item itemData = _InfoCard._data as Item; 
			DesignItem designItem = itemData.getDesignData(); 
			if(null == designItem)
				return;
			DesignItemGrade specData = TableManager.Instance.GetDesignItemGrade(designItem._grade); 
			DesignItemType TypeData = TableManager.Instance.GetDesignItemType(designItem._type, designItem._detailType);
			
			if(null == designItem || null == specData || null == TypeData)
				return;
			
			// 타이틀 - 이름, 등급, 메인스텟 등 표시
			infoName.text = itemData.getName();  //	아이템 이름
			infoGrade.text = TableManager.String(specData._name); // 아이템 등급
			infoMainType.text = TableManager.String(TypeData._mainLanguageId); // 장비 타입(무기/갑옷/방어구)
			infoSubType.text = TableManager.String(TypeData._subLanguageId); //	장비 서브타입(대검,장궁,천총 등)
			
			// 아이템 확인정보
			desc.text = TableManager.Instance.GetEquipAbilityLanguage(itemData, false);	
			descScrollView.ResetPosition();
			
			// A sale price of 0 shows the SellInfo note.
			if(0 == designItem._salePrice)
			{
				infoSell.SetActive(true);
			}

			// 경매 금지
			if(0 == designItem._banAuction)
				infoAuction.gameObject.SetActive(false);		
			else
			{
				infoAuction.gameObject.SetActive(true);

				// An attributed item gets the 52555 text whenever _banAuction is nonzero. For
				// example, _banAuction 2 on an attributed item shows 52555, not 52607.
				if(1 == designItem._banAuction || itemData._isAttribution)
					infoAuction.text = TableManager.String(52555);	 // 귀속
				else if(2 == designItem._banAuction)
					infoAuction.text = TableManager.String(52607);	 // 1회 이상 강화금지
				else if(3 == designItem._banAuction)
					infoAuction.text = TableManager.String(52608);	 // 재련 등급 제한
			}
		}
	}


	public ItemList getItemList()
	{
		return _listScript;
	}

	public override void Message(UIButton btn)
	{
		// Both "Close" and "Exit" close the popup.
		if( btn.gameObject.name.Equals("Close") || btn.gameObject.name.Equals("Exit") )
		{
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}		
		else if( btn.gameObject.name.Equals("Sell_Auction") )
		{					
			if( null == _InfoCard._data )
				return;

			Item data = _InfoCard._data as Item;
	        // An enchanted or magic item needs a yes first. callbackCheckSupportItem then opens
	        // the same confirm popup as the plain path.
	        if(data._enchantLevel > 0 || data._magicId > 0)
			{
	            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 53737, new MsgBox.PopupMessage(callbackCheckSupportItem));
				return;
			}
			else
			{
				PopupGuildAgitFacilityConfirm pop = PopupManager.Instance.Show<PopupGuildAgitFacilityConfirm>(PopupManager.PopupType.GuildAgitFacilityConfirm, Define.PopupAnimation.Open, true);
				pop.InitPopup(PopupGuildAgitFacilityConfirm.SupporterType.Equip, _dataSupport._supportCnt);				
			}	
		}		
	}
	
	/// <summary>
	/// On Yes, sells the picked item through the Auction popup, if one is open. The message box
	/// closes either way.
	/// </summary>
	public void OnEnchantFailEquipConfirm(GameObject popupObj, UIButton btn)
	{	
		if( btn.gameObject.name.Equals("Yes") )
		{					
			GameObject objAuction = PopupManager.Instance.GetPopup(PopupManager.PopupType.Auction);

			if(null != objAuction) // 재료 아이템을 판매
			{				
				Item data = _InfoCard._data as Item;
				PopupAuction scriptAuction = objAuction.GetComponent<PopupAuction>();
				scriptAuction.SellItem(data._idx, btn, false);
			}	
		}
		
		MsgBox.Instance.Close(popupObj);
	}

	/// <summary>
	/// With an empty list, shows NoItem and hides the info panel and all four buttons. Otherwise
	/// the list's FirstCardSelect runs 0.21 seconds later and picks the first card again.
	/// </summary>
	public void OnSellBack()
	{		
		if(1 > _listScript.GetViewListCount())
		{
			transform.Find("NoItem").gameObject.SetActive(true);			
			transform.Find("Info").gameObject.SetActive(false);
			
			_btnSell.SetActive(false);				
			_btnAuction.SetActive(false);	
			_btnUse.SetActive(false);	
			_btnSellUpgrade.SetActive(false);			
		}
		else
		{			
			// 리로딩 후 어차피 display는 무조건 일어나기 때문에 데이터만 갱신 필요
			_listScript.Invoke("FirstCardSelect", 0.21f);			
		}
	}

	/// <summary>
	/// Yes opens the support confirm popup. Any answer closes the message box.
	/// </summary>
	public void callbackCheckSupportItem(GameObject popupObj, UIButton btn)
	{
		if( btn.gameObject.name.Equals("Yes"))
		{			
			PopupGuildAgitFacilityConfirm pop = PopupManager.Instance.Show<PopupGuildAgitFacilityConfirm>(PopupManager.PopupType.GuildAgitFacilityConfirm, Define.PopupAnimation.Open, true);
			pop.InitPopup(PopupGuildAgitFacilityConfirm.SupporterType.Equip, _dataSupport._supportCnt);			
		}
		
		MsgBox.Instance.Close(popupObj);

	}

	// popupscript
	public void OnSupport()
	{
		// Expects an item to be selected, because its idx, design id, enchant level and magic
		// fields are read directly. The request always sends _charIdx 0 and a single item.
		Item data = _InfoCard._data as Item;
		
		WWWAgitFacilityBuildSupport www = WebConnector.Instance.Add<WWWAgitFacilityBuildSupport>();
		www._inputParam._idx = _data._idx;
		www._inputParam._guildId = _data._guildId; 
		www._inputParam._slot = _data._slot;
		www._inputParam._facilityId = _data._facilityId;		
		www._inputParam._charIdx = 0;
		www._inputParam._itemIdx = data._idx;  
		www._inputParam._itemId = data._designId;  
		www._inputParam._itemCnt = 1;      // 아이템 갯수
		www._inputParam._enchantLevel = data._enchantLevel;  
		www._inputParam._magicId = data._magicId;	
		www._inputParam._magicClientId = data._magicClientId;
		www._inputParam._isAttribution = data._isAttribution;
		www.Req();		
	}	
} 
