/*
 * Runs the enchant popup for one Character or Monster. It builds a base card, a material card and
 * a selectable list, then shows the required gold and essence, the stat gain preview and the owned
 * currency. InitPopup must run first, because it sets _type, _enchantForm and _afterObject, which
 * the other methods read. List picks come back through SelectObject, which updates the material
 * state and redraws the cost and the preview. Message routes the Close, Enchant and CheckReset
 * buttons. For Enchant, it checks costs against owned gold and essence, then hands over to
 * CheckDeleteObject.Check with OnSellConfirm as the callback, which issues the web request.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupEnchant : PopupBase {
	public enum eType
	{
		character = 0,
		monster = 1
	}

	/// <summary>
	/// Set once in InitPopup from the runtime type of the object passed in; every later method
	/// branches on it.
	/// </summary>
	private eType _type;
	private BaseCard _baseCard;
	private BaseCard _materialCard;
	/// <summary>
	/// Preview object one enchant level above the base, used by setEnchantResult; for monsters with
	/// several materials, that method works out a further-ahead object locally instead.
	/// </summary>
	private BaseObject _afterObject;
	/// <summary>
	/// Either the "CharacterEnchant" or the "MonsterEnchant" child, matching _type; DescLabel,
	/// BottomInfo, MiddleInfo and NoData are looked up beneath it.
	/// </summary>
	private Transform _enchantForm;
	private Transform _countLabel;
	/// <summary>
	/// Holds a CharacterList or MonsterList component added at runtime, reached through the shared
	/// ObjectList base.
	/// </summary>
	private ObjectList _listScript;
	/// <summary>
	/// Only Monster selections are added here, in the order they were picked; its Count is used as
	/// the number of enchant steps when summing costs and stats, and element 0 is what the material
	/// card shows.
	/// </summary>
	private List<BaseObject> _materialObjectList = new List<BaseObject>();
	/// <summary>
	/// Becomes true once the monster enchant request is sent; after that SelectObject still updates
	/// the selection state but skips the redraw.
	/// </summary>
	private bool _isEnchanting = false;

	/// <summary>
	/// The order matters: _baseCard._data must be set before setObjectList casts it, and
	/// _enchantForm must be set before setRequireList and setEnchantResult search under it.
	/// </summary>
	public void InitPopup(BaseObject baseObj) {
		GameObject cardPrefab = null;
		if (baseObj is Character) {
			_type = eType.character;
			cardPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard");
			_enchantForm = transform.Find("CharacterEnchant");
			_afterObject = ((Character)baseObj).getNextEnchantCharacter();
		}
		else if (baseObj is Monster) {
			_type = eType.monster;
			cardPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");
			_enchantForm = transform.Find("MonsterEnchant");
			_afterObject = ((Monster)baseObj).getNextEnchantMonster(1);
		}

		// Both cards use the same prefab as chosen above; the base card goes under
		// PositionCharacterCard1 and the material card under PositionCharacterCard2.
		_baseCard = NGUITools.AddChild(transform.Find("Info").Find("PositionCharacterCard1").gameObject, cardPrefab).GetComponent<BaseCard>();
		_baseCard._data = baseObj;

		_materialCard = NGUITools.AddChild(transform.Find("Info").Find("PositionCharacterCard2").gameObject, cardPrefab).GetComponent<BaseCard>();
		// 재료카드는 삭제시키는 버튼으로 바꿔준다.
		SceneDirector.BuildButtonMessage(_materialCard.gameObject, this, "SelectCardObject");
		
		// Only the form that matches the type stays visible, although setCurrency later writes
		// labels in both forms.
		transform.Find("CharacterEnchant").gameObject.SetActive(_type == eType.character);
		transform.Find("MonsterEnchant").gameObject.SetActive(_type == eType.monster);

		_countLabel = transform.Find("Info").Find("PositionCharacterCard2").Find("CountLabel");

		// List first, because UpdateResetButton and the empty-list check below depend on
		// _listScript; then cost, owned currency and preview.
		setObjectList();
		setRequireList();
		setCurrency();
		setEnchantResult();

		updateBaseObject();
		updateMaterialObject();

		UpdateResetButton();
		// When no candidates are listed, the NoData hint is shown and the whole list area is
		// hidden.
		if (_listScript.GetViewListCount() < 1){
			_enchantForm.Find("NoData").gameObject.SetActive(true);
			transform.Find("PositionList").gameObject.SetActive(false);
        }
	}

	/// <summary>
	/// Adds the list prefab under PositionList and attaches the list type that matches _type, with
	/// SelectObject registered as the pick callback.
	/// </summary>
	void setObjectList() {
		GameObject objList = NGUITools.AddChild(
			transform.Find("PositionList").gameObject
			, ResManager.GetObject("Prefab/Object/", "Prefab_ObjectList")
			);
		// _types 변수에 따라서 CharacterList 또는 MonsterList 객체를 추가해준다.
		// 그 다음에 initEnchantList로 초기화 해준다.
		if (_type == eType.character) {
			_listScript = objList.AddComponent<CharacterList>();
			((CharacterList)_listScript).initEnchantList((Character)_baseCard._data, BaseCard.CardType.Character_Enchant_SelectItem,
				5, 1, SelectObject);
		}
		else if (_type == eType.monster) {
			_listScript = objList.AddComponent<MonsterList>();
			((MonsterList)_listScript).initEnchantList((Monster)_baseCard._data, BaseCard.CardType.Monster_Enchant_SelectItem,
				5, 1, SelectObject);

			// 몬스터는 다중선택이 가능해야함 & 최대 인챈트 횟수로 찾아줘야함
			Monster tempMonster = ((Monster)_baseCard._data);
			((MonsterList)_listScript).setSelectedCount(TableManager.Instance.GetDesignMonsterMaxEnchant(tempMonster._designId) - tempMonster._enchantLevel);
			((MonsterList)_listScript)._isMultiSelect = true;
		}

		// Offsets the scroll view's panel depth by the popup panel's depth, so the list keeps its
		// relative depth on top of this popup.
		_listScript.getScrollView().panel.depth = this.gameObject.GetComponent<UIPanel>().depth + _listScript.getScrollView().panel.depth;
		// TopButton은 강화에서의 탭이므로 꺼준다.
		_listScript.transform.Find("TopButton").gameObject.SetActive(false);
	}

	/// <summary>
	/// Fills the gold and essence cost labels. Item type 1 means gold; any other type is an essence
	/// item whose currency enum is the type minus 200.
	/// </summary>
	void setRequireList() {
		var itemTypeList = new List<int>();
		var itemValueList = new List<int>();

		if (_baseCard._data is Character) {
			// For characters, the description label also states the next level and the character
			// grade that level requires.
			DesignCharacterEnchant designData = TableManager.Instance.GetCharacterEnchant(_baseCard._data._designId, _baseCard._data._enchantLevel + 1);
			byte nextEnchantGrade = (byte)designData._needCharacterGrade;
			itemTypeList = designData._needItemTypeList;
			itemValueList = designData._needItemValueList;

			var enchantNeedName = _enchantForm.Find("DescLabel").GetComponent<UILabel>();
			DesignCharacterGrade designCharacterGrade = TableManager.Instance.GetDesignCharacterGrade(nextEnchantGrade);
			enchantNeedName.text = string.Format(TableManager.String(103008), _baseCard._data._enchantLevel + 1, TableManager.String(designCharacterGrade._name));
		}
		else if (_baseCard._data is Monster) {
			DesignMonsterEnchant designData = TableManager.Instance.GetMonsterEnchant(_baseCard._data._designId, _baseCard._data._enchantLevel + 1);
			itemTypeList = designData._needItemTypeList;
			itemValueList = designData._needItemValueList;            
		}
        
		var essenceCountLabel = _enchantForm.Find("BottomInfo").Find("Essence").GetComponent<UILabel>();
		var essenceIcon = _enchantForm.Find("BottomInfo").Find("Essence").Find("Icon").GetComponent<UISprite>();
		var goldCountLabel = _enchantForm.Find("BottomInfo").Find("Gold").GetComponent<UILabel>();
		var goldIcon = _enchantForm.Find("BottomInfo").Find("Gold").Find("Icon").GetComponent<UISprite>();

		// Both labels start hidden, so a cost the current level does not need does not keep text
		// from an earlier redraw.
		essenceCountLabel.gameObject.SetActive(false);
		goldCountLabel.gameObject.SetActive(false);

		// 남은 횟수가 1이상인 경우(몬스터의 경우만 해당)
		if (_materialObjectList.Count > 0) {
			int gold = 0;
			int essence = 0;
			int essenceItemId = 0;

			for (int i = 1; i <= _materialObjectList.Count; ++i) {
				DesignMonsterEnchant designData = TableManager.Instance.GetMonsterEnchant(_baseCard._data._designId, 
					_baseCard._data._enchantLevel + i);

				// 인챈트 레벨이 올라가다보면 인챈트 가능한 몬스터보다 돈 카드의 요구량이 더 적기 때문에 null체크를 해준다
				if(designData == null) {
					break;
				}

				itemTypeList = designData._needItemTypeList;
				itemValueList = designData._needItemValueList;

				for (int itemIdx = 0; itemIdx < itemTypeList.Count; ++itemIdx) {
					var itemType = itemTypeList[itemIdx];

					
					if (itemType == 1) {
						gold += itemValueList[itemIdx];
					}
					else {
						// Only the last essence type seen decides the icon, while the amounts of
						// all non-gold entries are added together.
						essenceItemId = itemType;
						essence += itemValueList[itemIdx];
					}
				}
			}

			if (gold > 0) {
				goldCountLabel.gameObject.SetActive(true);
				goldCountLabel.text = string.Format(TableManager.String(54411), gold);
				goldIcon.spriteName = "resourceicon-gold";

			}

			if (essence > 0) {
				essenceCountLabel.gameObject.SetActive(true);
				essenceCountLabel.text = string.Format(TableManager.String(103207), essence);
				essenceIcon.spriteName = string.Format(Currency.GetCurrencySpriteName((Currency.eCurrency)(essenceItemId - 200)));
			}

			// The early return keeps the single-level display below from overwriting the summed
			// totals.
			return;
		}

		// Without monster picks this shows the next level's costs only; when several non-gold
		// entries exist, the last one wins the essence label.
		for (int i = 0; i < itemTypeList.Count; ++i) {
			var itemType = itemTypeList[i];

			if (itemType == 1) {
				goldCountLabel.gameObject.SetActive(true);
				goldCountLabel.text = string.Format(TableManager.String(54411), itemValueList[i]);
				goldIcon.spriteName = "resourceicon-gold";
			}
			else {
				essenceCountLabel.gameObject.SetActive(true);
				essenceCountLabel.text = string.Format(TableManager.String(103207), itemValueList[i]);
				essenceIcon.spriteName = string.Format(Currency.GetCurrencySpriteName((Currency.eCurrency)(itemTypeList[i] - 200)));
			}
		}
	}

	/// <summary>
	/// Fills the grade and stat-gain labels from the difference between the preview object and the
	/// base object.
	/// </summary>
	void setEnchantResult() {
		var enchantGradeLabel = transform.Find("Info").Find("TopInfo").Find("EnchantGrade").GetComponent<UILabel>();
		var middleInfo = _enchantForm.Find("MiddleInfo");
		var statTitleLabel = middleInfo.Find("StatLabel").Find("StatLabel").GetComponent<UILabel>();
		var statLabel = middleInfo.Find("StatLabel").Find("Stat").GetComponent<UILabel>();
		var detailStatLabel = middleInfo.Find("StatDetail").Find("Label").GetComponent<UILabel>();

		AliveObject beforeObject = _baseCard._data as AliveObject;
		AliveObject afterObject = _afterObject as AliveObject;

		if (_type == eType.character) {
			// The job's design type picks the stat group. Type 1 is hp, attack and defense; type 2
			// is mobility, lucky and search; type 3 is produce, excavate and transport.
			DesignCharacterJob designData = TableManager.Instance.GetDesignCharacterJob(((Character)_baseCard._data).getDesignData()._job);

			if (designData._type == 1) {
				statTitleLabel.text = TableManager.String(52692);
				// The total is the summed after-stats minus the summed before-stats. For example,
				// hp 100→120, attack 50→55 and defense 30→33 give 28, with detail values 20, 5 and
				// 3.
				statLabel.text = string.Format(TableManager.String(52695), (afterObject.getHp() + afterObject.getAttack() + afterObject.getDefense()) - (beforeObject.getHp() + beforeObject.getAttack() + beforeObject.getDefense()));
				if (afterObject.getAttackType() == 1) {							// 물리 공격이면
					detailStatLabel.text = string.Format(TableManager.String(103013), afterObject.getHp() - beforeObject.getHp(), afterObject.getAttack() - beforeObject.getAttack(), afterObject.getDefense() - beforeObject.getDefense());
				}
				else {
					detailStatLabel.text = string.Format(TableManager.String(103014), afterObject.getHp() - beforeObject.getHp(), afterObject.getAttack() - beforeObject.getAttack(), afterObject.getDefense() - beforeObject.getDefense());
				}
			}
			else if (designData._type == 2) {
				statTitleLabel.text = TableManager.String(52693);
				statLabel.text = string.Format(TableManager.String(52695), ((Character)afterObject).getMobility() + ((Character)afterObject).getLucky() + ((Character)afterObject).getSearch() - (((Character)beforeObject).getMobility() + ((Character)beforeObject).getLucky() + ((Character)beforeObject).getSearch()));
				detailStatLabel.text = string.Format(TableManager.String(103015), ((Character)afterObject).getMobility() - ((Character)beforeObject).getMobility(), ((Character)afterObject).getLucky() - ((Character)beforeObject).getLucky(), ((Character)afterObject).getSearch() - ((Character)beforeObject).getSearch());
			}
			else if (designData._type == 3) {
				statTitleLabel.text = TableManager.String(52694);
				statLabel.text = string.Format(TableManager.String(52695), ((Character)afterObject).getProduce() + ((Character)afterObject).getExcavate() + ((Character)afterObject).getTransport() - (((Character)beforeObject).getProduce() + ((Character)beforeObject).getExcavate() + ((Character)beforeObject).getTransport()));
				detailStatLabel.text = string.Format(TableManager.String(103016), ((Character)afterObject).getProduce() - ((Character)beforeObject).getProduce(), ((Character)afterObject).getExcavate() - ((Character)beforeObject).getExcavate(), ((Character)afterObject).getTransport() - ((Character)beforeObject).getTransport());
			}
			enchantGradeLabel.text = string.Format(TableManager.String(103007), beforeObject._enchantLevel + 1);
		}
		else if (_type == eType.monster) {
			statTitleLabel.text = TableManager.String(52692);

			// 남은 횟수가 1이상인 경우
			if (_materialObjectList.Count > 0) {
				// With picks, the preview jumps Count levels ahead instead of one, and the grade
				// label below shows enchantLevel plus Count.
				afterObject = ((Monster)_baseCard._data).getNextEnchantMonster(_materialObjectList.Count);
				int statSum = (afterObject.getHp() + afterObject.getAttack() + afterObject.getDefense()) - (beforeObject.getHp() + beforeObject.getAttack() + beforeObject.getDefense());
				int hpDiff = afterObject.getHp() - beforeObject.getHp();
				int attackDiff = afterObject.getAttack() - beforeObject.getAttack();
				int defenseDiff = afterObject.getDefense() - beforeObject.getDefense();

				statLabel.text = string.Format(TableManager.String(52695), statSum);
				if (afterObject.getAttackType() == 1) {
					detailStatLabel.text = string.Format(TableManager.String(103013), hpDiff, attackDiff, defenseDiff);
				}
				else {
					detailStatLabel.text = string.Format(TableManager.String(103014), hpDiff, attackDiff, defenseDiff);
				}

				enchantGradeLabel.text = string.Format(TableManager.String(103007), beforeObject._enchantLevel + _materialObjectList.Count);
			}
			else {
				// Without picks, this uses _afterObject, which InitPopup computed as one level
				// ahead.
				statLabel.text = string.Format(TableManager.String(52695), (afterObject.getHp() + afterObject.getAttack() + afterObject.getDefense()) - (beforeObject.getHp() + beforeObject.getAttack() + beforeObject.getDefense()));
				if (afterObject.getAttackType() == 1) {
					detailStatLabel.text = string.Format(TableManager.String(103013), afterObject.getHp() - beforeObject.getHp(), afterObject.getAttack() - beforeObject.getAttack(), afterObject.getDefense() - beforeObject.getDefense());
				}
				else {
					detailStatLabel.text = string.Format(TableManager.String(103014), afterObject.getHp() - beforeObject.getHp(), afterObject.getAttack() - beforeObject.getAttack(), afterObject.getDefense() - beforeObject.getDefense());
				}
				enchantGradeLabel.text = string.Format(TableManager.String(103007), beforeObject._enchantLevel + 1);
			}
		}
	}

	/// <summary>
	/// Redraws the base card in its Selected style for the current type.
	/// </summary>
	void updateBaseObject() {
		if (_type == eType.character) {
			_baseCard.setCard(_baseCard._data, BaseCard.CardType.Character_Enchant_Selected);
		}
		else if (_type == eType.monster) {
			_baseCard.setCard(_baseCard._data, BaseCard.CardType.Monster_Enchant_Selected);
		}
	}

	/// <summary>
	/// With no material data, both the card and the count label are hidden; the count label is only
	/// shown for monsters.
	/// </summary>
	void updateMaterialObject() {
		if (_materialCard._data == null) {
			_materialCard.gameObject.SetActive(false);
			_countLabel.gameObject.SetActive(false);
		}
		else {
			_materialCard.gameObject.SetActive(true);

			if (_type == eType.character) {
				_materialCard.setCard(_materialCard._data, BaseCard.CardType.Character_Enchant_Selected);
			}
			else if (_type == eType.monster) {
				_materialCard.setCard(_materialCard._data, BaseCard.CardType.Monster_Enchant_Selected);

				// 현재 선택된 몬스터 갯수를 표시한다.
				_countLabel.gameObject.SetActive(true);
				// The count shown is the number of picked monsters, not only the one drawn on the
				// card.
				_countLabel.GetComponent<UILabel>().text = string.Format(TableManager.String(103107), _materialObjectList.Count);
			}
		}
	}

	/// <summary>
	/// Handles a tap on the material card, which deselects a pick. For monsters it removes the most
	/// recently picked object; for characters it removes the card's own data.
	/// </summary>
	void SelectCardObject(UIButton btn) {
		BaseCard baseCard = btn.GetComponent<BaseCard>();

		// NullCheck
		if (null == baseCard) {
			return;
		}

		if (null == baseCard._data) {
			return;
		}

		if (_materialObjectList.Count > 0) {
			// The last element is used, so repeated taps undo picks in reverse order.
			BaseObject targetObject = _materialObjectList[_materialObjectList.Count - 1];

			// 선택리스트 에서 선택 해제 한다
			_listScript.SelectListFromObjectIdx(targetObject._idx);
			// 해제 대상 오브젝트가 데이터가 아직 있다면, 선택 카드 리스트에서도 삭제한다.
			// 해제할 대상이 선택 Dictionary 에서 삭제 되지 않았었다면,삭제해 줘야 한다.
			if (targetObject != null && _listScript.GetSelectedDictionary().ContainsKey(targetObject._idx)) {
				_listScript.releaseSeletedCard(targetObject._idx);
			}

		}
		else {
			// 선택리스트 에서 선택 해제 한다
			_listScript.SelectListFromObjectIdx(baseCard._data._idx);

			// 해제 대상 오브젝트가 데이터가 아직 있다면, 선택 카드 리스트에서도 삭제한다.
			// 해제할 대상이 선택 Dictionary 에서 삭제 되지 않았었다면,삭제해 줘야 한다.
			if (baseCard._data != null && _listScript.GetSelectedDictionary().ContainsKey(baseCard._data._idx)) {
				_listScript.releaseSeletedCard(baseCard._data._idx);
			}
		}
	}

	/// <summary>
	/// Always reads the button under MonsterEnchant; it turns blue while any monster is picked and
	/// gray otherwise.
	/// </summary>
	void UpdateResetButton() {
		var enchant = transform.Find("MonsterEnchant");
		var CheckReset = enchant.transform.Find("CheckReset");

		UIButton btn = CheckReset.GetComponent<UIButton>();

		if (_materialObjectList.Count > 0) {
			btn.normalSprite = "bigbt01-blue";
		}
		else {
			btn.normalSprite = "bigbt01-gray";
		}
	}

	/// <summary>
	/// The list calls this back on each pick, and a pick toggles: picking again removes it.
	/// Monsters may be picked several times over, while a character has only one material at a
	/// time.
	/// </summary>
	void SelectObject(UIButton btn, BaseObject data) {

		if (data is Monster) {
			// 선택되어있지 않았으면 추가
			if (!_materialObjectList.Contains(data)) {
				_materialObjectList.Add(data);
			}
			else {// 이미 선택되어 있으면 제거
				_materialObjectList.Remove(data);
			}

			if (_materialObjectList.Count > 0) {
				// The card shows the first pick, so removing a later pick does not change the face
				// shown on the card.
				_materialCard._data = _materialObjectList[0];
			}
			else {
				_materialCard._data = null;
			}
		}
		else {
			// Picking the current character material again clears it, and picking a different one
			// replaces it.
			if (_materialCard._data == data) {
				_materialCard._data = null;
			}
			else {
				_materialCard._data = data;
			}
		}

		if (_isEnchanting) {
			return;
		}

		// This runs after the lists are updated, because setRequireList and setEnchantResult both
		// read _materialObjectList.
		updateBaseObject();
		updateMaterialObject();
		setRequireList();
		setEnchantResult();

		UpdateResetButton();
	}

	/// <summary>
	/// Writes owned essence and gold into both forms whatever the type. The N0 format adds group
	/// separators, e.g. 1234567 becomes "1,234,567" under an English culture.
	/// </summary>
	void setCurrency() {
		var essence1Label = transform.Find("CharacterEnchant").Find("Essence1").Find("Count").GetComponent<UILabel>();
		var essence2Label = transform.Find("CharacterEnchant").Find("Essence2").Find("Count").GetComponent<UILabel>();
		var essence3Label = transform.Find("CharacterEnchant").Find("Essence3").Find("Count").GetComponent<UILabel>();
		var goldLabel = transform.Find("CharacterEnchant").Find("Gold").Find("Count").GetComponent<UILabel>();

		var essence4Label = transform.Find("MonsterEnchant").Find("Essence4").Find("Count").GetComponent<UILabel>();
		var goldLabel2 = transform.Find("MonsterEnchant").Find("Gold").Find("Count").GetComponent<UILabel>();
		essence1Label.text = string.Format(TableManager.String(103201), Global.Instance._GameData._currency.GetCurrency(Currency.eCurrency.essence1));
		essence2Label.text = string.Format(TableManager.String(103202), Global.Instance._GameData._currency.GetCurrency(Currency.eCurrency.essence2));
		essence3Label.text = string.Format(TableManager.String(103203), Global.Instance._GameData._currency.GetCurrency(Currency.eCurrency.essence3));
		essence4Label.text = string.Format(TableManager.String(103204), Global.Instance._GameData._currency.GetCurrency(Currency.eCurrency.essence4));
		goldLabel.text = string.Format("{0:N0}", Global.Instance._GameData._gold);
		goldLabel2.text = string.Format("{0:N0}", Global.Instance._GameData._gold);
	}

	/// <summary>
	/// Dispatches on the clicked button's GameObject name.
	/// </summary>
	public override void Message(UIButton btn) {
		if (btn.gameObject.name.Equals("Close")) {
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if (btn.gameObject.name.Equals("Enchant")) {
			// 최소 베이스 카드와, 재료 카드가 있어야 함
			if (_materialCard._data == null || _baseCard._data._idx < 1 || _materialCard._data._idx < 1) {

				if (_baseCard._data is Character) {
					InstanceMsg.Instance.AddMsg(53568, InstanceMsg.Position.Top, 1);
				}
				else if (_baseCard._data is Monster) {
					InstanceMsg.Instance.AddMsg(53579, InstanceMsg.Position.Top, 1);
				}

				return;
			}

			// 인챈트에 돈이 필요한 지 체크한다.
			if (_materialCard._data != null) {
				var itemTypeList = new List<int>();
				var itemValueList = new List<int>();

				if (_baseCard._data is Character) {
					// The next-level cost is looked up first; the monster branch below replaces it
					// when picks exist.
					DesignCharacterEnchant designData = TableManager.Instance.GetCharacterEnchant(_baseCard._data._designId, _baseCard._data._enchantLevel + 1);
					itemTypeList = designData._needItemTypeList;
					itemValueList = designData._needItemValueList;
				}
				else {
					DesignMonsterEnchant designData = TableManager.Instance.GetMonsterEnchant(_baseCard._data._designId, _baseCard._data._enchantLevel + 1);
					itemTypeList = designData._needItemTypeList;
					itemValueList = designData._needItemValueList;
				}

				if (_materialObjectList.Count > 0) {
					int gold = 0;
					int essence = 0;
					int essenceItemId = 0;

					// Totals the costs the same way as setRequireList, stopping at the first level
					// without table data.
					for (int i = 1; i <= _materialObjectList.Count; ++i) {
						DesignMonsterEnchant designData = TableManager.Instance.GetMonsterEnchant(_baseCard._data._designId,
							_baseCard._data._enchantLevel + i);

						// 인챈트 레벨이 올라가다보면 인챈트 가능한 몬스터보다 돈 카드의 요구량이 더 적기 때문에 null체크를 해준다
						if (designData == null) {
							break;
						}

						itemTypeList = designData._needItemTypeList;
						itemValueList = designData._needItemValueList;
						for (int itemIdx = 0; itemIdx < itemTypeList.Count; ++itemIdx) {
							var itemType = itemTypeList[itemIdx];
							if (itemType == 1) {
								gold += itemValueList[itemIdx];
							}
							else {
								essenceItemId = itemType;
								essence += itemValueList[itemIdx];
							}
						}
					}

					if (gold > 0) {
						if(Global.Instance._GameData._gold < gold) {
							// 골드가 부족할 때 들어옴 팝업 출력 후 리턴
							InstanceMsg.Instance.AddMsg(53551, InstanceMsg.Position.Top, 1);
							return;
						}
                    }

					if(essence > 0) {
						// The combined essence total is compared with the balance of the last
						// essence type seen in the loop.
						if(Global.Instance._GameData._currency.GetCurrency((Currency.eCurrency)(essenceItemId - 200)) < essence) {
							// 에센스가 부족할 때 들어옴 팝업 출력 후 리턴
							InstanceMsg.Instance.AddMsg(53569, InstanceMsg.Position.Top, 1);
							return;
                        }
                    }
				}
				else {
					// The single-level path checks each cost entry against its own balance and
					// stops at the first shortfall.
					for (int i = 0; i < itemTypeList.Count; ++i) {
						var itemType = itemTypeList[i];
						if (itemType == 1) {
							if (Global.Instance._GameData._gold < itemValueList[i]) {
								// 골드가 부족할 때 들어옴 팝업 출력 후 리턴
								InstanceMsg.Instance.AddMsg(53551, InstanceMsg.Position.Top, 1);
								return;
							}
						}
						else {
							if (Global.Instance._GameData._currency.GetCurrency((Currency.eCurrency)(itemType - 200)) < itemValueList[i]) {
								// 에센스가 부족할 때 들어옴 팝업 출력 후 리턴
								InstanceMsg.Instance.AddMsg(53569, InstanceMsg.Position.Top, 1);
								return;
							}
						}
					}
				}

				// 조건 체크후 인챈트 팝업 띄우기
				var materialObjectList = new List<BaseObject>();
				if (_materialObjectList.Count > 0) {
					foreach (var temp in _materialObjectList) {
						materialObjectList.Add(temp);
					}
				}
				else {
					materialObjectList.Add(_materialCard._data);
				}
				// OnSellConfirm is passed as the callback that decides whether the request is
				// sent.
				CheckDeleteObject.Check(materialObjectList, _baseCard._data, OnSellConfirm);
			}
		}
		else if (btn.gameObject.name.Equals("CheckReset")) {

			// 몬스터일 때만 리셋한다.
			if(_type == eType.monster) {
				(_listScript as MonsterList).releaseSeletedCard();
            }
		}
	}

	/// <summary>
	/// A false result does nothing. A true result builds a request for the matching type, passes
	/// the Enchant button as _reqButton, and calls Req.
	/// </summary>
	public void OnSellConfirm(bool result) {
		if (result) {
			if (_baseCard._data is Character) {
				var www = WebConnector.Instance.Add<WWWEnchantCharacter>();
				www._inputParam._baseIdx = _baseCard._data._idx;
				www._inputParam._materialIdx = _materialCard._data._idx;
				www._reqButton = transform.Find("Enchant").GetComponent<UIButton>();
				www.Req();
			}
			else if (_baseCard._data is Monster) {
				var www = WebConnector.Instance.Add<WWWEnchantMonsterAll>();
				www._inputParam._baseIdx = _baseCard._data._idx;
				// The index list is cleared before it is filled, so it holds only the current
				// picks, in pick order.
				www._inputParam._materialIdxList.Clear();

				foreach (var materialObject in _materialObjectList) {
					www._inputParam._materialIdxList.Add(materialObject._idx);
				}
				www._reqButton = transform.Find("Enchant").GetComponent<UIButton>();
				www.Req();

				// Set only on the monster path, and it stays set until the popup is rebuilt.
				_isEnchanting = true;
			}
		}
	}

	/// <summary>
	/// Converts an essence item id to its label string id by subtracting 200: 201 through 204 give
	/// 103201 through 103204, and any other id gives 103205.
	/// </summary>
	int getEseenseLangId(int itemId) {
		int langId = 0;
		itemId -= 200;

		if (itemId == 1) {
			langId = 103201;
		}
		else if (itemId == 2) {
			langId = 103202;
		}
		else if (itemId == 3) {
			langId = 103203;
		}
		else if (itemId == 4) {
			langId = 103204;
		}
		else {
			langId = 103205;
		}

		return langId;
	}

	/// <summary>
	/// Releases the oldest pick (index 0) through the list, and does nothing when there are no
	/// picks. This method does not change _materialObjectList itself, and it redraws only the
	/// material card, not the cost or the preview.
	/// </summary>
	public void PopMaterialCard() {
		if(_materialObjectList.Count == 0) {
			return;
        }

		if (_materialObjectList.Count > 0) {
			BaseObject targetObject = _materialObjectList[0];

			// 선택리스트 에서 선택 해제 한다
			_listScript.releaseSeletedCard(targetObject._idx);
		}

		updateMaterialObject();
	}
}
