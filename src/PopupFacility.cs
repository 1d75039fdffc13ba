/*
 * Shows a popup for one town facility. It lists the facility's production recipes as item cards,
 * shows the details of the selected recipe, and sends production, demolish or upgrade actions to
 * the server. InitPopup must run first: it caches the child objects, labels and consume-check
 * component that UpdateInformation, UpdateMoneyInfo and Message depend on. The selection is kept
 * in _selectedId, a production index. initProduction sets it to the first recipe when it is empty,
 * and SelectItem changes it by parsing the clicked card's name. Recipes that consume equipment go
 * through CheckEquipMaterialItem and SelectMaterialItem, which reopen the selection popup until
 * nothing is pending and then send the request.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class PopupFacility : PopupBase {

	Transform _infoOn;
	Transform _infoOff;

	int _facilityId;
	/// <summary>
	/// _selectedId is a DesignProduction index, and 0 means nothing is selected. _selectedItemId is
	/// the design id of the item that recipe produces, and UpdateInformation refreshes it.
	/// </summary>
	int _selectedId;
	int _selectedItemId;
	/// <summary>
	/// Maps a production index to its list card so the selection highlight can be toggled.
	/// initProduction rebuilds it.
	/// </summary>
	Dictionary<int, ItemCard> _cardList = new Dictionary<int, ItemCard>();
	/// <summary>
	/// The single card instance in the detail panel; it is destroyed before each replacement.
	/// </summary>
	GameObject _selectedCard;

	/// <summary>
	/// Set by UpdateInformation when the selected recipe needs an industry the player has not
	/// enabled. It blocks MakeItemBtn.
	/// </summary>
	bool _checkIndustry;

	CheckConsumeFacility _checkConsumeScript;

	GameObject _makeBtn;
	GameObject _notMakeBtn;

	// 현황 표시.

	UILabel _moneyLabel;
	UILabel _cashLabel;
	UILabel _essenceLabel;

	public void InitPopup(int facilityId, int selectedId = 0) {

		_facilityId = facilityId;

		_makeBtn = transform.Find("MakeItemBtn").gameObject;
		_notMakeBtn = transform.Find("NotEnoughLVBtn").gameObject;

		// 디자인 정보 가지고 오기
		DesignFacility design = TableManager.Instance.GetFacility(_facilityId);

		if (design._canDemolish)
		{
			transform.Find("Demolish").gameObject.SetActive(true);
		}
		else
		{
			transform.Find("Demolish").gameObject.SetActive(false);
		}

		// 제작 목록 정보 가지고 오기.
		List<DesignProduction> productions = TableManager.Instance.GetProductionByType(design._productionType);

		// 현재 시설 정보 가지고 오기
		Town townFacility = Global.Instance.GetInventory().GetTownFacility (_facilityId);

		UILabel infoLabel = transform.Find("Title").Find ("Label").GetComponent<UILabel> ();
		infoLabel.text = TableManager.String(design._name);

		// 상단 아이콘
		UISprite _sprite = transform.Find ("TopInfo").Find ("FacilityIcon").GetComponent<UISprite> ();
		_sprite.atlas		= ResManager.GetAtlas (design._folder, design._atlas);
		_sprite.spriteName	= design._image;

		infoLabel = transform.Find("TopInfo").Find("FacilityIcon").Find("Label").GetComponent<UILabel>();
		infoLabel.text = TableManager.String(design._name);

		// This is cached here because UpdateInformation calls _checkConsumeScript.init, so it must
		// be set before UpdateInformation runs below.
		_checkConsumeScript = transform.Find("Infomation").Find("On").Find("Resource").Find("ConsumeCondition").GetComponent<CheckConsumeFacility>();

		infoLabel = transform.Find("TopInfo").Find ("Level").Find ("Label").GetComponent<UILabel> ();
		infoLabel.text = string.Format ("{0}", townFacility._level);

		if (0 < selectedId) {
			foreach (DesignProduction productItem in productions) {
				if (productItem._productionItem == selectedId) {
					_selectedId = productItem._index;
					break;
				}
			}
		}

		// 생산 아이템 리스트 주기.
		initProduction (productions, townFacility);

		// _infoOn and _infoOff must be assigned before UpdateInformation, and the labels below
		// before UpdateMoneyInfo, or those calls hit null references.
		_infoOn = transform.Find ("Infomation").Find ("On");
		_infoOff = transform.Find ("Infomation").Find ("Off");
		UpdateInformation ();

		_moneyLabel = transform.Find("Money").Find("Count").GetComponent<UILabel>();
		_cashLabel = transform.Find("Cash").Find("Count").GetComponent<UILabel>();
		_essenceLabel = transform.Find("Essence").Find("Count").GetComponent<UILabel>();

		UpdateMoneyInfo();
	}

	public void UpdateMoneyInfo()
	{
		_moneyLabel.text = string.Format("{0:N0}", Global.Instance._GameData._gold);
		// The cash label shows regular cash plus event cash. N0 adds group separators, for example
		// 1234567 becomes "1,234,567" (the separator depends on culture).
		_cashLabel.text = string.Format("{0:N0}", Global.Instance._GameData._cash + Global.Instance._GameData._eventCash);
		_essenceLabel.text = string.Format("{0:N0}", Global.Instance._GameData._currency.GetCurrency(Currency.eCurrency.essence5));
	}

	/// <summary>
	/// Rebuilds the list because each card's level lock depends on townFacility._level. _selectedId
	/// is nonzero by now, so initProduction leaves the current selection in place.
	/// </summary>
	public void OnFacilityLevelUp()
	{
		// 디자인 정보 가지고 오기
		DesignFacility design = TableManager.Instance.GetFacility(_facilityId);

		// 제작 목록 정보 가지고 오기.
		List<DesignProduction> productions = TableManager.Instance.GetProductionByType(design._productionType);

		// 현재 시설 정보 가지고 오기
		Town townFacility = Global.Instance.GetInventory().GetTownFacility (_facilityId);

		UILabel infoLabel = transform.Find("TopInfo").Find ("Level").Find ("Label").GetComponent<UILabel> ();
		infoLabel.text = string.Format ("{0}", townFacility._level);

		initProduction(productions, townFacility);

		UpdateInformation();
	}

	/// <summary>
	/// Each card's GameObject is named with its production index, which is what SelectItem parses
	/// back. Old grid children are removed first so repeated calls don't stack cards.
	/// </summary>
	void initProduction(List<DesignProduction> list, Town townFacility) {

		_cardList.Clear ();

		GameObject obj = ResManager.GetObject ("Prefab/Object/", "Prefab_ItemCard");

		UIScrollView scrollView = transform.Find ("ItemList").Find ("ScrollView").GetComponent<UIScrollView>();
		UIGrid	grid = scrollView.transform.Find("Grid").GetComponent<UIGrid>();

		Util.RemoveChild(grid.transform, true);

		foreach (DesignProduction design in list) {
			GameObject instantItem = NGUITools.AddChild (grid.gameObject, obj);
			instantItem.name = string.Format("{0}", design._index);

			ItemCard card = instantItem.GetComponent<ItemCard> ();

			// 카드 리스트에 담아두기.
			if (!_cardList.ContainsKey(design._index)) {
				_cardList.Add (design._index, card);
			}

			Item item = new Item ();
			item._designId = design._productionItem;
			item._count = 1;
			item._isCondition = true;
			card.setCard (item, BaseCard.CardType.Item_Facility);

			// 시설 레벨업 추가.
			if (townFacility._level < design._level) {
				card.setFacilityLevel (design._level);
			} else {
				card.setFacilityLevel (-1);
			}

			SceneDirector.BuildButtonMessage (instantItem, this, "SelectItem");

			// Defaults to the first recipe. With an empty list the value stays 0, and
			// UpdateInformation then shows the Off panel.
			if (_selectedId == 0) {
				_selectedId = design._index;
			}
		}

		// The grid is laid out again only after all cards are added, and the scroll view returns
		// to its start.
		grid.Reposition ();
		scrollView.ResetPosition ();
	}

	/// <summary>
	/// Fills the detail panel from the selected recipe, sets _checkIndustry, re-initialises the
	/// consume check, highlights the list card and swaps the make buttons by facility level.
	/// </summary>
	public void UpdateInformation()
	{
		if (_selectedId == 0) {
			_selectedItemId = 0;
			_infoOn.gameObject.SetActive (false);
			_infoOff.gameObject.SetActive (true);
			return;
		}

		DesignProduction selected = TableManager.Instance.GetProduction (_selectedId);
		_selectedItemId = selected._productionItem;

		// 디자인 정보 가지고 오기
		DesignItem design = TableManager.Instance.GetDesignItem (selected._productionItem);
		DesignItemGrade grade = TableManager.Instance.GetDesignItemGrade (design._grade);
		DesignItemType type = TableManager.Instance.GetDesignItemType (design._type, design._detailType);

		UILabel infoLabel;
		infoLabel = _infoOn.Find ("Name").Find ("Label").GetComponent<UILabel> ();
		infoLabel.text = string.Format ("{0}", TableManager.String (design._name));

		GameObject obj = ResManager.GetObject ("Prefab/Object/", "Prefab_ItemCard");

		// 카드 정리
		Transform instantList = _infoOn.Find ("ItemInfo").Find("ItemCard");
		// Destroy takes effect at the end of the frame, but the reference is replaced at once, so
		// only one detail card is ever tracked.
		if (null != _selectedCard) {
			Destroy(_selectedCard);
		}

		GameObject instantItem = NGUITools.AddChild (instantList.gameObject, obj);
		_selectedCard = instantItem;
		instantItem.name = string.Format ("{0}", _selectedId);

		// 카드에 정보 넣기.

		ItemCard card = instantItem.GetComponent<ItemCard> ();

		Item item = new Item ();
		item._designId = selected._productionItem;
		item._count = 1;
		item._isCondition = true;
		card.setCard (item, BaseCard.CardType.Item_Normal);

		infoLabel = _infoOn.Find ("ItemInfo").Find ("Type").GetComponent<UILabel> ();
		infoLabel.text = string.Format ("{0}", TableManager.String( grade._name ));

		infoLabel = _infoOn.Find ("ItemInfo").Find ("Info1").GetComponent<UILabel> ();
		infoLabel.text = string.Format ("{0}", TableManager.String( type._mainLanguageId ));

		infoLabel = _infoOn.Find ("ItemInfo").Find ("Info2").GetComponent<UILabel> ();
		infoLabel.text = string.Format ("{0}", TableManager.String( type._subLanguageId ));

		infoLabel = _infoOn.Find ("ItemInfo").Find ("Info3").GetComponent<UILabel> ();
		// Table string 52605 is used as a format pattern, and its {0} receives how many of the
		// produced item the inventory holds.
		infoLabel.text = string.Format ("{0}", string.Format(TableManager.String(52605), Global.Instance.GetInventory().GetItemCount(selected._productionItem)));

		GameObject sellInfo = _infoOn.Find ("ItemInfo").Find ("SellInfo").gameObject;
		GameObject actionInfo = _infoOn.Find ("ItemInfo").Find ("ActionInfo").gameObject;

		// The sell-info marker is shown only when the item's sale price is 0.
		if (design._salePrice == 0) {
			sellInfo.SetActive (true);
		} else {
			sellInfo.SetActive (false);
		}

		infoLabel = actionInfo.GetComponent<UILabel> ();

		// 0 hides the auction label, and 1, 2 and 3 each pick a text. Any other value shows the
		// label with its text left unchanged.
		if (design._banAuction == 0) {
			actionInfo.SetActive (false);
		} else {
			actionInfo.SetActive (true);

			if (design._banAuction == 1) {
				infoLabel.text = TableManager.String (52555);
			}
			else if (design._banAuction == 2) {
				infoLabel.text = TableManager.String (52607);
			}
			else if (design._banAuction == 3) {
				infoLabel.text = TableManager.String (52608);
			}
		}

		infoLabel = _infoOn.Find ("Description").Find ("Desc").GetComponent<UILabel> ();
		infoLabel.text = TableManager.Instance.GetEquipAbilityLanguage(design);

		Transform condition = _infoOn.Find ("Condition");

		// When a required industry is missing or disabled, its name is drawn red with NGUI's
		// [ff0000]...[-] colour tags.
		if (0 < selected._needIndustry) {
			condition.gameObject.SetActive (true);

			infoLabel = condition.Find ("Label").GetComponent<UILabel> ();

			Industry industry = Global.Instance.GetInventory().GetIndustry(selected._needIndustry);
			DesignIndustry beforeDesign = TableManager.Instance.getIndustry(selected._needIndustry);
			if (null != industry && industry._isEnable) {
				infoLabel.text = TableManager.String(beforeDesign._name);
				_checkIndustry = false;
			} else {
				infoLabel.text = string.Format("[ff0000]{0}[-]", TableManager.String(beforeDesign._name));
				_checkIndustry = true;
			}
		} else {
			_checkIndustry = false;
			condition.gameObject.SetActive (false);
		}

		// Re-initialised for every selection so that check() in Message tests the current recipe's
		// costs.
		_checkConsumeScript.init (selected, this);

		_infoOn.gameObject.SetActive (true);
		_infoOff.gameObject.SetActive (false);

		if (_cardList.ContainsKey(_selectedId)) {
			ItemCard itemCard = null;
			_cardList.TryGetValue (_selectedId, out itemCard);
			itemCard.Select (true);
		}

		Town townFacility = Global.Instance.GetInventory().GetTownFacility (_facilityId);

		// When the facility is below the recipe level, MakeItemBtn is hidden and the
		// NotEnoughLVBtn is shown in its place.
		if (townFacility._level < selected._level) {
			_makeBtn.SetActive (false);
			_notMakeBtn.SetActive (true);
		} else {
			_makeBtn.SetActive (true);
			_notMakeBtn.SetActive (false);
		}
	}

	/// <summary>
	/// The card name is set by initProduction, so int.Parse gets a production index back. Clicking
	/// the current card does nothing; otherwise the old highlight is cleared before the update.
	/// </summary>
	public void SelectItem(UIButton btn) {
		int selectId = int.Parse (btn.gameObject.name);

		if (selectId == _selectedId) {
			return;
		}

		if (0 < _selectedId && _cardList.ContainsKey(_selectedId)) {
			ItemCard itemCard = null;
			_cardList.TryGetValue (_selectedId, out itemCard);
			itemCard.Select (false);
		}

		_selectedId = selectId;
		UpdateInformation ();
	}

	/// <summary>
	/// Each button name is checked separately rather than with else-if. Only one can match, since a
	/// button has one name.
	/// </summary>
	public override void Message(UIButton btn) {
		if (btn.gameObject.name.Equals("Close")) {
			PopupManager.Instance.Close (gameObject, Define.PopupAnimation.Close);
		}

		if (btn.gameObject.name.Equals("MakeItemBtn"))
		{
			// The checks run in order: selection, facility level (a silent return, since the
			// locked button replaces this one), industry, resources, full inventory, and equipment
			// choice. The request is sent only after all of them pass.
			if (1 > _selectedId) {
				InstanceMsg.Instance.AddMsg ("Not Selected!!!", InstanceMsg.Position.Center, 1.0f);
				return;
			}

			// 디자인 정보 가지고 오기.
			DesignProduction design = TableManager.Instance.GetProduction (_selectedId);

			// 레벨체크.
			Town townFacility = Global.Instance.GetInventory ().GetTownFacility (_facilityId);
			if (townFacility._level < design._level) {
				return;
			}

			// 인더스트리 체크.
			if (_checkIndustry) {
				InstanceMsg.Instance.AddMsg(53578, InstanceMsg.Position.Top, 1.0f);
				return;
			}

			CheckConsume.eResult result = _checkConsumeScript.check ();
			if (result != CheckConsume.eResult.result_Completed) {
				// 자원부족.
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(53503));
				return;
			}

			// 최대 개수 넘었는지.
			if (Global.Instance._GameData.isItemFull(0))
			{
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 53547);
				return;
			}

			// Recipes that consume equipment need the player to pick items first, so the request
			// is sent later by SelectMaterialItem.
			bool equipPopup = _checkConsumeScript.isEquipChoicePopup ();
			if (equipPopup)
			{
				CheckEquipMaterialItem();
				return;
			}

			WWWProductionTown www = WebConnector.Instance.Add<WWWProductionTown>();
			www._inputParam._facilityId = _facilityId;
			www._inputParam._productionId = _selectedId;
			// The request keeps a reference to the pressed button.
			www._reqButton = btn;
			www.Req();
		}

		// 지우기 메시지.
		if (btn.gameObject.name.Equals ("Demolish")) {
			MsgBox.Instance.Show (MsgBox.MSGBOXTYPE.MsgBox_Two, 53555, OnDemolish);
		}

		// 시설 업그레이드
		if (btn.gameObject.name.Equals ("Upgrade")) {

			Town townFacility = Global.Instance.GetInventory ().GetTownFacility (_facilityId);
			// At or above the table's maximum level, a message is shown instead of the upgrade
			// popup.
			if (TableManager.Instance.GetFacilityMaxLevel (_facilityId) <= townFacility._level) {
				InstanceMsg.Instance.AddMsg (53554, InstanceMsg.Position.Top, 1.0f);
				return;
			}

			PopupFacilityUpgrade popup = PopupManager.Instance.Show<PopupFacilityUpgrade> (PopupManager.PopupType.FacilityUpgrade, Define.PopupAnimation.Open, true);
			popup.InitPopup (townFacility._slot, _facilityId, _selectedItemId);
		}
	}

	/// <summary>
	/// Opens the selection popup with a copy of the item idx values already chosen and the first
	/// pending equipment entry. Callers only reach it while that list has entries.
	/// </summary>
	public void CheckEquipMaterialItem() {
		List<long> currentSelect = new List<long> ();
		foreach (long idx in _checkConsumeScript.GetSelectEquipResultIdxList()) {
			currentSelect.Add (idx);
		}

		PopupItemUpgradeSelect popup = PopupManager.Instance.Show<PopupItemUpgradeSelect>(PopupManager.PopupType.ItemUpgrade_Select, Define.PopupAnimation.Open, true);
		popup.InitPopup (PopupItemUpgradeSelect.SelectType.FacilityMaterial, SelectMaterialItem, currentSelect, _checkConsumeScript.GetSelectEquipList () [0]);
	}

	/// <summary>
	/// Callback from the selection popup. A positive idx is recorded as a chosen material. While
	/// equipment is still pending the popup reopens, including when nothing was picked. Once none
	/// remain, the chosen ids and idx values go out with the production request.
	/// </summary>
	public void SelectMaterialItem(PopupItemUpgradeSelect.SelectType selectType, long selectItemIdx, long equipCharacterIdx, byte equipCharacterItemSlot, Item equipItem) {
		if (0 < selectItemIdx) {
			Item item = Global.Instance.GetInventory ().GetItemData (selectItemIdx);
			_checkConsumeScript.SelectEquip (item._designId, selectItemIdx);
		}

		if (0 < _checkConsumeScript.GetSelectEquipList ().Count) {
			CheckEquipMaterialItem ();
		} else {
			WWWProductionTown www = WebConnector.Instance.Add<WWWProductionTown>();
			www._inputParam._facilityId = _facilityId;
			www._inputParam._productionId = _selectedId;

			foreach (int data in _checkConsumeScript.GetSelectEquipResultIdList()) {
				www._inputParam._materialEquipItemIdList.Add (data);
			}

			foreach (long data in _checkConsumeScript.GetSelectEquipResultIdxList()) {
				www._inputParam._materialEquipItemIdxList.Add (data);
			}

			www.Req ();
		}
	}

	/// <summary>
	/// Only "Yes" sends the demolish request. A missing facility or an idx of 0 just closes the
	/// box. Both paths close the message box.
	/// </summary>
	public void OnDemolish(GameObject popupObj, UIButton btn)
	{
		if(btn.gameObject.name.Equals("Yes"))
		{
			Town town = Global.Instance.GetInventory().GetTownFacility(_facilityId);
			if (null == town || 0 == town._idx) {
				MsgBox.Instance.Close(popupObj);
				return;
			}

			WWWDestoryFacility www = WebConnector.Instance.Add<WWWDestoryFacility>();
			www._inputParam._data._idx = town._idx;
			www._inputParam._data._slot = town._slot;
			www._inputParam._data._facilityId = town._facilityId;
			www._inputParam._data._level = town._level;
			www.Req ();
		}
		MsgBox.Instance.Close(popupObj);
	}
}
