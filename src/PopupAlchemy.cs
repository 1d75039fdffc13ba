//********************************************************************
// System
//********************************************************************
using UnityEngine;
using System;

/// <summary>
/// Popup for one alchemy facility: it shows gold, level, the selected production item, fuel and a
/// production timer. It opens the upgrade, item-select and fuel popups or sends a demolish request.
/// InitPopup must run first, since it stores the facility ID and finds the labels that UpdateInfo
/// and UpdateTime write to.
/// </summary>
public class PopupAlchemy : PopupBase
{
	private int _facilityId;

	private UILabel _moneyLabel;

	private UILabel _amountLabel;
	private UISlider _timeGauge;
	private UILabel _timeLabel;

	private Transform _baseItemPosition;
	private UILabel _fuelLabel;

	/// <summary>
	/// Zero means no production is selected; otherwise it holds the production item of the
	/// facility's current period.
	/// </summary>
	private int _selectBaseItemID;					// return 값으로 받음
	/// <summary>
	/// -1 marks that no timer refresh has happened yet, so the first Update refreshes at once.
	/// </summary>
	private int _prevWorkCheckSeconds = -1;

	void Update()
	{
		// Refreshes every 20 whole seconds: with the last check at 100, Time.time 119.9 truncates
		// to 119 and waits, while 120.0 refreshes.
		if (_prevWorkCheckSeconds == -1 ||
		    20 <= (int)Math.Truncate(Time.time) - _prevWorkCheckSeconds)
		{
			_prevWorkCheckSeconds = (int)Math.Truncate(Time.time);
			UpdateTime();
		}
	}

	public void InitPopup(int facilityId)
	{
		_facilityId = facilityId;

		DesignFacility designFacility = TableManager.Instance.GetFacility(_facilityId);
		// The Demolish button is shown only if the facility design allows demolition.
		if (designFacility._canDemolish)
			transform.Find("Demolish").gameObject.SetActive(true);
		else
			transform.Find("Demolish").gameObject.SetActive(false);

		_moneyLabel = transform.Find("Money").Find("Count").GetComponent<UILabel>();
		UpdateMoneyInfo();

		Transform alchemyInfo = transform.Find("AfterSellectItem").Find("AlchemyInfo");
		_amountLabel = alchemyInfo.Find("AmountLabel").GetComponent<UILabel>();
		_timeGauge = alchemyInfo.Find("TimeGuage").Find("Guage").GetComponent<UISlider>();
		_timeLabel = alchemyInfo.Find("TimeGuage").Find("Label").GetComponent<UILabel>();

		_baseItemPosition = transform.Find("BaseInfo").Find("ItemPosition");
		_fuelLabel = transform.Find("BaseInfo").Find("FuelBtn").Find("FuelLabel").GetComponent<UILabel>();

		UpdateInfo();
	}

	public void UpdateMoneyInfo()
	{
		_moneyLabel.text = String.Format("{0:N0}", Global.Instance._GameData._gold);
	}

	// 시설 선택 했을때나, 시간 변경 됐을때 갱신
	public void UpdateInfo()
	{
		Town town = Global.Instance.GetInventory().GetTownFacility(_facilityId);

		DesignProduction design = null;
		// A period of 0 selects no production, so the item ID keeps its previous value.
		if (town != null && 0 < town._period)
		{
			design = TableManager.Instance.GetProduction((int)town._period);
			if (design != null)
				_selectBaseItemID = design._productionItem;
		}

		// TopInfo
		UILabel levelLabel = transform.Find("TopInfo").Find("Level").Find("Label").GetComponent<UILabel>();
		levelLabel.text = town._level.ToString();

		// RecipeItem
		GameObject cardPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");

		Transform before = transform.Find("BeforeSellectItem");
		Transform after = transform.Find("AfterSellectItem");

		Transform beforeFuel = transform.Find("BeforeSellectFuel");

		Transform notEnough = transform.Find("NeedMoreFuel");

		Transform fuelBtn = transform.Find("BaseInfo").Find("FuelBtn");

		Transform effect = transform.Find("Effect");

		bool isEnoughValue = false;
		// Despite its name, this is true when the stored value is below the production amount; for
		// example, a value of 3 against 5 gives true.
		if (design != null)
			isEnoughValue = town._value < design._productionItemValue ? true : false;

		// With no item selected, only the before-selection panel shows; the fuel panels, effect
		// and fuel button are hidden.
		if (_selectBaseItemID == 0)
		{
			// 선택한 레시피가 없는 경우
			before.gameObject.SetActive(true);
			after.gameObject.SetActive(false);

			beforeFuel.gameObject.SetActive(false);
			notEnough.gameObject.SetActive(false);

			effect.gameObject.SetActive(false);
			fuelBtn.gameObject.SetActive(false);
		}
		else
		{
			// 선택한 레시피가 있는 경우
			before.gameObject.SetActive(false);
			// If the value is 0 and short, BeforeSellectFuel shows; if it is above 0 but short,
			// NeedMoreFuel shows; when the amount is covered, neither shows.
			after.gameObject.SetActive(true);

			// 연료
			if (town._value == 0)
			{
				notEnough.gameObject.SetActive(false);
				beforeFuel.gameObject.SetActive(isEnoughValue);
			}
			else
			{
				beforeFuel.gameObject.SetActive(false);
				notEnough.gameObject.SetActive(isEnoughValue);
			}

			// The fuel button shows whenever an item is selected, and the effect shows only when
			// the value covers the production amount.
			fuelBtn.gameObject.SetActive(true);

			// Effect 
			if (_selectBaseItemID != 0 && !isEnoughValue)
				effect.gameObject.SetActive(true);
			else
				effect.gameObject.SetActive(false);


			// 기존 아이템 지우기
			Util.RemoveChild(_baseItemPosition, true);

			// 셋팅한 아이템 추가
			ItemCard itemcard = NGUITools.AddChild(_baseItemPosition.gameObject, cardPrefab).GetComponent<ItemCard>();

			// 리소스 데이터 셋팅
			Item item = new Item();
			// A one-count item of the selected ID is built only to show its card.
			item._designId = _selectBaseItemID;
			item._count = 1;
			item._isCondition = true;
			itemcard.setCard(item, BaseCard.CardType.Item_AlchemySelectItem);

			_amountLabel.text = String.Format(TableManager.String(106708), design != null ? design._productionItemValue : 1);

			UpdateTime();
		}
	}

	private void UpdateTime()
	{
		// These guards skip the update before InitPopup, while the gauge is hidden, or when no
		// item is selected.
		if (_timeGauge == null)
			return;

		if (_timeGauge.gameObject.activeInHierarchy == false)
			return;

		if (_selectBaseItemID == 0)
			return;

		Town town = Global.Instance.GetInventory().GetTownFacility(_facilityId);
		if (town == null)
			return;

		// The fuel count is written before the design lookup, so it updates even if no design is
		// found.
		_fuelLabel.text = String.Format("{0:N0}", town._value);

		DesignProduction design = TableManager.Instance.GetProduction((int)town._period);
		if (design == null)
			return;

		if (town._value < design._productionItemValue)
		{
			// When fuel is short, the gauge is empty and the label reads 0 of 0.
			_timeGauge.value = 0;
			_timeLabel.text = String.Format(TableManager.String(106710), 0, 0);
		}
		else
		{
			// Elapsed time is measured from town._time against the current UTC time plus 9 hours,
			// so town._time must be on that shifted clock.
			TimeSpan timeSpan = DateTime.UtcNow.AddHours(9) - town._time;
			DesignFacilityLevel facilityLevel = TableManager.Instance.GetFacilityLevel(town._facilityId, town._level);

			int currentTime = (int)timeSpan.TotalMinutes;
			// Both values are compared in minutes; the need is the first supply entry of the
			// facility level.
			int needTime = facilityLevel._supply[0];

			// Elapsed time is capped at the need: with a need of 60, 75 minutes shows 60/60 and a
			// full gauge, while 30 minutes gives 0.5.
			if (currentTime > needTime)
				currentTime = needTime;

			_timeGauge.value = currentTime / (float)needTime;
			_timeLabel.text = String.Format(TableManager.String(106710), currentTime, needTime);
		}
	}

	//--------------------------------------------------------------------------------------------
	// 이벤트 처리
	//--------------------------------------------------------------------------------------------
	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if (btn.gameObject.name.Equals("Demolish"))
		{
			// 철거 메시지
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 53555, OnDemolish);
		}
		else if (btn.gameObject.name.Equals("Upgrade"))
		{
			Town town = Global.Instance.GetInventory().GetTownFacility(_facilityId);
			// At or above the table's maximum level, a message is shown and no upgrade popup
			// opens.
			if (TableManager.Instance.GetFacilityMaxLevel(_facilityId) <= town._level)
			{
				InstanceMsg.Instance.AddMsg(53554, InstanceMsg.Position.Top);
				return;
			}

			PopupAlchemyUpgrade popup = PopupManager.Instance.Show<PopupAlchemyUpgrade>(PopupManager.PopupType.AlchemyUpgrade, Define.PopupAnimation.Open, true);
			// The upgrade popup is given the facility's slot, not its facility ID.
			popup.InitPopup(town._slot);
		}
		else if (btn.gameObject.name.Equals("SellectItemBtn") || btn.gameObject.name.Equals("ChangeItemBtn"))
		{
			PopupAlchemySelectItem popup = PopupManager.Instance.Show<PopupAlchemySelectItem>(PopupManager.PopupType.AlchemySelectItem, Define.PopupAnimation.Open, true);
			popup.InitPopup(_facilityId);
		}
		else if (btn.gameObject.name.Equals("FuelBtn"))
		{
			if (_selectBaseItemID == 0)
			{
				InstanceMsg.Instance.AddMsg(53723, InstanceMsg.Position.Top);
				return;
			}

			Town town = Global.Instance.GetInventory().GetTownFacility(_facilityId);
			// With no positive period, nothing opens and no message is shown.
			if (town != null && 0 < town._period)
			{
				PopupAlchemyFuel popup = PopupManager.Instance.Show<PopupAlchemyFuel>(PopupManager.PopupType.AlchemyFuel, Define.PopupAnimation.Open, true);
				popup.InitPopup(_facilityId);
			}
		}
	}

	public void OnDemolish(GameObject popupObj, UIButton btn)
	{
		if (btn.gameObject.name.Equals("Yes"))
		{
			Town town = Global.Instance.GetInventory().GetTownFacility(_facilityId);
			// With no town or an index of 0, no request is sent; the box is closed and the method
			// returns, so it is not closed twice.
			if (town == null || town._idx == 0)
			{
				MsgBox.Instance.Close(popupObj);
				return;
			}

			WWWDestoryFacility www							= WebConnector.Instance.Add<WWWDestoryFacility> ();
			www._inputParam._data._idx						= town._idx;
			www._inputParam._data._slot						= town._slot;
			www._inputParam._data._facilityId				= town._facilityId;
			www._inputParam._data._level					= town._level;
            www.Req();
		}

		// Reached after a sent request or for any button other than Yes.
		MsgBox.Instance.Close(popupObj);
	}
}
