/*
 * Builds a town settlement report popup from a single ReportTownParamOutput response. InitPopup
 * fills all four tab pages at once: the season header, the summary page with gold cards and item
 * totals merged across dungeons, the facility profit graph, the per-dungeon item rows and the
 * special-facility rewards. It also sets the inventory-full warning and reports special-facility
 * gold to UnionManager. Afterwards, UpdateTab only toggles which prebuilt page is visible, and
 * Message routes button clicks to closing, the inventory popup or a tab switch. InitPopup must run
 * before UpdateTab or Message, because it looks up the tab roots.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PopupReport : PopupBase
{
	/// <summary>
	/// For none, UpdateTab hides every page and shows every Off sprite.
	/// </summary>
	public enum eTab
	{
		none = 0,
		all,
		town,
		dungeon,
		specialFacility,
	}

	/// <summary>
	/// Stored for the popup's lifetime, but only InitPopup reads it.
	/// </summary>
	ReportTownParamOutput _response;
	eTab _tab;

	private Transform _formAllTab = null;
	private Transform _formTownTab = null;
	private Transform _formDungeonTab = null;
	private Transform _formSpecialFacilityTab = null;

	/// <summary>
	/// A single drop tooltip is shared by all report item cards.
	/// </summary>
	private ItemCardDropToolTip _itemDropToolTip = null;

	public void InitPopup(ReportTownParamOutput response, eTab tab = eTab.all)
	{
		_response = response;
		
		_itemDropToolTip = this.gameObject.AddComponent<ItemCardDropToolTip>();
		// The panel depth plus 5 is added to the tooltip's existing depth, so the tooltip draws
		// above this popup.
		_itemDropToolTip._panelDepth += gameObject.GetComponent<UIPanel>().depth + 5;

		// 마을 정산 기간 세팅
		DesignScheduleSeason prvSeason = TableManager.Instance.GetDesignSeason(_response._cycle);
		// _response._cycle and _month/_turn describe the start of the period, and _response._data
		// gives the end.
		DesignScheduleSeason curSeason = TableManager.Instance.GetDesignSeason(_response._data._cycle);
		Transform prvSchedule = transform.Find("Season").Find("Start");
		UISprite prvIcon = prvSchedule.GetComponent<UISprite>();
		prvIcon.atlas = ResManager.GetAtlas(prvSeason._iconFolder, prvSeason._iconAtlas);
		prvIcon.spriteName = prvSeason._icon;
		UILabel prvLabel = prvSchedule.Find("Label").GetComponent<UILabel>();
		// The label's prefab text is the format template, filled with the season name, month and
		// turn.
		prvLabel.text = string.Format(prvLabel.text, TableManager.String(prvSeason._name), _response._month, _response._turn);
		Transform curSchedule = transform.Find("Season").Find("End");
		UISprite curIcon = curSchedule.GetComponent<UISprite>();
		curIcon.atlas = ResManager.GetAtlas(curSeason._iconFolder, curSeason._iconAtlas);
		curIcon.spriteName = curSeason._icon;
		UILabel curLabel = curSchedule.Find("Label").GetComponent<UILabel>();
		curLabel.text = string.Format(curLabel.text, TableManager.String(curSeason._name), _response._data._month, _response._data._turn);

		_formAllTab = transform.Find("AllRoot");
		_formTownTab = transform.Find("VillageDetailRoot");
		_formDungeonTab = transform.Find("DungeonDetailRoot");
		_formSpecialFacilityTab = transform.Find("SpecialFacilityRoot");

		// ItemCard 프리팹
		GameObject cardPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
		
		// 경제 정보 페이지
		Transform goldCard = _formAllTab.Find("GoldProfit");

		GameObject card = NGUITools.AddChild(goldCard.Find("ItemCard").gameObject, cardPrefab);
		ItemCard itemCard = card.GetComponent<ItemCard>();
		Item item = new Item();
		item._designId = 1;
		// The base card shows the total money minus the event bonus, so the two cards add up to
		// _getMoney. For example, 1200 with a 200 bonus shows 1000 and 200.
		item._count = _response._getMoney - response._getEventBonusMoney;
		item._isCondition = true;
		itemCard.setCard(item, BaseCard.CardType.Item_Normal);

		// The bonus card appears only for a positive bonus and uses the HotTime card style.
		if (0 < response._getEventBonusMoney)
		{
			goldCard.Find("BonusItemCard").gameObject.SetActive(true);
			card = NGUITools.AddChild(goldCard.Find("BonusItemCard").gameObject, cardPrefab);
			itemCard = card.GetComponent<ItemCard>();
			Item bonusItem = new Item();
			bonusItem._designId = 1;
			bonusItem._count = response._getEventBonusMoney;
			bonusItem._isCondition = true;
			itemCard.setCard(bonusItem, BaseCard.CardType.Item_HotTime);
		}

		UILabel label = goldCard.Find("Income").Find("NowProfit").GetComponent<UILabel>();
		// Average income per turn as a float, for example 1200 / 4 turns = 300. The bonus is
		// included here.
		label.text = string.Format(label.text, (_response._getMoney / (float)_response._calcTurn));

		// 경제 정보 - 아이템 리스트
		Dictionary<int, int> itemCounts = new Dictionary<int, int>();

		// Each dungeon's item list is sorted in place, so the dungeon tab built below shows the
		// same order.
		foreach (DungeonReportTownPramOutPutData data in _response._dungeonList)
		{
			//정렬
			data._itemList.Sort(delegate(ItemReportTownPramOutPutData first, ItemReportTownPramOutPutData next)
			{
				DesignItem firstItem = TableManager.Instance.GetDesignItem(first._designId);
				DesignItem nextItem = TableManager.Instance.GetDesignItem(next._designId);
				// Comparing next against first gives a descending order: higher grade first, then
				// higher design index.
				int result = nextItem._grade.CompareTo(firstItem._grade);
				if (result == 0)
				{
					result = nextItem._index.CompareTo(firstItem._index);
				}
				return result;
			}
			);
			
			foreach (ItemReportTownPramOutPutData itemData in data._itemList)
			{
				// Counts are merged per design id across dungeons. For example, 3 of an item in
				// one dungeon and 2 in another make one card of 5. Removing and re-adding the key
				// overwrites the total.
				int count = 0;
				if (itemCounts.ContainsKey(itemData._designId))
				{
					itemCounts.TryGetValue(itemData._designId, out count);
					itemCounts.Remove(itemData._designId);
				}

				count = count + (int)itemData._count;
				itemCounts.Add(itemData._designId, count);
			}
		}

		//정렬
		List<KeyValuePair<int, int>> sortedItemCounts = new List<KeyValuePair<int, int>>(itemCounts);
		sortedItemCounts.Sort(delegate(KeyValuePair<int, int> first, KeyValuePair<int, int> next)
		{
			DesignItem firstItem = TableManager.Instance.GetDesignItem(first.Key);
			DesignItem nextItem = TableManager.Instance.GetDesignItem(next.Key);
			int result = nextItem._grade.CompareTo(firstItem._grade);
			if (result == 0)
			{
				result = nextItem._index.CompareTo(firstItem._index);
			}
			return result;
		}
		);


		// UI 표시
		UIScrollView scrollView = _formAllTab.Find("DungeonProfit").Find("ItemList").GetComponent<UIScrollView>();
		UIGrid grid = scrollView.transform.Find("Grid").GetComponent<UIGrid>();
		foreach (KeyValuePair<int, int> itemInfo in sortedItemCounts)
		{
			card = NGUITools.AddChild(grid.gameObject, cardPrefab);
			itemCard = card.GetComponent<ItemCard>();
			item = new Item();
			item._designId = itemInfo.Key;
			item._count = itemInfo.Value;
			item._isCondition = true;
			itemCard.setCard(item, BaseCard.CardType.Item_Report, false, _itemDropToolTip);
		}

		// NoGain is shown only when no dungeon produced any items.
		if (1 > sortedItemCounts.Count)
		{
			_formAllTab.Find("DungeonProfit").Find("NoGain").gameObject.SetActive(true);
		}
		else
		{
			_formAllTab.Find("DungeonProfit").Find("NoGain").gameObject.SetActive(false);
		}
		
		grid.enabled = true;
		scrollView.ResetPosition();
		// Scrolling is turned on only at 17 or more cards. Below that, the scroll view is disabled
		// after its position is reset.
		if (17 > sortedItemCounts.Count)
		{
			scrollView.enabled = false;
		}
		else
		{
			scrollView.enabled = true;
		}


		// 마을 세부 보고
		// 1.30 보정
		int maxValue = 0;
		Dictionary<int, FacilityReportTownPramOutPutData> allFacilityList = new Dictionary<int, FacilityReportTownPramOutPutData>();
		foreach (FacilityReportTownPramOutPutData temp in _response._facilityList)
		{
			maxValue = Math.Max(maxValue, temp._profit);
			// Dictionary.Add throws if two facilities share the same _index.
			allFacilityList.Add(temp._index, temp);
		}
		// The largest profit is scaled by 1.3 to serve as the bar maximum. For example, a top
		// profit of 1000 gives 1300, so the tallest bar fills 1000/1300 ≈ 0.77.
		maxValue = (int)(maxValue * 1.3);

		GameObject graphPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_ReportFacilityGraph");
		scrollView = _formTownTab.Find("ScrollView").GetComponent<UIScrollView>();
		grid = scrollView.transform.Find("Grid").GetComponent<UIGrid>();
		foreach (KeyValuePair<int, FacilityReportTownPramOutPutData> data in allFacilityList)
		{
			DesignFacility fc = TableManager.Instance.GetFacility(data.Value._index);

			//주민 건물은 스킵
			if (fc._type != 1)
				continue;

			// Only facilities whose type is 1 get a graph row.
			FacilityReportTownPramOutPutData facilityResponse = data.Value;
			Transform areaTr = NGUITools.AddChild(grid.gameObject, graphPrefab).transform;
			label = areaTr.Find("Name").GetComponent<UILabel>();
			label.text = TableManager.String(fc._name);
			label = areaTr.Find("Point").Find("Label").GetComponent<UILabel>();
			//제조 건물일 경우 획득재화로 표시 함
			label.text = null == facilityResponse ? "0" : string.Format("{0}", facilityResponse._profit / fc._getMoney);
			UISprite areaIconSpr = areaTr.Find("Icon").GetComponent<UISprite>();
			areaIconSpr.atlas = ResManager.GetAtlas(fc._folder, fc._atlas);
			areaIconSpr.spriteName = fc._image;
			UISlider slider = areaTr.Find("Graph").GetComponent<UISlider>();
			slider.value = null == facilityResponse ? 0.0f : facilityResponse._profit / (float)maxValue;
			label = areaTr.Find("Graph").Find("Label").GetComponent<UILabel>();
			label.text = null == facilityResponse ? "0" : string.Format("{0}", facilityResponse._profit);
		}
		grid.enabled = true;
		scrollView.ResetPosition();
		// 스크롤 바운드 체크(개수)
		if (8 > allFacilityList.Count)
		{
			scrollView.enabled = false;
		}
		else
		{
			scrollView.enabled = true;
		}



		// 던전 세부 보고
		GameObject prefab = ResManager.GetObject("Prefab/Object/", "Prefab_DungeonDetail");
		scrollView = _formDungeonTab.Find("DungeonProfit").Find("ScrollView").GetComponent<UIScrollView>();
		grid = scrollView.transform.Find("Grid").GetComponent<UIGrid>();
		// One row per dungeon, filled with its items in the order sorted above.
		foreach (DungeonReportTownPramOutPutData data in _response._dungeonList)
		{
			DesignDungeon dungeon = TableManager.Instance.GetDungeon(data._data._dungeonId);
			GameObject dungeonRow = NGUITools.AddChild(grid.gameObject, prefab);
			label = dungeonRow.transform.Find("DungeonName").GetComponent<UILabel>();
			label.text = TableManager.String(dungeon._name);

			Transform issueItemGrid = dungeonRow.transform.Find("ItemSet");

			foreach (ItemReportTownPramOutPutData itemData in data._itemList)
			{
				card = NGUITools.AddChild(issueItemGrid.gameObject, cardPrefab);
				itemCard = card.GetComponent<ItemCard>();
				item = new Item();
				item._designId = itemData._designId;
				item._count = itemData._count;
				item._isCondition = true;
				itemCard.setCard(item, BaseCard.CardType.Item_Report, false, _itemDropToolTip);
			}
		}
		grid.enabled = true;
		scrollView.ResetPosition();
		// 스크롤 바운드 체크(개수)
		if (2 > _response._dungeonList.Count)
		{
			scrollView.enabled = false;
		}
		else
		{
			scrollView.enabled = true;
		}


		// 특수시설 리스트
		GameObject specialFacilityItemPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_ReportSpecialFacilityItem");
		scrollView = _formSpecialFacilityTab.Find("ScrollView").GetComponent<UIScrollView>();
		grid = scrollView.transform.Find("Grid").GetComponent<UIGrid>();
		long getGold = 0;
		foreach (FacilitySpecialReportTownPramOutPutData facilityData in _response._rewardFacilitySpecialList)
		{
			// A facility is skipped when the inventory returns an index of 0 or below, or when it
			// has no design row.
			Town facility = Global.Instance.GetInventory().GetTownFacility(facilityData._facilityId);

			if (facility._idx <= 0)
				continue;

			DesignFacility designData = facility.GetDesignFacility();

			if (designData == null)
				continue;

			GameObject facilityRow = NGUITools.AddChild(grid.gameObject, specialFacilityItemPrefab);
			// The row is named after the facility's design index.
			facilityRow.name = designData._index.ToString();
			label = facilityRow.transform.Find("Label").GetComponent<UILabel>();
			label.text = TableManager.String(designData._name);

			Item rewardItem = new Item();
			rewardItem._designId = facilityData._rewardId;
			rewardItem._count = facilityData._rewardCount;
			rewardItem._isCondition = true;

			itemCard = NGUITools.AddChild(facilityRow.transform.Find("ItemCardPosition").gameObject, cardPrefab).GetComponent<ItemCard>();
			itemCard.setCard(rewardItem, BaseCard.CardType.Item_Normal);

			// Only rewards with design id 1 are added to the gold total.
			if (facilityData._rewardId == 1)
			{
				getGold += facilityData._rewardCount;
			}
		}

		// 특수시설 제조 완료 미션 카운트
		UnionManager.Instance.SendProgress(DesignUnion.Condition.Get_Gold_FacilitySpecial, 0, getGold, false);

		// The rows are laid out now so that ResetPosition works with their final positions.
		grid.Reposition();
		// 재설정
		scrollView.ResetPosition();
		// 스크롤 바운드 체크(개수)
		if (2 > _response._rewardFacilitySpecialList.Count)
		{
			scrollView.enabled = false;
		}
		else
		{
			scrollView.enabled = true;
		}

		int inventoryMax = Global.Instance._GameData.getItemInventoryMax();
		int inventoryCount = Global.Instance._GameData._inventory.GetItemCount();

		// 경고 처리
		if (inventoryMax <= inventoryCount)
		{
			label = transform.Find("Warning").Find("Label").GetComponent<UILabel>();
			label.text = string.Format(label.text, inventoryCount, inventoryMax);
			transform.Find("Warning").gameObject.SetActive(true);
		}
		else
		{
			transform.Find("Warning").gameObject.SetActive(false);
		}

		UpdateTab(tab);

		SoundManager.Instance.PlaySE(Sound.SE___UI_Report);
	}

	public void UpdateTab(eTab tab)
	{
		// Each page and its On and Off sprites follow a single comparison, so for any tab other
		// than none exactly one page and one On sprite are visible.
		_tab = tab;
		_formAllTab.gameObject.SetActive(_tab == eTab.all ? true : false);
		transform.Find("AllBtn").Find("On").gameObject.SetActive(_tab == eTab.all ? true : false);
		transform.Find("AllBtn").Find("Off").gameObject.SetActive(_tab == eTab.all ? false : true);

		_formTownTab.gameObject.SetActive(_tab == eTab.town ? true : false);
		transform.Find("VillageDetailBtn").Find("On").gameObject.SetActive(_tab == eTab.town ? true : false);
		transform.Find("VillageDetailBtn").Find("Off").gameObject.SetActive(_tab == eTab.town ? false : true);

		_formDungeonTab.gameObject.SetActive(_tab == eTab.dungeon ? true : false);
		transform.Find("DugeonDetailBtn").Find("On").gameObject.SetActive(_tab == eTab.dungeon ? true : false);
		transform.Find("DugeonDetailBtn").Find("Off").gameObject.SetActive(_tab == eTab.dungeon ? false : true);

		_formSpecialFacilityTab.gameObject.SetActive(_tab == eTab.specialFacility ? true : false);
		transform.Find("SpecialFacilityBtn").Find("On").gameObject.SetActive(_tab == eTab.specialFacility ? true : false);
		transform.Find("SpecialFacilityBtn").Find("Off").gameObject.SetActive(_tab == eTab.specialFacility ? false : true);
	}

	public override void Message(UIButton btn)
	{
		// Close and OK both close the popup with the Close animation.
		if (btn.gameObject.name.Equals("Close") ||
			btn.gameObject.name.Equals("OK"))
		{
			PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
		}
		else if (btn.gameObject.name.Equals("GoInvenBtn"))
		{
			// The item info popup opens on top, and the report stays open underneath.
			PopupItemInfo popup = PopupManager.Instance.Show<PopupItemInfo>(PopupManager.PopupType.ItemInfo, Define.PopupAnimation.Open, true);
			popup.InitPopup(false);
		}
		else if (btn.transform.parent.name.Equals("AllBtn"))
		{
			UpdateTab(eTab.all);
		}
		else if (btn.transform.parent.name.Equals("VillageDetailBtn"))
		{
			UpdateTab(eTab.town);
		}
		else if (btn.transform.parent.name.Equals("DugeonDetailBtn"))
		{
			UpdateTab(eTab.dungeon);
		}
		else if (btn.transform.parent.name.Equals("SpecialFacilityBtn"))
		{
			UpdateTab(eTab.specialFacility);
		}
	}
}
