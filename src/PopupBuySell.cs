/*
 * Shows a confirmation popup for a paid or sold action. InitPopup stores the action type, price
 * and currency id, fills the title from the string table and picks a currency icon. Message then
 * reacts to the pressed button: any registered callbacks see every press first, No or Close shut
 * the popup, and Ok dispatches on the stored type to the popup or web request that does the work
 * before closing. Several Ok branches check the player's gold, cash or guild medals against the
 * stored price and show a message instead of proceeding. InitPopup must run before Message,
 * because Message reads the fields it sets.
 */
using UnityEngine;
public class PopupBuySell : PopupBase 
{
	/// <summary>
	/// Each value doubles as a string-table key: InitPopup casts it to int and passes it to
	/// TableManager.String for the title label, so changing a value changes the text shown.
	/// </summary>
	public enum eType {
		none							= 0,
		monsterSell						= 52736,
		characterInvenExtend			= 53511,
		monsterInvenExtend				= 53512,
		itemInvenExtend					= 53513,
		auctionBuy						= 54501,
		auctionBuyBUY					= 54455,
		auctionSell						= 54506,
		auctionSellBUY					= 54460,
		goldMatching					= 58507,
		useCashExplore					= 66502,
		pubRefresh						= 53559,
		extendEssenceHide				= 102653,
		itemSell						= 52815,
		negotiationCancelOccupyDungeon	= 52208,
		calmdownWorldBoss				= 53671,
		SupplierShieldShop				= 53702,
		OpenEventBoxCash				= 53724,
		GuildAgitEmblemChange			= 106866,
		Revive_Registration				= 104605,
		Siege_Fortress					= 106215,
		Init_TradeCenter				= 105007,
		Lock_NewEssence					= 106415,
		Boost_Suppressor				= 106534,
		Lock_EventEssence				= 106422,
		Field_Boss						= 53758,
	}
	private eType	_buySellType;
	private long	_price;
	private int		_itemId;

	/// <summary>
	/// Optional hooks set by the caller. Message invokes both, when non-null, for every button
	/// before its own handling, so they also see No and Close presses.
	/// </summary>
	public delegate	void	CallBack(string btnName);
	public delegate	void	CallBackScript(UIButton btn, PopupBuySell script);
	public CallBack 		_callBack;
	public CallBackScript	_callBackScript;

	public long getPrice()
	{
		return	_price;
	}

	public eType getType()
	{
		return _buySellType;
	}
	
	public int getItemId()
	{
		return _itemId;
	}
	
	/// <summary>
	/// Stores the arguments, then fills the title and the price row. itemId selects the icon and
	/// must be one of the handled ids, or the popup closes itself at once.
	/// </summary>
	public void InitPopup(eType type, long price, int itemId)
	{
		_buySellType	= type;
		_price			= price;
		_itemId			= itemId;

		UILabel label							= transform.Find("Label").GetComponent<UILabel>();
		label.text								= TableManager.String((int)_buySellType);

		UISprite sprite							= transform.Find("Price").GetComponent<UISprite>();
		// The icon is chosen by itemId: 1 gives the gold icon, 2 and 9 the gem icon, 207 its own
		// icon, and 201–205 a coloured gem. The checks run in this order, so 207 never reaches the
		// range branch.
		if(_itemId == 1)
		{
			sprite.spriteName					= "resourceicon-gold";
		}
		else if(_itemId == 2 || _itemId == 9)
		{
			sprite.spriteName					= "resourceicon-gem";
		}
		else if(_itemId == 207)
		{
			sprite.spriteName					= "resourceicon-mh-p";
		}
		else if(_itemId > 200 && _itemId < 211)
		{
			// The offset from 200 picks the colour; for example, itemId 203 gives 3 and the sprite
			// gem-crom.
			if(_itemId - 200 == 1)		// gem_1
				sprite.spriteName = "gem-red";
			else if(_itemId - 200 == 2)
				sprite.spriteName = "gem-green";
			else if(_itemId - 200 == 3)
				sprite.spriteName = "gem-crom";
			else if(_itemId - 200 == 4)
				sprite.spriteName = "gem-purple";
			else if(_itemId - 200 == 5)
				sprite.spriteName = "gem-blue";
		}
		else
		{
			// Unrecognised ids close the popup and return before the price label is written.
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
			return;
		}

		label									= transform.Find("Price").transform.Find("Label2").GetComponent<UILabel>();
		// For the auction sell types, a formatted string with the player's auction action point
		// count is shown while that count is at least 1, and the price otherwise. For example, 0
		// points and a price of 12000 show 12,000.
		if(type == eType.auctionSellBUY || type == eType.auctionSell)
		{
			short buyPoint	= Global.Instance._GameData._auctionActionPoint;
			if(buyPoint < 1)
			    label.text = string.Format("{0:N0}", _price);
			else
			    label.text = string.Format(TableManager.String(54413), buyPoint);
		}
		else if(type == eType.GuildAgitEmblemChange)
		{
			// A price of zero or less shows a fixed string instead of a number.
			if(_price > 0)
				label.text = string.Format("{0:N0}", _price);
			else
				label.text = TableManager.String(60018);
		}
		else
		label.text = string.Format("{0:N0}", _price);
	}

	/// <summary>
	/// Handles every button of the popup; the stored type decides what Ok does.
	/// </summary>
	public override void Message(UIButton btn)
	{
		if(_callBack != null)
		{
			_callBack(btn.name);
		}
		if(_callBackScript != null)
		{
			_callBackScript(btn, this);
		}
						
		// The callbacks have already run by this point, so closing here does not skip them.
		if(btn.gameObject.name.Equals("No") || 
		   btn.gameObject.name.Equals("Close")) {
			PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
		}
		else if(btn.gameObject.name.Equals("Ok"))
		{
			// The sale confirmation is forwarded to each of four popups that may be open. Each is
			// looked up separately, and any that is missing is skipped.
			if(_buySellType == eType.monsterSell)
			{
				GameObject popupGo = PopupManager.Instance.GetPopup(PopupManager.PopupType.Monster);
				if (null != popupGo)
				{
					PopupMonster popupMonster = popupGo.GetComponent<PopupMonster>();
					popupMonster.OnSell();
				}
				PopupMonsterGet popupScript = PopupManager.Instance.GetPopupScript<PopupMonsterGet>(PopupManager.PopupType.MonsterGet);
				if(null != popupScript)
				{
					popupScript.OnSell();
				}
				PopupFortressGetMonster popupFortressGetMonsterScript = PopupManager.Instance.GetPopupScript<PopupFortressGetMonster>(PopupManager.PopupType.FortressGetMonster);
				if(null != popupFortressGetMonsterScript)
				{
					popupFortressGetMonsterScript.OnSell();
				}
				PopupSearchReportSkipResult skipResultPopupScript = PopupManager.Instance.GetPopupScript<PopupSearchReportSkipResult>(PopupManager.PopupType.SearchReportSkipResult);
				if(null != skipResultPopupScript)
				{
					skipResultPopupScript.OnSell();
				}
			}
			else if(_buySellType == eType.characterInvenExtend)
			{
				WWWExtendCharacterStorage www = WebConnector.Instance.Add<WWWExtendCharacterStorage>();
				www.Req();
			}
			else if(_buySellType == eType.monsterInvenExtend)
			{
				WWWExtendMonsterStorage www = WebConnector.Instance.Add<WWWExtendMonsterStorage>();
				www.Req();
			}
			else if(_buySellType == eType.itemInvenExtend)
			{
				WWWExtendItemStorage www = WebConnector.Instance.Add<WWWExtendItemStorage>();
				www.Req();
			}
			else if (_buySellType == eType.auctionBuy || _buySellType == eType.auctionBuyBUY)
			{
				GameObject popupGo = PopupManager.Instance.GetPopup(PopupManager.PopupType.Auction);
				if (null != popupGo)
				{
					PopupAuction popup = popupGo.GetComponent<PopupAuction>();
					popup.OnBuy();
				}
			}
			else if (_buySellType == eType.auctionSell || _buySellType == eType.auctionSellBUY)
			{
				GameObject popupGo = PopupManager.Instance.GetPopup(PopupManager.PopupType.AuctionSell);
				if (null != popupGo)
				{
					PopupAuctionSell popup = popupGo.GetComponent<PopupAuctionSell>();
					popup.OnSell();
				}
			}
			else if(_buySellType == eType.goldMatching)
			{
				// The gold check happens on confirm, not when the popup opens. With too little
				// gold a message is queued, and the popup still closes at the end of the Ok
				// branch.
				if(Global.Instance._GameData._gold >= _price) {
					PopupPvpSearching p = PopupManager.Instance.Show<PopupPvpSearching>(PopupManager.PopupType.PvpSearching, Define.PopupAnimation.Open, true);
					p.InitPopup(PopupPvpReady.eMatchType.pvp, PvpMatchingInput.eConsumeType.money, (int)_price, 0);
				}
				else{
					InstanceMsg.Instance.AddMsg(58508, InstanceMsg.Position.Center, 1);
				}					
			}
			else if(_buySellType == eType.useCashExplore)
			{
				PopupSearchInfo popup = PopupManager.Instance.GetPopupScript<PopupSearchInfo>(PopupManager.PopupType.SearchInfo);
				if(null != popup)
				{
					popup.OnUseCash();
				}
			}
			else if(_buySellType == eType.pubRefresh)
			{
				PopupPub popup = PopupManager.Instance.GetPopupScript<PopupPub>(PopupManager.PopupType.Pub);
				if(null != popup)
				{
					popup.OnUseCash();
				}
			}
			else if(_buySellType == eType.extendEssenceHide)
			{
				if(Global.Instance._GameData._gold >= _price) {
					PopupSupplier popup = PopupManager.Instance.GetPopupScript<PopupSupplier>(PopupManager.PopupType.Supplier);
					if(null != popup)
					{
						popup.SendExtendHide();
					}
				}
				else {
					InstanceMsg.Instance.AddMsg(58508, InstanceMsg.Position.Center, 1);
				}					
			}
			else if(_buySellType == eType.itemSell)
			{
				PopupItemSell popup = PopupManager.Instance.GetPopupScript<PopupItemSell>(PopupManager.PopupType.ItemSell);
				if(popup != null)
				{
					popup.onSell();
				}
			}
			else if(_buySellType == eType.negotiationCancelOccupyDungeon)
			{
				PopupDungeonDestroy popup = PopupManager.Instance.GetPopupScript<PopupDungeonDestroy>(PopupManager.PopupType.DungeonDestroy);
				if(null != popup)
				{
					popup.SendNegotiationCancelOccupyDungeon();
				}
			}
			else if(_buySellType == eType.calmdownWorldBoss)
			{
				if(Global.Instance._GameData._gold < _price)
				{
					string str = TableManager.String(60412);
					InstanceMsg.Instance.AddMsg(str, InstanceMsg.Position.Center, 1);
				}
				else
				{
					PopupFindMonster popup = PopupManager.Instance.GetPopupScript<PopupFindMonster>(PopupManager.PopupType.FindMonster);
					if(null != popup)
					{
						popup.OnGiveUp();
					}
				}
			}
			else if(_buySellType == eType.OpenEventBoxCash)
			{
				// Regular and event cash are pooled for this check; for example, 30 cash plus 20
				// event cash covers a price of 50.
				if(Global.Instance._GameData._cash + Global.Instance._GameData._eventCash < _price)
				{
					string str = TableManager.String(60412);
					InstanceMsg.Instance.AddMsg(str, InstanceMsg.Position.Center, 1);
				}
				else
				{
					PopupEventBox popup = PopupManager.Instance.GetPopupScript<PopupEventBox>(PopupManager.PopupType.EventBox);
					if(null != popup)
					{
						popup.OpenCash();
					}
				}
			}
			else if(_buySellType == eType.GuildAgitEmblemChange)
			{
				// This type is paid from the guild's accumulated medals rather than from gold or
				// cash.
				if(Global.Instance._GameData._agit._dataGuild._accumMedal < _price)
				{
					string str = TableManager.String(53503);
					InstanceMsg.Instance.AddMsg(str, InstanceMsg.Position.Center, 1);
				}
				else
				{
					PopupGuildAgitEmblemChange popup = PopupManager.Instance.GetPopupScript<PopupGuildAgitEmblemChange>(PopupManager.PopupType.GuildAgitEmblemChange);
					if(null != popup)
					{
						popup.OnChange();
					}
				}
			}
			else if(_buySellType == eType.Field_Boss)
			{
				PopupBattle popup = PopupManager.Instance.GetPopupScript<PopupBattle>(PopupManager.PopupType.Battle);
				if(popup != null)
					popup.OnBattleFieldBoss();
			}
			
			// Reached after every Ok branch, including failed balance checks and types with no
			// branch above, so Ok always closes the popup.
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
	}
}
