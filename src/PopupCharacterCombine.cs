/*
 * Runs the character combine popup, where the player fills up to eight material slots from a
 * scrollable character list and then sends a combine request. InitPopup builds two rows of
 * material cards and the list, and the list reports each tap to SelectCharacter. SelectCharacter
 * checks the tap against the rules, undoes it if needed, and then redraws the slots and labels.
 * The job grade of the first filled material card picks the GachaCombine rule, and that rule sets
 * how many slots are needed. Pressing Combine leads through one or two confirm boxes and
 * CheckDeleteObject to OnSellConfirm, which builds and sends the server request.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PopupCharacterCombine : PopupBase {
	// 리스트 스크립트.
	private CharacterList _listScript;
	// 툴팁
	private CharacterCardToolTip _characterToolTip;
	// 합성 설명.
	private UILabel _combineDescLabel;
	// 합성 잡종족은 8개가 최대.
	private const int _materialMaxCount = 8;
	// 합성 카드 리스트.
	List<CharacterCard> _listMaterialCard = new List<CharacterCard>();

	/// <summary>
	/// 초기화.
	/// </summary>
	public void InitPopup() {
		// The tooltip is given to the list at 54, and its panel depth is raised at 60 so it draws
		// with the list.
		_characterToolTip = gameObject.AddComponent<CharacterCardToolTip>();

		// 캐릭터 리스트 셋
		GameObject objectList = NGUITools.AddChild(transform.Find("PositionList").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ObjectList"));
		objectList.name = "CharacterList";
		// 소재 리스트.
		GameObject materialGrid = transform.Find("Material").Find("MaterialSet").Find("GridCol").gameObject;
		GameObject gridRow = materialGrid.transform.Find("GridRow").gameObject;
		GameObject gridRow2 = null;
		// 소재들..
		GameObject prefabObject = ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard");
		_combineDescLabel = transform.Find("Material").Find("StaticLabel2").GetComponent<UILabel>();
		// Math.Truncate(8 / 2f + 0.005f) gives 4 cards per row; the second row is a clone of this
		// row, so the two rows hold the eight cards that later loops index up to
		// _materialMaxCount.
		int count = (int)(Math.Truncate(_materialMaxCount / 2f + 0.005f));
		for(int i = 0; i < count; ++ i) {
			GameObject objectCard = NGUITools.AddChild(gridRow, prefabObject);
			CharacterCard card = objectCard.GetComponent<CharacterCard>();
		}
		// The clone copies gridRow together with the four cards just added, so it must come after
		// the loop. The scale is copied explicitly on the next line.
		gridRow2 = NGUITools.AddChild(materialGrid, gridRow);
		gridRow2.transform.localScale = gridRow.transform.localScale;
		UIGrid grid1 = gridRow.GetComponent<UIGrid>();
		UIGrid grid2 = gridRow2.GetComponent<UIGrid>();
		// The inner rows are laid out before the outer column grid, so the column spaces rows that
		// already have their final size.
		grid1.Reposition();
		grid2.Reposition();
		UIGrid materialUiGrid = materialGrid.GetComponent<UIGrid>();
		materialUiGrid.Reposition();
		// Hooks the buttons under the material grid to this popup's Message method, so tapping a
		// material card reaches the CharacterCard branch of Message.
		SceneDirector.BuildButtonMessage(materialUiGrid.gameObject, this, "Message");

		// Cards are collected row by row, so indexes 0–3 are the first row and 4–7 the second.
		// getMaterialJobGrade takes the first filled card in this order.
		setMaterialCard(grid1);
		setMaterialCard(grid2);


		_listScript = objectList.AddComponent<CharacterList>();
		_listScript._toolTipScript = _characterToolTip;
		// SelectCharacter becomes the list's selection callback.
		_listScript.init(BaseCard.CardType.Character_Combine_SelectItem, 5, 8, new ObjectList.selectDelegate(SelectCharacter), true);

		// 표시되는 캐릭터 리스트는 가장 아래에 표시하도록한다.
		UIPanel panel = gameObject.GetComponent<UIPanel>();
		// Adds the popup panel's depth to the scroll view's own depth so the list stays relative
		// to the popup; the tooltip is raised by the resulting value. For example, popup 10 and
		// scroll 2 give 12, and the tooltip depth grows by 12.
		_listScript.getScrollView().panel.depth = panel.depth + _listScript.getScrollView().panel.depth;
		_listScript._toolTipScript._panelDepth += _listScript.getScrollView().panel.depth;

		// Nothing is filled yet, so this leaves both labels empty.
		UpdateMaterialInfo();
	}

	/// <summary>
	/// 소재 카드를 세팅한다.
	/// </summary>
	public void setMaterialCard(UIGrid grid) {
		// Appends every child card. Calling it again with the same grid would add duplicates to
		// _listMaterialCard.
		foreach (Transform child in grid.transform) {
			CharacterCard card = child.GetComponent<CharacterCard>();
			_listMaterialCard.Add(card);
		}
	}
	
	/// <summary>
	/// 캐릭터를 선택한다.
	/// </summary>
	public void SelectCharacter(UIButton btn, BaseObject data) {
		// materialGrade is the job grade of the first filled material card, or 0 while no card is
		// filled. A tapped character whose job grade differs from it is rejected.
		Character character = data as Character;
		DesignCharacterJob job = character.getDesignCharacterJob();
		bool isFail = false;
		int materialGrade = getMaterialJobGrade();
		if (isFail == false && materialGrade > 0 && materialGrade != job._jobGrade) {
			InstanceMsg.Instance.AddMsg(53598, InstanceMsg.Position.Top, 1f);	// 합성 재료가 일치하지 않습니다.
			isFail = true;
		}

		// 선택된 카드 수와 카드의 갯수를 확인한다.
		int maxCount = getMaterialCount();
		// maxCount counts the filled material cards, and currentCount counts the entries in the
		// list's selection.
		int currentCount = _listScript.GetSelectedDictionary().Count;
		GachaCombine combine = getMaterial_DesignCharacterCombine();
		// A grade already in use with no combine rule closes the popup through DataEmpty.
		if (combine == null && materialGrade > 0) {
			DataEmpty();
			return;
		}
		// Slots count as full once the selection is not smaller than the filled cards and needSlot
		// is not above them. For example, with needSlot 4, four filled cards and four selected,
		// the tap is rejected.
		if (isFail == false && materialGrade > 0 && maxCount <= currentCount) {
			if (combine == null || combine._needSlot <= maxCount) {
				// 슬록에서 최대 소재 전부채워졌음.
				isFail = true;
			}
		}
		
		// 실패시 카드 선택 해지.
		if (isFail) {
			// Undoes the list selection so the list and the material cards keep matching.
			_listScript.releaseSeletedCard(character._idx);
			return;
		}

		// 아직 합성 소재 캐릭터가 선택되지 않음
		if (materialGrade == 0) {
			// The first material picks the rule from its own job grade. needSlot caps the list's
			// selection and sets how many slots are visible; with needSlot 3, cards 0–2 are shown
			// and 3–7 are hidden.
			combine = Global.Instance._gachaManager.GetGachaCombine(job._jobGrade);
			if (combine == null) {
				DataEmpty();
				return;
			}
			
			_listScript.SetSelectedCount(combine._needSlot);
			// 카드 보이는 갯수 정리.
			for(int i = 0; i < _materialMaxCount; ++ i) {
				_listMaterialCard[i].gameObject.SetActive(combine._needSlot > i);
			}
		}
		// 슬롯 개수가 완전히 비워진 상태.
		if (maxCount > currentCount && currentCount == 0) {
			for(int i = 0; i < _materialMaxCount; ++ i) {
					_listMaterialCard[i].gameObject.SetActive(true);
			}
		}
		
		// 선택된 캐릭터 보여주기.
		UpdateSelectCharacter();
		UpdateMaterialInfo();
	}
	
	// 데이터가 잘못됐을때 정보 갱신함.
	private void DataEmpty() {
		// Asks the server for a fresh combine list and closes the popup; every caller returns
		// right after this.
		WWWGetCombineList www = WebConnector.Instance.Add<WWWGetCombineList>();
		www.Req();
		PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
	}
	/// <summary>
	/// 선택된 카드를 보여준다.
	/// </summary>
	private void UpdateSelectCharacter() {
		for(int i = 0; i < _materialMaxCount; ++ i) {
			CharacterCard card = _listMaterialCard[i];
			card._data = null;

			// Slot i shows the i-th selected entry, so the cards follow the list's selection
			// order. A non-Character entry becomes null through the as cast.
			Character character = _listScript.GetSelectedDataFromIndex(i) as Character;
			card.setCard(character, BaseCard.CardType.Character_Combine_Seleted, false);
		}
	}
	/// <summary>
	/// 합성 재료에 대한 정보를 갱신한다.
	/// </summary>
	public void UpdateMaterialInfo() {
		UILabel label = transform.Find("Material").Find("Percent").GetComponent<UILabel>();
		
		// 선택된 재료가 없음.
		int materialGrade = getMaterialJobGrade();
		// With no filled material, both labels are blanked.
		if (materialGrade < 1) {
			label.text = string.Empty;
			_combineDescLabel.text = string.Empty;
			return;
		}
		// 합성 카드 얻어옮.
		GachaCombine combine = Global.Instance._gachaManager.GetGachaCombine(materialGrade);
		if (combine == null && materialGrade > 0) {
			DataEmpty();
			return;
		}
		if (combine == null) {
			label.text = string.Empty;
			_combineDescLabel.text = string.Empty;
			return;
		}

		int minG = 0;
		int maxG = 0;

		// 총 합성할 수 있는 갯수와 합성재료 수는 무조껀 일치한다!!!!
		// 상성 확률 중에 가장 낮은 등급의 합성 표시.
		for(int i = 0; i < combine._gachaDataList.Count; ++i) {
			GachaData gachaData = combine._gachaDataList[i];
			if (gachaData == null) continue;
			// 합성 확율 중에 가장 낮은 값 표시.
			DesignCharacter designCharacter = TableManager.Instance.GetDesignCharacter(gachaData._characterId);
			if (designCharacter == null) continue;
			DesignCharacterJobGrade designJobGrade = TableManager.Instance.GetDesignCharacterJobGrade(TableManager.Instance.GetDesignCharacterJob(designCharacter._job)._jobGrade);
			if (designJobGrade == null) continue;
			if (designJobGrade._jobGrade > 0) {
				// minG and maxG start at 0, so the first valid grade seeds them; otherwise
				// Math.Min would keep 0.
				if (minG < 1) {minG = designJobGrade._jobGrade;}
				if (maxG < 1) {maxG = designJobGrade._jobGrade;}
				minG = Math.Min(designJobGrade._jobGrade, minG);
				maxG = Math.Max(designJobGrade._jobGrade, maxG);
			}
		}
		DesignCharacterJobGrade minJobGrade = null;
		DesignCharacterJobGrade maxJobGrade = null;
		if (minG > 0) { minJobGrade = TableManager.Instance.GetDesignCharacterJobGrade(minG); }
		if (maxG > 0) { maxJobGrade = TableManager.Instance.GetDesignCharacterJobGrade(maxG); }
		// If no result had a valid grade, both labels are blanked.
		if (minJobGrade == null || maxJobGrade == null) { 
			label.text = string.Empty; 
			_combineDescLabel.text = string.Empty;
			return;
		}

		Option.Language language = Option.GetLanguage();
		// The description comes from the current language's field, and any language not listed
		// falls back to the Korean field.
		if(language == Option.Language.Korean)
			_combineDescLabel.text = combine._desc;
		else if(language == Option.Language.Japanese)
			_combineDescLabel.text = combine._descJpn;
		else if(language == Option.Language.English)
			_combineDescLabel.text = combine._descEng;
		else if(language == Option.Language.Chinese)
			_combineDescLabel.text = combine._descChn;
		else {
			_combineDescLabel.text = combine._desc;
		}
		// The table stores line breaks as the two characters backslash and n; this turns them into
		// real newlines.
		_combineDescLabel.text = _combineDescLabel.text.Replace("\\n", "\n");
		// Shows a range, string 103354, when the grades differ, and a single grade name, string
		// 103353, otherwise.
		if (minJobGrade._jobGrade != maxJobGrade._jobGrade) {
			label.text = string.Format(TableManager.String(103354), TableManager.String(minJobGrade._name), TableManager.String(maxJobGrade._name));
		}
		else {
			label.text = string.Format(TableManager.String(103353), TableManager.String(minJobGrade._name));
		}
	}

	/// <summary>
	/// 캐릭터 리스트 스크립트를 얻어온다.
	/// </summary>
	public CharacterList getCharacterList() { return _listScript; }
	// 소재리스트를 비운다.
	public void ClearMaterialList() {
		// Clears the card data and the list selection, then redraws the slots and labels.
		foreach(CharacterCard card in _listMaterialCard) {
			card._data = null;
		}
		_listScript.GetSelectedDictionary().Clear();
		UpdateSelectCharacter();
		UpdateMaterialInfo();
	}
	
	/// <summary>
	/// 판매할 슬롯에 장착된 아이템이 있을쌰 이걸 보여준다.
	/// </summary>
	public void OnReallySell(GameObject popupObj, UIButton btn) {
		// Second confirmation after the equipped-item warning. Yes opens the same prompt as the
		// direct path, which leads on to OnCombine. The current box closes either way.
		if (btn.gameObject.name.Equals("Yes")) {
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, TableManager.String(53510), OnCombine);
		}
		MsgBox.Instance.Close(popupObj);
	}
	// 메세지 처리.
	public override void Message(UIButton btn) {
		CharacterCard card = btn.GetComponent<CharacterCard>();
		if(null != card) {
			// 판매할 캐릭터를 선택한다.
			if (card._data != null) {
				// Tapping a filled material card forwards its idx to the list, then releases it if
				// it is still selected, removing it from the slots.
				long idx = card._data._idx;
				_listScript.SelectListFromObjectIdx(idx);
				// 이미 선택된 카드라면, 선택된 카드 박스로 부터 카드를 제거한다.
				if(card._data != null && _listScript.GetSelectedDictionary().ContainsKey(idx)) {
					_listScript.releaseSeletedCard(idx);
				}
			}
		}
		else if(btn.gameObject.name.Equals("Close")) {
			// Refreshes the character info popup's list, if that popup is open, before closing.
			PopupCharacterInfo popup = PopupManager.Instance.GetPopupScript<PopupCharacterInfo>(PopupManager.PopupType.CharacterInfo);
			if (popup != null) {
				popup.UpdateCharacterList();
			}
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if(btn.gameObject.name.Equals("Combine")) {
			// 합성 가능한지 여부.
			bool isCan = combineCheck();
			if (isCan == false) {
				return;
			}
			// 소재중에 슬롯이 장착된게 있는지
			bool isEmptySlot = false;
			// isEmptySlot becomes true when any filled material has an item with designId > 0 in
			// any of its five item slots. The breaks stop the scan at the first such item.
			foreach(CharacterCard materialCard in _listMaterialCard){
				if (materialCard.getState() == false) continue;
				Character seletedCharacter = materialCard._data as Character;
				if (seletedCharacter._itemSlot1 != null && seletedCharacter._itemSlot1._designId > 0) isEmptySlot = true;
				if (isEmptySlot) break;
				if (seletedCharacter._itemSlot2 != null && seletedCharacter._itemSlot2._designId > 0) isEmptySlot = true;
				if (isEmptySlot) break;
				if (seletedCharacter._itemSlot3 != null && seletedCharacter._itemSlot3._designId > 0) isEmptySlot = true;
				if (isEmptySlot) break;
				if (seletedCharacter._itemSlot4 != null && seletedCharacter._itemSlot4._designId > 0) isEmptySlot = true;
				if (isEmptySlot) break;
				if (seletedCharacter._itemSlot5 != null && seletedCharacter._itemSlot5._designId > 0) isEmptySlot = true;
				if (isEmptySlot) break;
			}
			
			// With no equipped items, the combine confirmation opens directly; otherwise warning
			// 53540 comes first and routes through OnReallySell.
			if (isEmptySlot == false) {
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, TableManager.String(53510), OnCombine);
			}
			else {
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 53540, OnReallySell);
			}
		}
		// Logs the name of every button that reaches Message.
		Log.Normal(btn.name);
	}
	
	/// <summary>
	/// 합성처리.
	/// </summary>
	public void OnCombine(GameObject popupObj, UIButton btn) {
		if (btn.gameObject.name.Equals("Yes")) {
			List<BaseObject> list = new List<BaseObject>();
			foreach (CharacterCard materialCard in _listMaterialCard) {
				// Skips empty cards and cards whose idx is below 1.
				if (materialCard._data == null || materialCard._data._idx < 1) continue;

				// A material that is deployed, exploring, registered, on watch-house exploration
				// or in the sanctum stops the whole combine. The early return at 323 also skips
				// the MsgBox.Close at 328.
				list.Add(materialCard._data);
				// 인벤토리에서 캐릭터를 찾아서 소지하지 않게 강제로 설정해준다.
				if (Global.Instance.GetInventory().isCharacterDeploy(materialCard._data._idx) == true || 
				    Global.Instance.GetInventory().isCharacterExplore(materialCard._data._idx) == true ||
				    Global.Instance.GetInventory().isCharacterRegistration(materialCard._data._idx) == true ||
				    Global.Instance.GetInventory().isCharacterWatchHouseExplore(materialCard._data._idx) == true ||
				    Global.Instance.GetInventory().isCharacterSanctum(materialCard._data._idx) == true) {
					InstanceMsg.Instance.AddMsg(TableManager.String(53527), InstanceMsg.Position.Center, 1f);
					return;
				}
			}
			// CheckDeleteObject receives the materials and later calls OnSellConfirm with a bool.
			CheckDeleteObject.Check(list, null, OnSellConfirm);
		}
		MsgBox.Instance.Close(popupObj);
	}

	/// <summary>
	/// 캐릭터 판매를 확인할때 호출된다.
	/// </summary>
	public void OnSellConfirm(bool result) {
		// 판매를 허락함. 서버와 데이타를 보낸다.
		if (result) {
			// Adds one input entry per filled card, with its idx, design id, grade, level and
			// enchant level.
			WWWCombineCharacter www = WebConnector.Instance.Add<WWWCombineCharacter>();
			int designId = 0;
			foreach (CharacterCard materialCard in _listMaterialCard) {
				if (materialCard.getState()) {
					CombineCharacterParamInputData data = new CombineCharacterParamInputData();
					data._idx = materialCard._data._idx;
					data._characterId = materialCard._data._designId;
					data._grade = (materialCard._data as Character)._grade;
					data._level = (materialCard._data as Character)._level;
					data._enchantLevel = (materialCard._data as Character)._enchantLevel;
					www._inputParam._listData.Add(data);
					// The first filled card's design id picks the rule. SelectCharacter only
					// allows materials of a single job grade, so any card would give the same
					// grade.
					if (designId < 1) {
						designId = data._characterId;
					}
				}
			}
			DesignCharacter designChar = TableManager.Instance.GetDesignCharacter(designId);
			// If the design lookup fails, the method returns before Req, so no request is sent.
			if(designChar == null)
				return;
			DesignCharacterJobGrade designJobGrade = TableManager.Instance.GetDesignCharacterJobGrade(TableManager.Instance.GetDesignCharacterJob(designChar._job)._jobGrade);
			// The rule's _changeId for that job grade goes with the request.
			www._inputParam._gachaChangeId = Global.Instance._gachaManager.GetGachaCombine(designJobGrade._jobGrade)._changeId;
			www.Req();
		}
	}

	/// <summary>
	/// 합성이 가능한지를 체크한다.
	/// </summary>
	bool combineCheck() {
		// Shows failure string 53600 in a one-button box and returns false. For example, needSlot
		// 4 with only 3 filled cards fails.
		string failMsg = string.Empty;
		int materialCount = getMaterialCount();
		int materialGrade = getMaterialJobGrade();
		GachaCombine combine = getMaterial_DesignCharacterCombine();
		// A missing rule for a grade in use closes the popup through DataEmpty instead.
		if (combine == null && materialGrade > 0) {
			DataEmpty();
			return false;
		}
		if (combine == null || combine._needSlot != materialCount) {
			failMsg = TableManager.String(53600);	// 합성 할수 없음.
		}
		if (failMsg.Length > 0) {
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, failMsg);
		}
		return failMsg.Length < 1;
	}
	/// <summary>
	/// 재료 갯수를 완성.
	/// </summary>
	int getMaterialCount() {
		// Counts the material cards whose getState() is true.
		int count = 0;
		foreach (CharacterCard materialCard in _listMaterialCard) {
			// 소재 카드가 있는지
			if (materialCard.getState() == false)continue;
			++count;
		}
		
		return count;
	}
	/// <summary>
	/// 선택된 소재를 확인해서 어떤 등급 소재가 사용되었는지를 확인한다.
	/// </summary>
	int getMaterialJobGrade() {
		// Returns the job grade of the first card in _listMaterialCard order whose getState() is
		// true, or 0 when none is.
		int materialGrade = 0;
		
		// 합성할 노드에서 가장먼저 검사된 카드를 타게된다.
		// 검사된 순서에 입력을 처리할 것.
		foreach(CharacterCard materialCard in _listMaterialCard) {
			if (materialCard.getState() == false)
				continue;
			
			DesignCharacterJob jobDesign = (materialCard._data as Character).getDesignCharacterJob();
			materialGrade = jobDesign._jobGrade;
			break; // for 문 탈출.
		}
		return materialGrade;
	}
	/// <summary>
	/// 현재 합성 조건에 있는 소재조건에 대한 데이터를 가져온다.
	/// </summary>
	GachaCombine getMaterial_DesignCharacterCombine() {
		// With no filled card, grade 0 is passed to GetGachaCombine.
		int materialGrade = getMaterialJobGrade();
		GachaCombine combine = Global.Instance._gachaManager.GetGachaCombine(materialGrade);
		return combine;
	}
}
