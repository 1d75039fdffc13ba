/*
 * Shows an enchant screen for one character's or monster's skills. InitPopup builds the unit's
 * card and one skill card per slot, then selects slot 1. Choosing a slot through selectSkill loads
 * the current and next-level skill, passes the next one to the consume checker, and redraws the
 * description, currency and selection marks. The enchant button checks for max level and for
 * consumption, then sends a character or monster request with the slot and the current level.
 * resultCharacter or resultMonster store the returned level, reselect the slot and refresh any
 * open list popup.
 */
using UnityEngine;

public class PopupEnchantSkill : PopupBase {
	BaseCard _baseCard;
	UIGrid _skillGrid;
	BaseObject _baseObj;
	bool _possibleEnchant = false;
	DesignSkill _currentSkill;
	DesignSkill _nextSkill;
	CheckConsumeEnchantSkill _checkConsumeScript;
	int _currentSlot = 0;
	GameObject _skillEnchant;
	GameObject _noEnchant;
	/// <summary>
	/// Starts at the global slot count, and only a Character lowers it through getMaxSkillSlot, so
	/// monster slots are never drawn locked.
	/// </summary>
	int _maxSkillSlot = Global.MAX_SKILLSLOT;
		
	//---------------------------------------------------------------------------------------------------
	// 초기화
	//---------------------------------------------------------------------------------------------------
	public void InitPopup(BaseObject baseObj) {
		_baseObj = baseObj;
		// InitPopup expects a Character or a Monster, because selectSkill later reads
		// _baseCard._data from the card created here.
		if (baseObj is Character) {
			_baseCard = NGUITools.AddChild(transform.Find("SkillEnchantInfo").Find("TopInfo").Find("CardPosition").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard")).GetComponent<BaseCard>();
			(_baseCard as CharacterCard).setCard(baseObj, BaseCard.CardType.Character_Enchant_Selected, false, null);

			_maxSkillSlot = (baseObj as Character).getMaxSkillSlot();
		}
		else if (baseObj is Monster) {
			_baseCard = NGUITools.AddChild(transform.Find("SkillEnchantInfo").Find("TopInfo").Find("CardPosition").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard")).GetComponent<BaseCard>();
			(_baseCard as MonsterCard).setCard(baseObj, BaseCard.CardType.Monster_Enchant_Selected, false, null);
		}
		_skillGrid = transform.Find("SkillEnchantInfo").Find("TopInfo").Find("SkillPosition").Find("Grid").GetComponent<UIGrid>();
		
		// Slots run from 1 to MAX_SKILLSLOT inclusive, matching the slot numbers passed to
		// getDesignSkill.
		for (byte i=1; i<=Global.MAX_SKILLSLOT; ++i) {
			GameObject skillResource = ResManager.GetObject("Prefab/Object/", "Prefab_SkillCard");
			SkillCard skillHolder = NGUITools.AddChild(_skillGrid.gameObject, skillResource).GetComponent<SkillCard>();
			// The card's name is its slot number; selectSkillBtn parses it back and selectSkill
			// finds cards by it, so both lookups depend on this name.
			skillHolder.name = i.ToString();
			
			DesignSkill designSkill = null;
			if (baseObj is Character) {
				designSkill = (baseObj as Character).getDesignSkill(i);
				skillHolder.setCard(designSkill, BaseCard.CardType.Skill_Normal);
				// Character slots past the character's own limit are drawn locked; with a limit of
				// 3, every slot from 4 up is prohibited.
				if (i > _maxSkillSlot) skillHolder.setProhibition(true, -1);
			}
			else if (baseObj is Monster) {
				designSkill = (baseObj as Monster).getDesignSkill(i);
				skillHolder.setCard(designSkill, BaseCard.CardType.Skill_Normal);
			}
			
			SceneDirector.BuildButtonMessage(skillHolder.gameObject, this, "selectSkillBtn");
		}
	
		// These lookups must stay before selectSkill(1), which calls _checkConsumeScript.init and
		// toggles _skillEnchant and _noEnchant.
		_checkConsumeScript = transform.Find("ConditionInfo").Find("TopInfo").Find("ConsumeCondition").gameObject.GetComponent<CheckConsumeEnchantSkill>();
		_skillEnchant = transform.Find("SkillEnchant").gameObject;
		_noEnchant = transform.Find("NoEnchant").gameObject;
		
		// Opens with slot 1 selected.
		selectSkill(1);
	}
	
	public enum eType {
		character = 0,
		monster,
	};

	//버튼클릭
	void selectSkillBtn(UIButton btn) {
		selectSkill(int.Parse(btn.name));
	}

	/// <summary>
	/// Loads the slot's skill, looks up the next level, re-inits the consume checker, redraws the
	/// texts and marks the chosen card as selected.
	/// </summary>
	void selectSkill(int slot) {
		// 정보갱신
		_currentSkill = (_baseCard._data as AliveObject).getDesignSkill(slot);
		// _possibleEnchant comes from the two-argument lookup with true, and it is set before the
		// null check below, so it changes even when the slot has no skill.
		_possibleEnchant = (_baseCard._data as AliveObject).getDesignSkill(slot, true) != null ? true : false;
		// An empty slot returns here, leaving _currentSlot, _nextSkill and the selection marks on
		// the previously chosen slot.
		if (_currentSkill == null) return;
		
		// Looks up the same skill index one level higher, e.g. a level 4 skill looks up level 5;
		// null means no such row, so updateSkillDescription shows MaxLevel and Message refuses to
		// enchant.
		_nextSkill = TableManager.Instance.GetSkill(_currentSkill._index, _currentSkill._level + 1);
		_checkConsumeScript.init(_nextSkill, this);
		
		updateSkillDescription();
		updateCurrency();

		// ui갱신
		for (byte i=1; i<=Global.MAX_SKILLSLOT; ++i) {
			SkillCard skillCard = _skillGrid.transform.Find(i.ToString()).GetComponent<SkillCard>();
			if (i == slot) {
				// The selected card is redrawn from _currentSkill so that a level stored by
				// resultCharacter or resultMonster shows on it.
				skillCard.setCard(_currentSkill, BaseCard.CardType.Skill_Normal);
				skillCard.Select(true);
				// The lock is reapplied after the card is refreshed, for character slots beyond
				// _maxSkillSlot.
				if (_baseObj is Character && slot > _maxSkillSlot) {
					skillCard.setProhibition(true, -1);
				}
			}
			else {
				skillCard.Select(false);
			}
		}
		
		// Stored last; Message sends this slot in the enchant request.
		_currentSlot = slot;
	}
	
	public void updateCurrency() {
		UILabel moneyLabel = transform.Find("Money").Find("Count").GetComponent<UILabel>();
		UILabel cashLabel = transform.Find("Cash").Find("Count").GetComponent<UILabel>();
		moneyLabel.text = string.Format(TableManager.String(54411), Global.Instance._GameData._gold);
		// Cash shows the sum of event cash and paid cash, e.g. 30 and 70 display as 100.
		cashLabel.text = string.Format(TableManager.String(54411), Global.Instance._GameData._eventCash + Global.Instance._GameData._cash);
	}
	
	//스킬 설명
	void updateSkillDescription() {
		UILabel skillName = transform.Find("SkillEnchantInfo").Find("BottomInfo").Find("SkillName").GetComponent<UILabel>();
		UILabel skillLevel = transform.Find("SkillEnchantInfo").Find("BottomInfo").Find("SkillLevel").GetComponent<UILabel>();
		UILabel nowSkillInfo = transform.Find("SkillEnchantInfo").Find("BottomInfo").Find("Now").Find("SkillLabel").GetComponent<UILabel>();
		UILabel afterSkillInfo = transform.Find("SkillEnchantInfo").Find("BottomInfo").Find("After").Find("SkillLabel").GetComponent<UILabel>();

		skillName.text = TableManager.String(_currentSkill._name);
		skillLevel.text = string.Format(TableManager.String(103408), _currentSkill._level);
		nowSkillInfo.text = _currentSkill.FunctionDescription();
		
		if (_nextSkill != null) {
			afterSkillInfo.text = _nextSkill.FunctionDescription();
		}
		
		// Exactly one of the After text and the MaxLevel marker is visible, depending on whether a
		// next level exists.
		afterSkillInfo.gameObject.SetActive(_nextSkill != null);
		transform.Find("SkillEnchantInfo").Find("BottomInfo").Find("MaxLevel").gameObject.SetActive(_nextSkill == null);
		
		// The enchant and no-enchant areas follow _possibleEnchant, independently of the max-level
		// state.
		_skillEnchant.SetActive(_possibleEnchant);
		_noEnchant.SetActive(!_possibleEnchant);
	}
	
	//---------------------------------------------------------------------------------------------------
	// 버튼 메시지
	//---------------------------------------------------------------------------------------------------
	public override void Message(UIButton btn) {
		if (btn.gameObject.name.Equals("Close")) {
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if (btn.gameObject.name.Equals("SkillEnchant")) {
			// The max-level check runs before the consumption check.
			if (_nextSkill == null) {
				InstanceMsg.Instance.AddMsg(53571, InstanceMsg.Position.Top, 1.0f);
				return;
			}
		
			// Any result other than result_Completed stops the request.
			CheckConsume.eResult result = _checkConsumeScript.check();
			if (result != CheckConsume.eResult.result_Completed) {
				InstanceMsg.Instance.AddMsg(TableManager.String(53503), InstanceMsg.Position.Center, 1.0f);
				return;
			}
		
			if (_baseCard._data is Character) {
				WWWEnchantCharacterSkill www = WebConnector.Instance.Add<WWWEnchantCharacterSkill>();
				www._inputParam._index = _baseCard._data._idx;
				www._inputParam._skillSlot = _currentSlot;
				// The request carries the current level, not the target level.
				www._inputParam._skillLevel = _currentSkill._level;
				www._reqButton = btn;
				www.Req();
			}
			else if (_baseCard._data is Monster) {
				WWWEnchantMonsterSkill www = WebConnector.Instance.Add<WWWEnchantMonsterSkill>();
				www._inputParam._index = _baseCard._data._idx;
				www._inputParam._skillSlot = _currentSlot;
				www._inputParam._skillLevel = _currentSkill._level;
				www._reqButton = btn;
				www.Req();
			}
		}
	}

	/// <summary>
	/// Fetches the character from the inventory by idx and writes the enchant level field for slot
	/// 1 to 5; any other slot changes no field. The byte cast keeps only the low eight bits, e.g.
	/// 300 becomes 44.
	/// </summary>
	public void resultCharacter(long idx, int slot, int level) {
		Character character = Global.Instance._GameData._inventory.GetCharacterDataOnlyOwner(idx);
		if (slot == 1) 		{ character._skill1EnchantLevel = (byte)level; }
		else if (slot == 2) { character._skill2EnchantLevel = (byte)level; }
		else if (slot == 3) { character._skill3EnchantLevel = (byte)level; }
		else if (slot == 4) { character._skill4EnchantLevel = (byte)level; }
		else if (slot == 5) { character._skill5EnchantLevel = (byte)level; }
		
		// Redraws this popup for the enchanted slot.
		selectSkill(slot);

		// If the character info popup is open, its list is re-sorted and its info redrawn so that
		// it shows the new level.
		PopupCharacterInfo infoPopup = PopupManager.Instance.GetPopupScript<PopupCharacterInfo>(PopupManager.PopupType.CharacterInfo);
		if (null != infoPopup) {
			((infoPopup.getCharacterList()) as CharacterList).onSortAndFilter(CharacterListSort.listFilter.max, false, false);
			infoPopup.UpdateCharacterInfo(0);
		}
	}

	/// <summary>
	/// Mirrors resultCharacter for monsters, including the 1 to 5 slot mapping and the byte cast.
	/// </summary>
	public void resultMonster(long idx, int slot, int level) {
		Monster monster = Global.Instance._GameData._inventory.GetMonsterDataOnlyOwner(idx);
		if (slot == 1) 		{ monster._skill1EnchantLevel = (byte)level; }
		else if (slot == 2) { monster._skill2EnchantLevel = (byte)level; }
		else if (slot == 3) { monster._skill3EnchantLevel = (byte)level; }
		else if (slot == 4) { monster._skill4EnchantLevel = (byte)level; }
		else if (slot == 5) { monster._skill5EnchantLevel = (byte)level; }
		
		selectSkill(slot);

		// Refreshes the monster popup's list and selection only when that popup is open.
		PopupMonster popup = PopupManager.Instance.GetPopupScript<PopupMonster>(PopupManager.PopupType.Monster);
		if (null != popup) {
			popup.getMonsterList().onSortAndFilter(MonsterListSort.listFilter.max, false, false);
			popup.UpdateSelectMonster();
		}
	}
}
