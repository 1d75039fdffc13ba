/*
 * Shows the characters a promotion item can be used on and compares the selected one with its
 * next-grade form before the promotion is confirmed. InitPopup builds the character list from the
 * item's design data and creates a before card and an after card. SelectCharacter is passed to the
 * list as its selection callback; it stores the choice and refreshes the comparison panel through
 * UpdateCharacterInfo. The Promotion button asks for confirmation, and GotoCharacterPromotion then
 * hands the storage entry, the chosen character's index and the original button to the mail popup,
 * which it gets from PopupManager.
 */
using UnityEngine;

public class PopupUsePromotionItem : PopupBase
{
	/// <summary>
	/// The storage entry and button given to InitPopup are kept only so they can be handed to the
	/// mail popup once the promotion is confirmed.
	/// </summary>
	private Storage _storage;
	private UIButton _btn;
	private DesignItem _designItem;
	private CharacterList _listScript;
	/// <summary>
	/// Stays null until a list entry is selected. Message checks it before offering the promotion,
	/// and UpdateCharacterInfo needs it to be set.
	/// </summary>
	private Character _selectCharacter;
	/// <summary>
	/// The Info node. It is hidden when the list is empty and shown again on every info update.
	/// </summary>
	private Transform _infoForm;
	private CharacterCard _beforeCard;
	private CharacterCard _afterCard;

	public void InitPopup(Storage storage, UIButton btn)
	{
		_storage = storage;
		_btn = btn;
		// The item's design row supplies _useFunctionValue to the list initialiser below.
		_designItem = TableManager.Instance.GetDesignItem(storage._itemId);

		GameObject obj = NGUITools.AddChild(transform.Find("PositionList").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ObjectList"));
		obj.name = "CharacterList";
		_listScript = obj.AddComponent<CharacterList>();
		_listScript.initPromotionItemList(_designItem._useFunctionValue
		                                  , BaseCard.CardType.Character_Inventory_SelectItem
		                                  , 5
		                                  , 1
		                                  , SelectCharacter
		                                  , false
		                                  );
		// depth 설정 - panel depth
		UIPanel tmpPanel = base.gameObject.GetComponent<UIPanel>();
		// NGUI draws panels with higher depth on top, so the scroll view's own depth becomes an
		// offset above this popup's panel. For example, popup depth 10 and list depth 2 give 12.
		_listScript.getScrollView().panel.depth = tmpPanel.depth + _listScript.getScrollView().panel.depth;

		// 리스트 카운팅 무시
		_listScript.transform.Find("TopButton").Find("ListCount").gameObject.SetActive(false);

		{
			// The before and after cards are separate instances of the same card prefab, each
			// placed under its own PositionCharacterCard anchor.
			GameObject objCard = NGUITools.AddChild(transform.Find("Info").Find("BeforeCard").Find("PositionCharacterCard").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard"));
			objCard.name = "BeforeCharacterCard";
			_beforeCard = objCard.GetComponent<CharacterCard>();
		}
		{
			GameObject objCard = NGUITools.AddChild(transform.Find("Info").Find("AfterCard").Find("PositionCharacterCard").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard"));
			objCard.name = "AfterCharacterCard";
			_afterCard = objCard.GetComponent<CharacterCard>();
		}

		// _infoForm must be assigned before any selection can arrive, because UpdateCharacterInfo
		// uses it. If the list has entries, FirstCardSelect is invoked on it after 0.21 seconds;
		// if it has none, the comparison panel is hidden.
		_infoForm = transform.Find("Info");
		if(_listScript.GetViewListCount() > 0) _listScript.Invoke("FirstCardSelect", 0.21f);
		else _infoForm.gameObject.SetActive(false);
	}
	
	public void SelectCharacter(UIButton btn, BaseObject data)
	{
		// UpdateCharacterInfo reads this field at once, so data must be a Character.
		_selectCharacter = data as Character;
		UpdateCharacterInfo();
	}

	// 캐릭터 정보들 업데이트
	public void UpdateCharacterInfo()
	{
		// Shows the panel again in case InitPopup hid it for an empty list.
		_infoForm.gameObject.SetActive(true);
		
		// 캐릭터 정보
		Character beforeCharacter = _selectCharacter;
		// The after side is whatever getNextGradeCharacter returns. Every value below is either
		// shown next to this one or subtracted from it.
		Character afterCharacter = _selectCharacter.getNextGradeCharacter();
		
		// The _type in the job's design row decides which stat group is shown further down.
		DesignCharacterJob designJob = TableManager.Instance.GetDesignCharacterJob(_selectCharacter.getDesignData()._job);

		// 캐릭터 카드 셋팅
		_beforeCard.setCard(beforeCharacter, BaseCard.CardType.Character_Promotion);
		_afterCard.setCard(afterCharacter, BaseCard.CardType.Character_Promotion);

		// 다음 레벨 캐릭터 정보 표시
		{
			Transform tmpTran = _infoForm.Find("PromotionInfo");

			UILabel beforeMaxLevelLabel = tmpTran.Find("MaxLevel").Find("Label1").GetComponent<UILabel>();
			UILabel afterMaxLevelLabel = tmpTran.Find("MaxLevel").Find("Label2").GetComponent<UILabel>();
			
			UILabel beforeItemSlotLabel = tmpTran.Find("ItemSlot").Find("Label1").GetComponent<UILabel>();
			UILabel AfterItemSlotLabel = tmpTran.Find("ItemSlot").Find("Label2").GetComponent<UILabel>();

			UILabel beforeSkillSlotLabel = tmpTran.Find("SkillSlot").Find("Label1").GetComponent<UILabel>();
			UILabel AfterSkillSlotLabel = tmpTran.Find("SkillSlot").Find("Label2").GetComponent<UILabel>();

			UILabel beforeGradeLabel = tmpTran.Find("BeforeJobLabel").GetComponent<UILabel>();
			UILabel afterGradeLabel = tmpTran.Find("AfterJobLabel").GetComponent<UILabel>();

			UILabel characterName = _infoForm.Find("Name").GetComponent<UILabel>();

			UILabel summaryStatusLabel = tmpTran.Find("StatLabel").GetComponent<UILabel>();
			UILabel summaryStatusLabel2 = tmpTran.Find("StatLabel").Find ("Stat").GetComponent<UILabel>();
			UILabel detailStatusLabel = tmpTran.Find("StatDetail").Find ("Label").GetComponent<UILabel>();

			// 이름
			characterName.text = beforeCharacter.getName();

			// 최대 레벨
			int beforeMaxLevel = beforeCharacter.getMaxLevel();
			int afterMaxLevel = afterCharacter.getMaxLevel();
			beforeMaxLevelLabel.text = beforeMaxLevel.ToString();
			afterMaxLevelLabel.text = afterMaxLevel.ToString();
			
			// 아이템 슬롯
			int beforeItemSlot = beforeCharacter.getMaxItemSlot();
			int afterItemSlot = afterCharacter.getMaxItemSlot();
			beforeItemSlotLabel.text = beforeItemSlot.ToString();
			AfterItemSlotLabel.text = afterItemSlot.ToString();
			
			// 스킬 슬롯
			int beforeSkillSlot = beforeCharacter.getMaxSkillSlot();
			int afterSkillSlot = afterCharacter.getMaxSkillSlot();
			beforeSkillSlotLabel.text = beforeSkillSlot.ToString();
			AfterSkillSlotLabel.text = afterSkillSlot.ToString();
			
			// 등급
			string beforeGradeName = TableManager.String(TableManager.Instance.GetDesignCharacterGrade(beforeCharacter._grade)._name);
			string afterGradeName = TableManager.String (TableManager.Instance.GetDesignCharacterGrade(afterCharacter._grade)._name);
			beforeGradeLabel.text = beforeGradeName;
			afterGradeLabel.text = afterGradeName;

			// 종류별 스테이터스 표시
			if(designJob._type == 1)
			{
				// 요약형
				summaryStatusLabel.text = TableManager.String(52692);
				// The summary holds one number: the after total of HP, attack and defense minus
				// the before total. For example, 120+25+12 against 100+20+10 gives 27.
				summaryStatusLabel2.text = string.Format(TableManager.String(52695)
				                                        ,afterCharacter.getHp() + afterCharacter.getAttack() + afterCharacter.getDefense() - (beforeCharacter.getHp() + beforeCharacter.getAttack() + beforeCharacter.getDefense())
				                                        );
				// 상세형
				if(afterCharacter.getAttackType() == 1)
				{
					// Attack type 1 uses format string 103013 and any other value uses 103014.
					// Both receive the same three per-stat differences.
					detailStatusLabel.text = string.Format(TableManager.String(103013)
					                                       ,afterCharacter.getHp() - beforeCharacter.getHp()
					                                       ,afterCharacter.getAttack() - beforeCharacter.getAttack()
					                                       ,afterCharacter.getDefense() - beforeCharacter.getDefense()
					                                       );
				}
				else
				{
					detailStatusLabel.text = string.Format(TableManager.String(103014)
					                                       ,afterCharacter.getHp() - beforeCharacter.getHp()
					                                       ,afterCharacter.getAttack() - beforeCharacter.getAttack()
					                                       ,afterCharacter.getDefense() - beforeCharacter.getDefense()
					                                       );
				}
			}
			else if(designJob._type == 2)
			{
				// 요약형
				summaryStatusLabel.text = TableManager.String(52693);
				// Same pattern, over mobility, luck and search.
				summaryStatusLabel2.text = string.Format(TableManager.String(52695)
				                                         ,afterCharacter.getMobility() + afterCharacter.getLucky() + afterCharacter.getSearch() - (beforeCharacter.getMobility() + beforeCharacter.getLucky() + beforeCharacter.getSearch())
				                                         );
				// 상세형
				detailStatusLabel.text = string.Format(TableManager.String(103015)
				                                       ,afterCharacter.getMobility() - beforeCharacter.getMobility()
				                                       ,afterCharacter.getLucky() - beforeCharacter.getLucky()
				                                       ,afterCharacter.getSearch() - beforeCharacter.getSearch()
				                                       );
			}
			else if(designJob._type == 3)
			{
				// 요약형
				summaryStatusLabel.text = TableManager.String(52694);
				// Same pattern, over produce, excavate and transport. A job type other than 1, 2
				// or 3 leaves all three stat labels with their previous text.
				summaryStatusLabel2.text = string.Format(TableManager.String(52695)
				                                         ,afterCharacter.getProduce() + afterCharacter.getExcavate() + afterCharacter.getTransport() - (beforeCharacter.getProduce() + beforeCharacter.getExcavate() + beforeCharacter.getTransport())
				                                         );

				// 상세형
				detailStatusLabel.text = string.Format(TableManager.String(103016)
				                                       ,afterCharacter.getProduce() - beforeCharacter.getProduce()
				                                       ,afterCharacter.getExcavate() - beforeCharacter.getExcavate()
				                                       ,afterCharacter.getTransport() - beforeCharacter.getTransport()
				                                       );
			}
		}

	}

	public override void Message(UIButton btn)
	{
		// Buttons are told apart by GameObject name, so renaming Close or Promotion in the prefab
		// stops them from working.
		if(btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if(btn.gameObject.name.Equals("Promotion"))
		{
			// 캐릭터 선택 체크
			if(_selectCharacter == null)
			{
				// Without a selection, a notice at the top of the screen is shown instead of the
				// confirmation.
				InstanceMsg.Instance.AddMsg(53650, InstanceMsg.Position.Top);
				return;
			}

			// 선택한 캐릭터 진급할 것인지 체크
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 53665, GotoCharacterPromotion);
		}
	}

	// 최종 진급시키기 요청
	public void GotoCharacterPromotion(GameObject popupObj, UIButton btn)
	{
		// Only Yes promotes. Any other button just closes the message box below.
		if(btn.gameObject.name.Equals("Yes"))
		{
			PopupMail mailPopup = PopupManager.Instance.GetPopupScript<PopupMail>(PopupManager.PopupType.Mail);
			// With no mail popup open, the request is skipped, but this popup still closes.
			if(mailPopup != null)
			{
				// The character is identified by _idx, and the button stored from InitPopup is
				// passed along unchanged.
				mailPopup.checkRequestChoose(_storage, _selectCharacter._idx, _btn);
			}
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}

		// The message box is closed for every button, after this popup's own close.
		MsgBox.Instance.Close(popupObj);
	}
}
