/*
 * Shows one gacha as a button with its name, price, currency icon and remaining purchase limit,
 * filled by InitData from a GachaGroup and inventory data. RefreshFreeTime turns the last
 * free-draw time into seconds left in _freeGachaCoolTime, and UpdateState swaps the price for the
 * free text once that reaches zero. No Update method calls UpdateState, so the labels only change
 * when InitData runs again. Clear drops the cached references. Presses go through Message to the
 * probability popup or, after GachaCheck passes, to the confirm popup.
 */
using UnityEngine;
using System;

public class CompCharacterGatchaButton : MonoBehaviour
{
	// Member
	private GachaGroup _data = null;
	private GetGachaCharacterFreeTimeParamOutputData _freeTimeData = null;
	private UILabel _costLabel;
	private UILabel _limitLabel;
	private float _freeGachaCoolTime = 0.0f;

	/// <summary>
	/// After Clear, RefreshFreeTime and UpdateState return early until InitData is called again.
	/// </summary>
	public void Clear()
	{
		_data = null;
		_costLabel = null;
		_limitLabel = null;
		_freeGachaCoolTime = 0.0f;
		_freeTimeData = null;
	}

	public void InitData( GachaGroup data )
	{
		_data = data;
		UILabel label = transform.Find("Label").GetComponent<UILabel>();
		_costLabel = transform.Find("Cost").Find("Label").GetComponent<UILabel>();
		_limitLabel = transform.Find("LimitLabel").GetComponent<UILabel>();
		UISprite costImage = transform.Find("Cost").Find("Icon").GetComponent<UISprite>();

		// List 타입
		{
			Option.Language lang = Option.GetLanguage();
			if( Option.Language.Korean == lang ) {
				label.text  = data._name;
			} else if( Option.Language.Japanese == lang ) {
				label.text  = data._nameJpn;
			} else if( Option.Language.English == lang ) {
				label.text  = data._nameEng;
			} else if( Option.Language.Chinese == lang ) {
				label.text  = data._nameChn;
			} else {
				label.text  = data._name;
			}

			label.text = label.text.Replace ("\\n","\n");

			_costLabel.text = string.Format("{0:N0}", data._price);

			// The limit label shows only for groups with a positive purchase limit.
			_limitLabel.gameObject.SetActive( 0 < data._limitCount );
			if ( 0 < data._limitCount ) {
				GetGatchaBuyCountData buyCount = Global.Instance.GetInventory().GetGatchaBuyCount(data._idx);
				// Remaining count is the limit minus the bought count, and with no buy record the
				// full limit shows. Example: limit 5 with 2 bought shows 3 in string 60943, and
				// exactly zero uses string 60944 instead.
				int curCount = data._limitCount;
				if (buyCount != null)
					curCount = data._limitCount - buyCount._buyCount;
				if( 0 == curCount ) {
					_limitLabel.text = TableManager.String(60944);
				} else {
					_limitLabel.text = string.Format(TableManager.String(60943), curCount);
				}
			}

			// Sale type 1 shows the gold icon and types 2 and 3 the gem icon; any other type keeps
			// the current sprite.
			if( 1 == data._saleType ) {
				// 가격	- 골드
				costImage.spriteName = "resourceicon-gold";
			} else if( 2 == data._saleType || 3 == data._saleType ) {
				// 가격	- 캐쉬
				costImage.spriteName = "resourceicon-gem";
			}

			SceneDirector.BuildButtonMessage(gameObject, this, "Message");
		}

		// 무료 구매 체크
		RefreshFreeTime();
		UpdateState();

		GameObject probabilityInfo = transform.Find("ProbabilityInfo").gameObject;
		probabilityInfo.SetActive(true);
	}

	public GachaGroup GetData()
	{
		return _data;
	}

	public void RefreshFreeTime()
	{
		if( null == _data ) {
			return;
		}

		// 무료 가챠 구매 갱신
		_freeGachaCoolTime = 0.0f;
		// With no free draw the cool time stays zero, but UpdateState also returns early, so the
		// cost label keeps the price.
		if( 0 == _data._freeSaleCoolTime ) {
			// 무료 가챠 구매 없음
			return;
		}

		_freeTimeData = Global.Instance.GetInventory().GetCharacterGachaFreeTime(_data._idx);
		if( null == _freeTimeData ) {
			return;
		}

		// Current time is UTC plus nine hours, compared with _buyTime read as milliseconds since
		// the 1970 epoch.
		System.DateTime serverCurrentData	= System.DateTime.UtcNow.AddHours(9.0);
		System.DateTime serverBuyData	    = new System.DateTime(1970, 1, 1).AddMilliseconds(_freeTimeData._buyTime);

		System.TimeSpan timePassed		= serverCurrentData - serverBuyData;
		int freeSaleCoolTime = _data._freeSaleCoolTime;
		freeSaleCoolTime = UnionManager.CalcUnionValue(freeSaleCoolTime, DesignUnionLevel.FunctionType.Free_Gacha_Time, 0);
		if ( freeSaleCoolTime <= timePassed.TotalSeconds ) {
			// 무료 가챠 구매 가능
			return;
		}
		// Example: a cooldown of 1800 after CalcUnionValue with 600.4 s passed leaves 1800 - 600 =
		// 1200 s.
		_freeGachaCoolTime = freeSaleCoolTime - (int)timePassed.TotalSeconds;
	}

	void UpdateState()
	{
		if( _data == null )
			return;

		if (_data._freeSaleCoolTime == 0)
			return;

		if (_costLabel == null) {
			return;
		}

		// With time left the price stays shown; the frame-time subtraction only changes the stored
		// value.
		if( 0 < _freeGachaCoolTime ) {
			_costLabel.text = string.Format("{0:N0}", _data._price);

			_freeGachaCoolTime -= Time.deltaTime;
			if( 0 > _freeGachaCoolTime ) {
				_freeGachaCoolTime = 0.0f;
			}
		} else {
			_costLabel.text = TableManager.String(60018);    // 무료
		}
	}

	/*==========================Delegate==========================*/

	private void Message( UIButton btn )
	{
		if( ""+btn.gameObject.name == "ProbabilityInfo" ) {
			PopupShopGatchaProbability popup = PopupManager.Instance.Show<PopupShopGatchaProbability>(PopupManager.PopupType.ShopGatchaProbability, Define.PopupAnimation.Open, true);                

			if( null != popup ) {
				popup.InitPopup( _data );
			}

			return;
		}

		if( false == GachaCheck() ) {
			return;
		}

		PopupShopGatchaConfirm popupConfirm = PopupManager.Instance.Show<PopupShopGatchaConfirm>(PopupManager.PopupType.ShopGatchaConfirm, Define.PopupAnimation.Open, true);
		popupConfirm.InitPopup(_data);
	}


	private bool GachaCheck()
	{
		// A full character inventory stops the draw before any free or currency check.
		if (Global.Instance._GameData.isCharacterFull (0) == true) {
			InstanceMsg.Instance.AddMsg( TableManager.String(52740), InstanceMsg.Position.Center, 1.0f );
			return false;
		}

		// A ready free draw returns true without any currency check; this reads the inventory
		// again rather than using _freeGachaCoolTime.
		if( 0 < _data._freeSaleCoolTime ) {
			_freeTimeData = Global.Instance.GetInventory().GetCharacterGachaFreeTime(_data._idx);
			if( null != _freeTimeData ) {
				System.DateTime serverCurrentData	= System.DateTime.UtcNow.AddHours(9.0);
				System.DateTime serverBuyData	    = new System.DateTime(1970, 1, 1).AddMilliseconds(_freeTimeData._buyTime);

				System.TimeSpan timePassed		= serverCurrentData - serverBuyData;
				int freeSaleCoolTime = _data._freeSaleCoolTime;
				freeSaleCoolTime = UnionManager.CalcUnionValue( freeSaleCoolTime, DesignUnionLevel.FunctionType.Free_Gacha_Time, 0 );
				if( freeSaleCoolTime <= timePassed.TotalSeconds ) {
					// 무료 가챠 구매 가능
					return true;
				}
			} else {
				// 무료 가챠 구매 가능
				return true;
			}
		}

		string message = string.Empty;
		int itemPrice = _data._price;
		long checkData = 0;
		// Sale type 1 compares gold, and other types compare cash plus event cash, held in a long.
		if( 1 == _data._saleType )	{
			// 가격	- 골드
			checkData = Global.Instance._GameData._gold;
		} else {
			// 가격	- 캐쉬
			checkData = Global.Instance._GameData._cash + Global.Instance._GameData._eventCash;
		}

		if ( checkData < itemPrice ) {
			//재화 검사
			if( 1 == _data._saleType )	{
				// 가격	- 골드
				message = TableManager.String(53503); //캐쉬상점으로 가야됩니다.
			}else{
				// 가격	- 캐쉬
				//캐쉬상점에서 충전후 구매해 주시기 바랍니다.
				message = TableManager.String(60010);
			}
		}


		// A gold shortage gets a one-button box, and a cash shortage a two-button box answered by
		// callbackCashShop.
		if( message.Length > 0 )
		{
			if( 1 == _data._saleType )	{
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, message, null, Define.PopupAnimation.Open);
			}else{
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, message, new MsgBox.PopupMessage(callbackCashShop));
			}
		}

		return message.Length < 1;
	}

	/// <summary>
	/// 캐쉬 상점 확장창.
	/// </summary>
	/// <param name="obj">Object.</param>
	/// <param name="btn">UI Button.</param>
	void callbackCashShop(GameObject obj, UIButton btn)
	{
		//OK 버튼객체이름 : Yes
		//Cancel 버튼객체이름 : No
		if( btn.gameObject.name.Equals("Yes") ) 
		{
			//Cash 탭으로 메세지 출력
			PopupShop popup = PopupManager.Instance.Show<PopupShop>(PopupManager.PopupType.Shop, Define.PopupAnimation.Open, true);
			// Opens the shop popup on the cash tab; the message box is closed after either answer.
			popup.InitPopup(PopupShop.Tab.TabCash);

		}

		MsgBox.Instance.Close(obj);

	}

}
