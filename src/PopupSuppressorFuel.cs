/*
 * Lets the player move fuel items from a resource list into a fuel list for one world's
 * suppressor, then sends that fuel to the server. InitPopup works out how much material is still
 * needed. AddMaterial and RemoveMaterial move counts between _resourceViewList and _fuelList, and
 * each move redraws both grids. Recommended items count as _recommendItemValue material points
 * each; all other items count as one point. When Fuel is pressed, CheckRefundFuel trims any amount
 * above the needed maximum before the list is sent.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PopupSuppressorFuel : PopupBase
{
	/// <summary>
	/// 권장량 수치
	/// </summary>
	public static int _recommendItemValue = 5;

	World _world;
	DesignWorld _designWorld;
	DesignWorldType _designWorldType;
	SuppressorData _suppressorData;

	GameObject _prefabItemCard = null;

	UIGrid _resourceGrid = null;
	Dictionary<int, Item> _resourceViewList = new Dictionary<int, Item>();

	UILabel _amountLabel = null;
	UISlider _amountGauge = null;

	UILabel _suppressorCount = null;
	UIScrollView _fuelScrollView = null;
	UIGrid _fuelGrid = null;
	Dictionary<int, Item> _fuelList = new Dictionary<int, Item>();

	/// <summary>
	/// Material needed per suppressor unit. The other three fields below are derived from it in
	/// InitPopup and stay fixed afterwards.
	/// </summary>
	int _needSuppressorMaterial = 0;
	int _leftSuppressorCount = 0;
	int _leftSuppressorMaxMaterial = 0;
	int _leftSuppressorMaterial = 0;

	/// <summary>
	/// Must run before any button handler, because it sets every field and UI reference the other
	/// methods use.
	/// </summary>
	public void InitPopup(int worldID)
	{
		_recommendItemValue = int.Parse(TableManager.GameConfig("SUPPRESSOR_RECOMMENDMATERIALVALANCE"));
		_world = Global.Instance.GetInventory().GetWorld(worldID);
		_designWorld = _world.GetDesignWorld();
		_designWorldType = TableManager.Instance.GetWorldType(_designWorld._type);
		_suppressorData = Global.Instance.GetInventory().GetSuppressor(_world._suppressorIdx);
		_needSuppressorMaterial = Global.Instance.GetInventory().GetSuppressorOneTimeNeedMaterial(_world._worldId, _suppressorData._characterIdx);

		// 현재 진압대원 수
		_leftSuppressorCount = _suppressorData._stabilityPointLimit - _suppressorData._stabilityPoint;
		// 보급된 량
		if (_suppressorData._setMaterial > 0)
		{
			// Whole units already covered by stored material are taken off the remaining count,
			// and the remainder carries over. Example: need 10, limit minus point 5, setMaterial
			// 23 gives count 5-2=3 and leftover 3.
			_leftSuppressorCount -= _suppressorData._setMaterial / _needSuppressorMaterial;
			_leftSuppressorMaterial = _suppressorData._setMaterial % _needSuppressorMaterial;
		}
		// 보급 최대치
		_leftSuppressorMaxMaterial = (_needSuppressorMaterial * _leftSuppressorCount) - _leftSuppressorMaterial;

		UILabel label = null;
		Transform tr = null;
		tr = transform.Find("ResourceInfo");
		label = tr.Find("AreaLabel").GetComponent<UILabel>();
		label.text = string.Format(TableManager.String(106562), TableManager.String(_designWorldType._name));
		label = tr.Find("NeedLabel").GetComponent<UILabel>();
		label.text = string.Format(TableManager.String(106563), _needSuppressorMaterial);
		_prefabItemCard = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
		tr = tr.Find("ItemIconPosition");
		// Clears earlier children so that re-initialising does not stack a second recommended-item
		// card.
		Util.RemoveChild(tr);
		Item item = new Item();
		item._designId = _designWorld._recommendItem;
		item._count = 1;
		item._isCondition = true;
		ItemCard card = NGUITools.AddChild(tr.gameObject, _prefabItemCard).GetComponent<ItemCard>();
		card.setCard(item, BaseCard.CardType.Item_Normal);
		card.transform.Find("On").Find("StackLabel").gameObject.SetActive(false);

		_resourceGrid = transform.Find("ResourceList").Find("Grid").GetComponent<UIGrid>();
		_resourceViewList.Clear();
		List<DesignItem> itemList = TableManager.Instance.GetItemList();
		foreach (DesignItem designItem in itemList)
		{
			// Only design indices 51 through 61 inclusive are offered as fuel.
			if (designItem._index < 51 || designItem._index > 61)
				continue;

			Item inventoryItem = Global.Instance.GetInventory().GetItemFromItemId(designItem._index);
			// Items the player does not own are still listed with count 0, so they show as
			// prohibited cards.
			if (inventoryItem == null)
			{
				inventoryItem = new Item();
				inventoryItem._designId = designItem._index;
				inventoryItem._count = 0;
				inventoryItem._isCondition = true;
			}

			_resourceViewList.Add(inventoryItem._designId, inventoryItem.Copy());
		}
		UpdateResourceList();

		tr = transform.Find("Info");
		_fuelScrollView = tr.Find("ItemList").GetComponent<UIScrollView>();
		_fuelGrid = _fuelScrollView.transform.Find("Grid").GetComponent<UIGrid>();
		tr = tr.Find("TopLabel");
		label = tr.Find("RemainCountLabel").GetComponent<UILabel>();
		label.text = string.Format(TableManager.String(106566), _leftSuppressorCount);
		_amountLabel = tr.Find("AmountLabel").GetComponent<UILabel>();
		_amountGauge = tr.Find("Guage").GetComponent<UISlider>();
		_suppressorCount = tr.Find("CountLabel").GetComponent<UILabel>();

		UpdateInfo();
	}

	/// <summary>
	/// Rebuilds the whole resource grid from _resourceViewList. Each card routes clicks to
	/// SelectObject.
	/// </summary>
	public void UpdateResourceList()
	{
		Util.RemoveChild(_resourceGrid.transform);

		ItemCard card = null;
		foreach (Item item in _resourceViewList.Values)
		{
			card = NGUITools.AddChild(_resourceGrid.gameObject, _prefabItemCard).GetComponent<ItemCard>();
			// The card gets a fresh Item, so it does not hold the list entry itself.
			Item temp = new Item
			{
				_designId = item._designId,
				_count = item._count,
				_isCondition = true
			};
			card.setCard(temp, BaseCard.CardType.Item_Check_Condition);
			if (1 > temp._count)
			{
				card.setProhibition(true);
			}
			else
			{
				card.setProhibition(false);
			}
			SceneDirector.BuildButtonMessage(card.gameObject, this, "SelectObject");
		}

		_resourceGrid.Reposition();
	}

	/// <summary>
	/// 연료 아이템 선택 시
	/// </summary>
	/// <param name="btn"></param>
	void SelectObject(UIButton btn)
	{
		// 이미 권장량보다 조금 큰 상태로 더 추가되어서 채울 수 없는 상태
		long canAddMax = _leftSuppressorMaxMaterial - GetCurrentSumMaterial();
		if (0 >= canAddMax)
		{
			// 진압대원 충분합니다...
			InstanceMsg.Instance.AddMsg(53739, InstanceMsg.Position.Top, 1);
			return;
		}

		Item reourceItem = null;
		if (!_resourceViewList.TryGetValue(btn.gameObject.GetComponent<ItemCard>()._data._designId, out reourceItem))
			return;
		if (1 > reourceItem._count)
		{
			// 재료가 부족합니다
			InstanceMsg.Instance.AddMsg(106571, InstanceMsg.Position.Top, 1);
			return;
		}

		// 진압대원 추가에 권장 재료가 딱 떨어지지 않는다면 권장재료는 묻기진행
		if ((reourceItem._designId == _designWorld._recommendItem && _leftSuppressorMaxMaterial <= _recommendItemValue) || (1 == _leftSuppressorMaxMaterial))
			AddMaterial(reourceItem._designId, 1);
		else
		{	
			if (1 == reourceItem._count)
				AddMaterial(reourceItem._designId, 1);
			else
			{
				long addItemCount = reourceItem._count;
				// For recommended items the stock is converted to points so it can be compared
				// with canAddMax.
				long maxAddValue = (reourceItem._designId == _designWorld._recommendItem) ? reourceItem._count * _recommendItemValue : reourceItem._count;

				// 넣을 수 있는 최대값을 넘으면 줄인다
				if (maxAddValue > canAddMax)
				{
					long cut = maxAddValue - canAddMax;
					// 권장재료의 경우 재료로 나눈다
					if (reourceItem._designId == _designWorld._recommendItem)
					{
						// Integer division rounds the cut down, so the suggestion can overshoot by
						// less than one item's worth. Example: count 10, value 5, room 22 gives
						// cut 28/5=5, so 5 items worth 25 points. CheckRefundFuel trims such
						// excess on send.
						cut = cut / _recommendItemValue;
					}
					addItemCount -= cut;
				}
				PopupItemDivide popup = PopupManager.Instance.Show<PopupItemDivide>(PopupManager.PopupType.ItemDivide);
				// 아이템 분해의 경우 자동으로 보유량을 증감해서 여기서는 자동으로 된다...
				popup.InitPopupSuppressor(_designWorld._recommendItem, reourceItem, callbackItemDivide, addItemCount);
			}
		}
	}

	/// <summary>
	/// 팝업 확인 시 호출
	/// </summary>
	public void callbackItemDivide(Item resultData)
	{
		AddMaterial(resultData._designId, resultData._count);
	}

	/// <summary>
	/// 아래 인벤트리에서 가져온 진압연료를 보유량에서 연료 목록에 추가
	/// </summary>
	/// <param name="obj">Object.</param>
	public void AddMaterial(int itemID, long count)
	{
		Item resourceItem = null;
		if (!_resourceViewList.TryGetValue(itemID, out resourceItem))
			return;
		if (0 == count)
			return;

		/// 연료 리스트에 추가
		Item fuelItem = null;
		// 연료목록에 없으면 없는거로
		if (!_fuelList.TryGetValue(itemID, out fuelItem))
		{
			fuelItem = resourceItem.Copy();
			fuelItem._count = count;
			_fuelList.Add(fuelItem._designId, fuelItem);
		}
		else
			fuelItem._count += count;

		/// 보유량에서 삭제
		resourceItem._count -= count;
		// An emptied resource entry is removed, so its card disappears until RemoveMaterial adds
		// it back.
		if (resourceItem._count <= 0)
			_resourceViewList.Remove(itemID);

		UpdateResourceList();
		UpdateInfo();
	}

	/// <summary>
	/// 연료목록에서 지운걸보유량에 보내기
	/// </summary>
	/// <param name="obj">Object.</param>
	public void RemoveMaterial(int itemID)
	{
		Item fuelItem = null;
		if (!_fuelList.TryGetValue(itemID, out fuelItem))
			return;

		Item resourceItem = null;
		if (!_resourceViewList.TryGetValue(itemID, out resourceItem))
			_resourceViewList.Add(fuelItem._designId, fuelItem.Copy());
		else
			resourceItem._count += fuelItem._count;
		_fuelList.Remove(itemID);

		UpdateResourceList();
		UpdateInfo();
	}

	/// <summary>
	/// Refreshes the amount label, the gauge and the unit count, then rebuilds the fuel grid. Each
	/// fuel card routes clicks to RemoveObject.
	/// </summary>
	public void UpdateInfo()
	{
		int suppressorFuelSum = GetCurrentSumMaterial();
		_amountLabel.text = string.Format(TableManager.String(106568), suppressorFuelSum, _leftSuppressorMaxMaterial);
		_amountGauge.value = suppressorFuelSum / (float)_leftSuppressorMaxMaterial;

		int suppressorSum = 0;
		// 일정 수량이상 입력한 경우
		if (suppressorFuelSum > _leftSuppressorMaxMaterial)
			suppressorSum = (_leftSuppressorMaxMaterial + _leftSuppressorMaterial) / _needSuppressorMaterial;
		else
			suppressorSum = (suppressorFuelSum + _leftSuppressorMaterial) / _needSuppressorMaterial;
		_suppressorCount.text = string.Format(TableManager.String(106569), suppressorSum);

		Util.RemoveChild(_fuelGrid.transform);
		ItemCard card = null;
		foreach (Item item in _fuelList.Values)
		{
			card = NGUITools.AddChild(_fuelGrid.gameObject, _prefabItemCard).GetComponent<ItemCard>();
			Item temp = new Item
			{
				_designId = item._designId,
				_count = item._count,
				_isCondition = true
			};
			card.setCard(temp, BaseCard.CardType.Item_Normal);
			SceneDirector.BuildButtonMessage(card.gameObject, this, "RemoveObject");
		}
		_fuelGrid.Reposition();
		_fuelScrollView.ResetPosition();
	}

	void RemoveObject(UIButton btn)
	{
		ItemCard ItemCard = btn.gameObject.GetComponent<ItemCard>();
		if (ItemCard == null)
			return;
		RemoveMaterial(ItemCard._data._designId);
	}

	/// <summary>
	/// Point total of the fuel list. Each recommended item counts _recommendItemValue and every
	/// other item counts 1. The long sum is cast to int.
	/// </summary>
	int GetCurrentSumMaterial()
	{
		long suppressorFuelSum = 0;
		foreach (Item item in _fuelList.Values)
		{
			if (item._designId == _designWorld._recommendItem)
				suppressorFuelSum += item._count * _recommendItemValue;
			else
				suppressorFuelSum += item._count;
		}

		return (int)suppressorFuelSum;
	}
	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close(this.gameObject);
		}
		else if (btn.gameObject.name.Equals("Back"))
		{
			PopupManager.Instance.Close(this.gameObject);
		}
		else if (btn.gameObject.name.Equals("Fuel"))
		{
			// With an empty list the popup just closes and no request is made.
			if (0 < _fuelList.Count)
			{
				/// 최대치 넘긴경우 환불을 체크
				CheckRefundFuel();

				WWWAddFuelSuppressor wwwAddFuelSuppressor = WebConnector.Instance.Add<WWWAddFuelSuppressor>();
				wwwAddFuelSuppressor._inputParam._idx = _suppressorData._idx;
				wwwAddFuelSuppressor._inputParam._suppressorId = _suppressorData._suppressorId;
				wwwAddFuelSuppressor._inputParam._listData.AddRange(_fuelList.Values);
				wwwAddFuelSuppressor.Req();
			}

			PopupManager.Instance.Close(this.gameObject);
		}
	}

	/// <summary>
	/// 최대 필요량 수치를 넘을 경우 넘어가는 수치 환불
	/// </summary>
	void CheckRefundFuel()
	{
		int suppressorFuelSum = GetCurrentSumMaterial();
		int useMaterial = 0;
		int refundMaterial = 0;
		Dictionary<int, Item> refundList = new Dictionary<int, Item>();
		if (suppressorFuelSum > _leftSuppressorMaxMaterial)
		{
			int refundValue = suppressorFuelSum - _leftSuppressorMaxMaterial;

			// A separate list is iterated, so removing emptied entries from _fuelList inside the
			// loop is allowed.
			List<Item> sortList = new List<Item>();
			sortList.AddRange(_fuelList.Values);
			sortList.Reverse();
			foreach(Item item in sortList)
			{
				if (0 >= refundValue)
					break;

				int t_fuelValue = (int)item._count;
				for (int i = 0; t_fuelValue > i; ++i)
				{
					if (0 >= refundValue)
						break;
						
					if (item._designId == _designWorld._recommendItem)
					{
						// A recommended unit worth more than the remaining excess is kept, and
						// refunding stops entirely. Example: excess 7 with a trailing normal stack
						// of 3 refunds 3, then a recommended unit worth 5 exceeds the remaining 4,
						// so 4 points stay over.
						if (_recommendItemValue > refundValue)
						{
							refundValue = 0;
							break;
						}
						refundValue -= _recommendItemValue;
						refundMaterial += _recommendItemValue;
					}
					else
					{
						refundValue -= 1;
						refundMaterial += 1;
					}
					item._count--;
					Item refundItem = null;
					if (!refundList.TryGetValue(item._designId, out refundItem))
					{
						refundItem = new Item();
						refundItem._designId = item._designId;
						refundItem._count = 0;
						refundItem._isCondition = true;
						refundList.Add(refundItem._designId, refundItem);
					}
					refundItem._count += 1;

					if (item._count <= 0)
						_fuelList.Remove(item._designId);
				}
			}

		}

		// 환불 목록이 있으면 표시
		if (0 < refundList.Count)
		{
			// Points actually sent, shown next to the total and the refunded points.
			useMaterial = suppressorFuelSum - refundMaterial;
			PopupSuppressorFuelRefund popup = PopupManager.Instance.Show<PopupSuppressorFuelRefund>(PopupManager.PopupType.SuppressorFuelRefund);
			popup.InitPopup(suppressorFuelSum, useMaterial, refundMaterial, refundList);
		}
	}
}
