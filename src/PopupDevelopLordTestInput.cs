/*
 * Edits a lord's id, level, ten skill levels and five active skills, then hands the result to the
 * battle test popup. InitPopup must run first: it binds the input fields and skill grid, fills the
 * working LordData copy, and then either shows it through UpdateInfo or clears the form through
 * Reset. UpdateInfo builds one skill card per skill list entry. Clicking a card goes through
 * selectSkillBtn to selectSkill, which moves a shared active skill between paired cards. Message
 * handles Close, Set (load another lord id) and OK (parse the fields and pass the data on).
 */
using UnityEngine;

public class PopupDevelopLordTestInput : PopupBase {

	private UIInput _id;
	private UIInput _level;
	private UIInput _skillLevel1;
	private UIInput _skillLevel2;
	private UIInput _skillLevel3;
	private UIInput _skillLevel4;
	private UIInput _skillLevel5;
	private UIInput _skillLevel6;
	private UIInput _skillLevel7;
	private UIInput _skillLevel8;
	private UIInput _skillLevel9;
	private UIInput _skillLevel10;

	private UIGrid _skillGrid;

	/// <summary>
	/// Working copy that the popup edits. InitPopup copies values into it field by field, so the
	/// caller's LordData is not changed, and OK passes this object on.
	/// </summary>
	private LordData _lordData = new LordData();
	
	public void InitPopup(LordData data) {
		// These are the defaults for a new lord. An _activeSkillId1 of 0 tells UpdateInfo to fill
		// the five active skills from the character's skill list.
		_lordData._lordId = 0;

		_lordData._level = 1;
		_lordData._skillLevel1 = 0;
		_lordData._skillLevel2 = 0;
		_lordData._skillLevel3 = 0;
		_lordData._skillLevel4 = 0;
		_lordData._skillLevel5 = 0;
		_lordData._skillLevel6 = 0;
		_lordData._skillLevel7 = 0;
		_lordData._skillLevel8 = 0;
		_lordData._skillLevel9 = 0;
		_lordData._skillLevel10 = 0;

		_lordData._activeSkillId1 = 0;
		_lordData._activeSkillId2 = 0;
		_lordData._activeSkillId3 = 0;
		_lordData._activeSkillId4 = 0;
		_lordData._activeSkillId5 = 0;

		// Controls are looked up by child name on every InitPopup call, so it must run before
		// Reset, UpdateInfo or Message touch them.
		_id = transform.Find("ID").GetComponent<UIInput>();
		_level = transform.Find("LordLevel").GetComponent<UIInput>();
		_skillLevel1 = transform.Find("SkillLevelSet").Find("Level1").GetComponent<UIInput>();
		_skillLevel2 = transform.Find("SkillLevelSet").Find("Level2").GetComponent<UIInput>();
		_skillLevel3 = transform.Find("SkillLevelSet").Find("Level3").GetComponent<UIInput>();
		_skillLevel4 = transform.Find("SkillLevelSet").Find("Level4").GetComponent<UIInput>();
		_skillLevel5 = transform.Find("SkillLevelSet").Find("Level5").GetComponent<UIInput>();
		_skillLevel6 = transform.Find("SkillLevelSet").Find("Level6").GetComponent<UIInput>();
		_skillLevel7 = transform.Find("SkillLevelSet").Find("Level7").GetComponent<UIInput>();
		_skillLevel8 = transform.Find("SkillLevelSet").Find("Level8").GetComponent<UIInput>();
		_skillLevel9 = transform.Find("SkillLevelSet").Find("Level9").GetComponent<UIInput>();
		_skillLevel10 = transform.Find("SkillLevelSet").Find("Level10").GetComponent<UIInput>();
		_skillGrid = transform.Find("SkillGrid").GetComponent<UIGrid>();

		if (data != null) {
			_lordData._lordIdx = 1;
			_lordData._lordId = data._lordId;
			
			_lordData._level = data._level;
			_lordData._skillLevel1 = data._skillLevel1;
			_lordData._skillLevel2 = data._skillLevel2;
			_lordData._skillLevel3 = data._skillLevel3;
			_lordData._skillLevel4 = data._skillLevel4;
			_lordData._skillLevel5 = data._skillLevel5;
			_lordData._skillLevel6 = data._skillLevel6;
			_lordData._skillLevel7 = data._skillLevel7;
			_lordData._skillLevel8 = data._skillLevel8;
			_lordData._skillLevel9 = data._skillLevel9;
			_lordData._skillLevel10 = data._skillLevel10;
			
			_lordData._activeSkillId1 = data._activeSkillId1;
			_lordData._activeSkillId2 = data._activeSkillId2;
			_lordData._activeSkillId3 = data._activeSkillId3;
			_lordData._activeSkillId4 = data._activeSkillId4;
			_lordData._activeSkillId5 = data._activeSkillId5;

			UpdateInfo();
		} else {
			Reset();
		}
	}

	private void Reset() {
		// The id field is left as it is; only the level and skill level text is cleared.
		_level.value = string.Empty;
		_skillLevel1.value = string.Empty;
		_skillLevel2.value = string.Empty;
		_skillLevel3.value = string.Empty;
		_skillLevel4.value = string.Empty;
		_skillLevel5.value = string.Empty;
		_skillLevel6.value = string.Empty;
		_skillLevel7.value = string.Empty;
		_skillLevel8.value = string.Empty;
		_skillLevel9.value = string.Empty;
		_skillLevel10.value = string.Empty;

		// Zeroing this makes the next UpdateInfo reload the default active skills.
		_lordData._activeSkillId1 = 0;

		Util.RemoveChild(_skillGrid.transform, true);
	}

	private void UpdateInfo() {
		// The grid is emptied first so repeated Set presses don't stack old cards.
		Util.RemoveChild(_skillGrid.transform, true);

		_id.value = _lordData._lordId.ToString();

		DesignCharacter desingCharacter = TableManager.Instance.GetDesignCharacter(_lordData._lordId);
		// An id with no table entry clears the form and shows no cards, while the id text stays
		// visible.
		if(desingCharacter == null) {
			Reset();
			return;
		}

		_level.value = _lordData._level.ToString();

		// This holds for a new lord or a changed id. Entries 1 to 5 of the skill list become the
		// default active skills, and the card loop below shows them as selected.
		if (_lordData._activeSkillId1 == 0) {
			_lordData._activeSkillId1 = desingCharacter._skillList[1];
			_lordData._activeSkillId2 = desingCharacter._skillList[2];
			_lordData._activeSkillId3 = desingCharacter._skillList[3];
			_lordData._activeSkillId4 = desingCharacter._skillList[4];
			_lordData._activeSkillId5 = desingCharacter._skillList[5];
		}
		
		_skillLevel1.value = _lordData._skillLevel1.ToString();
		_skillLevel2.value = _lordData._skillLevel2.ToString();
		_skillLevel3.value = _lordData._skillLevel3.ToString();
		_skillLevel4.value = _lordData._skillLevel4.ToString();
		_skillLevel5.value = _lordData._skillLevel5.ToString();
		_skillLevel6.value = _lordData._skillLevel6.ToString();
		_skillLevel7.value = _lordData._skillLevel7.ToString();
		_skillLevel8.value = _lordData._skillLevel8.ToString();
		_skillLevel9.value = _lordData._skillLevel9.ToString();
		_skillLevel10.value = _lordData._skillLevel10.ToString();

		DesignSkill skill = null;
		int idx = 0;
		// Entry 0 of _skillList is skipped, so idx equals each card's index into the list and
		// picks the matching _skillLevelN field. Entries past index 10 get level 0.
		foreach (int skillId in desingCharacter._skillList) {
			if (0 == idx) {
				idx++;
				continue;
			}
			GameObject go = NGUITools.AddChild(_skillGrid.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_SkillCard"));
			// The card's name carries its list index, which selectSkillBtn parses back into a slot
			// and selectSkill uses to find cards.
			go.name = idx.ToString();
			SkillCard card = go.GetComponent<SkillCard>();

			int skillLevel = 0;
			if (1 == idx) {
				skillLevel = _lordData._skillLevel1;
			} else if (2 == idx) {
				skillLevel = _lordData._skillLevel2;
			} else if (3 == idx) {
				skillLevel = _lordData._skillLevel3;
			} else if (4 == idx) {
				skillLevel = _lordData._skillLevel4;
			} else if (5 == idx) {
				skillLevel = _lordData._skillLevel5;
			} else if (6 == idx) {
				skillLevel = _lordData._skillLevel6;
			} else if (7 == idx) {
				skillLevel = _lordData._skillLevel7;
			} else if (8 == idx) {
				skillLevel = _lordData._skillLevel8;
			} else if (9 == idx) {
				skillLevel = _lordData._skillLevel9;
			} else if (10 == idx) {
				skillLevel = _lordData._skillLevel10;
			}

			// Stored levels are zero-based: a _skillLevel3 of 2 looks up the skill row at level 3.
			skill = TableManager.Instance.GetSkill(skillId, skillLevel + 1);

			card.setCard(skill, BaseCard.CardType.Skill_Lord, false, null);
			// A card is marked as chosen when its skill id equals any of the five active ids.
			if (skillId == _lordData._activeSkillId1 || skillId == _lordData._activeSkillId2 || skillId == _lordData._activeSkillId3 || skillId == _lordData._activeSkillId4 || skillId == _lordData._activeSkillId5) {
				card.Select(true);
			}

			SceneDirector.BuildButtonMessage(go.gameObject, this, "selectSkillBtn");

			idx++;
		}
		_skillGrid.Reposition();
	}

	/// <summary>
	/// Receives clicks wired up in UpdateInfo. The button's name is the card's list index.
	/// </summary>
	private void selectSkillBtn(UIButton btn) {
		selectSkill(int.Parse(btn.name));
	}

	public void selectSkill(int slot) {
		// Slots n and n+5 share one active skill. For slot 7, 7 % 5 = 2, so _activeSkillId2
		// becomes entry 7. Slots 5 and 10 give 0 and set _activeSkillId5.
		int skillSlot = slot % 5;
		DesignCharacter desingCharacter = TableManager.Instance.GetDesignCharacter(_lordData._lordId);
		if (1 == skillSlot) {
			_lordData._activeSkillId1 = desingCharacter._skillList[slot];
		} else if (2 == skillSlot) {
			_lordData._activeSkillId2 = desingCharacter._skillList[slot];
		} else if (3 == skillSlot) {
			_lordData._activeSkillId3 = desingCharacter._skillList[slot];
		} else if (4 == skillSlot) {
			_lordData._activeSkillId4 = desingCharacter._skillList[slot];
		} else if (0 == skillSlot) {
			_lordData._activeSkillId5 = desingCharacter._skillList[slot];
		}

		// The paired card is deselected and the clicked one is selected. Clicking 7 deselects card
		// 2, and clicking 3 deselects card 8.
		if (slot <= 5) {
			SkillCard card = _skillGrid.transform.Find("" + (slot + 5)).GetComponent<SkillCard>();
			card.Select(false);
			
			SkillCard card2 = _skillGrid.transform.Find("" + (slot)).GetComponent<SkillCard>();
			card2.Select(true);
		} else {
			SkillCard card = _skillGrid.transform.Find("" + (slot - 5)).GetComponent<SkillCard>();
			card.Select(false);
			
			SkillCard card2 = _skillGrid.transform.Find("" + (slot)).GetComponent<SkillCard>();
			card2.Select(true);
		}
	}

	public override void Message(UIButton btn) {
		if (btn.gameObject.name.Equals("Close")) {
			PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
		} else if (btn.gameObject.name.Equals("OK")) {
			// Without a table entry for the current id, OK closes without sending anything.
			DesignCharacter desingCharacter = TableManager.Instance.GetDesignCharacter(_lordData._lordId);
			if(desingCharacter == null) {
				PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
				return;
			}

			// short.Parse throws on text that isn't a whole number in short range, so every level
			// field must hold one before OK. The id field is read only by Set, not here.
			short temp = short.Parse(_level.value);
			_lordData._level = temp;
			temp = short.Parse(_skillLevel1.value);
			_lordData._skillLevel1 = temp;
			temp = short.Parse(_skillLevel2.value);
			_lordData._skillLevel2 = temp;
			temp = short.Parse(_skillLevel3.value);
			_lordData._skillLevel3 = temp;
			temp = short.Parse(_skillLevel4.value);
			_lordData._skillLevel4 = temp;
			temp = short.Parse(_skillLevel5.value);
			_lordData._skillLevel5 = temp;
			temp = short.Parse(_skillLevel6.value);
			_lordData._skillLevel6 = temp;
			temp = short.Parse(_skillLevel7.value);
			_lordData._skillLevel7 = temp;
			temp = short.Parse(_skillLevel8.value);
			_lordData._skillLevel8 = temp;
			temp = short.Parse(_skillLevel9.value);
			_lordData._skillLevel9 = temp;
			temp = short.Parse(_skillLevel10.value);
			_lordData._skillLevel10 = temp;

			// The edited data goes to the battle test popup before this one closes.
			PopupDevelopOtherWorldBattle script = PopupManager.Instance.GetPopupScript<PopupDevelopOtherWorldBattle>(PopupManager.PopupType.DevelopBattle);
			script.UpdateLordInfo(_lordData);

			PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
		} else if (btn.gameObject.name.Equals("Set")) {
			// A new id clears _activeSkillId1 so UpdateInfo assigns that character's default
			// active skills. UpdateInfo then redisplays the stored skill levels, so level text
			// typed since the last OK is replaced.
			int id = int.Parse(_id.value);
			if (id != _lordData._lordId) {
				_lordData._activeSkillId1 = 0;
			}
			_lordData._lordId = id;

			UpdateInfo();
		}
	}
}
