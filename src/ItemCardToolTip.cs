/*
 * Builds and fills an item tooltip. show sets a short duration and loads the tooltip prefab on
 * first use, or resets the scroll view of the already-built tooltip, then hands over to base.show.
 * updateInfo reads the Item behind _cardData and fills name, grade, type, equip text, a
 * trade-restriction label and the owned count. It shows an auction-buy button only outside an
 * expedition and for _banAuction 0 or 3. Presses on that button reach Message, which checks the
 * item again and sends a buy-side auction price request.
 */
using UnityEngine;
using System;
public class ItemCardToolTip : BaseCardToolTip 
{
	public override void show() 
	{
		_durationTime = 0.1f;
		// Only the first show loads the prefab; later shows reuse the existing _toolTipObj, so its
		// scroll view is put back at the top instead.
		if( _toolTipPrefab == null )
		{
			_toolTipPrefab = ResManager.GetObject("Prefab/", "Prefab_ItemToolTip");
		}

		else
		{
			// ScorllView top 위치 및 scrollbar 위치 초기화
			_toolTipObj.transform.Find("Info").Find("ScrollView").GetComponent<UIScrollView>().ResetPosition();
		}

		base.show();
	}

	public override void updateInfo()
	{
		// 데이터 초기화
		Item itemData			= _cardData._data as Item;
		// These early returns skip base.updateInfo, so the tooltip's transform is not refreshed
		// for data that is not an Item or has no design row.
		if( itemData == null )
		{
			return;
		}

		DesignItem itemText		= itemData.getDesignData();
		if( itemText == null )
		{
			return;
		}

		DesignItemGrade gradeText		= TableManager.Instance.GetDesignItemGrade( itemText._grade );
		DesignItemType typeText			= TableManager.Instance.GetDesignItemType( itemText._type, itemText._detailType );
		UILabel Name					= _toolTipObj.transform.Find("Info").Find("Name").GetComponent<UILabel>();
		UILabel Grade					= _toolTipObj.transform.Find("Info").Find("Grade").GetComponent<UILabel>();
		UILabel MainType				= _toolTipObj.transform.Find("Info").Find("MainType").GetComponent<UILabel>();
		UILabel SubType					= _toolTipObj.transform.Find("Info").Find("SubType").GetComponent<UILabel>();
		UILabel EquipInfo				= _toolTipObj.transform.Find("Info").Find("ScrollView").Find("EquipLabel").GetComponent<UILabel>();

		// 링크 달아줘
		Name.text					= itemData.getName();
		Grade.text					= TableManager.String( gradeText._name );
		MainType.text				= TableManager.String( typeText._mainLanguageId );
		SubType.text				= TableManager.String( typeText._subLanguageId );
		EquipInfo.text				= TableManager.Instance.GetEquipAbilityLanguage( itemData, false );

		UILabel banLabel					= _toolTipObj.transform.Find("Info").Find("Auction").GetComponent<UILabel>();
		// An attributed item takes the first branch whatever _banAuction holds; only values 0 and
		// 2 also show the label. For example, _banAuction 1 on an unattributed item sets string
		// 52555 but leaves the label hidden.
		if( itemData._isAttribution == true )
		{
			banLabel.text				= TableManager.String( 52555 );
			banLabel.gameObject.SetActive(true);
		}
		else if( itemText._banAuction == 0 )//경매불가
		{
			banLabel.text				= TableManager.String( 54461 );
			banLabel.gameObject.SetActive(true);
		}
		else if( itemText._banAuction == 2 )//판매불가
		{
			banLabel.text				= TableManager.String( 52607 );
			banLabel.gameObject.SetActive(true);
		}
		else
		{
			if( itemText._banAuction == 1 )//거래불가
			{
				banLabel.text			= TableManager.String( 52555 );
			}
			else//기본문구
			{
				banLabel.text			= TableManager.String( 52608 );
			}
			banLabel.gameObject.SetActive(false);
		}


		// 경매장 구매
		UIButton auctionBuyButton = _toolTipObj.transform.Find("Info").Find("AuctionBuy").GetComponent<UIButton>();
		banLabel				= auctionBuyButton.GetComponent<UILabel>();

		// The expedition check comes first, so during an expedition the button stays hidden even
		// for _banAuction 0 or 3.
		if( Global.Instance._GameData._expeditionInfo._isExpedition == true )
		{
			auctionBuyButton.gameObject.SetActive(false);
		}
		else if( itemText._banAuction == 0 || itemText._banAuction == 3)
		{
			auctionBuyButton.gameObject.SetActive(true);
			SceneDirector.BuildButtonMessage(auctionBuyButton.gameObject, this, "Message");
		}
		else
		{
			auctionBuyButton.gameObject.SetActive(false);
		}

		UILabel countLabel		= _toolTipObj.transform.Find("Info").Find("Count").GetComponent<UILabel>();
		// The count is looked up by the design row's _index, not by the item's own fields.
		countLabel.text			= String.Format(TableManager.String(52825), Global.Instance.GetInventory().GetItemCount(itemText._index));
		countLabel.gameObject.SetActive(true);

		// transform 정보 갱신
		base.updateInfo();
	}

	public override void Message( UIButton btn )
	{
		if( btn.gameObject.name.Equals("AuctionBuy") )
		{
			Log.Normal( "AuctionBuy" );
			if( _cardData._data is Item == false )
			{
				return;
			}

			Item itemData			= _cardData._data as Item;
			DesignItem item			= itemData.getDesignData();
			if( item == null )
			{
				return;
			}

			// The same restrictions are checked again on press, so _banAuction 1 or 2 or an
			// attributed item gets message 54512 and no request.
			if( item._banAuction == 1 || item._banAuction == 2 || itemData._isAttribution == true )
			{
				// 거래불가 제품은 구매하지 못한다.
				MsgBox.Instance.Show( MsgBox.MSGBOXTYPE.MsgBox_One, 54512 );
				return;
			}
			DesignItemType itemType 			= TableManager.Instance.GetDesignItemType(item._type, item._detailType);
			if( itemType == null )
			{
				return;
			}

			// Enchant, magic and item index are zeroed, so the price query is keyed only by design
			// id and type. The byte cast keeps only the low 8 bits of _type.
			WWWGetAuctionPrice www			= WebConnector.Instance.Add<WWWGetAuctionPrice>();
			www._inputParam._BUY			= true;
			www._inputParam._itemIdx		= 0;
			www._inputParam._itemId			= itemData._designId;
			www._inputParam._mainType		=  (byte)item._type;
			www._inputParam._type			= item._type;
			www._inputParam._subType		= item._detailType;
			www._inputParam._enchantLevel	= 0;
			www._inputParam._magicId		= 0;
			www._inputParam._magicClientId	= 0;
			www._reqButton					= btn;
			www.Req();
			forceBlock(true);
		}

	}
}
