/*
 * Drives one character gacha entry in a shop list. InitData caches the GachaGroup, fills the name
 * and price labels, then calls RefreshFreeTime and UpdateState so the free-draw countdown shows
 * from the first frame. RefreshFreeTime turns the inventory's last free-draw time into seconds
 * left in _freeGachaCoolTime, and Update ticks that down through UpdateState every frame. Button
 * presses go to Message, which opens either the probability popup or, once GachaCheck passes, the
 * confirm popup.
 */
using UnityEngine;
using System;

public class CompCharacterGacha : MonoBehaviour
{
	// Member
	private GachaGroup _data = null;
	private GetGachaCharacterFreeTimeParamOutputData _freeTimeData = null;
	private UILabel _freeTime;
	private UILabel _costLabel;
	private float _freeGachaCoolTime = 0.0f;

	void Update()
	{
		UpdateState();
	}

	/// <summary>
	/// Children named FreeTime, Name, Cost/Label and ProbabilityInfo must exist, or Find returns
	/// null and the GetComponent call throws; UpdateState does nothing until this has run.
	/// </summary>
	public void InitData( GachaGroup data )
	{
		_data = data;

		_freeTime = transform.Find("FreeTime").GetComponent<UILabel>();
		UILabel nameLabel = transform.Find("Name").GetComponent<UILabel>();
		_costLabel = transform.Find("Cost").Find("Label").GetComponent<UILabel>();

		// List 타입
		{
			Option.Language lang = Option.GetLanguage();
			if( Option.Language.Korean == lang ) {
				nameLabel.text  = data._name;
			} else if( Option.Language.Japanese == lang ) {
				nameLabel.text  = data._nameJpn;
			} else if( Option.Language.English == lang ) {
				nameLabel.text  = data._nameEng;
			} else if( Option.Language.Chinese == lang ) {
				nameLabel.text  = data._nameChn;
			} else {
				nameLabel.text  = data._name;
			}

			// Table text stores line breaks as a backslash followed by n, and this turns them into
			// real newlines.
			nameLabel.text = nameLabel.text.Replace ("\\n","\n");

			_costLabel.text = string.Format("{0:N0}", data._price);
			SceneDirector.BuildButtonMessage(gameObject, this, "Message");
		}

		// 무료 구매 체크
		RefreshFreeTime();
		UpdateState();

		GameObject probabilityInfo = transform.Find("ProbabilityInfo").gameObject;
		probabilityInfo.SetActive(true);
	}

	public void RefreshFreeTime()
	{
		// 무료 가챠 구매 갱신
		_freeGachaCoolTime = 0.0f;
		// A cooldown of zero means the group has no free draw, so the countdown label is hidden
		// and nothing else is computed.
		if( 0 == _data._freeSaleCoolTime ) {
			// 무료 가챠 구매 없음
			_freeTime.gameObject.SetActive(false);
			return;
		} else {
			_freeTimeData = Global.Instance.GetInventory().GetCharacterGachaFreeTime(_data._idx);
			// With no free-draw record, _freeGachaCoolTime stays zero, and UpdateState shows that
			// as free.
			if( null == _freeTimeData ) {
				return;
			}

			// Current time is UTC plus nine hours, compared with _buyTime read as milliseconds
			// since the 1970 epoch, after the cooldown passes through CalcUnionValue.
			System.DateTime serverCurrentData	= System.DateTime.UtcNow.AddHours(9.0);
			System.DateTime serverBuyData	    = new System.DateTime(1970, 1, 1).AddMilliseconds(_freeTimeData._buyTime);

			System.TimeSpan timePassed		= serverCurrentData - serverBuyData;
			int freeSaleCoolTime = _data._freeSaleCoolTime;
			freeSaleCoolTime = UnionManager.CalcUnionValue( freeSaleCoolTime, DesignUnionLevel.FunctionType.Free_Gacha_Time, 0 );
			if( freeSaleCoolTime <= timePassed.TotalSeconds ) {
				// 무료 가챠 구매 가능
				return;
			}
			// Example: a 3600 s cooldown with 1000.7 s passed gives 3600 - 1000 = 2600 s left,
			// because the cast drops the fraction.
			_freeGachaCoolTime = freeSaleCoolTime - (int)timePassed.TotalSeconds;
		}
	}

	void UpdateState()
	{
		if( _data == null )
			return;

		if (_data._freeSaleCoolTime == 0)
			return;

		if (_freeTime == null || _costLabel == null) {
			return;
		}

		// Example: 7300 s left is over 3600, so the hour string gets 7300 / 3600 = 2, while 2600 s
		// left uses the minute string with 2600 / 60 = 43.
		if( 0 < _freeGachaCoolTime ) {
			_freeTime.gameObject.SetActive(true);

			_freeTime.text = _freeGachaCoolTime.ToString();
			// 시간
			if( 3600 < _freeGachaCoolTime ) {
				_freeTime.text = string.Format(TableManager.String(62007), (int)_freeGachaCoolTime / 3600);
			} else {
				_freeTime.text = string.Format(TableManager.String(62008), (int)_freeGachaCoolTime / 60);
			}
			_costLabel.text = string.Format("{0:N0}", _data._price);

			// Counts down by frame time and clamps at zero, so the label flips to the free text on
			// a later frame without a new inventory read.
			_freeGachaCoolTime -= Time.deltaTime;
			if( 0 > _freeGachaCoolTime ) {
				_freeGachaCoolTime = 0.0f;
			}
		} else {
			_freeTime.gameObject.SetActive(false);

			_costLabel.text = TableManager.String(60018);    // 무료
		}
	}

	/*==========================Delegate==========================*/

	private void Message( UIButton btn )
	{
		// The probability button is recognised by its object name, and every other button on this
		// object starts a purchase.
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
		// A full character inventory blocks the draw before any free or cost check.
		if (Global.Instance._GameData.isCharacterFull (0) == true) {
			InstanceMsg.Instance.AddMsg( TableManager.String(52740), InstanceMsg.Position.Center, 1.0f );
			return false;
		}

		// A ready free draw (cooldown elapsed or no record) returns true without any currency
		// check.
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
		// Sale type 1 is checked against gold, and any other type against cash plus event cash.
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


		// A gold shortage shows a one-button box, and a cash shortage a two-button box whose
		// answer goes to callbackCashShop.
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
			PopupShop popup = PopupManager.Instance.GetPopupScript<PopupShop>(PopupManager.PopupType.Shop);
			if( null != popup )
				popup.ChangeTab(PopupShop.Tab.TabCash);

		}

		MsgBox.Instance.Close(obj);

	}

}
