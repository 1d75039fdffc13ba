/*
 * A shop purchase confirmation popup that shows one shop entry, lets the player choose a quantity
 * when the entry sells in multiples, validates the purchase and hands it off by sell type.
 * InitPopup must run first: it fills the card, description and refund warning, builds the count
 * slider and currency display, and stores the DesignShop that every later handler reads. The Buy
 * button runs BuyCheck and the time or count limits, then takes one of three routes: sell type 0
 * goes to the store in-app purchase through an environment-config download, -1 plays an ad, and
 * any other value sends a server buy request. _curCount and _maxCount are shared by the slider,
 * the Plus/Minus buttons and the purchase amount. _isAds and the billing lock keep the popup from
 * closing while an ad or store purchase is pending.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Popup controller that PopupManager routes button clicks into through Message.
/// </summary>
public class PopupShopConfirm : PopupBase
{
	/// <summary>
	/// Shop table row for the entry being confirmed; null until InitPopup runs.
	/// </summary>
	private DesignShop _designShop;
	/// <summary>
	/// Set by DownLoadEnvironment so EndEnvironment, which runs later as a callback, knows which
	/// product to buy.
	/// </summary>
	private DesignShopIAP _currentIAP;

	private UISlider _countSlider;
	/// <summary>
	/// Quantity to buy, from 1 up to _maxCount + 1; the purchase total is _price times this value.
	/// </summary>
	private int _curCount = 1;
	/// <summary>
	/// Stored as one less than the largest buyable quantity, so slider value 0..1 maps to
	/// quantities 1.._maxCount+1.
	/// </summary>
	private int _maxCount = 1;
	/// <summary>
	/// Set while Plus/Minus move the slider in code, so the slider's change callback does not
	/// overwrite _curCount.
	/// </summary>
	private bool _sliderChangeLock = false;

	private UILabel _priceLabel;
	private UILabel _buyCount;

	private AutoCurrency		_buyCurrency;

	/// <summary>
	/// True while an ad is playing. It blocks the Close button and a second ad request.
	/// </summary>
	private bool				_isAds = false;
	/// <summary>
	/// Set by Ads and read when the ad result or the retry callback sends the reward request; -1
	/// until Ads runs.
	/// </summary>
	int _adsType = -1;
	int _adsShopId = -1;

	public void InitPopup( DesignShop designShop, GameObject infoObj )
	{
		_isAds = false;

		_designShop = designShop;

		// Places a copy of the supplied card under PositionCard and disables its button, so the
		// card only displays here.
		GameObject itemInfo = NGUITools.AddChild (transform.Find( "PositionCard" ).gameObject, infoObj);
		itemInfo.SetActive(true);
		UIButton button = itemInfo.GetComponent<UIButton>();
		button.isEnabled = false;

		UILabel longDescl = transform.Find("LongDesc").GetComponent<UILabel>();
		longDescl.text = TableManager.String( _designShop._longDescription );

		UILabel warningLbl = transform.Find("WarningLabel").GetComponent<UILabel>();
		
		// A notice id of 0 means no refund warning; the label is cleared instead of looking up
		// string 0.
		if( _designShop._refundNotice == 0 )
		{
			warningLbl.text = string.Empty;			
		}
		else
		{
			warningLbl.text = TableManager.String( _designShop._refundNotice );
		}
		
		// The price label lives on the copied card, so UpdateCount writes the running total onto
		// the card itself.
		_priceLabel = itemInfo.transform.Find("Cost").Find("Label").GetComponent<UILabel>();

		// Only entries with _multiple above 1 get the quantity slider; single items show the long
		// description in its place.
		if( _designShop._multiple > 1 )
		{
			CheckMaxMultipleCount();

			transform.Find("LongDesc").gameObject.SetActive(false);
			transform.Find("CountSlider").gameObject.SetActive(true);

			Transform countSlider = transform.Find("CountSlider");
			_buyCount = countSlider.Find("Label").GetComponent<UILabel>();

			_countSlider = countSlider.Find( "Slider" ).GetComponent<UISlider>();
			// Shows quantity and price before the handler is attached. The value is reset to 0
			// while onChange is still empty, so no callback fires here.
			UpdateCount();
			_countSlider.value = 0f;
			// Clearing first keeps a repeated InitPopup on the same object from stacking a second
			// ChangeCountSlider handler.
			_countSlider.onChange.Clear();
			EventDelegate onChagne = new EventDelegate();
			onChagne.Set(this, "ChangeCountSlider");
			_countSlider.onChange.Add(onChagne);			
		}
		else
		{
			transform.Find("LongDesc").gameObject.SetActive(true);
			transform.Find("CountSlider").gameObject.SetActive(false);
		}
		
		_buyCurrency = transform.Find("BuyCurrency").gameObject.AddComponent<AutoCurrency>();
		// Displays the currency the entry is sold for; when _sellType is 0 or negative, currency 2
		// is shown instead.
		_buyCurrency.SetCurrency( _designShop._sellType > 0 ? _designShop._sellType : 2, 0L );
		
		UpdateMoneyInfo();
		
		// 확률 보기
		GameObject probabilityInfo = transform.Find("PositionCard").Find("ProbabilityInfo").gameObject;
		probabilityInfo.SetActive( TableManager.Instance.isExistGacha( _designShop ) );
	}

	public void UpdateMoneyInfo()
	{
		// Returns quietly if InitPopup has not yet created the currency display.
		if( null == _buyCurrency)
			return;

		_buyCurrency.UpdateMyCurrency();
	}
	

	private void CheckMaxMultipleCount()
	{
		// Cost of buying the full multiple at once; the inventory is compared against this to
		// decide whether the multiple can be afforded.
		int price = _designShop._price * _designShop._multiple;
		_maxCount = _designShop._multiple;

		if( _designShop._sellType > 0 )
		{
			DesignItem curItemData = TableManager.Instance.GetDesignItem( _designShop._sellType );
			// Example: price 100, multiple 10, 450 of the currency item held. The total 1000
			// exceeds 450, so _maxCount becomes 450 / 100 = 4.
			long inventoryCount = Global.Instance.GetInventory().GetItemCount( curItemData._index );
			if( inventoryCount < price )
				_maxCount = (int)(inventoryCount / _designShop._price);
		}

		// 구입가능한 개수에 대한 예외 처리
		if( _designShop._limitedType == DesignShop.LimitedType.Count ||
			_designShop._limitedType == DesignShop.LimitedType.TimeCount )
		{
			// A missing purchase record counts as zero purchases so far.
			int count = 0;
			GetShopBuyCountData shopBuyCountData = Global.Instance.GetInventory().GetShopBuyCount( _designShop._id );
			if( null != shopBuyCountData ) count = shopBuyCountData._count;
			int buyAbleCount = _designShop._limitedCount - count;
			buyAbleCount = Mathf.Max( 0, buyAbleCount );
			// Keeps the remaining allowance within 0.._limitedCount. Continuing the example: limit
			// 5 with 3 bought leaves 2, so _maxCount = min(2, 4) = 2.
			buyAbleCount = Mathf.Min( _designShop._limitedCount, buyAbleCount );

			// 한정 판매에서 한번에 한정판매쓰루로 구입할수 있는 양을 구함
			_maxCount = Mathf.Min( buyAbleCount, _maxCount );
		}
		
		// Converts to the slider's zero-based range: 2 becomes 1, so the slider offers 1 or 2. A
		// result of 0 would leave only quantity 1.
		_maxCount = Mathf.Max( 0, _maxCount - 1);
	}
	
	private void ChangeCountSlider()
	{
		if( _sliderChangeLock == true )
			return ;
		
		// Maps the slider to a quantity. With _maxCount 4, value 0.5 gives (int)2.0 + 1 = 3 and
		// value 1 gives 5.
		_curCount = (int)(_maxCount * _countSlider.value) + 1;
		
		UpdateCount();
	}
	
	private void UpdateCount()
	{		
		_buyCount.text = _curCount.ToString();
		// Formats the total with group separators and no decimals, for example 1500 becomes 1,500
		// in English cultures.
		_priceLabel.text = string.Format("{0:N0}", (_designShop._price * _curCount));
	}

	/// <summary>
	/// Runs the pre-purchase checks for the current quantity. On the first failed check it shows
	/// that check's message and returns false; on success it returns true with no side effects.
	/// </summary>
	private bool BuyCheck( DesignShop data )
	{
		// int product of unit price and quantity; used as the required amount for every currency
		// and item check below.
		int needMoney = data._price * _curCount;
		
		// 재화검사
		if( data._sellType > 0 )
		{
			DesignItem curItemData = TableManager.Instance.GetDesignItem( data._sellType );

			// 재화 검사
			if( curItemData._type == 99 )
			{
				if( curItemData._detailType == 1 )
				{
					if( Global.Instance._GameData._gold < needMoney )
					{
						InstanceMsg.Instance.AddMsg( 54503, InstanceMsg.Position.Top, 1.0f );
						return false;
					}	
				}
				else if( curItemData._detailType == 2 )
				{
					if( (Global.Instance._GameData._cash + Global.Instance._GameData._eventCash) < needMoney )
					{
						// Two-button box whose Yes answer leads to the cash shop through
						// callbackCashShop.
						MsgBox.Instance.Show( MsgBox.MSGBOXTYPE.MsgBox_Two, 60010, callbackCashShop );
						return false;	
					}
				}
				else if( curItemData._detailType == 3 )
				{
					if( Global.Instance._GameData._actionPoint < needMoney )
					{
						InstanceMsg.Instance.AddMsg( "ticket count not enough", InstanceMsg.Position.Center, 1.0f );
						return false;	
					}
				}
			}
			// 보석보다는 조회시간이 짧을것
			// 아이템 검사
			else
			{
				// Any other currency item is counted by summing _count over every inventory entry
				// whose _designId matches.
				long curItemCount = 0;
				List<BaseObject> inventoryList = Global.Instance.GetInventory().getItemList();
				for( int i = 0; i < inventoryList.Count; ++i )
				{
					Item dataItem = inventoryList[i] as Item;
					if( curItemData._index == dataItem._designId )
						curItemCount += dataItem._count;
				}

				if( curItemCount < needMoney )
				{
					InstanceMsg.Instance.AddMsg( 53670, InstanceMsg.Position.Top, 1.0f );
					return false;
				}
			}
		}
		else if( data._sellType == -1 )
		{
			bool isAds = true;
			if( isAds == false )
			{
				InstanceMsg.Instance.AddMsg( 60011, InstanceMsg.Position.Top, 1.0f );
				return false;
			}
		}
		
		// 욕심쟁이 체크
		if( data._functionType == DesignShop.FunctionType.AddCamp )
		{
			// An AddCamp purchase is refused while camp ticket time remains, and the message shows
			// that remaining time.
			double campTicketRemainSec = Global.Instance.GetInventory()._campTicketRemainSec;
			if( campTicketRemainSec > 0 )
			{
				System.TimeSpan timeSpan = System.TimeSpan.FromSeconds( campTicketRemainSec );
				InstanceMsg.Instance.AddMsg( Util.getStrCampRemainTime( timeSpan ), InstanceMsg.Position.Center, 1.0f );
				return false;
			}
		}
        else
        {
            // Only single items, not packages, get the inventory-full check on the item they
            // grant.
            if (0 == data._packageItem.Count)
            {
                // 가방 재검사
                DesignItem itemData = TableManager.Instance.GetDesignItem(data._itemType);
                // An item id missing from the table fails the purchase with no message.
                if (null == itemData) return false;

                // 보석아이템이 아니고 소모성 아이템일때 타르를 체크한다.
                if (itemData._type != 99 && Global.Instance._GameData.isItemFull(0))
                {
                    MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 60012);
                    return false;
                }
            }
        }

        // 명예 체크
        if (0 < data._needHonor)
        {
            DesignHonor needHonorData = TableManager.Instance.GetDesignHonor(data._needHonor);
            // Looks up the honor tier for the player's current points and compares its order index
            // with the required tier.
            DesignHonor playerHonorData = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);

            // 구매할 아이템의 명예보상 순서 인덱스가 자신의 명예보상 순서 인덱스보다 높을경우 (낮은건 검사하지 않아도 됨)
            if (needHonorData._index > playerHonorData._index)
            {
                string needHonorName = string.Format("{0} {1}", TableManager.String(needHonorData._name), TableManager.String(needHonorData._subName));
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, string.Format(TableManager.String(53610), needHonorName));
                return false;
            }
        }
		
		return true;
	}

	/// <summary>
	/// Answer handler for the not-enough-cash box. Yes clears the ad flag, closes this popup and
	/// opens the cash tab of the shop, or the quick shop list when the shop popup is not open. The
	/// box closes for either answer.
	/// </summary>
	private void callbackCashShop( GameObject obj, UIButton btn )
	{
		if( btn.gameObject.name.Equals( "Yes" ) )
		{
			PopupShopConfirm popupShopConfirm = PopupManager.Instance.GetPopupScript<PopupShopConfirm>( PopupManager.PopupType.ShopConfirm );
			if( null != popupShopConfirm )
				popupShopConfirm.setIsAds( false );
			
			PopupManager.Instance.Close(PopupManager.PopupType.ShopConfirm, Define.PopupAnimation.Close);
			
			PopupShop popupShop = PopupManager.Instance.GetPopupScript<PopupShop>( PopupManager.PopupType.Shop );
			if( null != popupShop )
			{
				popupShop.ChangeTab( PopupShop.Tab.TabCash );
			}
			else
			{
				PopupQuickShopList.QuickShop(2);
			}
		}
		
		MsgBox.Instance.Close( obj );
	}

	public void setIsAds( bool isAds )
	{
		_isAds = isAds;
	}

	/// <summary>
	/// Routes button clicks by GameObject name: Close, Buy, Minus, Plus and ProbabilityInfo.
	/// </summary>
	public override void Message( UIButton btn )
	{
		if( btn.gameObject.name.Equals( "Close" ) )
		{
			// 광고 시청 중일때에는 닫지 못하도록 한다.
			if( _isAds == true )
				return ;
				
			// For store purchases on mobile, closing is blocked while the billing lock set by
			// EndEnvironment is still held.
			if( _designShop._sellType == 0 )
			{
				if( Application.isMobilePlatform == true && AndroidPluginManager._billingLock == true )
					return;
			}
			
			PopupManager.Instance.Close( gameObject, Define.PopupAnimation.Close );
		}
		else if( btn.gameObject.name.Equals( "Buy" ) )
		{
			if( null != _designShop )
			{
				// A zero quantity closes the popup without buying.
				if( 0 == _curCount )
				{
					PopupManager.Instance.Close( gameObject, Define.PopupAnimation.Close );
					return;
				}
				
				if( false == BuyCheck( _designShop ) )
					return;

				// 시간한정일때 기간이 되면 구매를 못하게 한다.

				if( DesignShop.LimitedType.None != _designShop._limitedType )
				{
					if( DesignShop.LimitedType.Time == _designShop._limitedType )
					{
						// Current time shifted nine hours from UTC. _endTime is compared in that
						// offset, and less than one second left counts as expired.
						System.DateTime currTime = System.DateTime.UtcNow.AddHours( 9d );
						System.TimeSpan remainTime = _designShop._endTime - currTime;
						if( 1 > remainTime.TotalSeconds )
						{
							MsgBox.Instance.Show( MsgBox.MSGBOXTYPE.MsgBox_One, 60030 );
							return;			
						}
					}
					else
					{
						// 체크 남은 구입 가능한 갯수를 체크한다.
						int count = 0;
						GetShopBuyCountData shopBuyCountData = Global.Instance.GetInventory().GetShopBuyCount( _designShop._id );
						if( null != shopBuyCountData ) count = shopBuyCountData._count;
					
						string msgString = string.Empty;
						if( DesignShop.LimitedType.Count == _designShop._limitedType )
						{
							// For Count limits, any quantity that would push the total past
							// _limitedCount is refused with a single message.
							if( count + _curCount > _designShop._limitedCount )
							{
								msgString = TableManager.String( 60031 );
							}
						}
						else
						{
							if( count + _curCount > _designShop._limitedCount )
							{
								// For TimeCount limits, the message is followed by how long until
								// the allowance resets, built from the period type below.
								msgString = string.Format( "{0}\n\n", TableManager.String( 60031 ) );
							
								System.DateTime currTime = System.DateTime.UtcNow.AddHours( 9d );
							
								if( DesignShop.LimitedTimeType.Hour == _designShop._limitedTime )
								{
									System.DateTime limitBuyTime = shopBuyCountData._limitTime;
									// Truncates to the hour and adds one hour: a record at
									// 14:37:12 resets at 15:00:00, and the remaining span is
									// measured from now.
									limitBuyTime = limitBuyTime.AddMinutes( -limitBuyTime.Minute ); // 분과 초를 제거
									limitBuyTime = limitBuyTime.AddSeconds( -limitBuyTime.Second ); 
									limitBuyTime = limitBuyTime.AddMilliseconds( -limitBuyTime.Millisecond ); 
									System.TimeSpan  remainTime = (limitBuyTime - currTime);
									remainTime = remainTime.Add( new System.TimeSpan( 1 /*hours*/, 0, 0 ) );
									// Picks a unit by size: under 60 seconds a fixed text, under
									// 60 minutes minutes, under 24 hours hours, otherwise days,
									// each passed as a fractional double.
									if( (int)(60d) > remainTime.TotalSeconds )
										msgString += string.Format( TableManager.String(60035) );
									else if( (int)(60d) > remainTime.TotalMinutes )
										msgString += string.Format( TableManager.String(60034), remainTime.TotalMinutes ); // N분 뒤에
									else if( (int)(24d) > remainTime.TotalHours )
										msgString += string.Format( TableManager.String(60033), remainTime.TotalHours ); // N시간 뒤에
									else
										msgString += string.Format( TableManager.String(60032), remainTime.TotalDays ); // N일 뒤에
								}
								else if( DesignShop.LimitedTimeType.Day == _designShop._limitedTime )
								{
									System.DateTime limitBuyTime = shopBuyCountData._limitTime;
									// Truncates to midnight and adds one day, so the reset is the
									// next midnight after the record.
									limitBuyTime = limitBuyTime.AddHours( -limitBuyTime.Hour ); // 시분초 각각 제거
									limitBuyTime = limitBuyTime.AddMinutes( -limitBuyTime.Minute ); 
									limitBuyTime = limitBuyTime.AddSeconds( -limitBuyTime.Second ); 
									limitBuyTime = limitBuyTime.AddMilliseconds( -limitBuyTime.Millisecond ); 
									System.TimeSpan  remainTime = (limitBuyTime - currTime);
									remainTime = remainTime.Add( new System.TimeSpan( 1 /*days*/, 0, 0, 0 ) );
									if( (int)(60d) > remainTime.TotalSeconds )
										msgString += string.Format( TableManager.String(60035) );
									else if( (int)(60d) > remainTime.TotalMinutes )
										msgString += string.Format( TableManager.String(60034), remainTime.TotalMinutes ); // N분 뒤에
									else if( (int)(24d) > remainTime.TotalHours )
										msgString += string.Format( TableManager.String(60033), remainTime.TotalHours ); // N시간 뒤에
									else
										msgString += string.Format( TableManager.String(60032), remainTime.TotalDays ); // N일 뒤에
								}
								else if( DesignShop.LimitedTimeType.Week == _designShop._limitedTime )
								{
									// 주간일때는 한주의 시작 기준을 월요일로 한다.
									System.DateTime limitBuyTime = shopBuyCountData._limitTime;
									limitBuyTime = limitBuyTime.AddHours( -limitBuyTime.Hour ); // 시분초 각각 제거
									limitBuyTime = limitBuyTime.AddMinutes( -limitBuyTime.Minute ); 
									limitBuyTime = limitBuyTime.AddSeconds( -limitBuyTime.Second ); 
									limitBuyTime = limitBuyTime.AddMilliseconds( -limitBuyTime.Millisecond ); 
									// Steps at least one day before testing, so a record made on a
									// Monday resets on the following Monday, seven days later.
									do{
										limitBuyTime = limitBuyTime.AddDays( 1 );
									} while( limitBuyTime.DayOfWeek != System.DayOfWeek.Monday ); // 월요일까지 하루씩 옮긴다.
									System.TimeSpan  remainTime = (limitBuyTime - currTime);
									if( (int)(60d) > remainTime.TotalSeconds )
										msgString += string.Format( TableManager.String(60035) );
									else if( (int)(60d) > remainTime.TotalMinutes )
										msgString += string.Format( TableManager.String(60034), remainTime.TotalMinutes ); // N분 뒤에
									else if( (int)(24d) > remainTime.TotalHours )
										msgString += string.Format( TableManager.String(60033), remainTime.TotalHours ); // N시간 뒤에
									else
										msgString += string.Format( TableManager.String(60032), remainTime.TotalDays ); // N일 뒤에
								}
								else if( DesignShop.LimitedTimeType.Month == _designShop._limitedTime )
								{
									// 월간일때는 한달의 기준을 1일로 한다.
									System.DateTime limitBuyTime = shopBuyCountData._limitTime;
									limitBuyTime = limitBuyTime.AddHours( -limitBuyTime.Hour ); // 시분초 각각 제거
									limitBuyTime = limitBuyTime.AddMinutes( -limitBuyTime.Minute ); 
									limitBuyTime = limitBuyTime.AddSeconds( -limitBuyTime.Second ); 
									limitBuyTime = limitBuyTime.AddMilliseconds( -limitBuyTime.Millisecond ); 
									// Steps at least one day as well, so a record on the 1st
									// resets on the 1st of the next month.
									do{
										limitBuyTime = limitBuyTime.AddDays( 1 );
									} while( limitBuyTime.Day != 1 ); // 1일까지 하루씩 옮긴다.
									System.TimeSpan  remainTime = (limitBuyTime - currTime);
									if( (int)(60d) > remainTime.TotalSeconds )
										msgString += string.Format( TableManager.String(60035) );
									else if( (int)(60d) > remainTime.TotalMinutes )
										msgString += string.Format( TableManager.String(60034), remainTime.TotalMinutes ); // N분 뒤에
									else if( (int)(24d) > remainTime.TotalHours )
										msgString += string.Format( TableManager.String(60033), remainTime.TotalHours ); // N시간 뒤에
									else
										msgString += string.Format( TableManager.String(60032), remainTime.TotalDays ); // N일 뒤에
								}
							}
						}
							
						if( false == string.IsNullOrEmpty( msgString ) )
						{
							MsgBox.Instance.Show( MsgBox.MSGBOXTYPE.MsgBox_One, msgString );
							return;
						}
					}
				}
				
				// The billing lock also stops a second store purchase from starting while one is
				// still pending.
				if( _designShop._sellType == 0 )
				{
					if( Application.isMobilePlatform == true && AndroidPluginManager._billingLock == true )
						return;
				}
				
				if( _designShop._sellType == 0 )
				{
					if( Application.isMobilePlatform == true )
					{
						// 인앱구매 처리한다.
						DesignShopIAP designShopIAP = null;
						// Picks the product id for the running store platform. A mobile platform
						// that is neither Android nor iPhone finds no product and returns without
						// any message.
						if(Application.platform == RuntimePlatform.Android)
						{
							designShopIAP = TableManager.Instance.getShopIAP( _designShop._androidProductId );
						}
						else if(Application.platform == RuntimePlatform.IPhonePlayer)
						{
							designShopIAP = TableManager.Instance.getShopIAP( _designShop._iosProductId );
						}
						
						if( null != designShopIAP )
						{
							// The purchase continues asynchronously in EndEnvironment, so the
							// popup stays open here.
							DownLoadEnvironment( designShopIAP );
						}
						return;
					}
					else
					{
						// Store purchases are refused off mobile platforms.
						string failMessage = string.Format( "{0} {1}", TableManager.String(60014), TableManager.String(50306) );
						InstanceMsg.Instance.AddMsg( failMessage, InstanceMsg.Position.Top, 1.0f );
						return;
					}
				}
				else if( _designShop._sellType == -1 )
				{
					// 광고 보기
					int type = 0;

					// Maps the entry's _itemType 1, 2 or 3 to an ad type; any other value shows
					// the same refusal message as the store branch.
					if( _designShop._itemType == 2 )
						type = (int)AdsIntegration.eType.Free4LimitBoost;
					else if( _designShop._itemType == 3 )
						type = (int)AdsIntegration.eType.Free4LimitBoostOver;
					else if( _designShop._itemType == 1 )
						type = (int)AdsIntegration.eType.Free4BoostCoin;
					else
					{
						string failMessage = string.Format( "{0} {1}", TableManager.String(60014), TableManager.String(50306) );
						InstanceMsg.Instance.AddMsg( failMessage, InstanceMsg.Position.Top, 1.0f );
						return;
					}

					// 중복 시청 방지
					if( _isAds == true )
						return;
					
					// Set before showing the ad, so Close and a repeated Buy are ignored until
					// OnAds clears it.
					_isAds = true;

					Ads( type, _designShop._id );
					return;
				}
				else
				{
					// 현금이 아니면 서버에게 즉시 구입 가능여부 확인하고 클라이언트에 반영한다.
					WWWBuyItem buyItemWWW				= WebConnector.Instance.Add<WWWBuyItem>();
					buyItemWWW._inputParam._shopId		= _designShop._id;
					buyItemWWW._inputParam._buyCount	= _curCount;

					// Sends the shop id and quantity; the popup then closes without waiting for
					// the reply.
					buyItemWWW.Req();
				}
			}
			
			 PopupManager.Instance.Close( gameObject, Define.PopupAnimation.Close );
		}
		else if( btn.gameObject.name.Equals( "Minus" ) )
		{
			// Lock is held only while the slider value is set in code, then UpdateCount refreshes
			// the labels.
			_sliderChangeLock = true;

			_curCount--;

			if( _curCount <= 1)
			{
				_curCount = 1;
				_countSlider.value = 0f;
			}
			else
			{
				// Reverse of ChangeCountSlider: with _maxCount 4, quantity 3 sets the value to
				// 0.5.
				_countSlider.value = (float)(_curCount - 1) / (float)_maxCount;
			}
			
			_sliderChangeLock = false;
			
			UpdateCount();
		}
		else if( btn.gameObject.name.Equals( "Plus" ) )
		{
			_sliderChangeLock = true;

			_curCount++;

			// Clamps at the top quantity _maxCount + 1 and pins the slider to its end.
			if( _curCount >= _maxCount + 1)
			{
				_curCount = _maxCount + 1;
				_countSlider.value = 1f;
			}
			else
			{
				_countSlider.value = (float)(_curCount - 1) / (float)_maxCount;
			}
			
			_sliderChangeLock = false;
			
			UpdateCount();
		}
		else if( btn.gameObject.name.Equals( "ProbabilityInfo" ) )
		{
			Log.Normal( "ProbabilityInfo" );
		}
	}
	
	/// <summary>
	/// Shows the shop indicator and requests the environment config; EndEnvironment receives the
	/// result and removes the indicator on every path except a started purchase.
	/// </summary>
	public void DownLoadEnvironment( DesignShopIAP designShopIAP )
	{
		_currentIAP = designShopIAP;

		WWWData.createShopIndicator();
		
		WebConfigManager.Instance.GetDownLoadEnvironment(EndEnvironment);		
	}

	public void EndEnvironment( bool isResult )
	{
		if (!isResult)
		{
			WWWData.removeShopIndicator();
			return;
		}

		// Any non-empty IAP_BLOCK_MSG value blocks store purchases and is shown to the player as
		// is.
		string block_msg = Global.Instance.GetEnvironmentConfig("IAP_BLOCK_MSG");
		if (0 < block_msg.Length) 
		{
			WWWData.removeShopIndicator();
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, string.Format("{0}", block_msg));
			return; 
		}

		bool ios_buy_del = false;
		string str_ios_buy_del = Global.Instance.GetEnvironmentConfig("IOS_BUY_DEL");
		// Only the exact value "1" enables the IOS_BUY_DEL bypass; an empty value leaves it off.
		if (0 < str_ios_buy_del.Length)
			ios_buy_del = (str_ios_buy_del == "1") ? true : false;
		
		bool isBuyOK = false;
		if (true == ios_buy_del)
			isBuyOK = true;

		// Without the bypass, a Facebook login or a game-services login allows the purchase.
		if (false == isBuyOK && true == FacebookManager.IsLogin) // 페이스북 로그인
			isBuyOK = true;

		if (false == isBuyOK) 
		{
			if (Application.platform == RuntimePlatform.IPhonePlayer) 
			{
				if (true == GameServicesManager.Instance.IsAuthenticated())
					isBuyOK = true;
				
				// On iPhone an empty game-services login id refuses the purchase even when
				// authentication reports true.
				if (0 == GameServicesManager.LoginID.Length)
					isBuyOK = false;
			}
			else
			{
				if (true == GameServicesManager.Instance.IsAuthenticated())
					isBuyOK = true;
			}
		}

		if (isBuyOK) 
		{
			// 상품 타래스에서 브릿지로 전달 할때 transactionIdentifier를 다시 돌려줌 서버에서 검사할때 사용함 중복영수증검사
			AndroidBilling.GetInstance().InAppBuyItem( _currentIAP._productValue );
			
			//1개 구매중 확인 -> 처리받을때 
			AndroidPluginManager._billingLock = true;
		}
		else 
		{
			WWWData.removeShopIndicator();

			// On refusal the player is offered the options popup through On53608.
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 53608, On53608);
		}
	}

	public void On53608(GameObject popupObj, UIButton btn)
	{
		MsgBox.Instance.Close(popupObj);

		PopupOption popupOption = PopupManager.Instance.Show<PopupOption>( PopupManager.PopupType.Option, Define.PopupAnimation.Open, true );
		popupOption.InitPopup();
	}

	/// <summary>
	/// Stores the ad type and shop id so OnAds and OnAdsNotShow can send the reward request after
	/// the ad finishes.
	/// </summary>
	public void Ads(int type, int shopId)
	{
		_adsType = type;
		_adsShopId = shopId;

		AdsIntegration.Instance.Show((AdsIntegration.eType)type, OnAds);
	}

	/// <summary>
	/// Retry path for the result-2 message box: it still sends the play-ads request with the stored
	/// type and shop id, then closes the box.
	/// </summary>
	public void OnAdsNotShow(GameObject popupObj, UIButton btn)
	{
		WWWPlayAds buyItemWWW = WebConnector.Instance.Add<WWWPlayAds>();
		buyItemWWW._inputParam._type = _adsType;
		buyItemWWW._inputParam._shopId = _adsShopId;			
		buyItemWWW.Req();

		MsgBox.Instance.Close(popupObj);
	}

	/// <summary>
	/// Result 0 clears _isAds, shows a message and closes the popup. Result 2 shows a box whose
	/// callback sends the request. Any other value sends the play-ads request directly. Outside
	/// result 0, only setIsAds clears _isAds.
	/// </summary>
	public void OnAds(int isShow)
	{
		if (isShow == 0)
		{
			_isAds = false;

			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 53603);
			
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if (isShow == 2)
		{
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 53604, OnAdsNotShow);
		}
		else
		{
			WWWPlayAds buyItemWWW = WebConnector.Instance.Add<WWWPlayAds>();
			buyItemWWW._inputParam._type = _adsType;
			buyItemWWW._inputParam._shopId = _adsShopId;			
			buyItemWWW.Req();	
		}
	}
}
